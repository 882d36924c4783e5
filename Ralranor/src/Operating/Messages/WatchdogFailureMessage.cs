/*
 * High-severity application message reporting a watchdog failure, with no data beyond the common
 * fields.
 */
namespace Ralranor.Operating.Messages
{
	public class WatchdogFailureMessage : AbstractOperationalMessage
	{
		public WatchdogFailureMessage() : base(OperationalMessageType.WatchdogFailure, OperationalMessageSeverity.High, OperationalMessageComponent.Application)
		{
		}

		#region AbstractOperationalMessage Members

		public override object[] GetSpecificData()
		{
			return null;
		}

		#endregion
	}
}
