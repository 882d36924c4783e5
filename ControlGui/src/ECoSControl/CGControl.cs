namespace ECoSControl
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using ECoSCom;
    using ECoSCom.TCP;
    using ECoSObj;
    using ECosMisc;
    using Ralranor.Log;

    /// <summary>
    /// Steuerung zwischen Oberfläche und Zentrale: baut die Verbindung (CGCom) auf, holt die Listen
    /// der Loks, Schaltartikel und S88-Module von der Zentrale, legt je Objekt ein ECoSObj-Objekt an
    /// und reicht dessen Ereignisse weiter.
    /// </summary>
    public class CGControl
    {
        #region public Delegates and Events
        public delegate void OnStatusChangedEvent(int status);
        /// <summary>
        /// Status der Zentrale hat sich geändert (STATUS_GO oder STATUS_STOP)
        /// </summary>
        public event OnStatusChangedEvent OnStatusChanged;

        public delegate void OnLokStartStopInfoEvent(int id, bool started);
        /// <summary>
        /// Eine Lok ist angefahren oder stehengeblieben
        /// </summary>
        public event OnLokStartStopInfoEvent OnLokStartStopInfo;

        public delegate void OnLokSpeedChangedInfoEvent(int id, int speedOld, int speedNew);
        /// <summary>
        /// Die Geschwindigkeit einer Lok hat sich geändert
        /// </summary>
        public event OnLokSpeedChangedInfoEvent OnLokSpeedChangedInfo;

        public delegate void OnObjektStateChangedInfoEvent(int id, int stateOld, int stateNew);
        /// <summary>
        /// Der Zustand eines Schaltartikels, S88-Moduls oder Schalters hat sich geändert
        /// </summary>
        public event OnObjektStateChangedInfoEvent OnObjektStateChangedInfo;
        #endregion

        #region public constants
        /// <summary>
        /// Status der Zentrale: Betrieb (status[GO])
        /// </summary>
        private const int STATUS_GO = 0;

        /// <summary>
        /// Status der Zentrale: Nothalt (status[STOP])
        /// </summary>
        private const int STATUS_STOP = 1;

        /// <summary>
        /// ID des ersten lokalen Schalters
        /// </summary>
        private const int SCHALTER_ID_START = 100000;
        #endregion

        #region private member objects
        private ILogger m_Logger;
        private string m_DataDirectoryLok;
        private string m_IP;
        private int m_Port;
        private bool m_StopOnExit;
        private bool m_DeactivateFunctionsOnExit;
        private CGCom m_CGCom;

        private bool m_ECoS2;
        private int m_S88BlinkDauer;
        private int m_SchaltartikelBlinkDauer;
        private int m_BlinkFrequenz;

        /// <summary>
        /// Status der Zentrale; erst nach der ersten Statusmeldung bekannt
        /// </summary>
        private volatile bool m_Stopped = false;
        private bool m_StatusKnown = false;

        // The lists stay null until the station's answer is in and every object is built; the
        // window waits for them.
        private volatile ECoSLok[] m_ECoSLokList = null;
        private volatile ECoSSchaltartikel[] m_ECoSSchaltartikelList = null;
        private volatile ECoSS88[] m_ECoSS88List = null;
        private volatile ECoSSchalter[] m_ECoSSchalterList = null;
        #endregion

        #region public properties
        /// <summary>
        /// Die Verbindung zur Zentrale
        /// </summary>
        public CGCom CGCom
        {
            get
            {
                return m_CGCom;
            }
        }

        /// <summary>
        /// Loks der Zentrale (Lokmanager 10), null bis geladen
        /// </summary>
        public ECoSLok[] ECoSLokList
        {
            get
            {
                return m_ECoSLokList;
            }
        }

        /// <summary>
        /// Schaltartikel der Zentrale (Schaltartikelmanager 11), null bis geladen
        /// </summary>
        public ECoSSchaltartikel[] ECoSSchaltartikelList
        {
            get
            {
                return m_ECoSSchaltartikelList;
            }
        }

        /// <summary>
        /// S88-Module der Zentrale (S88-Manager 26), null bis geladen
        /// </summary>
        public ECoSS88[] ECoSS88List
        {
            get
            {
                return m_ECoSS88List;
            }
        }

        /// <summary>
        /// Lokale Schalter (IDs ab 100000), werden nicht an die Zentrale gesendet
        /// </summary>
        public ECoSSchalter[] ECoSSchalterList
        {
            get
            {
                return m_ECoSSchalterList;
            }
        }

        /// <summary>
        /// Nothalt der Zentrale. Setzen sendet set(1,stop) bzw. set(1,go); der Wert folgt der
        /// Statusmeldung der Zentrale.
        /// </summary>
        public bool Stopped
        {
            get
            {
                return m_Stopped;
            }
            set
            {
                m_CGCom.AddRequest(Const.ECoS_OBJ_Basis, Const.ECoS_CMD_Set, value ? "stop" : "go");
            }
        }
        #endregion

        #region Konstruktor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="dataDirectoryLok">Verzeichnis der Lok-Dateien</param>
        /// <param name="logger">Logger</param>
        /// <param name="ip">Adresse der Zentrale</param>
        /// <param name="port">Port der Zentrale</param>
        /// <param name="stopOnExit">Loks beim Beenden anhalten</param>
        /// <param name="deactivateFunctionsOnExit">Funktionen beim Beenden ausschalten</param>
        public CGControl(string dataDirectoryLok, ILogger logger, string ip, int port, bool stopOnExit, bool deactivateFunctionsOnExit)
        {
            m_DataDirectoryLok = dataDirectoryLok;
            m_Logger = logger;
            m_IP = ip;
            m_Port = port;
            m_StopOnExit = stopOnExit;
            m_DeactivateFunctionsOnExit = deactivateFunctionsOnExit;
            m_CGCom = new CGCom(logger, ip, port);
        }
        #endregion

        #region Init/DeInit
        /// <summary>
        /// Startet die Verbindung, legt die lokalen Schalter an und fragt die Objektlisten der
        /// Zentrale ab. Die Listen der Zentrale werden gesetzt, sobald ihre Antworten da sind.
        /// </summary>
        /// <param name="errorText">Grund, falls die Zentrale nicht erreicht wird</param>
        /// <param name="ecos2">Zentrale der zweiten Generation</param>
        /// <param name="anzahlSchalter">Anzahl der lokalen Schalter</param>
        /// <param name="s88BlinkDauer">Blinkdauer der S88-Module, 0 = kein Blinken</param>
        /// <param name="schaltartikelBlinkDauer">Blinkdauer der Schaltartikel, 0 = kein Blinken</param>
        /// <param name="blinkFrequenz">Blinkfrequenz</param>
        /// <returns>true, wenn die Verbindung steht</returns>
        public bool Init(out string errorText, bool ecos2, int anzahlSchalter, int s88BlinkDauer, int schaltartikelBlinkDauer, int blinkFrequenz)
        {
            errorText = "";
            m_ECoS2 = ecos2;
            m_S88BlinkDauer = s88BlinkDauer;
            m_SchaltartikelBlinkDauer = schaltartikelBlinkDauer;
            m_BlinkFrequenz = blinkFrequenz;

            // Subscribed before the start, so the first status and list answers are not missed.
            m_CGCom.OnBasisInfo += new CGCom.OnBasisInfoEvent(CGCom_OnBasisInfo);
            m_CGCom.OnLokManagerInfo += new CGCom.OnLokManagerInfoEvent(CGCom_OnLokManagerInfo);
            m_CGCom.OnSchaltartikelManagerInfo += new CGCom.OnSchaltartikelManagerInfoEvent(CGCom_OnSchaltartikelManagerInfo);
            m_CGCom.OnS88ManagerInfo += new CGCom.OnS88ManagerInfoEvent(CGCom_OnS88ManagerInfo);

            try
            {
                m_CGCom.Start();
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
                errorText = string.Format(Localization.GetString("Die Verbindung zur Zentrale {0}:{1} konnte nicht hergestellt werden. {2}"), m_IP, m_Port, e.Message);
                UnsubscribeCGCom();
                return false;
            }

            // lokale Schalter
            ECoSSchalter[] schalterList = new ECoSSchalter[Math.Max(anzahlSchalter, 0)];
            for (int i = 0; i < schalterList.Length; i++)
            {
                schalterList[i] = new ECoSSchalter(m_Logger, SCHALTER_ID_START + i, m_CGCom);
                schalterList[i].OnStateChanged += new ECoSSchalter.OnStateChangedEvent(Objekt_OnStateChanged);
            }
            m_ECoSSchalterList = schalterList;

            // Objektlisten der Zentrale abfragen
            m_CGCom.AddRequest(Const.ECoS_OBJ_LokManager, Const.ECoS_CMD_QueryObjects);
            m_CGCom.AddRequest(Const.ECoS_OBJ_SchaltartikelManager, Const.ECoS_CMD_QueryObjects);
            m_CGCom.AddRequest(Const.ECoS_OBJ_S88Manager, Const.ECoS_CMD_QueryObjects);

            m_Logger.AddFormat(LogLevel.Info, "Verbindung zu {0}:{1} hergestellt", "CGControl.Init", m_IP, m_Port);
            return true;
        }

        /// <summary>
        /// Gibt alle Objekte frei (sie geben die Kontrolle zurück und halten je nach Einstellung
        /// die Loks an bzw. schalten die Funktionen aus) und beendet dann die Verbindung.
        /// </summary>
        public void DeInit(bool shutdown)
        {
            UnsubscribeCGCom();

            ECoSLok[] lokList = m_ECoSLokList;
            if (lokList != null)
            {
                foreach (ECoSLok lok in lokList)
                {
                    lok.OnLokStartStop -= new ECoSLok.OnLokStartStopEvent(Lok_OnLokStartStop);
                    lok.OnLokSpeedChanged -= new ECoSLok.OnLokSpeedChangedEvent(Lok_OnLokSpeedChanged);
                    DisposeObject(lok);
                }
            }

            ECoSSchaltartikel[] schaltartikelList = m_ECoSSchaltartikelList;
            if (schaltartikelList != null)
            {
                foreach (ECoSSchaltartikel schaltartikel in schaltartikelList)
                {
                    schaltartikel.OnStateChanged -= new ECoSSchaltartikel.OnStateChangedEvent(Objekt_OnStateChanged);
                    DisposeObject(schaltartikel);
                }
            }

            ECoSS88[] s88List = m_ECoSS88List;
            if (s88List != null)
            {
                foreach (ECoSS88 s88 in s88List)
                {
                    s88.OnStateChanged -= new ECoSS88.OnStateChangedEvent(Objekt_OnStateChanged);
                    DisposeObject(s88);
                }
            }

            ECoSSchalter[] schalterList = m_ECoSSchalterList;
            if (schalterList != null)
            {
                foreach (ECoSSchalter schalter in schalterList)
                {
                    schalter.OnStateChanged -= new ECoSSchalter.OnStateChangedEvent(Objekt_OnStateChanged);
                    DisposeObject(schalter);
                }
            }

            // The release and stop requests queued by the objects are answered by the station
            // before the connection closes (Stop alone may drop a request still being sent).
            DateTime upto = DateTime.Now.AddSeconds(5);
            while (m_CGCom.Started && m_CGCom.RequestsRunning.Count > 0 && DateTime.Now < upto)
            {
                Thread.Sleep(10);
            }
            m_CGCom.Stop();
        }

        private void DisposeObject(IDisposable obj)
        {
            try
            {
                obj.Dispose();
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        private void UnsubscribeCGCom()
        {
            m_CGCom.OnBasisInfo -= new CGCom.OnBasisInfoEvent(CGCom_OnBasisInfo);
            m_CGCom.OnLokManagerInfo -= new CGCom.OnLokManagerInfoEvent(CGCom_OnLokManagerInfo);
            m_CGCom.OnSchaltartikelManagerInfo -= new CGCom.OnSchaltartikelManagerInfoEvent(CGCom_OnSchaltartikelManagerInfo);
            m_CGCom.OnS88ManagerInfo -= new CGCom.OnS88ManagerInfoEvent(CGCom_OnS88ManagerInfo);
        }
        #endregion

        #region CGCom EventHandler
        /// <summary>
        /// Statusmeldungen der Zentrale (status[GO] / status[STOP]) aus Antworten und Ereignissen
        /// </summary>
        private void CGCom_OnBasisInfo(ITcpMessageObject response)
        {
            try
            {
                System.Collections.ArrayList responses;
                if (response is TcpMessageReply)
                {
                    responses = ((TcpMessageReply)response).Responses;
                }
                else if (response is TcpMessageEvent)
                {
                    responses = ((TcpMessageEvent)response).Responses;
                }
                else
                {
                    return;
                }

                foreach (TcpMessageResponse resp in responses)
                {
                    if (resp.Command != "status" || resp.Data == null)
                    {
                        continue;
                    }

                    bool stopped;
                    if (resp.Data.ToUpper() == "STOP")
                    {
                        stopped = true;
                    }
                    else if (resp.Data.ToUpper() == "GO")
                    {
                        stopped = false;
                    }
                    else
                    {
                        continue;
                    }

                    if (!m_StatusKnown || stopped != m_Stopped)
                    {
                        m_StatusKnown = true;
                        m_Stopped = stopped;
                        if (OnStatusChanged != null)
                        {
                            OnStatusChanged(stopped ? STATUS_STOP : STATUS_GO);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// Antwort des Lokmanagers auf queryObjects: je ID eine Lok
        /// </summary>
        private void CGCom_OnLokManagerInfo(ITcpMessageObject response)
        {
            try
            {
                List<int> ids = GetQueryObjectIds(response);
                if (ids == null)
                {
                    return;
                }

                ECoSLok[] lokList = new ECoSLok[ids.Count];
                for (int i = 0; i < ids.Count; i++)
                {
                    lokList[i] = new ECoSLok(m_DataDirectoryLok, m_Logger, m_ECoS2, ids[i], m_CGCom, m_StopOnExit, m_DeactivateFunctionsOnExit);
                    lokList[i].OnLokStartStop += new ECoSLok.OnLokStartStopEvent(Lok_OnLokStartStop);
                    lokList[i].OnLokSpeedChanged += new ECoSLok.OnLokSpeedChangedEvent(Lok_OnLokSpeedChanged);
                }
                m_ECoSLokList = lokList;
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// Antwort des Schaltartikelmanagers auf queryObjects: je ID ein Schaltartikel
        /// </summary>
        private void CGCom_OnSchaltartikelManagerInfo(ITcpMessageObject response)
        {
            try
            {
                List<int> ids = GetQueryObjectIds(response);
                if (ids == null)
                {
                    return;
                }

                ECoSSchaltartikel[] schaltartikelList = new ECoSSchaltartikel[ids.Count];
                for (int i = 0; i < ids.Count; i++)
                {
                    schaltartikelList[i] = new ECoSSchaltartikel(m_Logger, ids[i], m_CGCom, m_SchaltartikelBlinkDauer, m_BlinkFrequenz);
                    schaltartikelList[i].OnStateChanged += new ECoSSchaltartikel.OnStateChangedEvent(Objekt_OnStateChanged);
                }
                m_ECoSSchaltartikelList = schaltartikelList;
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// Antwort des S88-Managers auf queryObjects: je ID ein S88-Modul
        /// </summary>
        private void CGCom_OnS88ManagerInfo(ITcpMessageObject response)
        {
            try
            {
                List<int> ids = GetQueryObjectIds(response);
                if (ids == null)
                {
                    return;
                }

                ECoSS88[] s88List = new ECoSS88[ids.Count];
                for (int i = 0; i < ids.Count; i++)
                {
                    s88List[i] = new ECoSS88(m_Logger, ids[i], m_CGCom, m_S88BlinkDauer, m_BlinkFrequenz);
                    s88List[i].OnStateChanged += new ECoSS88.OnStateChangedEvent(Objekt_OnStateChanged);
                }
                m_ECoSS88List = s88List;
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// Liest die IDs aus der Antwort auf queryObjects (eine ID je Zeile); null bei anderen
        /// Meldungen des Managers
        /// </summary>
        private static List<int> GetQueryObjectIds(ITcpMessageObject response)
        {
            TcpMessageReply reply = response as TcpMessageReply;
            if (reply == null || reply.Command != Const.ECoS_CMD_QueryObjects)
            {
                return null;
            }

            List<int> ids = new List<int>();
            foreach (TcpMessageResponse resp in reply.Responses)
            {
                // An empty list comes back as one empty line.
                int id;
                if (int.TryParse(resp.Command, out id))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }
        #endregion

        #region Objekt EventHandler
        private void Lok_OnLokStartStop(int id, bool started)
        {
            if (OnLokStartStopInfo != null)
            {
                OnLokStartStopInfo(id, started);
            }
        }

        private void Lok_OnLokSpeedChanged(int id, int speedOld, int speedNew)
        {
            if (OnLokSpeedChangedInfo != null)
            {
                OnLokSpeedChangedInfo(id, speedOld, speedNew);
            }
        }

        private void Objekt_OnStateChanged(int id, int stateOld, int stateNew)
        {
            if (OnObjektStateChangedInfo != null)
            {
                OnObjektStateChangedInfo(id, stateOld, stateNew);
            }
        }
        #endregion
    }
}
