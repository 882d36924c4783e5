/*
 * Holds a 16-byte buffer of four 32-bit fields, size, change flag, enabled and visible, at offsets
 * 0, 4, 8 and 12, in the machine's byte order, with the buffer allocated on first access.
 */
using System;

namespace Ralranor.PowerManagement.Structs
{
	struct DeviceLockStateStruct
	{
		private const int STRUCTURE_LENGTH = 16;
		private byte[] m_Buffer;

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

		/// <summary>
		/// The flag is a plain cast, so int values with no named member pass through unchecked.
		/// </summary>
		public DEVICELOCK_PROPERTY_CHANGE_FLAG enChangeState
		{
			get
			{
				return (DEVICELOCK_PROPERTY_CHANGE_FLAG) BitConverter.ToInt32(Buffer, 4);
			}
			set
			{
				Array.Copy(BitConverter.GetBytes((int) value), 0, Buffer, 4, 4);
			}
		}

		public bool bEnabled
		{
			get
			{
				// Any nonzero value reads as true; the setter stores only 1 or 0.
				if (BitConverter.ToInt32(Buffer, 8) != 0)
				{
					return true;
				}
				return false;
			}
			set
			{
				Array.Copy(BitConverter.GetBytes(value ? 1 : 0), 0, Buffer, 8, 4);
			}
		}

		public bool bVisible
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
				Array.Copy(BitConverter.GetBytes(value ? 1 : 0), 0, Buffer, 12, 4);
			}
		}
	}
}
