namespace Ralranor.Reflection
{
  /// <summary>
  /// Übersetzt einen Enum-Wert für den Objekt-Ex- und -Import in Text und zurück
  /// (siehe EnumConverterAttribute).
  /// </summary>
  public interface IEnumConverter
  {
    string ConvertToString(object value);

    object ConvertFromString(string value);
  }
}
