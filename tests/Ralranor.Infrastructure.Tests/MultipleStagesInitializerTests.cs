/*
 * Checks the run order of MultipleStagesInitializer. Stages initialize in list order and
 * deinitialize in reverse, a stage placed with InsertBefore lands ahead of the stage whose value
 * Add returned, and a stage whose init threw is not deinitialized. Each stage writes to a shared
 * log list, and the test compares its final content.
 */
using System.Collections.Generic;
using Ralranor.Initialization;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class MultipleStagesInitializerTests
  {
    [Fact]
    public void RunsStagesInOrderAndDeinitializesThemInReverse()
    {
      var log = new List<string>();
      var initializer = new MultipleStagesInitializer(null);
      initializer.Add(DelegatingInitializationStage.Create("db", e => log.Add("init db"), e => log.Add("deinit db")));
      int net = initializer.Add(DelegatingInitializationStage.Create("net", e => log.Add("init net"), e => log.Add("deinit net")));
      // InsertBefore takes the int that Add returned for net, so the expected log puts log between
      // db and net: db, log, net.
      initializer.InsertBefore(net, DelegatingInitializationStage.Create("log", e => log.Add("init log"), e => log.Add("deinit log")));

      initializer.RunInit();
      initializer.RunDeinit();

      Assert.Equal(new[] { "init db", "init log", "init net", "deinit net", "deinit log", "deinit db" }, log);
    }

    [Fact]
    public void CriticalFailureStopsTheRunAndDeinitializesOnlyStagesThatRan()
    {
      var log = new List<string>();
      var initializer = new MultipleStagesInitializer(null);
      initializer.Add(DelegatingInitializationStage.Create("a", e => log.Add("init a"), e => log.Add("deinit a")));
      // A critical stage that throws: RunInit passes the exception on and c never starts, so only
      // a is deinitialized and b's deinit is skipped.
      initializer.Add(DelegatingInitializationStage.CreateCritcal("b", e => { throw new System.InvalidOperationException(); }, e => log.Add("deinit b")));
      initializer.Add(DelegatingInitializationStage.Create("c", e => log.Add("init c"), e => log.Add("deinit c")));

      Assert.Throws<System.InvalidOperationException>(() => initializer.RunInit());
      initializer.RunDeinit();

      Assert.Equal(new[] { "init a", "deinit a" }, log);
    }

    [Fact]
    public void NonCriticalFailureIsNotDeinitialized()
    {
      var log = new List<string>();
      var initializer = new MultipleStagesInitializer(null);
      initializer.Add(DelegatingInitializationStage.Create("a", e => log.Add("init a"), e => log.Add("deinit a")));
      initializer.Add(DelegatingInitializationStage.Create("b", e => { throw new System.InvalidOperationException(); }, e => log.Add("deinit b")));

      // A non-critical failure is swallowed, so RunInit returns normally and only a, whose init
      // succeeded, is deinitialized.
      initializer.RunInit();
      initializer.RunDeinit();

      Assert.Equal(new[] { "init a", "deinit a" }, log);
    }
  }
}
