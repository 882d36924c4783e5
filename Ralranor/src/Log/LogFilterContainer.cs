/*
 * Wraps another logger. Each message runs through the filters in array order, with each filter's
 * output feeding the next, and the result goes to the inner logger. Closing this container closes
 * the inner logger.
 */
using System;
using Ralranor.Infrastructure;

namespace Ralranor.Log
{
	public class LogFilterContainer : LoggerSkeleton
	{
		private ILogger m_Logger;
		private ILogMessageFilter[] m_Filter;

		public LogFilterContainer(ILogger logger, ILogMessageFilter[] filter)
			: base(LogLevel.Debug)
		{
			Ensure.ArgumentNotNull(logger, "logger");
			Ensure.ArgumentNotNull(filter, "filter");
			Ensure.ListContainsNotNull(filter, "filter");
			
			m_Logger = logger;
			m_Filter = filter;
		}

		protected override void OnWrite(LogLevel level, bool forced, string message, string source, System.DateTime time, System.TimeSpan diffLastWrite, string callingThreadId)
		{
			// Time, gap and thread id are not passed on; only the level, forced flag, filtered
			// text and source reach the inner logger.
			m_Logger.AddFormat(
				level, 
				forced, 
				FilterMessage(message),
				source,
				new object[0]);
		}

		protected override void OnClose()
		{
			m_Logger.Close();
		}

		private string FilterMessage(string message)
		{
			if (m_Filter != null
				&& m_Filter.Length > 0)
			{
				string s = message;
				foreach (ILogMessageFilter filter in m_Filter)
				{
					s = filter.Filter(s);
				}
				return s;
			}
			return message;
		}

	}
}
