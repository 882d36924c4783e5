namespace Ralranor.Operating.Messages
{
	/// <summary>
	/// Severity of an operational message. Only the values the code uses are known.
	/// </summary>
	public enum OperationalMessageSeverity
	{
		Low,
		High
	}
}
