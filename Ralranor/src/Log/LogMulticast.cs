/*
 * Passes each message, flush and close on to every added logger, with its own minimum level set to
 * Debug so that its own filter keeps every defined level.
 */
using System;
using System.Collections.Generic;

namespace Ralranor.Log
{
	/// <summary>
	/// Gibt jede Meldung an alle hinzugefügten Logger weiter.
	/// </summary>
	public class LogMulticast : LoggerSkeleton
	{
		private readonly List<ILogger> m_Loggers = new List<ILogger>();

		public LogMulticast()
			: base(LogLevel.Debug)
		{
		}

		public void Add(ILogger logger)
		{
			lock (m_Loggers)
			{
				m_Loggers.Add(logger);
			}
		}

		/// <summary>
		/// Forwards the forced flag through Add, so each target repeats its own level check and
		/// timing; the time, gap and thread values are not passed on.
		/// </summary>
		protected override void OnWrite(LogLevel level, bool forced, string message, string source,
			DateTime time, TimeSpan diffLastWrite, string callingThreadId)
		{
			foreach (ILogger logger in Snapshot())
			{
				logger.Add(level, message, source, forced);
			}
		}

		protected override void OnFlush()
		{
			foreach (ILogger logger in Snapshot())
			{
				logger.Flush();
			}
		}

		protected override void OnClose()
		{
			foreach (ILogger logger in Snapshot())
			{
				logger.Close();
			}
		}

		/// <summary>
		/// Copies the list under the lock, so the loggers run outside it and an Add during a loop
		/// cannot break the enumeration.
		/// </summary>
		private ILogger[] Snapshot()
		{
			lock (m_Loggers)
			{
				return m_Loggers.ToArray();
			}
		}
	}
}
