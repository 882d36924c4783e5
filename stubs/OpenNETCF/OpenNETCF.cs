// Stand-in for parts of the OpenNETCF Smart Device Framework (a .NET Compact Framework library that
// can't be had here). Only the members that Ralranor calls; the framework's own classes do the work.
using System;
using System.Runtime.InteropServices;

namespace OpenNETCF
{
	/// <summary>Enum helpers of the Compact Framework, here System.Enum.</summary>
	public static class EnumEx
	{
		public static Enum[] GetValues(Type enumType)
		{
			Array values = Enum.GetValues(enumType);
			Enum[] result = new Enum[values.Length];
			values.CopyTo(result, 0);
			return result;
		}

		public static object ToObject(Type enumType, object value)
		{
			return Enum.ToObject(enumType, value);
		}
	}
}

namespace OpenNETCF.Runtime.InteropServices
{
	/// <summary>Marshal helpers of the Compact Framework, here System.Runtime.InteropServices.Marshal.</summary>
	public static class MarshalEx
	{
		public static IntPtr AllocHGlobal(int cb)
		{
			return Marshal.AllocHGlobal(cb);
		}

		public static void Copy(byte[] source, int startIndex, IntPtr destination, int length)
		{
			Marshal.Copy(source, startIndex, destination, length);
		}
	}
}

namespace OpenNETCF.Diagnostics
{
	/// <summary>Version information of a file, here System.Diagnostics.FileVersionInfo.</summary>
	public class FileVersionInfo
	{
		private readonly System.Diagnostics.FileVersionInfo m_Info;

		private FileVersionInfo(System.Diagnostics.FileVersionInfo info)
		{
			m_Info = info;
		}

		public static FileVersionInfo GetVersionInfo(string fileName)
		{
			return new FileVersionInfo(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName));
		}

		public override string ToString()
		{
			return m_Info.ToString();
		}
	}

	/// <summary>Process helpers, here System.Diagnostics.Process.</summary>
	public static class Process
	{
		public static int GetCurrentProcessID()
		{
			return System.Diagnostics.Process.GetCurrentProcess().Id;
		}
	}
}
