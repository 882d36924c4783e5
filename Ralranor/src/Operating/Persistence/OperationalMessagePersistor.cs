/*
 * Appends each operational message as one line of '#'-terminated tokens in Windows-1252: format
 * version, device id, mandant id, time, component, type, severity, then the message's specific
 * values. Missing ids and null values become empty tokens, and '#' is stripped from every value so
 * it only ever acts as a separator.
 */
using System;
using System.IO;
using System.Text;
using Ralranor.Infrastructure;
using Ralranor.Io;

namespace Ralranor.Operating.Persistence
{
	public class OperationalMessagePersistor : IOperationalMessagePersistor
	{
		private const int Version = 1;
		private static readonly DateTime MinimumDateTimeValue = new DateTime(2010, 01, 01);
		private readonly IFile m_File;
		private string m_DeviceId;
		private string m_MandantId;

		public OperationalMessagePersistor(IFile file)
		{
			Ensure.ArgumentNotNull(file, "file");

			m_File = file;
		}

		/// <summary>
		/// The name is the local time to the second plus ".opm", so calls within the same second
		/// produce the same name.
		/// </summary>
		public static string GenerateFilename()
		{
			return string.Format("{0}.opm", DateTime.Now.ToString("yyyyMMddHHmmss"));	
		}

		#region IOperationalMessagePersistor Members

		public void SetDeviceId(string id)
		{
			m_DeviceId = id;
		}
		public void SetMandantId(string id)
		{
			m_MandantId = id;
		}

		public void Persist(Messages.AbstractOperationalMessage message)
		{
			Ensure.ArgumentNotNull(message, "message");

			using (Stream stream = (m_File.Exists() ? m_File.Open(Version) : m_File.Create(Version)))
			{
				// Seeking to the end appends this line after earlier ones instead of overwriting
				// them.
				stream.Position = stream.Length;
				using (TextWriter writer = new StreamWriter(stream, Encoding.GetEncoding(1252), 1024))
				{
					WriteToken(writer, Version);
					WriteToken(writer, (m_DeviceId != null ? m_DeviceId : string.Empty));
					WriteToken(writer, (m_MandantId != null ? m_MandantId : string.Empty));
					WriteToken(writer, message.Time);
					WriteToken(writer, (int) message.Component);
					WriteToken(writer, (int) message.Type);
					WriteToken(writer, (int) message.Severity);

					object[] objs = message.GetSpecificData();
					if (objs != null)
					{
						foreach (object obj in objs)
						{
							WriteToken(writer, (obj != null ? obj.ToString() : string.Empty));
						}
					}
					writer.WriteLine();
				}
			}
		}

		/// <summary>
		/// Writes whole seconds since MinimumDateTimeValue, truncated; 90.7 seconds after it gives
		/// "90#", and any earlier time gives "0#".
		/// </summary>
		private static void WriteToken(TextWriter writer, DateTime time)
		{
			TimeSpan span = time.Subtract(MinimumDateTimeValue);
			if (span >= TimeSpan.Zero)
			{
				WriteToken(writer, ((long) span.TotalSeconds).ToString());
			}
			else
			{
				WriteToken(writer, 0);
			}
		}

		private static void WriteToken(TextWriter writer, int value)
		{
			WriteToken(writer, value.ToString());
		}

		private static void WriteToken(TextWriter writer, string value)
		{
			WriteToken(writer, value, int.MaxValue);
		}

		private static void WriteToken(TextWriter writer, string value, int maxLength)
		{
			if (value != null)
			{
				// Removing rather than escaping '#' keeps the token count per line fixed but turns
				// a value such as "A#1" into "A1".
				value = value.Replace("#", "");
				if (value.Length > maxLength)
				{
					value = value.Substring(0, maxLength);
				}
				writer.Write(value);
			}
			writer.Write("#");
		}
		#endregion
	}
}
