/*
 * Builds a two-state machine with one guarded transition and logs the exit, enter and StateChanged
 * callbacks, to check that the guard can refuse an event and that the callbacks come in this
 * order.
 */
using System.Collections.Generic;
using Ralranor.Fsm;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class StateMachineTests
  {
    private enum S { Idle, Running }
    private enum E { Start, Stop }

    [Fact]
    public void EventFiresGuardedTransitionWithExitEnterAndChangedEvents()
    {
      var log = new List<string>();
      var idle = new State<S, E>(S.Idle, null, (s, next) => log.Add("exit " + s.Id));
      var running = new State<S, E>(S.Running, (s, prev, data) => log.Add("enter " + s.Id + " " + data));
      bool allowed = false;
      // The guard reads allowed when the event arrives, so the same transition is refused first
      // and taken after the flag changes.
      idle.Transitions.Add(new Transition<S, E>(new Event<E>(E.Start), running, t => allowed));
      var machine = new StateMachine<S, E>(new[] { idle, running });
      machine.Init(S.Idle);
      machine.StateChanged += (o, e) => log.Add(e.OldState.Id + "->" + e.NewState.Id);

      // A refused guard with no other matching transition makes SendEvent throw
      // StateMachineException, and no callback is logged.
      Assert.Throws<StateMachineException>(() => machine.SendEvent(new Event<E>(E.Start)));
      allowed = true;
      // The 42 is handed through to the enter action as its data argument.
      machine.SendEvent(new Event<E>(E.Start), 42);

      Assert.Equal(S.Running, machine.CurrentState.Id);
      Assert.Equal(new[] { "exit Idle", "enter Running 42", "Idle->Running" }, log);
    }
  }
}
