/*
 * Rolling daily log that writes through a single LogFile. The LogFile is created on the first
 * rollover and then pointed at each new day's file name through SetFilename.
 */
using Ralranor.Io;

namespace Ralranor.Log
{
    public class LogRollingFile : LogRollingFileBase
    {
        private LogFile m_LogFile;

        public LogRollingFile(string fileNameBase, 
                              LogLevel minimumLevel,
                              uint maximumFileCount) :
            base(fileNameBase, minimumLevel, maximumFileCount)
        {
            ;
        }

        protected internal override ILogger CreateLogFileImplementation(string filename)
        {
            // The file logger takes the minimum level current at creation. Later changes reach it
            // through the base class's OnMinimumLogLeveChanged.
            if (m_LogFile == null)
            {
                m_LogFile = new LogFile(filename,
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
