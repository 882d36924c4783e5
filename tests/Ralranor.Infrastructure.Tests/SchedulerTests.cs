/*
 * Drives Scheduler and JobCollection with a hand-set clock, so whether a job is due depends only
 * on the FixedTime value a test assigns. The jobs subclass Scheduler.Job and override its hooks to
 * count runs, signal a wait handle, finish after one run or throw. The tests check which jobs run,
 * the start times afterwards and that Stop still succeeds after a failure.
 */
using System;
using System.Threading;
using Ralranor.Log;
using Ralranor.PowerManagement;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class SchedulerTests
  {
    /// <summary>Clock of the test: always the same time.</summary>
    private class FixedTime : ITimeProvider
    {
      public DateTime Now;
      public DateTime GetTime() { return Now; }
    }

    private class RecordingJob : Scheduler.Job
    {
      public readonly ManualResetEvent Ran = new ManualResetEvent(false);
      public int Runs;
      public RecordingJob(string name, DateTime time) : base(name, time) { }
      /// <summary>
      /// Ran lets a test wait until the scheduler has run the job; Runs counts the runs for the
      /// direct RunJob calls.
      /// </summary>
      protected override void OnRun() { Runs++; Ran.Set(); }
    }

    /// <summary>Runs once; counts its Init calls.</summary>
    private class OnceJob : Scheduler.Job
    {
      public int Inits;
      public readonly bool Once;
      /// <summary>
      /// OnDone returns Once; the last test expects a job built with true to have no next start
      /// after a single run.
      /// </summary>
      public OnceJob(string name, DateTime time, bool once) : base(name, time) { Once = once; StartUpHandler = delegate { }; }
      protected override bool OnInit() { Inits++; return true; }
      protected override bool OnDone() { return Once; }
    }

    private class FailingJob : Scheduler.Job
    {
      public FailingJob(string name, DateTime time) : base(name, time) { }
      protected override void OnRun() { throw new InvalidOperationException("Fehler"); }
    }

    [Fact]
    public void StartsTheJobThatIsDueByTheTimeProviderAndWaitsForTheNext()
    {
      var clock = new FixedTime { Now = new DateTime(2026, 3, 2, 8, 0, 0) };
      var due = new RecordingJob("due", new DateTime(2026, 3, 2, 8, 0, 0));
      var later = new RecordingJob("later", new DateTime(2026, 3, 2, 12, 0, 0));
      var scheduler = new Scheduler.Scheduler(new LogNull(), new PowerOffManagerDummy());
      scheduler.TimeProvider = clock;
      scheduler.AddJob(due);
      scheduler.AddJob(later);

      Assert.True(scheduler.Start());
      // due starts at exactly the clock time; the sleep afterwards gives the scheduler time to
      // settle before the later job is checked.
      Assert.True(due.Ran.WaitOne(5000));
      Thread.Sleep(200);

      Assert.False(later.Ran.WaitOne(0));
      Assert.Equal(later.StartUpTime, scheduler.NextStartUp);
      // A daily job moves on to the next day once it has run.
      Assert.Equal(new DateTime(2026, 3, 3, 8, 0, 0), due.StartUpTime);
      Assert.True(scheduler.Stop());
    }

    [Fact]
    public void AMonthlyJobBeyondTheTimersLongestWaitRunsOnceWhenItsStartIsReached()
    {
      var clock = new FixedTime { Now = new DateTime(2025, 6, 15, 6, 30, 0) };
      // Thirty days after 2025-06-15 06:30 is 2025-07-15 06:30, the time set further down; being
      // Monthly, the job then moves on to 2025-08-15.
      var monthly = new RecordingJob("monthly", clock.Now.AddDays(30));
      monthly.JobInfo.Interval = Scheduler.IntervalTypes.Monthly;
      var scheduler = new Scheduler.Scheduler(new LogNull(), new PowerOffManagerDummy());
      scheduler.TimeProvider = clock;
      scheduler.AddJob(monthly);

      Assert.True(scheduler.Start());
      Thread.Sleep(200);
      // The timer fires after its longest wait, before the job is due: it waits again.
      clock.Now = clock.Now.AddDays(25);
      // A time 25 days on is still before the start, so RunJob returns true without running the
      // job.
      Assert.True(scheduler.RunJob(clock.Now));
      Assert.Equal(0, monthly.Runs);

      clock.Now = new DateTime(2025, 7, 15, 6, 30, 0);
      Assert.True(scheduler.RunJob(clock.Now));
      Assert.Equal(1, monthly.Runs);
      Assert.Equal(new DateTime(2025, 8, 15, 6, 30, 0), monthly.StartUpTime);
      Assert.True(scheduler.Stop());
    }

    [Fact]
    public void AJobThatThrowsDoesNotKeepTheSchedulerFromStopping()
    {
      var clock = new FixedTime { Now = new DateTime(2026, 3, 2, 8, 0, 0) };
      var scheduler = new Scheduler.Scheduler(new LogNull(), new PowerOffManagerDummy());
      scheduler.TimeProvider = clock;
      scheduler.AddJob(new FailingJob("failing", clock.Now));

      Assert.True(scheduler.Start(600000));
      // RunJob returns false because the job throws, yet Stop below still returns true.
      Assert.False(scheduler.RunJob(clock.Now));
      Assert.True(scheduler.Stop());
    }

    [Fact]
    public void AFinishedJobHasNoNextStartAndIsDroppedWithoutSkippingTheJobAfterIt()
    {
      var clock = new FixedTime { Now = new DateTime(2026, 3, 2, 8, 0, 0) };
      var jobs = new Scheduler.JobCollection(clock);
      var once = new OnceJob("once", clock.Now, true) { TimeProvider = clock };
      var next = new OnceJob("next", clock.Now.AddHours(4), false) { TimeProvider = clock };
      jobs.Add(once);
      jobs.Add(next);
      // once is run directly and its OnDone gives true, so it is finished; GetNext has no
      // successor for it, and Init drops it without calling its OnInit while still initializing
      // next.
      once.Run();

      Assert.Null(jobs.GetNext(once));
      jobs.Init();
      Assert.Equal(new[] { 0, 1 }, new[] { once.Inits, next.Inits });
      Assert.Same(next, Assert.Single(jobs));
    }
  }
}
