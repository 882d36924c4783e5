/*
 * LogFile variant that keeps the base class's constructors, file name handling and deletion when
 * not appending, and changes only how each message is written.
 */
using System;
using Ralranor.Io;
using System.IO;
using System.Text;

namespace Ralranor.Log
{
	public class LogFileUnsafe : LogFile
	{
		public LogFileUnsafe(string fileName) 
			: base(fileName)
		{
		}

		public LogFileUnsafe(string fileName, bool append) : base(fileName, append)
		{
		}

		public LogFileUnsafe(string fileName, LogLevel minimumLevel) : base(fileName, minimumLevel)
		{
		}

		public LogFileUnsafe(string fileName, bool append, LogLevel minimumLevel) : base(fileName, append, minimumLevel)
		{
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
			// Opens a plain System.IO.FileStream in Append mode instead of FileStreamEx, closing
			// it after each line, with code page 1252 text.
			using (StreamWriter sw = new StreamWriter(new FileStream(Filename, FileMode.Append), Encoding.GetEncoding(1252)))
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
