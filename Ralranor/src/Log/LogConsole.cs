/*
 * Writes each message the base logger passes on as one formatted line to standard output; the
 * parameterless constructor sets the minimum level to Debug.
 */
using System;
using System.Diagnostics;

namespace Ralranor.Log
{
	public class LogConsole : LoggerSkeleton
	{
		[DebuggerStepThrough]
		public LogConsole()
			: base(LogLevel.Debug)
		{
		}

		[DebuggerStepThrough]
		public LogConsole(LogLevel minimumLevel)
			: base(minimumLevel)
		{
		}
		protected override void OnWrite(LogLevel level, bool forced, string message, string source, DateTime time, TimeSpan diffLastWrite, string callingThreadId)
		{
			Console.WriteLine(LogUtilities.FormatMessage(level,
				message, source, time, diffLastWrite, callingThreadId));
		}
	}
}
