/*
 * Operational message recording that a vehicle number was received, at low severity from the
 * application component, carrying that number as its only specific datum.
 */
namespace Ralranor.Operating.Messages
{
	public class VehicleNumberReceivedMessage : AbstractOperationalMessage
	{
		private string m_VehicleNumber;
		
		public VehicleNumberReceivedMessage(string vehicleNumber) : base(OperationalMessageType.VehicleNumberReceived, OperationalMessageSeverity.Low, OperationalMessageComponent.Application)
		{
			m_VehicleNumber = vehicleNumber;
		}

		#region AbstractOperationalMessage Members

		public override object[] GetSpecificData()
		{
			return new object[] { m_VehicleNumber };
		}

		#endregion
	}
}
