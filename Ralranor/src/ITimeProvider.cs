using System;


namespace Ralranor
{
  /// <summary>
  /// This interface should used to retrieve a (configurable, fake) time in ITF environments. The standard
  /// implementation shall return the current system time.
  /// </summary>
  public interface ITimeProvider
  {
    /// <summary>
    /// Gets a configurable (fake) time in ITF environments, and by default the system time. 
    /// </summary>
    /// <returns>DateTime</returns>
    DateTime GetTime();
  }
}
