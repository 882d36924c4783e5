/*
 * Checks GetNextWorkingDay with and without a holiday reader, using a reader that reports exactly
 * one holiday and no vacation days.
 */
using System;
using Ralranor.Data.Reader;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class WorkingDayTests
  {
    /// <summary>Holiday reader of the test: knows one holiday.</summary>
    private class OneHoliday : IFeiertagReader
    {
      public DateTime Holiday;
      public bool IsFeiertag(DateTime date) { return date.Date == Holiday; }
      public bool IsFerientag(DateTime date) { return false; }
      public bool IsFerientag(DateTime date, out FerienTyp typ) { typ = FerienTyp.Unbestimmt; return false; }
      public string GetBezeichnung(DateTime date) { return IsFeiertag(date) ? "Feiertag" : null; }
      public bool Check() { return true; }
    }

    [Fact]
    public void NextWorkingDaySkipsSundayAndTheHolidayTheReaderNames()
    {
      // Saturday 2026-04-04; Sunday is skipped and Easter Monday is a holiday.
      var reader = new OneHoliday { Holiday = new DateTime(2026, 4, 6) };

      // With the reader, the Monday is skipped as well and Tuesday results; without a reader, the
      // Monday counts as a working day. In both cases the start day itself is never returned.
      Assert.Equal(new DateTime(2026, 4, 7), DateTimeEx.GetNextWorkingDay(new DateTime(2026, 4, 4), reader));
      Assert.Equal(new DateTime(2026, 4, 6), DateTimeEx.GetNextWorkingDay(new DateTime(2026, 4, 4)));
    }
  }
}
