/*
 * Static helpers that turn log entries into single text lines and back. FormatMessage builds a
 * line of the form [time, +gap, thread] LEVEL - source: message. It uses FormatLevel for the level
 * word, and GetCurrentThreadId when no thread text is given. TryDecodeMessage walks such a line
 * from left to right with a running position and recovers the same parts, relying on the fixed
 * 5-character gap field. CreateLogFileName supplies a timestamp-based file name.
 */
using System;
using System.Threading;

namespace Ralranor.Log
{

    /// <summary>
    /// StaticKlasse zum Hilfsfunktionalität bei der Arbeit mit dem
    /// Loggingsystem.
    /// </summary>
    public class LogUtilities
    {
        /// <summary>
        /// Width that thread texts are padded or cut to, so the thread column lines up across
        /// entries.
        /// </summary>
        private const int ThreadTextLength = 25;

        /// <summary>
        /// Verhindert die Instanziierung.
        /// </summary>
        private LogUtilities()
        {
            ;
        }

        /// <summary>
        /// Wandelt den Wert der LogLevel-Aufzählung in einen String um.
        /// </summary>
        /// <param name="level">Zu konvertierende Aufzählung.</param>
        /// <returns>Konvertierter String.</returns>
        public static string FormatLevel(LogLevel level)
        {
            // These four words are the ones TryDecodeMessage compares against. Any other value
            // gives <???>.
            switch (level)
            {
                case LogLevel.Debug:
                    return "DEBUG";
                case LogLevel.Info:
                    return "INFO";
                case LogLevel.Warning:
                    return "WARNING";
                case LogLevel.Error:
                    return "ERROR";
                default:
                    return "<???>";
            }
        }

        public static string GetCurrentThreadId()
        {
            string callingThreadId;

            // Uses the thread's name when one is set, otherwise its managed id as eight hex
            // digits. Example: id 42 gives 0x0000002a, which is then padded with 15 spaces to 25
            // characters.
            callingThreadId = Thread.CurrentThread.Name ??
                              string.Format("0x{0:x8}", Thread.CurrentThread.ManagedThreadId);
            callingThreadId = callingThreadId.PadRight(ThreadTextLength);
            // Longer names keep only their last 25 characters, so the start of the name is
            // dropped.
            if (callingThreadId.Length > ThreadTextLength)
            {
                callingThreadId = callingThreadId.Substring(callingThreadId.Length - ThreadTextLength, ThreadTextLength);
            }
            return callingThreadId;
        }

        /// <summary>
        /// Formatiert eine Logmeldung.
        /// </summary>
        /// <param name="level">Loglevel.</param>
        /// <param name="message">Protokollierte Mitteilung.</param>
        /// <param name="source">Datenquelle der Mitteilung.</param>
        /// <param name="time">Zeit und Datum der Protokollierung.</param>
        /// <param name="diffLastWrite">Differenz seit letzter Ausgabe.</param>
        /// <param name="callingThreadId">Der Threadname, in dem die Logmeldung gestartet wurde.</param>
        /// <returns>Logmeldung.</returns>
        public static string FormatMessage(LogLevel level, string message, string source, DateTime time, TimeSpan diffLastWrite, string callingThreadId)
        {
            string diffString;

            // Known gaps are printed as milliseconds, right-aligned in 5 characters, so 12 ms
            // gives '   12'. The exceed marker prints '  max', and unknown or negative gaps print
            // '    ?'.
            if (diffLastWrite != LoggerSkeleton.UnknownDiffToLastLogMessage &&
                diffLastWrite != LoggerSkeleton.MaximalDiffToLastLogMessageExceed &&
                diffLastWrite >= TimeSpan.Zero)
            {
                diffString = diffLastWrite.TotalMilliseconds.ToString().PadLeft(5);
            }
            else
            {
                diffString = diffLastWrite == LoggerSkeleton.MaximalDiffToLastLogMessageExceed ? 
                             "  max" : 
                             "    ?";
            }
            // A null or empty thread text is replaced by the thread that calls FormatMessage,
            // which may differ from the thread the entry came from.
            if (callingThreadId == null ||
                callingThreadId == string.Empty)
            {
                callingThreadId = GetCurrentThreadId();
            }
            string timeString;

            // The time keeps four fractional digits of the second, the layout that
            // TryDecodeMessage tries first.
            timeString = string.Format("{0}, +{1}", time.ToString("yyyy-MM-dd, HH:mm:ss.ffff"), diffString);
            return "[" + timeString + ", " + callingThreadId + "] " +
                   LogUtilities.FormatLevel(level) + " - " +
                   source + ": " + message;
        }

        /// <summary>
        /// Entschlüsselt eine vorformatierte Meldung in seine Einzelteile.
        /// </summary>
        /// <param name="formatedMessage">Vorformatierte Einzelmeldung</param>
        /// <param name="level">Loglevel der Meldung</param>
        /// <param name="message">Meldungstext selbst.</param>
        /// <param name="source">Meldungsquelle.</param>
        /// <param name="time">Zeitpunkt der Meldung</param>
        /// <param name="diffLastWrite">Differenzzeit zur vorherigen Meldung.</param>
        /// <param name="callingThreadId">Der Threadname, in dem die Logmeldung gestartet wurde.</param>
        /// <returns>True, falls Vorgang erfolgreich.</returns>
        public static bool TryDecodeMessage(string formatedMessage, out LogLevel level, out string message, out string source, out DateTime time, out TimeSpan diffLastWrite, out string callingThreadId)
        {
            int pos = 0;


            // Every out value gets a default first, so all outputs are defined even when false is
            // returned part way through.
            level = LogLevel.Debug;
            message = null;
            source = null;
            time = default(DateTime);
            diffLastWrite = default(TimeSpan);
            callingThreadId = null;
            // Any exception inside leads to the catch and a return of false. Examples are a null
            // or empty input, a missing separator that makes IndexOf return -1, and a failed
            // number parse.
            try
            {
                {
                    string s;
                    int tmplength;

                    if (formatedMessage[pos++] != '[')
                    {
                        // Leider muß eine LogMessage mit einer '[' starten,
                        // sonst lohnt dies alles nicht.
                        return false;
                    }
                    // tmplength becomes the index of the second comma minus one. Because pos
                    // starts at 1, this equals the length of the date-time text: 25 characters for
                    // the full format, since the first comma lies inside the date-time.
                    tmplength = formatedMessage.IndexOf(',');
                    tmplength = formatedMessage.IndexOf(',', tmplength + 1) - 1;
                    try
                    {
                        time = DateTime.ParseExact(formatedMessage.Substring(pos, tmplength), 
                                                   "yyyy-MM-dd, HH:mm:ss.ffff", 
                                                   null);
                    }
                    catch (FormatException)
                    {
                        // Falls back to the format without fractional seconds. If that also fails,
                        // the exception reaches the outer catch and the method returns false.
                        time = DateTime.ParseExact(formatedMessage.Substring(pos, tmplength), 
                                                   "yyyy-MM-dd, HH:mm:ss", 
                                                   null);
                    }
                    pos += tmplength; // ',' überspringen
                    pos += 2; // GapBetweenDateAndTimeDiff überspringen
                    // After the time, pos points at the gap field's '+'. A line without a gap
                    // field is recognised only when the thread text that follows starts with 0x,
                    // as GetCurrentThreadId writes for unnamed threads; in that case the gap stays
                    // TimeSpan.Zero.
                    if (!formatedMessage.Substring(pos).StartsWith("0x"))
                    {
                        // ++pos skips the '+'. Then exactly five characters are read, matching the
                        // width FormatMessage pads to.
                        if ((s = formatedMessage.Substring(++pos, 5)) == "  max")
                        {
                            diffLastWrite = LoggerSkeleton.MaximalDiffToLastLogMessageExceed;
                        }
                        else if (s == "    ?")
                        {
                            diffLastWrite = LoggerSkeleton.UnknownDiffToLastLogMessage;
                        }
                        else
                        {
                            diffLastWrite = TimeSpan.FromMilliseconds(double.Parse(s));
                        }

                        pos += 5; // Zeit lesen
                        pos += 2; // GapBetweenDiffAndThreadId überspringen
                    }
                }
                // callingThreadId
                {
                    int tmpLength;
                    // The thread text runs up to the next ']' and keeps its padding. pos then
                    // skips '] ' to reach the level word.
                    tmpLength = formatedMessage.IndexOf(']', pos) - pos;
                    callingThreadId = formatedMessage.Substring(pos, tmpLength);
                    pos += tmpLength;
                    pos += 2; // GapBetweenThreadIdAndLevel überspringen
                }
                // level
                {
                    int tmplength;
                    string temp;
                    tmplength = formatedMessage.IndexOf(" - ", pos) - pos;
                    temp = formatedMessage.Substring(pos, tmplength);
                    if (temp.Equals(LogUtilities.FormatLevel(LogLevel.Debug)))
                    {
                        level = LogLevel.Debug;
                    }
                    else if (temp.Equals(LogUtilities.FormatLevel(LogLevel.Error)))
                    {
                        level = LogLevel.Error;
                    }
                    else if (temp.Equals(LogUtilities.FormatLevel(LogLevel.Warning)))
                    {
                        level = LogLevel.Warning;
                    }
                    else if (temp.Equals(LogUtilities.FormatLevel(LogLevel.Info)))
                    {
                        level = LogLevel.Info;
                    }
                    else
                    {
                        // Any other text is read as the level's number. A non-numeric word such as
                        // <???> throws, and the method returns false.
                        level = (LogLevel) int.Parse(temp);
                    }

                    pos += tmplength;
                    pos += 3; // GapBetweenLevelAndSource überspringen
                }
                // source
                {
                    int tmplength;
                    // The source ends at the first ': ' after the level. Everything after that
                    // separator is the message, even if it contains further ': ' sequences.
                    tmplength = formatedMessage.IndexOf(": ", pos) - pos;
                    source = formatedMessage.Substring(pos, tmplength);
                    pos += tmplength;
                    pos += 2; // GapBetweenSourceAndMessage überspringen
                }
                // message
                {
                    message = formatedMessage.Substring(pos);
                    // Only a pair of quotes at both ends is removed, one character from each end.
                    // Quotes inside the message are kept.
                    if (message.StartsWith("\"") && message.EndsWith("\""))
                    {
                        // Die Anführungszeichen kennzeichnen Leerzeichenöffnung nach links und rechts,
                        // daher müssen diese entfernt werden im Entzerrungsfall.
                        message = message.Substring(1, message.Length - 2);
                    }
                    // A trailing () on the source is removed, so Run() comes back as Run.
                    if (source.EndsWith("()"))
                    {
                        source = source.Remove(source.Length - 2, 2);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Names follow the local time to the second, in the form yyyyMMddHHmmss.log.txt, so two
        /// calls within the same second return the same name.
        /// </summary>
        public static string CreateLogFileName()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss") + ".log.txt";
        }
    }
}
