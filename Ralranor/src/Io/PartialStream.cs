using System;
using System.IO;

namespace Ralranor.Io
{
	/// <summary>
	/// Ein Stream, der einen Ausschnitt aus einem anderen Stream darstellt
	/// </summary>
	public class PartialStream : System.IO.Stream, IDisposable
	{

		#region Attribute

		/// <summary>
		/// Das Dispose-Konzept
		/// </summary>
		private bool m_Disposed;

		/// <summary>
		/// Länge des Ausschnitts
		/// </summary>
		private int m_Length;
		
		/// <summary>
		/// Start-Position des Ausschnitts im Quell-Stream
		/// </summary>
		private int m_StartPosition;
		
		/// <summary>
		/// Ende-Position des Ausschnitts im Quell-Stream
		/// </summary>
		private int m_EndPosition;

		/// <summary>
		/// Quell-Stream
		/// </summary>
		private FileStreamEx m_SourceStream;
		
		/// <summary>
		/// Initialisiert den PartialStream
		/// </summary>
		public PartialStream(FileStreamEx stream, int position, int length)
		{
			if (stream == null) 
			{
				throw new ArgumentNullException("stream", "Der übergebene Stream ist ungültig");			
			}

			// The window must fit inside the source. Example: source length 100, position 90,
			// length 20 gives 110 > 100 and throws. The source stream is closed before throwing,
			// so the caller must not use it afterwards.
			if (stream.Length < position + length)
			{
				stream.Close();
				throw new ArgumentOutOfRangeException("Die Länge liegt ausserhalb des gültigen Bereichs");			
			}

			m_Length = length;
			m_SourceStream = stream;
			// The source is moved to the window start, so the first Read returns the byte at
			// 'position'.
			m_SourceStream.Position = position;
			m_StartPosition = position;
			m_EndPosition = position + length;
		}

		#endregion Attribute

		#region Public Interface

		#region Properties
		/// <summary>
		/// Auf den Stream kann nicht geschrieben werden
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Auf den Stream kann gelesen werden
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Liefert die Länge des Ausschnitts
		/// </summary>
		public override long Length
		{
			get
			{
				return m_Length;
			}
		}

		/// <summary>
		/// Liefert die aktuelle Position im Ausschnitt
		/// </summary>
		public override long Position
		{
			get
			{
				// Position is relative to the window. Example: start 100, source at 130, result
				// 30.
				return (m_SourceStream.Position - m_StartPosition);
			}

			set
			{
				// A value equal to Length is accepted; reads there return 0 or -1.
				if (m_StartPosition + value > m_EndPosition)
				{
					throw new ArgumentOutOfRangeException("Die Position liegt ausserhalb des gültigen Bereichs");
				}

				m_SourceStream.Position = m_StartPosition + value;
			}
		}
		#endregion Properties

		/// <summary>
		/// Methode ist nicht unterstützt. 
		/// </summary>
		/// <remarks>
		/// Seek kann nur auf dem Source-Stream ausgeführt werden.
		/// </remarks>
		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Methode ist nicht unterstützt.
		/// </summary>
		public override void WriteByte(byte value)
		{
			throw new NotSupportedException("Schreiben wird nicht unterstützt");
		}

		/// <summary>
		/// Methode ist nicht unterstützt. 
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException("Schreiben wird nicht unterstützt");
		}

		/// <summary>
		/// Liest eine Byte aus dem Ausschnitt.
		/// </summary>
		public override int ReadByte()
		{
			// Returns -1 at the window end even if the source has more data.
			if ((m_SourceStream.Position + 1) <= m_EndPosition)
			{
				return m_SourceStream.ReadByte();
			}
			else
			{
				return -1;
			}
		}


		/// <summary>
		/// Überladen die Read-Methode
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Der übergebene Buffer ist ungültig");			
			}

			// Reads are cut at the window end. Example: window 100..150, source at 140, count 32
			// reads at most 10 bytes.
			if ((m_SourceStream.Position + count) <= m_EndPosition)
			{
				return m_SourceStream.Read(buffer, offset, count);
			}
			else
			{
				if (m_SourceStream.Position < m_EndPosition)
				{
					return m_SourceStream.Read(buffer, offset, (int) (m_EndPosition - m_SourceStream.Position));
				}
				else
				{
					// At or past the window end, 0 signals end of stream.
					return 0;
				}
			}

		}

		/// <summary>
		/// Methode ist nicht unterstützt.
		/// </summary>
		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, Object state)
		{
			throw new NotSupportedException("Asynchrones Lesen wird nicht unterstützt");
		}

		/// <summary>
		/// Methode ist nicht unterstützt.
		/// </summary>
		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, Object state)
		{
			throw new NotSupportedException("Asynchrones Schreiben wird nicht unterstützt");
		}

		/// <summary>
		/// Methode ist nicht unterstützt.
		/// </summary>
		public override int EndRead(IAsyncResult asyncResult)
		{
			throw new NotSupportedException("Asynchrones Lesen wird nicht unterstützt");
		}

		/// <summary>
		/// Methode ist nicht unterstützt.
		/// </summary>
		public override void EndWrite(IAsyncResult asyncResult)
		{
			throw new NotSupportedException("Asynchrones Schreiben wird nicht unterstützt");
		}


		/// <summary>
		/// Beendet den Ausschnitt-Stream
		/// </summary>
		public override void Close()
		{
			// The partial stream owns the source and closes and disposes it. The flag makes
			// further Close or Dispose calls no-ops.
			if (!m_Disposed)
			{
				m_SourceStream.Close();
				m_SourceStream.Dispose();
				m_Disposed = true;
			}
		}

		/// <summary>
		/// Stellt sicher, das alle Daten in den unterliegenden Stream geschrieben werden
		/// </summary>
		public override void Flush()
		{
		}

		/// <summary>
		/// Methode ist nicht unterstützt.
		/// </summary>
		public override void SetLength(long value)
		{
			throw new NotSupportedException("Das Setzen der Länge wird nicht unterstützt");
		}

		/// <summary>
		/// Liefert den Hashcode des Ausschnitts
		/// </summary>
		public override int GetHashCode()
		{
			// The hash combines the source instance and the window bounds. Equals below compares
			// the same fields.
			int hashCode = m_SourceStream.GetHashCode();
			hashCode ^= m_StartPosition.GetHashCode();
			hashCode ^= m_EndPosition.GetHashCode();
			hashCode ^= m_Length.GetHashCode();

			return hashCode;
		}

		/// <summary>
		/// Überladet die Equals-Methode
		/// </summary>
		public override bool Equals(object obj)
		{
			// Two PartialStreams count as equal when source and window bounds match.
			PartialStream other = obj as PartialStream;
			return (other != null && object.Equals(m_SourceStream, other.m_SourceStream) && m_StartPosition == other.m_StartPosition && m_EndPosition == other.m_EndPosition && m_Length == other.m_Length);
		}

		/// <summary>
		/// Überladet die Seek-Methode
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			// Begin is relative to the window start, Current to the relative Position, and End to
			// the window end, so End needs offset <= 0. Example: window 100..150, End with -10
			// moves the source to 140 and returns 40.
			if (origin == SeekOrigin.Begin)
			{
				if (m_StartPosition + offset > m_EndPosition)
				{
					throw new ArgumentOutOfRangeException("Die Position liegt ausserhalb des gültigen Bereichs");
				}

				m_SourceStream.Position = m_StartPosition + offset;
			}
			else if (origin == SeekOrigin.Current)
			{
				if (m_StartPosition + Position + offset > m_EndPosition)
				{
					throw new ArgumentOutOfRangeException("Die Position liegt ausserhalb des gültigen Bereichs");
				}

				m_SourceStream.Position = m_StartPosition + Position + offset;
			}
			else if (origin == SeekOrigin.End)
			{
				if (m_EndPosition + offset > m_EndPosition)
				{
					throw new ArgumentOutOfRangeException("Die Position liegt ausserhalb des gültigen Bereichs");
				}

				m_SourceStream.Position = m_EndPosition + offset;
			}

			// Returns the position relative to the window, not the source position.
			return Position;
		}

		#endregion Public Interface

		#region IDisposable Members

		/// <summary>
		/// Dispose forwards to Close, so both release the source only once.
		/// </summary>
		public void Dispose()
		{
			Close();
		}
		#endregion
	}
}
