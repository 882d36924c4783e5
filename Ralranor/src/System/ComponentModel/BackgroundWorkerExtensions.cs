/*
 * Adds waiting helpers to BackgroundWorker. CheckState blocks the calling thread for up to a given
 * time in short slices, returns early when one of the supplied events is signalled, and reports
 * false once cancellation is pending. The CancelAsync overload requests cancellation, then polls
 * until the worker stops or the timeout passes.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System;
using Ralranor.Threading;
using System.Collections.Generic;

namespace System.ComponentModel
{
    public static class BackgroundWorkerExtensions
    {
        /// <summary>
        /// This is the value from WaitAny that CheckState treats as no event being signalled within
        /// a slice.
        /// </summary>
        private const Int32 WaitTimeout = 258;

        private static readonly TimeSpan _WaitingTime = TimeSpan.FromMilliseconds(100);

        public static Boolean CheckState(this BackgroundWorker worker)
        {
            return worker.CheckState(TimeSpan.FromSeconds(1));
        }

        public static Boolean CheckState(this BackgroundWorker worker, TimeSpan stateChangeWaitTime)
        {
            Int32 iDummy;
            return worker.CheckState(stateChangeWaitTime, new List<NativeEvent>(), out iDummy);
        }

        public static Boolean CheckState(this BackgroundWorker worker, TimeSpan stateChangeWaitTime, List<NativeEvent> additionalEvents, out Int32 indexTriggeredEvent)
        {
            if (additionalEvents == null)
            {
                throw new ArgumentNullException("additionalEvents", "Ungültige Events");
            }

            var cancellationEvent = new NativeEvent(false, false, "Test");
            // The local event is added last, so its index equals additionalEvents.Count and the
            // other indices match the caller's list.
            var events            = new List<NativeEvent>(additionalEvents) {cancellationEvent};

            try
            {
                var watch = Stopwatch.StartNew();
                // Each wait lasts at most 100 ms, so CancellationPending is checked often; a
                // shorter stateChangeWaitTime, such as 50 ms, shortens the slice as well.
                var time = TimeSpan.FromMilliseconds(Math.Min(_WaitingTime.TotalMilliseconds, stateChangeWaitTime.TotalMilliseconds));

                while (true)
                {
                    indexTriggeredEvent = NativeEvent.WaitAny(events.ToArray(), time);

                    if (worker.CancellationPending)
                    {
                        return false;
                    }
                    if (indexTriggeredEvent == WaitTimeout)
                    {
                        if (watch.Elapsed.Ticks <= stateChangeWaitTime.Ticks)
                        {
                            continue;
                        }

                        // Once the full wait time has passed, -1 in the out parameter marks that
                        // no event fired, while the result is still true.
                        indexTriggeredEvent = -1;

                        return true;
                    }

                    if (indexTriggeredEvent < events.Count)
                    {
                        return !worker.CancellationPending;
                    }
                }
            }
            finally
            {
                // Runs on every return path, including the early false for cancellation.
                cancellationEvent.Close();
            }
        }

        public static void CancelAsync(this BackgroundWorker worker, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();

            worker.CancelAsync();

            while (worker.IsBusy)
            {
                // Returns quietly on timeout even if the worker is still busy, so callers can
                // check IsBusy afterwards.
                if (timeout < watch.Elapsed)
                {
                    return;
                }

                Thread.Sleep(100);
            }
        }
    }
}
