/*
 * Models a scheduled job whose settings live in a JobInfo and whose behaviour subclasses change
 * through virtual On hooks. Callers use Init, StartPending and Run. When a job is declined,
 * skipped or not finished, SetNextStart moves JobInfo.Time to OnGetNextStart applied to today's
 * date at the job's time of day. That date comes from TimeProvider, which must be set first. Run
 * raises StartUpHandler, runs OnRun unless the handler cancels, and asks OnDone whether the job is
 * finished. Jobs sort by start time; ChildProcessObject is a Process with a timed wait and a
 * conditional kill.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Ralranor.Io;
using Ralranor.Localization;

namespace Ralranor.Scheduler
{
	class ChildProcessObject : Process
	{
		private int m_ExitTimeout;

		public int ExitTimeout
		{
			get { return m_ExitTimeout; }
			set { m_ExitTimeout = value; }
		}

		public bool WaitForTimedExit()
		{
			return WaitForExit(ExitTimeout);
		}

		public void Terminate()
		{
			// Kills only when the timeout is positive and finite and the process is still running;
			// zero, negative or Int32.MaxValue timeouts leave it alone.
			if ((ExitTimeout > 0) && (ExitTimeout != Int32.MaxValue) && (!HasExited))
				Kill();
		}
	}
	
	/// <summary>
	/// Basisklasse für Jobs.
	/// </summary>
	public class Job : IJob, IComparable
	{
		private ITimeProvider			m_TimeProvider;
		private JobInfo					m_JobInfo;

		private TimeSpan				m_InactivityTime;
		private TimeSpan				m_Replay;
		private bool					m_Done;

		public Job(string name, DateTime time)
		{
			// These assignments go through the lazy JobInfo getter, which creates the JobInfo
			// first.
			JobInfo.JobName = name;
			JobInfo.Time = time;
			JobInfo.IntendedTime = time;
		}

		public Job(JobInfo jobInfo)
		{
			// Keeps the result of jobInfo.Clone() rather than the passed instance; a null jobInfo
			// throws NullReferenceException.
			m_JobInfo = jobInfo.Clone() as JobInfo;
		}

		public JobInfo JobInfo
		{
			get 
			{
				if (m_JobInfo == null)
					m_JobInfo = new JobInfo();
				return m_JobInfo;
			}
		}

		public TimeSpan InactivityTime
		{
			get
			{
				// Checked on read, not on write: a value of zero or fewer minutes throws whenever
				// the getter is used.
				if (m_InactivityTime.TotalMinutes <= 0)
					throw new Exception(string.Format("{0} Replay, Ungültiger InactivityTime Wert",JobName));
				return m_InactivityTime;
			}
			set { m_InactivityTime = value; }
		}

		public TimeSpan Replay
		{
			get 
			{ 
				// OnGetNextStart reads this for the Default interval, so an unset Replay makes
				// scheduling throw.
				if (m_Replay.TotalMinutes <= 0)
					throw new Exception(string.Format("{0} Replay, Ungültiger Intervallwert",JobName));
				return m_Replay; 
			}
			set { m_Replay = value; }
		}

		public event StartUpEventHandler StartUpEvent
		{
			add { StartUpHandler += value; }
			remove { StartUpHandler -= value; }
		}

		#region Virtual job members

		protected virtual string GetCancelationMessage()
		{
			return null;
		}

		protected virtual string GetStartPendingMessage()
		{
			return null;
		}

		protected virtual bool OnCancel()
		{
			return false;
		}

		protected virtual bool OnDone()
		{
			return false;
		}

		protected virtual bool OnInit()
		{
			return true;
		}

		protected virtual void OnRun()
		{
		}

		/// <summary>
		/// current is today at the job's time of day: with Daily and 08:30 the next start is
		/// tomorrow 08:30; with Default and a Replay of 15 minutes it is today 08:45, whatever the
		/// current clock time.
		/// </summary>
		protected virtual DateTime OnGetNextStart(DateTime current)
		{
			if (!Done)
			{
				switch(IntervalType)
				{
					case IntervalTypes.Daily:
						return current.AddDays(1);
					case IntervalTypes.Weekly:
						return current.AddDays(7);
					case IntervalTypes.Monthly:
						return current.AddMonths(1);
					case IntervalTypes.Annual:
						return current.AddYears(1);
					case IntervalTypes.Default:
						return current.AddMilliseconds(Replay.TotalMilliseconds);
				}
			}
			// MinValue is returned when the job is done or when the interval type is not handled
			// above.
			return DateTime.MinValue;
		}

		protected virtual bool OnPendingStart()
		{
			return false;
		}

		#endregion Virtual job members

		private DateTime StartTimeConstruct()
		{
			// TimeProvider must be set, or this line throws NullReferenceException.
			DateTime now = TimeProvider.GetTime();
			return new DateTime(
				now.Year,
				now.Month,
				now.Day,
				JobInfo.Time.Hour,
				JobInfo.Time.Minute,
				JobInfo.Time.Second);
		}

		private void SetNextStart()
		{
			JobInfo.Time = GetNextStart();
		}

		private bool GetPendingStart()
		{
			// Only a start time already in the past needs a decision; future times pass unchanged.
			if (JobInfo.Time < TimeProvider.GetTime())
			{
				// verpasste Zeit

				if (!OnPendingStart())
				{
					// Job abbrechen, sofern der Job keine Anweisung zum sofortigen Start bekommt
					return false;
				}
				else
				{
					// Sofort gestartet werden, da zum geplanten Zeitpunkt nicht gestartet werden konnte
					StartImmediate = true;
				}
			}
			
			return true;
		}
	
		#region IJob Members

		public string JobName
		{
			get { return JobInfo.JobName; }
		}

		public string AppName
		{
			get { return JobInfo.AppName; }
		}

		public string CmdLine
		{
			get { return JobInfo.CmdLine; }
		}

		public ExecutionTypes ExecutionType
		{
			get { return JobInfo.ExecutionType; }
			set { JobInfo.ExecutionType = value; }
		}

		public bool ExecutableSpecified
		{
			get { return (AppName != null) && (AppName.Length > 0); }
		}

		/// <summary>
		/// Run calls this delegate without a null check, so a handler must be attached before Run.
		/// </summary>
		public StartUpEventHandler StartUpHandler { get; set; }

		public ITimeProvider TimeProvider
		{
			get { return m_TimeProvider; }
			set { m_TimeProvider = value; }
		}

		public DateTime StartUpTime
		{
			get { return JobInfo.Time; }
		}

		public DateTime LowerStartUpMargin
		{
			// The sentinel values come back unchanged, so adding a margin can't push them out of
			// DateTime's range.
			get { return JobInfo.Time == DateTime.MinValue ? JobInfo.Time : JobInfo.Time.AddSeconds(JobInfo.LowerMargin); }
		}

		public DateTime UpperStartUpMargin
		{
			get { return JobInfo.Time == DateTime.MaxValue ? JobInfo.Time : JobInfo.Time.AddSeconds(JobInfo.UpperMargin); }
		}

		public string CancelationMessage
		{
			get 
			{
				string message = GetCancelationMessage();
				// A non-empty subclass text wins; otherwise a default text with the job name is
				// built from Resource strings.
				if ((message != null) && (message.Length > 0))
					return message;
				else
					return string.Format(Resource.GetString("In wenigen Sekunden wird {0} gestartet."), JobName) + "\r\n\r\n" + Resource.GetString("Möchten Sie diesen Vorgang abbrechen?");
			}
		}

		public string StartPendingMessage
		{
			get
			{
				string message = GetStartPendingMessage();
				if ((message != null) && (message.Length > 0))
					return message;
				else
					return string.Format(Resource.GetString("Der Job {0} wurde nicht zum geplanten Zeitpunkt gestartet."), JobName) + "\r\n\r\n" + Resource.GetString("Möchten Sie den Start jetzt ausführen?");
			}
		}

	    public IntervalTypes IntervalType
		{
			get { return JobInfo.Interval; }
		}

		public bool Floating
		{
			get { return JobInfo.Floating; }
		}

		public RuntimeTypes RuntimeType
		{
			get { return JobInfo.RuntimeType; }
		}

		public bool StartImmediate
		{
			get { return JobInfo.Immediate; }
			set { JobInfo.Immediate = value; }
		}

		public bool Done
		{
			get { return m_Done; }
		}

		public bool Init()
		{
			if (!OnInit())
			{
				// A declined init skips this occurrence by moving to the next start.
				SetNextStart();
				return false;
			}
			return true;
		}

		public bool Cancel()
		{
			return OnCancel();
		}

		public void Run()
		{
			JobEventArgs e = new JobEventArgs(AppName, CmdLine, JobInfo.Duration);

			// Exception muss im aufrufenden Kontext gefangen werden.
			StartUpHandler(this, e);

			if (!e.Cancel)
			{
				OnRun();
			}

			// OnDone's default of false keeps the job recurring, and the schedule advances even
			// when the handler cancelled the run.
			m_Done = OnDone();
			if (!Done)
				SetNextStart();
		}

		public bool StartPending()
		{
			if (!GetPendingStart())
			{
				// A missed start that OnPendingStart declines is dropped, and the job moves on to
				// its next start.
				SetNextStart();
				return false;
			}
			return true;
		}

		public DateTime GetNextStart()
		{
			return OnGetNextStart(StartTimeConstruct());
		}
        
        public int CompareTo(object obj)
		{
			// Orders by StartUpTime for sorting; obj must be a Job, since any other type throws
			// InvalidCastException.
			if (StartUpTime < ((Job) obj).StartUpTime)
				return -1;
			else if (StartUpTime > ((Job) obj).StartUpTime)
				return 1;
			else
				return 0;
		}

		#endregion IJob Members
	}
}
