using Ralranor.Infrastructure;

namespace Ralranor.Fsm
{
	/// <summary>Ein Zustand.</summary>
	/// <typeparam name="TStateId">ID-Datentyp</typeparam>
	/// <typeparam name="TEventId">ID-Datentyp</typeparam>
	public class State<TStateId, TEventId>
	{
		#region EnterActionHandler

		/// <summary>
		/// Called after the machine's exit step for the previous state; previousState is null when
		/// the machine is first initialised.
		/// </summary>
		public delegate void EnterActionHandler(State<TStateId, TEventId> state,
			State<TStateId, TEventId> previousState,
			object eventData);

		#endregion

		#region ExitActionHandler

		/// <summary>
		/// nextState is the target the machine is about to enter, not necessarily the one it ends
		/// in if entering fails.
		/// </summary>
		public delegate void ExitActionHandler(State<TStateId, TEventId> state,
			State<TStateId, TEventId> nextState);

		#endregion

		#region Constructor

		public State(TStateId id)
			: this(id, null, null)
		{
		}

		public State(TStateId id, EnterActionHandler enterAction)
			: this(id, enterAction, null)
		{
		}

		/// <summary>
		/// Both actions may be null; Enter and Exit then do nothing.
		/// </summary>
		public State(TStateId id, EnterActionHandler enterAction, ExitActionHandler exitAction)
		{
			Ensure.ArgumentNotNull(id, "id");

			Id = id;

			EnterAction = enterAction;
			ExitAction = exitAction;

			Transitions = new System.Collections.Generic.List<Transition<TStateId, TEventId>>();
		}

		#endregion

		#region Properties

		/// <summary>Methode die bei Eintreten in diesen Zustand ausgeführt werden soll.</summary>
		private EnterActionHandler EnterAction { get; set; }
		/// <summary>Methode die bei Verlassen dieses Zustands ausgeführt werden soll.</summary>
		private ExitActionHandler ExitAction { get; set; }

		/// <summary>ID dieses Zustands.</summary>
		public TStateId Id { get; private set; }

		/// <summary>Übergänge von dieseem Zustand.</summary>
		public System.Collections.Generic.List<Transition<TStateId, TEventId>> Transitions { get; private set; }

		#endregion

		#region Methods

		/// <summary>Wird für das Eintreten in diesen Zustand aufgerufen.</summary>
		public virtual void Enter(State<TStateId, TEventId> previousState, object eventData)
		{
			if (EnterAction != null)
			{
				EnterAction(this, previousState, eventData);
			}
		}

		/// <summary>Wird für das Verlassen des Zustands aufgerufen.</summary>
		public virtual void Exit(State<TStateId, TEventId> nextState)
		{
			if (ExitAction != null)
			{
				ExitAction(this, nextState);
			}
		}

		/// <summary>Gleicheitsprüfung.</summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Exact type match, so a subclass instance never equals a plain State even with the
			// same Id.
			if (obj.GetType() != typeof(State<TStateId, TEventId>))
			{
				return false;
			}

			// Equality rests on Id alone, which is what List.Contains and Equals checks in the
			// machine rely on.
			return Id.Equals(((State<TStateId, TEventId>)obj).Id);
		}

		/// <summary>Statische Hash-Berechnung.</summary>
		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		/// <summary>Textdarstellung.</summary>
		public override string ToString()
		{
			return Id.ToString();
		}

		#endregion
	}
}
