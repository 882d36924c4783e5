/*
 * Converts between byte buffers and typed values for a binary record format: packed BCD dates,
 * decimals and strings, unsigned and signed integers one to four bytes wide, DER-style
 * length-prefixed integers, version numbers, compact 16-bit dates and times, day and minute
 * counts, printable strings, delimited tokens, a Luhn check digit and a table-driven CRC-8.
 * Readers take a buffer and an offset. The ref overloads move the offset past what they consumed
 * when they succeed, so consecutive calls walk a record field by field. The by-value overloads
 * forward to them and leave the caller's offset untouched. Most readers report short or malformed
 * data by returning false and throw only on a null buffer or an offset outside 0..Length. Writers
 * hand back a new array through an out parameter, and several map DateTime.MinValue or
 * TimeSpan.MinValue to all-zero bytes, which the matching readers turn back into that sentinel.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Ralranor.Infrastructure;

namespace Ralranor
{
	public class DataElementHelper
	{
	    #region API related constants

        /// <summary>
        /// Smallest time ToTimeCompact will encode. Shorter times, midnight included, are raised to
        /// it so the written word is never zero, because FromTimeCompact reads an all-zero word as
        /// no time.
        /// </summary>
        public static readonly TimeSpan TimeCompactMinValue = TimeSpan.FromSeconds(2);

		// INT1
		public const uint Int1MinValue = 0;
		public const uint Int1MaxValue = 0xFF;

		// INT2
		public const uint Int2MinValue = 0;
		public const uint Int2MaxValue = 0xFFFF;

		// INT3
		public const uint Int3MinValue = 0;
		public const uint Int3MaxValue = 0xFFFFFF;

		// INT4
		public const uint Int4MinValue = 0;
		public const uint Int4MaxValue = 0xFFFFFFFF;

		// SINT1
		public const int SInt1MinValue = -127;
		/// <summary>
		/// Signed ranges are symmetric, so the ToSignedINT writers reject the most negative
		/// two's-complement value of each width, such as -128 for one byte. The readers can still
		/// return that value.
		/// </summary>
		public const int SInt1MaxValue = 127;

		// SINT2
		public const int SInt2MinValue = -32767;
		public const int SInt2MaxValue = 32767;

		// SINT3
		public const int SInt3MinValue = -8388607;
		public const int SInt3MaxValue = 8388607;

		// SINT4
		public const int SInt4MinValue = -2147483647;
		public const int SInt4MaxValue = 2147483647;

		#endregion

		#region BCD related conversion functions

		/// <summary>
		/// By-value offset overload: it forwards to the ref version, so the caller's offset is not
		/// advanced.
		/// </summary>
		public static bool FromBCDDate(byte[] buffer, int offset, string format, int digits, out DateTime date)
		{
			return FromBCDDate(buffer, ref offset, format, digits, out date);
		}

		/// <summary>
		/// Reads digits BCD digits starting at offset and parses them with DateTime.ParseExact,
		/// using format and the current culture. An odd digit count still consumes a whole last
		/// byte, so digits 7 needs 3 + 1 = 4 bytes. Too little data, a failed BCD conversion or a
		/// failed parse returns false, with date at MinValue and offset unchanged.
		/// </summary>
		public static bool FromBCDDate(byte[] buffer, ref int offset, string format, int digits, out DateTime date)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}
			else if (format == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Formatzeichenkette");
			}
			else if (digits < 0)
			{
				throw new ArgumentOutOfRangeException("Negative Ziffernanzahl");
			}

			date = DateTime.MinValue;
			bool result = true;

			// proof buffer length for minimum
			result = result && !((offset + digits / 2 + digits % 2) > buffer.Length); // exit with false if not sufficient data

			// Bytes needed is digits / 2 rounded up, so with offset 10 and digits 8 the buffer
			// must hold at least 14 bytes.
			if (true == result)
			{
				string val = null;
				try { val = BitConverterEx.ToStringFromBCD(buffer, offset, digits, false); }
				catch { result = false; }

				if (true == result)
				{
					// test for all zeros in data
					bool allZeros = true;
					// Stops at the first digit that is not '0'. An all-zero field counts as an
					// empty date: the method returns true, leaves date at MinValue and still
					// advances the offset.
					for (int idx = 0; allZeros && idx < val.Length; allZeros = ('0' == val[idx]), idx++) ;

					if (false == allZeros)
					{
						try { date = DateTime.ParseExact(val, format, null); }
						catch { result = false; }
					}
				}

				// now adjust buffer offset according to read input data
				if (true == result)
				{
					offset += digits / 2 + digits % 2; // increment with byte/s of processed data
				}
			}

			return result;
		}

		/// <summary>
		/// Formats date with format and packs the resulting characters as BCD in strict mode. Any
		/// exception from the conversion gives false and a null buffer.
		/// </summary>
		public static bool ToBCDDate(DateTime date, string format, out byte[] buffer)
		{
			if (format == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Formatzeichenkette");
			}

			bool result = true;

			try { buffer = BitConverterEx.ToBCDFromString(date.ToString(format), true); }
			catch
			{
				result = false;
				buffer = null;
			}

			return result;
		}

		public static bool FromBCDDecimal(byte[] buffer, int offset, int digits, int fractionalDigitCount, out decimal number)
		{
			return FromBCDDecimal(buffer, ref offset, digits, fractionalDigitCount, out number);
		}

		/// <summary>
		/// Reads digits BCD digits as an integer and divides it by 10^fractionalDigitCount. For
		/// example, digits 6 over bytes 00 12 34 with fractionalDigitCount 2 gives 1234 / 100 =
		/// 12.34 and advances offset by 3.
		/// </summary>
		public static bool FromBCDDecimal(byte[] buffer, ref int offset, int digits, int fractionalDigitCount, out decimal number)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}
			else if (digits < 0)
			{
				throw new ArgumentOutOfRangeException("Negative Anzahl von Ziffern");
			}
			else if (fractionalDigitCount < 0)
			{
				throw new ArgumentOutOfRangeException("Negative Anzahl von Nachkommastellen");
			}

			number = 0.0M;
			bool result = true;

			// proof buffer length for minimum
			result = result && !((offset + (digits / 2 + digits % 2)) > buffer.Length); // exit with false if not sufficient data

			if (true == result)
			{
				string val = null;
				try { val = BitConverterEx.ToStringFromBCD(buffer, offset, digits, false); }
				catch { result = false; }

				// With digits 0 the string is empty, so the method returns true with number 0 and
				// leaves offset where it was.
				if (true == result && val.Length > 0)
				{
					try { number = decimal.Parse(val) / (decimal)(Math.Pow(10, fractionalDigitCount)); }
					catch { result = false; }

					// now adjust buffer offset according to read input data
					if (true == result)
					{
						offset += digits / 2 + digits % 2; // increment with byte/s of processed data
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Scales number by 10^fractionalDigitCount, drops the remaining fraction with Floor and
		/// left-pads the integer text with zeros to digits characters before packing. For example,
		/// 12.345 with digits 6 and fractionalDigitCount 2 gives 1234.5, floored to 1234, padded to
		/// "001234". Integer text longer than digits returns false with buffer null.
		/// </summary>
		public static bool ToBCDDecimal(decimal number, int digits, int fractionalDigitCount, out byte[] buffer)
		{
			if (number < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Wert");
			}
			else if (digits < 0)
			{
				throw new ArgumentOutOfRangeException("Negative Anzahl von Ziffern");
			}
			else if (fractionalDigitCount < 0)
			{
				throw new ArgumentOutOfRangeException("Negative Anzahl von Nachkommastellen");
			}

			bool result = true;
			buffer = null;

			// convert to long text repr.
			string numberString = null;
			if (result)
			{
				numberString = Decimal.Floor(number * (decimal)(Math.Pow(10, fractionalDigitCount))).ToString();
			}

			// guard against value range exceptions
			result = result && !(numberString.Length > digits);

			if (true == result)
			{
				buffer = BitConverterEx.ToBCDFromString(numberString.PadLeft(digits, '0'), true);
			}

			return result;
		}

		#endregion

		#region datetime & co. conversion functions

		/// <summary>
		/// Reads byteCount bytes as 2 * byteCount BCD digits, and strict is passed through to
		/// BitConverterEx.ToStringFromBCD. The offset moves only when the conversion returns
		/// without throwing, because the increment follows it in the same try block.
		/// </summary>
		public static bool FromBCDString(byte[] buffer, ref int offset, int byteCount, bool strict, out string text)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			text = null;
			bool result = true;

			try { text = BitConverterEx.ToStringFromBCD(buffer, offset, byteCount * 2, strict); offset += byteCount; }
			catch { result = false; }

			return result;
		}

		/// <summary>
		/// Packs text as BCD through BitConverterEx.ToBCDFromString; any exception becomes false
		/// with buffer null.
		/// </summary>
		public static bool ToBCDString(string text, bool strict, out byte[] buffer)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text", "Ungültiger Text");
			}

			buffer = null;
			bool result = true;

			try { buffer = BitConverterEx.ToBCDFromString(text, strict); }
			catch { result = false; }

			return result;
		}

		/// <summary>
		/// Reads eight BCD digits in yyyyMMdd order from four bytes. Four zero bytes read back as
		/// DateTime.MinValue.
		/// </summary>
		public static bool FromDatef(byte[] buffer, ref int offset, out DateTime date)
		{
			return FromBCDDate(buffer, ref offset, "yyyyMMdd", 8, out date);
		}

		/// <summary>
		/// MinValue is written as four zero bytes rather than formatted, and FromDatef reads those
		/// bytes as an empty date. Every other date goes through ToBCDDate.
		/// </summary>
		public static bool ToDatef(DateTime date, out byte[] buffer)
		{
			bool result = true;

			if (date != DateTime.MinValue)
			{
				result = ToBCDDate(date, "yyyyMMdd", out buffer);
			}
			else
			{
				byte[] data = new byte[4];
				buffer = data;
			}

			return result;
		}

		/// <summary>
		/// Copies lengthKA raw bytes, where lengthKA must be 1 to 4. result is allocated before the
		/// length check, so on short data it is a zero-filled array of lengthKA bytes, the return
		/// is false and offset is unchanged.
		/// </summary>
		public static bool FromOctetString(byte[] buffer, ref int offset, int lengthKA, out byte[] result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}
			else if (lengthKA < 1 || lengthKA > 4)
			{
				throw new ArgumentOutOfRangeException("Ungültige Länge");
			}

			result = new byte[lengthKA];
			bool success = true;

			if (offset + lengthKA > buffer.Length)
			{
				success = false;
			}
			else
			{
				Array.Copy(buffer, offset, result, 0, lengthKA);
				offset += lengthKA;  // handle offset
			}

			return success;
		}

		/// <summary>
		/// Reads a DER-style unsigned integer. A first byte below 0x80 is the value itself;
		/// otherwise its low seven bits say how many big-endian bytes follow, from 1 to 4. For
		/// example, 82 01 2C gives 0x012C = 300 and advances offset by 3. A first byte of 0x80 or
		/// of 0x85 and above, or too few following bytes, returns false with offset unchanged.
		/// </summary>
		public static bool FromDEREncodedINT(byte[] buffer, ref int offset, out uint result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = 0;
			bool suc = true;
			suc = suc && !(offset + 1 > buffer.Length);
			if (true == suc)
			{
				uint flag = buffer[offset];
				if (0 != (flag & 0x80))
				{
					flag &= 0x7F;
					suc = suc && !(offset + 1 + flag > buffer.Length);
					if (true == suc)
					{
						if (1 == flag)
						{
							result = buffer[offset + 1];
						}
						else if (2 == flag)
						{
							result = BitConverterEx.ToUInt16(buffer, offset + 1, BitConverterEndiness.Big);
						}
						else if (3 == flag)
						{
							result = BitConverterEx.ToUInt24(buffer, offset + 1, BitConverterEndiness.Big);
						}
						else if (4 == flag)
						{
							result = BitConverterEx.ToUInt32(buffer, offset + 1, BitConverterEndiness.Big);
						}
						else
						{
							suc = false;
						}

						if (true == suc)
						{
							offset += 1 + (int)flag;
						}
					}
				}
				else
				{
					result = flag;
					offset++;   // handle offset
				}
			}

			return suc;
		}

		public static bool FromDEREncodedINT(byte[] buffer, int offset, out uint result)
		{
			return FromDEREncodedINT(buffer, ref offset, out result);
		}

		/// <summary>
		/// Writes the shortest form: 0..127 as a single byte, anything larger as a 0x81..0x84
		/// prefix followed by 1 to 4 big-endian bytes. For example, 200 gives 81 C8 and 300 gives
		/// 82 01 2C. Every uint falls into one of these branches, and each helper accepts its
		/// range, so success stays true.
		/// </summary>
		public static bool ToDEREncodedINT(uint value, out byte[] result)
		{
			result = null;
			bool success = true;

			if (value <= 127)
			{
				result = new byte[] { (byte)value };
			}
			else if (value <= Int1MaxValue)
			{
				result = new byte[] { 0x81, (byte)value };
			}
			else if (value <= Int2MaxValue)
			{
				byte[] v1 = null;
				success = success && (ToINT2(value, out v1));
				if (true == success)
				{
					byte[] v = new byte[] { 0x82 };
					result = ArrayEx.Concat(v, v1);
				}

			}
			else if (value <= Int3MaxValue)
			{
				byte[] v1 = null;
				success = success && (ToINT3(value, out v1));
				if (true == success)
				{
					byte[] v = new byte[] { 0x83 };
					result = ArrayEx.Concat(v, v1);
				}
			}
			else if (value <= Int4MaxValue)
			{
				byte[] v1 = null;
				success = success && (ToINT4(value, out v1));
				if (true == success)
				{
					byte[] v = new byte[] { 0x84 };
					result = ArrayEx.Concat(v, v1);
				}
			}

			return success;
		}

		#endregion

		#region Primitive Types conversion functions

		// INT1
		public static bool FromINT1(byte[] buffer, int offset, out uint result)
		{
			return FromINT1(buffer, ref offset, out result);
		}

		/// <summary>
		/// Reads one byte as an unsigned value. The post-increment moves offset only on the success
		/// path.
		/// </summary>
		public static bool FromINT1(byte[] buffer, ref int offset, out uint result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = 0;
			bool suc = true;
			suc = suc && !(offset + 1 > buffer.Length);
			if (true == suc)
			{
				result = buffer[offset++];
			}

			return suc;
		}

		/// <summary>
		/// Rejects values above 0xFF instead of truncating them.
		/// </summary>
		public static bool ToINT1(uint value, out byte[] result)
		{
			result = null;
			bool success = true;

			// check for input parameter validity
			success = success && !(value > Int1MaxValue);

			// now create the desired type
			if (true == success)
			{
				result = new byte[] { (byte)value };
			}

			return success;
		}

		// INT2
		public static bool FromINT2(byte[] buffer, int offset, out uint result)
		{
			return FromINT2(buffer, ref offset, out result);
		}

		public static bool FromINT2(byte[] buffer, ref int offset, out uint result)
		{
			return FromINT2(buffer, ref offset, true, out result);
		}

        public static bool FromINT2(byte[] buffer, int offset, bool bigEndian, out uint result)
		{
			return FromINT2(buffer, ref offset, bigEndian, out result);
		}

        /// <summary>
        /// Reads two bytes in the chosen byte order; the shorter overloads default to big-endian.
        /// For example, bytes 01 2C give 300 big-endian and 0x2C01 = 11265 little-endian.
        /// </summary>
        public static bool FromINT2(byte[] buffer, ref int offset, bool bigEndian, out uint result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = 0;
			bool suc = true;
			suc = suc && !(offset + 2 > buffer.Length);
			if (true == suc)
			{
				result = BitConverterEx.ToUInt16(buffer, offset, (bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little));
				offset += 2;
			}

			return suc;
		}

		public static bool FromINT2List(byte[] buffer, ref int offset, int elementCount, out uint[] result)
		{
			return FromINT2List(buffer, ref offset, true, elementCount, out result);
		}

		/// <summary>
		/// Reads elementCount two-byte values in a row. An elementCount of zero or less means "read
		/// every whole value that remains": 7 bytes from offset 0 give 3 values, skip the last byte
		/// and leave offset at 6. If a positive count does not fit, the method returns false with
		/// an empty array and offset unchanged.
		/// </summary>
		public static bool FromINT2List(byte[] buffer, ref int offset, bool bigEndian, int elementCount, out uint[] result)
		{
			Ensure.ArgumentNotNull(buffer, "buffer");
			Ensure.ArgumentWithinRange(offset, 0, buffer.Length, "offset");

			if (elementCount > 0
				&& offset + 2 * elementCount > buffer.Length)
			{
				result = new uint[0];
				return false;
			}

			if (elementCount <= 0)
			{
				elementCount = (buffer.Length - offset) / 2;
			}

			result = new uint[elementCount];

			for (int i = 0; i < elementCount; i++)
			{
				result[i] = BitConverterEx.ToUInt16(buffer, offset, (bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little));
				offset += 2;
			}

			return true;
		}

		public static bool ToINT2(uint value, out byte[] result)
		{
			return ToINT2(value, true, out result);
		}

        /// <summary>
        /// Rejects values above 0xFFFF, so the ushort cast below loses nothing.
        /// </summary>
        public static bool ToINT2(uint value, bool bigEndian, out byte[] result)
		{
			result = null;
			bool success = true;

			// check for input parameter validity
			success = success && !(value > Int2MaxValue);

			// now create the desired type
			if (true == success)
			{
				result = BitConverterEx.GetBytes((ushort)value, (bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little));
			}

			return success;
		}

		public static bool ToINT2List(uint[] values, out byte[] result)
		{
			return ToINT2List(values, true, out result);
		}

		/// <summary>
		/// Unlike ToINT2, these values are not range-checked. The ushort cast keeps only the low 16
		/// bits, so 0x12345 is written as 23 45 big-endian. The per-value arrays are concatenated
		/// in input order.
		/// </summary>
		public static bool ToINT2List(uint[] values, bool bigEndian, out byte[] result)
		{
			Ensure.ArgumentNotNull(values, "value");

			byte[][] v = new byte[values.Length][];

			for (int i = 0; i < values.Length; i++)
			{
				if ((v[i] = BitConverterEx.GetBytes((ushort)values[i], bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little)) == null)
				{
					result = null;
					return false;
				}
			}

			result = ArrayEx.Concat(v);

			return true;
		}

		// INT3
		public static bool FromINT3(byte[] buffer, int offset, out uint result)
		{
			return FromINT3(buffer, ref offset, out result);
		}

		public static bool FromINT3(byte[] buffer, ref int offset, out uint result)
		{
			return FromINT3(buffer, ref offset, true, out result);
		}

        public static bool FromINT3(byte[] buffer, int offset, bool bigEndian, out uint result)
		{
			return FromINT3(buffer, ref offset, bigEndian, out result);
		}

        /// <summary>
        /// Reads a 24-bit unsigned value from three bytes; big-endian 12 34 56 gives 0x123456.
        /// </summary>
        public static bool FromINT3(byte[] buffer, ref int offset, bool bigEndian, out uint result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = 0;
			bool suc = true;
			suc = suc && !(offset + 3 > buffer.Length);
			if (true == suc)
			{
				result = BitConverterEx.ToUInt24(buffer, offset, (bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little));
				offset += 3;
			}

			return suc;
		}

		public static bool FromINT3List(byte[] buffer, ref int offset, int elementCount, out uint[] result)
		{
			return FromINT3List(buffer, ref offset, true, elementCount, out result);
		}

		/// <summary>
		/// Follows the same contract as FromINT2List with three-byte elements, so a non-positive
		/// elementCount reads (Length - offset) / 3 values.
		/// </summary>
		public static bool FromINT3List(byte[] buffer, ref int offset, bool bigEndian, int elementCount, out uint[] result)
		{
			Ensure.ArgumentNotNull(buffer, "buffer");
			Ensure.ArgumentWithinRange(offset, 0, buffer.Length, "offset");

			if (elementCount > 0
				&& offset + 3 * elementCount > buffer.Length)
			{
				result = new uint[0];
				return false;
			}

			if (elementCount <= 0)
			{
				elementCount = (buffer.Length - offset) / 3;
			}

			result = new uint[elementCount];

			for (int i = 0; i < elementCount; i++)
			{
				result[i] = BitConverterEx.ToUInt24(buffer, offset, (bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little));
				offset += 3;
			}

			return true;
		}

		public static bool ToINT3(uint value, out byte[] result)
		{
			return ToINT3(value, true, out result);
		}

        /// <summary>
        /// Builds the four-byte form and keeps three of its bytes. Big-endian 0x123456 is 00 12 34
        /// 56, so the bytes from index 1 are taken; little-endian it is 56 34 12 00, so the first
        /// three are taken. The range check guarantees the dropped byte is zero.
        /// </summary>
        public static bool ToINT3(uint value, bool bigEndian, out byte[] result)
		{
			result = null;
			bool success = true;

			// check for input parameter validity
			success = success && !(value > Int3MaxValue);

			// now create the desired type
			if (true == success)
			{
				if (bigEndian)
				{
					result = ArrayEx.CopyRegion(BitConverterEx.GetBytes(value, BitConverterEndiness.Big), 1, 3);
				}
				else
				{
					result = ArrayEx.CopyRegion(BitConverterEx.GetBytes(value, BitConverterEndiness.Little), 0, 3);
				}
			}

			return success;
		}

		public static bool ToINT3List(uint[] values, out byte[] result)
		{
			return ToINT3List(values, true, out result);
		}

		/// <summary>
		/// Slices each value into three bytes the same way ToINT3 does, but without its range
		/// check, so bits above the low 24 of a value are dropped.
		/// </summary>
		public static bool ToINT3List(uint[] values, bool bigEndian, out byte[] result)
		{
			Ensure.ArgumentNotNull(values, "value");

			byte[][] v = new byte[values.Length][];
			byte[] f;

			for (int i = 0; i < values.Length; i++)
			{
				f = (bigEndian
						? ArrayEx.CopyRegion(BitConverterEx.GetBytes(values[i], BitConverterEndiness.Big), 1, 3)
						: ArrayEx.CopyRegion(BitConverterEx.GetBytes(values[i], BitConverterEndiness.Little), 0, 3));

				if (f == null)
				{
					result = null;
					return false;
				}

				v[i] = f;
			}

			result = ArrayEx.Concat(v);

			return true;
		}

		// INT4
		public static bool FromINT4(byte[] buffer, int offset, out uint result)
		{
			return FromINT4(buffer, ref offset, out result);
		}

		public static bool FromINT4(byte[] buffer, ref int offset, out uint result)
		{
			return FromINT4(buffer, ref offset, true, out result);
		}

        public static bool FromINT4(byte[] buffer, int offset, bool bigEndian, out uint result)
		{
			return FromINT4(buffer, ref offset, bigEndian, out result);
		}

        public static bool FromINT4(byte[] buffer, ref int offset, bool bigEndian, out uint result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = 0;
			bool suc = true;
			suc = suc && !(offset + 4 > buffer.Length);
			if (true == suc)
			{
				result = BitConverterEx.ToUInt32(buffer, offset, (bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little));
				offset += 4;
			}

			return suc;
		}

		public static bool ToINT4(uint value, out byte[] result)
		{
			return ToINT4(value, true, out result);
		}

        /// <summary>
        /// Every uint fits in four bytes, so this always returns true.
        /// </summary>
        public static bool ToINT4(uint value, bool bigEndian, out byte[] result)
		{
			result = null;
			bool success = true;

			// parameter verification not needed

			// create result
			if (true == success)
			{
				result = BitConverterEx.GetBytes(value, (bigEndian ? BitConverterEndiness.Big : BitConverterEndiness.Little));
			}

			return success;
		}

		// SINT1
		public static bool FromSignedINT1(byte[] buffer, ref int offset, out int result)
		{
			// Reads one byte and reinterprets it as sbyte, so 0xFF gives -1 and 0x80 gives -128.
			uint res;
			bool success = FromINT1(buffer, ref offset, out res);
			result = success ? (sbyte)res : 0;
			return success;
		}

		/// <summary>
		/// Accepts -127..127. Masking with 0xFF keeps the low byte of the two's-complement int, so
		/// -1 is written as FF.
		/// </summary>
		public static bool ToSignedINT1(int value, out byte[] result)
		{
			result = null;
			bool success = true;

			// check for input parameter validity
			success = success && value >= SInt1MinValue;
			success = success && !(value > SInt1MaxValue);

			// now create the desired type
			success = success && ToINT1((uint)(value & 0xFF), out result);

			return success;
		}

		// SINT2
		public static bool FromSignedINT2(byte[] buffer, ref int offset, out int result)
		{
			// Reads two big-endian bytes and reinterprets them as short, so FF FE gives -2.
			uint res;
			bool success = FromINT2(buffer, ref offset, out res);
			result = success ? (short)res : 0;
			return success;
		}

		/// <summary>
		/// Accepts -32767..32767 and writes the low 16 bits big-endian, so -2 becomes FF FE.
		/// </summary>
		public static bool ToSignedINT2(int value, out byte[] result)
		{
			result = null;
			bool success = true;

			// check for input parameter validity
			success = success && value >= SInt2MinValue;
			success = success && !(value > SInt2MaxValue);

			// now create the desired type
			success = success && ToINT2((uint)(value & 0xFFFF), out result);

			return success;
		}

		// SINT3
		public static bool FromSignedINT3(byte[] buffer, ref int offset, out int result)
		{
			// Sign-extends the 24-bit value. When bit 23 is set, the top byte is filled with ones,
			// so FF FF FE becomes 0xFFFFFFFE = -2; otherwise the value is used as it is.
			uint res;
			bool success = FromINT3(buffer, ref offset, out res);

			if (true == success)
			{
				if (0 == (res & 0x00800000))
				{
					result = (int)res;
				}
				else
				{
					result = (int)(res | 0xFF000000);
				}
			}
			else
			{
				result = 0;
			}

			return success;
		}

		/// <summary>
		/// Masks to the low 24 bits of the two's-complement value, so -2 becomes 0xFFFFFE and is
		/// written big-endian as FF FF FE.
		/// </summary>
		public static bool ToSignedINT3(int value, out byte[] result)
		{
			result = null;
			bool success = true;

			// check for input parameter validity
			success = success && value >= SInt3MinValue;
			success = success && !(value > SInt3MaxValue);

			// now create the desired type
			success = success && ToINT3((uint)value & 0xFFFFFF, out result);

			return success;
		}

		// SINT4
		public static bool FromSignedINT4(byte[] buffer, ref int offset, out int result)
		{
			// Reads four big-endian bytes and reinterprets the uint as int, so FF FF FF FF gives
			// -1.
			uint res;
			bool success = FromINT4(buffer, ref offset, out res);
			result = success ? (int)res : 0;
			return success;
		}

		/// <summary>
		/// Rejects only int.MinValue; the uint cast keeps the bit pattern unchanged.
		/// </summary>
		public static bool ToSignedINT4(int value, out byte[] result)
		{
			result = null;
			bool success = true;

			// check for input parameter validity
			success = success && value >= SInt4MinValue;
			success = success && !(value > SInt4MaxValue);

			// now create the desired type
			success = success && ToINT4((uint)value, out result);

			return success;
		}

		#endregion

		#region Compound Types conversion functions

		public static bool FromPrintableString(byte[] buffer, int offset, int lengthKA, out string result)
		{
			return FromPrintableString(buffer, ref offset, lengthKA, out result);
		}

        /// <summary>
        /// Copies lengthKA bytes, decodes them with Encoding.Default and fails if the decoded
        /// string's length differs from lengthKA, which can happen when a multi-byte sequence
        /// decodes to fewer characters. Short data returns false with result null. The offset moves
        /// only on success.
        /// </summary>
        public static bool FromPrintableString(byte[] buffer, ref int offset, int lengthKA, out string result)
        {
            if (null == buffer)
            {
                throw new ArgumentNullException("buffer", "Ungültige Daten");
            }
            else if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset", "Negativer Offset");
            }
            else if (offset > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("offset", "Ungültiger Offset");
            }

            bool success = true;
            result = null;

            if (offset + lengthKA > buffer.Length)
            {
                success = false;
            }
            else
            {
                // check for printable 
                for (int i = offset; i < lengthKA; i++)
                {
                    if (buffer[i] < 0x20)
                    {
                        success = false;
                        break;
                    }
                }

                // printable, so convert
                if (success)
                {
                    // Encoding.Default depends on the runtime and the system, so the same bytes
                    // can decode differently on different machines.
                    result = Encoding.Default.GetString(buffer, offset, lengthKA);
                    if (null == result || result.Length != lengthKA)
                    {
                        success = false;
                    }
                }

                // adjust offset
                if (true == success)
                {
                    offset += lengthKA;
                }
            }
            
            return success;
        }

		/// <summary>
		/// Reads one byte as two BCD nibbles, the units and the tenths, so 0x12 gives 1.2. A nibble
		/// of 10 or more returns false with offset unchanged.
		/// </summary>
		public static bool FromVersionNumber8(byte[] buffer, ref int offset, out decimal result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = 0;
			bool suc = true;
			suc = suc && !(offset + 1 > buffer.Length);
			if (true == suc)
			{
				byte x = buffer[offset];
				byte u = (byte)(x >> 4);
				byte d = (byte)(x & 0x0F);

				suc = suc && (u < 10 && d < 10);
				if (true == suc)
				{
					result = (decimal)u + (decimal)d / 10;
					offset++;
				}
			}

			return suc;
		}

		/// <summary>
		/// Packs the integer part into the high nibble and the first decimal digit into the low
		/// one. For 1.25, u is 1 and d is (12.5 % 10) = 2.5 truncated to 2, giving 0x12. A value
		/// whose integer part is 10 or more returns false.
		/// </summary>
		public static bool ToVersionNumber8(decimal value, out byte[] result)
		{
			result = null;
			bool success = true;

			success = success && Math.Floor(value) < 10;
			if (true == success)
			{
				byte u = (byte)value;
				byte d = (byte)((value * 10) % 10);
				result = new byte[] { (byte)((u << 4) | d) };
			}

			return success;
		}

		/// <summary>
		/// Reads two bytes as four BCD nibbles: units, tenths, hundredths and thousandths. For
		/// example, 12 34 gives 1 + 0.2 + 0.03 + 0.004 = 1.234. Any nibble of 10 or more returns
		/// false.
		/// </summary>
		public static bool FromVersionNumber16(byte[] buffer, ref int offset, out decimal result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = 0;
			bool suc = true;
			suc = suc && !(offset + 2 > buffer.Length);
			if (true == suc)
			{
				byte x = buffer[offset];
				byte y = buffer[offset + 1];
				byte u = (byte)(x >> 4);
				byte d = (byte)(x & 0x0F);
				byte zz = (byte)(y >> 4);
				byte md = (byte)(y & 0x0F);
				suc = suc && (u < 10 && d < 10 && zz < 10 && md < 10);
				if (true == suc)
				{
					result = (decimal)u + (decimal)d / 10 + (decimal)zz / 100 + (decimal)md / 1000;
					offset += 2;
				}
			}

			return suc;
		}

		/// <summary>
		/// Takes each digit as the value scaled by 10, 100 or 1000, modulo 10, truncated. For
		/// example, 1.234 gives 1, 2, 3 and 4, written as bytes 12 34.
		/// </summary>
		public static bool ToVersionNumber16(decimal value, out byte[] result)
		{
			result = null;
			bool success = true;

			success = success && Math.Floor(value) < 10;
			if (true == success)
			{
				byte u = (byte)value;
				byte d = (byte)((value * 10) % 10);
				byte zz = (byte)((value * 100) % 10);
				byte md = (byte)((value * 1000) % 10);
				result = new byte[] { (byte)((u << 4) | d), (byte)((zz << 4) | md) };
			}

			return success;
		}

		public static bool FromPrintableString(byte[] buffer, int offset, int lengthKA, bool cutTrailingSpaces, out string result)
		{
			return FromPrintableString(buffer, ref offset, lengthKA, cutTrailingSpaces, out result);
		}

		/// <summary>
		/// After a successful read, optionally removes every NUL character anywhere in the string
		/// and then trims whitespace at both ends. The offset still moves by the full lengthKA.
		/// </summary>
		public static bool FromPrintableString(byte[] buffer, ref int offset, int lengthKA, bool cutTrailingSpaces, out string result)
		{
			bool ret = FromPrintableString(buffer, ref offset, lengthKA, out result);
			if (ret)
			{
				if (cutTrailingSpaces && null != result && result.Length > 0)
				{
					// remove the \0s as well 
					result = Regex.Replace(result, @"\0", "");
					// remove remaining trailing whitespaces
					result = result.Trim();
				}
			}
			return ret;
		}

		/// <summary>
		/// Encodes data with Encoding.Default and returns false when the byte count differs from
		/// the character count or any byte is below 0x20. result keeps the encoded bytes even when
		/// false is returned.
		/// </summary>
		public static bool ToPrintableString(string data, out byte[] result)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data", "Ungültige Daten");
			}

			bool success = true;

			result = Encoding.Default.GetBytes(data);
			if (result != null && result.Length == data.Length)
			{
				// parameter verification
				for (int i = 0; i < result.Length; i++)
				{
					if (result[i] < 0x20)
					{
						success = false;
						break;
					}
				}
			}
			else
			{
				success = false;
			}
			return success;
		}

		public static bool FromDateTimeCompact(byte[] buffer, int offset, out DateTime result)
		{
			return FromDateTimeCompact(buffer, ref offset, out result);
		}

		/// <summary>
		/// Reads a compact date and then a compact time, four bytes in all, through a local offset,
		/// so the caller's offset moves only when both parts succeed. An all-zero date word with a
		/// non-zero time adds that time to DateTime.MinValue.
		/// </summary>
		public static bool FromDateTimeCompact(byte[] buffer, ref int offset, out DateTime result)
		{
			CheckArguments(buffer, offset);
			result = DateTime.MinValue;

			DateTime date;
			TimeSpan time = TimeSpan.MinValue;

			int offsetDate = offset;

			// date part
			bool success = FromDateCompact(buffer, ref offsetDate, out date);
			// time part
			success = success && FromTimeCompact(buffer, ref offsetDate, out time);

			// Skips the addition when the time word was zero, so the TimeSpan.MinValue sentinel is
			// never added to the date; adding it would throw.
			if (success && date != DateTime.MaxValue && time != TimeSpan.MinValue)
			{
				// combine results
				date = date.Add(time);
			}

			if (success)
			{
				// out parameter setting
				result = date;
				// adjust offset
				offset = offsetDate;
			}

			return success;
		}

		/// <summary>
		/// Writes the date word followed by the time word, and writes MinValue as four zero bytes.
		/// Fails when the year is outside 1990..2117.
		/// </summary>
		public static bool ToDateTimeCompact(DateTime dateTime, out byte[] result)
		{
			result = null;

			bool success = true;
			byte[] date = null, time = null;
			if (dateTime != DateTime.MinValue)
			{
				success = success && ToDateCompact(dateTime.Date, out date);
				success = success && ToTimeCompact(dateTime.TimeOfDay, out time);
				if (success)
				{
					result = ArrayEx.Concat(date, time);
				}
			}
			else
			{
				result = new byte[4];
			}

			return success;
		}

		public static bool FromDateCompact(byte[] buffer, int offset, out DateTime result)
		{
			return FromDateCompact(buffer, ref offset, out result);
		}

		/// <summary>
		/// Decodes a big-endian 16-bit word: bits 15-9 hold the year minus 1990, bits 8-5 the month
		/// and bits 4-0 the day. For example, 0x446F is year 34 + 1990 = 2024, month 3, day 15. A
		/// zero word leaves MinValue and succeeds. An impossible date such as month 0 or 13 makes
		/// the DateTime constructor throw, so the method returns false with offset unchanged.
		/// </summary>
		public static bool FromDateCompact(byte[] buffer, ref int offset, out DateTime result)
		{
			CheckArguments(buffer, offset);
			result = DateTime.MinValue;

			bool success = (offset + 2 <= buffer.Length);
			if (success)
			{
				DateTime date;
				int year, month, day;
				ushort val;

				val = BitConverterEx.ToUInt16(buffer, offset, BitConverterEndiness.Big);

				if (val != 0)
				{
					// SInt1MaxValue serves here as the seven-bit mask 0x7F.
					year = (val >> 9 & SInt1MaxValue) + 1990;
					month = (val >> 5 & 0x0F);
					day = (val & 0x1F);

					try
					{
						date = new DateTime(year, month, day);
						result = date;
					}
					catch
					{
						success = false;
					}
				}

				if (success)
				{
					offset += 2;
				}
			}

			return success;
		}

		/// <summary>
		/// Packs (year - 1990) &lt;&lt; 9 | month &lt;&lt; 5 | day. The seven-bit year field limits
		/// years to 1990..2117, an offset of 0..127. For example, 2024-03-15 gives 0x446F. MinValue
		/// becomes two zero bytes.
		/// </summary>
		public static bool ToDateCompact(DateTime date, out byte[] result)
		{
			result = null;

			bool success = true;
			if (date != DateTime.MinValue)
			{
				success = success && date.Year >= 1990;
				success = success && !(date.Year > 2117);
				if (success)
				{
					result = BitConverterEx.GetBytes(
						(ushort)
						(((date.Year - 1990) << 9)
							| ((date.Month) << 5)
							| (date.Day)),
						BitConverterEndiness.Big);
				}
			}
			else
			{
				result = new byte[2];
			}

			return success;
		}

		public static bool FromTimeCompact(byte[] buffer, int offset, out TimeSpan result)
		{
			return FromTimeCompact(buffer, ref offset, out result);
		}

		/// <summary>
		/// Decodes a big-endian word: bits 15-11 hold the hours, bits 10-5 the minutes and bits 4-0
		/// the seconds halved. For example, 0x6DAF is 13 hours, 45 minutes and 15 * 2 = 30 seconds.
		/// A zero word leaves TimeSpan.MinValue and succeeds, and FromDateTimeCompact treats that
		/// as no time.
		/// </summary>
		public static bool FromTimeCompact(byte[] buffer, ref int offset, out TimeSpan result)
		{
			CheckArguments(buffer, offset);
			result = TimeSpan.MinValue;

			bool success = true;
			success = success && !(offset + 2 > buffer.Length);

			if (success)
			{
				TimeSpan time;
				int hours, minutes, seconds;
				ushort val;

				val = BitConverterEx.ToUInt16(buffer, offset, BitConverterEndiness.Big);

				if (val != 0)
				{
					hours = val >> 11 & 0x1F;
					minutes = (val >> 5) & 0x3F;
					seconds = (val & 0x1F) * 2;

					try
					{
						time = new TimeSpan(hours, minutes, seconds);
						result = time;
					}
					catch
					{
						success = false;
					}
				}

				if (success)
				{
					offset += 2;
				}
			}

			return success;
		}

		/// <summary>
		/// Writes hours &lt;&lt; 11 | minutes &lt;&lt; 5 | seconds / 2. Odd seconds lose one
		/// second, so 13:45:31 is written as 0x6DAF, the same as 13:45:30. Days are not encoded.
		/// Times under two seconds are raised to TimeCompactMinValue. MinValue becomes two zero
		/// bytes, and the method always returns true.
		/// </summary>
		public static bool ToTimeCompact(TimeSpan time, out byte[] result)
		{
			if (time != TimeSpan.MinValue)
			{
				if (time < TimeCompactMinValue)
				{
					time = TimeSpan.FromSeconds(2);
				}
				else if (time.TotalHours > 24)
				{
					time = TimeSpan.FromHours(24);
				}

				result = BitConverterEx.GetBytes(
					(ushort)
					((time.Hours << 11)
						| (time.Minutes << 5)
						| (time.Seconds >> 1)),
					BitConverterEndiness.Big);
			}
			else
			{
				result = new byte[2];
			}

			return true;
		}

		/// <summary>
		/// Reads a big-endian 16-bit count of days added to 1900-01-01, so 1 gives 1900-01-02. The
		/// values 0 and 0xFFFF are sentinels mapped to DateTime.MinValue and DateTime.MaxValue.
		/// </summary>
		public static bool FromChipCardDate(byte[] buffer, ref int offset, out DateTime result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = DateTime.MinValue;
			bool suc = true;
			suc = suc && !(offset + 2 > buffer.Length);
			if (true == suc)
			{
				ushort val = BitConverterEx.ToUInt16(buffer, offset, BitConverterEndiness.Big);

				try
				{
					if (val == (ushort)0)
					{
						result = DateTime.MinValue;
					}
					else if (val == (ushort)0xFFFF)
					{
						result = DateTime.MaxValue;
					}
					else
					{
						result = new DateTime(1900, 1, 1, 0, 0, 0);
						result = result.AddDays(val);
					}
				}
				catch
				{
					suc = false;
				}

				if (true == suc)
				{
					offset += 2;
				}
			}

			return suc;
		}

		/// <summary>
		/// Reads a big-endian 24-bit count of minutes added to 2005-01-01 00:00, so 60 gives 01:00
		/// on that day. The values 0 and 0xFFFFFF map to DateTime.MinValue and DateTime.MaxValue.
		/// </summary>
		public static bool FromChipCardTime(byte[] buffer, ref int offset, out DateTime result)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			result = DateTime.MinValue;
			bool suc = true;
			suc = suc && !(offset + 3 > buffer.Length);
			if (true == suc)
			{
				try
				{
					uint val = BitConverterEx.ToUInt24(buffer, offset, BitConverterEndiness.Big);
					if (val == 0)
					{
						result = DateTime.MinValue;
					}
					else if (val == 0xFFFFFF)
					{
						result = DateTime.MaxValue;
					}
					else
					{
						result = new DateTime(2005, 1, 1, 0, 0, 0);
						result = result.AddMinutes(val);
					}
				}
				catch
				{
					suc = false;
				}

				if (true == suc)
				{
					offset += 3;
				}
			}

			return suc;
		}

		/// <summary>
		/// Returns the bytes from offset up to, but not including, the next delimiter, and moves
		/// offset just past it; a delimiter at offset gives an empty token. Without a delimiter it
		/// returns false with token null and offset unchanged, so a last field with no delimiter
		/// after it is not returned.
		/// </summary>
		public static bool GetToken(byte[] buffer, ref int offset, byte delimiter, out byte[] token)
		{
			// some parameter guard conditions
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Daten");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			int endPos = offset;
			for (; endPos < buffer.Length; endPos++)
			{
				if (buffer[endPos] == delimiter)
				{
					break;
				}
			}

			if (endPos < buffer.Length)
			{
				token = ArrayEx.CopyRegion(buffer, offset, endPos - offset);
				offset = endPos + 1;
				return true;
			}

			token = null;
			return false;
		}

		public static bool GetTextToken(string text, ref int offset, char delimiter, out string token)
		{
			return GetTextToken(text, ref offset, delimiter, Encoding.Default, out token);
		}

		/// <summary>
		/// Follows the same contract as GetToken on a string: "ab;cd" from offset 0 with ';' gives
		/// "ab" and moves offset to 3.
		/// </summary>
		public static bool GetTextToken(string text, ref int offset, char delimiter, Encoding encoding, out string token)
		{
			// some parameter guard conditions
			if (text == null)
			{
				throw new ArgumentNullException("buffer", "Ungültiger Text");
			}
			else if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > text.Length)
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			int endPos = text.IndexOf(delimiter, offset);
			if (-1 != endPos)
			{
				token = text.Substring(offset, endPos - offset);
				offset = endPos + 1;
				return true;
			}

			token = null;
			return false;
		}

		/// <summary>
		/// Joins the tokens with the delimiter. A null entry adds no text but still gets its
		/// delimiter, so {"a", null, "b"} with ';' gives "a;;b". A token that contains the
		/// delimiter could not be split back apart, so the method returns false with text null.
		/// </summary>
		public static bool ConcatTextToken(string[] token, char delimiter, out string text)
		{
			if (token == null)
			{
				throw new ArgumentNullException("buffer", "Ungültige Zeichenketten");
			}

			bool success = true;

			string buffer = "";
			for (int i = 0; i < token.Length; i++)
			{
				if (token[i] != null && -1 != token[i].IndexOf(delimiter))
				{
					success = false;
					break;
				}
				else
				{
					if (i > 0)
					{
						buffer += delimiter;
					}
				}

				if (token[i] != null)
				{
					buffer += token[i];
				}
			}

			text = success ? buffer : null;
			return success;
		}

		/// <summary>
		/// Computes a Luhn check digit. Starting at the rightmost digit, every other digit is
		/// doubled, with 9 subtracted when the double exceeds 9, and the check digit is (10 - sum %
		/// 10) % 10. For example, "7992739871" sums to 67, so the check digit is 3. A non-digit
		/// character returns false, and an empty string gives 0.
		/// </summary>
		public static bool GetChecksumLuhnMod10Algorithm(string number, out uint checksum)
		{
			if (number == null)
			{
				throw new ArgumentNullException("number", "Ungültige Zahl");
			}

			checksum = 0;
			bool success = true;
			int i = number.Length - 1;
			int cnt = 0;

			while (success && i >= 0)
			{
				success = success && number[i] >= '0' && (number[i] <= '9');
				if (success)
				{
					uint n = (uint)(number[i] - '0');
					if ((cnt & 0x01) == 0)
					{
						// A digit below 5 doubles to at most 8. For 5..9, the double minus 9
						// equals the sum of its two decimal digits: 7 gives 14 - 9 = 5.
						checksum += (n < 5 ? (n << 1) : ((n << 1) - 9));
					}
					else
					{
						checksum += n;
					}
				}

				i--;
				cnt++;
			}

			if (success)
			{
				checksum = checksum % 10;
				if (checksum > 0)
				{
					checksum = 10 - checksum;
				}
			}

			return success;
		}

		/// <summary>
		/// Builds a new 256-entry table on every call; GetCrc8 indexes it with the running CRC XOR
		/// the next data byte.
		/// </summary>
		private static byte[] GetCrc8Table()
		{
			return new byte[]{
			0x00, 0xbc, 0xfd, 0x41, 0x7f, 0xc3, 0x82, 0x3e, 0xfe, 0x42, 0x03, 0xbf, 0x81, 0x3d, 0x7c, 0xc0, 
			0x79, 0xc5, 0x84, 0x38, 0x06, 0xba, 0xfb, 0x47, 0x87, 0x3b, 0x7a, 0xc6, 0xf8, 0x44, 0x05, 0xb9, 
			0xf2, 0x4e, 0x0f, 0xb3, 0x8d, 0x31, 0x70, 0xcc, 0x0c, 0xb0, 0xf1, 0x4d, 0x73, 0xcf, 0x8e, 0x32, 
			0x8b, 0x37, 0x76, 0xca, 0xf4, 0x48, 0x09, 0xb5, 0x75, 0xc9, 0x88, 0x34, 0x0a, 0xb6, 0xf7, 0x4b, 
			0x61, 0xdd, 0x9c, 0x20, 0x1e, 0xa2, 0xe3, 0x5f, 0x9f, 0x23, 0x62, 0xde, 0xe0, 0x5c, 0x1d, 0xa1, 
			0x18, 0xa4, 0xe5, 0x59, 0x67, 0xdb, 0x9a, 0x26, 0xe6, 0x5a, 0x1b, 0xa7, 0x99, 0x25, 0x64, 0xd8, 
			0x93, 0x2f, 0x6e, 0xd2, 0xec, 0x50, 0x11, 0xad, 0x6d, 0xd1, 0x90, 0x2c, 0x12, 0xae, 0xef, 0x53, 
			0xea, 0x56, 0x17, 0xab, 0x95, 0x29, 0x68, 0xd4, 0x14, 0xa8, 0xe9, 0x55, 0x6b, 0xd7, 0x96, 0x2a, 
			0xc2, 0x7e, 0x3f, 0x83, 0xbd, 0x01, 0x40, 0xfc, 0x3c, 0x80, 0xc1, 0x7d, 0x43, 0xff, 0xbe, 0x02, 
			0xbb, 0x07, 0x46, 0xfa, 0xc4, 0x78, 0x39, 0x85, 0x45, 0xf9, 0xb8, 0x04, 0x3a, 0x86, 0xc7, 0x7b, 
			0x30, 0x8c, 0xcd, 0x71, 0x4f, 0xf3, 0xb2, 0x0e, 0xce, 0x72, 0x33, 0x8f, 0xb1, 0x0d, 0x4c, 0xf0, 
			0x49, 0xf5, 0xb4, 0x08, 0x36, 0x8a, 0xcb, 0x77, 0xb7, 0x0b, 0x4a, 0xf6, 0xc8, 0x74, 0x35, 0x89, 
			0xa3, 0x1f, 0x5e, 0xe2, 0xdc, 0x60, 0x21, 0x9d, 0x5d, 0xe1, 0xa0, 0x1c, 0x22, 0x9e, 0xdf, 0x63, 
			0xda, 0x66, 0x27, 0x9b, 0xa5, 0x19, 0x58, 0xe4, 0x24, 0x98, 0xd9, 0x65, 0x5b, 0xe7, 0xa6, 0x1a, 
			0x51, 0xed, 0xac, 0x10, 0x2e, 0x92, 0xd3, 0x6f, 0xaf, 0x13, 0x52, 0xee, 0xd0, 0x6c, 0x2d, 0x91, 
			0x28, 0x94, 0xd5, 0x69, 0x57, 0xeb, 0xaa, 0x16, 0xd6, 0x6a, 0x2b, 0x97, 0xa9, 0x15, 0x54, 0xe8};
		}

		/// <summary>
		/// Computes a table-driven CRC-8 over data[offset .. offset + length - 1]. The register
		/// starts at 0xFF, each byte replaces it with tab[crc ^ byte], and the result is the
		/// bitwise complement. A range reaching past the array throws ArgumentOutOfRangeException
		/// instead of returning false.
		/// </summary>
		public static bool GetCrc8(byte[] data, int offset, int length, out uint checksum)
		{
			if (null == data)
			{
				throw new ArgumentNullException("data", "Ungültige Zahl");
			}

			// some parameter guard conditions
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("Negativer Offset");
			}
			else if (offset > data.Length || data.Length < (offset + length))
			{
				throw new ArgumentOutOfRangeException("Ungültiger Offset");
			}

			checksum = 0;
			bool success = true;

			byte[] tab = GetCrc8Table();

			byte crc8val = 0xFF;
			try
			{
				for (int i = offset; i < (offset + length); i++)
				{
					byte temp = (byte)(crc8val ^ data[i]);
					crc8val = tab[temp];
				}

				crc8val = (byte)~crc8val;
			}
			catch
			{
				success = false;
			}

			if (success)
			{
				checksum = crc8val;
			}

			return success;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Shared guard for the compact date and time readers: a null buffer or an offset outside
		/// 0..Length throws. An offset equal to Length passes, so the later length checks can
		/// return false instead.
		/// </summary>
		private static void CheckArguments(byte[] buffer, int offset)
		{
			Ensure.ArgumentNotNull(buffer, "buffer");
			if (offset < 0 || offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
		}

		#endregion
	}
}
