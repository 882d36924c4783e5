/*
 * Wraps Win32 file, directory, attribute, time, lock and disk-space calls so that temporary device
 * errors are retried instead of failing at once. Most wrappers run the same loop. Each one calls
 * the native function and reads the last Win32 error straight away. On success it returns with
 * error set to 0; otherwise it asks a FileIoFailure created for that call whether to retry, and
 * sleeps DefaultSleepTime between attempts. Most results come back through an out error code where
 * 0 means success, and GetException turns such a code into a .NET exception. CopyFile and the time
 * setters chain several wrappers and skip the remaining steps once one fails.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Ralranor.Native;
using Ralranor.Infrastructure;

namespace Ralranor.Io
{
	internal sealed class FileIo
	{
		internal const int DefaultBufferSize = 8192; // muss Faktor 4096 sein!
		/// <summary>
		/// Pause between retry attempts; together with the counters in FileIoFailure it sets the
		/// total wait, for example 20 pauses of 500 ms make about 10 seconds.
		/// </summary>
		private const int DefaultSleepTime = 500; // 500 ms

		/// <summary>
		/// Retry budget for one wrapper call: it remembers the last error code and how many times
		/// in a row that code came back. A new instance starts with LastError 0, so a first nonzero
		/// error counts as a change and sets the counter to 0.
		/// </summary>
		internal class FileIoFailure
		{
			private int m_LastError;
			private int m_SameErrorCounter;

			public int LastError
			{
				get
				{
					return m_LastError;
				}
			}

			private int SameErrorCounter
			{
				get
				{
					return m_SameErrorCounter;
				}
			}

			/// <summary>
			/// Records the error and decides whether another attempt is allowed. Device and media
			/// errors allow 20 repeats; invalid data, end of file, disk full and directory not
			/// empty allow 10; any other code stops at once. Trace with ERROR_NOT_READY every time:
			/// attempts 1 to 20 see counter 0 to 19 and get true, and attempt 21 sees 20 and gets
			/// false, after 20 sleeps. The limit counts only consecutive repeats of the same code.
			/// </summary>
			public bool CanRetry(int error)
			{
				if ((error == (int)Win32Errors.ERROR_GEN_FAILURE) ||
					(error == (int)Win32Errors.ERROR_BAD_UNIT) ||
					(error == (int)Win32Errors.ERROR_NOT_READY) ||
					(error == (int)Win32Errors.ERROR_MEDIA_NOT_AVAILABLE) ||
					(error == (int)Win32Errors.ERROR_DEVICE_NOT_AVAILABLE))
				{
					SetError(error);
					return (SameErrorCounter < 20); // insgesamt ca. 10 Sekunden
				}
				if ((error == (int)Win32Errors.ERROR_INVALID_DATA) ||
					(error == (int)Win32Errors.ERROR_HANDLE_EOF) ||
					(error == (int)Win32Errors.ERROR_DISK_FULL))
				{
					SetError(error);
					return (SameErrorCounter < 10); // insgesamt ca. 5 Sekunden
				}
				if (error == (int)Win32Errors.ERROR_DIR_NOT_EMPTY)
				{
					SetError(error);
					return (SameErrorCounter < 10); // insgesamt ca. 5 Sekunden
				}

				SetError(error);
				return false;
			}

			private void SetError(int error)
			{
				if (error == LastError)
					m_SameErrorCounter++;
				else
				{
					m_LastError = error;
					m_SameErrorCounter = 0;
				}
			}
		}

		/// <summary>
		/// Classifies a code as a device or medium problem; it matches the first retry group of
		/// CanRetry plus ERROR_DEVICE_REMOVED, which CanRetry does not retry.
		/// </summary>
		internal static bool IsDiskFailure(int lastError)
		{
			return (
				(lastError == (int)Win32Errors.ERROR_GEN_FAILURE) ||
				(lastError == (int)Win32Errors.ERROR_BAD_UNIT) ||
				(lastError == (int)Win32Errors.ERROR_NOT_READY) ||
				(lastError == (int)Win32Errors.ERROR_DEVICE_REMOVED) ||
				(lastError == (int)Win32Errors.ERROR_MEDIA_NOT_AVAILABLE) ||
				(lastError == (int)Win32Errors.ERROR_DEVICE_NOT_AVAILABLE)
				);
		}

		/// <summary>
		/// Win32 reports a failed handle as null or as INVALID_HANDLE_VALUE (-1) depending on the
		/// function, so both are rejected here.
		/// </summary>
		internal static bool IsValidHandle(IntPtr handle)
		{
			return ((handle != IntPtr.Zero) && (handle != new IntPtr(-1)));
		}

		/// <summary>
		/// Passes an empty name, so mapped messages show an empty &lt;&gt; and the fallback message
		/// shows unbekannt for the path.
		/// </summary>
		internal static Exception GetException(int error, string callingFunction)
		{
			return GetException("", error, callingFunction);
		}

		/// <summary>
		/// Maps common Win32 codes to the matching .NET exception type with a German message naming
		/// the path. Any other code becomes an IOException that shows the code as eight hex digits
		/// plus the calling function, with unbekannt for a null or empty name or function; for
		/// example code 1234 from Read prints 0x000004d2 in &lt;Read()&gt;.
		/// </summary>
		internal static Exception GetException(string name, int error, string callingFunction)
		{
			switch ((Win32Errors)error)
			{
				case Win32Errors.ERROR_FILE_NOT_FOUND:
					{
						return new FileNotFoundException(string.Format("Datei <{0}> nicht gefunden", name), name);
					}
				case Win32Errors.ERROR_PATH_NOT_FOUND:
					{
						return new DirectoryNotFoundException(string.Format("Verzeichnis <{0}> nicht gefunden", name));
					}
				case Win32Errors.ERROR_ACCESS_DENIED:
					{
						return new UnauthorizedAccessException(string.Format("Zugriff auf <{0}> verweigert", name));
					}
				case Win32Errors.ERROR_FILE_EXISTS:
					{
						return new IOException(string.Format("Datei <{0}> konnte nicht erstellt werden. Datei existiert bereits", name));
					}
				case Win32Errors.ERROR_FILENAME_EXCED_RANGE:
					{
						return new PathTooLongException(string.Format("Pfad <{0}> ist zu lang", name));
					}
				case Win32Errors.ERROR_INVALID_PARAMETER:
					{
						return new IOException("Ungültiger Parameter");
					}
			}
			
			return new IOException(string.Format("Unbekannter Fehler <0x{0:x8}> in <{1}()> beim Zugriff auf <{2}>",
				error,
				((callingFunction != null) && (callingFunction.Length > 0)) ? callingFunction : "unbekannt",
				((name != null) && (name.Length > 0)) ? name : "unbekannt"));
		}


		/// <summary>
		/// Starts a search for mask and fills findData.FlatStruct with the first entry. On success
		/// findHandle must be passed on to FindNextFile and finally to FindClose; on failure error
		/// holds the code.
		/// </summary>
		internal static bool FindFirstFile(string mask, out IntPtr findHandle, WinApi.Win32FindData findData, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				findHandle = WinApi.FindFirstFileEx(mask, WinApi.FileInfoLevel.FindExInfoStandard, findData.FlatStruct, WinApi.FileSearchOps.FindExSearchNameMatch, null, 0);
				// The last error must be read directly after the native call, before another call
				// can overwrite it; on success it is cleared to 0 because the API may leave an old
				// value behind.
				error = Marshal.GetLastWin32Error();

				if (IsValidHandle(findHandle))
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Advances the search and writes the next entry into the same findData. The end of the
		/// listing comes back as false with the no-more-files code, which is outside the retry
		/// lists, so it returns on the first attempt.
		/// </summary>
		internal static bool FindNextFile(IntPtr findHandle, WinApi.Win32FindData findData, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.FindNextFile(findHandle, findData.FlatStruct);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Releases a handle from FindFirstFile; such a search handle goes here and not to Close.
		/// </summary>
		internal static bool FindClose(IntPtr findHandle, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.FindClose(findHandle);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Creates one directory with default security. An existing directory or a missing parent
		/// fails without retry, because those codes are outside the retry lists.
		/// </summary>
		internal static bool CreateDirectory(string path, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.CreateDirectory(path, IntPtr.Zero);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// ERROR_DIR_NOT_EMPTY is in the retry lists, so a directory whose entries are still being
		/// removed gets up to 10 more attempts.
		/// </summary>
		internal static bool RemoveDirectory(string path, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.RemoveDirectory(path);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Reads into a buffer of MAX_PATH + 1 characters and takes the nonzero return value as the
		/// number of characters written; path is null on failure.
		/// </summary>
		internal static bool GetCurrentDirectory(out string path, out int error)
		{
			FileIoFailure failure = new FileIoFailure();
			char[] buffer = new char[WinApi.MAX_PATH + 1];

			for ( ; ; )
			{
				int success = WinApi.GetCurrentDirectoryW(buffer.Length, buffer);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					path = new string(buffer, 0, success);
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false)
				{
					path = null;
					return false;
				}

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Changes the process-wide current directory, which affects relative paths in every
		/// thread.
		/// </summary>
		internal static bool SetCurrentDirectory(string path, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.SetCurrentDirectoryW(path);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Opens without extra flags or attributes.
		/// </summary>
		internal static IntPtr Open(string name, FileMode mode, FileAccess access, FileShare share, bool async, out int error)
		{
			return Open(name, mode, access, share, 0, async, out error);
		}

		/// <summary>
		/// Converts the .NET mode, access and share values through WinApi and passes attributes as
		/// the flags-and-attributes argument, with no security attributes and no template. On
		/// failure it returns IntPtr.Zero, not -1. The caller owns the returned handle and releases
		/// it with Close.
		/// </summary>
		internal static IntPtr Open(string name, FileMode mode, FileAccess access, FileShare share, uint attributes, bool async, out int error)
		{
			IntPtr handle;
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				handle = (IntPtr)WinApi.CreateFile(name,
					WinApi.FromFileAccess(access),
					WinApi.FromFileShare(share),
					IntPtr.Zero,
					WinApi.FromFileMode(mode),
					attributes,
					0);

				error = Marshal.GetLastWin32Error();
				if (IsValidHandle(handle))
				{
					error = 0;
					break;
				}

				if (failure.CanRetry(error) == false) return IntPtr.Zero;

				Thread.Sleep(DefaultSleepTime);
			}

			return handle;
		}

		/// <summary>
		/// Positions relative to the start of the file.
		/// </summary>
		internal static long Seek(IntPtr handle, long position, out int error)
		{
			return Seek(handle, position, WinApi.MoveMethodes.FILE_BEGIN, out error);
		}

		/// <summary>
		/// Returns the new absolute position, or -1 on failure. Unlike most wrappers, it reads the
		/// last error only after a failed call.
		/// </summary>
		internal static long Seek(IntPtr handle, long position, WinApi.MoveMethodes moveMethod, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				long newPosition = 0;
				if (WinApi.SetFilePointerEx(handle, position, ref newPosition, moveMethod) != 0)
				{
					error = 0;
					return newPosition;
				}

				error = Marshal.GetLastWin32Error();
				if (failure.CanRetry(error) == false) return -1;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// GetFileSize returns the low 32 bits and writes the high 32 bits to lengthHigh; for
		/// example high 1 and low 16 give 4294967296 + 16 = 4294967312. 0xFFFFFFFF in the low part
		/// is the API's failure marker, and -1 is returned once retries end.
		/// </summary>
		internal static long GetLength(IntPtr handle, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				uint lengthHigh = 0;
				uint lengthLow = WinApi.GetFileSize(handle, ref lengthHigh);
				error = Marshal.GetLastWin32Error();

				if (lengthLow != 0xFFFFFFFF)
				{
					error = 0;
					return ((long)lengthLow + ((long)lengthHigh << 32));
				}

				if (failure.CanRetry(error) == false) return -1;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Moves the file pointer to length and makes that the end of file, which truncates or
		/// extends the file; the pointer stays at length afterwards. If the seek fails, its error
		/// is kept and SetEndOfFile is not called.
		/// </summary>
		internal static void SetLength(IntPtr handle, long length, out int error)
		{
			Seek(handle, length, out error);

			if (error == 0)
			{
				FileIoFailure failure = new FileIoFailure();

				for ( ; ; )
				{
					int success = WinApi.SetEndOfFile(handle);
					error = Marshal.GetLastWin32Error();

					if (success != 0)
					{
						error = 0;
						return;
					}

					if (failure.CanRetry(error) == false) return;

					Thread.Sleep(DefaultSleepTime);
				}
			}
		}


		/// <summary>
		/// Reads up to count bytes into buffer at offset and returns the number read, 0 at end of
		/// file or -1 on failure.
		/// </summary>
		internal static unsafe int Read(IntPtr handle, byte[] buffer, int offset, int count, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success;
				int bytesRead = 0;
				// With offset 0 the array is marshalled directly; otherwise the element at offset
				// is pinned with fixed so ReadFile writes into the middle of the array. The
				// pointer is valid only inside the fixed block, so the error is read there too.
				if (offset == 0)
				{
					success = WinApi.ReadFile(handle, buffer, count, ref bytesRead, IntPtr.Zero);
					error = Marshal.GetLastWin32Error();
				}
				else
				{
					fixed (byte* bufferPtr = &buffer[offset])
					{
						success = WinApi.ReadFile(handle, bufferPtr, count, ref bytesRead, IntPtr.Zero);
						error = Marshal.GetLastWin32Error();
					}
				}

				if (success != 0)
				{
					error = 0;
					return bytesRead;
				}
				// A failed read that still moved some bytes rewinds the file pointer by that
				// amount, so the next attempt starts at the same position and no data is skipped.
				// If the rewind fails, the method gives up with -1.
				if (bytesRead > 0)
				{
					int errorHelper;
					Seek(handle, -bytesRead, WinApi.MoveMethodes.FILE_CURRENT, out errorHelper);
					if (errorHelper != 0) return -1;
				}

				if (failure.CanRetry(error) == false) return -1;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Writes count bytes from buffer at offset; the outcome is reported only through error,
		/// where 0 means the WriteFile call succeeded.
		/// </summary>
		internal static unsafe void Write(IntPtr handle, byte[] buffer, int offset, int count, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success;
				int bytesWritten = 0;
				if (offset == 0)
				{
					success = WinApi.WriteFile(handle, buffer, count, ref bytesWritten, IntPtr.Zero);
					error = Marshal.GetLastWin32Error();
				}
				else
				{
					fixed (byte* bufferPtr = &buffer[offset])
					{
						success = WinApi.WriteFile(handle, bufferPtr, count, ref bytesWritten, IntPtr.Zero);
						error = Marshal.GetLastWin32Error();
					}
				}

				if (success != 0)
				{
					error = 0;
					return;
				}
				// A partial write is rewound the same way as in Read, so a retry rewrites those
				// bytes at the same offset.
				if (bytesWritten > 0)
				{
					int errorHelper;
					Seek(handle, -bytesWritten, WinApi.MoveMethodes.FILE_CURRENT, out errorHelper);
					if (errorHelper != 0) return;
				}

				if (failure.CanRetry(error) == false) return;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Forces data buffered for the handle out to the device.
		/// </summary>
		internal static void Flush(IntPtr handle, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.FlushFileBuffers(handle);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return;
				}

				if (failure.CanRetry(error) == false) return;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Closes a handle from Open; after a successful close the handle must not be used again.
		/// </summary>
		internal static void Close(IntPtr handle, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.CloseHandle(handle);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return;
				}

				if (failure.CanRetry(error) == false) return;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		internal static bool DeleteFile(string path, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.DeleteFile(path);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Copies source to destination chunk by chunk and then gives the copy the attributes of
		/// the source. Each step is chained through success, so later steps are skipped after a
		/// failure and error keeps the code of the step that failed. The destination is created or
		/// truncated and opened with no sharing.
		/// </summary>
		internal static bool CopyFile(string source, string destination, int bufferSize, out int error)
		{
			bool success = true;
			bool fileCreated = false;
			IntPtr sourceHandle = IntPtr.Zero;
			IntPtr destinationHandle = IntPtr.Zero;

			// Attribute der Datei ermitteln
			FileAttributes fileAttributes = GetFileAttributes(source, out error);
			success = success && (error == 0);

			success = success && IsValidHandle(sourceHandle = Open(source, FileMode.Open, FileAccess.Read, FileShare.Read, false, out error));
			success = success && IsValidHandle(destinationHandle = Open(destination, FileMode.Create, FileAccess.Write, FileShare.None, false, out error));
			// The destination counts as created only when both files opened, and that decides the
			// cleanup delete at the end.
			fileCreated = success;

			// Datei kopieren
			if (success)
			{
				byte[] buffer = new byte[bufferSize];
				// Copies until Read returns 0 at end of file; each write uses only the bytes
				// actually read, so a short last chunk is not padded.
				for (; success; )
				{
					int bytesRead = Read(sourceHandle, buffer, 0, buffer.Length, out error);
					if (error == 0)
					{
						if (bytesRead == 0) break;

						Write(destinationHandle, buffer, 0, bytesRead, out error);
						success = (error == 0);
					}
					else
						success = false;
				}
			}

			// Both handles are closed even after a failure, but a close code is copied into error
			// only while every step so far has succeeded, so an earlier failure code is kept.
			if (IsValidHandle(sourceHandle))
			{
				int errorHelper;
				Close(sourceHandle, out errorHelper);
				success = success && ((error = errorHelper) == 0);
			}
			if (IsValidHandle(destinationHandle))
			{
				int errorHelper;
				Close(destinationHandle, out errorHelper);
				success = success && ((error = errorHelper) == 0);
			}

			// Attribute der Datei setzen
			success = success && SetFileAttributes(destination, fileAttributes, out error);

			// Cleanup writes to a separate error variable, so the reported code stays the one that
			// caused the failure.
			if ((success == false) && (fileCreated == true))
			{
				int errorHelper;
				DeleteFile(destination, out errorHelper);
			}

			return success;
		}

		/// <summary>
		/// Renames or moves a file in one call; a destination that already exists fails without
		/// retry.
		/// </summary>
		internal static bool MoveFile(string source, string destination, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.MoveFile(source, destination);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// True for files and directories alike, since only the success of GetFileAttributes is
		/// checked.
		/// </summary>
		internal static bool Exists(string path, out int error)
		{
			GetFileAttributes(path, out error);
			return (error == 0);
		}

		/// <summary>
		/// A directory at path gives false with error 0, which callers can tell apart from a
		/// missing path.
		/// </summary>
		internal static bool ExistsFile(string path, out int error)
		{
			FileAttributes result = GetFileAttributes(path, out error);
			if (error != 0) return false;

			if ((result & FileAttributes.Directory) != 0) return false;

			return true;
		}

		/// <summary>
		/// A missing entry is reported as ERROR_PATH_NOT_FOUND, so GetException yields
		/// DirectoryNotFoundException instead of FileNotFoundException.
		/// </summary>
		internal static bool ExistsDirectory(string path, out int error)
		{
			FileAttributes result = GetFileAttributes(path, out error);
			if (error != 0)
			{
				if (error == (int)Win32Errors.ERROR_FILE_NOT_FOUND)
					error = (int)Win32Errors.ERROR_PATH_NOT_FOUND;
				return false;
			}

			if ((result & FileAttributes.Directory) == 0) return false;

			return true;
		}

		/// <summary>
		/// Fills a fresh record through GetFileAttributesEx with info level 0, the standard level;
		/// the time getters below read their values from it.
		/// </summary>
		internal static bool GetFileAttributeData(string path, out WinApi.Win32FileAttributeData attributeData, out int error)
		{
			FileIoFailure failure = new FileIoFailure();
			attributeData = new WinApi.Win32FileAttributeData();

			for ( ; ; )
			{
				int success = WinApi.GetFileAttributesEx(path, 0, attributeData.FlatStruct);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// 0xFFFFFFFF is the API's invalid-attributes marker. On failure 0 is returned, so callers
		/// must check error rather than the value.
		/// </summary>
		internal static FileAttributes GetFileAttributes(string path, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				uint result = WinApi.GetFileAttributes(path);
				error = Marshal.GetLastWin32Error();

				if (result != 0xFFFFFFFF)
				{
					error = 0;
					return WinApi.ToFileAttributes((WinApi.FileAttributes)result);
				}

				if (failure.CanRetry(error) == false) return 0;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		internal static bool SetFileAttributes(string path, FileAttributes attributes, out int error)
		{
			FileIoFailure failure = new FileIoFailure();
			uint attribs = (uint)WinApi.FromFileAttributes(attributes);

			for ( ; ; )
			{
				int success = WinApi.SetFileAttributes(path, attribs);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// DateTime.MinValue marks a time to leave alone and is passed as null, which the Win32
		/// call treats as no change, so one call can set just one of the three times.
		/// </summary>
		internal static bool SetFileTime(IntPtr handle, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, out int error)
		{
			FileIoFailure failure = new FileIoFailure();
			byte[] creation = creationTime != DateTime.MinValue ? WinApi.ToFileTime(creationTime) : null;
			byte[] access = lastAccessTime != DateTime.MinValue ? WinApi.ToFileTime(lastAccessTime) : null;
			byte[] write = lastWriteTime != DateTime.MinValue ? WinApi.ToFileTime(lastWriteTime) : null;

			for ( ; ; )
			{
				int success = WinApi.SetFileTime(handle, creation, access, write);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return true;
				}

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Returns the time for file time 0 when the lookup fails; only error tells the caller
		/// which case applies.
		/// </summary>
		internal static DateTime GetCreationTime(string path, out int error)
		{
			WinApi.Win32FileAttributeData attributeData;
			if (GetFileAttributeData(path, out attributeData, out error) == false)
				return DateTime.FromFileTime(0);

			return attributeData.CreationTime;
		}

		internal static DateTime GetLastAccessTime(string path, out int error)
		{
			WinApi.Win32FileAttributeData attributeData;
			if (GetFileAttributeData(path, out attributeData, out error) == false)
				return DateTime.FromFileTime(0);

			return attributeData.LastAccessTime;
		}

		internal static DateTime GetLastWriteTime(string path, out int error)
		{
			WinApi.Win32FileAttributeData attributeData;
			if (GetFileAttributeData(path, out attributeData, out error) == false)
				return DateTime.FromFileTime(0);

			return attributeData.LastWriteTime;
		}

		/// <summary>
		/// Opens the file for writing with write sharing, sets one time and closes the handle. When
		/// the handle was opened, error ends up holding the result of Close, while the return value
		/// reflects only the open and the time change.
		/// </summary>
		internal static bool SetCreationTime(string path, DateTime creationTime, out int error)
		{
			IntPtr handle;
			bool success = IsValidHandle(handle = Open(path, FileMode.Open, FileAccess.Write, FileShare.Write, false, out error));
			success = success && SetFileTime(handle, creationTime, DateTime.MinValue, DateTime.MinValue, out error);
			if (IsValidHandle(handle)) Close(handle, out error);

			return success;
		}

		internal static bool SetLastAccessTime(string path, DateTime lastAccessTime, out int error)
		{
			IntPtr handle;
			bool success = IsValidHandle(handle = Open(path, FileMode.Open, FileAccess.Write, FileShare.Write, false, out error));
			success = success && SetFileTime(handle, DateTime.MinValue, lastAccessTime, DateTime.MinValue, out error);
			if (IsValidHandle(handle)) Close(handle, out error);

			return success;
		}

		internal static bool SetLastWriteTime(string path, DateTime lastWriteTime, out int error)
		{
			IntPtr handle;
			bool success = IsValidHandle(handle = Open(path, FileMode.Open, FileAccess.Write, FileShare.Write, false, out error));
			success = success && SetFileTime(handle, DateTime.MinValue, DateTime.MinValue, lastWriteTime, out error);
			if (IsValidHandle(handle)) Close(handle, out error);

			return success;
		}

		/// <summary>
		/// Same as SetCreationTime, but FILE_FLAG_BACKUP_SEMANTICS goes into the attributes
		/// argument, because Windows opens a directory handle only with that flag.
		/// </summary>
		internal static bool SetCreationTimeDirectory(string path, DateTime creationTime, out int error)
		{
			IntPtr handle;
			bool success = IsValidHandle(handle = Open(path, FileMode.Open, FileAccess.Write, FileShare.Write, (uint)WinApi.CreateFileAttributes.FILE_FLAG_BACKUP_SEMANTICS, false, out error));
			success = success && SetFileTime(handle, creationTime, DateTime.MinValue, DateTime.MinValue, out error);
			if (IsValidHandle(handle)) Close(handle, out error);

			return success;
		}

		internal static bool SetLastAccessTimeDirectory(string path, DateTime lastAccessTime, out int error)
		{
			IntPtr handle;
			bool success = IsValidHandle(handle = Open(path, FileMode.Open, FileAccess.Write, FileShare.Write, (uint)WinApi.CreateFileAttributes.FILE_FLAG_BACKUP_SEMANTICS, false, out error));
			success = success && SetFileTime(handle, DateTime.MinValue, lastAccessTime, DateTime.MinValue, out error);
			if (IsValidHandle(handle)) Close(handle, out error);

			return success;
		}

		internal static bool SetLastWriteTimeDirectory(string path, DateTime lastWriteTime, out int error)
		{
			IntPtr handle;
			bool success = IsValidHandle(handle = Open(path, FileMode.Open, FileAccess.Write, FileShare.Write, (uint)WinApi.CreateFileAttributes.FILE_FLAG_BACKUP_SEMANTICS, false, out error));
			success = success && SetFileTime(handle, DateTime.MinValue, DateTime.MinValue, lastWriteTime, out error);
			if (IsValidHandle(handle)) Close(handle, out error);

			return success;
		}

		/// <summary>
		/// Locks length bytes from position; LockFile takes each 64-bit value as low and high
		/// 32-bit halves, so position 4294967312 becomes low 16 and high 1. A range that is already
		/// locked fails with a code outside the retry lists and returns on the first attempt.
		/// </summary>
		internal static void Lock(IntPtr handle, long position, long length, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.LockFile(
					handle,
					(uint)(position & 0xFFFFFFFF),
					(uint)((position >> 32) & 0xFFFFFFFF),
					(uint)(length & 0xFFFFFFFF),
					(uint)((length >> 32) & 0xFFFFFFFF)
					);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return;
				}

				if (failure.CanRetry(error) == false) return;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Needs the same position and length as the matching Lock, since Win32 unlocks only an
		/// exactly matching range.
		/// </summary>
		internal static void Unlock(IntPtr handle, long position, long length, out int error)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				int success = WinApi.UnlockFile(
					handle,
					(uint)(position & 0xFFFFFFFF),
					(uint)((position >> 32) & 0xFFFFFFFF),
					(uint)(length & 0xFFFFFFFF),
					(uint)((length >> 32) & 0xFFFFFFFF)
					);
				error = Marshal.GetLastWin32Error();

				if (success != 0)
				{
					error = 0;
					return;
				}

				if (failure.CanRetry(error) == false) return;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Reports space for the volume that holds path; there is no error output, so the failure
		/// code stays inside this method.
		/// </summary>
		internal static bool GetFreeDiskSpaceEx(string path, out ulong freeBytesAvailableToCaller, out ulong totalNumberOfBytes, out ulong totalNumberOfFreeBytes)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				bool success = WinApi.GetDiskFreeSpaceEx(path, out freeBytesAvailableToCaller, out totalNumberOfBytes, out totalNumberOfFreeBytes);
				int error = Marshal.GetLastWin32Error();

				if (success) return true;

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}

		/// <summary>
		/// Free bytes follow as numberOfFreeClusters × sectorsPerCluster × bytesPerSector.
		/// </summary>
		internal static bool GetFreeDiskSpace(string path, out ulong sectorsPerCluster, out ulong bytesPerSector, out ulong numberOfFreeClusters, out ulong totalNumberOfClusters)
		{
			FileIoFailure failure = new FileIoFailure();

			for ( ; ; )
			{
				bool success = WinApi.GetDiskFreeSpace(path, out sectorsPerCluster, out bytesPerSector, out numberOfFreeClusters, out totalNumberOfClusters);
				int error = Marshal.GetLastWin32Error();

				if (success) return true;

				if (failure.CanRetry(error) == false) return false;

				Thread.Sleep(DefaultSleepTime);
			}
		}
	}
}
