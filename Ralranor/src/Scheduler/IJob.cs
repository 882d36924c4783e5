/*
 * Declares what a scheduled job offers the scheduler: its name, execution type, start time and
 * start window, and calls to run it, cancel it or find its next start.
 */
using System;

namespace Ralranor.Scheduler
{
    /// <summary>
    /// Ein Job, den der Scheduler zu seiner Startzeit startet (Implementierung: Job).
    /// </summary>
    public interface IJob
    {
        string JobName { get; }

        ExecutionTypes ExecutionType { get; }

        bool ExecutableSpecified { get; }

        StartUpEventHandler StartUpHandler { get; set; }

        ITimeProvider TimeProvider { get; set; }

        DateTime StartUpTime { get; }

        /// <summary>
        /// Together with UpperStartUpMargin, this bounds the start window that a Span comparison
        /// checks a time against.
        /// </summary>
        DateTime LowerStartUpMargin { get; }

        DateTime UpperStartUpMargin { get; }

        bool StartImmediate { get; set; }

        bool Cancel();

        void Run();

        bool StartPending();

        DateTime GetNextStart();
    }
}
