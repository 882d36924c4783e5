using System;
using System.Collections;

namespace Ralranor.Log
{
	/// <summary>
	/// Eine gespeicherte Logmeldung.
	/// </summary>
	public interface ILogMessage
	{
		DateTime Time { get; }
		LogLevel Level { get; }
		bool Force { get; }
		string Source { get; }
		string Text { get; }
		TimeSpan DifferenceToLastMessage { get; }
		string CallingThread { get; }
	}

	/// <summary>
	/// Eine aufzählbare Liste gespeicherter Logmeldungen.
	/// </summary>
	public interface ILogMessageCollection : IEnumerable
	{
		ILogMessage this[int index] { get; }
		int Count { get; }
	}

	/// <summary>
	/// Verändert den Text einer Logmeldung, bevor er geschrieben wird.
	/// </summary>
	public interface ILogMessageFilter
	{
		string Filter(string message);
	}
}
