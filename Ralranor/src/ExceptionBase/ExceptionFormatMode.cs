namespace Ralranor.ExceptionBase
{
  /// <summary>
  /// Defines the format style to format type strings which are returned by <see cref="ExceptionBase.ToString()"/> or <see cref="M:ExceptionBase.ToString(int, ExceptionFormatMode, ExceptionFormatStyle)"/>.
  /// </summary>
  public enum ExceptionFormatMode
  {
    /// <summary>
    /// Defines a recursive format mode in which only the first native exceptions is
    /// formatted in full details, e.g. Type [Reason: "Failed", NativeCode: "12"] {InnerException: Type [Reason: "System",NativeCode: "Default"] {InnerException: ...}}
    /// </summary>
    RecurseUntilFirstNative,

    /// <summary>
    /// Defines a recursive format mode in which all exceptions are formatted 
    /// in full details, e.g. Type [Reason: "Failed", NativeCode: "12"] {InnerException: Type [Reason: "System",NativeCode: "Default"] {InnerException: ...}}
    /// </summary>
    RecurseComplete
  }
}
