using System;
using System.Collections.Generic;
using Ralranor.Infrastructure;

namespace Ralranor.Fsm
{
	/// <summary>Ein Zustandsautomat.</summary>
	/// <typeparam name="TStateId">ID-Datentyp</typeparam>
	/// <typeparam name="TEventId">ID-Datentyp</typeparam>
	public class StateMachine<TStateId, TEventId>
	{
		#region MemberVariables -------------------
		private readonly object m_InstanceLock = new object();// für Thread Safe Zugriff
		private State<TStateId, TEventId> m_CurrentState;// aktueller Zustand
		/// <summary>
		/// Entered instead of the target when exit or enter throws; it need not be in the States
		/// list.
		/// </summary>
		private State<TStateId, TEventId> m_ExceptionHandlerState;// Zustand der aufgerufen wird wenn eine Exception bei einer Transition auftritt
		#endregion

		#region Constructor -----------------------
		/// <summary>
		/// The array is copied, so later changes to it do not affect the machine; it must be
		/// non-empty with no null entries.
		/// </summary>
		public StateMachine(State<TStateId, TEventId>[] states)
		{
			Ensure.ArgumentNotNullOrEmptyCollection(states, "states");
			Ensure.ListContainsNotNull(states, "states");

			States = new List<State<TStateId, TEventId>>(states);
		}

		#endregion

		#region Properties ---------------------------------------------------------------------------------
		/// <summary>Liste verfügbarer Zustände.</summary>
		private List<State<TStateId, TEventId>> States { get; set; }// verfügbare Zustände

		// Events die aufgerufen werden wenn ein Zustandswechsel aufgetreten ist
		public event EventHandler<StateChangedEventArgs<TStateId, TEventId>> StateChanged;
		public event EventHandler<StateLeaveEventArgs<TStateId, TEventId>> StateLeave;
		public event EventHandler<StateEnteredEventArgs<TStateId, TEventId>> StateEntered;

		/// <summary>Prüft ob der Automat initialisiert ist.</summary>
		public bool Initialized { get; private set; }

		/// <summary>Aktueller Zustand.</summary>
		public State<TStateId, TEventId> CurrentState
		{
			// Throws until one of the Init overloads has run.
			get
			{
				Ensure.Initialized(Initialized, "Zustandsautomat nicht initialisiert");

				return m_CurrentState;
			}
			private set
			{
				m_CurrentState = value;
			}
		}
		#endregion

		#region PublicMethods --------------------------------------------------------------------------

		/// <summary>Initialisiert den Zustandsautomaten.</summary>
		/// <param name="initialStateId">Initialzustand</param>
		public void Init(TStateId initialStateId)
		{
			State<TStateId, TEventId> initialState;

			//Thread Safe Anfang
			lock (m_InstanceLock)
			{
				// Initialzustand ermitteln
				initialState = States.Find(s => s.Id.Equals(initialStateId));

				if (initialState == null)
				{
					throw new InvalidOperationException("Initialzustand unbekannt");
				}

				// Automaten rücksetzen
				CurrentState = null;
				// Must be set before DoTransition, because the CurrentState getter checks it.
				Initialized = true;

				// Initialzustand setzen
				DoTransition(initialState, null);
			}	//Thread Safe Ende
		}

		/// <summary>Initialisiert den Zustandsautomaten.</summary>
		/// <param name="initialStateId">Initialzustand</param>
		/// <param name="exceptionHandlerState">Zustand der bei einer Exception im Automaten gesetzt wird</param>
		public void Init(TStateId initialStateId, State<TStateId, TEventId> exceptionHandlerState)
		{
			State<TStateId, TEventId> initialState;

			Ensure.ArgumentNotNull(exceptionHandlerState, "exceptionHandlerState");

			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				// Initialzustand ermitteln
				initialState = States.Find(s => s.Id.Equals(initialStateId));

				if (initialState == null)
				{
					throw new InvalidOperationException("Initialzustand unbekannt");
				}

				// Automaten rücksetzen
				CurrentState = null;
				Initialized = true;
				// Stays in effect for later transitions until Init is called again.
				m_ExceptionHandlerState = exceptionHandlerState;

				// Initialzustand setzen
				DoTransition(initialState, null);
			}	// Thread Safe Ende
		}

		/// <summary>Initialisiert den Zustandsautomaten.</summary>
		/// <param name="initialState">Initialzustand</param>
		public void Init(State<TStateId, TEventId> initialState)
		{
			Ensure.ArgumentNotNull(initialState, "initialState");

			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				// Contains uses State.Equals, so a different instance with an equal Id is
				// accepted.
				if (!States.Contains(initialState))
				{
					throw new InvalidOperationException("Initialzustand unbekannt");
				}

				// Automaten rücksetzen
				CurrentState = null;
				Initialized = true;

				// Initialzustand setzen
				DoTransition(initialState, null);
			}	// Thread Safe Ende
		}

		/// <summary>Initialisiert den Zustandsautomaten.</summary>
		/// <param name="initialState">Initialzustand</param>
		/// <param name="exceptionHandlerState">Zustand der bei einer Exception im Automaten gesetzt wird</param>
		public void Init(State<TStateId, TEventId> initialState, State<TStateId, TEventId> exceptionHandlerState)
		{
			Ensure.ArgumentNotNull(initialState, "initialState");
			Ensure.ArgumentNotNull(exceptionHandlerState, "exceptionHandlerState");

			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				if (!States.Contains(initialState))
				{
					throw new InvalidOperationException("Initialzustand unbekannt");
				}

				// Automaten rücksetzen
				CurrentState = null;
				Initialized = true;
				m_ExceptionHandlerState = exceptionHandlerState;

				// Initialzustand setzen
				DoTransition(initialState, null);
			}	// Thread Safe Ende
		}
		#endregion

		#region Private Methods ------------------------------------------------------------------------
		/// <summary>Triggert das Beenden des Zustands</summary>
		private bool ExitState(State<TStateId, TEventId> state, State<TStateId, TEventId> nextState, out Exception exception)
		{
			// Returns false and hands back the exception instead of throwing, so DoTransition can
			// choose the fallback.
			bool noExceptionOccured = true;
			exception = null;

			try
			{
				// Zustand verlassen und aktuellen Zustand entfernen
				if (state != null)
				{
					// Event abfeuern falls Handler vorhanden
					if (StateLeave != null)
					{
						// With no current state, as during Init, neither the event nor the exit
						// action runs.
						StateLeave(this, new StateLeaveEventArgs<TStateId, TEventId>(state));
					}

					// für das alte Zustand Exit-Mehthode aufrufen
					state.Exit(nextState);
				}
			}
			catch (Exception ex)
			{
				noExceptionOccured = false;
				exception = ex;
			}

			return noExceptionOccured;
		}

		/// <summary>Triggert das Eintreten in den Zustand.</summary>
		private bool EnterState(State<TStateId, TEventId> state, State<TStateId, TEventId> previousState)
		{
			Exception exception;

			// Used to re-enter the current state after a failed transition; any exception there is
			// dropped.
			return EnterState(state, previousState, null, out exception);
		}

		/// <summary>Triggert das Eintreten in den Zustand.</summary>
		private bool EnterState(State<TStateId, TEventId> state, State<TStateId, TEventId> previousState, object eventData, out Exception exception)
		{
			bool noExceptionOccured = true;
			exception = null;

			try
			{
				//für das neuen Zustand Enter-Mehthode aufrufen
				state.Enter(previousState, eventData);

				// Event abfeuern falls Handler vorhanden
				if (StateEntered != null)
				{
					StateEntered(this, new StateEnteredEventArgs<TStateId, TEventId>(state));
				}
			}
			catch (Exception ex)
			{
				noExceptionOccured = false;
				exception = ex;
			}

			return noExceptionOccured;
		}

		/// <summary>Übergang zwischen Zuständen.</summary>
		private void DoTransition(State<TStateId, TEventId> nextState, object eventData)
		{
			Exception ex;

			// Exit-Methoden der alten States aufrufen und Enter-Methoden der neuen aufrufen
			// die z.B. Fortschritt melden koennen
			if (ExitState(CurrentState, nextState, out ex) && EnterState(nextState, CurrentState, eventData, out ex))
			{
				State<TStateId, TEventId> oldState;

				// zwischen Speichern des alten Zustandes
				oldState = CurrentState;

				// Neuen Zustand übernehmen
				CurrentState = nextState;

				// Event abfeuern falls Handler vorhanden
				if (StateChanged != null)
				{
					// Raised only after CurrentState has been updated, so handlers see the new
					// state.
					StateChanged(this, new StateChangedEventArgs<TStateId, TEventId>(CurrentState, oldState));
				}
			}
			// Fehlerbehandlung falls z.b. in den Zustand nicht gewechselt werden konnte
			// und ein Zustand zur Fehlerbehandlung existiert (Fehlerzustand in StateMachine.Init setzen)
			else if (m_ExceptionHandlerState != null && EnterState(m_ExceptionHandlerState, CurrentState, ex, out ex))
			{
				State<TStateId, TEventId> oldState;

				// zwischen Speichern des alten Zustandes
				oldState = CurrentState;

				// Fehlerzustand als Neuen Zustand übernehmen
				CurrentState = m_ExceptionHandlerState;

				// Event abfeuern falls Handler vorhanden
				if (StateChanged != null)
				{
					StateChanged(this, new StateChangedEventArgs<TStateId, TEventId>(CurrentState, oldState));
				}
			}
			else if (CurrentState != null)
			{
				// nach einem Fehler in ExitState oder EnterState wir versucht den vorherigen Zustand wieder auszuführen
				// das ermöglicht das erneute setzen des Vorherigen Zustands, falls Methoden die zum verlassen nötig sind
				// oder die zum eintreten in einen Zustand nötig sind, wiederholt ausgeführt werden sollen
				EnterState(CurrentState, CurrentState);
			}

			// zuletzt eine Exception werfen, um Benachrichtigung durchführen zu können
			if (ex != null)
			{
				// Still thrown when the error state was entered, but not when that entry
				// succeeded, since ex was replaced.
				throw ex;
			}
		}
		#endregion ----------------------------------------------------------------------------------------------

		#region SendEvent Methods ------------------------------------------------------------------------

		/// <summary>Sendet das Ereignis an den Zustandsautomaten.</summary>
		public void SendEvent(Event<TEventId> @event)
		{
			// The event data becomes null.
			SendEvent(@event, null);
		}

		/// <summary>Sendet das Ereignis an den Zustandsautomaten.</summary>
		public void SendEvent(Event<TEventId> @event, object eventData)
		{
			Transition<TStateId, TEventId> transition;
			bool guardPreventedTransition;

			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				Ensure.Initialized(Initialized, "Zustandsautomat nicht initialisiert");

				guardPreventedTransition = false;

				// Zustandswechsel suchen der für das Ereignis möglich und gültig ist
				transition = CurrentState.Transitions.FindAll(t => t.Event.Equals(@event)).Find(
					t =>
					{
						if (States.Contains(t.NextState))
						{
							// Records whether the last candidate checked was rejected by a guard,
							// which picks the exception message.
							return !(guardPreventedTransition = !t.TransitionPossible());
						}

						return false;
					});

				if (transition == null)
				{
					if (guardPreventedTransition)
					{
						// Keine Transition gefunden - Ereignis im Zustand nicht behandelt
						throw new StateMachineException(
							string.Format("Ereignis <{0}> im Zustand <{1}> momentan unbehandelt", @event, CurrentState));
					}

					// Keine Transition gefunden - Ereignis im Zustand nicht vorhanden/behandelbar
					throw new StateMachineException(string.Format("Ereignis <{0}> im Zustand <{1}> undefiniert", @event, CurrentState));
				}

				// wenn in einen neuen Zustand gewechselt werden soll
				if (!transition.NextState.Equals(CurrentState))
				{
					DoTransition(transition.NextState, eventData);
				} // anderenfalls wird nichts gemacht, da auch keine neuen Enter bzw. Exit Methoden aufgerufen
			}	// Thread Safe Ende
		}
		#endregion
	}
}
