using System;

using Ralranor.ExceptionBase;

namespace Ralranor.Reflection
{
  /// <summary>
  /// Diese Exception wird geworfen, wenn beim Serialisieren die Zuordung zwischen Enum-Werten und Strings nicht klappt.
  /// </summary>
  public class EnumConverterException : RalranorException
  {
    #region Constructors

    /// <summary>
    /// source names the method that raised the error, as the callers in this code pass it.
    /// </summary>
    public EnumConverterException(string message, string source)
      : base(message, source)
    {
    }

    public EnumConverterException(string message, string source, Exception innerException)
      : base(message, source, innerException)
    {
    }

    #endregion
  }
}
