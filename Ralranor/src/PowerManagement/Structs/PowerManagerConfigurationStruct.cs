/*
 * Wraps a 60-byte buffer of fifteen 4-byte slots: the size at 0, four flags at 4 to 16, eight
 * integer settings at 20 to 48, and two reserved words at 52 and 56. Integers go through
 * BitConverter in the machine's byte order. Each flag, by contrast, is written and read as only
 * the first byte of its slot. PowerManagerConfiguration fills and reads the buffer through these
 * properties.
 */
using System;

namespace Ralranor.PowerManagement.Structs
{
    internal struct PowerManagerConfigurationStruct
    {
        /// <summary>
        /// Created zero-filled on the first Buffer access; struct copies share it only if made
        /// after that access.
        /// </summary>
        private byte[] m_Buffer;
        private const int STRUCTURE_LENGTH = 60;
        #region Properties
        public byte[] Buffer
        {
            get
            {
                if (m_Buffer == null)
                {
                    m_Buffer = new byte[PowerManagerConfigurationStruct.STRUCTURE_LENGTH];
                }

                return m_Buffer;
            }
        }

        public static int StructSize => STRUCTURE_LENGTH;

        /// <summary>
        /// Left at zero by PowerManagerConfiguration.GetConfiguration unless it is set on the
        /// returned struct; StructSize gives 60.
        /// </summary>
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
        /// Only Buffer[4] changes; bytes 5 to 7 keep what they held, and the getter tests only byte
        /// 4 for nonzero. Setting true on a fresh buffer gives 01 00 00 00 in this slot.
        /// </summary>
        public bool bEnabled
        {
            get
            {
                return BitConverter.ToBoolean(Buffer, 4);
            }
            set
            {
                Buffer[4] = value?(byte)1:(byte)0;
            }
        }

        public bool bPlaySoundOnStartup
        {
            get
            {
                return BitConverter.ToBoolean(Buffer, 8);
            }
            set
            {
                Buffer[8] = value?(byte)1:(byte)0;
            }
        }

        public bool bRemountSdMMC
        {
            get
            {
                return BitConverter.ToBoolean(Buffer, 12);
            }
            set
            {
                Buffer[12] = value?(byte)1:(byte)0;
            }
        }

        public bool bDeviceLockApproved
        {
            get
            {
                return BitConverter.ToBoolean(Buffer, 16);
            }
            set
            {
                Buffer[16] = value?(byte)1:(byte)0;
            }
        }

        /// <summary>
        /// On a little-endian machine, the value 300 is stored as 2C 01 00 00 in bytes 20 to 23.
        /// </summary>
        public int dwSystemIdleTime
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 20);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 20, 4);
            }
        }

        public int dwPowerOffScreenTime
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 24);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 24, 4);
            }
        }

        public int dwPowerOnScreenTime
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 28);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 28, 4);
            }
        }

        public int dwWaitForDeviceAttachTime
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 32);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 32, 4);
            }
        }

        public int dwWaitForActivityTimeout
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 36);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 36, 4);
            }
        }

        /// <summary>
        /// Slot 40 holds the inactivity time and slot 44 the application wait time, in the same
        /// order as these properties.
        /// </summary>
        public int dwInactivityTime
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 40);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 40, 4);
            }
        }

        public int dwWaitForApplicationTime
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 44);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 44, 4);
            }
        }

        public int dwIdleTimeDelayAfterEnableAPO
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 48);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 48, 4);
            }
        }

        /// <summary>
        /// PowerManagerConfiguration never sets these, so a struct it builds leaves both reserved
        /// words at zero.
        /// </summary>
        public int dwReserved1
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 52);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 52, 4);
            }
        }

        public int dwReserved2
        {
            get
            {
                return BitConverter.ToInt32(Buffer, 56);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 56, 4);
            }
        }
        #endregion
    }
}
