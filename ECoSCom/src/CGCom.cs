namespace ECoSCom
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ralranor.Collections;
    using Ralranor.Log;
    using Ralranor.Threading;
    using TCP;

    /// <summary>
    /// Stellt die TCP-Kommunikation zur Verfügung
    /// </summary>
    public class CGCom
    {
        /// <summary>
        /// Objekt für ein LockContext
        /// </summary>
        private object LockObject = new object();

        #region private member properties
        /// <summary>
        /// Zu ignorieren EventID's beim senden von Events
        /// </summary>
        private ArrayList m_IgnoreEventsOnId = new ArrayList();
        #endregion

        #region public Delegates and Events
        public delegate void OnDataSendEvent(string data);
        /// <summary>
        /// Event tritt ein sobald Daten an ECoS gesendet wurden
        /// </summary>
        public event OnDataSendEvent OnDataSend;

        public delegate void OnDataReceiveEvent(string data);
        /// <summary>
        /// Event tritt ein sobald eine Message von ECoS Empfangen wurde
        /// </summary>
        public event OnDataReceiveEvent OnDataReceive;

        public delegate void OnIdleChangedEvent(bool idle);
        /// <summary>
        /// Event tritt Ein wenn sich der Idle-Zustand der Kommunikation geändert hat
        /// </summary>
        public event OnIdleChangedEvent OnIdleChanged;

        public delegate void OnEachInfoEvent(ITcpMessageObject response);
        /// <summary>
        /// Event tritt ein sobald eine Message von ECoS Empfangen wurde
        /// </summary>
        public event OnEachInfoEvent OnEachInfo;

        public delegate void OnErrorInfoEvent(ITcpMessageObject response);
        /// <summary>
        /// Event tritt ein sobald eine Fehlermeldung von ECoS Empfangen wurde
        /// </summary>
        public event OnErrorInfoEvent OnErrorInfo;

        public delegate void OnBasisInfoEvent(ITcpMessageObject response);
        /// <summary>
        /// Event tritt ein sobald eine Message von ECoS Empfangen wurde
        /// </summary>
        public event OnBasisInfoEvent OnBasisInfo;

        public delegate void OnLokManagerInfoEvent(ITcpMessageObject response);
        /// <summary>
        /// Event tritt ein sobald eine Message von ECoS Empfangen wurde
        /// </summary>
        public event OnLokManagerInfoEvent OnLokManagerInfo;

        public delegate void OnSchaltartikelManagerInfoEvent(ITcpMessageObject response);
        /// <summary>
        /// Event tritt ein sobald eine Message von ECoS Empfangen wurde
        /// </summary>
        public event OnSchaltartikelManagerInfoEvent OnSchaltartikelManagerInfo;

        public delegate void OnS88ManagerInfoEvent(ITcpMessageObject response);
        /// <summary>
        /// Event tritt ein sobald eine Message von ECoS Empfangen wurde
        /// </summary>
        public event OnS88ManagerInfoEvent OnS88ManagerInfo;

        public delegate void OnObjectInfoEvent(ITcpMessageObject response);
        /// <summary>
        /// Event tritt ein sobald eine Message von ECoS Empfangen wurde
        /// </summary>
        public event OnObjectInfoEvent OnObjectInfo;
        #endregion

        #region private member objects
        /// <summary>
        /// Logger Für Fehlermeldungen
        /// </summary>
        private ILogger m_Logger;

        /// <summary>
        /// Hostname über den der Host für TCP- Anfragen und -Empfänge gefunden wird
        /// </summary>
        private string m_TcpHostname;

        /// <summary>
        /// Port für den TCP Request und Response
        /// </summary>
        private int m_TcpPort;

        /// <summary>
        /// gibt an, ob die Ecos-Com gestartet ist
        /// </summary>
        private bool m_Started;

        /// <summary>
        /// Communication Objekt für die TCP-Server-Kommunikation
        /// </summary>
        private TCP.TcpCommunication m_TcpCommunication;

        /// <summary>
        /// Queue für die auszuführenden Request
        /// </summary>
        private Ralranor.Collections.WaitableQueue m_RequestQueue;

        /// <summary>
        /// Queue für eingehende Messages von ECoS
        /// </summary>
        private Ralranor.Collections.WaitableQueue m_ResponseQueue;

        /// <summary>
        /// Der Worker, der die ECoS-Responses behandelt
        /// </summary>
        private WorkerThread Worker;

        /// <summary>
        /// Liste der gesendeten Requests (für Ack)
        /// </summary>
        private List<TCP.TcpRequest> m_RequestsRunning;

        /// <summary>
        /// MultiTraktion Loks
        /// </summary>
        private ArrayList m_MultiTraktionLok = null;

        /// <summary>
        /// MultiTraktion Schaltartikel
        /// </summary>
        private ArrayList m_MultiTraktionSchaltartikel = null;
        #endregion

        #region public properties
        /// <summary>
        /// Hostname des ECoS
        /// </summary>
        private string TcpHostname
        {
            get
            {
                return m_TcpHostname;
            }
            set
            {
                m_TcpHostname = value;
            }
        }

        /// <summary>
        /// Port des ECoS
        /// </summary>
        private int TcpPort
        {
            get
            {
                return m_TcpPort;
            }
            set
            {
                m_TcpPort = value;
            }
        }

        /// <summary>
        /// Property der TCP-Communication
        /// </summary>
        private TcpCommunication TcpCommunication
        {
            get
            {
                return m_TcpCommunication;
            }
            set
            {
                m_TcpCommunication = value;
            }
        }

        /// <summary>
        /// Queue für die auszuführenden Request
        /// </summary>
        public WaitableQueue RequestQueue
        {
            get
            {
                return m_RequestQueue;
            }
            set
            {
                m_RequestQueue = value;
            }
        }

        /// <summary>
        /// Queue für eingehende Messages von ECoS
        /// </summary>
        public WaitableQueue ResponseQueue
        {
            get
            {
                return m_ResponseQueue;
            }
            set
            {
                m_ResponseQueue = value;
            }
        }

        /// <summary>
        /// Liste der gesendeten Requests (für Ack)
        /// </summary>
        public List<TCP.TcpRequest> RequestsRunning
        {
            get
            {
                return m_RequestsRunning;
            }
            set
            {
                m_RequestsRunning = value;
            }
        }

        /// <summary>
        /// Kennzeichen ob die CGCom gestartet ist
        /// </summary>
        public bool Started
        {
            get
            {
                return m_Started;
            }
        }

        /// <summary>
        /// gibt zurück ob sich Bytes im SendBuffer befinden
        /// </summary>
        public bool Idle
        {
            get
            {
                return SendBufferLength > 0;
            }
        }

        /// <summary>
        /// Liefert die Anzahl der Bytes die sich im SendBuffer befinden
        /// </summary>
        public int SendBufferLength
        {
            get
            {
                return TcpCommunication.TcpSendBufferUsedLength;
            }
        }

        /// <summary>
        /// Liste der MultiTraktion Loks
        /// </summary>
        public ArrayList MultiTraktionLok
        {
            get
            {
                // The list is created on first access, so callers never see null.
                if (m_MultiTraktionLok == null)
                {
                    m_MultiTraktionLok = new ArrayList();
                }
                return m_MultiTraktionLok;
            }
        }

        /// <summary>
        /// Liste der MultiTraktion Schaltartikel
        /// </summary>
        public ArrayList MultiTraktionSchaltartikelChilds
        {
            get
            {
                if (m_MultiTraktionSchaltartikel == null)
                {
                    m_MultiTraktionSchaltartikel = new ArrayList();
                }
                return m_MultiTraktionSchaltartikel;
            }
        }
        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="hostname">SocketAdresse des ECoS</param>
        /// <param name="port">Port des ECoS</param>
        public CGCom(ILogger logger, string hostname, int port)
	    {
            m_Logger = logger;
            TcpHostname = hostname;
            TcpPort = port;
	    }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="hostname">SocketAdresse des ECoS</param>
        public CGCom(ILogger logger, string hostname)
            : this(logger, hostname, 15471)
	    {
	    }

        /// <summary>
        /// Startet die TCP-Kommunikation
        /// </summary>
        public void Start()
        {
            // A second Start while running does nothing. After Stop, Start builds fresh queues, a
            // fresh list and a fresh connection.
            if (!Started)
            {
                // Liste der gesendeten Requests (für Ack)
                RequestsRunning = new List<TCP.TcpRequest>();

                // RequestQueue erstellen
                RequestQueue = new WaitableQueue();

                // ResponseQueue erstellen
                ResponseQueue = new WaitableQueue();

                // The connection gets the same queue and list instances held here. Replacing them
                // through the public setters after Start leaves the two sides working on different
                // objects.
                TcpCommunication = new TcpCommunication(m_Logger, TcpHostname, TcpPort, RequestQueue, ResponseQueue,  RequestsRunning);
                TcpCommunication.OnIdleChanged += new TCP.TcpCommunication.OnIdleChangedEvent(TcpCommunication_OnIdleChanged);
                TcpCommunication.OnDataSend += new TCP.TcpCommunication.OnDataSendEvent(TcpCommunication_OnDataSend);
                TcpCommunication.OnDataReceive += new TCP.TcpCommunication.OnDataReceiveEvent(TcpCommunication_OnDataReceive);
                // Init runs before Start on the connection object.
                TcpCommunication.Init();
                TcpCommunication.Start();

                // Start Worker
                Worker = new WorkerThread(m_Logger, this, ResponseQueue);
                // The worker is the only consumer of ResponseQueue. Without it, replies pile up
                // and running requests are never removed.
                Worker.Start();

                // gestartet
                m_Started = true;
            }
        }

        /// <summary>
        /// Stoppt die TCP-Kommunikation
        /// </summary>
        public void Stop()
        {
            if (Started)
            {
                // The worker is stopped before the queues it waits on are disposed below.
                Worker.Stop();
                if (TcpCommunication.Started)
                {
                    TcpCommunication.Stop();
                }
                TcpCommunication.Deinit(false);
                // Removing with a new delegate instance works because delegates compare equal by
                // target and method.
                TcpCommunication.OnIdleChanged -= new TCP.TcpCommunication.OnIdleChangedEvent(TcpCommunication_OnIdleChanged);
                TcpCommunication.OnDataSend -= new TCP.TcpCommunication.OnDataSendEvent(TcpCommunication_OnDataSend);
                TcpCommunication.OnDataReceive -= new TCP.TcpCommunication.OnDataReceiveEvent(TcpCommunication_OnDataReceive);

                // The queues are disposed here and only recreated by the next Start.
                RequestQueue.Dispose();
                ResponseQueue.Dispose();

                m_Started = false;
            }
        }

        /// <summary>
        /// Fügt einen Request der Request-Queue hinzu
        /// </summary>
        /// <param name="id">ID der Message</param>
        /// <param name="command">Befehl</param>
        /// <param name="parameters">Parameter</param>
        /// <param name="waitForSend">Wartezeit bis zum senden der Nachricht</param>
        public void AddRequest(int id, string command, string[] parameters, TimeSpan waitForSend)
        {
            try
            {
                TcpRequest request = new TcpRequest(id, command, parameters, waitForSend);
                // The request enters RequestsRunning before it is queued for sending, so a reply
                // cannot arrive before it is listed for matching.
                lock (LockObject)
                {
                    RequestsRunning.Add(request);
                }
                // Sleep(0) yields the rest of the time slice to other ready threads before
                // enqueueing.
                System.Threading.Thread.Sleep(0);
                RequestQueue.Enqueue(request);
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// Fügt einen Request der Request-Queue hinzu
        /// </summary>
        /// <param name="id">ID der Message</param>
        /// <param name="command">Befehl</param>
        /// <param name="parameters">Parameter</param>
        public void AddRequest(int id, string command, params string[] parameters)
        {
            AddRequest(id, command, parameters, TimeSpan.FromSeconds(0));
        }

        /// <summary>
        /// Neue Antwort vom TcpServer ließ die Antworten bis der Request beantwortet wurde
        /// </summary>
        /// <param name="reply">Antwort vom TcpServer</param>
        private void NewReplyReceived(TcpMessageReply reply)
        {
            bool foundRequest = false;
            // The list is scanned for a sent request with a matching key; a completed scan ends
            // the loop. After an exception the whole list is scanned again.
            while (!foundRequest)
            {
                try
                {
                    foreach (TcpRequest tcpr in RequestsRunning)
                    {
                        if (tcpr == null)
                        {
                            m_Logger.Add(LogLevel.Error, "empty object in RequestsRunning", "CGCom.NewReplyReceived");
                        }
                        else if (tcpr.Send)
                        {
                            // Requests not yet sent are skipped. The reply side is keyed with its
                            // single Parameter, so it matches only requests whose key reduces to
                            // the same value.
                            if (tcpr.Key == RequestKey.GetKey(reply.ID, reply.Command, new string[] { reply.Parameter }))
                            {
                                // gefundenen Request aus Liste entfernen
                                lock (LockObject)
                                {
                                    // The removal is locked because AddRequest adds to the same
                                    // list from other threads.
                                    RequestsRunning.Remove(tcpr);
                                }

                                // The connection counters are reduced only for a matched request,
                                // by one open request and by that request's byte length.
                                TcpCommunication.TcpOpenRequests--;
                                TcpCommunication.TcpSendBufferUsedLength -= tcpr.Length;
                                foundRequest = true;
                                // Leaving the foreach right after Remove avoids continuing an
                                // enumeration over a modified list.
                                break;
                            }
                        }
                    }
                    break;
                }
                catch (Exception e)
                {
                    m_Logger.AddException(LogLevel.Error, e);
                }
            }
        }

        /// <summary>
        /// gibt zurück ob eine Lok sich in einer MultiTraktion befindet
        /// </summary>
        /// <param name="id">Lok</param>
        /// <returns>Lok in MultiTraktion oder nicht</returns>
        public bool IsLokInMultiTraktion(int id)
        {
            try
            {
                // The items are MultiTraktion objects. Childs holds the member IDs and ID is the
                // leading unit.
                foreach (MultiTraktion mutr in MultiTraktionLok)
                {
                    foreach (int i in mutr.Childs)
                    {
                        if (i == id)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
            return false;
        }

        /// <summary>
        /// gibt zurück ob eine Lok den Führungspart in einer MultiTraktion hat
        /// </summary>
        /// <param name="id">Lok</param>
        /// <returns>ist Führungspart oder nicht</returns>
        public bool IsLokIsMultiTraktion(int id)
        {
            try
            {
                foreach (MultiTraktion mutr in MultiTraktionLok)
                {
                    if (mutr.ID == id)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
            return false;
        }

        /// <summary>
        /// gibt zurück ob ein Schaltartikel sich in einer MultiTraktion befindet
        /// </summary>
        /// <param name="id">Schaltartikel</param>
        /// <returns>Schaltartikel in MultiTraktion oder nicht</returns>
        public bool IsSchaltartikelInMultiTraktion(int id)
        {
            try
            {
                foreach (MultiTraktion mutr in MultiTraktionSchaltartikelChilds)
                {
                    foreach (int i in mutr.Childs)
                    {
                        if (i == id)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
            return false;
        }

        /// <summary>
        /// gibt zurück ob ein Schaltartikel den Führungspart in einer MultiTraktion hat
        /// </summary>
        /// <param name="id">Schaltartikel</param>
        /// <returns>ist Führungspart oder nicht</returns>
        public bool IsSchaltartikelIsMultiTraktion(int id)
        {
            try
            {
                foreach (MultiTraktion mutr in MultiTraktionSchaltartikelChilds)
                {
                    if (mutr.ID == id)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
            return false;
        }

        #region public properties
        /// <summary>
        /// Property Zu ignorieren EventID's beim senden von Events
        /// </summary>
        public ArrayList IgnoreEventsOnId
        {
            get
            {
                return m_IgnoreEventsOnId;
            }
            set
            {
                m_IgnoreEventsOnId = value;
            }
        }
        #endregion

        #region TCP EventHandler
        /// <summary>
        /// EventHandler für den IdleChanged-Event
        /// </summary>
        private void TcpCommunication_OnIdleChanged(bool idle)
        {
            try
            {
                if (OnIdleChanged != null)
                {
                    OnIdleChanged(idle);
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// EventHandler für den DataSend-Event
        /// </summary>
        private void TcpCommunication_OnDataSend(string data)
        {
            try
            {
                if (OnDataSend != null)
                {
                    OnDataSend(data);
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// EventHandler für den DataReceive-Event
        /// </summary>
        private void TcpCommunication_OnDataReceive(string data)
        {
            try
            {
                if (OnDataReceive != null)
                {
                    OnDataReceive(data);
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }
        #endregion

        #region ECoS Response-Worker
        /// <summary>
        /// Verteilt eingegangene Messages an die entsprechenden Events
        /// </summary>
        /// <param name="newResponse"></param>
        private void ECoSCom_OnResponseAdd(ITcpMessageObject newResponse)
        {
            try
            {
                int id = 0;
                int error = 0;
                // The exact-type comparison means subclasses of the reply and event types fall
                // through to the return and are not dispatched.
                if (newResponse.GetType() == typeof(TcpMessageReply))
                {
                    TcpMessageReply trep = (TcpMessageReply)newResponse;
                    id = trep.ID;
                    error = trep.ErrorNr;
                }
                else if (newResponse.GetType() == typeof(TcpMessageEvent))
                {
                    TcpMessageEvent tevnt = (TcpMessageEvent)newResponse;
                    id = tevnt.ID;
                }
                else
                {
                    return;
                }

                // Messages with ID 0 are never passed to any subscriber.
                if (id != 0)
                {
                    // Only replies carry an error number. Events always keep error 0 and so never
                    // reach OnErrorInfo.
                    if (error != 0)
                    {
                        // Error-Event
                        if (OnErrorInfo != null)
                        {
                            OnErrorInfo(newResponse);
                        }
                    }
                    else
                    {
                        // Each-Event
                        if (OnEachInfo != null)
                        {
                            // OnEachInfo receives every error-free message before the more
                            // specific event for its object ID.
                            OnEachInfo(newResponse);
                        }

                        #region special-events for clients
                        if (id == Const.ECoS_OBJ_Basis) // Basis
                        {
                            if (OnBasisInfo != null)
                            {
                                OnBasisInfo(newResponse);
                            }
                        }
                        else if (id == Const.ECoS_OBJ_LokManager) // Lokmanager
                        {
                            if (OnLokManagerInfo != null)
                            {
                                OnLokManagerInfo(newResponse);
                            }
                        }
                        else if (id == Const.ECoS_OBJ_SchaltartikelManager) // Schaltartikelmanager
                        {
                            if (OnSchaltartikelManagerInfo != null)
                            {
                                OnSchaltartikelManagerInfo(newResponse);
                            }
                        }
                        else if (id == Const.ECoS_OBJ_S88Manager) // S88Manager
                        {
                            if (OnS88ManagerInfo != null)
                            {
                                OnS88ManagerInfo(newResponse);
                            }
                        }
                        else if (id >= 100) // andere Objekte
                        {
                            if (OnObjectInfo != null)
                            {
                                OnObjectInfo(newResponse);
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.AddException(LogLevel.Error, e);
            }
        }

        /// <summary>
        /// Handlet eingegangene Message-Events in einem eigenen Thread.
        /// </summary>
        private class WorkerThread : ThreadBase
        {
            private ILogger m_Logger;

            /// <summary>
            /// CGSCom Objekt
            /// </summary>
            private CGCom m_CGSCom;

            /// <summary>
            /// Queue in der die Response liegen
            /// </summary>
            private Ralranor.Collections.WaitableQueue m_ResponseQueue;

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="cgSCom">CGCom Objekt</param>
            /// <param name="responseQueue">Queue in der die Response liegen</param>
            public WorkerThread(ILogger logger, CGCom cgSCom, Ralranor.Collections.WaitableQueue responseQueue)
            {
                m_Logger = logger;
                m_CGSCom = cgSCom;
                m_ResponseQueue = responseQueue;
            }

            private CGCom CGSCom
            {
                get
                {
                    return m_CGSCom;
                }
                set
                {
                    m_CGSCom = value;
                }
            }

            /// <summary>
            /// Queue in der die Response liegen
            /// </summary>
            private WaitableQueue ResponseQueue
            {
                get
                {
                    return m_ResponseQueue;
                }
                set
                {
                    m_ResponseQueue = value;
                }
            }

            /// <summary>
            /// Returns the thread name
            /// </summary>
            protected override string ThreadName
            {
                get { return "TcpComminucation-Worker"; }
            }

            /// <summary>
            /// Main Methode des Threads
            /// </summary>
            protected override void ThreadMethod()
            {
                try
                {
                    int eventIndex;
                    // The wait has no time-out, and the loop ends only when CheckState returns
                    // false. Index 0 is the enqueue signal of ResponseQueue.
                    while (CheckState(TimeSpan.MaxValue, 
                        new NativeEvent[] { ResponseQueue.EnqueuedEvent },
                        out eventIndex))
                    {
                        switch (eventIndex)
                        {
                            case 0:
                                // One signal can stand for several messages, so the queue is
                                // drained completely each time.
                                while (ResponseQueue.Count > 0)
                                {
                                    ITcpMessageObject msg = ResponseQueue.Dequeue() as ITcpMessageObject;
                                    bool IgnoreMessage = false;
                                    if (msg as TcpMessageEvent != null)
                                    {
                                        TcpMessageEvent evnt = (TcpMessageEvent)msg;
                                        // An event is dropped only when its ID is in
                                        // IgnoreEventsOnId and one of its lines contains "STATE",
                                        // ignoring case. The list holds boxed values and Contains
                                        // compares with Equals, so entries must be int to match.
                                        if (CGSCom.IgnoreEventsOnId.Contains(evnt.ID))
                                        {
                                            foreach (string resp in evnt.Responses)
                                            {
                                                if (resp.ToUpper().IndexOf("STATE") > -1)
                                                {
                                                    IgnoreMessage = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (msg as TcpMessageReply != null)
                                    {
                                        // A reply is matched against running requests before it is
                                        // dispatched, so subscribers see it only after the
                                        // counters are updated.
                                        CGSCom.NewReplyReceived((TcpMessageReply)msg);
                                    }
                                    if (!IgnoreMessage)
                                    {
                                        CGSCom.ECoSCom_OnResponseAdd(msg);
                                    }
                                }
                                // After draining, control returns to the wait for the next enqueue
                                // signal.
                                continue;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception escaping the loop ends the worker thread after logging.
                    m_Logger.AddException(LogLevel.Error, e);
                }
            }
        }
        #endregion
    }
}
