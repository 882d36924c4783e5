/*
 * Names the state being left; StateMachine raises StateLeave with it before calling that state's
 * Exit.
 */
namespace Ralranor.Fsm
{
	public class StateLeaveEventArgs<TStateId, TEventId> : System.EventArgs
	{
		public StateLeaveEventArgs(State<TStateId, TEventId> state)
		{
			State = state;
		}

		public State<TStateId, TEventId> State { get; private set; }
	}
}
