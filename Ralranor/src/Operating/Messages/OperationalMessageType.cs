namespace Ralranor.Operating.Messages
{
	/// <summary>
	/// Kind of an operational message; the persistor writes its number. Only the values the code
	/// uses are known.
	/// </summary>
	public enum OperationalMessageType
	{
		VehicleNumberReceived,
		VoltageFailure,
		WatchdogFailure
	}
}
