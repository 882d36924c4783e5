/*
 * Reads a 534-byte buffer with the size at 0, a process id at 4, a timeout at 8, and a UTF-16
 * event name in the 520 bytes starting at offset 12. Only the name has no setter, so it comes from
 * bytes written into Buffer directly.
 */
using System;
using System.Text;

namespace Ralranor.PowerManagement.Structs
{

    internal struct PowerOffNotificationStruct
    {
        private byte[] m_Buffer;
        private const int STRUCTURE_LENGTH = 534;
        #region Properties
        public byte[] Buffer
        {
            get
            {
                if (m_Buffer == null)
                {
                    m_Buffer = new byte[PowerOffNotificationStruct.STRUCTURE_LENGTH];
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

        public int dwProcessId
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

        public int dwTimeout
         {
            get
            {
                return BitConverter.ToInt32(Buffer, 8);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Buffer, 8, 4);
            }
         }

        public string EventName
         {
            get
            {
                // 520 bytes decode to 260 characters; bytes 532 and 533 lie beyond this range, and
                // no property reads them.
                var name = Encoding.Unicode.GetString(Buffer, 12, 520);
                // The name ends at the first NUL character. For example, the bytes 45 00 76 00 00
                // 00 give "Ev", and a leading NUL gives an empty string.
                var index = name.IndexOf('\0');
                if (index == -1)
                {
                    return name;
                }
                
                if (index == 0)
                {
                    return string.Empty;
                }
                
                return name.Substring(0, index);
            }
        }
        #endregion
    }
}
