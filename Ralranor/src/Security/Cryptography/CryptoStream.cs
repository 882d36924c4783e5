/*
 * Applies an ICryptoTransform to the data of a stream in one direction. Incoming bytes collect in
 * a pending buffer, and only whole input blocks are handed to the transform while the remainder
 * waits. In Write mode the transformed bytes go straight to the wrapped stream, and Close adds the
 * final block. In Read mode output is made on demand into a buffer that Read empties, and the
 * final block is taken once the wrapped stream returns no more bytes.
 */
using System;
using System.IO;

namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Direction of a CryptoStream.
    /// </summary>
    public enum CryptoStreamMode
    {
        Read,
        Write
    }

    /// <summary>
    /// Stream that passes the data of an underlying stream through an ICryptoTransform, in whole
    /// input blocks; the final block is transformed when the stream is closed (Write) or the
    /// underlying stream ends (Read).
    /// </summary>
    public class CryptoStream : Stream
    {
        private readonly Stream m_Stream;
        private readonly ICryptoTransform m_Transform;
        private readonly CryptoStreamMode m_Mode;
        /// <summary>
        /// Input that does not yet fill a whole block, kept across Write or Read calls.
        /// </summary>
        private readonly MemoryStream m_Pending = new MemoryStream();
        /// <summary>
        /// Read-mode output not yet handed to the caller; m_OutputPos is the next byte to copy.
        /// </summary>
        private byte[] m_Output = new byte[0];
        private int m_OutputPos;
        /// <summary>
        /// Set when TransformFinal runs, so the final block is made only once and Read returns 0
        /// after that output is drained.
        /// </summary>
        private bool m_FinalDone;

        public CryptoStream(Stream stream, ICryptoTransform transform, CryptoStreamMode mode)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (transform == null)
                throw new ArgumentNullException("transform");
            m_Stream = stream;
            m_Transform = transform;
            m_Mode = mode;
        }

        public override bool CanRead { get { return m_Mode == CryptoStreamMode.Read; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return m_Mode == CryptoStreamMode.Write; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Flush() { m_Stream.Flush(); }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!CanWrite)
                throw new NotSupportedException();
            m_Pending.Write(buffer, offset, count);
            byte[] output = TransformWholeBlocks();
            m_Stream.Write(output, 0, output.Length);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!CanRead)
                throw new NotSupportedException();
            byte[] chunk = new byte[4096];
            // This loops because a read shorter than one block gives no output; it keeps reading
            // until output exists or the final block has been taken.
            while (m_OutputPos >= m_Output.Length && !m_FinalDone)
            {
                int n = m_Stream.Read(chunk, 0, chunk.Length);
                if (n > 0)
                {
                    m_Pending.Write(chunk, 0, n);
                    m_Output = TransformWholeBlocks();
                }
                else
                {
                    m_Output = TransformFinal();
                }
                m_OutputPos = 0;
            }
            // This may return fewer bytes than requested; 0 is returned only at the end of the
            // data.
            int copy = Math.Min(count, m_Output.Length - m_OutputPos);
            Buffer.BlockCopy(m_Output, m_OutputPos, buffer, offset, copy);
            m_OutputPos += copy;
            return copy;
        }

        public override void Close()
        {
            // The guard stops a second Close from writing the final block again.
            if (m_Mode == CryptoStreamMode.Write && !m_FinalDone)
            {
                byte[] output = TransformFinal();
                m_Stream.Write(output, 0, output.Length);
            }
            // The wrapped stream is closed too, so nested CryptoStreams finish one after another
            // down the chain.
            m_Stream.Close();
            base.Close();
        }

        private byte[] TransformWholeBlocks()
        {
            // Math.Max keeps a zero block size from causing a division by zero.
            int blockSize = Math.Max(1, m_Transform.InputBlockSize);
            byte[] pending = m_Pending.ToArray();
            // Example with a 3-byte input block and a 4-byte output block: 8 pending bytes give
            // whole = 6, two blocks and maxOut = 8, and the last 2 bytes wait for the next call.
            int whole = pending.Length / blockSize * blockSize;
            int maxOut = whole / blockSize * Math.Max(1, m_Transform.OutputBlockSize);
            byte[] output = new byte[Math.Max(maxOut, whole)];
            int written = 0;
            for (int i = 0; i < whole; i += blockSize)
            {
                written += m_Transform.TransformBlock(pending, i, blockSize, output, written);
            }
            m_Pending.SetLength(0);
            m_Pending.Write(pending, whole, pending.Length - whole);
            // The output is trimmed to what was written, since a transform may write less than a
            // full block per call, as a Base64 decoder does while it skips white space.
            Array.Resize(ref output, written);
            return output;
        }

        /// <summary>
        /// Hands the rest that makes no whole block to the transform, then finishes it.
        /// </summary>
        private byte[] TransformFinal()
        {
            m_FinalDone = true;
            byte[] rest = m_Pending.ToArray();
            byte[] output = new byte[rest.Length * Math.Max(1, m_Transform.OutputBlockSize) + 1];
            // The rest is shorter than one input block; passing it to TransformBlock lets a
            // buffering transform hold it before TransformFinalBlock flushes it. A null final
            // block counts as empty.
            int written = rest.Length > 0 ? m_Transform.TransformBlock(rest, 0, rest.Length, output, 0) : 0;
            byte[] final = m_Transform.TransformFinalBlock() ?? new byte[0];
            byte[] result = new byte[written + final.Length];
            Buffer.BlockCopy(output, 0, result, 0, written);
            Buffer.BlockCopy(final, 0, result, written, final.Length);
            return result;
        }
    }
}
