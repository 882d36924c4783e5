/*
 * Typed list of log entries built on CollectionBase. Add accepts only LogMessage values, which
 * InnerList holds boxed, and the read-only indexer hands them back as ILogMessage.
 */
using System.Collections;

namespace Ralranor.Log
{

    public class LogMessageCollection : CollectionBase, ILogMessageCollection
    {
        #region ILogMessageCollection Member

        public ILogMessage this[int index]
        {
            get
            {
                return (ILogMessage) InnerList[index];
            }
        }

        #endregion

        #region Funktionen

        public void Add(LogMessage logMessage)
        {
            InnerList.Add(logMessage);
        }

        public void RemoveRange(int index, int count)
        {
            InnerList.RemoveRange(index, count);
        }

        #endregion
    }
}
