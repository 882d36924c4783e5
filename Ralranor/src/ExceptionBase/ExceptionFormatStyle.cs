namespace Ralranor.ExceptionBase
{
  /// <summary>
  /// Defines the style to format type strings which are returned by <see cref="ExceptionBase.ToString()"/> or <see cref="M:ExceptionBase.ToString(int, ExceptionFormatMode, ExceptionFormatStyle)"/>.
  /// </summary>
  public enum ExceptionFormatStyle
  {
    /// <summary>
    /// Defines a single line of text, e.g. <c>Type [Reason: "Failed", NativeCode: "12"] {InnerException...}</c> 
    /// </summary>
    SingleLine,

    /// <summary>
    /// Defines multiple lines of text. Use the property <see cref="ExceptionBase.FormatNewLineText"/> to define 
    /// the line ending. This is the default if nothing else can be determined.
    /// </summary>
    MultipleLines
  }
}
