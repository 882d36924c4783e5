using System;
using System.ComponentModel;
using Ralranor.Infrastructure;
using Ralranor.Log;
using Ralranor.Native;

namespace Ralranor.Diagnostics
{
  public class SystemMemoryMonitor : IDisposable
  {
    #region fields ************************************************************

    private bool m_Started;

    private bool m_WarningLimitSignaled;
    private bool m_CriticalLimitSignaled;

    private byte m_CriticalLimit;
    private byte m_WarningLimit;

    private TimeSpan m_MonitoringInterval;

    private readonly object m_InstanzLock;

    private readonly ILogger m_Logger;
    private BackgroundWorker m_Worker;

    #endregion *******************************************************************

    #region cosntruction / destruction ****************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="SystemMemoryMonitor"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    public SystemMemoryMonitor(ILogger logger)
    {
      Ensure.ArgumentNotNull(logger, "logger");

      m_InstanzLock = new object();
      m_Worker = new BackgroundWorker();

      m_Logger = logger;

      // Defaults: warn above 90 % and critical above 95 % load, checked once a minute.
      m_WarningLimit = 90;
      m_CriticalLimit = 95;
      m_MonitoringInterval = TimeSpan.FromMinutes(1);
    }

    #endregion *******************************************************************

    #region public methods ****************************************************

    /// <summary>
    /// Startet die Überwachung.
    /// </summary>
    /// <exception cref="EnsureException">sofern die Überwachung bereits gestartet ist.</exception>
    public void Start (   )
    {
      lock (m_InstanzLock)
      {
        // Throws on a second Start, so only one worker loop runs at a time.
        Ensure.NotStarted(m_Started);

        // A new worker on every Start, because Stop disposes the previous one and sets it to null.
        m_Worker = new BackgroundWorker();
        m_Worker.WorkerSupportsCancellation = true;

        m_Worker.DoWork += CheckMemoryState;
        m_Worker.RunWorkerAsync();

        m_Started = true;
      }
    }

    /// <summary>
    /// Stoppt die Überwachung.
    /// </summary>
    /// <exception cref="EnsureException">sofern die Überwachung nicht gestartet wurde.</exception>
    public void Stop (   )
    {
      lock (m_InstanzLock)
      {
        Ensure.Started(m_Started);
        m_Started = false;

        // A worker that has already finished its loop is not cancelled.
        if (m_Worker.IsBusy)
        {
          m_Worker.CancelAsync(TimeSpan.FromSeconds(1));
        }

        m_Worker.DoWork -= CheckMemoryState;
        m_Worker.Dispose();
        m_Worker = null;
      }
    }

    /// <summary>
    /// Kritische Auslastung des Hauptspeichers in Prozent
    /// </summary>
    /// <exception cref="EnsureException">sofern value kleiner 1 oder größer 100 ist.</exception>
    public byte CriticalLimit
    {
      get { return m_CriticalLimit; }
      set
      {
        // The shortcut comes before the range check, so setting the current value never throws.
        if (value == m_CriticalLimit)
        {
          return;
        }

        // Nothing checks that this stays above WarningLimit.
        Ensure.ArgumentWithinRange(value, 1, 100, "CriticalLimit");
        m_CriticalLimit = value;
      }
    }

    /// <summary>
    /// Warnauslastung des Hauptspeichers in Prozent
    /// </summary>
    /// <exception cref="EnsureException">sofern value kleiner 1 oder größer 100 ist.</exception>
    public byte WarningLimit 
    {
      get { return m_WarningLimit; }
      set
      {
        if (value == m_WarningLimit)
        {
          return;
        }

        Ensure.ArgumentWithinRange(value, 1, 100, "WarningLimit");
        m_WarningLimit = value;
      }
    }

    /// <summary>
    /// Intervall zum Überwachungsprozess.
    /// </summary>
    /// <exception cref="EnsureException">sofern value kleiner 0 oder größer einem Tag ist.</exception>
    public TimeSpan MonitoringInterval 
    { 
      get { return m_MonitoringInterval; }
      set
      {
        // Zero is allowed and makes the loop sample without any pause.
        Ensure.ArgumentWithinRange(value, TimeSpan.FromSeconds(0), TimeSpan.FromDays(1), "MonitoringInterval");
        m_MonitoringInterval = value;
      }
    }

    #endregion *******************************************************************

    #region events ************************************************************

    /// <summary>
    /// Event which signals raising CriticalLimit.
    /// </summary>
    public event EventHandler OnCriticalLimitExceeded;

    /// <summary>
    /// Event which signals raising WarningLimit.
    /// </summary>
    public event EventHandler OnWarningLimitExceeded;

    #endregion *******************************************************************

    #region private methods ***************************************************

    /// <summary>
    /// Sendet das Event und loggt dabei auftretende Exceptions.
    /// </summary>
    /// <param name="action">Event welches gesendet wird.</param>
    private void SignalEvent (EventHandler action)
    {
      // A throwing subscriber is logged here so it cannot end the monitoring loop.
      try
      {
        if (action != null)
        {
          action(this, EventArgs.Empty);
        }
      }
      catch (Exception ex)
      {
        m_Logger.AddException(LogLevel.Error, "SystemMemoryMonitor.SignalEvent", ex);
      }
    }

    /// <summary>
    /// Loggt die Heapnutzung aller Prozesse.
    /// </summary>
    private void LogHeapUsage (   )
    {
      ProcessMemoryInformation[] memoryInfo = MemoryUsageInfoCreater.GetMemoryInfoFromAllProcess();

      ulong gesamtSpeicher = 0;
      foreach (ProcessMemoryInformation info in memoryInfo)
      {
        // ulong sum in bytes; an empty process list leaves it at 0.
        gesamtSpeicher += info.HeapMemoryUsage;
      }

      foreach (ProcessMemoryInformation info in memoryInfo)
      {
        m_Logger.AddFormat(
          LogLevel.Warning, true, "Speicherauslastung: {0}kByte {1}% {2}",
          "SystemMemoryMonitor.LogHeapUsage",
          (info.HeapMemoryUsage / 1024).ToString().PadLeft(15),
          Math.Round(info.HeapMemoryUsage * 100.0 / gesamtSpeicher, 2),
          info.ProcessName);
      }
    }

    /// <summary>
    /// Loggt die Nutzung des physikalischen Hauptspeichers des Systems.
    /// </summary>
    /// <returns>aktuelle Speicherauslastung in Prozent.</returns>
    private byte GetAndLogMemoryUsage (   )
    {
      WinApi.MemoryStatus status = WinApi.GlobalMemoryStatus();
      // Used percentage. Example: 64 MB total with 16 MB free gives 75.0.
      double auslastung = Math.Round(((status.TotalPhysical - status.AvailablePhysical) * 100.0) / status.TotalPhysical, 2);
      m_Logger.AddFormat(LogLevel.Info, true, "Speicherauslastung: {0}%, {1:n} kByte frei", "SystemMemoryMonitor.GetAndLogMemoryUsage", auslastung, status.AvailablePhysical / 1024);

      // The cast truncates, so 90.99 becomes 90 and does not count as above a limit of 90.
      return (byte) auslastung;
    }

    #endregion *******************************************************************

    #region delegates *********************************************************

    /// <summary>
    /// Überprüft die Auslastung des Hauptspeichers und signalisiert ggf. auftretende Events.
    /// </summary>
    private void CheckMemoryState (object sender, DoWorkEventArgs e)
    {
      // Waits one interval before each sample and ends once cancellation is signalled.
      while (m_Worker.CheckState(m_MonitoringInterval))
      {
        byte auslastung = GetAndLogMemoryUsage();

        // Strictly above: a load equal to the limit does not trigger.
        if (auslastung > m_WarningLimit )
        {
          // Signals only once per excursion; the flag is cleared when the load falls back to or
          // below the limit, so the next crossing signals again.
          if (!m_WarningLimitSignaled)
          {
            LogHeapUsage();
            SignalEvent(OnWarningLimitExceeded);

            m_WarningLimitSignaled = true;
          }
        }
        else
        {
          m_WarningLimitSignaled = false;
        }

        // Checked separately from the warning, so one sample above both limits logs heap usage
        // twice and raises both events.
        if (auslastung > m_CriticalLimit)
        {
          if (!m_CriticalLimitSignaled )
          {
            LogHeapUsage();
            SignalEvent(OnCriticalLimitExceeded);

            m_CriticalLimitSignaled = true;
          }
        }
        else
        {
          m_CriticalLimitSignaled = false;
        }
      }
    }
    #endregion *******************************************************************
    
    #region IDisposable *******************************************************

    public void Dispose ()
    {
      // Dispose on an instance that was never started does nothing instead of throwing.
      if (m_Started)
        Stop();
    }

    #endregion ***************************************************************

  }
}
