/*
 * Extension methods that estimate sunrise and sunset for a date with an approximate formula. The
 * day of the year and the latitude give the sun's declination and half the day length. A
 * time-equation term and the longitude then shift the result onto a fixed UTC+1 scale. Only the
 * date part of the input is used, and the parameterless overloads use fixed default coordinates.
 */
using System;
using System.Diagnostics.CodeAnalysis;


// Bearbeitet: Sonnenauf- und Sonnenuntergänge
namespace Ralranor
{
  [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "ArgumentNullException wird vermutlich NIE auftreten und führt dann zu einer unnötigen Überprüfung...!")]
  [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "ArgumentNullException wird vermutlich NIE auftreten und führt dann zu einer unnötigen Überprüfung...!")]
  public static class DateTimeExtensions
  {
    public static DateTime ToSunRise(this DateTime dateTime)
    {
      return ToSunRise(dateTime, 52.5, 13.5);
    }

    public static DateTime ToSunRise(this DateTime dateTime, double latitude, double longitude)
    {
      // see http://de.wikipedia.org/wiki/Sonnenaufgang
      double rad = (Math.PI*latitude)/180;

      double voll = 0.4095*Math.Sin(0.016906*(dateTime.DayOfYear - 80.086));
      // part is half the day length in hours, from the arccos of the horizon hour angle scaled by
      // 12/π. Where the sun does not rise or set, the arccos argument leaves [-1, 1] and part
      // becomes NaN.
      double part = 12*Math.Acos((Math.Sin(-0.0145) - Math.Sin(rad)*Math.Sin(voll))/(Math.Cos(rad)*Math.Cos(voll)))/Math.PI;

      double time = 12 - part;

      // Zeitgleichung
      double gleichung = -0.171*Math.Sin(0.0337*dateTime.DayOfYear + 0.465) - 0.1299*Math.Sin(0.01787*dateTime.DayOfYear - 0.168);

      // Man nehme Berliner Standardzeit 13,5 (15 = MEZ)
      double gesamt = time + -gleichung + -(longitude/15) + 1;
      // gesamt is the event time in hours after midnight. Subtracting longitude/15 turns solar
      // time into UTC, and the +1 moves the result to UTC+1.
      DateTime result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day).AddHours(gesamt);

      // Sommerzeit berücksichtigen
      if (result.IsDaylightSavingTime())
      {
        // The extra hour depends on whether the machine's local time zone observes daylight saving
        // on that date, not on the given coordinates.
        return result.AddHours(1);
      }
      return result;
    }

    public static DateTime ToSunSet(this DateTime dateTime)
    {
      return ToSunSet(dateTime, 52.5, 13.5);
    }

    /// <summary>
    /// Uses the same formula as ToSunRise, except that half the day length is added to noon.
    /// </summary>
    public static DateTime ToSunSet(this DateTime dateTime, double latitude, double longitude)
    {
      // see http://de.wikipedia.org/wiki/Sonnenaufgang
      double rad = (Math.PI*latitude)/180;

      double voll = 0.4095*Math.Sin(0.016906*(dateTime.DayOfYear - 80.086));
      double part = 12*Math.Acos((Math.Sin(-0.0145) - Math.Sin(rad)*Math.Sin(voll))/(Math.Cos(rad)*Math.Cos(voll)))/Math.PI;

      double time = 12 + part;

      // Zeitgleichung
      double gleichung = -0.171*Math.Sin(0.0337*dateTime.DayOfYear + 0.465) - 0.1299*Math.Sin(0.01787*dateTime.DayOfYear - 0.168);

      // Man nehme Berliner Standardzeit 13,5 (15 = MEZ)
      double gesamt = time + -gleichung + -(longitude/15) + 1;
      DateTime result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day).AddHours(gesamt);

      // Sommerzeit berücksichtigen
      if (result.IsDaylightSavingTime())
      {
        return result.AddHours(1);
      }
      return result;
    }
  }
}
