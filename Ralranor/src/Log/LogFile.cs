/*
 * Appends each log message as one line to a file, opening and closing the file for every write so
 * no handle stays open between messages. When append is false, any existing file is deleted on
 * construction and again whenever SetFilename switches to a new name.
 */
using System;
using Ralranor.Io;
using System.IO;
using System.Text;

namespace Ralranor.Log
{
	public class LogFile : LoggerSkeleton
	{
		private string m_Filename;
		private bool m_Append;

		/// <summary>
		/// The single-argument form appends and uses the Debug minimum level.
		/// </summary>
		public LogFile(string filename)
			: this(filename, true)
		{
		}

		public LogFile(string filename, bool append)
			: base(LogLevel.Debug)
		{
			m_Filename = filename;
			m_Append = append;

			if (!m_Append)
			{
				if (FileEx.Exists(filename))
				{
					FileEx.Delete(filename);
				}
			}
		}

		public LogFile(string filename, LogLevel minimumLevel)
			: this(filename, true, minimumLevel)
		{}

		public LogFile(string filename, bool append, LogLevel minimumLevel)
			: base(minimumLevel)
		{
			m_Filename = filename;
			m_Append = append;

			if (!m_Append)
			{
				if (FileEx.Exists(filename))
				{
					FileEx.Delete(filename);
				}
			}
		}

		public string Filename
		{
			get { return m_Filename; }
		}

		internal void SetFilename(string filename)
		{
			m_Filename = filename;

			if (!m_Append)
			{
				if (FileEx.Exists(filename))
				{
					FileEx.Delete(filename);
				}
			}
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
			// Text is encoded with code page 1252, and the using block closes the stream after the
			// single line.
			using (StreamWriter sw = new StreamWriter(new FileStreamEx(Filename, FileMode.Append), Encoding.GetEncoding(1252)))
			{
				sw.WriteLine(
					LogUtilities.FormatMessage(
					level, 
					message, 
					source, 
					time, 
					diffLastWrite, 
					callingThreadId));
			}
		}
	}
}
