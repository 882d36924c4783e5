namespace Ralranor.Operating.Messages
{
	/// <summary>
	/// Component that raised an operational message. Only the value the code uses is known.
	/// </summary>
	public enum OperationalMessageComponent
	{
		Application
	}
}
