/*
 * Wraps an 8-byte buffer with a 4-byte size at offset 0 and a 4-byte permit flag at offset 4, both
 * read and written through BitConverter in the machine's byte order.
 */
using System;

namespace Ralranor.PowerManagement.Structs
{
    internal struct PermitAutoPowerOffStruct
    {
        /// <summary>
        /// Allocated zero-filled by the first Buffer access; a copy of the struct shares it only if
        /// the copy is made after that access.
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
                    m_Buffer = new byte[PermitAutoPowerOffStruct.STRUCTURE_LENGTH];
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
        /// Stored as the int 1 or 0; reading treats any nonzero value as true.
        /// </summary>
        public bool bPermit
        {
            get
            {
                if (BitConverter.ToInt32(Buffer, 4) != 0)
                {
                    return true;
                }

                return false;
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value?1:0), 0, Buffer, 4, 4);
            }
        }
        #endregion
    }
}
