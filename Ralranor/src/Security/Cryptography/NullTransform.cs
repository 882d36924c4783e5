/*
 * Crypto transform that copies its input to the output unchanged; the constructor is private, so
 * instances come only from CreateEncryptor.
 */
using System;

namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Transform that passes the data through unchanged.
    /// </summary>
    public sealed class NullTransform : ICryptoTransform
    {
        private NullTransform()
        {
        }

        public static NullTransform CreateEncryptor()
        {
            return new NullTransform();
        }

        /// <summary>
        /// With a block size of 1, any byte count is a whole number of blocks.
        /// </summary>
        public int InputBlockSize
        {
            get { return 1; }
        }

        public int OutputBlockSize
        {
            get { return 1; }
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
            return inputCount;
        }

        public byte[] TransformFinalBlock()
        {
            // Nothing is held back between calls, so the final block is empty.
            return new byte[0];
        }
    }
}
