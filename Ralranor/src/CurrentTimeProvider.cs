using System;


namespace Ralranor
{
  /// <summary>
  /// The standard <see cref="ITimeProvider"/>: returns the current system time.
  /// </summary>
  public class CurrentTimeProvider : ITimeProvider
  {
    public DateTime GetTime()
    {
      return DateTime.Now;
    }
  }
}
