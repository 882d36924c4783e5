/*
 * Wraps an 8-byte buffer with a 4-byte size at offset 0 and a 4-byte timeout at offset 4, both
 * read and written through BitConverter in the machine's byte order.
 */
using System;

namespace Ralranor.PowerManagement.Structs
{
    internal struct TimeoutStruct
    {
        /// <summary>
        /// Allocated zero-filled on first access; a copy of the struct shares it only if the copy
        /// is taken after that first Buffer access.
        /// </summary>
        private byte[] m_Buffer;
        private const int STRUCTURE_LENGTH = 8;
        #region Properties
        public byte[] Buffer
        {
            get
            {
                if (m_Buffer == null)
                {
                    m_Buffer = new byte[TimeoutStruct.STRUCTURE_LENGTH];
                }

                return m_Buffer;
            }
        }

        public static int StructSize => STRUCTURE_LENGTH;

        public int dwSize
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 0);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 0, 4);
            }
        }

        /// <summary>
        /// Stored as given, with no unit or range conversion.
        /// </summary>
        public int dwTimeout
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 4);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 4, 4);
            }
        }
        #endregion
    }
}
