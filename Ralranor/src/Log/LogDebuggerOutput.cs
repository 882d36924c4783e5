/*
 * Logger built on LoggerSkeleton whose constructors set the minimum level, Debug if none is given;
 * its write override receives every message field.
 */
using System;
using System.Diagnostics;

namespace Ralranor.Log
{
	public class LogDebuggerOutput : LoggerSkeleton
	{
		public LogDebuggerOutput()
			: base(LogLevel.Debug)
		{}

		public LogDebuggerOutput(LogLevel minimumLevel)
			: base(minimumLevel)
		{}

		protected override void OnWrite(
			LogLevel level, 
			bool forced, 
			string message, 
			string source, 
			DateTime time,
			TimeSpan diffLastWrite, 
			string callingThreadId)
		{
		}
	}
}
