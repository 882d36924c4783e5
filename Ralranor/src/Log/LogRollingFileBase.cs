/*
 * Splits log output into one file per day and keeps at most a given number of those files. When a
 * write finds no inner logger yet, or finds that the date has changed since the last rollover,
 * OnWrite asks the subclass through CreateLogFileImplementation for a logger bound to a name built
 * from the base file name and the current date. The entry is then handed to that logger. After a
 * rollover, RemoveOutdatedFiles deletes the oldest dated files beyond the limit. Later
 * minimum-level changes are passed on to the current inner logger.
 */
using System;
using System.IO;
using System.Collections;
using Ralranor.Io;

namespace Ralranor.Log
{
    public abstract class LogRollingFileBase : LoggerSkeleton
    {
        /// <summary>
        /// Path template such as logs/app.txt. Its directory, name and extension are reused both
        /// for new file names and for the search pattern in RemoveOutdatedFiles.
        /// </summary>
        private string                     m_FileNameBase;
        /// <summary>
        /// Number of dated files to keep. A value of 0 turns deletion off.
        /// </summary>
        private uint                       m_MaximumFileCount;
        private ILogger                    m_LastLogger;
        /// <summary>
        /// Set only when a new file is opened. Only its date part is used, to spot a day change.
        /// </summary>
        private DateTime                   m_LastAccess;

        public LogRollingFileBase(string fileNameBase, 
                                  LogLevel minimumLevel,
                                  uint maximumFileCount) :
            base(minimumLevel)
        {
            m_FileNameBase = fileNameBase;
            m_MaximumFileCount = maximumFileCount;
        }

        /// <summary>
        /// Clock used for the rollover check and for the file name. A subclass can override it to
        /// supply another time.
        /// </summary>
        protected virtual DateTime GetCurrentDate()
        {
            return DateTime.Now;
        }

        protected override void OnWrite(LogLevel level, bool forced, string message, string source, DateTime time, TimeSpan diffLastWrite, string callingThreadId)
        {
            DateTime dt = GetCurrentDate();
            bool removeOldFiles;
            // True on the very first write and on the first write of each new day, comparing only
            // the date parts.
            if (m_LastLogger == null || 
                dt.Date != m_LastAccess.Date)
            {
                removeOldFiles = true;
                // Das ist der Tag gewechselt, ODER
                // ist die letzte Instanz beendet worden.
                // Wir müssen also eine neue Instanz anlegen.
                // Außerdem müssen wir dann den Dateinamen anpassen.
                string newFilename;

                // Example: the base logs/app.txt becomes logs/app-yyyy-MM-dd.txt with the current
                // date filled in. RemoveOutdatedFiles later parses this layout back.
                newFilename = Path.Combine(Path.GetDirectoryName(m_FileNameBase),
                                           string.Format("{0}-{1}{2}",
                                                         Path.GetFileNameWithoutExtension(m_FileNameBase),
                                                         dt.ToString("yyyy-MM-dd"),
                                                         Path.GetExtension(m_FileNameBase)));
                m_LastLogger = this.CreateLogFileImplementation(newFilename);

                m_LastAccess = dt;
            }
            else
            {
                removeOldFiles = false;
            }
            // Jetzt können wir weitermachen und den Text loggen.
            m_LastLogger.AddFormat(level, forced, message, source, new object[0]);
            // Cleanup runs only on writes that opened a new file, and only after the entry has
            // been handed on.
            if (removeOldFiles)
            {
                this.RemoveOutdatedFiles();
            }
        }

        /// <summary>
        /// Keeps the inner logger's minimum level in step with this logger's. Before the first
        /// write there is no inner logger, so nothing is passed on.
        /// </summary>
        protected override void OnMinimumLogLeveChanged()
        {
            if (m_LastLogger != null)
            {
                m_LastLogger.MinimumLevel = this.MinimumLevel;
            }
        }

        private void RemoveOutdatedFiles()
        {
            if (m_MaximumFileCount > 0)
            {
                string directory;
                string filenameBase;
                string extension;
                string[] files;
                ArrayList resultFiles;
                ArrayList resultDateTimes;
                DateTime[] result;
                int index;

                directory = Path.GetDirectoryName(m_FileNameBase);
                // The trailing dash narrows the search to dated files: for the base app.txt the
                // pattern is app-*.txt.
                filenameBase = Path.GetFileNameWithoutExtension(m_FileNameBase) + "-";
                extension = Path.GetExtension(m_FileNameBase);
                files = DirectoryEx.GetFiles(directory,
                                               string.Format("{0}*{1}", filenameBase, extension));
                resultFiles = new ArrayList();
                resultDateTimes = new ArrayList();
                for (index = 0; index < files.Length; ++index)
                {
                    DateTime dt;
                    
                    // The date is read from the 10 characters right before the extension, that is
                    // the yyyy-MM-dd part of app-yyyy-MM-dd.txt.
                    try
                    {
                        // Format: filename-YYYY-MM-DD.ext
                        dt = DateTime.ParseExact(files[index].Substring(files[index].Length - (10 + extension.Length), 10),
                                                 "yyyy-MM-dd",
                                                 null);
                        // Nur ganze Log-Dateien-Namen sollen betrachtet werden!
                        resultFiles.Add(files[index]);
                        resultDateTimes.Add(dt);
                    }
                    catch
                    {
                        // Das übergebene Dateiformat konnte nicht konvertiert werden,
                        // dann wird der gefundene Dateiname auch nicht einsortiert.
                        // Heißt: Dieser Dateiname wird nicht wieder gelöscht - 
                        // kann also auch nicht wieder gelöscht werden.
                        ;
                    }
                }
                // Jetzt müssen noch Dateinamendatenrückgabe und Datdateien
                // anhand der Datdatenzeit sortiert werden.
                // Danach müssen überzählige Dateien entfernt werden.
                string[] filesResult;
                filesResult = (string[]) resultFiles.ToArray(typeof(string));
                result = (DateTime[]) resultDateTimes.ToArray(typeof(DateTime));
                // Sorts the dates ascending and reorders the file names along with them, so the
                // oldest files come first.
                Array.Sort<DateTime, string>(result, filesResult, 0, result.Length);
                // Deletes from the oldest until m_MaximumFileCount files remain. Example: with a
                // limit of 3 and 5 dated files, indexes 0 and 1 are removed, and the loop stops at
                // 2 because 2 + 3 is not below 5.
                for (index = 0; index + m_MaximumFileCount < filesResult.Length; ++index)
                {
                    // A file whose deletion throws is skipped, and the loop goes on with the next
                    // one.
                    try
                    {
                        FileEx.Delete(filesResult[index]);
                    }
                    catch
                    {
                        ;
                    }
                }
            }
        }

        /// <summary>
        /// Called on each rollover with the new dated path. It must return a logger that writes to
        /// that file.
        /// </summary>
        protected internal abstract ILogger CreateLogFileImplementation(string filename);
    }
}
