/*
 * Sends formatted log messages to the Windows event log under a named source, mapping each log
 * level to an event entry type through a static table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralranor.Infrastructure;

namespace Ralranor.Log
{
	public class LogEventLog : LoggerSkeleton
	{
		/// <summary>
		/// Only Debug, Info, Warning and Error are mapped; any other level makes the lookup in
		/// OnWrite throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<LogLevel, EventLogEntryType> LevelMapping;
		private readonly EventLog _EventLog;

		static LogEventLog()
		{
			LevelMapping = new Dictionary<LogLevel, EventLogEntryType>();

			LevelMapping.Add(LogLevel.Debug, EventLogEntryType.SuccessAudit);
			LevelMapping.Add(LogLevel.Info, EventLogEntryType.Information);
			LevelMapping.Add(LogLevel.Warning, EventLogEntryType.Warning);
			LevelMapping.Add(LogLevel.Error, EventLogEntryType.Error);
		}


		public LogEventLog(string sourceName)
		{
			Ensure.ArgumentNotNullOrEmptyString(sourceName, "sourceName");
			// Registers the source in the Application log on first use.
			if (!EventLog.SourceExists(sourceName))
			{
				EventLog.CreateEventSource(sourceName, "Application");
			}
			_EventLog = new EventLog();
			_EventLog.Source = sourceName;
		}

		protected override void OnWrite(LogLevel level, bool forced, string message, string source, DateTime time, TimeSpan diffLastWrite, string callingThreadId)
		{
			// Entries below MinimumLevel are dropped here even when forced is true.
			if (level < MinimumLevel)
			{
				return;
			}
			_EventLog.WriteEntry(
				LogUtilities.FormatMessage(
				level, 
				message, 
				source, 
				time, 
				diffLastWrite, 
				callingThreadId),
				LevelMapping[level]);
		}

		protected override void OnClose()
		{
			_EventLog.Close();
		}

	}
}
