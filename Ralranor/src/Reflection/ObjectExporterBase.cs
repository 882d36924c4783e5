namespace Ralranor.Reflection
{
  /// <summary>
  /// Writes a tree: CreateNode opens a child of the current node, AddAttribute writes to it, and
  /// CloseNode goes back to the parent.
  /// </summary>
  public abstract class ObjectExporterBase
  {
    /// <summary>
    /// Erstellt einen neuen Knoten
    /// </summary>
    /// <param name="nodeName">Der Name des neuen Knoten</param>
    public abstract void CreateNode(string nodeName);

    /// <summary>
    /// Erstellt ein neues Attribut im aktuellen Knoten
    /// </summary>
    /// <param name="attributeName">Der Name des neuen Arguments</param>
    /// <param name="attributeValue">Der Wert des neuen Arguments</param>
    public abstract void AddAttribute(string attributeName, string attributeValue);

    /// <summary>
    /// Der aktuelle Knoten ist beendet
    /// </summary>
    public abstract void CloseNode();
  }
}
