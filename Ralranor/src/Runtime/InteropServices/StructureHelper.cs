/*
 * Packs values into byte buffers laid out like native structures and unpacks them again. Each call
 * takes a start index and returns the index just past the value, so fields can be chained.
 * Integers of two bytes or more are first moved to a multiple of min(4, size) by IndexCorrection
 * and converted with BitConverter, so byte order follows the machine. Bytes, chars, strings and
 * raw byte arrays are not aligned. Strings take a fixed byte length, padded on write and cut at
 * the first NUL (and optionally at trailing spaces) on read; dates are stored as a 16-bit day
 * count. EmptyIntPtr allocates zeroed unmanaged memory through MarshalEx.
 */
using System;
using System.Text;
using OpenNETCF.Runtime.InteropServices;

namespace Ralranor.Runtime.InteropServices
{
	/// <summary>
	/// Summary description for StructureHelper.
	/// </summary>
	public class StructureHelper
	{
		private const int Alignment = 4;

		/// <summary>
		/// Rounds up to the next multiple of min(Alignment, elementSize): index 5 with an 8-byte
		/// value uses 4-byte alignment and moves to 8, while index 6 with a 2-byte value stays 6.
		/// elementSize must be positive, because zero would divide by zero.
		/// </summary>
		protected static int IndexCorrection(int currentIndex, int elementSize)
		{
			int elementAlignment = Math.Min(Alignment, elementSize);

			if (currentIndex % elementAlignment != 0)
				return currentIndex + (elementAlignment - (currentIndex % elementAlignment));
			return currentIndex;
		}

		public static int ToByteArray(byte[] dest, int index, ulong value)
		{
			index = IndexCorrection(index, sizeof(ulong));

			// CopyTo throws if fewer than 8 bytes remain after the aligned index.
			byte[] converted = BitConverter.GetBytes(value);
			converted.CopyTo(dest, index);
			return index + converted.Length;
		}

		public static int ToByteArray(byte[] dest, int index, long value)
		{
			// In an unchecked context the signed value keeps its bit pattern, so -1 writes eight
			// 0xFF bytes.
			return ToByteArray(dest, index, (ulong) value);
		}

		public static int ToByteArray(byte[] dest, int index, uint value)
		{
			index = IndexCorrection(index, sizeof(uint));

			byte[] converted = BitConverter.GetBytes(value);
			converted.CopyTo(dest, index);
			return index + converted.Length;
		}

		public static int ToByteArray(byte[] dest, int index, int value)
		{
			return ToByteArray(dest, index, (uint) value);
		}

		public static int ToByteArray(byte[] dest, int index, ushort value)
		{
			index = IndexCorrection(index, sizeof(ushort));

			byte[] converted = BitConverter.GetBytes(value);
			converted.CopyTo(dest, index);
			return index + converted.Length;
		}

		public static int ToByteArray(byte[] dest, int index, short value)
		{
			return ToByteArray(dest, index, (ushort) value);
		}

		public static int ToByteArray(byte[] dest, int index, byte value)
		{
			// Single bytes need no alignment.
			dest[index] = value;
			return index + 1;
		}

		public static int ToByteArray(byte[] dest, int index, char value)
		{
			// In an unchecked context only the low 8 bits are kept, so characters above 255 lose
			// their high byte.
			return ToByteArray(dest, index, (byte) value);
		}

		public static int ToByteArray(byte[] dest, int index, string value, int length, char padd)
		{
			return ToByteArray(dest, index, value, length, padd, Encoding.Default);
		}

		public static int ToByteArray(byte[] dest, int index, string value, int length, char padd, Encoding encoding)
		{
			byte[] data = encoding.GetBytes(value);
			// Encoded bytes beyond length are cut off, which with a multi-byte encoding can split
			// a character.
			int maxlen = Math.Min(length, data.Length);
			Buffer.BlockCopy(data, 0, dest, index, maxlen);
			// Pads with the low byte of padd up to length; "AB" with length 4 and NUL padding
			// writes 0x41 0x42 0x00 0x00 in an ASCII-compatible encoding and returns index + 4.
			for (; maxlen < length; maxlen ++)
			{
				dest[index + maxlen] = (byte) padd;
			}
			return index + maxlen;
		}

        public static int ToByteArray(byte[] dest, int index, string value, int length)
        {
            return ToByteArray(dest, index, value, length, '\0');
        }

		public static int ToByteArray(byte[] dest, int index, DateTime value)
		{
		    // Stores whole days since the fixed epoch built here as a 2-byte value; a point 10.75
		    // days after it writes 10, and at most 65535 days fit.
		    return ToByteArray(dest, index, (ushort) (value - new DateTime(1980,1,1)).TotalDays);
		}

        public static int ToByteArray(byte[] dest, int index, byte[] value, int offset, int length)
        {
            Buffer.BlockCopy(value, offset, dest, index, length);
            return index + length;
        }

        public static int ToByteArray(byte[] dest, int index, byte[] value)
        {
            return ToByteArray(dest, index, value, 0 /*offset*/, value.Length);
        }
		
        public static int FromByteArray(byte[] src, int index, ref ulong value)
		{
			index = IndexCorrection(index, sizeof(ulong));

			// Reads at the same aligned position the matching writer used, so writer and reader
			// must apply the same sequence of fields.
			value = BitConverter.ToUInt64(src, index);
			return index + sizeof(ulong);
		}

		public static int FromByteArray(byte[] src, int index, ref long value)
		{
			index = IndexCorrection(index, sizeof(long));

			value = BitConverter.ToInt64(src, index);
			return index + sizeof(long);
		}

		public static int FromByteArray(byte[] src, int index, ref uint value)
		{
			index = IndexCorrection(index, sizeof(uint));

			value = BitConverter.ToUInt32(src, index);
			return index + sizeof(uint);
		}

		public static int FromByteArray(byte[] src, int index, ref int value)
		{
			index = IndexCorrection(index, sizeof(int));

			value = BitConverter.ToInt32(src, index);
			return index + sizeof(int);
		}

		public static int FromByteArray(byte[] src, int index, ref ushort value)
		{
			index = IndexCorrection(index, sizeof(ushort));

			value = BitConverter.ToUInt16(src, index);
			return index + sizeof(ushort);
		}

		public static int FromByteArray(byte[] src, int index, ref short value)
		{
			index = IndexCorrection(index, sizeof(short));

			value = BitConverter.ToInt16(src, index);
			return index + sizeof(short);
		}

		public static int FromByteArray(byte[] src, int index, ref byte value)
		{
			// Single bytes are read without alignment, matching the byte writer.
			value = src[index];
			return index + 1;
		}

		public static int FromByteArray(byte[] src, int index, ref char value)
		{
			string strValue = null;
			// Reads one byte as a trimmed one-character string, so a NUL or a space byte both give
			// '\0', and the index advances by 1.
			int readenBytes = FromByteArray(src, index, ref strValue, 1, true);
            if (strValue != null && strValue.Length > 0)
            {
                value = strValue[0];
            }
            else
            {
                value = '\0';
            }
            return readenBytes;
		}

		public static int FromByteArray(byte[] src, int index, ref string value, int length, bool trim)
		{
			return FromByteArray(src, index, ref value, length, trim, Encoding.Default);
		}

		public static int FromByteArray(byte[] src, int index, ref string value, int length, bool trim, Encoding encoding)
		{
            // Decodes exactly length bytes; the loop below then counts characters up to the first
            // NUL.
            string strValue = encoding.GetString(src, index, length);
            
            int i = 0;
            for (; i < length && i < strValue.Length; i++)
            {
                if (strValue[i] == 0)
                {
                    break;
                }
            }
            
			if (trim)
			{
				// Drops trailing spaces only: bytes "AB  " followed by a NUL read as "AB".
				for (; i > 0; i--)
				{
					if (strValue[i-1] != ' ')
						break;
				}
			}

			value = strValue.Substring(0, i);
			// The index always advances by the full field length, however many characters were
			// kept.
			return index + length;
		}

		public static int FromByteArray(byte[] src, int index, ref string value, int length, Encoding encoding)
		{
			// Trimming of trailing spaces is on for this overload and the one below.
			return FromByteArray(src, index, ref value, length, true, encoding);
		}

		public static int FromByteArray(byte[] src, int index, ref string value, int length)
		{
			return FromByteArray(src, index, ref value, length, true, Encoding.Default);
		}

		public static int FromByteArray(byte[] src, int index, ref DateTime value)
		{
            ushort days = 0;

		    int readenBytes = FromByteArray(src, index, ref days);
			// Inverse of the DateTime writer; the result always has a time of midnight.
			value = (new DateTime(1980,1,1)).AddDays(days);
		    return readenBytes;
		}

        public static int FromByteArray(byte[] src, int index, ref byte[] value, int offset, int length)
        {
            Buffer.BlockCopy(src, index, value, offset, length);
            return index + length;
        }

        public static int FromByteArray(byte[] src, int index, ref byte[] value)
        {
            // Fills the whole existing array, so value must already be allocated with the wanted
            // length.
            return FromByteArray(src, index, ref value, 0 /*offset*/, value.Length);
        }

        // Diese Methode reserviert nicht verwalteten Speicher der angegebenen
        // Länge und liefert ihn mit 0 initialisiert als IntPtr zurück.
        public static IntPtr EmptyIntPtr(int structLength) 
        {
            // Der benötigte Speicherbereich wird von der Runtime alloziert.
            byte[] byteArray = new byte[structLength];
                
            // Speicher für die Danten im IntPtr reservieren.
            IntPtr dest = MarshalEx.AllocHGlobal(byteArray.Length);

            // Den Speicher des IntPtrs direkt mit 0 initialisieren.
            MarshalEx.Copy(byteArray, 0, dest, byteArray.Length);
        
            // Ergebnis zurückliefern.
            return dest;
        }
        
	}
}
