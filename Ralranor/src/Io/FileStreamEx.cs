using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

namespace Ralranor.Io
{
	/// <summary>
	/// Buffered stream over a native file handle. One buffer serves both reads and writes.
	/// m_BufferStart is the file position of buffer byte 0, m_BufferOffset is the caller's position
	/// inside the buffer, m_BufferLength counts the valid bytes, and m_BufferDirty marks bytes not
	/// yet written.
	/// </summary>
	public sealed class FileStreamEx : Stream, System.IDisposable
	{
		/// <summary>
		/// Status of file.
		/// </summary>
		private IntPtr m_Handle = (IntPtr)(-1);
		private FileAccess m_Access;
		private bool m_CanSeek;
		private bool m_Owner;
		/// <summary>
		/// In append mode this holds the file end at open time. Seek refuses any position before
		/// it, so content that was already in the file cannot be overwritten.
		/// </summary>
		private long m_AppendStartPos;
		private string m_Name = "?";
		private bool m_Async;

		/// <summary>
		/// Buffer status.
		/// </summary>
		private byte[] m_Buffer;
		private int m_BufferSize;
		private int m_BufferLength;
		private int m_BufferOffset;
		private bool m_BufferDirty;
		private long m_BufferStart;

		private bool m_Disposed;

		/// <summary>
		/// By default the stream owns the handle, and disposing closes it.
		/// </summary>
		public FileStreamEx(IntPtr handle, FileAccess access)
			: this(handle, access, true, 0x2000, false)
		{
		}

		public FileStreamEx(IntPtr handle, FileAccess access, bool ownsHandle)
			: this(handle, access, ownsHandle, 0x2000, false)
		{
		}

		public FileStreamEx(IntPtr handle, FileAccess access, bool ownsHandle, int bufferSize)
			: this(handle, access, ownsHandle, bufferSize, false)
		{
		}

		public FileStreamEx(IntPtr handle, FileAccess access, bool ownsHandle, int bufferSize, bool isAsync)
			: this(handle, access, ownsHandle, bufferSize, isAsync, false)
		{
		}

		/// <summary>
		/// With noBuffering the buffer holds one byte and m_BufferSize is 0, so ReadByte reads
		/// straight from the handle. CanSeek is set to true without probing the handle.
		/// </summary>
		private FileStreamEx(IntPtr handle, FileAccess access, bool ownsHandle, int bufferSize, bool isAsync, bool noBuffering)
		{
			if (!FileIo.IsValidHandle(handle))
			{
				throw new System.ArgumentException("Ungültiges Handle");
			}
			if (access < FileAccess.Read || access > FileAccess.ReadWrite)
			{
				throw new System.ArgumentOutOfRangeException("Ungültiger Zugriffsmodus");
			}

			m_CanSeek = true;
			m_Handle = handle;
			m_Access = access;
			m_Owner = ownsHandle;
			m_Async = isAsync;

			InitBuffer(bufferSize, noBuffering);
			m_AppendStartPos = 0;
		}

		/// <summary>
		/// Append opens write-only, because an append stream cannot be read. All other modes open
		/// for reading and writing.
		/// </summary>
		public FileStreamEx(string name, FileMode mode)
			: this(name, mode, (mode == FileMode.Append) ? FileAccess.Write : FileAccess.ReadWrite, FileShare.Read, 0x2000, false)
		{
		}

		/// <summary>
		/// Write-only access shares nothing; any other access lets others read.
		/// </summary>
		public FileStreamEx(string name, FileMode mode, FileAccess access)
			: this(name, mode, access, (access == FileAccess.Write) ? FileShare.None : FileShare.Read, 0x2000, false)
		{
		}

		public FileStreamEx(string name, FileMode mode, FileAccess access, FileShare share)
			: this(name, mode, access, share, 0x2000, false)
		{
		}

		public FileStreamEx(string name, FileMode mode, FileAccess access, FileShare share, int bufferSize)
			: this(name, mode, access, share, bufferSize, false)
		{
		}

		public FileStreamEx(string name, FileMode mode, FileAccess access, FileShare share, int bufferSize, bool isAsync)
		{
			if (name == null)
			{
				throw new System.ArgumentNullException("name", "Ungültiger Dateiname");
			}
			if (name == "")
			{
				throw new System.ArgumentException("Ungültiger Dateiname");
			}
			if (bufferSize <= 0)
			{
				throw new System.ArgumentOutOfRangeException("bufferSize");
			}
			if (mode < FileMode.CreateNew || mode > FileMode.Append)
			{
				throw new System.ArgumentOutOfRangeException("bufferSize");
			}
			if (access < FileAccess.Read || access > FileAccess.ReadWrite)
			{
				throw new System.ArgumentOutOfRangeException("access");
			}
			if (share < FileShare.None || share > (FileShare.Read | FileShare.Write))
			{
				throw new System.ArgumentOutOfRangeException("access");
			}

			if (name.IndexOfAny(Path.InvalidPathChars) != -1)
			{
				throw new System.ArgumentException("Ungültiger Name");
			}

			// Names starting with \\.\ are device paths and skip the directory check.
			if (!name.StartsWith(@"\\.\") && DirectoryEx.Exists(name))
			{
				throw new UnauthorizedAccessException("Zugriff auf Verzeichnis <" + System.IO.Path.GetFullPath(name) + "> verweigert");
			}
			if (mode == FileMode.Append && (access & FileAccess.Read) == FileAccess.Read)
			{
				throw new System.ArgumentException("Stream kann im Append-Modus nicht gelesen werden");
			}
			// Without write access only Open and OpenOrCreate are accepted, because every other
			// mode creates or truncates the file.
			if ((access & FileAccess.Write) == 0 && mode != FileMode.Open && mode != FileMode.OpenOrCreate)
			{
				throw new System.ArgumentException("Ungültige Kombination Zugriff/Modus");
			}
			if (access == FileAccess.Read && mode != FileMode.Create && mode != FileMode.OpenOrCreate && mode != FileMode.CreateNew && !FileEx.Exists(name))
			{
				throw new FileNotFoundException("Datei <" + name + "> nicht vorhanden", name);
			}

			// A missing parent directory is reported with its full path. A bare file name has an
			// empty directory part and skips this check.
			if (mode == FileMode.CreateNew)
			{
				string dirName = Path.GetDirectoryName(name);
				string fullDirName = null;
				if (dirName != "")
				{
					if (!DirectoryEx.Exists(fullDirName = System.IO.Path.GetFullPath(dirName)))
					{
						throw new DirectoryNotFoundException("Verzeichnis <" + fullDirName + "> nicht vorhanden");
					}
				}
			}

			m_Name = name;

			int error;
			// This stays false, so BindHandle below is never reached. isAsync only changes how
			// Read and Write dispatch.
			bool shouldBindHandleToThreadPool = false;
			m_Handle = FileIo.Open(name, mode, access, share, shouldBindHandleToThreadPool, out error);

			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw FileIo.GetException(name, error, "FileStreamEx.ctor");
			}

			m_Access = access;
			m_Owner = true;
			m_CanSeek = true;
			m_Async = isAsync;

			if (shouldBindHandleToThreadPool)
			{
				ThreadPool.BindHandle(m_Handle);
			}

			// A read-only stream with the default buffer size shrinks its buffer to the file size,
			// but to no less than 1000 bytes. A 300-byte file gets 1000, a 5000-byte file gets
			// 5000, and a 20000-byte file keeps 8192. Length can be read before InitBuffer because
			// a fresh instance is never dirty.
			if (access == FileAccess.Read && CanSeek && bufferSize == 0x2000)
			{
				long fileSize = Length;
				if (bufferSize > fileSize)
				{
					bufferSize = (int) ((fileSize < 1000) ? 1000 : fileSize);
				}
			}

			InitBuffer(bufferSize, false);

			// The stream starts at the file end, and that end becomes the lower bound for every
			// later Seek.
			if (mode == FileMode.Append)
			{
				Seek(0, SeekOrigin.End);
				m_AppendStartPos = Position;
			}
			else
			{
				m_AppendStartPos = 0;
			}
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~FileStreamEx()
		{
			// The finalizer passes false, so flush and close errors are swallowed instead of
			// thrown.
			Dispose(false);
		}

		#region IStream

		/// <summary>
		/// Gets a value indicating whether the current stream supports reading.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return m_Access == FileAccess.Read || m_Access == FileAccess.ReadWrite;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports writing.
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return m_Access == FileAccess.Write || m_Access == FileAccess.ReadWrite;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports seeking.
		/// </summary>
		public override bool CanSeek
		{
			get
			{
				return m_CanSeek;
			}
		}

		/// <summary>
		/// Gets a value indicating how the file is opened (synchronous/asynchronous).
		/// </summary>
		public bool IsAsync
		{
			get
			{
				return m_Async;
			}
		}

		/// <summary>
		/// Gets the name
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		/// <summary>
		/// Gets the length in bytes of the stream.
		/// </summary>
		public override long Length
		{
			get
			{
				if (!FileIo.IsValidHandle(m_Handle))
				{
					throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
				}
				if (!CanSeek)
				{
					throw new System.NotSupportedException("Der Stream unterstützt keine Änderung der Position!");
				}

				FlushBufferIfDirty();

				int error;
				long length = FileIo.GetLength(m_Handle, out error);
				if (error != 0)
				{
					throw FileIo.GetException(Name, error, "FileStreamEx.get_Length");
				}
				return length;
			}
		}

		/// <summary>
		/// Gets or sets the position within the current stream.
		/// </summary>
		public override long Position
		{
			get
			{
				if (!FileIo.IsValidHandle(m_Handle))
				{
					throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
				}
				if (!CanSeek)
				{
					throw new System.NotSupportedException("Der Stream unterstützt keine Änderung der Position!");
				}

				// Position comes from buffer state alone, without a system call.
				return m_BufferStart + m_BufferOffset;
			}
			set
			{
				if (!FileIo.IsValidHandle(m_Handle))
				{
					throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
				}
				if (!CanSeek)
				{
					throw new System.NotSupportedException("Der Stream unterstützt keine Änderung der Position!");
				}
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("Eine negative Position ist ungültig!");
				}

				Seek(value, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Gets the Win32 file handle.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				return m_Handle;
			}
		}

		/// <summary>
		/// Reads a block of bytes from the stream and writes the data in a given buffer.
		/// </summary>
		private int ReadInternal(byte[] buffer, int offset, int count)
		{
			// Buffered bytes are served first. The remainder is read straight from the file when
			// it exceeds the buffer size, otherwise through one refill. With an 8192-byte buffer
			// holding 100 unread bytes, asking for 9000 copies 100 and reads 8900 directly, while
			// asking for 5000 copies 100, refills once and copies up to 4900.
			int n = 0;
			int num2 = ReadSegment(buffer, offset, count);
			n += num2;
			if ((count -= num2) == 0)
			{
				return n;
			}
			if (count > m_BufferSize)
			{
				// The flush writes any pending bytes and moves m_BufferStart to Position. Adding
				// the bytes read directly keeps Position in step.
				FlushBuffer();
				num2 = ReadData(m_Handle, buffer, offset + n, count);
				m_BufferStart += num2;
			}
			else
			{
				RefillBuffer();
				num2 = ReadSegment(buffer, offset + n, count);
			}
			n += num2;
			return n;
		}

		/// <summary>
		/// Writes a block of bytes to the current stream using data read from a buffer.
		/// </summary>
		private void WriteInternal(byte[] buffer, int offset, int count)
		{
			int error;

			// Writes larger than the buffer bypass it once pending bytes are flushed. Smaller
			// writes fill the buffer and flush each time it becomes full.
			if (count > m_BufferSize)
			{
				FlushBuffer();
				FileIo.Write(m_Handle, buffer, offset, count, out error);
				if (error != 0)
				{
					throw FileIo.GetException(Name, error, "FileStreamEx.WriteInternal");
				}
				m_BufferStart += count;
			}
			else
			{
				int num = 0;
				while (count > 0)
				{

					int num2 = WriteSegment(buffer, offset + num, count);
					num += num2;
					if ((count -= num2) == 0)
					{
						break;
					}
					FlushBuffer();
				}
			}
		}

		/// <summary>
		/// Reads the bytes from the current buffer and writes them to a byte array.
		/// </summary>
		private int ReadSegment(byte[] buffer, int offset, int count)
		{
			if (count > m_BufferLength - m_BufferOffset)
			{
				count = m_BufferLength - m_BufferOffset;
			}
			if (count > 0)
			{
				Buffer.BlockCopy(m_Buffer, m_BufferOffset, buffer, offset, count);
				m_BufferOffset += count;
			}
			return count;
		}

		/// <summary>
		/// Writes the data to buffer.
		/// </summary>
		private int WriteSegment(byte[] buffer, int offset, int count)
		{
			if (count > (m_BufferSize - m_BufferOffset))
			{
				count = m_BufferSize - m_BufferOffset;
			}
			if (count > 0)
			{
				Buffer.BlockCopy(buffer, offset, m_Buffer, m_BufferOffset, count);
				m_BufferOffset += count;
				if (m_BufferOffset > m_BufferLength)
				{
					m_BufferLength = m_BufferOffset;
				}
				m_BufferDirty = true;
			}
			return count;
		}

		private void FlushBuffer()
		{
			if (m_BufferDirty)
			{
				int error;
				if (CanSeek)
				{
					// This seeks back to m_BufferStart because, after a refill, the native file
					// pointer sits at the end of the block that was read, not at the buffer start.
					FileIo.Seek(m_Handle, m_BufferStart, out error);
					if (error != 0)
					{
						throw FileIo.GetException(Name, error, "FileStreamEx.FlushBuffer");
					}
				}
				// The whole valid length is written, not only up to the offset, so read bytes that
				// were only partly overwritten go back unchanged.
				FileIo.Write(m_Handle, m_Buffer, 0, m_BufferLength, out error);
				if (error != 0)
				{
					throw FileIo.GetException(Name, error, "FileStreamEx.FlushBuffer");
				}
			}

			// When the caller's position lies inside the buffer, the native file pointer sits at
			// the end of the valid bytes and is moved back to the caller's position.
			if (CanSeek && m_BufferOffset != m_BufferLength)
			{
				int error;
				FileIo.Seek(m_Handle, m_BufferStart + m_BufferOffset, out error);
				if (error != 0)
				{
					throw FileIo.GetException(Name, error, "FileStreamEx.FlushBuffer");
				}
			}

			// The start advances by the offset, not the length, so Position keeps its value across
			// the flush.
			m_BufferStart += m_BufferOffset;
			m_BufferOffset = m_BufferLength = 0;
			m_BufferDirty = false;
		}

		private void FlushBufferIfDirty()
		{
			if (m_BufferDirty)
			{
				FlushBuffer();
			}
		}

		private void RefillBuffer()
		{
			FlushBuffer();
			// Pending writes reach the file before the buffer is reused. The read may return fewer
			// bytes than m_BufferSize, or zero at end of file.
			m_BufferLength = ReadData(m_Handle, m_Buffer, 0, m_BufferSize);
		}

		/// <summary>
		/// Reads the byte from buffer.
		/// </summary>
		private int ReadData(IntPtr handle, byte[] buffer, int offset, int count)
		{
			int error;
			int n = FileIo.Read(handle, buffer, offset, count, out error);
			// Treating this as end of data lets a reader of a closed pipe get 0, just as at end of
			// file.
			if (error == Native.WinApi.ERROR_BROKEN_PIPE)    // 0x6D: The pipe has been ended. (MSDN, Win32 system error code 109: error_broken_pipe)
			{
				n = 0;
			}
			else if (error != 0)
			{
				throw FileIo.GetException(Name, error, "FileStreamEx.ReadData");
			}
			if (n == -1)
			{
				throw new System.IO.IOException();
			}
			return n;
		}

		/// <summary>
		/// Initializes the internal buffer.
		/// </summary>
		private void InitBuffer(int size, bool noBuffering)
		{
			if (noBuffering)
			{
				size = 0;
				m_Buffer = new byte[1];
			}
			else
			{
				if (size <= 0)
				{
					throw new System.ArgumentOutOfRangeException("Ungültige Puffergröße");
				}

				// Buffers below 8 bytes are raised to 8.
				if (size < 0x08)
				{
					size = 0x08;
				}
				m_Buffer = new byte[size];
			}

			m_BufferSize = size;
			m_BufferStart = 0;
			m_BufferOffset = m_BufferLength = 0;
			m_BufferDirty = false;
		}

		/// <summary>
		/// Reads a byte from the current stream.
		/// </summary>
		public override int ReadByte()
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (!CanRead)
			{
				throw new System.NotSupportedException("Der Stream unterstützt das Lesen nicht!");
			}

			// A buffer size of 0 only comes from the noBuffering path, where each byte costs one
			// native read.
			if (m_BufferSize == 0)
			{
				int n = ReadData(m_Handle, m_Buffer, 0, 1);
				return (n != 0) ? m_Buffer[0] : -1;
			}
			else
			{
				if (m_BufferOffset >= m_BufferLength)
				{
					RefillBuffer();
					if (m_BufferLength == 0)
					{
						return -1;
					}
				}
				byte[] buf = m_Buffer;
				int offset;
				m_BufferOffset = (offset = m_BufferOffset) + 1;
				return buf[offset];
			}
		}

		/// <summary>
		/// Writes a byte to the current stream.
		/// </summary>
		public override void WriteByte(byte value)
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (!CanWrite)
			{
				throw new System.NotSupportedException("Der Stream unterstützt das Schreiben nicht!");
			}

			// A full buffer is flushed before the byte is stored; a partly filled one just grows.
			if (m_BufferOffset == m_BufferSize)
			{
				FlushBuffer();
			}
			byte[] buf = m_Buffer;
			int offset;
			m_BufferOffset = (offset = m_BufferOffset) + 1;
			buf[offset] = value;
			if (m_BufferOffset > m_BufferLength)
			{
				m_BufferLength = m_BufferOffset;
			}
			m_BufferDirty = true;
		}

		/// <summary>
		/// Reads a block of bytes from the stream and writes the data in a given buffer.
		/// </summary>
		public override int Read([In, Out] byte[] buffer, int offset, int count)
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (!CanRead)
			{
				throw new System.NotSupportedException("Der Stream unterstützt das Lesen nicht!");
			}

			if (buffer == null)
			{
				throw new System.ArgumentNullException("buffer", "Ungültiger Puffer");
			}
			if (offset < 0)
			{
				throw new System.ArgumentOutOfRangeException("Ungültiger Offset");
			}
			if (count < 0)
			{
				throw new System.ArgumentOutOfRangeException("Ungültige Größe");
			}
			// Writing the check as offset > Length - count avoids computing offset + count, which
			// could overflow int.
			if (offset > buffer.Length || offset > buffer.Length - count)
			{
				throw new System.ArgumentException("Operation überschreitet die Feldgröße!");
			}

			if (m_Async)
			{
				System.IAsyncResult result = BeginRead(buffer, offset, count, null, null);
				return EndRead(result);
			}
			else
			{
				return ReadInternal(buffer, offset, count);
			}
		}

		/// <summary>
		/// Writes a block of bytes to the current stream using data read from a buffer.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (!CanWrite)
			{
				throw new System.NotSupportedException("Der Stream unterstützt das Schreiben nicht!");
			}

			if (buffer == null)
			{
				throw new System.ArgumentNullException("buffer", "Ungültiger Puffer");
			}
			if (offset < 0)
			{
				throw new System.ArgumentOutOfRangeException("Ungültiger Offset");
			}
			if (count < 0)
			{
				throw new System.ArgumentOutOfRangeException("Ungültige Größe");
			}
			if (offset > buffer.Length || offset > buffer.Length - count)
			{
				throw new System.ArgumentException("Operation überschreitet die Feldgröße!");
			}

			if (m_Async)
			{
				System.IAsyncResult result = BeginWrite(buffer, offset, count, null, null);
				EndWrite(result);
			}
			else
			{
				WriteInternal(buffer, offset, count);
			}
		}

		/// <summary>
		/// Sets the position within the current stream.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (!CanSeek)
			{
				throw new System.NotSupportedException("Der Stream unterstützt keine Änderung der Position!");
			}

			long num;
			int error;
			switch (origin)
			{
				case SeekOrigin.Begin:
					num = offset;
					break;
				case SeekOrigin.Current:
					// Current and End are first turned into an absolute position. Length flushes
					// dirty data, so the file end includes buffered writes.
					num = Position + offset;
					break;
				case SeekOrigin.End:
					num = Length + offset;
					break;
				default:
					throw new System.ArgumentException("origin", "Ungültiger SeekOrigin-Wert");
			}
			if (num < 0)
			{
				throw new System.IO.IOException("Eine negative Position ist ungültig!");
			}
			// For example, an append stream opened on a 500-byte file rejects Seek(-10,
			// SeekOrigin.End), since 490 is below 500.
			if (num < m_AppendStartPos)
			{
				throw new System.IO.IOException("Die Änderung der Position vor die Originalposition beim Anfügen nicht erlaubt!");
			}
			// After this step the buffer is empty, m_BufferOffset is 0 and m_BufferStart takes the
			// position the native seek reports.
			FlushBuffer();
			m_BufferStart = FileIo.Seek(m_Handle, num, out error);
			if (error != 0)
			{
				throw FileIo.GetException(Name, error, "FileStreamEx.Seek");
			}

			return m_BufferStart;
		}

		public override void SetLength(long length)
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (!CanSeek)
			{
				throw new System.NotSupportedException("Der Stream unterstützt keine Änderung der Position!");
			}
			if (!CanWrite)
			{
				throw new System.NotSupportedException("Der Stream unterstützt das Schreiben nicht!");
			}
			if (length < 0)
			{
				throw new System.ArgumentOutOfRangeException("Eine negative Länge ist ungültig!");
			}

			// flush the buffer
			Flush();

			// set the length
			int error;
			FileIo.SetLength(m_Handle, length, out error);
			if (error != 0)
			{
				throw FileIo.GetException(Name, error, "FileStreamEx.SetLength");
			}

			// adapt position
			if (Position > length)
			{
				// Shrinking the file below the current position moves the position to the new end.
				Position = length;
			}
		}

		public override void Flush()
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			// Buffered bytes are written first, then the native flush runs. Either failure throws.
			FlushBuffer();
			int error;
			FileIo.Flush(m_Handle, out error);
			if (error != 0)
			{
				throw FileIo.GetException(Name, error, "FileStreamEx.Flush");
			}
		}

		/// <summary>
		/// Closes the stream.
		/// </summary>
		public override void Close()
		{
			Dispose(true);
		}

		/// <summary>
		/// Locks a byte range through the handle. Buffered data is not flushed first.
		/// </summary>
		public void Lock(long position, long length)
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (position < 0)
			{
				throw new System.ArgumentOutOfRangeException("Eine negative Position ist ungültig!");
			}
			if (length < 0)
			{
				throw new System.ArgumentOutOfRangeException("Eine negative Länge ist ungültig!");
			}

			int error;
			FileIo.Lock(m_Handle, position, length, out error);
			if (error != 0)
			{
				throw FileIo.GetException(Name, error, "FileStreamEx.Lock");
			}
		}

		public void Unlock(long position, long length)
		{
			if (!FileIo.IsValidHandle(m_Handle))
			{
				throw new System.ObjectDisposedException("Der Stream wurde bereits geschlossen!");
			}
			if (position < 0)
			{
				throw new System.ArgumentOutOfRangeException("Eine negative Position ist ungültig!");
			}
			if (length < 0)
			{
				throw new System.ArgumentOutOfRangeException("Eine negative Länge ist ungültig!");
			}

			int error;
			FileIo.Unlock(m_Handle, position, length, out error);
			if (error != 0)
			{
				throw FileIo.GetException(Name, error, "FileStreamEx.Unlock");
			}
		}
		#endregion

		#region Implementation IDisposable

		/// <summary>
		/// Disposes of the resources (other than memory) used by the <see cref="Stream"></see>.
		/// </summary>
		public new void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes of the resources (other than memory) used by the current instance of the <see cref="Stream"></see> class.
		/// </summary>
		/// <param name="disposing">
		/// <b>true</b> to release both managed and unmanaged resources; 
		/// <b>false</b> to release only unmanaged resources.
		/// </param>
		private void Dispose(bool disposing)
		{
			// m_Disposed is set in finally, so a second call does nothing even when the first one
			// threw.
			if (!m_Disposed)
			{
				try
				{
					// Flush data to disk.
					// We don't finally block this because if Dispose throws an exception
					// (like a sharing violation from the FlushBuffer routine), we'd
					// still like to clean up our file handle, if we own it.
					if (FileIo.IsValidHandle(m_Handle))
					{
						int error;

						try
						{
							FlushBuffer();
						}
						catch (System.Exception)
						{
							if (m_Owner)
							{
								FileIo.Close(m_Handle, out error);
								m_Handle = (IntPtr)(-1);
							}
							// Now propagate the exception, only if disposing is true (if
							// we're disposing, and not in a finalizer, that is).  If we
							// aren't disposing, then eat the slightly bad flush but succesfully
							// closed the file, since we can't report an error.
							if (disposing)
							{
								throw;
							}
						}
						// Free the file handle, and if there was an error, throw an exception.
						// Note that a user should know that an exception was thrown, but they
						// shouldn't check that the handle is still valid & attempt to use it.
						if (m_Owner && FileIo.IsValidHandle(m_Handle))
						{
							FileIo.Close(m_Handle, out error);

							if (error != 0)
							{
								if (disposing)
								{
									throw FileIo.GetException(Name, error, "FileStreamEx.Dispose");
								}
							}

							m_Handle = (IntPtr)(-1);	// Don't close again!
						}
					}

					// From here on, CanRead, CanWrite and CanSeek all report false.
					m_CanSeek = false;
					m_Access = 0;
					if (disposing)
					{
						// Note: Never change this to call other object's dispose routines, since
						// we could have a finalizable object with a pointer to this
						// FileStreamEx.
						m_Buffer = null;
					}
				}
				finally
				{
					m_Disposed = true;
				}
			}
		}
		#endregion
	}
}
