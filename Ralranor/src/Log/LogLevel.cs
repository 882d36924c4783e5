namespace Ralranor.Log
{
	/// <summary>
	/// Stufe einer Logmeldung. Debug ist die niedrigste, Error die höchste Stufe (LogMessage
	/// prüft diesen Bereich).
	/// </summary>
	public enum LogLevel
	{
		Debug = 0,
		Info = 1,
		Warning = 2,
		Error = 3,
	}
}
