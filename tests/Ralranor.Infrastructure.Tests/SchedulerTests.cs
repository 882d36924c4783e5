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
      public RecordingJob(string name, DateTime time) : base(name, time) { }
      protected override void OnRun() { Ran.Set(); }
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
      Assert.True(due.Ran.WaitOne(5000));
      Thread.Sleep(200);

      Assert.False(later.Ran.WaitOne(0));
      Assert.Equal(later.StartUpTime, scheduler.NextStartUp);
      // A daily job moves on to the next day once it has run.
      Assert.Equal(new DateTime(2026, 3, 3, 8, 0, 0), due.StartUpTime);
      Assert.True(scheduler.Stop());
    }
  }
}
