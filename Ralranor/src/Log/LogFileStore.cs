/*
 * Writes log messages to a file while keeping recent messages below the minimum level in a bounded
 * in-memory list. When a message at or above the minimum arrives, the kept messages are written
 * first between backtracking marker lines, and then the list is cleared. Forced messages below the
 * minimum are written without that block and are still kept. Safed mode picks FileEx and
 * FileStreamEx over the plain System.IO calls for deletion and writing.
 */
using System;
using Ralranor.Io;
using System.IO;
using System.Text;

namespace Ralranor.Log
{
	public class LogFileStore : LoggerSkeleton
	{
		private string m_Filename;
		private bool m_Append;
		/// <summary>
		/// Maximum number of kept messages; zero or less leaves the list unbounded.
		/// </summary>
		private int m_BufferSize;
		private LogMessageCollection m_LogMessages;
		private bool m_UseSafedMode;

		public LogFileStore(string filename)
			: this(filename, true)
		{
		}

		public LogFileStore(string filename, bool append)
			: this(filename, append, true)
		{
		}

		/// <summary>
		/// Defaults are a buffer of 10 and, from the shorter overloads, append and safed mode on
		/// and minimum level Debug.
		/// </summary>
		public LogFileStore(string filename, bool append, bool useSafedMode)
			: base(LogLevel.Debug)
		{
			m_Filename = filename;
			m_Append = append;
			m_UseSafedMode = useSafedMode;
			m_BufferSize = 10;

			if (m_UseSafedMode)
			{
				if (!m_Append)
				{
					if (FileEx.Exists(filename))
					{
						FileEx.Delete(filename);
					}
				}
			}
			else
			{
				if (!m_Append)
				{
					if (File.Exists(filename))
					{
						File.Delete(filename);
					}
				}
			}
		}

		public LogFileStore(string filename, LogLevel minimumLevel)
			: this(filename, true, minimumLevel, 10, true)
		{}

		public LogFileStore(string filename, bool append, LogLevel minimumLevel)
			: this(filename, append, minimumLevel, 10, true)
		{}
		public LogFileStore(string filename, bool append, LogLevel minimumLevel, int bufferSize)
			: this(filename, append, minimumLevel, bufferSize, true)
		{}
		public LogFileStore(string filename, bool append, LogLevel minimumLevel, int bufferSize, bool useSafedMode)
			: base(minimumLevel)
		{
			m_Filename = filename;
			m_Append = append;
			m_UseSafedMode = useSafedMode;
			m_BufferSize = bufferSize;

			if (m_UseSafedMode)
			{
				if (!m_Append)
				{
					if (FileEx.Exists(filename))
					{
						FileEx.Delete(filename);
					}
				}
			}
			else
			{
				if (!m_Append)
				{
					if (File.Exists(filename))
					{
						File.Delete(filename);
					}
				}
			}
		}

		public string Filename
		{
			get { return m_Filename; }
		}

		public int BufferSize
		{
			get { return m_BufferSize; }
		}

		internal void SetFilename(string filename)
		{
			m_Filename = filename;

			if (m_UseSafedMode)
			{
				if (!m_Append)
				{
					if (FileEx.Exists(filename))
					{
						FileEx.Delete(filename);
					}
				}
			}
			else
			{
				if (!m_Append)
				{
					if (File.Exists(filename))
					{
						File.Delete(filename);
					}
				}
			}
		}

		private LogMessageCollection LogMessages
		{
			get
			{
				if (m_LogMessages == null)
				{
					m_LogMessages = new LogMessageCollection();
				}
				return m_LogMessages;
			}
		}
		
		/// <summary>
		/// OnWrite makes its own level checks and keeps messages under MinimumLevel, so it needs to
		/// receive them.
		/// </summary>
		protected override bool PassThrough
		{
			get { return true; }
		}

		/// <summary>
		/// Sum of the diffLastWrite values since the last line written to the file, or one of the
		/// two sentinel spans.
		/// </summary>
		private TimeSpan m_CumulativeDiffLastWrite = TimeSpan.Zero;
		
		protected override void OnWrite(
			LogLevel level,
			bool forced,
			string message, 
			string source,
			DateTime time,
			TimeSpan diffLastWrite,
			string callingThreadId)
		{
			AddTimeSpanToCumulativeDiffLastWrite(diffLastWrite);

			// Forced messages and those at or above the minimum go to the file; the rest are only
			// kept.
			if (forced || MinimumLevel <= level)
			{
				Stream fileStream;

				if (!m_UseSafedMode)
				{
					fileStream = new FileStream(Filename, FileMode.Append);
				}
				else
				{
					fileStream = new FileStreamEx(Filename, FileMode.Append);
				}

				using (StreamWriter sw = new StreamWriter(fileStream, Encoding.GetEncoding(1252)))
				{
					// A forced message below the minimum skips the backtracking block, leaving the
					// kept messages for a later real event.
					if (MinimumLevel <= level && LogMessages.Count > 0)
					{
						sw.WriteLine("---Backtracking-Start---------------------------------------------------");
						for (int i=0; i<LogMessages.Count; ++i)
						{
							ILogMessage oldMessage = LogMessages[i];
							// The first kept message's predecessor was not kept, so its gap is
							// written as unknown.
							sw.WriteLine(
								LogUtilities.FormatMessage(
								oldMessage.Level, 
								oldMessage.Text, 
								oldMessage.Source,
								oldMessage.Time,
								i == 0 ? UnknownDiffToLastLogMessage : oldMessage.DifferenceToLastMessage, 
								oldMessage.CallingThread));
						}
						sw.WriteLine("---Backtracking-End-----------------------------------------------------");
						LogMessages.Clear();

						sw.WriteLine(
							LogUtilities.FormatMessage(
							level, 
							message, 
							source, 
							time, 
							diffLastWrite, 
							callingThreadId));

						m_CumulativeDiffLastWrite = TimeSpan.Zero;
					}
					else
					{
						// Kept messages are not written here, so the gap to the previous written
						// line is the cumulative sum. For example, kept gaps of 2s and 3s followed
						// by a forced message 1s later give 6s.
						sw.WriteLine(
							LogUtilities.FormatMessage(
							level, 
							message, 
							source, 
							time, 
							LogMessages.Count == 0 ? diffLastWrite 
							: m_CumulativeDiffLastWrite, 
							callingThreadId));

						m_CumulativeDiffLastWrite = TimeSpan.Zero;
					}
				}

				// Only the forced-below-minimum case reaches here; the message is kept so a later
				// backtrack still shows it.
				if (MinimumLevel > level)
				{
					LogMessages.Add(
						new LogMessage(
							DateTime.Now, 
							level, 
							forced, 
							source, 
							message, 
							diffLastWrite,
							callingThreadId));
				}
			}
			else
			{
				LogMessages.Add(
					new LogMessage(
						DateTime.Now, 
						level, 
						forced, 
						source, 
						message, 
						diffLastWrite,
						callingThreadId));
			}

			// Each call adds at most one message, so removing the oldest once keeps the count at
			// BufferSize. With 10, the eleventh kept message drops the first.
			if (LogMessages.Count > BufferSize && BufferSize > 0)
			{
				LogMessages.RemoveAt(0);
			}
		}

		/// <summary>
		/// Sentinel spans stick until the next file write resets the sum, and a sum past
		/// MaximalDiffToLastLogMessage becomes the exceeded sentinel.
		/// </summary>
		private void AddTimeSpanToCumulativeDiffLastWrite(TimeSpan diffLastWrite)
		{
			if (diffLastWrite == MaximalDiffToLastLogMessageExceed)
			{
				m_CumulativeDiffLastWrite = MaximalDiffToLastLogMessageExceed;
			}
			if (diffLastWrite == UnknownDiffToLastLogMessage)
			{
				m_CumulativeDiffLastWrite = UnknownDiffToLastLogMessage;
			}
			if (m_CumulativeDiffLastWrite != MaximalDiffToLastLogMessageExceed
				&& m_CumulativeDiffLastWrite != UnknownDiffToLastLogMessage
				&& diffLastWrite != MaximalDiffToLastLogMessageExceed
				&& diffLastWrite != UnknownDiffToLastLogMessage)
			{
				m_CumulativeDiffLastWrite += diffLastWrite;
			}
			if (m_CumulativeDiffLastWrite > MaximalDiffToLastLogMessage)
			{
				m_CumulativeDiffLastWrite = MaximalDiffToLastLogMessageExceed;
			}
		}
	}
}
