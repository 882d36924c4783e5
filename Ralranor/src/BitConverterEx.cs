using System;
using System.Text;


namespace Ralranor
{
  /// <summary>
  /// Converts between integral values and byte arrays in a chosen byte order, between packed BCD
  /// and digit strings, between hex strings and bytes, and formats binary data as text.
  /// </summary>
  public static class BitConverterEx
  {
    #region integral values from bytes

    public static short ToInt16(byte[] value, int startIndex, BitConverterEndiness endiness)
    {
      return (short)ReadUnsigned(value, startIndex, 2, endiness);
    }

    public static ushort ToUInt16(byte[] value, int startIndex, BitConverterEndiness endiness)
    {
      return (ushort)ReadUnsigned(value, startIndex, 2, endiness);
    }

    /// <summary>
    /// Reads an unsigned 24 bit value from three bytes.
    /// </summary>
    public static uint ToUInt24(byte[] value, int startIndex, BitConverterEndiness endiness)
    {
      return (uint)ReadUnsigned(value, startIndex, 3, endiness);
    }

    public static uint ToUInt32(byte[] value, int startIndex, BitConverterEndiness endiness)
    {
      return (uint)ReadUnsigned(value, startIndex, 4, endiness);
    }

    private static ulong ReadUnsigned(byte[] value, int startIndex, int size, BitConverterEndiness endiness)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }
      if (startIndex < 0 || startIndex > value.Length - size)
      {
        throw new ArgumentOutOfRangeException("startIndex");
      }

      ulong result = 0;
      for (int i = 0; i < size; i++)
      {
        int index = (endiness == BitConverterEndiness.Big) ? startIndex + i : startIndex + size - 1 - i;
        result = (result << 8) | value[index];
      }
      return result;
    }

    #endregion

    #region bytes from integral values

    public static byte[] GetBytes(short value, BitConverterEndiness endiness)
    {
      return WriteUnsigned((ushort)value, 2, endiness);
    }

    public static byte[] GetBytes(ushort value, BitConverterEndiness endiness)
    {
      return WriteUnsigned(value, 2, endiness);
    }

    public static byte[] GetBytes(uint value, BitConverterEndiness endiness)
    {
      return WriteUnsigned(value, 4, endiness);
    }

    public static byte[] GetBytes(ulong value, BitConverterEndiness endiness)
    {
      return WriteUnsigned(value, 8, endiness);
    }

    private static byte[] WriteUnsigned(ulong value, int size, BitConverterEndiness endiness)
    {
      byte[] result = new byte[size];
      for (int i = 0; i < size; i++)
      {
        int index = (endiness == BitConverterEndiness.Big) ? size - 1 - i : i;
        result[index] = (byte)(value >> (8 * i));
      }
      return result;
    }

    #endregion

    #region BCD

    /// <summary>
    /// Packs a digit string into BCD, two digits per byte, the first digit in the high nibble.
    /// A string of odd length gets a leading zero nibble. Strict allows only the digits 0-9;
    /// otherwise the hex digits A-F (e.g. F as filler) are accepted too.
    /// </summary>
    public static byte[] ToBCDFromString(string text, bool strict)
    {
      if (text == null)
      {
        throw new ArgumentNullException("text");
      }

      if ((text.Length & 1) != 0)
      {
        text = "0" + text;
      }

      byte[] result = new byte[text.Length / 2];
      for (int i = 0; i < result.Length; i++)
      {
        result[i] = (byte)((NibbleFromChar(text[2 * i], strict) << 4) | NibbleFromChar(text[2 * i + 1], strict));
      }
      return result;
    }

    /// <summary>
    /// Unpacks the given number of BCD digits starting at offset. With an odd digit count the
    /// high nibble of the first byte is skipped (the counterpart of the leading zero nibble of
    /// <see cref="ToBCDFromString"/>).
    /// </summary>
    public static string ToStringFromBCD(byte[] buffer, int offset, int digits, bool strict)
    {
      if (buffer == null)
      {
        throw new ArgumentNullException("buffer");
      }
      if (digits < 0)
      {
        throw new ArgumentOutOfRangeException("digits");
      }
      int byteCount = (digits + 1) / 2;
      if (offset < 0 || offset > buffer.Length - byteCount)
      {
        throw new ArgumentOutOfRangeException("offset");
      }

      StringBuilder sb = new StringBuilder(digits);
      int nibble = (digits & 1);
      for (int end = byteCount * 2; nibble < end; nibble++)
      {
        byte b = buffer[offset + nibble / 2];
        int value = ((nibble & 1) == 0) ? (b >> 4) : (b & 0x0F);
        if (value > 9 && strict)
        {
          throw new FormatException(string.Format("Ungültige BCD-Ziffer 0x{0:X} an Position {1}", value, offset + nibble / 2));
        }
        sb.Append("0123456789ABCDEF"[value]);
      }
      return sb.ToString();
    }

    private static int NibbleFromChar(char c, bool strict)
    {
      if (c >= '0' && c <= '9')
      {
        return c - '0';
      }
      if (!strict)
      {
        if (c >= 'A' && c <= 'F')
        {
          return c - 'A' + 10;
        }
        if (c >= 'a' && c <= 'f')
        {
          return c - 'a' + 10;
        }
      }
      throw new FormatException(string.Format("Ungültiges BCD-Zeichen '{0}'", c));
    }

    #endregion

    #region hex strings

    /// <summary>
    /// Reads byteCount bytes from pairs of hex digits in text, beginning at the character offset.
    /// </summary>
    public static byte[] GetBytesFromHexString(string text, int offset, int byteCount)
    {
      if (text == null)
      {
        throw new ArgumentNullException("text");
      }
      if (byteCount < 0)
      {
        throw new ArgumentOutOfRangeException("byteCount");
      }
      if (offset < 0 || offset > text.Length - 2 * byteCount)
      {
        throw new ArgumentOutOfRangeException("offset");
      }

      byte[] result = new byte[byteCount];
      for (int i = 0; i < byteCount; i++)
      {
        result[i] = (byte)((NibbleFromChar(text[offset + 2 * i], false) << 4) | NibbleFromChar(text[offset + 2 * i + 1], false));
      }
      return result;
    }

    /// <summary>
    /// Formats count bytes from offset as hex octets, upper or lower case, with the given separator.
    /// </summary>
    public static string ToString(byte[] value, int offset, int count, BinaryFormattingOctetStyle octetStyle, BinaryFormattingSpacingType spacing)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }
      if (offset < 0 || count < 0 || offset > value.Length - count)
      {
        throw new ArgumentOutOfRangeException("offset");
      }

      string octetFormat = ((octetStyle & BinaryFormattingOctetStyle.HexLower) != 0) ? "x2" : "X2";
      string separator;
      string prefix = string.Empty;
      switch (spacing)
      {
        case BinaryFormattingSpacingType.Space:
          separator = " ";
          break;
        case BinaryFormattingSpacingType.Minus:
          separator = "-";
          break;
        case BinaryFormattingSpacingType.HexCommaSeparated:
          separator = ", ";
          prefix = "0x";
          break;
        default:
          separator = string.Empty;
          break;
      }

      StringBuilder sb = new StringBuilder(count * (2 + separator.Length + prefix.Length));
      for (int i = 0; i < count; i++)
      {
        if (i > 0)
        {
          sb.Append(separator);
        }
        sb.Append(prefix);
        sb.Append(value[offset + i].ToString(octetFormat));
      }
      return sb.ToString();
    }

    #endregion

    #region rotation

    /// <summary>
    /// Rotates a byte right by count bits (count modulo 8).
    /// </summary>
    public static byte Ror(byte value, byte count)
    {
      int n = count & 7;
      return (byte)((value >> n) | (value << (8 - n)));
    }

    /// <summary>
    /// Rotates a 32 bit value right by count bits, without checking count (1..31).
    /// </summary>
    public static uint FastRor(uint value, int count)
    {
      return (value >> count) | (value << (32 - count));
    }

    #endregion
  }
}
