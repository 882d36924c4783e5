/*
 * Holds the scheduler's jobs in insertion order and answers time queries over them by a linear
 * scan, not a sorted index. Find does the work: it walks the jobs and returns the first one
 * flagged to start immediately. Otherwise it keeps the job whose start is closest on the requested
 * side of a reference time and returns it through GetAt. GetPrevious, GetNext and GetPending are
 * thin wrappers over Find. Arrange, reached through Init and Reorganize, drops finished jobs and
 * moves floating jobs clear of the job before them.
 */
using System;
using System.Collections;

namespace Ralranor.Scheduler
{
    public class JobCollection : CollectionBase
    {
        private ITimeProvider m_TimeProvider;

        public JobCollection(ITimeProvider timeProvider)
        {
            m_TimeProvider = timeProvider;
        }

        public IJob this[int index]
        {
            get { return (IJob)this.InnerList[index]; }
        }

        /// <summary>
        /// Throws for a job with no start-up handler, and returns false without adding when the
        /// same job is already present. The Scheduler subscribes its handler before calling this,
        /// so its jobs pass the check.
        /// </summary>
        public bool Add(IJob job)
        {
            if (job.StartUpHandler == null)
            {
                throw new NullReferenceException("JobCollection.Add - Es wurde versucht einen neuen Job ohne gültigen StartUpHandler einzufügen.");
            }

            if (!InnerList.Contains(job) && InnerList.Add(job) >= 0)
                return true;
            else
                return false;
        }

        public bool Remove(IJob job)
        {
            if (InnerList.Contains(job))
            {
                InnerList.Remove(job);
                return true;
            }
            else
                return false;
        }

        public bool Contains(IJob job)
        {
            return InnerList.Contains(job);
        }

        /// <summary>
        /// Matches the exact runtime type only, so jobs of a derived type do not count.
        /// </summary>
        public bool Contains(System.Type type)
        {
            foreach (IJob job in InnerList)
            {
                if (job.GetType() == type)
                    return true;
            }
            return false;
        }

        public IJob GetPrevious(DateTime time)
        {
            return Find(time, TimeMatch.LessOrEqual);
        }

        public IJob GetNext(DateTime start)
        {
            return Find(start, TimeMatch.GreaterThan);
        }

        public IJob GetNext()
        {
            return this.GetNext(this.TimeProvider.GetTime());
        }

        /// <summary>
        /// Decides whether the given job's own next run comes before every other job. Example: the
        /// job started at 10:00 and its next start is 11:00, while the nearest job whose window
        /// opens after 10:00 starts at 12:00, so the job itself is returned; had that other job
        /// started at 10:30, it would be returned instead. A MinValue next start means no further
        /// run and gives null, and with no following job the result is null as well.
        /// </summary>
        public IJob GetNext(IJob job)
        {
            DateTime time = job.GetNextStart();
            if (time == DateTime.MinValue)
                return null;

            IJob next = this.GetNext(job.StartUpTime);
            if (next != null)
            {
                DateTime t = next.StartUpTime;
                if (time < t)
                {
                    return job;
                }
            }

            return next;
        }

        /// <summary>
        /// Looks for the latest job whose whole start window ended before start, that is a missed
        /// run, and returns it only when its StartPending accepts; otherwise null.
        /// </summary>
        public IJob GetPending(DateTime start)
        {
            IJob job = this.Find(start, TimeMatch.LessThan);
            if (job != null && job.StartPending())
            {
                return job;
            }
            return null;
        }

        /// <summary>
        /// Delay in milliseconds until start, or 0 when start is not in the future. Example: a
        /// start 90 seconds ahead gives 90000. A start further ahead than a timer can wait gives
        /// Int32.MaxValue (about 24.8 days): the scheduler looks again when the timer fires.
        /// </summary>
        public int GetStartUp(DateTime start, DateTime current)
        {
            TimeSpan timeSpan = start - current;
            if (timeSpan.TotalMinutes <= 0)
            {
                return 0;
            }
            return (int)Math.Min(timeSpan.TotalMilliseconds, Int32.MaxValue);
        }

        /// <summary>
        /// The bound starts at MaxValue when searching forward and at MinValue when searching back,
        /// so the first qualifying job always replaces it and each later one has to be closer to
        /// start.
        /// </summary>
        public IJob Find(DateTime start, TimeMatch match)
        {
            if (start.Equals(null))
            {
                throw new System.ArgumentNullException("start", "Ungültige Startzeit");
            }

            DateTime compare;
            int index = -1;

            if (match == TimeMatch.GreaterThan || match == TimeMatch.GreaterOrEqual)
                compare = DateTime.MaxValue;
            else
                compare = DateTime.MinValue;

            foreach (IJob job in InnerList)
            {
                // The immediate flag beats every time rule and is cleared here, so it is consumed
                // by whichever Find call meets it first, including the GetPrevious calls that
                // Arrange makes.
                if (job.StartImmediate)
                {
                    job.StartImmediate = false;
                    return job;
                }

                switch (match)
                {
                    default:
                        index = this.GetMatch(job, start, match, index, ref compare);
                        break;
                    // Extact and Span return the first matching job in list order, while the other
                    // modes scan every job and keep the closest.
                    case TimeMatch.Extact:
                        if (job.StartUpTime == start) return job;
                        break;
                    case TimeMatch.Span:
                        if (job.LowerStartUpMargin <= start && job.UpperStartUpMargin >= start)
                            return job;
                        break;
                }
            }

            // An index of -1 means no job qualified, and GetAt turns it into null.
            return GetAt(index);
        }

        public IJob GetAt(int index)
        {
            if (index == -1)
                return null;

            if (index < 0 || index > InnerList.Count - 1)
            {
                throw new System.ArgumentOutOfRangeException("Es wurde ein ungültiger Index an die Methode JobCollection.GetAt übergeben.");
            }

            return (IJob)InnerList[index];
        }

        public void Init()
        {
            Arrange(true);
        }

        public void Reorganize()
        {
            Arrange(false);
        }

        private ITimeProvider TimeProvider
        {
            get { return m_TimeProvider; }
        }

        /// <summary>
        /// On equal start times the inclusive modes take the later job in the list and the strict
        /// modes keep the earlier one. GreaterThan tests the lower margin and LessThan the upper
        /// margin, so a job counts as after or before start only when its whole window is.
        /// </summary>
        private int GetMatch(IJob job, DateTime start, TimeMatch match, int index, ref DateTime compare)
        {
            switch (match)
            {
                case TimeMatch.GreaterOrEqual:
                    if (job.StartUpTime >= start && job.StartUpTime <= compare)
                        index = this.GetReference(job, ref compare);
                    break;
                case TimeMatch.GreaterThan:
                    if (job.LowerStartUpMargin > start && job.StartUpTime < compare)
                        index = this.GetReference(job, ref compare);
                    break;
                case TimeMatch.LessOrEqual:
                    if (job.StartUpTime <= start && job.StartUpTime >= compare)
                        index = this.GetReference(job, ref compare);
                    break;
                case TimeMatch.LessThan:
                    if (job.UpperStartUpMargin < start && job.StartUpTime > compare)
                        index = this.GetReference(job, ref compare);
                    break;
            }
            return index;
        }

        /// <summary>
        /// Records this job's start as the new bound to beat and returns its position; since Add
        /// refuses duplicates, IndexOf finds this very entry.
        /// </summary>
        private int GetReference(IJob job, ref DateTime compare)
        {
            compare = job.StartUpTime;
            return InnerList.IndexOf(job);
        }

        /// <summary>
        /// init is true from Init and false from Reorganize, so job.Init runs only on the first
        /// path. Every item must be a Job here, because any other IJob makes the cast throw.
        /// </summary>
        private void Arrange(bool init)
        {
            bool stepBack = false;
            
            for (int i = 0; i < InnerList.Count; i++)
            {
                Job job = (Job)InnerList[i];

                if (job.Done)
                {
                    // The removal shifts later jobs down one place, so the same index is
                    // visited again for the job that follows.
                    InnerList.Remove(job);
                    i--;
                    continue;
                }

                // stepBack marks a second visit to the same job after its time was moved, so Init
                // is not run on it twice.
                if (!stepBack && init) job.Init();
                stepBack = false;

                // A floating job that starts within InactivityTime of the end of the job before
                // its window is pushed later. Example: the earlier window ends at 10:10,
                // InactivityTime is 30 minutes and this job starts at 10:20; the 10-minute gap is
                // too short, so its time becomes 10:40 and the same index is checked again.
                if (job.Floating)
                {
                    IJob jobPred = GetPrevious(job.LowerStartUpMargin);
                    if (jobPred != null && jobPred != job)
                    {
                        DateTime upper = jobPred.UpperStartUpMargin;
                        if ((job.StartUpTime - upper) < job.InactivityTime)
                        {
                            job.JobInfo.Time = upper + job.InactivityTime;
                            i--;
                            stepBack = true;
                        }
                    }
                }
            }
        }
    }
}
