using System.Collections.Generic;
using Ralranor.Infrastructure;

namespace Ralranor.Fsm
{
	/// <summary>Ein Übergang/eine Transition von einem Zustand in einen anderen.</summary>
	/// <typeparam name="TStateId">ID-Datentyp</typeparam>
	/// <typeparam name="TEventId">ID-Datentyp</typeparam>
	public class Transition<TStateId, TEventId>
	{
		#region Constructor

		/// <summary>
		/// guards may be empty, making the transition always possible; null entries are rejected.
		/// </summary>
		public Transition(Event<TEventId> @event,
			State<TStateId, TEventId> nextState,
			params F<Transition<TStateId, TEventId>, bool>[] guards)
		{
			Ensure.ArgumentNotNull(@event, "event");
			Ensure.ArgumentNotNull(nextState, "nextState");
			Ensure.ArgumentNotNull(guards, "guards");
			Ensure.ListContainsNotNull(guards, "guards");

			Event = @event;
			NextState = nextState;
			Guards = new List<F<Transition<TStateId, TEventId>, bool>>(guards);
		}

		#endregion

		#region Properties

		/// <summary>Watcher für den Übergang.</summary>
		private List<F<Transition<TStateId, TEventId>, bool>> Guards { get; set; }

		/// <summary>Ereignis bei dem dieser Übergang ausgeführt werden soll.</summary>
		public Event<TEventId> Event { get; private set; }

		/// <summary>Nachfolge-Zustand.</summary>
		public State<TStateId, TEventId> NextState { get; private set; }

		#endregion

		#region PublicMethods

		/// <summary>Prüft ob der Übergang möglich ist.</summary>
		public bool TransitionPossible()
		{
			// All guards must return true; evaluation stops at the first false.
			return Guards.Find(g => !g(this)) == null;
		}

		#endregion
	}
}
