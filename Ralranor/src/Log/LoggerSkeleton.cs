/*
 * Routes every public Add overload into one private Write, which filters by level and then, under
 * a single lock, stamps the time, the gap since the last message and the caller's thread before
 * calling the abstract OnWrite. Flush and Close take the same lock, so a subclass's OnWrite,
 * OnFlush and OnClose never overlap.
 */
using System;

namespace Ralranor.Log
{
	/// <summary>
	/// Gemeinsame Basis der Logger: filtert nach der Mindeststufe (erzwungene Meldungen und
	/// PassThrough-Logger erhalten alles), formatiert Text und Ausnahmen, misst die Zeit seit der
	/// letzten Meldung und ermittelt den aufrufenden Thread. Die Ausgabe selbst übernimmt OnWrite.
	/// </summary>
	public abstract class LoggerSkeleton : ILogger
	{
		/// <summary>Zeitabstand, wenn es keine vorherige Meldung gibt.</summary>
		public static readonly TimeSpan UnknownDiffToLastLogMessage = TimeSpan.MinValue;

		/// <summary>Zeitabstand, wenn MaximalDiffToLastLogMessage überschritten ist.</summary>
		public static readonly TimeSpan MaximalDiffToLastLogMessageExceed = TimeSpan.MaxValue;

		/// <summary>Größter Abstand, der noch angezeigt wird (fünf Stellen Millisekunden).</summary>
		public static readonly TimeSpan MaximalDiffToLastLogMessage = TimeSpan.FromMilliseconds(99999);

		private readonly object m_Lock = new object();
		private LogLevel m_MinimumLevel;
		private DateTime m_LastWrite = DateTime.MinValue;

		protected LoggerSkeleton()
			: this(LogLevel.Debug)
		{
		}

		protected LoggerSkeleton(LogLevel minimumLevel)
		{
			m_MinimumLevel = minimumLevel;
		}

		public LogLevel MinimumLevel
		{
			get { return m_MinimumLevel; }
			set
			{
				// Only a real change calls OnMinimumLogLeveChanged; setting the current level
				// again does nothing.
				if (m_MinimumLevel != value)
				{
					m_MinimumLevel = value;
					OnMinimumLogLeveChanged();
				}
			}
		}

		/// <summary>
		/// True, wenn auch Meldungen unter der Mindeststufe an OnWrite gehen.
		/// </summary>
		protected virtual bool PassThrough
		{
			get { return false; }
		}

		public void Add(LogLevel level, string message, string source)
		{
			Write(level, false, message, source);
		}

		public void Add(LogLevel level, string message, string source, bool force)
		{
			Write(level, force, message, source);
		}

		public void AddFormat(LogLevel level, string message, string source, params object[] parameters)
		{
			Write(level, false, Format(message, parameters), source);
		}

		public void AddFormat(LogLevel level, bool force, string message, string source, params object[] parameters)
		{
			Write(level, force, Format(message, parameters), source);
		}

		public void AddException(LogLevel level, Exception exception)
		{
			Write(level, false, Convert.ToString(exception), SourceOf(exception));
		}

		public void AddException(LogLevel level, bool force, Exception exception)
		{
			Write(level, force, Convert.ToString(exception), SourceOf(exception));
		}

		public void AddException(LogLevel level, string message, Exception exception)
		{
			// Concatenation uses the exception's ToString; a null exception leaves just the
			// message followed by ": ".
			Write(level, false, message + ": " + exception, SourceOf(exception));
		}

		public void AddException(LogLevel level, string message, Exception exception, params object[] parameters)
		{
			Write(level, false, Format(message, parameters) + ": " + exception, SourceOf(exception));
		}

		public void Flush()
		{
			lock (m_Lock)
			{
				OnFlush();
			}
		}

		public void Close()
		{
			lock (m_Lock)
			{
				// Close always flushes before it closes, within one lock.
				OnFlush();
				OnClose();
			}
		}

		protected abstract void OnWrite(LogLevel level, bool forced, string message, string source,
			DateTime time, TimeSpan diffLastWrite, string callingThreadId);

		protected virtual void OnFlush()
		{
		}

		protected virtual void OnClose()
		{
		}

		protected virtual void OnMinimumLogLeveChanged()
		{
		}

		private void Write(LogLevel level, bool forced, string message, string source)
		{
			// The filter runs before the lock, so a dropped message takes no lock and does not
			// reset the gap timer. Example: with minimum Warning, an unforced Info is dropped,
			// while a forced Info goes through.
			if (!forced && level < m_MinimumLevel && !PassThrough)
			{
				return;
			}
			string callingThreadId = LogUtilities.GetCurrentThreadId();
			lock (m_Lock)
			{
				DateTime now = DateTime.Now;
				TimeSpan diff;

				// No earlier write, or a clock that went backwards, gives
				// UnknownDiffToLastLogMessage. Otherwise the gap is capped: 2.5 s passes
				// unchanged, while 120 s exceeds 99 999 ms and becomes
				// MaximalDiffToLastLogMessageExceed.
				if (m_LastWrite == DateTime.MinValue || now < m_LastWrite)
				{
					diff = UnknownDiffToLastLogMessage;
				}
				else
				{
					diff = now - m_LastWrite;
					if (diff > MaximalDiffToLastLogMessage)
					{
						diff = MaximalDiffToLastLogMessageExceed;
					}
				}
				// Set before OnWrite, so the next gap is measured from this message even if
				// OnWrite throws.
				m_LastWrite = now;
				// Null message or source becomes an empty string, so OnWrite never receives null
				// for either.
				OnWrite(level, forced, message ?? string.Empty, source ?? string.Empty, now, diff, callingThreadId);
			}
		}

		private static string Format(string message, object[] parameters)
		{
			// Without parameters the text stays unformatted, so braces in it are kept; with
			// parameters string.Format applies and throws a FormatException on mismatched
			// placeholders.
			if (parameters == null || parameters.Length == 0)
			{
				return message;
			}
			return string.Format(message, parameters);
		}

		private static string SourceOf(Exception exception)
		{
			// Uses the name of the method that threw, or "Exception" when the exception or its
			// TargetSite is null.
			return exception != null && exception.TargetSite != null ? exception.TargetSite.Name : "Exception";
		}
	}
}
