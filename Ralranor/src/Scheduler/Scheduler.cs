/*
 * Runs timed jobs on one one-shot thread-pool timer and keeps the machine from powering off while
 * work is in progress. A timer tick, a power-on event, Refresh or an explicit RunJob call enters
 * RunJob under m_RunLock, with the reference time in NextStartUp. There, power-off is blocked, the
 * current job is picked, the timer is re-armed for the next job before the current one runs, and
 * finished jobs are dropped afterwards. Jobs announce their start through OnStartUpEvent; external
 * programs then run on pool threads, counted in m_RunningChildren, and power-off is allowed again
 * once nothing remains running.
 */
using System;
using Ralranor.Log;
using Ralranor.PowerManagement;

namespace Ralranor.Scheduler
{
    public class Scheduler
    {
        /// <summary>
        /// Created disabled. Every Change call sets a single due time with no period, so it fires
        /// once per arming.
        /// </summary>
        private System.Threading.Timer m_StartUpTimer;
        private ITimeProvider m_TimeProvider;

        private JobCollection m_JobCollection;
        private JobCollection m_RunningJobs;
        
        private IPowerOffManager m_PowerOffManager;

        private ILogger m_Logger;
        
        /// <summary>
        /// Reference time of the current pass: set to the trigger time on entry to RunJob and moved
        /// to the next job's start by SetNextStart.
        /// </summary>
        private DateTime m_NextStartUp;

        private bool m_Started;
        private bool m_PowerOffLocked;
        /// <summary>
        /// Number of external programs still running; it is changed only through Interlocked
        /// because pool threads update it.
        /// </summary>
        private int m_RunningChildren;
        /// <summary>
        /// Keeps passes through RunJob from overlapping with the power-off release done when a
        /// child process ends.
        /// </summary>
        private readonly object m_RunLock = new object();

        private const string WakeUpApp = "RunAppAtTimeDummy.exe";

        public Scheduler(ILogger logger, IPowerOffManager powerOffManager)
        {

            if (logger == null)
                throw new System.ArgumentNullException("Scheduler.Scheduler", "Ungültiger Logger");

            if (powerOffManager == null)
                throw new System.ArgumentNullException("Scheduler.Scheduler", "Ungültiger Powermanager");

            this.Logger = logger;
            this.PowerOffManager = powerOffManager;
            this.StartUpTimer = new System.Threading.Timer(OnStartUpTimer, null, System.Threading.Timeout.Infinite, 0);
        }

        /// <summary>
        /// Set this before the job collections are first used. Each collection takes the provider
        /// current at its creation, and a later assignment here does not reach them. AddJob also
        /// copies the provider into each job as it is added.
        /// </summary>
        public ITimeProvider TimeProvider
        {
            get
            {
                if (m_TimeProvider == null)
                {
                    m_TimeProvider = new CurrentTimeProvider();
                }
                return m_TimeProvider;
            }
            set { m_TimeProvider = value; }
        }

        public DateTime NextStartUp
        {
            get { return m_NextStartUp; }
        }

        public bool Started
        {
            get { return m_Started; }
        }

        private System.Threading.Timer StartUpTimer
        {
            get { return m_StartUpTimer; }
            set { m_StartUpTimer = value; }
        }

        private ILogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }

        private IPowerOffManager PowerOffManager
        {
            get { return m_PowerOffManager; }
            set { m_PowerOffManager = value; }
        }

        private JobCollection Jobs
        {
            get
            {
                if (m_JobCollection == null)
                {
                    m_JobCollection = new JobCollection(this.TimeProvider);
                }

                return m_JobCollection;
            }
        }

        private JobCollection RunningJobs
        {
            get
            {
                if (m_RunningJobs == null)
                {
                    m_RunningJobs = new JobCollection(this.TimeProvider);
                }

                return m_RunningJobs;
            }
        }

        private bool JobIsRunning
        {
            get
            {
                return this.RunningJobs.Count > 0 || m_RunningChildren > 0;
            }
        }

        private bool PowerOffLocked
        {
            get
            {
                return m_PowerOffLocked;
            }
            set
            {
                m_PowerOffLocked = value;
            }
        }

        /// <summary>
        /// The handler is subscribed before the collection's Add, which throws for a job without
        /// one. A running scheduler rearranges the collection at once; before Start, Init does
        /// that. Any exception is logged and reported as false.
        /// </summary>
        public bool AddJob(IJob job)
        {
            if (job == null)
                throw new System.ArgumentNullException("job", "Ungültiger Job");

            bool result = false;

            try
            {
                job.TimeProvider = this.TimeProvider;
                job.StartUpHandler += new StartUpEventHandler(OnStartUpEvent);

                result = this.Jobs.Add(job);
                if (result)
                {
                    if (this.Started)
                    { 
                        this.Jobs.Reorganize();
                    }
                    this.Logger.AddFormat(LogLevel.Info, true, "{0}, Startzeit {1} hinzugefügt", "Scheduler.AddJob", job.JobName, job.StartUpTime.ToString("dd.MM.yyyy - HH:mm"));
                }
                else
                    this.Logger.AddFormat(LogLevel.Error, "{0}, Startzeit {1} konnte nicht hinzugefügt werden", "Scheduler.AddJob", job.JobName, job.StartUpTime.ToString("dd.MM.yyyy - HH:mm"));
            }
            catch (Exception Ex)
            {
                this.Logger.AddFormat(LogLevel.Error, "Fehler beim Einfügen von {0}: " + Ex.Message, "Scheduler.AddJob", job.JobName);
            }

            return result;
        }

        public bool Contains(System.Type type)
        {
            return this.Jobs.Contains(type);
        }

        public bool RemoveJob(System.Type type)
        {
            IJob Job;
            int i = 0;

            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // job into the current slot.
            while (i < this.Jobs.Count)
            {
                if (type == null)
                    throw new System.ArgumentNullException("type", "Ungültiger Typ");

                Job = this.Jobs.GetAt(i);
                if (Job.GetType() == type)
                {
                    // A new delegate for the same method and target compares equal, so this
                    // unsubscribes the handler added in AddJob.
                    Job.StartUpHandler -= new StartUpEventHandler(OnStartUpEvent);
                    this.Jobs.RemoveAt(i);
                    this.Logger.AddFormat(LogLevel.Info, true, "{0} entfernt", "Scheduler.RemoveJob", Job.JobName);
                }
                else
                    i++;
            }
            // True when no job of exactly that type is left.
            return !Jobs.Contains(type);
        }

        public bool RemoveJob(IJob job)
        {
            if (job == null)
                throw new System.ArgumentNullException("job", "Ungültiger Job");

            job.StartUpHandler -= new StartUpEventHandler(OnStartUpEvent);
            if (Jobs.Remove(job))
            {
                this.Logger.AddFormat(LogLevel.Info, true, "{0} entfernt", "Scheduler.RemoveJob", job.JobName);
                return true;
            }
            else
                return false;
        }

        public void RemoveAll()
        {
            // Walks backwards so that removals do not shift jobs still to be visited.
            for (int i = this.Jobs.Count - 1; i >= 0; i--)
            {
                this.RemoveJob(this.Jobs[i]);
            }
        }

        /// <summary>
        /// Returns true at once when already started. delay is the wait in milliseconds before the
        /// first pass. Started takes the timer's Change result, so a failed arming leaves the
        /// scheduler stopped.
        /// </summary>
        public bool Start(int delay)
        {
            if (this.Started)
                return true;


            this.PowerOffManager.PowerOn += new PowerOnEventHandler(OnPowerOnEvent);

            this.Jobs.Init();
            this.m_Started = this.StartUpTimer.Change(delay, System.Threading.Timeout.Infinite);
            if (this.Started)
            {
                this.Logger.AddFormat(LogLevel.Info, true,"Scheduler is starting", "Scheduler.Start");
            }
            else
            {
                this.Logger.AddFormat(LogLevel.Error, "Error starting Scheduler", "Scheduler.Start");
            }

            return m_Started;
        }

        public bool Start()
        {
            return this.Start(0);
        }

        public bool Stop()
        {
            if (!this.Started)
                return true;

            // While a job or child process is running nothing changes and false is returned, so
            // the caller has to try again later.
            if (!this.JobIsRunning)
            {
                this.PowerOffManager.PowerOn -= new PowerOnEventHandler(OnPowerOnEvent);

                // A MinValue time is replaced by a fixed far-future resume time.
                this.SetResumeTime(null, DateTime.MinValue);
                if (this.StartUpTimer.Change(System.Threading.Timeout.Infinite, 0))
                {
                    this.m_Started = false;
                    this.Logger.AddFormat(LogLevel.Info, true, "Scheduler shut down", "Scheduler.Stop");
                }
                else
                {
                    this.Logger.AddFormat(LogLevel.Error, "Error on Scheduler shut down", "Scheduler.Stop");
                }
            }

            return !Started;
        }

        public DateTime TimeConstruct(int hour, int minute, int second)
        {
            return this.TimeConstruct(hour, minute, second, false);
        }

        /// <summary>
        /// With check set, a time that has already passed today moves to the next day. Example: at
        /// 14:00, asking for 09:00 with check gives tomorrow 09:00; without check it gives today
        /// 09:00.
        /// </summary>
        public DateTime TimeConstruct(int hour, int minute, int second, bool check)
        {
            DateTime today = this.TimeProvider.GetTime();
            DateTime tmpTime = this.TimeConstruct(today.Year, today.Month, today.Day, hour, minute, second);
            if (check && tmpTime < this.TimeProvider.GetTime()) return tmpTime.AddDays(1);
            return tmpTime;
        }

        public DateTime TimeConstruct(int year, int month, int day, int hour, int minute, int second)
        {
            DateTime tmpTime = new DateTime(year, month, day, hour, minute, second);
            return tmpTime;
        }

        /// <summary>
        /// Rebuilds the schedule through Init, then runs a pass for the current time.
        /// </summary>
        public bool Refresh()
        {
            this.Jobs.Init();
            return this.RunJob(this.TimeProvider.GetTime());
        }

        public bool RunJob(DateTime time)
        {
            lock (m_RunLock)
            {
                m_NextStartUp = time;
                return this.RunJob();
            }
        }

        /// <summary>
        /// Only writes the resume time to the log, after replacing a MinValue time with a fixed
        /// far-future one.
        /// </summary>
        private void SetResumeTime(IJob job, DateTime time)
        {
            if (time == DateTime.MinValue)
                time = new DateTime(2099, 1, 1);

            if(job != null)
            {
                this.Logger.AddFormat(LogLevel.Info, true, "{0} - Setting Resume Time at {1}", "Scheduler.SetResumeTime", job.JobName, time.ToString("dd.MM.yyyy - HH:mm"));
            }
            else
            {
                this.Logger.AddFormat(LogLevel.Info, true, "Setting Resume Time at {0}", "Scheduler.SetResumeTime", time.ToString("dd.MM.yyyy - HH:mm"));
            }
        }

        /// <summary>
        /// Returns true without acting when the requested state already holds. Otherwise it asks
        /// the manager to permit power-off when unlocking and to forbid it when locking, and
        /// records the new state whatever the manager returns.
        /// </summary>
        private bool LockPowerOff(bool lockPowerOff)
        {
            if ((PowerOffLocked == false && lockPowerOff == false) || (PowerOffLocked == true && lockPowerOff == true))
                return true;

            bool result = this.PowerOffManager.PermitPowerOff(!lockPowerOff);
            this.PowerOffLocked = lockPowerOff;
            this.Logger.AddFormat(LogLevel.Info, true, "PowerOff " + (lockPowerOff ? "locked" : "enabled"), "Scheduler.LockPowerOff");

            return result;
        }

        private IJob GetCurrentJob()
        {
            // A missed run that StartPending accepts comes first; only without one does it look
            // for a job whose start window contains the reference time.
            IJob job = this.Jobs.GetPending(NextStartUp);
            if (job == null)
            {
                job = this.Jobs.Find(NextStartUp, TimeMatch.Span);
            }

            return job;
        }

        private IJob GetNextJob(IJob job)
        {
            if (job == null)
            {
                return this.Jobs.GetNext(NextStartUp);
            }
            else
            {
                return this.Jobs.GetNext(job);
            }
        }

        /// <summary>
        /// Delay in milliseconds from NextStartUp to the job's run. When a job runs in this pass
        /// and the candidate is that job, or its start already lies in the past, the following
        /// start from GetNextStart is used instead.
        /// </summary>
        private int GetNextStart(IJob job, IJob currentJob)
        {
            if (currentJob != null)
            {
                if ((job.StartUpTime < TimeProvider.GetTime()) || (job == currentJob))
                {
                    return Jobs.GetStartUp(job.GetNextStart(), NextStartUp);
                }
            }

            return Jobs.GetStartUp(job.StartUpTime, NextStartUp);
        }

        private bool SetNextStart(IJob job)
        {
            IJob nextJob = GetNextJob(job);
            // With no later job, the current job itself is scheduled for its next run.
            if (nextJob == null)
                nextJob = job;

            if (nextJob != null)
            {
                int startUp = this.GetNextStart(nextJob, job);
                // A zero delay flags the job to start immediately. The timer then fires at once,
                // and the next Find returns that job regardless of times.
                if (startUp == 0)
                {
                    nextJob.StartImmediate = true;
                }
                else
                {
                    DateTime t;
                    // The resume time is the job's start plus the delay when the job reschedules
                    // itself, and one minute before the start of any other job. It is logged only
                    // when it lies after the current reference time.
                    if (nextJob == job)
                    {
                        DateTime time = nextJob.StartUpTime;
                        t = time.AddMilliseconds(startUp);
                    }
                    else
                    {
                        t = nextJob.StartUpTime.AddMinutes(-1);
                    }

                    if (t > this.NextStartUp)
                    {
                        this.SetResumeTime(nextJob, t);
                    }
      
                    this.m_NextStartUp = nextJob.StartUpTime;
                }

                // Returns the timer's Change result. With neither a current nor a next job the
                // timer is not re-armed and stays idle until a power-on, Refresh or RunJob call.
                return StartUpTimer.Change(startUp, System.Threading.Timeout.Infinite);
            }

            return false;
        }

        /// <summary>
        /// The job is added to RunningJobs before it runs. The finally block removes it, also when
        /// it throws, and keeps power-off blocked while another job or an external program runs.
        /// </summary>
        private bool RunJob()
        {
            // An empty collection returns false at once, before power-off is blocked and without
            // re-arming the timer.
            if (Jobs.Count == 0) return false;
            bool lockPowerOffResult = false;
            IJob currentJob = null;

            try
            {
                lockPowerOffResult = this.LockPowerOff(true);

                currentJob = this.GetCurrentJob();
                // The job is marked as running before its run, so JobIsRunning already holds if a
                // child process starts during Run.
                if (currentJob != null)
                    this.RunningJobs.Add(currentJob);

                // Re-arming comes before Run, so the schedule moves on even when Run throws or
                // takes long.
                this.SetNextStart(currentJob);

                if (currentJob != null)
                {
                    currentJob.Run();
                }

                // Drops finished jobs and moves floating jobs again after this run.
                this.Jobs.Reorganize();

                return true;
            }
            catch (System.Exception Ex)
            {
                this.Logger.AddFormat(LogLevel.Error, "Unbehandelte Ausnahme - " + Ex.Message, "Scheduler.RunJob");
            }
            finally
            {
                this.JobComplete(currentJob);
                // Power-off is released only when no job and no child is left; otherwise the last
                // child to finish releases it in RunChildProcessThread.
                if (lockPowerOffResult)
                    this.LockPowerOff(this.JobIsRunning);
            }
            return false;
        }

        #region Event Handling

        /// <summary>
        /// Runs on a thread-pool thread; RunJob takes the lock.
        /// </summary>
        private void OnStartUpTimer(object state)
        {
            this.RunJob(this.TimeProvider.GetTime());
        }

        private void OnPowerOnEvent(object sender, System.EventArgs args)
        {
            this.Logger.AddFormat(LogLevel.Info, true, "Poweron", "Scheduler.OnPowerOnEvent");
            this.RunJob(this.TimeProvider.GetTime());
        }

        private void OnStartUpEvent(object sender, JobEventArgs args)
        {
            // The sender must be a Job; any other IJob makes the cast throw.
            IJob job = (Job)sender;
            // The job decides through Cancel, and the result goes back in args to whoever raised
            // the event.
            args.Cancel = job.Cancel();
            if (args.Cancel)
            {
                this.Logger.AddFormat(LogLevel.Info, true, "Startup of {0} canceled.", "Scheduler.OnStartUpEvent", job.JobName);
            }
            else
            {
                this.Logger.AddFormat(LogLevel.Info, true, "Starting {0} at {1}", "Scheduler.OnStartUpEvent", job.JobName, job.StartUpTime.ToString("dd.MM.yyyy - HH:mm"));

                try
                {
                    if (job.ExecutionType == ExecutionTypes.External)
                    {
                        // Only external jobs with an executable launch a process; for other jobs
                        // this handler only logs.
                        if (job.ExecutableSpecified)
                        {
                            // Each start gets its own child-process object, so a new start does
                            // not touch the settings of any child still queued.
                            ChildProcessObject child = new ChildProcessObject();
                            child.StartInfo = args.StartInfo;
                            child.ExitTimeout = args.Duration;
                            // The counter is raised before queueing, so RunJob's finally block
                            // already sees a running child and keeps power-off blocked.
                            System.Threading.Interlocked.Increment(ref m_RunningChildren);
                            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.RunChildProcessThread), child);
                        }
                    }
                }
                catch (System.Exception Ex)
                {
                    this.Logger.AddFormat(LogLevel.Error, "Unbehandelte Ausnahme beim Starten von {0}" + Ex.Message, "Scheduler.OnStartUpEvent", job.JobName);
                }
            }
        }

        private void JobComplete(IJob job)
        {
            if (job != null && this.RunningJobs.Contains(job))
            {
                this.RunningJobs.Remove(job);
            }
        }
        #endregion

        #region Thread Handling

        /// <summary>
        /// Starts the program, waits for the timeout taken from the job's duration, and ends the
        /// program if it is still running by then.
        /// </summary>
        private void RunChildProcessThread(object state)
        {
            if (state != null)
            {
                ChildProcessObject child = (ChildProcessObject)state;
                try
                {
                    this.Logger.AddFormat(LogLevel.Info, "Running {0}", "Scheduler.RunChildProcessThread", child.StartInfo.FileName);

                    bool processStarted = child.Start();
                    if (!processStarted)
                    {
                        // A failed Start still counts as started when the shell was used and a
                        // handle exists. JobEventArgs turns UseShellExecute off, so this applies
                        // only if the flag is turned back on before the child starts.
                        processStarted = (child.StartInfo.UseShellExecute && child.Handle != System.IntPtr.Zero);
                    }

                    if (processStarted && !child.WaitForTimedExit())
                    {
                        child.Terminate();
                    }
                    this.Logger.AddFormat(LogLevel.Info, "End {0}", "Scheduler.RunChildProcessThread", child.StartInfo.FileName);
                }
                catch (System.Exception Ex)
                {
                    this.Logger.AddFormat(LogLevel.Error, "Unbehandelte Ausnahme beim Ausführen von {0}" + Ex.Message, "Scheduler.RunChildProcessThread", child.StartInfo.FileName);
                }
                finally
                {
                    System.Threading.Interlocked.Decrement(ref m_RunningChildren);
                    // Taking the same lock as RunJob keeps this release from interleaving with a
                    // pass that has just blocked power-off for a new job.
                    lock (m_RunLock)
                    {
                        if (!this.JobIsRunning)
                            this.LockPowerOff(false);
                    }
                    // Resets the Windows Forms cursor to the default.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        #endregion
    }
}
