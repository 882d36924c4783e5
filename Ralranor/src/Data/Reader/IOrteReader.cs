/*
 * Reader contract shaped as a cursor: Setup, optionally with a match code and land id, then
 * repeated Read calls, then Close.
 */
using Ralranor.Objects;


namespace Ralranor.Data.Reader
{
  public interface IOrteReader
  {
    bool Setup();

    bool Setup(string matchCode, int idland);

    void Close();

    bool Read();

    TextIdObject Ort { get; }

    string Text { get; }

    int Id { get; }

    int LandId { get;  }
  } ;
}
