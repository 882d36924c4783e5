/*
 * Rolling daily log like LogRollingFile, except that the single inner logger is a LogFileUnsafe,
 * held in a LogFile field and renamed through SetFilename on each later rollover.
 */
using Ralranor.Io;

namespace Ralranor.Log
{
    public class LogRollingFileUnsafe : LogRollingFileBase
    {
        private LogFile m_LogFile;

        public LogRollingFileUnsafe(string fileNameBase, 
                              LogLevel minimumLevel,
                              uint maximumFileCount) :
            base(fileNameBase, minimumLevel, maximumFileCount)
        {
            ;
        }

        protected internal override ILogger CreateLogFileImplementation(string filename)
        {
            if (m_LogFile == null)
            {
                // Created once, with the minimum level current at the first write.
                m_LogFile = new LogFileUnsafe(filename,
                                        true,
                                        this.MinimumLevel);
            }
            else
            {
                m_LogFile.SetFilename(filename);
            }
            return m_LogFile;
        }
    }
}
