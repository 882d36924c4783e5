using System;


namespace Ralranor
{
  /// <summary>
  /// This interface specifies a time provider in means of a day. 
  /// </summary>
  /// <remarks>The time is relative.</remarks>
  public interface IDaytimeProvider
  {
    /// <summary>
    /// Gets the time of the current day. 
    /// </summary>
    /// <returns>TimeSpan</returns>
    TimeSpan GetDaytime();
  }
}
