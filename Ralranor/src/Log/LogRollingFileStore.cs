/*
 * Rolling daily log that writes through a single LogFileStore. The store is created on the first
 * rollover with the given buffer size and afterwards switched to each new day's file through
 * SetFilename.
 */
using Ralranor.Io;

namespace Ralranor.Log
{
    public class LogRollingFileStore : LogRollingFileBase
    {
        private LogFileStore m_LogFileStore;
        /// <summary>
        /// Passed unchanged to the LogFileStore constructor, and read only when the store is first
        /// created.
        /// </summary>
        private int m_BufferSize;

        public LogRollingFileStore(string fileNameBase, 
                              LogLevel minimumLevel,
                              int bufferSize,
                              uint maximumFileCount) :
            base(fileNameBase, minimumLevel, maximumFileCount)
        {
            m_BufferSize = bufferSize;
        }

        protected internal override ILogger CreateLogFileImplementation(string filename)
        {
            if (m_LogFileStore == null)
            {
                m_LogFileStore = new LogFileStore(filename,
                                        true,
                                        this.MinimumLevel,
                                        m_BufferSize);
            }
            else
            {
                m_LogFileStore.SetFilename(filename);
            }
            return m_LogFileStore;
        }
    }
}
