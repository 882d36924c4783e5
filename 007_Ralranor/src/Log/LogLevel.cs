namespace Ralranor.Log
{
	/// <summary>
	/// Stufe einer Logmeldung. Debug ist die niedrigste, Error die höchste Stufe (LogMessage
	/// prüft diesen Bereich). Die weiteren Namen sind Schreibweisen älterer Aufrufer.
	/// </summary>
	public enum LogLevel
	{
		Debug = 0,
		Info = 1,
		Warning = 2,
		Error = 3,

		All = Debug,
		Information = Info,
		Warn = Warning,
		Exception = Error,
		DEBUG = Debug,
		INFO = Info,
		WARNING = Warning,
		ERROR = Error,
		EXCEPTION = Error,
	}
}
