namespace Ralranor.Collections.Specialized
{
  /// <summary>
  /// Defines different access for thread safeness.
  /// </summary>
  public enum InterProcessAccessMode
  {
    /// <summary>
    /// Defines a mode for thread-safe reading, e.g. to read properties of a class.
    /// </summary>
    Readable,

    /// <summary>
    /// Defines a mode for thread-safe writing, e.g. to set properties of a class.
    /// </summary>
    Writable
  }
}
