/*
 * Watches a named power-down event on a background worker thread and forwards each signal to the
 * one IPowerOffNotification given to the constructor. StartPowerOffNotification opens two events:
 * the power-down event and a handled event named by NativeNotification.EventName. It then starts
 * the worker. StopPowerOffNotification stops the worker first and then closes both events. Both
 * run under one lock, and m_Started keeps repeated calls from opening events or starting workers
 * twice. After each HandlePowerOff call, whether it threw or not, the worker sets the handled
 * event.
 */
using Ralranor.Infrastructure;
using Ralranor.Log;
using Ralranor.Native;
using Ralranor.PowerManagement.Structs;
using Ralranor.Threading;

namespace Ralranor.PowerManagement
{
  internal class PowerOffNotificationProvider : System.IDisposable
  {
    #region Constants

    /// <summary>
    /// Lower bound for the worker stop timeout: StopPowerOffNotificationWorker waits for the larger
    /// of this and NativeNotification.dwTimeout in milliseconds.
    /// </summary>
    private static readonly System.TimeSpan THREAD_STARTING_STOPPING_TIMEOUT = System.TimeSpan.FromSeconds(2);

    /// <summary>
    /// Opened by name with full access in StartPowerOffNotification; if the NativeEvent constructor
    /// throws, start returns false.
    /// </summary>
    private const string GLOBALSERVICE_POWER_DOWN_EVENT_NAME = "POWER_WATCHER_EVENT_POWER_DOWN";

    #endregion

    #region InnerClasses

    /// <summary>
    /// As a nested class it reads the provider's private events and notification directly, so it
    /// sees whatever StartPowerOffNotification opened before starting it.
    /// </summary>
    private class PowerOffNotificationWorker : ThreadBase
    {
      #region Constructors

      public PowerOffNotificationWorker(PowerOffNotificationProvider powerOffNotificationProvider)
      {
        // Parameter-Checking
        Ensure.ArgumentNotNull(powerOffNotificationProvider, "powerOffNotificationProvider");

        // Membervariablen setzen
        m_NotificationProvider = powerOffNotificationProvider;
      }

      #endregion

      #region Properties : implementation of ThreadBase

      protected override string ThreadName
      {
        get { return "PowerOffNotificationProvider+PowerOffNotificationWorker"; }
      }

      #endregion

      #region Methods : implementation of ThreadBase

      /// <summary>
      /// Loops until CheckState returns false. Each true result carries the index of the signalled
      /// event in the array passed to it.
      /// </summary>
      protected override void ThreadMethod()
      {
        // Falls die Notification nicht gesetzt ist - eine Error ausgeben
        if (m_NotificationProvider.PowerOffNotification == null)
        {
          m_NotificationProvider.Logger.AddFormat(LogLevel.Error, "Notification nicht gesetzt", "PowerOffNotificationProvider+PowerOffNotificationWorker.ThreadMethod");
          return;
        }

        // PowerOffNotification startet
        m_NotificationProvider.Logger.AddFormat(LogLevel.Info, "PowerOffNotification started", "PowerOffNotificationProvider+PowerOffNotificationWorker.ThreadMethod");
        bool stateOk;
        do
        {
          int waitEventIndex;
          // The array holds only PowerDownEvent, so index 0 is the only expected hit; the timeout
          // is TimeSpan.MaxValue.
          stateOk = CheckState(System.TimeSpan.MaxValue, new Ralranor.Threading.NativeEvent[] { m_NotificationProvider.PowerDownEvent }, out waitEventIndex);
          if (stateOk)
          {
            if (waitEventIndex == 0)
            {
              m_NotificationProvider.Logger.AddFormat(LogLevel.Info, "Power Down Reached", "PowerOffNotificationProvider+PowerOffNotificationWorker.ThreadMethod");
              // Exceptions from the notification are logged and swallowed, so the loop keeps
              // waiting and the handled event below is still set.
              try
              {
                m_NotificationProvider.PowerOffNotification.HandlePowerOff();
              }
              catch (System.Exception e)
              {
                m_NotificationProvider.Logger.AddFormat(LogLevel.Error, "Bei der Behandlung von HandlePowerOff der Schnittstelle <{0}> trat die unerwartete Ausnahme <{1}> auf.", "PowerOffNotificationProvider+PowerOffNotificationWorker.ThreadMethod", m_NotificationProvider.PowerOffNotification.ToString(), e.Message);
              }
              // Set after every power-down signal, including when HandlePowerOff threw.
              m_NotificationProvider.PowerDownHandledNotificationEvent.Set();
            }
            else
            {
              // Any other index only logs a warning; the loop carries on.
              m_NotificationProvider.Logger.AddFormat(LogLevel.Warning, "Unknown Notification", "PowerOffNotificationProvider+PowerOffNotificationWorker.ThreadMethod");
            }
          }
        }
        while (stateOk);
      }

      #endregion

      #region InnterData

      private PowerOffNotificationProvider m_NotificationProvider;

      #endregion
    }

    #endregion

    #region Constructors

    /// <summary>
    /// A null notification is rejected here, so PowerOffNotification is non-null from then on,
    /// which Equals relies on.
    /// </summary>
    public PowerOffNotificationProvider(IPowerOffNotification notification)
    {
      // Parameter-Checking
      Ensure.ArgumentNotNull(notification, "notification");

      // Membervariablen setzen
      m_PowerOffNotification = notification;
      // Start reads EventName from this and stop reads dwTimeout, so the owner must assign the
      // real values through the internal setter before StartPowerOffNotification.
      this.NativeNotification = new PowerOffNotificationStruct();
    }

    #endregion

    #region Properties

    private NativeEvent PowerDownEvent
    {
      get { return m_PowerDownEvent; }
      set { m_PowerDownEvent = value; }
    }

    private NativeEvent PowerDownHandledNotificationEvent
    {
      get { return m_PowerDownHandledNotificationEvent; }
      set { m_PowerDownHandledNotificationEvent = value; }
    }

    /// <summary>
    /// Created on first use; every lock taken in this class goes through this object.
    /// </summary>
    private System.Object SyncLock
    {
      get
      {
        if (m_SyncLock == null)
        {
          m_SyncLock = new object();
        }

        return m_SyncLock;
      }
    }

    #endregion

    #region IProperties

    internal PowerOffNotificationStruct NativeNotification
    {
      get { return m_NativePowerOffNotification; }
      set { m_NativePowerOffNotification = value; }
    }

    #endregion

    #region Properties : implementation of IPowerOffNotificationProvider

    /// <summary>
    /// Falls back to LogNull when unset or set to null, so callers never check for null before
    /// logging.
    /// </summary>
    public ILogger Logger
    {
      get
      {
        if (m_Logger == null)
        {
          m_Logger = new LogNull();
        }
        return m_Logger;
      }

      set
      {
        m_Logger = value;
      }
    }

    public IPowerOffNotification PowerOffNotification
    {
      get { return m_PowerOffNotification; }
    }

    /// <summary>
    /// Takes the lock itself. Monitor locks are reentrant, so Start and Stop can read this while
    /// already holding the same lock.
    /// </summary>
    public bool IsStarted
    {
      get
      {
        bool lockTaken = false;
        try
        {
          // Start the Synchronisation
          System.Threading.Monitor.Enter(this.SyncLock, ref lockTaken);

          return this.m_Started;
        }
        finally
        {
          // Synchronisation beenden
          if (lockTaken)
          {
            System.Threading.Monitor.Exit(this.SyncLock);
          }
        }
      }
    }

    /// <summary>
    /// Read from NativeNotification at each call, so changing NativeNotification changes the name
    /// used by the next start.
    /// </summary>
    public string PowerDownHandledNotificationEventName
    {
      get
      {
        return NativeNotification.EventName;
      }
    }

    #endregion

    #region Methods : implementation of IPowerOffNotificationProvider

    /// <summary>
    /// Returns true only if both events opened and the worker started. A call while already started
    /// logs a warning and still returns true, because result starts as true.
    /// </summary>
    public bool StartPowerOffNotification()
    {
      bool result = true;

      bool lockTaken = false;
      try
      {
        // Start the Synchronisation
        System.Threading.Monitor.Enter(this.SyncLock, ref lockTaken);

        try
        {
          Logger.AddFormat(LogLevel.Debug, "Enter StartPowerOffNotification", "PowerOffNotificationProvider.StartPowerOffNotification");

          // Falls Überwachung nicht bereits gestartet wurde
          if (!IsStarted)
          {
            // Test: Sind alle relevanten Sync-Objekte verfügbar?
            try
            {
              // Opened in this order; if the second open throws, the first is closed again in the
              // catch below.
              PowerDownEvent = new NativeEvent(GLOBALSERVICE_POWER_DOWN_EVENT_NAME, WinApi.DesiredAccess.EVENT_ALL_ACCESS);
              PowerDownHandledNotificationEvent = new NativeEvent(this.PowerDownHandledNotificationEventName, WinApi.DesiredAccess.EVENT_ALL_ACCESS);
            }
            catch (System.Exception)
            {
              // Es fehlen eines oder mehrere Sync-Objekte
              // -> PowerOff-Notification-Anforderung kann nicht bearbeitet werden
              result = false;
              Logger.AddFormat(LogLevel.Error, "Die Abfrage der benötigten Service-Events ist gescheitert", "PowerOffNotificationProvider.StartPowerOffNotification");

              if (PowerDownEvent != null)
              {
                PowerDownEvent.Close();
                PowerDownEvent = null;
              }

              if (PowerDownHandledNotificationEvent != null)
              {
                PowerDownHandledNotificationEvent.Close();
                PowerDownHandledNotificationEvent = null;
              }

            }
            // The worker is only started once both events are open, since it waits on one and sets
            // the other.
            if (result)
            {
              // PowerOffNotificationProviderThread starten
              result = StartPowerOffNotificationWorker();

              if (result)
              {
                m_Started = true;
              }
              else
              {
                // If starting the worker failed, any half-created worker is stopped and m_Started
                // stays false.
                this.StopPowerOffNotificationWorker();
              }
            }
          }
          else
          {
            Logger.AddFormat(LogLevel.Warning, "Überwachung zur Benachrichtigung vom PowerDownEvent ist bereits gestarted", "PowerOffNotificationProvider.StartPowerOffNotification");
          }
        }
        catch (System.Exception e)
        {
          // Any other exception inside the lock is logged and reported as false instead of
          // reaching the caller.
          result = false;
          Logger.AddFormat(LogLevel.Error, "Beim Starten der Überwachung zur Benachrichtigung vom PowerDownEvent trat der Fehler <{0}> auf.", "PowerOffNotificationProvider.StartPowerOffNotification", e.Message);
        }

        Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Error, "Leave StartPowerOffNotification - Status: {0}.", "PowerOffNotificationProvider.StartPowerOffNotification", (result ? "true" : "false"));

        return result;
      }
      finally
      {
        // End the Synchronisation
        if (lockTaken)
        {
          System.Threading.Monitor.Exit(this.SyncLock);
        }
      }
    }

    /// <summary>
    /// Does not throw on failure: errors are logged. A call while not started only logs a warning.
    /// </summary>
    public void StopPowerOffNotification()
    {
      bool result = true;

      bool lockTaken = false;
      try
      {
        // Start the Synchronisation
        System.Threading.Monitor.Enter(this.SyncLock, ref lockTaken);

        try
        {
          Logger.AddFormat(LogLevel.Debug, "Enter StopPowerOffNotification", "PowerOffNotificationProvider.StopPowerOffNotification");
          // Falls Überwachung bereits gestartet wurde 
          if (IsStarted)
          {
            // PowerOffNotificationProviderThread beenden
            StopPowerOffNotificationWorker();

            if (PowerDownEvent != null)
            {
              PowerDownEvent.Close();
              PowerDownEvent = null;
            }

            if (PowerDownHandledNotificationEvent != null)
            {
              PowerDownHandledNotificationEvent.Close();
              PowerDownHandledNotificationEvent = null;
            }

            // Only reached if everything above succeeded; if a step throws, m_Started keeps its
            // value.
            m_Started = false;
          }
          else
          {
            Logger.AddFormat(LogLevel.Warning, "Überwachung zur Benachrichtigung vom PowerDownEvent ist bereits beendet", "PowerOffNotificationProvider.StartPowerOffNotification");
          }
        }
        catch (System.Exception e)
        {
          result = false;
          Logger.AddFormat(LogLevel.Error, "Beim Beenden der Überwachung vom PowerDownEvent trat der Fehler <{0}> auf.", "PowerOffNotificationProvider.StopPowerOffNotification", e.Message);
        }
        finally
        {
          // Runs in a finally, so the leave entry is logged on both success and error.
          Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Error, "Leave StopPowerOffNotification - Status: {0}.", "PowerOffNotificationProvider.StopPowerOffNotification", (result ? "true" : "false"));
        }
      }
      finally
      {
        // End the Synchronisation
        if (lockTaken)
        {
          System.Threading.Monitor.Exit(this.SyncLock);
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// A new worker bound to this provider is created on each call. Any exception from construction
    /// or Start becomes a false result.
    /// </summary>
    private bool StartPowerOffNotificationWorker()
    {
      bool result = true;

      Logger.AddFormat(LogLevel.Info, "Enter StartPowerOffNotificationWorker", "PowerOffNotificationProvider.StartPowerOffNotificationWorker");

      // NotificationWorkerThread erstellen und starten
      try
      {
        m_NotificationWorker = new PowerOffNotificationWorker(this);
        m_NotificationWorker.Start();
      }
      catch
      {
        result = false;
      }

      Logger.AddFormat(result ? LogLevel.Info : LogLevel.Error, "Leave StartPowerOffNotificationWorker - Status: {0}.", "PowerOffNotificationProvider.StartPowerOffNotificationWorker", (result ? "true" : "false"));
      return result;
    }

    private void StopPowerOffNotificationWorker()
    {
      Logger.AddFormat(LogLevel.Info, "Enter StopPowerOffNotificationWorker", "PowerOffNotificationProvider.StopPowerOffNotificationWorker");

      // NotificationWorkerThread beenden
      if (m_NotificationWorker != null)
      {
        // Example: dwTimeout 500 gives max(2000, 500) = 2000 ms; dwTimeout 5000 gives 5000 ms.
        System.TimeSpan timeOut = System.TimeSpan.FromMilliseconds(System.Math.Max((int)THREAD_STARTING_STOPPING_TIMEOUT.TotalMilliseconds, this.NativeNotification.dwTimeout));
        m_NotificationWorker.Stop(timeOut);

        // Cleared after Stop returns, so a later start creates a fresh worker.
        m_NotificationWorker = null;
      }

      Logger.AddFormat(LogLevel.Info, "Leave StopPowerOffNotificationWorker.", "PowerOffNotificationProvider.StopPowerOffNotificationWorker");
    }

    #endregion

    #region Methods : implementation of System.IDisposable

    /// <summary>
    /// Only the first call does anything; later calls return at once because m_Disposed is set.
    /// </summary>
    private void Dispose(bool disposing)
    {
      // Falls die Ressourcen nicht bereits freigegeben wurden
      if (!m_Disposed)
      {

        if (disposing)
        {
          //Dienst wird zerstört, daher Überwachung beenden
          this.StopPowerOffNotification();
        }

        //Kennzeichen das Ressourcen bereits freigegeben wurden setzen
        m_Disposed = true;
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    #endregion

    #region Methods : overrides of System.Object

    /// <summary>
    /// Two providers are equal when their notifications are equal, so equality follows the wrapped
    /// notification, not the instance.
    /// </summary>
    public override bool Equals(object obj)
    {
      return (obj is PowerOffNotificationProvider)
        && this.PowerOffNotification.Equals(((PowerOffNotificationProvider)obj).PowerOffNotification);
    }

    /// <summary>
    /// Uses the notification's hash so that providers equal under Equals get the same hash code.
    /// </summary>
    public override int GetHashCode()
    {
      if (this.PowerOffNotification != null)
      {
        return this.PowerOffNotification.GetHashCode();
      }

      return base.GetHashCode();
    }
    #endregion

    #region InnerData

    private IPowerOffNotification m_PowerOffNotification;
    private NativeEvent m_PowerDownEvent;
    private NativeEvent m_PowerDownHandledNotificationEvent;
    private PowerOffNotificationWorker m_NotificationWorker;
    private ILogger m_Logger;
    /// <summary>
    /// Read and written only under SyncLock, through IsStarted, Start and Stop.
    /// </summary>
    private bool m_Started = false;
    private bool m_Disposed = false;
    private object m_SyncLock;
    private PowerOffNotificationStruct m_NativePowerOffNotification;

    #endregion
  }
}
