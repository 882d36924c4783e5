/*
 * Time helpers: truncating a span to a multiple of a precision, and testing whether a time of day
 * falls in a window that may wrap past midnight.
 */
using System;
using Ralranor.Infrastructure;


namespace Ralranor
{
  public class TimeSpanEx
  {
    private static readonly TimeSpan DayTimeLowerBound = TimeSpan.FromHours(0);
    /// <summary>
    /// One tick below 24 hours, so an argument of exactly 24:00 is out of range.
    /// </summary>
    private static readonly TimeSpan DayTimeUpperBound = TimeSpan.FromHours(24).Subtract(new TimeSpan(1)); // 23:59:59,9999999

    public static TimeSpan Round(TimeSpan time, TimeSpan precision)
    {
      if (precision <= TimeSpan.Zero)
      {
        throw new ArgumentOutOfRangeException("Ungültige Präzisionsangabe");
      }

      // Integer division truncates toward zero, so 10:07 at 5-minute precision gives 10:05, and
      // negative spans move toward zero.
      return TimeSpan.FromTicks((time.Ticks / precision.Ticks) * precision.Ticks);
    }

    public static bool IsDayTimeWithin(TimeSpan timeOfDay, TimeSpan lowerBound, TimeSpan upperBound)
    {
      Ensure.ArgumentWithinRange(timeOfDay, DayTimeLowerBound, DayTimeUpperBound, "timeOfDay");
      Ensure.ArgumentWithinRange(lowerBound, DayTimeLowerBound, DayTimeUpperBound, "lowerBound");
      Ensure.ArgumentWithinRange(upperBound, DayTimeLowerBound, DayTimeUpperBound, "upperBound");

      // A window whose lower bound is after its upper wraps midnight. For 22:00 to 03:00, the
      // upper bound becomes 27:00 and 01:00 becomes 25:00, so it matches. Both bounds are
      // inclusive.
      if (lowerBound > upperBound)
      {
        // MO 17:00 - TU 03:00
        upperBound = upperBound.Add(TimeSpan.FromDays(1));
      }
      if (timeOfDay < lowerBound)
      {
        timeOfDay = timeOfDay.Add(TimeSpan.FromDays(1));
      }

      return (timeOfDay >= lowerBound && timeOfDay <= upperBound);
    }
  }
}
