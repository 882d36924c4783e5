/*
 * Thrown by StateMachine.SendEvent when the current state has no usable transition for the event,
 * or a guard refused it.
 */
namespace Ralranor.Fsm
{
	public class StateMachineException : System.ApplicationException
	{
		#region Constructor

		public StateMachineException(string message)
			: base(message)
		{
		}

		public StateMachineException(string message, System.Exception innerException)
			: base(message, innerException)
		{
		}
		#endregion
	}
}
