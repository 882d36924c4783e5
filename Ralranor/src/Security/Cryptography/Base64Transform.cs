/*
 * Converts bytes to Base64 text and back in fixed blocks, keeping a partial block in a small
 * buffer between calls. TransformBlock writes output only when that buffer fills.
 * TransformFinalBlock encodes a leftover when encoding, rejects one when decoding, and always
 * clears the buffer so the instance can be used again.
 */
using System;
using System.Text;

namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Transform between binary data and its Base64 text (ASCII bytes). The encryptor turns each
    /// three bytes into four characters and pads the rest in the final block; the decryptor turns
    /// each four characters back into bytes, skipping white space.
    /// </summary>
    public sealed class Base64Transform : ICryptoTransform
    {
        private readonly bool m_Encode;
        /// <summary>
        /// Input bytes that make no whole block yet.
        /// </summary>
        private readonly byte[] m_Rest;
        /// <summary>
        /// Number of bytes held in m_Rest. It is set back to zero after each full block, after the
        /// final block and after a decode error.
        /// </summary>
        private int m_RestCount;

        private Base64Transform(bool encode)
        {
            m_Encode = encode;
            // Three bytes make four Base64 characters, so the encoder buffers three input bytes
            // and the decoder buffers four.
            m_Rest = new byte[encode ? 3 : 4];
        }

        public static Base64Transform CreateEncryptor()
        {
            return new Base64Transform(true);
        }

        public static Base64Transform CreateDecryptor()
        {
            return new Base64Transform(false);
        }

        public int InputBlockSize
        {
            get { return m_Encode ? 3 : 4; }
        }

        public int OutputBlockSize
        {
            get { return m_Encode ? 4 : 3; }
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            int written = 0;
            for (int i = 0; i < inputCount; i++)
            {
                byte b = inputBuffer[inputOffset + i];
                // White space is skipped only when decoding, so Base64 text split into lines still
                // decodes; the encoder keeps every byte.
                if (!m_Encode && (b == ' ' || b == '\t' || b == '\r' || b == '\n'))
                {
                    continue;
                }
                m_Rest[m_RestCount++] = b;
                if (m_RestCount == m_Rest.Length)
                {
                    // Example: encoding the bytes of "Man" fills the buffer and yields the ASCII
                    // bytes of "TWFu"; decoding those four bytes gives the three bytes back.
                    byte[] block = m_Encode ? Encode(m_RestCount) : Decode();
                    Buffer.BlockCopy(block, 0, outputBuffer, outputOffset + written, block.Length);
                    written += block.Length;
                    m_RestCount = 0;
                }
            }
            // Only whole blocks are counted here; the bytes still held in m_Rest are written later
            // by another call or by TransformFinalBlock.
            return written;
        }

        public byte[] TransformFinalBlock()
        {
            try
            {
                if (m_RestCount == 0)
                {
                    return new byte[0];
                }
                // A decoder left holding characters means the input, without its white space, was
                // not a multiple of four long.
                if (!m_Encode)
                {
                    throw new CryptoException("Ungültige Länge der Base64-Daten", "Base64Transform.TransformFinalBlock");
                }
                // A one-byte rest encodes to four characters ending in "==", and a two-byte rest
                // to four ending in "=".
                return Encode(m_RestCount);
            }
            finally
            {
                m_RestCount = 0;
            }
        }

        private byte[] Encode(int count)
        {
            return Encoding.ASCII.GetBytes(Convert.ToBase64String(m_Rest, 0, count));
        }

        private byte[] Decode()
        {
            try
            {
                char[] chars = Encoding.ASCII.GetChars(m_Rest, 0, m_Rest.Length);
                return Convert.FromBase64CharArray(chars, 0, chars.Length);
            }
            catch (FormatException e)
            {
                // The buffer is cleared before the exception leaves, so a later call starts at a
                // block boundary.
                m_RestCount = 0;
                throw new CryptoException("Ungültige Base64-Daten", "Base64Transform.TransformBlock", e);
            }
        }
    }
}
