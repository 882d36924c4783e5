/*
 * Holds a 12-byte buffer laid out as three 32-bit ints, size, access handle and process id, at
 * offsets 0, 4 and 8, read and written in the machine's byte order.
 */
using System;

namespace Ralranor.PowerManagement.Structs
{
	struct AccessHandleStruct
	{
		private const int STRUCTURE_LENGTH = 12;
		private byte[] m_Buffer;

		public byte[] Buffer
		{
			get
			{
				// Allocated on first access, so struct copies made before that each get their own
				// buffer while later copies share one.
				if (m_Buffer == null)
				{
					m_Buffer = new byte[STRUCTURE_LENGTH];
				}
				return m_Buffer;
			}
		}

		public static int StructSize
		{
			get
			{
				return STRUCTURE_LENGTH;
			}
		}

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

		public int dwAccessHandle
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

		public int dwProcessId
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
	}
}
