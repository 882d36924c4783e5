using Ralranor.Log;

namespace ECoSCom.TCP
{
	/// <summary>
	/// Eine empfangene Nachricht der Zentrale (REPLY oder EVENT), wie sie protokolliert wird.
	/// </summary>
	public interface ITcpMessageObject
	{
		LogLevel GetLogLevel();

		string ToLogString();
	}
}
