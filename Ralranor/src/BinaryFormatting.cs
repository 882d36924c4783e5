using System;


namespace Ralranor
{
  /// <summary>
  /// Defines the style in which the octets of binary data are formatted.
  /// </summary>
  [Flags]
  public enum BinaryFormattingOctetStyle
  {
    /// <summary>
    /// HexUpper has the value 0, so it cannot be tested as a flag bit.
    /// </summary>
    HexUpper = 0,
    HexLower = 1
  }

  /// <summary>
  /// Defines the separator between the formatted octets of binary data.
  /// </summary>
  public enum BinaryFormattingSpacingType
  {
    None,
    Space,
    Minus,
    HexCommaSeparated
  }

  /// <summary>
  /// Defines the byte order of binary data.
  /// </summary>
  public enum BitConverterEndiness
  {
    Big,
    Little
  }
}
