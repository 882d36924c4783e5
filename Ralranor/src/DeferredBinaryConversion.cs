namespace Ralranor
{
  /// <summary>
  /// Helper class to delay the to string conversion of a binary data array until <see cref="ToString"/> is called. This is useful to provide convenient logging.
  /// </summary>
  public class DeferredBinaryConversion
  {
    /// <summary>
    /// Keeps only the reference to the array, so changes made to it before ToString runs will show
    /// in the output.
    /// </summary>
    private readonly byte[] m_Data;
    private readonly int m_Offset;
    private readonly int m_Count;
    /// <summary>
    /// Initializes a new instance of the <see cref="DeferredBinaryConversion"/> class. 
    /// </summary>
    /// <param name="data">The binary data to be transformed.</param>
    /// <param name="offset">The start offset.</param>
    /// <param name="count">The data size.</param>
    public DeferredBinaryConversion(byte[] data, int offset, int count)
    {
      m_Data = data;
      m_Offset = offset;
      m_Count = count;
    }

    public override string ToString()
    {
      // Formats as lower-case hex octets separated by spaces, and does this again on every call.
      return BitConverterEx.ToString(m_Data, m_Offset, m_Count, BinaryFormattingOctetStyle.HexLower, BinaryFormattingSpacingType.Space);
    }
  }
}
