/*
 * Loads resources embedded in an assembly by a namespace prefix and a name, returning them as a
 * stream, a bitmap, a byte array or a file on disk. Overloads without a prefix use "Ralranor", and
 * overloads without an assembly use the caller's assembly. All lookups go through
 * GetStreamInternal, which turns a missing resource or any exception into null.
 */
using System.IO;
using System.Reflection;
using System.Drawing;
using Ralranor.Io;

namespace Ralranor.Resources
{
	/// <summary>
	/// Summary description for ResourceHelper.
	/// </summary>
	public class ResourceHelper
	{
		/// <summary>
		/// The resource is looked up in the calling assembly under "Ralranor.&lt;name&gt;". The
		/// stream is opened only to test for existence and is closed at once.
		/// </summary>
		public static bool ExistsResource(string name)
		{
			Stream resourceStream = GetStreamInternal(name, "Ralranor", Assembly.GetCallingAssembly());
			if (resourceStream != null)
			{
				resourceStream.Close();
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// A null or empty prefix makes the name the full manifest name.
		/// </summary>
		public static bool ExistsResource(string name, string Namespace)
		{
			Stream resourceStream = GetStreamInternal(name, Namespace, Assembly.GetCallingAssembly());
			if (resourceStream != null)
			{
				resourceStream.Close();
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The caller owns the returned stream and must close it; it is null when the resource is
		/// missing.
		/// </summary>
		public static Stream GetStream(string name)
		{
			return GetStreamInternal(name, "Ralranor", Assembly.GetCallingAssembly());
		}

		public static Stream GetStream(string name, string Namespace)
		{
			return GetStreamInternal(name, Namespace, Assembly.GetCallingAssembly());
		}
		
		public static Stream GetStream(string name, string @namespace, Assembly assembly)
		{
			return GetStreamInternal(name, @namespace, assembly);
		}

		/// <summary>
		/// Returns null rather than throwing when the resource is missing or can't be decoded as an
		/// image.
		/// </summary>
		public static Image GetImage(string name)
		{
			return GetImageInternal(name, "Ralranor", Assembly.GetCallingAssembly());
		}

		public static Image GetImage(string name, string Namespace)
		{
			return GetImage(name, Namespace, Assembly.GetCallingAssembly());
		}

		public static Image GetImage(string name, string Namespace, Assembly assembly)
		{
			return GetImageInternal(name, Namespace, assembly);
		}

		public static byte[] GetData(string name)
		{
			return GetDataInternal(name, "Ralranor", Assembly.GetCallingAssembly());
		}

		public static byte[] GetData(string name, string Namespace)
		{
			return GetDataInternal(name, Namespace, Assembly.GetCallingAssembly());
		}

		public static byte[] GetData(string name, string @namespace, Assembly assembly)
		{
			return GetDataInternal(name, @namespace, assembly);
		}

		public static void SaveAsFile(string filename, string name)
		{
			using (Stream resourceStream = GetStreamInternal(name, "Ralranor", Assembly.GetCallingAssembly()))
			using (FileStreamEx file = FileEx.Create(filename))
			{
				// Copies in 4096-byte chunks until Read returns 0, so a 10000-byte resource is
				// written as 4096, 4096 and 1808 bytes.
				byte[] data = new byte[4096];
				while (true)
				{
					int bytes = resourceStream.Read(data, 0, data.Length);
					if (bytes <= 0)
						break;
					file.Write(data, 0, bytes);
				}
			}
		}

		public static void SaveAsFile(string filename, string name, string Namespace)
		{
			using (Stream resourceStream = GetStreamInternal(name, Namespace, Assembly.GetCallingAssembly()))
			using (FileStreamEx file = FileEx.Create(filename))
			{
				// Same chunked copy as the overload above, with an explicit prefix.
				byte[] data = new byte[4096];
				while (true)
				{
					int bytes = resourceStream.Read(data, 0, data.Length);
					if (bytes <= 0)
						break;
					file.Write(data, 0, bytes);
				}
			}
		}

		/// <summary>
		/// A null or empty namespace means the name is already the full manifest name. Otherwise
		/// "Ralranor" and "Icons.app.ico" give "Ralranor.Icons.app.ico". A missing resource or any
		/// exception yields null.
		/// </summary>
		private static Stream GetStreamInternal(string name, string Namespace, Assembly assembly)
		{
			try
			{
				string fullName;
				if (Namespace != null && Namespace.Length > 0)
				{
					fullName = string.Format("{0}.{1}", Namespace, name);
				}
				else
				{
					fullName = name;
				}
				return assembly.GetManifestResourceStream(fullName);
			}
			catch 
			{
				return null;
			}
		}

		private static Image GetImageInternal(string name, string Namespace, Assembly assembly)
		{
			try
			{
				// The using block closes the manifest stream once its bytes have been copied.
				using (Stream resourceStream = GetStreamInternal(name, Namespace, assembly))
				{
					// The bitmap reads from its own copy of the resource, which lives as long as it.
					return (resourceStream != null) ? new Bitmap(new MemoryStream(StreamHelper.ReadToEnd(resourceStream))) : null;
				}
			}
			catch 
			{
				return null;
			}
		}

		private static byte[] GetDataInternal(string name, string Namespace, Assembly assembly)
		{
			try
			{
				using (Stream resourceStream = GetStreamInternal(name, Namespace, assembly))
				{
					if (resourceStream != null)
					{
						// The buffer is sized from the stream's Length, so the whole resource
						// comes back as one array.
						byte[] data = new byte[resourceStream.Length];
						resourceStream.Read(data, 0, data.Length);
						return data;
					}
					else
					{
						return null;
					}
				}
			}
			catch 
			{
				return null;
			}
		}
	}
}
