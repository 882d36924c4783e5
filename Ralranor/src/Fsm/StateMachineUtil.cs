/*
 * Reads a machine's current state id as a nullable value, so callers with value-type ids can test
 * the state without going through CurrentState on an uninitialized machine.
 */
using Ralranor.Infrastructure;

namespace Ralranor.Fsm
{
	/// <summary>Utility-Methoden für ZA als Wert-Typen.</summary>
	public static class StateMachineUtil
	{
		#region Public Methods

		public static TStateId? GetCurrentStateIdOrNull<TStateId, TEventId>(StateMachine<TStateId, TEventId> machine)
			where TStateId : struct
		{
			Ensure.ArgumentNotNull(machine, "machine");

			// Checked first because the CurrentState getter calls Ensure.Initialized, so an
			// uninitialized machine gives null here instead.
			if (!machine.Initialized)
			{
				return null;
			}

			State<TStateId, TEventId> currentState = machine.CurrentState;

			if (currentState == null)
			{
				return null;
			}

			return currentState.Id;
		}

		public static bool MachineIsInState<TStateId, TEventId>(StateMachine<TStateId, TEventId> machine, TStateId stateId)
			where TStateId : struct
		{
			TStateId? currentStateId;

			currentStateId = GetCurrentStateIdOrNull(machine);

			// False before Init; otherwise the struct ids are compared with Equals.
			return currentStateId.HasValue && stateId.Equals(currentStateId.Value);
		}

		public static bool MachineIsNotInitializedOrIsInState<TStateId, TEventId>(StateMachine<TStateId, TEventId> machine, TStateId stateId)
			where TStateId : struct
		{
			TStateId? currentStateId;

			currentStateId = GetCurrentStateIdOrNull(machine);

			// True before Init as well as on a match, e.g. any stateId gives true on a machine
			// that was never initialized.
			return !currentStateId.HasValue || stateId.Equals(currentStateId.Value);
		}
		#endregion
	}
}
