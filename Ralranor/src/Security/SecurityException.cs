using System;
using Ralranor.ExceptionBase;

namespace Ralranor.Security
{
    /// <summary>
    /// Error of a security check.
    /// </summary>
    public class SecurityException : RalranorException
    {
        public SecurityException(string message, string source)
            : base(message, source)
        {
        }
    }
}
