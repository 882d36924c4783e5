/*
 * Tests NativeEvent's timed waits, its auto-reset and manual-reset behaviour, WaitAny's index
 * result, and Pulse. Waits are real timed waits, and sleeps order the threads, so each test takes
 * a few hundred milliseconds.
 */
using System;
using System.Threading;
using Ralranor.Threading;
using Xunit;

namespace Ralranor.Tests
{
    public class NativeEventTests
    {
        [Fact]
        public void WaitTimesOutThenWakesWhenAnotherThreadSets()
        {
            var autoEvent = new NativeEvent(false, false);

            var started = DateTime.UtcNow;
            Assert.False(autoEvent.WaitOne(TimeSpan.FromMilliseconds(100)));
            // The check accepts 90 ms, not the full 100 ms, so a coarse clock reading does not
            // fail a wait that really timed out.
            Assert.True(DateTime.UtcNow - started >= TimeSpan.FromMilliseconds(90));

            // The setter sleeps 100 ms, so the main thread is most likely already blocked in
            // WaitOne when Set arrives. The 5 s limit only stops a hang.
            var setter = new Thread(() => { Thread.Sleep(100); autoEvent.Set(); });
            setter.Start();
            Assert.True(autoEvent.WaitOne(TimeSpan.FromSeconds(5)));
            setter.Join();

            // auto reset: the wake consumed the signal
            Assert.False(autoEvent.WaitOne(TimeSpan.Zero));
            autoEvent.Close();
        }

        [Fact]
        public void WaitAnyGivesTheIndexOfTheSetEventAndManualResetStaysSet()
        {
            var first = new NativeEvent(false, false);
            var manual = new NativeEvent(true, false);

            // Neither event is set, so WaitAny returns the WaitTimeout value and not an index.
            Assert.Equal(NativeEvent.WaitTimeout, NativeEvent.WaitAny(new[] { first, manual }, TimeSpan.FromMilliseconds(20)));

            manual.Set();
            Assert.Equal(1, NativeEvent.WaitAny(new[] { first, manual }, TimeSpan.FromSeconds(1)));
            // The second call still returns 1 because a manual-reset event stays signalled after
            // it wakes a waiter. Only Reset clears it.
            Assert.Equal(1, NativeEvent.WaitAny(new[] { first, manual }, TimeSpan.FromSeconds(1)));

            manual.Reset();
            Assert.False(manual.WaitOne(TimeSpan.Zero));
            first.Close();
            manual.Close();
        }

        [Fact]
        public void PulseWakesEveryWaiterOfAManualResetEventButOneOfAnAutoResetEventAndLeavesItReset()
        {
            foreach (bool manualReset in new[] { true, false })
            {
                var pulsed = new NativeEvent(manualReset, false);
                int woken = 0;
                var waiters = new Thread[3];
                for (int i = 0; i < waiters.Length; i++)
                {
                    waiters[i] = new Thread(() => { if (pulsed.WaitOne(TimeSpan.FromSeconds(1))) Interlocked.Increment(ref woken); });
                    waiters[i].Start();
                }
                // The 200 ms sleep lets all three waiters block before Pulse. A waiter that starts
                // late misses the pulse, times out after 1 s, and is not counted.
                Thread.Sleep(200);

                Assert.True(pulsed.Pulse());
                foreach (Thread waiter in waiters)
                    waiter.Join();
                Assert.Equal(manualReset ? 3 : 1, woken);
                // In both modes the event is left unsignalled after Pulse, so a zero-timeout wait
                // fails.
                Assert.False(pulsed.WaitOne(TimeSpan.Zero));
                pulsed.Close();
            }
        }
    }
}
