/*
 * Reports errors of the cryptography code, such as bad Base64 input or a missing transform chain,
 * as a RalranorException with a message and source.
 */
using System;
using Ralranor.ExceptionBase;

namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Error of a cryptographic operation.
    /// </summary>
    public class CryptoException : RalranorException
    {
        public CryptoException(string message, string source)
            : base(message, source)
        {
        }

        public CryptoException(string message, string source, Exception innerException)
            : base(message, source, innerException)
        {
        }
    }
}
