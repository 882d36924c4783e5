namespace ECoSCom.TCP
{
    using System;
    using System.Text;

    /// <summary>
    /// TcpMeldung zum Senden an ECoS
    /// </summary>
    public class TcpRequest
    {
        #region private member properties
        /// <summary>
        /// ID der Message
        /// </summary>
        private int m_ID;

        /// <summary>
        /// Befehl
        /// </summary>
        private string m_Command;

        /// <summary>
        /// Parameter
        /// </summary>
        private string[] m_Parameters;

        /// <summary>
        /// Kennzeichen ob Message an ECoS gesendet wurde
        /// </summary>
        private bool m_Send;

        /// <summary>
        /// Antwort der Message von ECoS
        /// </summary>
        private string[] m_Response;

        /// <summary>
        /// Länge des Antwortstrings
        /// </summary>
        private int m_Length;

        /// <summary>
        /// Tatsächliche Request in Bytes
        /// </summary>
        private byte[] m_RequestData;

        /// <summary>
        /// Sendezeitpunkt der Nachricht
        /// </summary>
        private DateTime m_SendTime;

        /// <summary>
        /// Wartezeit bis zum senden der Nachricht
        /// </summary>
        private TimeSpan m_WaitForSend;

        /// <summary>
        /// Maximale Lebenszeit der Message bis zür Antwort
        /// </summary>
        private TimeSpan m_TimeOut;

        /// <summary>
        /// Erzeugungszeitpunkt der Message
        /// </summary>
        private DateTime m_TimeCreated;
        #endregion

        #region public Properties
        /// <summary>
        /// Property ID der Message
        /// </summary>
        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        /// <summary>
        /// Property Befehl
        /// </summary>
        public string Command
        {
            get
            {
                return m_Command;
            }
            set
            {
                m_Command = value;
            }
        }

        /// <summary>
        /// Property Parameter
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return m_Parameters;
            }
            set
            {
                m_Parameters = value;
            }
        }

        /// <summary>
        /// Property Antwort der Message von ECoS
        /// </summary>
        public string[] Response
        {
            get
            {
                return m_Response;
            }
            set
            {
                m_Response = value;
            }
        }

        /// <summary>
        /// Property Kennzeichen ob Message an ECoS gesendet wurde
        /// </summary>
        public bool Send
        {
            get
            {
                return m_Send;
            }
            set
            {
                m_Send = value;
                // Setting Send also stamps SendTime with the current time, so __LifeUntil counts
                // from the last assignment, even an assignment of false.
                SendTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Property Länge des Antwortstrings
        /// </summary>
        public int Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                m_Length = value;
            }
        }

        /// <summary>
        /// Property Tatsächliche Request in Bytes
        /// </summary>
        public byte[] RequestData
        {
            get
            {
                return m_RequestData;
            }
            set
            {
                m_RequestData = value;
            }
        }

        public string Key
        {
            get
            {
                // The key is built from ID, Command and Parameters. A reply is matched to this
                // request only when it yields an equal key.
                return RequestKey.GetKey(ID, Command, Parameters);
            }
        }

        public string KeyWithoutValue
        {
            get
            {
                return RequestKey.GetKeyWithoutValue(ID, Command, Parameters);
            }
        }

        /// <summary>
        /// Property Sendezeitpunkt der Nachricht
        /// </summary>
        public DateTime SendTime
        {
            get
            {
                return m_SendTime;
            }
            set
            {
                m_SendTime = value;
            }
        }

        /// <summary>
        /// Property maximale Lebenszeit der Message bis zür Antwort
        /// </summary>
        public TimeSpan TimeOut
        {
            get
            {
                return m_TimeOut;
            }
        }

        /// <summary>
        /// Property Zeitpunkt bis wann die Message versendet oder gültig ist
        /// </summary>
        public DateTime __LifeUntil
        {
            get
            {
                // Send time plus time-out. For example, sent at 10:00:00 with the default 15 s
                // time-out, this gives 10:00:15. Before sending, SendTime is the creation time set
                // by the constructor.
                return m_SendTime.Add(TimeOut);
            }
        }

        /// <summary>
        /// Property Zeitpunkt bis wann die Nachricht gültig ist
        /// </summary>
        public DateTime SendUntil
        {
            get
            {
                // Creation time plus the send wait. With the 0 s wait used by the short overloads,
                // this equals the creation time.
                return m_TimeCreated.Add(m_WaitForSend);
            }
        }
        #endregion

        /// <summary>
        /// Builds the wire text "Command(ID,p1,p2,...)". For example, "get", 1001 and
        /// {"name","addr"} give "get(1001,name,addr)".
        /// </summary>
        private byte[] CreateRequest()
        {
            try
            {
                string ParameterString = null;
                foreach (string p in Parameters)
                {
                    // ParameterString starts as null and formats as empty, so each parameter adds
                    // a leading comma. That comma separates it from the ID.
                    ParameterString = string.Format("{0},{1}", ParameterString, p);
                }

                string stream;
                // An empty Parameters array leaves the string null, giving just "get(1001)".
                if (ParameterString == null)
                {
                    stream = string.Format("{0}({1})",
                                                        Command,
                                                        ID.ToString());
                }
                else
                {
                    stream = string.Format("{0}({1}{2})",
                                                        Command,
                                                        ID.ToString(),
                                                        ParameterString);
                }
                // ASCII encoding replaces any non-ASCII character with '?'.
                return Encoding.ASCII.GetBytes(stream);
            }
            catch
            {
                // Any exception, such as a null Parameters array, returns null. The constructor
                // then reads RequestData.Length, so the failure surfaces there as an exception.
                return null;
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="id">ID der Message</param>
        /// <param name="command">Befehl</param>
        /// <param name="parameters">Parameter</param>
        /// <param name="waitForSend">Wartezeit bis zum senden der Nachricht</param>
        /// <param name="timeOut">Maximale Lebenszeit der Message bis zür Antwort</param>
        public TcpRequest(int id, string command, string[] parameters, TimeSpan waitForSend, TimeSpan timeOut)
        {
            // These fields must be set before CreateRequest, which reads them.
            ID = id;
            Command = command;
            Parameters = parameters;

            // Besides clearing the flag, this sets SendTime to the creation moment.
            Send = false;

            m_TimeOut = timeOut;
            m_WaitForSend = waitForSend;
            m_TimeCreated = DateTime.Now;

            RequestData = CreateRequest();
            // Length is the byte count of the encoded request. It is later subtracted from the
            // connection's send-buffer counter when the reply arrives.
            Length = RequestData.Length;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="id">ID der Message</param>
        /// <param name="command">Befehl</param>
        /// <param name="parameters">Parameter</param>
        /// <param name="waitForSend">Wartezeit bis zum senden der Nachricht</param>
        public TcpRequest(int id, string command, string[] parameters, TimeSpan waitForSend)
            : this(id, command, parameters, waitForSend, TimeSpan.FromSeconds(15))
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="id">ID der Message</param>
        /// <param name="command">Befehl</param>
        /// <param name="parameters">Parameter</param>
        private TcpRequest(int id, string command, string[] parameters)
            : this(id, command, parameters, TimeSpan.FromSeconds(0))
        {
        }
    }
}
