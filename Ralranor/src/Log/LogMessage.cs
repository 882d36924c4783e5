/*
 * Holds one log entry as a mutable value type: its time, level, force flag, source, text, the gap
 * to the previous entry and the calling thread's text. The constructor checks every argument. The
 * property setters and the explicit conversion from a formatted line assign the fields without any
 * check. The conversion parses a line in the layout that LogUtilities.FormatMessage produces, and
 * throws InvalidCastException when TryDecodeMessage cannot read it.
 */
using System;

namespace Ralranor.Log
{

    public struct LogMessage : ILogMessage
    {
        public LogMessage(DateTime time, LogLevel level, bool force, string source, string text,
                          TimeSpan differenceToLastMessage, string callingThreadId)
        {
            // A null source or text is rejected, but empty strings pass. The thread text, by
            // contrast, must also be non-empty.
            if (source == null)
            {
                throw new ArgumentNullException("source", "Ungültige Quelle");
            }
            if (text == null)
            {
                throw new ArgumentNullException("text", "Ungültiger Text");
            }
            // The level is checked by its numeric value, so any enum value below Debug or above
            // Error is rejected, including an integer cast to LogLevel.
            if ((int) level < (int) LogLevel.Debug || (int) level > (int) LogLevel.Error)
            {
                throw new ArgumentOutOfRangeException("Ungültiges Log-Level");
            }
            // A negative gap is accepted only when it equals
            // LoggerSkeleton.UnknownDiffToLastLogMessage, the marker for an unknown gap.
            if (differenceToLastMessage < TimeSpan.Zero && 
                differenceToLastMessage != LoggerSkeleton.UnknownDiffToLastLogMessage)
            {
                throw new ArgumentException("differenceToLastMessage", "Ungültige Zeitdifferenz");
            }
            if (callingThreadId == null || callingThreadId == string.Empty)
            {
                throw new ArgumentNullException("callingThreadId", "Ungültiger Aufruferthread");
            }
            m_Time = time;
            m_Level = level;
            m_Force = force;
            m_Source = source;
            m_Text = text;
            m_DifferenceToLastMessage = differenceToLastMessage;
            m_CallingThreadId = callingThreadId;
        }

        #region ILogMessage Member

        /// <summary>
        /// The setters store values as given and none of the constructor's checks apply, so a null
        /// Source or Text can be set through them.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return m_Time;
            }
            set
            {
                m_Time = value;
            }
        }

        public LogLevel Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public bool Force
        {
            get
            {
                return m_Force;
            }
            set
            {
                m_Force = value;
            }
        }

        public string Source
        {
            get
            {
                return m_Source;
            }
            set
            {
                m_Source = value;
            }
        }

        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }
        }

        public TimeSpan DifferenceToLastMessage
        {
            get
            {
                return m_DifferenceToLastMessage;
            }
            set
            {
                m_DifferenceToLastMessage = value;
            }
        }

        public string CallingThread
        {
            get
            {
                return m_CallingThreadId;
            }
            set
            {
                m_CallingThreadId = value;
            }
        }

        /// <summary>
        /// Builds the entry through the parameterless struct constructor and the setters, so the
        /// constructor's validation is skipped. Force is not part of the formatted line and stays
        /// false. The thread text is taken exactly as it stood between the gap field and the
        /// closing bracket, padding included.
        /// </summary>
        public static explicit operator LogMessage(string formatedMessage)
        {
            LogMessage l = new LogMessage();
            LogLevel level;
            string message;
            string source;
            DateTime time;
            TimeSpan diffLastWrite;
            string callingThreadId;
            if (!LogUtilities.TryDecodeMessage(formatedMessage, out level, out message, out source, out time, out diffLastWrite, out callingThreadId))
            {
                throw new InvalidCastException(string.Format("Die Nachricht <{0}> kann nicht in eine LogMessage Instanz konvertiert werden!", formatedMessage));
            }
            l.Level = level;
            l.Text = message;
            l.Source = source;
            l.Time = time;
            l.CallingThread = callingThreadId;
            l.DifferenceToLastMessage = diffLastWrite;
            return l;
        }

        #endregion

        /// <summary>
        /// Backing fields. A default LogMessage has null strings, a default time and a zero gap.
        /// </summary>
        private DateTime m_Time;
        private LogLevel m_Level;
        private bool m_Force;
        private string m_Source;
        private string m_Text;
        private TimeSpan m_DifferenceToLastMessage;
        private string m_CallingThreadId;
    }
}
