using System;
using System.IO;

using Ralranor.Infrastructure;
using Ralranor.Log;

namespace Ralranor.Io
{

	/// <summary>
	/// Einfacher InputStream, der Daten in einen Part schreibt.
	/// </summary>
	public class ResumableStream : System.IO.Stream
	{
		/// <summary>
		/// Der eigentliche Quellstream.
		/// </summary>
		private System.IO.Stream         m_SourceStream;

		/// <summary>
		/// Position des Parts.
		/// </summary>
		private long                     m_ResumePosition;
        
		/// <summary>
		/// Der .Part-Stream.
		/// </summary>
		private System.IO.Stream         m_PartStream;

		/// <summary>
		/// Interne Position des Streams.
		/// </summary>
		private long                     m_Position;

		/// <summary>
		/// Logger.
		/// </summary>
		private ILogger                  m_Logger;
		
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="sourceStream">Der einzulesene Quellstream.</param>
		/// <param name="partFile">Die zu erstellende/lesende Part-Datei.</param>
		/// <param name="logger">Logger.</param>
		public ResumableStream(System.IO.Stream sourceStream, IFile partFile, ILogger logger)
		{
			Ensure.ArgumentNotNull(sourceStream, "sourceFile");
			Ensure.ArgumentNotNull(partFile, "partFile");

			m_SourceStream              = sourceStream;
			// A null logger is replaced by LogNull, so logging calls need no null checks.
			m_Logger                    = logger != null ? logger : new LogNull();

			if (!m_SourceStream.CanRead)
			{
				throw new InvalidOperationException("Quelle unterstützt das Lesen nicht");
			}

			// An existing part file with a readable size means resume: its size is the number of
			// bytes already downloaded.
			if (partFile.Exists() && partFile.GetSize(out m_ResumePosition))
			{
				m_Logger.AddFormat(LogLevel.Info,
				                   "Download von <{0}> wird an Position <{1}> fortgesetzt",
				                   "ResumableStream.ctor",
				                   partFile,
				                   m_ResumePosition);
				// Resuming sets Position on the source, so the source must support positioning in
				// that case.
				m_SourceStream.Position = m_ResumePosition;
				m_PartStream            = partFile.Open();
			}
			else
			{
				// Without a usable part file, everything comes from the source and is written into
				// a new part file.
				m_ResumePosition        = 0;
				m_PartStream            = partFile.Create();
			}
		}

		#region Properties

		/// <summary>
		/// Siehe System.IO.Stream.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Siehe System.IO.Stream.
		/// </summary>
		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Siehe System.IO.Stream.
		/// </summary>
		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Siehe System.IO.Stream. Wird nicht unterstützt.
		/// </summary>
		public override long Length
		{
			get
			{
				throw new NotSupportedException("Abfrage der Länge nicht unterstützt");
			}
		}

		/// <summary>
		/// Siehe System.IO.Stream. Wird nicht unterstützt.
		/// </summary>
		public override long Position
		{
			get
			{
				throw new NotSupportedException("Abfrage der Position nicht unterstützt");
			}

			set
			{
				throw new NotSupportedException("Änderung der Position nicht unterstützt");
			}
		}
		
		#endregion

		/// <summary>
		/// Siehe System.IO.Stream.
		/// </summary>
		public override int ReadByte()
		{
			// ReadByte goes through Read so that single bytes also pass through the part file
			// logic.
			byte[] buf = new byte[1];

			if (Read(buf, 0, 1) != 1)
			{
				return -1;
			}

			return buf[0];
		}

		/// <summary>
		/// Siehe System.IO.Stream. Wird nicht unterstützt.
		/// </summary>
		public override void WriteByte(byte value)
		{
			throw new NotSupportedException("Schreiben nicht unterstützt");
		}

		/// <summary>
		/// Siehe System.IO.Stream.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			Ensure.ArgumentNotNull(buffer, "buffer");
			
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}
			
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("Ungültige Größe");
			}
			
			// Written as a subtraction so that offset + count cannot overflow int.
			if (offset > buffer.Length || offset > buffer.Length - count)
			{
				throw new ArgumentException("Operation überschreitet die Feldgröße!");
			}

			if (count <= 0)
			{
				return 0;
			}

			int read;

			// Bytes before the resume position come from the part file, later ones from the
			// source. Example: resume position 1000. At 0 with count 512 the part file is read; at
			// 900 the last branch reads only 100 bytes, so the next call starts exactly at 1000.
			if (m_Position + count <= m_ResumePosition)
			{
				read = m_PartStream.Read(buffer, offset, count);
			}
			else if (m_Position >= m_ResumePosition)
			{
				read = m_SourceStream.Read(buffer, offset, count);
				if (read > 0)
				{
					// Every byte taken from the source is appended to the part file, so an
					// interrupted download can resume from the longer part file.
					m_PartStream.Write(buffer, offset, read);
				}
			}
			else
			{
				// The difference is smaller than count here, so the cast to int cannot overflow.
				read = m_PartStream.Read(buffer, offset, (int)(m_ResumePosition - m_Position));
			}

			// This counter replaces Position, which this stream does not expose.
			m_Position += read;

			return read;
		}

		/// <summary>
		/// Siehe System.IO.Stream. Wird nicht unterstützt.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException("Schreiben nicht unterstützt");
		}

		/// <summary>
		/// Siehe System.IO.Stream. Wird nicht unterstützt.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Änderung der Position nicht unterstützt");
		}

		/// <summary>
		/// Siehe System.IO.Stream. Wird nicht unterstützt.
		/// </summary>
		public override void SetLength(long length)
		{
			throw new NotSupportedException("Setzen der Länge nicht unterstützt");
		}

		/// <summary>
		/// Siehe System.IO.Stream.
		/// </summary>
		public override void Flush()
		{
		}

		/// <summary>
		/// Siehe System.IO.Stream.
		/// </summary>
		public override void Close()
		{
			// Both streams are closed and set to null, so repeated Close calls do nothing.
			if (m_SourceStream != null)
			{
				m_SourceStream.Close();
				m_SourceStream = null;
			}

			if (m_PartStream != null)
			{
				m_PartStream.Close();
				m_PartStream = null;
			}
			
			base.Close();
		}
	}
}
