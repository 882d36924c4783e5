using System;
using System.Runtime.InteropServices;

namespace Ralranor.Native.ToolHelp
{
	/// <summary>
	/// Beschreibung eines Speicherbereichs, wie VirtualQuery sie liefert.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct MEMORY_BASIC_INFORMATION
	{
		public UIntPtr BaseAddress;
		public UIntPtr AllocationBase;
		public uint AllocationProtect;
		public UIntPtr RegionSize;
		public uint State;
		public uint Protect;
		public uint Type;
	}
}
