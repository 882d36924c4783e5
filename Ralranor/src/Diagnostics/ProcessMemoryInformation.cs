using System;
using Ralranor.Native.ToolHelp;

namespace Ralranor.Diagnostics
{
	/// <summary>
	/// Stores the memory usage for a Process
	/// </summary>
	public class ProcessMemoryInformation
	{
		/// <summary>
		/// Name of the process
		/// </summary>
		private string processName;
		
		/// <summary>
		/// Info about the memory usage
		/// </summary>
		private HEAPENTRY32[] heapInfos;	

		/// <summary>
		/// Memory used by heaps
		/// </summary>
		private ulong heapMemoryUsage;
		
		/// <summary>
		/// Process Name
		/// </summary>
		public string ProcessName 
		{
			get
			{
				return processName;
			}
			set
			{
				processName = value;
			}
		}

		/// <summary>
		/// Informations about the memory usage 
		/// </summary>
		public HEAPENTRY32[] HeapInfos
		{
			get
			{
				return heapInfos;
			}
			set
			{
				// Reference comparison: assigning the same array again does not recalculate the
				// sum, even if its contents have changed.
				if (heapInfos != value)
				{
					heapInfos = value;
					CallculateHeapSize();
				}
			}
		}


		/// <summary>
		/// Memory used by heaps
		/// </summary>
		public ulong HeapMemoryUsage
		{
			get
			{
				return heapMemoryUsage;
			}
		}

		/// <summary>
		/// Get the size of used heap blocks
		/// </summary>
		private void CallculateHeapSize()
		{
			// Null and empty arrays both give a usage of 0.
			if (heapInfos == null || heapInfos.Length == 0)
			{
				heapMemoryUsage = 0;
				return;
			}

			ulong currentHeapSize = 0;
			foreach(HEAPENTRY32 heapEntry in heapInfos)
			{
				// Adds up the raw block sizes in bytes. Example: blocks of 4096 and 512 give 4608.
				currentHeapSize += heapEntry.dwBlockSize;
			}

			heapMemoryUsage = currentHeapSize;
		}
	
	}
}
