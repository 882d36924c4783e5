/*
 * Static date helpers for calendar weeks, Monday-to-Sunday week bounds, month ends, exception-free
 * parsing, truncation, German month names, working-day stepping, completed-year spans and period
 * overlap tests. Shorter overloads forward to the fullest one, filling in the current culture, a
 * null reader, one day or DateTime.Now. No state is shared between calls.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Ralranor.Data.Reader;
using Ralranor.Infrastructure;


#pragma warning disable 1591

namespace Ralranor
{
  public class DateTimeEx
  {  
    // Calculation of the week of the year using .Net framework
    public static int WeekOfYear(DateTime date, CultureInfo cultureInfo) {
      Calendar calendar = cultureInfo.Calendar;
      int week = calendar.GetWeekOfYear(date, cultureInfo.DateTimeFormat.CalendarWeekRule, cultureInfo.DateTimeFormat.FirstDayOfWeek);
      // GetWeekOfYear can report 53 for late-December days that belong to week 1 of the next year,
      // so the date one week later settles the case. For example, a 31 December reported as 53
      // whose 7 January is week 2 becomes week 1. In every other case 53 stands.
      if (week > 52) {
        date = date.AddDays(7);
        int week2 = calendar.GetWeekOfYear(date, cultureInfo.DateTimeFormat.CalendarWeekRule, cultureInfo.DateTimeFormat.FirstDayOfWeek);
        if (week2 == 2){
          week = 1;
        }
      }
      return week;
    }

    public static int WeekOfYear(DateTime date) {
      CultureInfo currentCulture = CultureInfo.CurrentCulture;
      return WeekOfYear(date, currentCulture);
    }
    
    public static DateTime Parse(string datetime, string format, out bool parseok) 
    {
      // No FormatException escapes this method. A null text, a null format or a mismatch gives
      // DateTime.MinValue with parseok false. The null provider makes ParseExact use the current
      // culture.
      parseok = true;
      try 
      {
        if(datetime != null && format != null)
        {
          return DateTime.ParseExact(datetime, format, null);
        }
        parseok = false;        
      } 
      catch(FormatException)
      {
        parseok = false;
      }
      return DateTime.MinValue;
    }

    /// <summary>
    /// Weeks end on Sunday. DayOfWeek counts Sunday as 0, so 7 minus the day is the distance to the
    /// coming Sunday; for example, Wednesday (3) moves 4 days. A Sunday is returned unchanged, and
    /// the time of day is kept.
    /// </summary>
    public static DateTime EndDateOfWeek(DateTime currentDate)
    {
      DateTime result = currentDate;

      if(currentDate.DayOfWeek != DayOfWeek.Sunday)
      {
        result = currentDate.AddDays(7 - (int)currentDate.DayOfWeek);  
      }
      return result;
    }

    /// <summary>
    /// Returns the Monday of the same week. Monday matches no case and stays unchanged, while
    /// Sunday goes back 6 days, in line with EndDateOfWeek.
    /// </summary>
    public static DateTime BeginDateOfWeek(DateTime currentDate)
    {
      DateTime result = currentDate;
      switch (currentDate.DayOfWeek)
      {
        case DayOfWeek.Tuesday:
          result = currentDate.AddDays(-1);
          break;
        case DayOfWeek.Wednesday:
          result = currentDate.AddDays(-2);
          break;
        case DayOfWeek.Thursday:
          result = currentDate.AddDays(-3);
          break;
        case DayOfWeek.Friday:
          result = currentDate.AddDays(-4);
          break;
        case DayOfWeek.Saturday:
          result = currentDate.AddDays(-5);
          break;
        case DayOfWeek.Sunday:
          result = currentDate.AddDays(-6);
          break;
      }   
      return result;
    }

    /// <summary>
    /// The time of day is dropped, and DaysInMonth accounts for leap years; for example, February
    /// 2024 yields the 29th.
    /// </summary>
    public static DateTime EndDateOfMonth(DateTime currentDate)
    {
      // Es wird das Datum mit dem letzten Tag im Monat zurückgeliefert
      return new DateTime(currentDate.Year, currentDate.Month, DateTime.DaysInMonth(currentDate.Year, currentDate.Month));
    }


    /// <summary>
    /// Rebuilding the value from its parts also drops milliseconds and sets Kind to Unspecified.
    /// </summary>
    public static DateTime RemoveSeconds(DateTime date) 
    {
      return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
    }

    /// <summary>
    /// Works like date.Date, except that Kind is always Unspecified.
    /// </summary>
    public static DateTime RemoveTime(DateTime date) 
    {
        return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
    }
    
    public static bool IsPlausibleSystemDate(DateTime currentDate)
    {
      // Any date before the fixed cutoff is implausible; any time on the cutoff day itself passes.
      DateTime minimalSettableDate = new DateTime(2008, 6, 5);
      if(currentDate < minimalSettableDate)
      {
        return false;
      }
      return true;
    }

    public static string GetMonthName(DateTime currentDate, bool shortName)
    {
      return GetMonthName(currentDate.Month, shortName);      
    }

    /// <summary>
    /// Returns German month names; May has a single form for both lengths. Any number outside 1 to
    /// 12 yields "???" instead of throwing.
    /// </summary>
    public static string GetMonthName(int currentMonth, bool shortName)
    {
      switch (currentMonth)
      {
        case 1:
          return shortName ? "Jan." : "Januar";
        case 2:
          return shortName ? "Feb." : "Februar";
        case 3:
          return shortName ? "Mrz." : "März";
        case 4:
          return shortName ? "Apr." : "April";
        case 5:
          return "Mai";
        case 6:
          return shortName ? "Jun." : "Juni";
        case 7:
          return shortName ? "Jul." : "Juli";
        case 8:
          return shortName ? "Aug." : "August";
        case 9:
          return shortName ? "Sep." : "September";
        case 10:
          return shortName ? "Okt." : "Oktober";
        case 11:
          return shortName ? "Nov." : "November";
        case 12:
          return shortName ? "Dez." : "Dezember";
      }
      return "???";
    }
    
    public static DateTime GetNextWorkingDay(DateTime date)
    {
      return DateTimeEx.GetWorkingDayFrom(date, 1);
    }

    public static DateTime GetNextWorkingDay(DateTime date, IFeiertagReader feiertagReader)
    {
      return DateTimeEx.GetWorkingDayFrom(date, 1, feiertagReader);
    }

    /// <summary>
    /// This method returns the next working day. Working days are Monday to Saturday.
    /// </summary>
    /// <param name="date">The given date.</param>
    /// <param name="days">The given number of days the working day is away from the given date.</param>
    /// <returns>DateTime</returns>
    public static DateTime GetWorkingDayFrom(DateTime date, int days)
    {
      return DateTimeEx.GetWorkingDayFrom(date, days, null);
    }

    /// <summary>
    /// Moves one calendar day per requested working day, then keeps skipping Sundays and, when a
    /// reader is given, the dates it reports as holidays. Saturday counts as a working day. For
    /// example, Saturday with days 2 gives Tuesday, or Wednesday if that Tuesday is a holiday.
    /// </summary>
    public static DateTime GetWorkingDayFrom(DateTime date, int days, IFeiertagReader feiertagReader)
    {
      Ensure.ArgumentValueIsPositive(days, "days");

      while(days-- > 0)
      {
        date = date.AddDays(1);
        while(date.DayOfWeek == DayOfWeek.Sunday || (feiertagReader != null && feiertagReader.IsFeiertag(date)))
        {
          // retry with another day!
          date = date.AddDays(1);
        }
      }

      return date;
    }

    public static int GetTimeSpanInYears(DateTime date)
    {
      return GetTimeSpanInYears(date, DateTime.Now);
    }

    /// <summary>
    /// Counts completed years between the date parts only. The year difference drops by one while
    /// endDate is before the anniversary in its own year; for example, 1990-06-15 to 2020-06-14
    /// gives 29. A start after the end gives zero or less.
    /// </summary>
    public static int GetTimeSpanInYears(DateTime startDate, DateTime endDate)
    {
      DateTime date1;
      if(startDate.Month == 2 && startDate.Day == 29)
      {
        // A 29 February start is moved to the 28th so that the anniversary built for date2's year
        // exists in non-leap years; 2000-02-29 to 2001-02-28 gives 1.
        date1 = new DateTime(startDate.Year, startDate.Month, startDate.Day - 1);
      }
      else
      {
        date1 = new DateTime(startDate.Year, startDate.Month, startDate.Day);
      }

      DateTime date2 = new DateTime(endDate.Year, endDate.Month, endDate.Day);
      return (date2.Year - date1.Year) - ((date2 < new DateTime(date2.Year, date1.Month, date1.Day)) ? 1 : 0);
    }

    /// <summary>
    /// True when period 1 lies wholly inside period 2, with the bounds included. A reversed period
    /// gives false.
    /// </summary>
    public static bool DateTimePeriodCompleteOverlap(DateTime b1, DateTime e1, DateTime b2, DateTime e2)
    {
      if (e1 - b1 < TimeSpan.Zero ||
        e2 - b2 < TimeSpan.Zero)
        return false;

      return b2 <= b1 && e2 >= e1;
    }

    /// <summary>
    /// True only when a bound of period 2 lies strictly inside period 1. Touching bounds, identical
    /// periods and an enclosing period 2 (for example 1..5 against 0..6) all give false.
    /// </summary>
    public static bool DateTimePeriodPartiellOverlap(DateTime b1, DateTime e1, DateTime b2, DateTime e2)
    {
      if (e1 - b1 < TimeSpan.Zero ||
        e2 - b2 < TimeSpan.Zero)
        return false;

      bool result = (b2 > b1 && b2 < e1);
      result = result || (e2 > b1 && e2 < e1);
      return result;
    }

    public static DateTime Min(DateTime dt1, DateTime dt2)
    {
      return (dt1 > dt2) ? dt2 : dt1;
    }

    public static DateTime Max(DateTime dt1, DateTime dt2)
    {
      return (dt1 < dt2) ? dt2 : dt1;
    }

    /// <summary>
    /// Only the whole-second part is removed, so milliseconds remain; for example, 10:00:50 to
    /// 10:01:10 gives one minute, not 20 seconds. The result is negative when dt2 is earlier.
    /// </summary>
    public static TimeSpan DurationWithOutSecounds(DateTime dt1, DateTime dt2)
    {
      dt1 = dt1.Subtract(TimeSpan.FromSeconds(dt1.Second));
      dt2 = dt2.Subtract(TimeSpan.FromSeconds(dt2.Second));
      return dt2.Subtract(dt1);
    }

  }
}
