using System;

namespace Ralranor
{
  /// <summary>
  /// Immutable data structure holding a timely beginning and ending of a scheduled time slice. A time slice may span more
  /// than a day!
  /// </summary>
  public struct TimeSlice
  {
    /// <summary>
    /// From and To may exceed 24 hours, so a slice can run past midnight.
    /// </summary>
    private readonly TimeSpan m_From;
    private readonly TimeSpan m_To;
    
    public TimeSlice(TimeSpan from, TimeSpan to)
    {
      m_From = from;
      m_To = to;
    }

    /// <summary>
    /// Gets the beginning of the time slice. May span several days.
    /// </summary>
    public TimeSpan From
    {
      get { return m_From; }
    }

    /// <summary>
    /// Gets the ending of the time slice. May span several days.
    /// </summary>
    public TimeSpan To
    {
      get { return m_To; }
    }
  }
}
