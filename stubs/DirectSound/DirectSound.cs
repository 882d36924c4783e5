// Stand-in for Managed DirectX's Microsoft.DirectX.DirectSound (Microsoft.DirectX.DirectSound.dll), which
// can't be had on this machine. It holds only the types and members that ControlGui calls (SoundProfile, the
// main form). A SecondaryBuffer really loads and checks the PCM WAV file it is given (a missing or broken file
// throws, as the real one does) and reports Status.Playing from Play until Stop, or until the sample's length
// (at the buffer's current Frequency) has passed when it is not looping. No sound is sent to a device.
namespace Microsoft.DirectX.DirectSound
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>Cooperative levels of a sound device.</summary>
	public enum CooperativeLevel
	{
		Priority = 2
	}

	/// <summary>Flags for SecondaryBuffer.Play.</summary>
	[Flags]
	public enum BufferPlayFlags
	{
		Default = 0,
		Looping = 1
	}

	/// <summary>The sound device: the owner of the buffers.</summary>
	public class Device : IDisposable
	{
		private CooperativeLevel m_CooperativeLevel;
		private bool m_Disposed;

		public Device()
		{
		}

		public void SetCooperativeLevel(Control owner, CooperativeLevel level)
		{
			if (m_Disposed)
				throw new ObjectDisposedException("Device");
			if (owner == null)
				throw new ArgumentNullException("owner");
			m_CooperativeLevel = level;
		}

		public void Dispose()
		{
			m_Disposed = true;
		}
	}

	/// <summary>What a buffer is asked to support.</summary>
	public class BufferDescription
	{
		public bool ControlFrequency;
		public bool ControlPan;
		public bool ControlVolume;
		public bool GlobalFocus;
		public bool LocateInHardware;
		public bool LocateInSoftware;
		public bool StickyFocus;
	}

	/// <summary>Status of a buffer.</summary>
	public struct BufferStatus
	{
		private readonly bool m_Playing;

		internal BufferStatus(bool playing)
		{
			m_Playing = playing;
		}

		public bool Playing
		{
			get { return m_Playing; }
		}
	}

	/// <summary>A buffer holding one WAV sample.</summary>
	public class SecondaryBuffer : IDisposable
	{
		private readonly object m_Lock = new object();
		private readonly long m_Frames;		// sample frames in the file
		private readonly int m_FileFrequency;
		private int m_Frequency;
		private int m_Volume;
		private bool m_Disposed;
		private bool m_Playing;
		private bool m_Looping;
		private double m_Position;			// frames played before m_Since
		private DateTime m_Since;

		/// <summary>Loads a PCM WAV file; throws FileNotFoundException or InvalidDataException.</summary>
		public SecondaryBuffer(string fileName, BufferDescription description, Device parent)
		{
			if (description == null)
				throw new ArgumentNullException("description");
			if (parent == null)
				throw new ArgumentNullException("parent");

			using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
			{
				if (reader.BaseStream.Length < 12 || new string(reader.ReadChars(4)) != "RIFF")
					throw new InvalidDataException(string.Format("{0} is no RIFF file", fileName));
				reader.ReadInt32();
				if (new string(reader.ReadChars(4)) != "WAVE")
					throw new InvalidDataException(string.Format("{0} is no WAVE file", fileName));

				int blockAlign = 0;
				long dataLength = -1;
				while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
				{
					string chunk = new string(reader.ReadChars(4));
					long length = reader.ReadUInt32();
					long next = reader.BaseStream.Position + length + (length & 1);
					if (chunk == "fmt ")
					{
						if (length < 16)
							throw new InvalidDataException(string.Format("{0}: format chunk too short", fileName));
						int formatTag = reader.ReadInt16();
						int channels = reader.ReadInt16();
						m_FileFrequency = reader.ReadInt32();
						reader.ReadInt32();
						blockAlign = reader.ReadInt16();
						if (formatTag != 1 || channels < 1 || m_FileFrequency <= 0 || blockAlign <= 0)
							throw new InvalidDataException(string.Format("{0}: unsupported format", fileName));
					}
					else if (chunk == "data")
					{
						if (reader.BaseStream.Position + length > reader.BaseStream.Length)
							throw new InvalidDataException(string.Format("{0}: data chunk truncated", fileName));
						dataLength = length;
					}
					reader.BaseStream.Position = next;
				}
				if (blockAlign == 0 || dataLength < 0)
					throw new InvalidDataException(string.Format("{0}: no format or data chunk", fileName));
				m_Frames = dataLength / blockAlign;
			}
			m_Frequency = m_FileFrequency;
		}

		public bool Disposed
		{
			get { return m_Disposed; }
		}

		/// <summary>Attenuation in hundredths of a decibel, -10000 (silent) to 0 (full).</summary>
		public int Volume
		{
			get { return m_Volume; }
			set
			{
				CheckDisposed();
				m_Volume = value;
			}
		}

		/// <summary>Playback rate in samples per second; it sets how long the sample plays.</summary>
		public int Frequency
		{
			get { return m_Frequency; }
			set
			{
				CheckDisposed();
				lock (m_Lock)
				{
					Advance();
					m_Frequency = value > 0 ? value : m_FileFrequency;
				}
			}
		}

		public BufferStatus Status
		{
			get
			{
				lock (m_Lock)
				{
					Advance();
					return new BufferStatus(m_Playing);
				}
			}
		}

		public void Play(int priority, BufferPlayFlags flags)
		{
			CheckDisposed();
			lock (m_Lock)
			{
				Advance();
				m_Looping = (flags & BufferPlayFlags.Looping) != 0;
				if (m_Position >= m_Frames)
					m_Position = 0;
				m_Playing = m_Frames > 0 || m_Looping;
				m_Since = DateTime.UtcNow;
			}
		}

		public void Stop()
		{
			CheckDisposed();
			lock (m_Lock)
			{
				Advance();
				m_Playing = false;
			}
		}

		public void Dispose()
		{
			lock (m_Lock)
			{
				m_Playing = false;
				m_Disposed = true;
			}
		}

		/// <summary>Moves the play position on by the time passed; a non-looping buffer stops at its end.</summary>
		private void Advance()
		{
			if (!m_Playing)
				return;
			DateTime now = DateTime.UtcNow;
			m_Position += (now - m_Since).TotalSeconds * m_Frequency;
			m_Since = now;
			if (m_Position >= m_Frames)
			{
				if (m_Looping && m_Frames > 0)
				{
					m_Position %= m_Frames;
				}
				else if (!m_Looping)
				{
					m_Position = m_Frames;
					m_Playing = false;
				}
			}
		}

		private void CheckDisposed()
		{
			if (m_Disposed)
				throw new ObjectDisposedException("SecondaryBuffer");
		}
	}
}
