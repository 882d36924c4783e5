/*
 * Null-object logger: every ILogger call is accepted and does nothing, so code can log without
 * first checking whether a real logger exists. MinimumLevel always reports Debug and discards any
 * value assigned to it. Nothing is written, buffered or kept, so Flush and Close have no effect
 * and can be called any number of times, in any order.
 */
using System;

namespace Ralranor.Log
{

    /// <summary>
    /// Eine Null-Implementierung zur Loggingfunktionalität.
    /// </summary>
    public class LogNull : ILogger
    {
        public LogLevel MinimumLevel 
        {
            get 
            {
                return LogLevel.Debug;
            }
            // Assignments are ignored, and the getter keeps returning Debug.
            set
            {
                ;
            }
        }

        #region ILogger Member

        public void Add(LogLevel level, string message, string source)
        {
            ;
        }

        public void Add(LogLevel level, string message, string source, bool force)
        {
            ;
        }

        public void AddFormat(LogLevel level, string message, string source, params object[] parameters)
        {
            ;
        }

        public void AddFormat(LogLevel level, bool force, string message, string source, params object[] parameters)
        {
            ;
        }

        public void AddException(LogLevel level, Exception exception)
        {
            ;
        }

        public void AddException(LogLevel level, bool force, Exception exception)
        {
            ;
        }

        public void AddException(LogLevel level, string message, Exception exception)
        {
            ;
        }

        public void AddException(LogLevel level, string message, Exception exception, params object[] parameters)
        {
            ;
        }

        public void Flush()
        {
            ;
        }

        public void Close()
        {
            ;
        }

        #endregion
    }
}
