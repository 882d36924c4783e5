/*
 * Blocking helpers that keep reading until a stream is exhausted or a byte count is reached, plus
 * extension methods that copy one stream into another. ReadToEnd builds on Read, calling it
 * repeatedly with an 8192-byte buffer. The WriteTo variants move data in 1024-byte chunks and
 * flush the target at the end.
 */
using System;
using System.IO;

namespace Ralranor.Io
{
	public static class StreamHelper
	{
		/// <summary>
		/// Keeps calling stream.Read because a single call may return fewer bytes than asked. For
		/// example, with count 10 and a source that yields 4 and then 6 bytes, this makes two calls
		/// and returns 10. It returns less than count only when the stream ends.
		/// </summary>
		public static int Read(Stream stream, byte[] buffer, int offset, int count)
		{
			if (stream == null) {
				throw new ArgumentNullException("stream", "Ungültiger Stream");
			}

			int length;
			int readBytes = 0;
			do 
			{
				length = stream.Read(buffer, offset + readBytes, count - readBytes);
				readBytes += length;
			}
			while (length > 0 &&
				readBytes < count);

			return readBytes;
		}

		public static byte[] ReadToEnd(Stream stream)
		{
			if (stream == null) {
				throw new ArgumentNullException("stream", "Ungültiger Stream");
			}

			const int BUFFER_SIZE = 8192;
			byte[] buffer = new byte[BUFFER_SIZE];
			byte[] content = new byte[0];

			int bytesRead = 0;
			// A full buffer means more may follow. The loop ends on the first call that returns 0,
			// so an empty stream gives an empty array.
			while ((bytesRead = StreamHelper.Read(stream, buffer, 0, buffer.Length)) > 0) 
			{
				// Passing bytesRead means only the filled part of the final, shorter chunk is
				// appended.
				content = ArrayEx.Concat(content, ArrayEx.CopyRegion(buffer, 0, bytesRead));
			}

			return content;
		}

		#region Stream extensions

		public static void WriteTo(this Stream instance, Stream stream)
		{
			// The target is checked before the source. A null argument fails at these property
			// accesses.
			if(!stream.CanWrite)
				throw new ArgumentException("Auf den Stream kann nicht geschrieben werden!", "stream");
			if(!instance.CanRead)
				throw new InvalidOperationException("Aus dem Stream can nicht gelesen werden!");

			byte[] buffer = new byte[1024];

			while(true)
			{
				int bytesRead = instance.Read(buffer, 0, 1024);
				if(bytesRead == 0)
					break;

				stream.Write(buffer, 0, bytesRead);
			}

			// Flushing after the loop pushes any data the target has buffered.
			stream.Flush();
		}

		public static void WriteTo(this Stream instance, Stream stream, long count)
		{
			if(!stream.CanWrite)
				throw new ArgumentException("Auf den Stream kann nicht geschrieben werden!", "stream");
			if(!instance.CanRead)
				throw new InvalidOperationException("Aus dem Stream can nicht gelesen werden!");

			byte[] buffer = new byte[1024];

			while(count > 0)
			{
				// Each chunk is at most the remaining count. For example, count 2500 reads 1024,
				// 1024 and then 452 bytes. The loop stops early if the source ends, and a count of
				// zero or less copies nothing but still flushes.
				int bytesRead = instance.Read(buffer, 0, count > 1024 ? 1024 : (int)count);
				if(bytesRead == 0)
					break;

				stream.Write(buffer, 0, bytesRead);
				count -= bytesRead;
			}

			stream.Flush();
		}
		#endregion Stream extensions
	}
}
