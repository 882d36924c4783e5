using System;
namespace ECoSCom
{

    /// <summary>
    /// Konstanten für die ECoS-Kommunikation
    /// </summary>
    public class Const
    {
        /// <summary>
        /// Constructor for the Class.
        /// </summary>
        public Const()
        {
        }
        /// <summary>
        /// Max Message Queue Länge für Message im Webservice
        /// </summary>
        public const int EcOS_MAX_MESSAGE_QUEUE_LENGTH = 1024;

        #region Commands
        /// <summary>
        /// Get String
        /// </summary>
        public const string ECoS_CMD_Get = "get";

        /// <summary>
        /// Set String
        /// </summary>
        public const string ECoS_CMD_Set = "set";

        /// <summary>
        /// Request-String
        /// </summary>
        public const string ECoS_CMD_Request = "request";

        /// <summary>
        /// Release-String
        /// </summary>
        public const string ECoS_CMD_Release = "release";

        /// <summary>
        /// Query-String
        /// </summary>
        public const string ECoS_CMD_QueryObjects = "queryObjects";
        #endregion

        #region Objects
        /// <summary>
        /// ObjectID für Basisclasse (Systemupdate, Verbindung, etc.)
        /// </summary>
        public const int ECoS_OBJ_Basis = 1;

        /// <summary>
        /// ObjectID für Lokmanager
        /// </summary>
        public const int ECoS_OBJ_LokManager = 10;

        /// <summary>
        /// ObjectID für Schaltartikelmanager
        /// </summary>
        public const int ECoS_OBJ_SchaltartikelManager = 11;

        /// <summary>
        /// ObjectID für S88-Modulmanager
        /// </summary>
        public const int ECoS_OBJ_S88Manager = 26;
        #endregion

        #region Lok Functions
        /// <summary>
        /// Max Lok Functions
        /// </summary>
        public const int ECoS_Max_Lok_Functions = 24;
        #endregion

        #region DirectAdresses
        /// <summary>
        /// String-Array of Direct Adresses
        /// </summary>
        private static string[] m_DirectAdresses;

        /// <summary>
        /// Initialisiert den String-Array anhand der defines
        /// </summary>
        private static void Init_DirectAdresses(int von, int bis)
        {
            // There are two entries (g and r) per address for DCC and two for MOT, so 4 × (bis −
            // von + 1). For 1..255 that is 1020.
            int Count = ((bis - von) + 1) * 2 + ((bis - von) + 1) * 2;
            m_DirectAdresses = new string[Count];

            int Pos = 0;
            for (int i = von; i <= bis; i++)
            {
                // The layout is all DCC pairs first, then all MOT pairs. For 1..255, DCC1g is at
                // 0, DCC1r at 1, and MOT1g at 510.
                m_DirectAdresses[Pos] = string.Format("DCC{0}g", i);
                Pos++;
                m_DirectAdresses[Pos] = string.Format("DCC{0}r", i);
                Pos++;
            }
            for (int i = von; i <= bis; i++)
            {
                m_DirectAdresses[Pos] = string.Format("MOT{0}g", i);
                Pos++;
                m_DirectAdresses[Pos] = string.Format("MOT{0}r", i);
                Pos++;
            }
        }

        /// <summary>
        /// Direct-Adressen-Array
        /// </summary>
        public static string[] ECoS_Direct_Adresses
        {
            get
            {
                // The array is built on first access with addresses 1 to 255. Later reads return
                // the same array instance, so changes made by callers are seen by every reader.
                if (m_DirectAdresses == null)
                {
                    Init_DirectAdresses(1, 255);
                }
                return m_DirectAdresses;
            }
        }
        #endregion

    }
}
