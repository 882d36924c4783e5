/*
 * Carries the new and old state of a change. StateMachine raises StateChanged with it after a
 * transition, or after the fallback to the exception-handler state, has succeeded.
 */
namespace Ralranor.Fsm
{
	/// <summary>Event Args für gewechselten Zustand.</summary>
	/// <typeparam name="TStateId">ID-Datentyp</typeparam>
	/// <typeparam name="TEventId">ID-Datentyp</typeparam>
	public class StateChangedEventArgs<TStateId, TEventId> : System.EventArgs
	{
		#region Constructor

		public StateChangedEventArgs(State<TStateId, TEventId> newState,
			State<TStateId, TEventId> oldState)
		{
			NewState = newState;
			OldState = oldState;
		}

		#endregion

		#region Properties

		public State<TStateId, TEventId> NewState { get; private set; }
		/// <summary>
		/// Null for the first change made by Init, because CurrentState is reset to null before the
		/// initial transition.
		/// </summary>
		public State<TStateId, TEventId> OldState { get; private set; }

		#endregion
	}
}
