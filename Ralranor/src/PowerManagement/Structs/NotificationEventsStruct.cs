/*
 * Wraps a 20-byte buffer laid out as five 4-byte fields: a size, then a flag and a handle for a
 * power-on event, then a flag and a handle for a user inactivity event. Each property reads or
 * writes its slot through BitConverter, so values use the machine's byte order.
 */
using System;

namespace Ralranor.PowerManagement.Structs
{

    public struct NotificationEventsStruct
    {
        /// <summary>
        /// Created on first access to Buffer. Copies of the struct taken before that access get
        /// separate buffers; copies taken after it share the same array.
        /// </summary>
        private byte[] m_Buffer;
        private const int STRUCTURE_LENGTH = 20;
        #region Properties
        public byte[] Buffer
        {
            get
            {
                if (m_Buffer == null)
                {
                    m_Buffer = new byte[STRUCTURE_LENGTH];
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
        /// Written as the int 1 or 0; when read back, any nonzero int counts as true.
        /// </summary>
        public bool bPowenOnEventUsed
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
                Array.Copy(BitConverter.GetBytes(value ? 1 : 0), 0, Buffer, 4, 4);
            }
        }

        /// <summary>
        /// A handle occupies only 4 bytes; IntPtr.ToInt32 throws OverflowException for a value
        /// outside the 32-bit range.
        /// </summary>
        public IntPtr hPowerOnEvent
        {
            get
            {
                return new IntPtr(BitConverter.ToInt32(Buffer, 8));
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value.ToInt32()), 0, Buffer, 8, 4);
            }
        }

        public bool bUserInactivityEventUsed
        {
            get
            {
                if (BitConverter.ToInt32(Buffer, 12) != 0)
                {
                    return true;
                }

                return false;
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value?1:0), 0, Buffer, 12, 4);
            }
        }

        public IntPtr hUserInactivityEvent
        {
            get
            {
                return new IntPtr(BitConverter.ToInt32(Buffer, 16));
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value.ToInt32()), 0, Buffer, 16, 4);
            }
        }
        #endregion
    }
}
