/*
 * Declares the ToolHelp snapshot calls from toolhelp.dll and the records they fill. A handle from
 * CreateToolhelp32Snapshot is walked with a First call, then Next calls until they report no more
 * entries, and is then released with CloseToolhelp32Snapshot. Process records travel as a raw byte
 * buffer that PROCESSENTRY32 wraps and decodes at fixed offsets. Heap records are sequential
 * structs passed by ref.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ralranor.Native.ToolHelp
{
	/// <summary>
	/// Was ein ToolHelp-Schnappschuss enthält.
	/// </summary>
	[Flags]
	public enum SnapshotFlags : uint
	{
		SNAPHEAPLIST = 0x00000001,
		SNAPPROCESS = 0x00000002
	}

	/// <summary>
	/// Ein Prozess eines ToolHelp-Schnappschusses (Windows-CE-Aufbau, als Byte-Puffer übergeben).
	/// </summary>
	public class PROCESSENTRY32
	{
		private const int MaxPath = 260;
		private const int OffsetProcessId = 8;
		private const int OffsetExeFile = 36;
		/// <summary>
		/// The total is 36 + 260 × 2 + 8 = 564 bytes, and every read below relies on the buffer
		/// being at least this long.
		/// </summary>
		private const int Size = OffsetExeFile + MaxPath * 2 + 8;

		private readonly byte[] m_Buffer;

		public PROCESSENTRY32()
		{
			m_Buffer = new byte[Size];
			// The first four bytes carry the record size in the machine's byte order, so the
			// native side finds 564 there before the first call.
			BitConverter.GetBytes(Size).CopyTo(m_Buffer, 0);
		}

		public PROCESSENTRY32(byte[] buffer)
		{
			// Cloning keeps the caller's array and this record independent, and a null buffer
			// throws here.
			m_Buffer = (byte[])buffer.Clone();
		}

		public byte[] ToByteArray()
		{
			// The internal array itself is returned, so a Process32First or Process32Next call
			// that fills it updates this record in place.
			return m_Buffer;
		}

		public uint th32ProcessID
		{
			get { return BitConverter.ToUInt32(m_Buffer, OffsetProcessId); }
		}

		public string Name
		{
			get
			{
				// All 520 name bytes are decoded as UTF-16 and cut at the first NUL; with no NUL,
				// the full 260 characters are returned.
				string name = Encoding.Unicode.GetString(m_Buffer, OffsetExeFile, MaxPath * 2);
				int end = name.IndexOf('\0');
				return end < 0 ? name : name.Substring(0, end);
			}
		}
	}

	/// <summary>
	/// Ein Heap eines Prozesses.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HEAPLIST32
	{
		public uint dwSize;
		public uint th32ProcessID;
		public uint th32HeapID;
		public uint dwFlags;
	}

	/// <summary>
	/// Ein Block eines Heaps.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HEAPENTRY32
	{
		public uint dwSize;
		public IntPtr hHandle;
		public uint dwAddress;
		public uint dwBlockSize;
		public uint dwFlags;
		public uint dwLockCount;
		public uint dwResvd;
		public uint th32ProcessID;
		public uint th32HeapID;
	}

	/// <summary>
	/// Die ToolHelp-Funktionen von Windows CE.
	/// </summary>
	public static class WinApiToolHelp
	{
		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern IntPtr CreateToolhelp32Snapshot(SnapshotFlags dwFlags, uint th32ProcessID);

		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern bool CloseToolhelp32Snapshot(IntPtr hSnapshot);

		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern int Process32First(IntPtr hSnapshot, byte[] lppe);

		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern int Process32Next(IntPtr hSnapshot, byte[] lppe);

		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern bool Heap32ListFirst(IntPtr hSnapshot, ref HEAPLIST32 lphl);

		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern bool Heap32ListNext(IntPtr hSnapshot, ref HEAPLIST32 lphl);

		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern bool Heap32First(IntPtr hSnapshot, ref HEAPENTRY32 lphe, uint th32ProcessID, uint th32HeapID);

		[DllImport("toolhelp.dll", SetLastError = true)]
		public static extern bool Heap32Next(IntPtr hSnapshot, ref HEAPENTRY32 lphe);
	}
}
