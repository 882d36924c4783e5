/*
 * Writes each entry as one formatted line to a stream supplied by the caller. The stream is
 * wrapped once in a StreamWriter using code page 1252. Every write is flushed immediately, so the
 * line has reached the stream before OnWrite returns.
 */
using System;
using System.Text;
using System.IO;

namespace Ralranor.Log
{

    /// <summary>
    /// Gibt Informationen an einen Stream weiter.
    /// </summary>
    public class LogStream : LoggerSkeleton
    {
        private StreamWriter m_StreamWriter;

        public LogStream(Stream stream) :
            this(stream, LogLevel.Debug)
        {
            ;
        }

        public LogStream(Stream stream, LogLevel minimumLevel) :
            base(minimumLevel)
        {
            // The writer encodes with code page 1252, so characters outside that code page cannot
            // be represented in the output.
            m_StreamWriter = new StreamWriter(stream, Encoding.GetEncoding(1252));
        }

        protected override void OnWrite(LogLevel level, bool forced, string message, string source, DateTime time, TimeSpan diffLastWrite, string callingThreadId)
        {
            m_StreamWriter.WriteLine(LogUtilities.FormatMessage(level,
                                                                message,
                                                                source,
                                                                time,
                                                                diffLastWrite,
                                                                callingThreadId));
            m_StreamWriter.Flush();
        }
    }
}
