/*
 * Collects formatted log lines in memory and writes them to a file only on flush or close. Each
 * flush appends the buffered bytes and empties the buffer. When not appending, the old file is
 * deleted once, at the first flush.
 */
using System;
using System.Text;
using System.IO;
using Ralranor;
using Ralranor.Io;
using Ralranor.Infrastructure;

namespace Ralranor.Log
{
	public class LazyFileLogger : LoggerSkeleton
	{
		private readonly string m_Filename;
		private readonly bool m_Append;
		private readonly MemoryStream m_Buffer;
		private readonly StreamWriter m_Writer;
		private bool m_FirstFlush = true;

		public LazyFileLogger(string filename, bool append, LogLevel minimumLevel)
			: base(minimumLevel)
		{
			Ensure.ArgumentNotNull(filename, "filename");
			m_Filename = filename;
			m_Append = append;
			
			m_Buffer = new MemoryStream();
			m_Writer = new StreamWriter(m_Buffer, Encoding.GetEncoding(1252));
		}

		private void FlushInternal()
		{
			// Flush the writer first, or characters it still holds miss this batch.
			m_Writer.Flush();
			if (m_FirstFlush && !m_Append)
			{
				if (FileEx.Exists(m_Filename))
				{
					FileEx.Delete(m_Filename);
				}
				m_FirstFlush = false;
			}
			using (Stream s = FileEx.Open(m_Filename, FileMode.Append, FileAccess.Write))
			{
				m_Buffer.WriteTo(s);
			}
			// Resetting length and position keeps the next flush from rewriting lines already in
			// the file.
			m_Buffer.SetLength(0);
			m_Buffer.Position = 0;
		}

		protected override void OnWrite(
			LogLevel level,
			bool forced,
			string message,
			string source,
			DateTime time,
			TimeSpan diffLastWrite,
			string callingThreadId)
		{
			m_Writer.WriteLine(
				LogUtilities.FormatMessage(level, message, source, time, diffLastWrite, callingThreadId));
		}

		protected override void OnFlush()
		{
			FlushInternal();
		}

		protected override void OnClose()
		{
			FlushInternal();
			m_Writer.Close();
		}
	}
}
