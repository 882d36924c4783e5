/*
 * Declares the FerienTyp codes and the IFeiertagReader contract, which adds per-date queries to
 * the Check readiness test it inherits.
 */
using System;


namespace Ralranor.Data.Reader
{
  /// <summary>
  /// Wird auch in der FSD verwendet
  /// </summary>
  public enum FerienTyp
  {
    Unbestimmt = 0,

    Osterferien = 1,
    Pfingstferien = 2,
    Sommerferien = 3,
    Herbstferien = 4,
    Weihnachtsferien = 5,
    Winterferien = 6,
    Sportferien = 7,
    Semesterferien = 8,
  } ;

  public interface IFeiertagReader : IReaderMaintenance
  {
    bool IsFeiertag(DateTime date);

    bool IsFerientag(DateTime date);
    /// <summary>
    /// This overload also reports through its out parameter which FerienTyp the date falls in.
    /// </summary>
    bool IsFerientag(DateTime date, out FerienTyp typ);

    string GetBezeichnung(DateTime date);
  } ;
}
