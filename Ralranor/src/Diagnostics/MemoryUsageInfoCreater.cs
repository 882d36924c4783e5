using System;
using System.Collections;
using System.Runtime.InteropServices;
using Ralranor.Native;
using Ralranor.Native.ToolHelp;

namespace Ralranor.Diagnostics
{
	/// <summary>
	/// Creates Information About the memory usage of a process
	/// </summary>
	public class MemoryUsageInfoCreater
	{
		/// <summary>
		/// Creates Meminfo a  process
		/// </summary>
		/// <param name="procEntry">process entry of the process to examine</param>
		/// <returns>Information about the memory usage for a process</returns>
		public static ProcessMemoryInformation GetMemoryInfoFromProcess(PROCESSENTRY32 procEntry)
		{
			// save the PROCES snapshot handle
			IntPtr hProcSnap = WinApiToolHelp.CreateToolhelp32Snapshot(SnapshotFlags.SNAPHEAPLIST, procEntry.th32ProcessID);
			// -1 is the invalid handle value the snapshot call returns on failure.
			if (hProcSnap == new IntPtr(-1))
			{
				throw WinAPIException.CreateWithLastErrorCode("MemoryUsageInfoCreater.GetMemoryInfoFromProcess");
			}

			ArrayList arLoc = new ArrayList();
			// dwSize must be set before the first ToolHelp call, otherwise the call rejects the
			// structure.
			HEAPLIST32 heapListEntry = CreateHeaplist32();

			if (WinApiToolHelp.Heap32ListFirst(hProcSnap, ref heapListEntry))
			{
				do
				{
					// A fresh entry with dwSize set is needed for every heap, because the previous
					// walk has filled in the old one.
					HEAPENTRY32 heapEntry = CreateHeapEntry32();

					// now walk through the heap blockes
					if (WinApiToolHelp.Heap32First(hProcSnap, ref heapEntry, heapListEntry.th32ProcessID, heapListEntry.th32HeapID))
					{
						do
						{
							// HEAPENTRY32 is a struct, so each Add stores a copy before Heap32Next
							// overwrites heapEntry.
							arLoc.Add(heapEntry);
						} while (WinApiToolHelp.Heap32Next(hProcSnap, ref heapEntry));
					}
				} while (WinApiToolHelp.Heap32ListNext(hProcSnap, ref heapListEntry));
			}

			// clean up the used handle
			WinApiToolHelp.CloseToolhelp32Snapshot(hProcSnap);

			ProcessMemoryInformation info;
			info = new ProcessMemoryInformation();
			info.ProcessName = procEntry.Name;
			// Stored only through the property setter, which also computes HeapMemoryUsage.
			info.HeapInfos = (HEAPENTRY32[])arLoc.ToArray(typeof(HEAPENTRY32));
			return info;
		}


		/// <summary>
		/// Create ProccessInfo for all active processes
		/// </summary>
		/// <returns>process information for all processes</returns>
		public static ProcessMemoryInformation[] GetMemoryInfoFromAllProcess()
		{
			// Get all processes
			PROCESSENTRY32[] procEntryList = FindAllProcess();
			ArrayList alInfos = new ArrayList();

			foreach (PROCESSENTRY32 procEntry in procEntryList)
			{
				// A process whose snapshot fails is skipped, so the remaining processes are still
				// listed.
				try
				{
					alInfos.Add(GetMemoryInfoFromProcess(procEntry));
				}
				catch (WinAPIException)
				{
				}
			}

			return (ProcessMemoryInformation[])alInfos.ToArray(typeof(ProcessMemoryInformation));
		}


		/// <summary>
		///  Get a list of all available processes
		/// </summary>
		/// <returns>list of processEntries</returns>
		public static PROCESSENTRY32[] FindAllProcess()
		{
			// save the SNAPSHOT handle
			IntPtr procSnapHandle = WinApiToolHelp.CreateToolhelp32Snapshot(SnapshotFlags.SNAPPROCESS, 0);

			// create process entry
			byte[] procBuffer = new PROCESSENTRY32().ToByteArray();

			ArrayList temp = new ArrayList();

			try
			{
				// Zero means no entry; a failed snapshot handle also ends up here with an empty
				// result.
				if (WinApiToolHelp.Process32First(procSnapHandle, procBuffer) != 0)
				{
					do
					{
						temp.Add(new PROCESSENTRY32(procBuffer));
					} while (WinApiToolHelp.Process32Next(procSnapHandle, procBuffer) != 0);
				}
			}
			finally
			{
				// clean up the snapshot handle
				WinApiToolHelp.CloseToolhelp32Snapshot(procSnapHandle);
			}

			return (PROCESSENTRY32[])temp.ToArray(typeof(PROCESSENTRY32));
		}

		
		
		/// <summary>
		/// Creates a HEAPLIST32 with dwSize set to the size of the structure
		/// </summary>
		private static HEAPLIST32 CreateHeaplist32()
		{
			HEAPLIST32 heapListEntry = new HEAPLIST32();
			heapListEntry.dwSize = (uint)Marshal.SizeOf(heapListEntry);

			return heapListEntry;
		}

		/// <summary>
		/// Creates a HEAPENTRY32 with dwSize set to the size of the structure
		/// </summary>
		private static  HEAPENTRY32 CreateHeapEntry32()
		{
			HEAPENTRY32 heapEntry = new HEAPENTRY32();
			heapEntry.dwSize = (uint)Marshal.SizeOf(heapEntry);

			return heapEntry;
		}
		
	}
}
