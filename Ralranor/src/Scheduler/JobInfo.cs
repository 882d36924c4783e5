/*
 * Plain settings record for one job: names, the program to launch, intended and actual start
 * times, margins, notification values and several mode flags. Both public constructors apply the
 * same defaults. Clone makes a field-by-field copy through the protected copy constructor, which
 * derived classes can also chain to.
 */
using System;

namespace Ralranor.Scheduler
{
    public class JobInfo : ICloneable
    {
        private string m_JobName;

        private string m_AppName;
        private string m_CmdLine;

        private DateTime m_IntendedTime;
        private DateTime m_Time;

        private IntervalTypes m_Interval;
        private RuntimeTypes m_RuntimeType;

        private int m_LowerMargin;
        private int m_UpperMargin;
        private int m_Duration;
        private int m_BeginNotify;
        private int m_EndNotify;

        private bool m_Immediate;
        private bool m_Floating;

        private ExecutionTypes m_ExecutionTypes;

        /// <summary>
        /// Defaults to the name no name and MinValue for both start times.
        /// </summary>
        public JobInfo()
            : this("no name", DateTime.MinValue)
        {
        }

        /// <summary>
        /// Sets the intended and the actual time to the same value. Time can be moved later, as
        /// Arrange does for floating jobs, while IntendedTime is left as it was.
        /// </summary>
        public JobInfo(string name, DateTime time)
        {
            JobName = name;
            ExecutionType = ExecutionTypes.Default;
            Floating = false;
            Interval = IntervalTypes.Daily;
            RuntimeType = RuntimeTypes.Syncron;
            Immediate = false;
            IntendedTime = time;
            LowerMargin = 10;
            UpperMargin = 10;
            Time = time;
            Duration = System.Int32.MinValue;
        }

        /// <summary>
        /// Writes the fields directly instead of going through the setters. This matters for the
        /// lower margin, whose setter negates its input, so the stored sign is kept rather than
        /// flipped again.
        /// </summary>
        protected JobInfo(JobInfo info)
        {
            m_JobName = info.JobName;
            m_AppName = info.AppName;
            m_CmdLine = info.CmdLine;

            m_BeginNotify = info.BeginNotify;
            m_EndNotify = info.EndNotify;

            m_ExecutionTypes = info.ExecutionType;
            
            m_Floating = info.Floating;
            m_Interval = info.Interval;
            m_RuntimeType = info.RuntimeType;
            m_Immediate = info.Immediate;
            
            m_IntendedTime = info.IntendedTime;
            m_Time = info.Time;

            m_Duration = info.Duration;
            m_LowerMargin = info.LowerMargin;
            m_UpperMargin = info.UpperMargin;
        }

        public string JobName
        {
            get { return m_JobName; }
            set { m_JobName = value; }
        }

        public string AppName
        {
            get { return m_AppName; }
            set { m_AppName = value; }
        }

        public string CmdLine
        {
            get { return m_CmdLine; }
            set { m_CmdLine = value; }
        }

        public ExecutionTypes ExecutionType
        {
            get { return m_ExecutionTypes; }
            set { m_ExecutionTypes = value; }
        }

        public DateTime IntendedTime
        {
            get { return m_IntendedTime; }
            set { m_IntendedTime = value; }
        }

        public DateTime Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public int BeginNotify
        {
            get { return m_BeginNotify; }
            set { m_BeginNotify = value; }
        }

        public int EndNotify
        {
            get { return m_EndNotify; }
            set { m_EndNotify = value; }
        }

        public int LowerMargin
        {
            get { return m_LowerMargin; }
            // Stores the negated value, so assigning 10 makes the getter return -10; the
            // constructor's default of 10 is therefore held as -10.
            set { m_LowerMargin = -value; }
        }

        public int UpperMargin
        {
            get { return m_UpperMargin; }
            set { m_UpperMargin = value; }
        }

        public IntervalTypes Interval
        {
            get { return m_Interval; }
            set { m_Interval = value; }
        }

        public bool Floating
        {
            get { return m_Floating; }
            set { m_Floating = value; }
        }

        public RuntimeTypes RuntimeType
        {
            get { return m_RuntimeType; }
            set { m_RuntimeType = value; }
        }

        public bool Immediate
        {
            get { return m_Immediate; }
            set { m_Immediate = value; }
        }

        public int Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        #region ICloneable Member

        /// <summary>
        /// Always builds a base JobInfo, so calling this on a subclass instance still yields a
        /// JobInfo.
        /// </summary>
        public object Clone()
        {
            return new JobInfo(this);
        }

        #endregion
    }
}
