/*
 * Names the state that StateMachine raises StateEntered for, after that state's Enter ran.
 */
namespace Ralranor.Fsm
{
	public class StateEnteredEventArgs<TStateId, TEventId> : System.EventArgs
	{
		public StateEnteredEventArgs(State<TStateId, TEventId> state)
		{
			State = state;
		}

		public State<TStateId, TEventId> State { get; private set; }
	}
}
