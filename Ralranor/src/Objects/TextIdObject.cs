namespace Ralranor.Objects
{
  /// <summary>
  /// Ein Text mit seiner Id.
  /// </summary>
  public class TextIdObject
  {
    public TextIdObject(int id, string text)
    {
      Id = id;
      Text = text;
    }

    public int Id { get; private set; }

    public string Text { get; private set; }
  }
}
