namespace Ralranor.Applications
{
  /// <summary>
  /// Defines an enumeration which defines the running environment for an Ralranor application.
  /// </summary>
  public enum ApplicationEnvironmentType
  {
    /// <summary>
    /// Productive is 0, which makes it the default value.
    /// </summary>
    Productive,
    Test
  }
}
