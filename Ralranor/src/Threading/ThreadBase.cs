using System;
using System.Collections;
using System.Threading;

namespace Ralranor.Threading
{
  public abstract class ThreadBase
  {
    #region fields ************************************************************

    /// <summary>
    /// Value returned by WaitAny when no event is set within the timeout.
    /// </summary>
    private const int WaitTimeout = 258;

    private bool m_ThreadStarted;
    private bool m_ThreadFinished;

    private Thread m_Thread;
    private NativeEvent m_ThreadStartedEvent;
    private NativeEvent m_ThreadAbortedEvent;

    private NativeEvent m_ThreadShutdownEvent;

    private NativeEvent m_ThreadSuspendEvent;
    private NativeEvent m_ThreadSuspendedEvent;
    private NativeEvent m_ThreadResumeEvent;

    private readonly object m_SyncLock = new object();

    /// <summary>
    /// Shared by all instances; it is locked on itself from every thread that touches it.
    /// </summary>
    private static ArrayList m_RunningThreads;

    #endregion ***************************************************************

    #region cosntruction / destruction ****************************************

    static ThreadBase()
    {
      m_RunningThreads = new ArrayList();
    }

    #endregion ***************************************************************

    #region properties ********************************************************

    /// <summary>
    /// Gets a value indicating whether the thread is running.
    /// </summary>
    public bool IsRunning
    {
      get
      {
        bool isRunning;

        lock (m_SyncLock)
        {
          isRunning = m_ThreadStarted && !m_ThreadFinished;
        }

        return isRunning;
      }
    }

    /// <summary>
    /// Gibt die Namen der aktuell laufenden Threads zurück.
    /// </summary>
    public static string[] RunningThreadNames
    {
      get
      {
        ArrayList threadNames = new ArrayList();

        lock (m_RunningThreads)
        {
          foreach (var runningThread in m_RunningThreads)
          {
            var threadBase = (ThreadBase)runningThread;

            if (threadBase.ThreadName != null)
            {
              threadNames.Add(threadBase.ThreadName);
            }
          }
        }

        return (string[])threadNames.ToArray(typeof(string));
      }
    }

    #endregion ***************************************************************

    #region public methods ****************************************************

    /// <summary>
    /// Start this instance with:
    /// - Normal priority
    /// - Non background priority
    /// </summary>
    public void Start()
    {
      Start(ThreadPriority.Normal);
    }

    /// <summary>
    /// Startet diese Instanz.
    /// </summary>
    /// <param name="priority">Die Thread-Priorität.</param>
    public void Start(ThreadPriority priority)
    {
      lock (m_SyncLock)
      {
        if (!m_ThreadStarted)
        {
          m_ThreadFinished = false;

          // Manual-reset events stay set once signalled, so the shutdown and aborted states are
          // seen by every later wait.
          m_ThreadStartedEvent = new NativeEvent(true, false, null);
          m_ThreadAbortedEvent = new NativeEvent(true, false, null);

          m_ThreadShutdownEvent = new NativeEvent(true, false, null);

          // The suspend and resume events reset automatically, so each Set releases just one wait.
          m_ThreadSuspendEvent = new NativeEvent(false, false, null);
          m_ThreadSuspendedEvent = new NativeEvent(true, false, null);
          m_ThreadResumeEvent = new NativeEvent(false, false, null);

          m_Thread = new Thread(ThreadMethodInternal);

          string threadName = ThreadName;

          if (threadName != null)
          {
            m_Thread.Name = threadName;
          }

          m_Thread.Priority = priority;
          // A foreground thread keeps the process alive until ThreadMethod returns.
          m_Thread.IsBackground = IsBackground;

          m_Thread.Start();

          // Blocks until the new thread has registered in m_RunningThreads, so RunningThreadNames
          // lists it as soon as Start returns.
          m_ThreadStarted = m_ThreadStartedEvent.WaitOne();
          m_ThreadStartedEvent.Close();
          m_ThreadStartedEvent = null;
        }
        else
        {
          // A second Start on a running instance resumes it rather than creating another thread.
          Resume();
        }
      }
    }

    /// <summary>
    /// Beendet diese Instanz (siehe auch <see cref="Stop(TimeSpan)"/>).
    /// </summary>
    public void Stop ()
    {
      Stop(TimeSpan.MaxValue);
    }
    /// <summary>
    /// Beendet diese Instanz (siehe auch <see cref="Stop()"/>).
    /// </summary>
    public void Stop(TimeSpan timeout)
    {
      lock (m_SyncLock)
      {
        if (m_ThreadStarted)
        {
          // Runs on the calling thread before the worker is told to stop.
          this.OnStopping();

          m_ThreadShutdownEvent.Set();
          // Also releases a suspended worker, so it can see the shutdown and leave.
          m_ThreadResumeEvent.Set();

          // The default TimeSpan.MaxValue waits without limit; otherwise an overrun ends in
          // Thread.Abort.
          if (!m_ThreadAbortedEvent.WaitOne(timeout))
          {
            m_Thread.Abort();
          }

          m_ThreadAbortedEvent.Close();
          m_ThreadAbortedEvent = null;

          m_ThreadShutdownEvent.Close();
          m_ThreadShutdownEvent = null;

          m_ThreadSuspendEvent.Close();
          m_ThreadSuspendEvent = null;

          m_ThreadSuspendedEvent.Close();
          m_ThreadSuspendedEvent = null;

          m_ThreadResumeEvent.Close();
          m_ThreadResumeEvent = null;

          // The worker may still set m_ThreadFinished later, but this instance can already be
          // started again.
          m_ThreadStarted = false;
        }
      }
    }

    /// <summary>
    /// Setzt die Arbeit der Instanz fort.
    /// </summary>
    public void Resume()
    {
      lock (m_SyncLock)
      {
        if (m_ThreadStarted)
        {
          m_ThreadResumeEvent.Set();
        }
      }
    }

    /// <summary>
    /// Fordert die Instanz auf die Ausführung zeitnah zu unterbrechen.
    /// </summary>
    public void Suspend ()
    {
      // A worker that waited for its own suspended state would block forever, so it only sets the
      // request and is paused at its next CheckState.
      if (!Thread.CurrentThread.Equals(m_Thread))
      {
        lock (m_SyncLock)
        {
          if (m_ThreadStarted)
          {
            m_ThreadSuspendEvent.Set();

            // Also ends the wait if the worker finishes instead of ever reaching the suspended
            // state.
            NativeEvent.WaitAny(new NativeEvent[] { m_ThreadSuspendedEvent, m_ThreadAbortedEvent });
          }
        }
      }
      else
      {
        m_ThreadSuspendEvent.Set();
      }
    }

    /// <summary>
    /// Beendet alle laufenden Instanzen.
    /// </summary>
    public static void KillAll()
    {
      var allThreads = new ArrayList();

      lock (m_RunningThreads)
      {
        // Stop removes entries from the list, so it walks over a copy and does not hold the lock
        // during the stops.
        allThreads.AddRange(m_RunningThreads);
      }

      foreach (ThreadBase runningThread in allThreads)
      {
        try
        {
          // Each thread gets 2 seconds before it is aborted; exceptions are swallowed so one
          // failure does not stop the rest.
          runningThread.Stop(TimeSpan.FromSeconds(2));
        }
        catch
        {
        }
      }
    }

    #endregion ***************************************************************

    #region events

    public event EventHandler Suspending;
    public event EventHandler Resuming;

    #endregion

    #region protected methods *************************************************

    /// <summary>
    /// Gibt an, ob diese Instanz im Hintergrund ausgeführt wird.
    /// </summary>
    protected virtual bool IsBackground
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Prüft, ob die Verarbeitung angehalten werden soll oder ob die Anwendung beendet wird.
    /// </summary>
    /// <returns>Boolean. false wenn die Instanz beendet werden soll; andernfalls true.</returns>
    protected bool CheckState()
    {
      return CheckState(TimeSpan.FromSeconds(1));
    }
    /// <summary>
    /// Prüft, ob die Verarbeitung angehalten werden soll oder ob die Anwendung beendet wird.
    /// </summary>
    /// <param name="stateChangeWaitTime">Die Zeitspanne, wie lange gewartet wird, bis eine andere Instanz die Thread.Resume-Methode aufruft.</param>
    /// <returns>Boolean. false wenn der Thread, der die Instanz darstellt, beendet werden soll; andernfalls true.</returns>
    /// <remarks>Wird bekanntlich innerhalb der zu überwachenden Instanz aufgerufen. Würde stetig auf die <paramref name="stateChangeWaitTime"/> gewartet werden, könnte die Instanz somit nicht weiter bearbeitet werden, obwohl sie kontinuierlich ausgeführt werden soll.</remarks>
    protected bool CheckState(TimeSpan stateChangeWaitTime)
    {
      int temp;
      // With an empty array only the shutdown and suspend events are watched.
      return CheckState(stateChangeWaitTime, new NativeEvent[0], out temp);
    }
    /// <summary>
    /// Prüft, ob die Verarbeitung angehalten werden soll oder ob die Anwendung beendet wird.
    /// Zudem kann die Wartezeit bis zu einer Zustandsänderung sowie weitere Events übergeben werden.
    /// Tritt eines der zusätzlich überwachten nativen Events ein, wird true zurückgegeben und der Index
    /// des Events über out zurückgeliefert.
    /// </summary>
    /// <param name="stateChangeWaitTime">Die Zeitspanne, wie lange gewartet wird, bis eine andere Instanz die Thread.Resume-Methode aufruft.</param>
    /// <param name="additionalEvents">Zu überwachende NativeEvents</param>
    /// <param name="indexTriggeredEvent">Indexwert des Events welches getriggert hat</param>
    /// <returns>Boolean. false wenn der Thread, der die Instanz darstellt, beendet werden soll; andernfalls true.</returns>
    /// <remarks>Wird bekanntlich innerhalb der zu überwachenden Instanz aufgerufen. Würde stetig auf die <paramref name="stateChangeWaitTime"/> gewartet werden, könnte die Instanz somit nicht weiter bearbeitet werden, obwohl sie kontinuierlich ausgeführt werden soll.</remarks>
    protected bool CheckState(TimeSpan stateChangeWaitTime, NativeEvent[] additionalEvents, out int indexTriggeredEvent)
    {
      if (additionalEvents == null)
      {
        throw new ArgumentNullException("additionalEvents", "Ungültige Events");
      }

      indexTriggeredEvent = -1;

      // Basisevents
      NativeEvent[] nativeEvents = new NativeEvent[2 + additionalEvents.Length];
      // Order matters: index 0 means shutdown and index 1 means suspend; additional events start
      // at index 2.
      nativeEvents[0] = m_ThreadShutdownEvent;
      nativeEvents[1] = m_ThreadSuspendEvent;

      Array.Copy(additionalEvents, 0, nativeEvents, 2, additionalEvents.Length);

      // die Unterbrechung soll nur nach une bestimmten Zeitraum erfolgen, keineswegs kontinuierlich ausgeführt werden
      while (true)
      {
        int index = NativeEvent.WaitAny(nativeEvents, stateChangeWaitTime);

        switch (index)
        {
          case WaitTimeout:
            return true;

          case 0:
            // Shutdown comes first, so WaitAny reports it even when other events are also set.
            return false;

          case 1:
            if (Suspending != null)
            {
              Suspending(this, EventArgs.Empty);
            }

            // Releases a Suspend call that is waiting on another thread.
            m_ThreadSuspendedEvent.Set();

            // No timeout: the worker stays here until Resume or Stop sets the resume event.
            m_ThreadResumeEvent.WaitOne();

            m_ThreadSuspendedEvent.Reset();

            // Stop sets resume as well, so shutdown is checked before work carries on.
            if (m_ThreadShutdownEvent.WaitOne(TimeSpan.Zero))
            {
              return false;
            }

            if (Resuming != null)
            {
              Resuming(this, EventArgs.Empty);
            }

            // nach dem resumen nicht unendlich warten ;)
            stateChangeWaitTime = TimeSpan.Zero;

            break;

          default:
            // Any other value is ignored and the loop waits again.
            if (index >= 2 && index < nativeEvents.Length)
            {
              indexTriggeredEvent = index - 2;
              return true;
            }

            break;
        }
      }
    }

    /// <summary>
    /// Wird aufgerufen noch bevor die Instanz gestoppt wird, hier können beispielsweise Ressourcen freigegeben werden.
    /// </summary>
    protected virtual void OnStopping()
    {
    }

    #endregion ***************************************************************

    #region private methods ***************************************************

    private void ThreadMethodInternal()
    {  
        try
        {
          lock (m_RunningThreads)
          {
            m_RunningThreads.Add(this);
          }

          // Set after registration, so a Start that returns can rely on the registry entry being
          // there.
          m_ThreadStartedEvent.Set();

          ThreadMethod();
        }
        catch 
        {
        }
        finally
        {
          lock (m_RunningThreads)
          {
            m_RunningThreads.Remove(this);
          }

          // Stop may already have closed the event and set it to null after a timeout and abort.
          NativeEvent abortedEvent = m_ThreadAbortedEvent;
          if (abortedEvent != null)
          {
            try
            {
              abortedEvent.Set();
            }
            catch
            {
            }
          }
          m_ThreadFinished = true;
        }
    }

    #endregion ***************************************************************

    #region abstract methods **************************************************

    protected abstract string ThreadName { get; }

    protected abstract void ThreadMethod();

    #endregion ***************************************************************
  }
}
