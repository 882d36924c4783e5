/*
 * A write-only sink stream that discards every byte written to it. Reading, seeking, length and
 * position all throw NotSupportedException, so the stream can only be used as a write target.
 */
using System;
using System.IO;

namespace Ralranor.Io
{	
	/// <summary>
	/// Stream, der alle Daten iniziiert, aber nichts schreibt.
	/// </summary>
	public sealed class NullStream : System.IO.Stream
	{
		public override bool CanRead
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Reporting true lets copy helpers that check CanWrite, such as StreamHelper.WriteTo,
		/// accept this stream as a target.
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override long Length
		{
			get
			{
				throw new System.NotSupportedException("Der Stream unterstützt nicht das Lesen der Länge!");
			}
		}

		public override long Position
		{
			get
			{
				throw new System.NotSupportedException("Der Stream unterstützt nicht das Lesen der Position!");
			}
			set
			{
				throw new System.NotSupportedException("Der Stream unterstützt keine Änderung der Position!");
			}
		}

		public override int ReadByte()
		{
			throw new System.NotSupportedException("Der Stream unterstützt das Lesen nicht!");
		}

		public override void WriteByte(byte value)
		{
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new System.NotSupportedException("Der Stream unterstützt das Lesen nicht!");
		}

		/// <summary>
		/// The bytes are dropped and no arguments are checked, so any buffer, offset and count are
		/// accepted.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			throw new System.NotSupportedException("Der Stream unterstützt keine Änderung der Position!");
		}

		public override void SetLength(long length)
		{
			throw new System.NotSupportedException("Der Stream unterstützt nicht das Setzen der Länge!");
		}

		public override void Flush()
		{
		}

		/// <summary>
		/// Close is empty, so Close and Dispose leave the stream writable afterwards.
		/// </summary>
		public override void Close()
		{
		}
	}
}
