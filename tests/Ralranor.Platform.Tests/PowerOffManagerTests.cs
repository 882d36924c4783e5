/*
 * Exercises PowerOffManagerNetCF as its factory creates it. The tests cover notifications
 * registered for power off, the PowerOn event that follows, a power off forbidden by the
 * application, and the inactivity event after an idle timeout. Each test creates and initializes
 * its own manager and disposes it at the end. The events arrive on other threads, so the tests
 * wait on ManualResetEvents with timeouts rather than checking at once.
 */
using System;
using System.Threading;
using Ralranor.PowerManagement;
using Xunit;

namespace Ralranor.Platform.Tests
{
    /// <summary>
    /// PowerOffManagerNetCF, as its factory makes it, against the power manager service "PMX0:"
    /// (stand-in stubs/PowerManagerService, loaded by the kernel32 stand-in).
    /// </summary>
    public class PowerOffManagerTests
    {
        /// <summary>
        /// Calls are counted with Interlocked because HandlePowerOff may run on a thread other than
        /// the test's; Handled is then set for waiters.
        /// </summary>
        private sealed class Notification : IPowerOffNotification
        {
            public readonly ManualResetEvent Handled = new ManualResetEvent(false);
            public int Count;

            public void HandlePowerOff()
            {
                Interlocked.Increment(ref Count);
                Handled.Set();
            }
        }

        /// <summary>
        /// Init must succeed before any other call is made; the cast throws if the factory returns
        /// a different type.
        /// </summary>
        private static PowerOffManagerNetCF CreateInitialized()
        {
            var manager = (PowerOffManagerNetCF)new PowerOffManagerNetCFFactory().Create();
            Assert.True(manager.Init());
            return manager;
        }

        [Fact]
        public void ARegisteredNotificationHandlesThePowerOffAndPowerOnFollows()
        {
            using (var manager = CreateInitialized())
            {
                var notification = new Notification();
                var poweredOn = new ManualResetEvent(false);
                manager.PowerOn += (sender, args) => poweredOn.Set();
                // The TimeSpan is the time the notification is given to answer.
                Assert.True(manager.RegisterPowerOffNotification(notification, TimeSpan.FromSeconds(2)));

                manager.PowerOff();

                // The test waits first for the notification to be handled, then for PowerOn to
                // follow.
                Assert.True(notification.Handled.WaitOne(TimeSpan.FromSeconds(5)));
                Assert.True(poweredOn.WaitOne(TimeSpan.FromSeconds(5)));
                Assert.True(manager.DeregisterPowerOffNotification(notification));
            }
        }

        [Fact]
        public void SeveralNotificationsAreEachHandledOnceAndPowerOnFollowsTheirAnswers()
        {
            // Runs the whole sequence with two and then three notifications, each time on a new
            // manager.
            foreach (int count in new[] { 2, 3 })
            {
                using (var manager = CreateInitialized())
                {
                    var notifications = new Notification[count];
                    var poweredOn = new ManualResetEvent(false);
                    manager.PowerOn += (sender, args) => poweredOn.Set();
                    for (int i = 0; i < count; i++)
                    {
                        notifications[i] = new Notification();
                        Assert.True(manager.RegisterPowerOffNotification(notifications[i], TimeSpan.FromSeconds(10)));
                    }

                    manager.PowerOff();

                    // well before the 10 s timeout: the sequence ends once all have answered
                    Assert.True(poweredOn.WaitOne(TimeSpan.FromSeconds(5)));
                    // Leaves time for any late or repeated calls to arrive, so a second call would
                    // show up as a Count of 2.
                    Thread.Sleep(200);
                    foreach (Notification notification in notifications)
                    {
                        Assert.Equal(1, notification.Count);
                        Assert.True(manager.DeregisterPowerOffNotification(notification));
                    }
                }
            }
        }

        [Fact]
        public void APowerOffForbiddenByTheApplicationReachesNoNotification()
        {
            using (var manager = CreateInitialized())
            {
                var notification = new Notification();
                Assert.True(manager.RegisterPowerOffNotification(notification, TimeSpan.FromSeconds(2)));
                // The permission is read back through PermittedPowerOff before the power off is
                // tried.
                Assert.True(manager.PermitPowerOff(false));
                bool permitted;
                Assert.True(manager.PermittedPowerOff(out permitted));
                Assert.False(permitted);

                manager.PowerOff();

                // 500 ms without a call is taken as no notification; permission is restored
                // afterwards.
                Assert.False(notification.Handled.WaitOne(TimeSpan.FromMilliseconds(500)));
                Assert.True(manager.PermitPowerOff(true));
            }
        }

        [Fact]
        public void TheInactivityEventComesAfterTheIdleTimeout()
        {
            using (var manager = CreateInitialized())
            {
                var inactive = new ManualResetEvent(false);
                manager.InactivityTimeReached += (sender, args) => inactive.Set();
                DateTime start = DateTime.UtcNow;
                Assert.True(manager.SetIdleTimeout(1));

                Assert.True(inactive.WaitOne(TimeSpan.FromSeconds(5)));
                // 0.9 rather than a full second allows for timer and clock granularity; the
                // timeout is set back to 0 afterwards.
                Assert.True(DateTime.UtcNow - start >= TimeSpan.FromSeconds(0.9));
                Assert.True(manager.SetIdleTimeout(0));
            }
        }
    }
}
