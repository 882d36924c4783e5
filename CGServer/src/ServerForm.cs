using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Ralranor.Io;
using System.Globalization;
using System.Threading;
using Ralranor.Log;

namespace CGServer
{
	/// <summary>
	/// Zusammenfassung für ServerForm.
	/// </summary>
	public class ServerForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Rolling log file created in the constructor; it receives exceptions from the worker
		/// loop, while user-facing messages go to the list box through Log_Add.
		/// </summary>
		private ILogger m_Logger;
		/// <summary>
		/// Object model filled by InitializeData and read by ParsingRequest on the worker thread;
		/// StopServer sets it to null before stopping the worker.
		/// </summary>
		private CGServerObj m_Objects;
		/// <summary>
		/// Set by StopServer before the listening socket is closed, so OnBeginAccept stops calling
		/// BeginAccept again once shutdown has begun.
		/// </summary>
		private bool m_ShuttingDown;
		/// <summary>
		/// True between a successful StartServer and StopServer; the finally blocks of both derive
		/// the Start and Stop button states from it.
		/// </summary>
		private bool m_Started;
    /// <summary>
    /// Taken from the command line by Main and read in ServerForm_Load to start the server without
    /// a click.
    /// </summary>
    private bool m_AutoStart;

		/// <summary>
		/// Listening socket bound in StartServer; OnBeginAccept uses it to queue the next accept,
		/// and StopServer closes it and sets it to null.
		/// </summary>
		private Socket m_ListenSocket;
		/// <summary>
		/// Latest accepted client, written by the accept callback, read and written by the worker
		/// and closed by StopServer, so it is shared across three threads.
		/// </summary>
		private Socket m_CommunicationSocket;
		private byte[] m_ReceiveBuffer;
		/// <summary>
		/// Bytes of a request that has not yet reached its closing ')'; ParsingRequest puts them in
		/// front of the next received block, and a new connection clears them.
		/// </summary>
		private byte[] m_PendingRequest = new byte[0];

    /// <summary>
    /// Lazily builds the application folder under the common application data folder and creates it
    /// on first use; the config and log folders are built below it.
    /// </summary>
    private string DataDirectoryApp
		{
			get
			{
				if(m_DataDirectoryApp == null)
				{
					m_DataDirectoryApp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ControlGui");
					if(!Directory.Exists(m_DataDirectoryApp)) { Directory.CreateDirectory(m_DataDirectoryApp); }
				}

				return m_DataDirectoryApp;
			}
		}

		/// <summary>
		/// Folder that holds localServer.ini; created on first access, like the others.
		/// </summary>
		private string DataDirectoryKonfig
		{
			get
			{
				if(m_DataDirectoryKonfig == null)
				{
          m_DataDirectoryKonfig = Path.Combine(DataDirectoryApp, "Konfiguration");
					if(!Directory.Exists(m_DataDirectoryKonfig)) { Directory.CreateDirectory(m_DataDirectoryKonfig); }
				}

				return m_DataDirectoryKonfig;
			}
		}

		/// <summary>
		/// Log folder; the constructor reads it first, so it is created before the form is shown.
		/// </summary>
		private string DataDirectoryLog
		{
			get
			{
				if(m_DataDirectoryLog == null)
				{
					m_DataDirectoryLog = Path.Combine(DataDirectoryApp, "Logdateien");
					if(!Directory.Exists(m_DataDirectoryLog)) { Directory.CreateDirectory(m_DataDirectoryLog); }
				}

				return m_DataDirectoryLog;
			}
		}

		/// <summary>
		/// 4096-byte receive buffer, allocated on first use and reused for every Receive;
		/// ParsingRequest copies out of it only when a partial request must be joined.
		/// </summary>
		private byte[] ReceiveBuffer
		{
			get
			{
				if(m_ReceiveBuffer == null)
				{
					m_ReceiveBuffer = new byte[4096];
				}

				return m_ReceiveBuffer;
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// Message-Handling
    public delegate void OnLogInternalEvent(string message);
    /// <summary>
    /// Subscribed in ServerForm_Load and removed in ServerForm_FormClosing; while it is null,
    /// Log_Add drops every message.
    /// </summary>
    public event OnLogInternalEvent OnLogInternal;

    /// <summary>
    /// Switched by set on the base object with GO or STOP and reported by get status; it starts as
    /// GO.
    /// </summary>
    private bool m_MainStatus_Online = true;
    private string m_DataDirectoryLog;
    private string m_DataDirectoryApp;
    private string m_DataDirectoryKonfig;

		/// <summary>
		/// Konstruktor
		/// </summary>
    public ServerForm(bool autoStart)
		{
      // The log folder property creates the folder here, before the rolling log file is opened in
      // it.
      m_Logger = new LogRollingFile(Path.Combine(DataDirectoryLog, "CGServer.log"), LogLevel.Debug, 10);
      m_AutoStart = autoStart;

      // Only a German culture is kept as it is; any other language, English included, switches the
      // thread to en-GB.
      if (Application.CurrentCulture.TwoLetterISOLanguageName == "de")
      {
        Thread.CurrentThread.CurrentCulture = Application.CurrentCulture;
      }
      else if(Application.CurrentCulture.TwoLetterISOLanguageName == "en")
      {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
      }
      else
      {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
      }
      // The UI culture follows the formatting culture, so the localized strings and the number
      // formats match.
      Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
      
      InitializeComponent();

      Version ver = Assembly.GetExecutingAssembly().GetName().Version;
      Text = string.Format("{0} Version {1}.{2}.{3} Rev. {4}", Text, ver.Major, ver.Minor, ver.Build, ver.Revision); 
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only designer components are released here; sockets and the worker are released by
			// StopServer, which the closing handler calls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerForm));
      this.m_ListBox_Log = new System.Windows.Forms.ListBox();
      this.m_Toolbar = new System.Windows.Forms.ToolBar();
      this.m_Button_Stop = new System.Windows.Forms.Button();
      this.m_Button_Start = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // m_ListBox_Log
      // 
      resources.ApplyResources(this.m_ListBox_Log, "m_ListBox_Log");
      this.m_ListBox_Log.Name = "m_ListBox_Log";
      // 
      // m_Toolbar
      // 
      resources.ApplyResources(this.m_Toolbar, "m_Toolbar");
      this.m_Toolbar.Name = "m_Toolbar";
      // 
      // m_Button_Stop
      // 
      resources.ApplyResources(this.m_Button_Stop, "m_Button_Stop");
      this.m_Button_Stop.Name = "m_Button_Stop";
      this.m_Button_Stop.Click += new System.EventHandler(this.m_Button_Stop_Click);
      // 
      // m_Button_Start
      // 
      resources.ApplyResources(this.m_Button_Start, "m_Button_Start");
      this.m_Button_Start.Name = "m_Button_Start";
      this.m_Button_Start.Click += new System.EventHandler(this.m_Button_Start_Click);
      // 
      // ServerForm
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.m_ListBox_Log);
      this.Controls.Add(this.m_Button_Stop);
      this.Controls.Add(this.m_Button_Start);
      this.Controls.Add(this.m_Toolbar);
      this.Name = "ServerForm";
      this.Load += new System.EventHandler(this.ServerForm_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServerForm_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();

		}
		#endregion

    //#####################################################################################
    private System.Threading.Thread m_WorkerThread;
    /// <summary>
    /// Handles created together in StartWorkerThread and closed in StopWorkerThread, except the
    /// started event, which is closed right after the start handshake.
    /// </summary>
    private IntPtr m_WorkerThreadStartedEvent;
    private IntPtr m_WorkerThreadAbortedEvent;
    private IntPtr m_WorkerThreadShutdownEvent;
    private IntPtr m_WorkerThreadResumeEvent;
    private IntPtr m_WorkerThreadSuspendedEvent;
    /// <summary>
    /// Set from the start handshake in StartWorkerThread and cleared both by StopWorkerThread and
    /// by the worker's finally block.
    /// </summary>
    private bool m_WorkerThreadStarted;
    /// <summary>
    /// Written by the UI side through Suspend and Resume and also by the worker itself, which
    /// clears it after a resume wait ends.
    /// </summary>
    private bool m_WorkerThreadSuspended;
		private System.Windows.Forms.ListBox m_ListBox_Log;
    private System.Windows.Forms.Button m_Button_Stop;
    private System.Windows.Forms.Button m_Button_Start;
    private System.Windows.Forms.ToolBar m_Toolbar;
    private System.ComponentModel.Container components = null;

    #region WorkerThread-Functions
		private Thread WorkerThread
		{
			get { return m_WorkerThread; }
			set { m_WorkerThread = value; }
		}

		private IntPtr WorkerThreadStartedEvent
		{
			get { return m_WorkerThreadStartedEvent; }
			set { m_WorkerThreadStartedEvent = value; }
		}

		private IntPtr WorkerThreadAbortedEvent
		{
			get { return m_WorkerThreadAbortedEvent; }
			set { m_WorkerThreadAbortedEvent = value; }
		}
    
    private IntPtr WorkerThreadSuspendedEvent
    {
			get { return m_WorkerThreadSuspendedEvent; }
			set { m_WorkerThreadSuspendedEvent = value; }
    }

		private IntPtr WorkerThreadShutdownEvent
		{
			get { return m_WorkerThreadShutdownEvent; }
			set { m_WorkerThreadShutdownEvent = value; }
		}

		private IntPtr WorkerThreadResumeEvent
		{
			get { return m_WorkerThreadResumeEvent; }
			set { m_WorkerThreadResumeEvent = value; }
		}

		private bool WorkerThreadSuspended
		{
			get { return m_WorkerThreadSuspended; }
			set { m_WorkerThreadSuspended = value; }
		}

		private bool WorkerThreadStarted
		{
			get { return m_WorkerThreadStarted; }
      set { m_WorkerThreadStarted = value; }
		}

    /// <summary>
    /// Startet den WorkerThread.
    /// </summary>
    private void StartWorkerThread()
    {
			// A running worker is not started twice; a new connection only wakes it through
			// ResumeWorkerThread.
			if(!WorkerThreadStarted)
			{
        // The started and aborted events are created with true as first argument, the shutdown,
        // resume and suspended events with false.
        WorkerThreadStartedEvent = ECoSCom.WinApi.CreateEvent(true, false, null);
        WorkerThreadAbortedEvent = ECoSCom.WinApi.CreateEvent(true, false, null);
        WorkerThreadShutdownEvent = ECoSCom.WinApi.CreateEvent(false, false, null);
        WorkerThreadResumeEvent = ECoSCom.WinApi.CreateEvent(false, false, null);
        WorkerThreadSuspendedEvent = ECoSCom.WinApi.CreateEvent(false, false, null);

				WorkerThread = new Thread(new ThreadStart(WorkerThreadMethod));
        // The worker's UI culture is copied from the current formatting culture, which the
        // constructor has already set to the same value as the UI culture.
        WorkerThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        // Lowest priority, because the worker polls with zero timeouts and yields instead of
        // blocking on the socket.
        WorkerThread.Priority = ThreadPriority.Lowest;
        WorkerThread.Start();

				// Blocks until the worker sets the started event at the top of WorkerThreadMethod,
				// so the flag is true only after the worker has actually begun.
				WorkerThreadStarted = (ECoSCom.WinApi.WaitForSingleObject(WorkerThreadStartedEvent, ECoSCom.WinApi.INFINITE) == ECoSCom.WinApi.WAIT_OBJECT_0);
        ECoSCom.WinApi.CloseHandle(WorkerThreadStartedEvent);
			}
      else
      {
        ResumeWorkerThread();
      }
    }

    /// <summary>
    /// Stoppt den WorkerThread.
    /// </summary>
    private void StopWorkerThread()
    {
			// Nothing is done when no worker runs, so StopServer may call this even if no client
			// ever connected.
			if(WorkerThreadStarted)
			{
        // The resume event is set as well, so a worker blocked in its infinite wait for resume
        // wakes up, reaches the shutdown check and leaves the loop.
        ECoSCom.WinApi.SetEvent(WorkerThreadShutdownEvent);
        ECoSCom.WinApi.SetEvent(WorkerThreadResumeEvent);
        // Waits until the worker's finally block sets the aborted event, handling messages
        // meanwhile so that a worker waiting in Invoke can finish; only then are the handles
        // closed.
        while (ECoSCom.WinApi.WaitForMultipleObjects(new IntPtr[] { WorkerThreadAbortedEvent }, false, 0) == ECoSCom.WinApi.WAIT_TIMEOUT)
        {
          Application.DoEvents();
          Thread.Sleep(0);
        }
        ECoSCom.WinApi.CloseHandle(WorkerThreadAbortedEvent);
        ECoSCom.WinApi.CloseHandle(WorkerThreadShutdownEvent);
        ECoSCom.WinApi.CloseHandle(WorkerThreadResumeEvent);
        ECoSCom.WinApi.CloseHandle(WorkerThreadSuspendedEvent);

        // Cleared here as well as in the worker's finally block, so a later StartWorkerThread
        // creates fresh handles and a new thread.
        WorkerThreadStarted = false;
			}
    }

    /// <summary>
    /// Setzt den WorkerThread auf Suspended.
    /// </summary>
    private void SuspendWorkerThread()
    {
      // Suspending only resets the resume event and raises the flag; the worker notices the flag
      // on its next pass and then blocks.
      if (WorkerThreadStarted && !WorkerThreadSuspended)
      {
				ECoSCom.WinApi.ResetEvent(WorkerThreadResumeEvent);
        WorkerThreadSuspended = true;
			}
    }

    /// <summary>
    /// Setzt den WorkerThread auf Resume.
    /// </summary>
    private void ResumeWorkerThread()
    {
      // Clearing the flag before setting the event means a worker that wakes up already sees
      // itself as running.
      if (WorkerThreadStarted && WorkerThreadSuspended)
      {
				WorkerThreadSuspended = false;
        ECoSCom.WinApi.SetEvent(WorkerThreadResumeEvent);
      }
    }

    private void WorkerThreadMethod()
    {
      // A zero timeout turns the shutdown wait into a poll, so each pass of the loop checks for
      // shutdown without blocking.
      int WaitTimeOut = 0;

      try
      {
        // Releases StartWorkerThread, which waits for this signal with an infinite timeout.
        ECoSCom.WinApi.SetEvent(WorkerThreadStartedEvent);

        bool stopWorking = false;
        while (!stopWorking)
        {
          try
          {
            Thread.Sleep(0);

            // Any result other than a timeout, for example a set shutdown event, ends the loop,
            // and the finally block then signals the aborted event.
            if (ECoSCom.WinApi.WaitForSingleObject(WorkerThreadShutdownEvent, WaitTimeOut) != ECoSCom.WinApi.WAIT_TIMEOUT || stopWorking == true)
            {
              break;
            }

            if (m_WorkerThreadSuspended == false)
            {
              // Without a connected client the worker suspends itself; OnBeginAccept resumes it
              // through StartWorkerThread when the next client arrives.
              if(m_CommunicationSocket != null && m_CommunicationSocket.Connected)
              {
                try
                {
                  // Receive is called only when bytes are waiting, so the poll never blocks and
                  // the shutdown check keeps running.
                  if(m_CommunicationSocket.Available > 0)
                  {
                    int receivedBytes = m_CommunicationSocket.Receive(ReceiveBuffer, ReceiveBuffer.Length, SocketFlags.None);
                    if(receivedBytes != 0)
                    {
                      Log_Add(string.Format(ECosMisc.Localization.GetString("empfangene Daten: {0} Byte"), receivedBytes));

                      // The buffer may hold several requests or only part of one; ParsingRequest
                      // handles both cases.
                      ParsingRequest(ReceiveBuffer, receivedBytes);
                    }
                  }
                }
                catch(Exception exp)
                {
                  // A failing receive or parse is logged and the loop continues; only exceptions
                  // outside this inner block stop the worker.
                  m_Logger.AddException(LogLevel.Warning, exp);
                }
              }
              else { SuspendWorkerThread(); }
            }
            else
            {
              // Announces the suspension and then sleeps until ResumeWorkerThread or
              // StopWorkerThread sets the resume event.
              ECoSCom.WinApi.SetEvent(WorkerThreadSuspendedEvent);
              ECoSCom.WinApi.WaitForSingleObject(WorkerThreadResumeEvent, ECoSCom.WinApi.INFINITE);

              m_WorkerThreadSuspended = false;
            }
          }
          catch (System.Exception exp)
          {
            m_Logger.AddException(LogLevel.Warning, exp);

            // Any other failure in a pass ends the loop after logging it.
            stopWorking = true;
          }
        }
      }
      catch (System.Exception)
      { 
        // ok
      }
			finally
			{
        // StopWorkerThread waits for this event before closing the handles, so it must be set on
        // every exit path, including exceptions.
        ECoSCom.WinApi.SetEvent(WorkerThreadAbortedEvent);
				m_WorkerThreadStarted = false;
			}
    }
    #endregion

    #region Funktionen
    /// <summary>
    /// Runs on the UI thread through Invoke. Newest entries go to the top, stamped with the long
    /// time and zero-padded milliseconds, e.g. 7 ms becomes "[007]".
    /// </summary>
    private void OnLogInternalVoid(string message)
    {
      DateTime dt = DateTime.Now;
      m_ListBox_Log.Items.Insert(0, string.Format("{0}[{1}] {2}", dt.ToLongTimeString(), dt.Millisecond.ToString().PadLeft(3, '0'), message));
      // Update repaints the list at once while the UI thread is busy, e.g. inside StartServer. It
      // handles no other message, so Stop is never run inside a worker's Invoke, which it waits for.
      m_ListBox_Log.Update();
    }

    #region Kommunikations-Funktionen
    /// <summary>
    /// Runs on a thread-pool thread whenever an accept completes, including the completion caused
    /// by closing the listening socket during StopServer.
    /// </summary>
    private void OnBeginAccept(IAsyncResult state)
    {
      try
      {
        // After shutdown has begun, a completion that arrives late is ignored instead of accepting
        // on a closed socket.
        if (!m_ShuttingDown && state != null && state.AsyncState is Socket)
        {
          Socket socket = (Socket)state.AsyncState;

          Log_Add(ECosMisc.Localization.GetString("eingehende Verbindungsanfrage"));

          // Die Verbindung wird angenommen.
          m_CommunicationSocket = socket.EndAccept(state);
          // A new connection replaces the previous socket reference; the worker only reads from
          // the latest client, which starts with nothing pending.
          m_PendingRequest = new byte[0];
          if(m_CommunicationSocket != null)
          {
            // StartWorkerThread starts the worker on the first client and only resumes it for
            // later ones.
            Log_Add(string.Format(ECosMisc.Localization.GetString("Verbindungsanfrage von {0} angenommen"), m_CommunicationSocket.RemoteEndPoint.ToString()));
            // Der WorkerThread wird gestartet (oder resumed).
            StartWorkerThread();
          }
        }
      }
      catch (System.Exception exp)
      {
        // A failed accept is only logged; the finally block below still queues the next accept.
        Log_Add(string.Format(ECosMisc.Localization.GetString("Fehler: {0}"), exp.Message));
      }
      finally
      {
        // Queues the next accept after every completion, failed ones included, unless StopServer
        // has set the flag or dropped the listening socket.
        if (!m_ShuttingDown && m_ListenSocket != null)
        {
          m_ListenSocket.BeginAccept(new AsyncCallback(OnBeginAccept), m_ListenSocket);
        }
      }
    }

    /// <summary>
    /// Returns true only if the whole file parses. Any exception, such as a non-numeric value,
    /// makes it false, and m_Objects may then be partly filled.
    /// </summary>
    private bool InitializeData(string filename)
    {
      bool retValue = true;
      IniReader reader = null;

      try
      {
        retValue = retValue && File.Exists(filename);

        if (retValue)
        {
          reader = new IniReader(filename);
        }

        retValue = (retValue == (reader != null));

        // Lokliste 
        if (retValue)
        {
          m_Objects = new CGServerObj();

          // Counts come from the section "Allgemein"; a missing count gives 0 and so an empty
          // array, which makes the matching queryObjects list empty.
          int count = int.Parse(reader.GetKey("Allgemein", "Lok_Anzahl", "0"));
          m_Objects.Lok = new Lok[count];

          for(int i = 0; i < count; i++)
          {
            m_Objects.Lok[i] = new Lok();

            // Every locomotive i reads its keys from section "Lok_i"; a missing ID defaults to
            // 1000.
            m_Objects.Lok[i].Address = int.Parse(reader.GetKey(string.Format("Lok_{0}", i), "Address", "0"));
            m_Objects.Lok[i].Backwards = (reader.GetKey(string.Format("Lok_{0}", i), "Backwards", "0") == "1");
            m_Objects.Lok[i].Description = reader.GetKey(string.Format("Lok_{0}", i), "Description", "");
            m_Objects.Lok[i].ID = int.Parse(reader.GetKey(string.Format("Lok_{0}", i), "ID", "1000"));
            m_Objects.Lok[i].Protocol = reader.GetKey(string.Format("Lok_{0}", i), "Protocol", "");
            m_Objects.Lok[i].Speed = int.Parse(reader.GetKey(string.Format("Lok_{0}", i), "Speed", "0"));
            // The speed step starts at 0 and is not read from the file.
            m_Objects.Lok[i].SpeedStep = 0;

            // "128" is checked before "28" because "128" also contains "28": DCC128 gives 126,
            // DCC28 gives 28, DCC14 gives 14, and any other protocol gives 126.
            m_Objects.Lok[i].SpeedStepMax = ((m_Objects.Lok[i].Protocol.IndexOf("128") > -1) ? 126 :
                                            ((m_Objects.Lok[i].Protocol.IndexOf("28") > -1) ? 28 : 
                                            ((m_Objects.Lok[i].Protocol.IndexOf("14") > -1) ? 14 : 126)));

            // Functions are stored in file order, so the number in func[n] requests is the list
            // index, not the function's own ID key.
            int count_function = int.Parse(reader.GetKey(string.Format("Lok_{0}", i), "Funktion-Anzahl", "0"));
            m_Objects.Lok[i].Functions = new ArrayList();
            for (int j = 0; j < count_function; j++)
            {
              LokFunction lokFunction = new LokFunction();

              lokFunction.ID = int.Parse(reader.GetKey(string.Format("Lok_{0}", i), string.Format("Funktion_{0}_ID", j), "0"));
              lokFunction.Setting = (reader.GetKey(string.Format("Lok_{0}", i), string.Format("Funktion_{0}_Setting", j), "0") == "1");
              lokFunction.Symbol = int.Parse(reader.GetKey(string.Format("Lok_{0}", i), string.Format("Funktion_{0}_Symbol", j), "0"));
              lokFunction.Type = reader.GetKey(string.Format("Lok_{0}", i), string.Format("Funktion_{0}_Type", j), "");

              m_Objects.Lok[i].Functions.Add(lokFunction);
            }
          }

          count = int.Parse(reader.GetKey("Allgemein", "Schaltartikel_Anzahl", "0"));
          m_Objects.Schaltartikel = new Schaltartikel[count];

          for(int i = 0; i < count; i++)
          {
            m_Objects.Schaltartikel[i] = new Schaltartikel();
            // Address and Duration default to an empty string, so a switch article missing either
            // key fails int.Parse and the whole load returns false.
            m_Objects.Schaltartikel[i].Address = int.Parse(reader.GetKey(string.Format("Artikel_{0}", i), "Address", ""));
            m_Objects.Schaltartikel[i].AddressExt = reader.GetKey(string.Format("Artikel_{0}", i), "AddressExt", "");
            m_Objects.Schaltartikel[i].Duration = int.Parse(reader.GetKey(string.Format("Artikel_{0}", i), "Duration", ""));
            // Switch articles read from "Artikel_i"; a missing ID defaults to 20000.
            m_Objects.Schaltartikel[i].ID = int.Parse(reader.GetKey(string.Format("Artikel_{0}", i), "ID", "20000"));
            m_Objects.Schaltartikel[i].Mode = reader.GetKey(string.Format("Artikel_{0}", i), "Mode", "");
            m_Objects.Schaltartikel[i].Name1 = reader.GetKey(string.Format("Artikel_{0}", i), "Name1", "");
            m_Objects.Schaltartikel[i].Name2 = reader.GetKey(string.Format("Artikel_{0}", i), "Name2", "");
            m_Objects.Schaltartikel[i].Name3 = reader.GetKey(string.Format("Artikel_{0}", i), "Name3", "");
            m_Objects.Schaltartikel[i].Protocol = reader.GetKey(string.Format("Artikel_{0}", i), "Protocol", "");
            m_Objects.Schaltartikel[i].State = int.Parse(reader.GetKey(string.Format("Artikel_{0}", i), "State", "0"));
            m_Objects.Schaltartikel[i].Symbol = int.Parse(reader.GetKey(string.Format("Artikel_{0}", i), "Symbol", "0"));
          }

          count = int.Parse(reader.GetKey("Allgemein", "S88_Anzahl", "0"));
          m_Objects.S88 = new S88[count];

          for(int i = 0; i < count; i++)
          {
            m_Objects.S88[i] = new S88();
            m_Objects.S88[i].Description = reader.GetKey(string.Format("S88_{0}", i), "Description", "");
            // S88 buses read from "S88_i"; a missing ID defaults to 100.
            m_Objects.S88[i].ID = int.Parse(reader.GetKey(string.Format("S88_{0}", i), "ID", "100"));
            m_Objects.S88[i].Ports = int.Parse(reader.GetKey(string.Format("S88_{0}", i), "Ports", "0"));
          }
        }
      }
      catch (Exception)
      {
        retValue = false;
      }

      return retValue;
    }
    #endregion

    /// <summary>
    /// The clear step touches the list box directly, so it belongs on the UI thread; StartServer is
    /// the only caller and runs there.
    /// </summary>
    private void Log_Add(string message, bool clear)
    {
      if (clear)
      {
        m_ListBox_Log.Items.Clear();
      }

      if (OnLogInternal != null)
      {
        // Invoke blocks the calling worker or callback thread until the UI thread has added the
        // line.
        Invoke(OnLogInternal, new object[] { message });
      }
    }

    private void Log_Add(string message)
    {
      if (OnLogInternal != null)
      {
        Invoke(OnLogInternal, new object[] { message });
      }
    }

    /// <summary>
    /// Builds a reply block: header line, optional data line, then an end line with code 0 and OK.
    /// With no data, e.g. header "&lt;REPLY get(1,status)&gt;", the result is that header, CRLF,
    /// "&lt;END 0 (OK)&gt;", CRLF.
    /// </summary>
    private string CreateReply_Ok(string header, string data)
    {
      string retValue;

      if (data == "")
      {
        retValue = string.Format("{0}\r\n<END {1} ({2})>\r\n", header, 0, "OK");
      }
      else
      {
        retValue = string.Format("{0}\r\n{1}\r\n<END {2} ({3})>\r\n", header, data, 0, "OK");
      }

      return retValue;
    }

    /// <summary>
    /// Same layout as the OK reply, but the end line carries the given number and text, e.g.
    /// "&lt;END 22 (NERROR_CMD)&gt;".
    /// </summary>
    private string CreateReply_Error(string header, string data, int errorNr, string errorText)
    {
      string retValue;

      if (data == "")
      {
        retValue = string.Format("{0}\r\n<END {1} ({2})>\r\n", header, errorNr, errorText);
      }
      else
      {
        retValue = string.Format("{0}\r\n{1}\r\n<END {2} ({3})>\r\n", header, data, errorNr, errorText);
      }

      return retValue;
    }

    /// <summary>
    /// Event blocks use the same layout as OK replies; only the "&lt;EVENT id&gt;" header built by
    /// ParsingRequest tells them apart.
    /// </summary>
    private string CreateEvent(string header, string data)
    {
      string retValue;

      if (data == "")
      {
        retValue = string.Format("{0}\r\n<END {1} ({2})>\r\n", header, 0, "OK");
      }
      else
      {
        retValue = string.Format("{0}\r\n{1}\r\n<END {2} ({3})>\r\n", header, data, 0, "OK");
      }

      return retValue;
    }

    /// <summary>
    /// Handles every complete request in the block and sends a reply for each. Returns false as
    /// soon as a request throws, for example on a non-numeric ID, and the rest of the block is
    /// dropped.
    /// </summary>
    private bool ParsingRequest(byte[] buffer, int length)
    {
      try
      {
        if (buffer != null)
        {
          // A request that the previous receive cut off is completed by this one.
          if (m_PendingRequest.Length > 0)
          {
            byte[] joined = new byte[m_PendingRequest.Length + length];
            Buffer.BlockCopy(m_PendingRequest, 0, joined, 0, m_PendingRequest.Length);
            Buffer.BlockCopy(buffer, 0, joined, m_PendingRequest.Length, length);
            buffer = joined;
            length = joined.Length;
            m_PendingRequest = new byte[0];
          }
          int pos = 0;
          while (pos < length)
          {
            string reply = "";
            string data1 = "";
            string data2 = "";

            // The remaining bytes are decoded again on every pass, so each request is cut from the
            // front of what is still unhandled.
            string tmp = System.Text.Encoding.UTF8.GetString(buffer, pos, length - pos);

            int i0 = tmp.IndexOf(")");
            // Text after the last ')' is kept until the next receive completes it.
            if (i0 <= -1) { m_PendingRequest = System.Text.Encoding.UTF8.GetBytes(tmp); break; }

            // Worked example: "get(1000,addr)" gives request "get(1000,addr", header "<REPLY
            // get(1000,addr)>", method GET, id 1000 and id_reply "ADDR".
            string request = tmp.Substring(0, i0);
            string header = string.Format("<REPLY {0})>", request);

            // Without a '(' no method is found, reply stays empty and the request is answered with
            // error 22 further down.
            int i1 = request.IndexOf("(");
            if (i1 > -1)
            {
              string methode = request.Substring(0, i1).ToUpper();

              request = request.Substring(i1 + 1);
              int i2 = request.IndexOf(",");
              int id;
              // int.Parse accepts spaces around the number, but the rest after the comma is kept
              // as it is, so "get(1000, addr)" gives " ADDR" and matches no option.
              if (i2 > -1)
              {
                id = int.Parse(request.Substring(0, i2));
                request = request.Substring(i2 + 1);
              }
              else
              {
                id = int.Parse(request);
                request = "";
              }

              // Option names are compared in upper case, while the replies echo the client's
              // original spelling from request.
              string id_reply = request.ToUpper();
              string eventHeader = string.Format("<EVENT {0}>", id);

              // Requests for id -1 produce no reply here and end with error 22.
              if (id != -1)
              {
                if (methode == "queryObjects".ToUpper())
                {
                  if (id == ECoSCom.Const.ECoS_OBJ_LokManager)
                  {
                    // Liste der definierten Lokomotiven

                    string tmpData = "";
                    // IDs are joined with CRLF, e.g. locomotives 1000 and 1001 give the data
                    // "1000\r\n1001"; an unknown id here gets error 22.
                    foreach (Lok lok in m_Objects.Lok)
                    {
                      if (tmpData == "")
                      {
                        tmpData = string.Format("{0}", lok.ID);
                      }
                      else
                      {
                        tmpData = string.Format("{0}\r\n{1}", tmpData, lok.ID);
                      }
                    }

                    reply = CreateReply_Ok(header, tmpData);
                  }
                  else if (id == ECoSCom.Const.ECoS_OBJ_SchaltartikelManager)
                  {
                    // Liste der definierten Zubehoer

                    string tmpData = "";
                    foreach (Schaltartikel schaltartikel in m_Objects.Schaltartikel)
                    {
                      if (tmpData == "")
                      {
                        tmpData = string.Format("{0}", schaltartikel.ID);
                      }
                      else
                      {
                        tmpData = string.Format("{0}\r\n{1}", tmpData, schaltartikel.ID);
                      }
                    }

                    reply = CreateReply_Ok(header, tmpData);
                  }
                  else if (id == ECoSCom.Const.ECoS_OBJ_S88Manager)
                  {
                    // Liste der definierten S88-Busse

                    string tmpData = "";
                    foreach (S88 s88 in m_Objects.S88)
                    {
                      if (tmpData == "")
                      {
                        tmpData = string.Format("{0}", s88.ID);
                      }
                      else
                      {
                        tmpData = string.Format("{0}\r\n{1}", tmpData, s88.ID);
                      }
                    }

                    reply = CreateReply_Ok(header, tmpData);
                  }
                }
                else if (methode == "set".ToUpper())
                {
                  if (id == ECoSCom.Const.ECoS_OBJ_Basis)
                  {
                    // GO and STOP both change the stored status and confirm it with an event such
                    // as "<EVENT 1>" followed by "status[GO]"; other options on the base object
                    // get error 22.
                    if (id_reply == "GO")
                    {
                      m_MainStatus_Online = true;

                      reply = CreateReply_Ok(header, "");
                      data1 = CreateEvent(eventHeader, string.Format("status[{0}]", id_reply));
                    }
                    else if (id_reply == "STOP")
                    {
                      m_MainStatus_Online = false;

                      reply = CreateReply_Ok(header, "");
                      data1 = CreateEvent(eventHeader, string.Format("status[{0}]", id_reply));
                    }
                  }
                  else
                  {
                    // Every set on another ID is confirmed, even an ID that matches nothing; the
                    // event echoes the option with [0] appended, e.g. "state[1]" gives
                    // "state[1][0]".
                    reply = CreateReply_Ok(header, "");
                    data1 = CreateEvent(eventHeader, string.Format("{0}[{1}]", request, 0));

                    // Schaltartikel
                    foreach (Schaltartikel schaltartikel in m_Objects.Schaltartikel)
                    {
                      if (schaltartikel.ID == id)
                      {
                        // For a matching switch article "STATE[1]" yields "1]", then 1 after the
                        // last character is cut off, and the event is replaced by the plain echo
                        // "state[1]".
                        if (id_reply.StartsWith("STATE["))
                        {
                          string tmpstate = id_reply.Substring(6);
                          int state = int.Parse(tmpstate.Substring(0, tmpstate.Length - 1));

                          schaltartikel.State = state;

                          data1 = CreateEvent(eventHeader, string.Format("{0}", request));
                        }
                      }
                    }
                  }
                }
                else if (methode == "get".ToUpper())
                {
                  if (id == ECoSCom.Const.ECoS_OBJ_Basis)
                  {
                    if (id_reply == "INFO")
                    {
                      // Reports name, protocol version, the assembly's major, minor and build
                      // number, and hardware version, one per line.
                      reply = CreateReply_Ok(header, string.Format("1 CGServer\r\n1 ProtocolVersion[0.1]\r\n1 ApplicationVersion[{0}.{1}.{2}]\r\n1 HardwareVersion[1.0]",
                        Assembly.GetExecutingAssembly().GetName().Version.Major,
                        Assembly.GetExecutingAssembly().GetName().Version.Minor,
                        Assembly.GetExecutingAssembly().GetName().Version.Build));
                    }
                    else if (id_reply == "STATUS")
                    {
                      reply = CreateReply_Ok(header, string.Format("status[{0}]", m_MainStatus_Online ? "GO" : "STOP"));
                    }
                  }
                  else
                  {
                    // Lokomotiven
                    foreach(Lok lok in m_Objects.Lok)
                    {
                      if (lok.ID == id)
                      {
                        if (id_reply == "ADDR")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, lok.Address.ToString()));
                        }
                        else if (id_reply == "NAME")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, lok.Description));
                        }
                        else if (id_reply == "PROTOCOL")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, lok.Protocol));
                        }
                        else if (id_reply == "SPEEDINDICATOR")
                        {
                          // The speed indicator is always reported as 0.
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, "0"));
                        }
                        else if (id_reply == "SPEED")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, lok.Speed.ToString()));
                        }
                        else if (id_reply == "SPEEDSTEP")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, lok.SpeedStep.ToString()));
                        }
                        else if (id_reply == "DIR")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, lok.Backwards ? "1" : "0"));
                        }
                        else if (id_reply.StartsWith("FUNC["))
                        {
                          // "FUNC[2]" gives "2]", then 2; with function 2 set, the data becomes
                          // "func[2, 1]" from the echoed request minus its ']'. An index at or
                          // past the list length leaves reply empty and gives error 22.
                          string tmpfunc = id_reply.Substring(5);
                          int func = int.Parse(tmpfunc.Substring(0, tmpfunc.Length - 1));

                          if (lok.Functions != null && lok.Functions.Count > func)
                          {
                            LokFunction lokFunction = (LokFunction)lok.Functions[func];
                            reply = CreateReply_Ok(header, string.Format("{0}, {1}]", request.Substring(0, request.Length - 1), lokFunction.Setting ? "1" : "0"));
                          }
                        }
                        else if (id_reply.StartsWith("FUNCSYMBOL["))
                        {
                          // Same parsing as FUNC with the longer prefix; the reply adds the
                          // function's symbol and type, e.g. "funcsymbol[0, 5, <type>]".
                          string tmpfunc = id_reply.Substring(11);
                          int func = int.Parse(tmpfunc.Substring(0, tmpfunc.Length - 1));

                          if (lok.Functions != null && lok.Functions.Count > func)
                          {
                            LokFunction lokFunction = (LokFunction)lok.Functions[func];
                            reply = CreateReply_Ok(header, string.Format("{0}, {1}, {2}]", request.Substring(0, request.Length - 1), lokFunction.Symbol, lokFunction.Type));
                          }
                        }
                        else if (id_reply.StartsWith("FUNCDESC["))
                        {
                          // Parsed like FUNCSYMBOL and answered with the same symbol and type
                          // fields.
                          string tmpfunc = id_reply.Substring(9);
                          int func = int.Parse(tmpfunc.Substring(0, tmpfunc.Length - 1));

                          if (lok.Functions != null && lok.Functions.Count > func)
                          {
                            LokFunction lokFunction = (LokFunction)lok.Functions[func];
                            reply = CreateReply_Ok(header, string.Format("{0}, {1}, {2}]", request.Substring(0, request.Length - 1), lokFunction.Symbol, lokFunction.Type));
                          }
                        }
                      }
                    }

                    // Schaltartikel
                    foreach (Schaltartikel schaltartikel in m_Objects.Schaltartikel)
                    {
                      if (schaltartikel.ID == id)
                      {
                        if (id_reply == "STATE")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.State.ToString()));
                        }
                        else if (id_reply == "ADDR")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Address.ToString()));
                        }
                        else if (id_reply == "ADDREXT")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.AddressExt));
                        }
                        else if (id_reply == "PROTOCOL")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Protocol));
                        }
                        else if (id_reply == "NAME1")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Name1));
                        }
                        else if (id_reply == "NAME2")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Name2));
                        }
                        else if (id_reply == "NAME3")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Name3));
                        }
                        else if (id_reply == "SYMBOL")
                        {
                          // Symbols of 32 and above are reported one lower, e.g. 35 becomes 34,
                          // while 31 stays 31.
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Symbol >= 32 ? schaltartikel.Symbol - 1 : schaltartikel.Symbol));
                        }
                        else if (id_reply == "MODE")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Mode));
                        }
                        else if (id_reply == "DURATION")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, schaltartikel.Duration.ToString()));
                        }
                      }
                    }

                    // S88
                    foreach (S88 s88 in m_Objects.S88)
                    {
                      if (s88.ID == id)
                      {
                        if (id_reply == "PORTS")
                        {
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, s88.Ports.ToString()));
                        }
                        else if (id_reply == "STATE")
                        {
                          // The S88 state is always reported as 0x00.
                          reply = CreateReply_Ok(header, string.Format("{0}[{1}]", request, "0x00"));
                        }
                      }
                    }
                  }
                }
                else if (methode == "create".ToUpper())
                {
                }
                else if (methode == "delete".ToUpper())
                {
                }
                else if (methode == "request".ToUpper())
                {
                  // Request and release always answer OK, and add a CONTROL or CONTROL_LOST
                  // message event only when the option starts with CONTROL.
                  if (id_reply.StartsWith("CONTROL"))
                  {
                    data1 = CreateEvent(eventHeader, "msg[CONTROL]");
                  }

                  reply = CreateReply_Ok(header, "");
                }
                else if (methode == "release".ToUpper())
                {
                  if (id_reply.StartsWith("CONTROL"))
                  {
                    data1 = CreateEvent(eventHeader, "msg[CONTROL_LOST]");
                  }

                  reply = CreateReply_Ok(header, "");
                }
                else
                {
                  // Methods that none of the branches above name get error 25; create and delete
                  // leave reply empty and so get error 22.
                  reply = CreateReply_Error(header, "", 25, "TEST");
                }
              }
            }

            // Every complete request receives exactly one reply block, so the client can pair
            // replies with its requests.
            if (reply == "")
            {
              reply = CreateReply_Error(header, "", 22, "NERROR_CMD");
            }

            // Antwort zurück an ECoS senden.
            byte[] retValue = System.Text.Encoding.UTF8.GetBytes(reply);
            // The reply goes out before any event, so the client sees the confirmation first.
            m_CommunicationSocket.Send(retValue, retValue.Length, SocketFlags.None);

            if (data1 != "")
            {
              retValue = System.Text.Encoding.UTF8.GetBytes(data1);
              m_CommunicationSocket.Send(retValue, retValue.Length, SocketFlags.None);
            }

            if (data2 != "")
            {
              retValue = System.Text.Encoding.UTF8.GetBytes(data2);
              m_CommunicationSocket.Send(retValue, retValue.Length, SocketFlags.None);
            }

            // Moves past the handled request and its ')'; the next pass decodes the remainder
            // again.
            pos += i0 + 1;
          }
        }
      }
      catch(Exception)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Started den Server.
    /// </summary>
    /// <returns>True, wenn der Server gestartet worden ist.</returns>
    private bool StartServer()
    {
      try
      {
        // Both buttons are disabled while starting, and the finally block re-enables exactly one
        // of them according to m_Started.
        Cursor.Current = Cursors.WaitCursor;
        m_Button_Start.Enabled = false;
        m_Button_Stop.Enabled = false;

        if (!m_Started)
        {
          // Cleared before the listening socket exists, so the accept callback re-arms again after
          // an earlier stop.
          m_ShuttingDown = false;

					string filename = Path.Combine(DataDirectoryKonfig, "localServer.ini");
					if(!File.Exists(filename))
					{
						MessageBox.Show(ECosMisc.Localization.GetString(string.Format("Die Datei {0} konnte nicht gefunden werden.", filename)));
					}
					else if (InitializeData(filename))
					{
						// The log is cleared at each start, so the list box shows only messages
						// from the current run.
						Log_Add(ECosMisc.Localization.GetString("Server wird gestartet"), true);

						m_ListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Only local clients can connect, because the socket is bound to the loopback address.
            m_ListenSocket.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.1"), 15471));
						m_ListenSocket.Listen(10000);
						// The accept loop begins here and continues through OnBeginAccept until
						// StopServer sets m_ShuttingDown.
						m_ListenSocket.BeginAccept(new AsyncCallback(OnBeginAccept), m_ListenSocket);

						Log_Add(ECosMisc.Localization.GetString("Server wurde gestartet"));
						m_Started = true;
					}
					else
					{
						Log_Add(ECosMisc.Localization.GetString("Fehler beim Laden der Daten"));
					}
				}
      }
      catch (System.Exception exp)
      {
        Log_Add(string.Format(ECosMisc.Localization.GetString("Fehler: {0}"), exp.Message));
        // Any exception, for example a port already in use, leaves the server stopped, and the
        // finally block enables Start again.
        m_Started = false;
      }
      finally
      {
        m_Button_Start.Enabled = !m_Started;
        // Stop is enabled exactly when Start is disabled, so only the action matching the current
        // state can be chosen.
        m_Button_Stop.Enabled = !m_Button_Start.Enabled;
        Cursor.Current = Cursors.Default;
      }
      return m_Started;
    }

    /// <summary>
    /// Stoppt den Server.
    /// </summary>
    private void StopServer()
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        m_Button_Start.Enabled = false;
        m_Button_Stop.Enabled = false;

        if (m_Started)
        {
          Log_Add(ECosMisc.Localization.GetString("Server wird gestoppt"));

          if (m_Objects != null)
          {
            m_Objects = null;
          }

          // Must come before the listening socket is closed, because closing it completes the
          // pending accept and the callback would otherwise queue another one.
          m_ShuttingDown = true;

          // The worker is stopped before the client socket is closed, so it is not using the
          // socket while it is shut down and released.
          StopWorkerThread();

          if (m_CommunicationSocket != null)
          {
            if (m_CommunicationSocket.Connected)
            {
              m_CommunicationSocket.Shutdown(SocketShutdown.Both);
            }
            m_CommunicationSocket.Close();
            m_CommunicationSocket = null;
          }

          if (m_ListenSocket != null)
          {
            // A listening socket is not connected, so normally only Close runs here.
            if (m_ListenSocket.Connected)
            {
              m_ListenSocket.Shutdown(SocketShutdown.Both);
            }
            m_ListenSocket.Close();
            m_ListenSocket = null;
          }

          Log_Add(ECosMisc.Localization.GetString("Server wurde gestoppt"));
          m_Started = false;
        }
      }
      catch (System.Exception exp)
      {
        Log_Add(string.Format(ECosMisc.Localization.GetString("Fehler: {0}"), exp.Message));
        // After a failure the server counts as stopped, so Start can be used again even if some
        // sockets were not closed.
        m_Started = false;
      }
      finally
      {
        m_Button_Start.Enabled = !m_Started;
        m_Button_Stop.Enabled = !m_Button_Start.Enabled;
        Cursor.Current = Cursors.Default;
      }
    }
    #endregion

    // #####################################################################################################
    #region Form IO

    [STAThread]
    static void Main(string[] args)
    {
      bool autoStart = false;

      if (args.Length > 0)
      {
        foreach (string arg in args)
        {
          string argUpper = arg.ToUpper();

          // Any argument equal to AUTO, in any case, makes the form start the server as soon as it
          // loads.
          if (argUpper == "AUTO") { autoStart = true; }
        }
      }

      Application.Run(new ServerForm(autoStart));
    }

    private void ServerForm_Load(object sender, System.EventArgs e)
    {
      // Log_Add stays silent until this subscription exists, so the logger must be attached before
      // an automatic start.
      OnLogInternal += new OnLogInternalEvent(OnLogInternalVoid);

      if (m_AutoStart) { m_Button_Start_Click(null, null); }
    }

    private void m_Button_Start_Click(object sender, System.EventArgs e)
    {
      StartServer();
    }

    private void m_Button_Stop_Click(object sender, System.EventArgs e)
    {
      StopServer();
    }

    private void ServerForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      // Removing the handler first means the stop messages from StopServer are dropped instead of
      // being invoked on the closing form.
      OnLogInternal -= new OnLogInternalEvent(OnLogInternalVoid);
      // Stops the worker and closes both sockets before the form goes away; it does nothing if the
      // server is not running.
      StopServer();
    }
    #endregion
  }
}
