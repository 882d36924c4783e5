/*
 * Cursor-style reader contract. Setup takes an Ort id and a street text, and exactMatch selects
 * exact or looser matching. Read then advances row by row, the properties expose the current row,
 * and Close ends the reading.
 */
namespace Ralranor.Data.Reader
{
  public interface IStrassenReader
  {
    bool Setup(int ortId, string strasse, bool exactMatch);

    void Close();

    bool Read();

    string Strasse { get; }

    string Postleitzahl { get; }

    string HausnummerType { get; } // e','u','g'

    uint HausnummerVon { get; }

    uint HausnummerBis { get; }

    int IdStrasse { get; }
    /// <summary>
    /// noch nicht mehr eingesetzt...
    /// </summary>
    int IdOrtsteil { get; }
  }
}
