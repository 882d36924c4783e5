/*
 * Keeps logged entries in memory as LogMessage values, capped at a maximum count. Each write
 * appends one entry and then drops entries from the front of the list, the oldest first, until the
 * cap holds again. LogMessages exposes the live collection, not a copy.
 */
using System;

namespace Ralranor.Log
{
    public class LogMessageStore : LoggerSkeleton
    {
        private LogMessageCollection m_LogMessages = new LogMessageCollection();
        private int m_MaximumMessageCount;

        public LogMessageStore() :
            this(int.MaxValue, LogLevel.Debug)
        {
            ;
        }

        public LogMessageStore(LogLevel minimumLevel) :
            this(int.MaxValue, minimumLevel)
        {
            ;
        }

        public LogMessageStore(int maximumMessageCount) :
            this(maximumMessageCount, LogLevel.Debug)
        {
        }

        public LogMessageStore(int maximumMessageCount, LogLevel minimumLevel) :
            base(minimumLevel)
        {
            // Zero or negative limits throw. The constructors without a count pass int.MaxValue,
            // which in practice means no cap.
            if (maximumMessageCount <= 0)
            {
                throw new ArgumentOutOfRangeException("Ungültige maximale Anzahl Log-Meldungen");
            }
            m_MaximumMessageCount = maximumMessageCount;
        }

        public ILogMessageCollection LogMessages
        {
            get
            {
                return m_LogMessages;
            }
        }

        protected override void OnWrite(LogLevel level, bool forced, string message, string source, DateTime time, TimeSpan diffLastWrite, string callingThreadId)
        {
            // Any exception is swallowed, so that entry is simply not stored. This includes one
            // from the LogMessage constructor's checks on a null source or text or an empty thread
            // text.
            try
            {
                m_LogMessages.Add(new LogMessage(time,
                                                 level,
                                                 forced,
                                                 source,
                                                 message,
                                                 diffLastWrite,
                                                 callingThreadId));
                // Example: with a cap of 3 and a fourth entry just added, Count minus the cap is
                // 1, so RemoveRange(0, 1) drops the oldest entry.
                if (m_LogMessages.Count > m_MaximumMessageCount)
                {
                    // Überzählige Logmeldungen aus dem Speicher entfernen
                    m_LogMessages.RemoveRange(0, m_LogMessages.Count - m_MaximumMessageCount);
                }
            }
            catch
            {
                ;
            }
        }
    }
}
