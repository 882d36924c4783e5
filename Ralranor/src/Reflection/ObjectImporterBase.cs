namespace Ralranor.Reflection
{
  /// <summary>
  /// Reads a tree in step with the exporter: EnterNode goes into a child, the getters read the
  /// current node, and CloseNode goes back one level.
  /// </summary>
  public abstract class ObjectImporterBase
  {
    /// <summary>
    /// Betritt den angegebenen Knoten
    /// </summary>
    /// <param name="nodeName">Der Name des Knoten, der betreten wird</param>
    /// <returns>True bei Erfolg, andernfalls False</returns>
    public abstract bool EnterNode(string nodeName);

    /// <summary>
    /// Liefert die Attribute des aktuellen Knotens
    /// </summary>
    /// <param name="attributeNames">Die Argumente</param>
    /// <param name="attributeValues">Die Werte der Argumente</param>
    /// <returns>Die Anzahl der gefundenen Argumente</returns>
    public abstract int GetAttributes(out string[] attributeNames, out string[] attributeValues);

    /// <summary>
    /// Liefert den Wert des angegebenen Attributes
    /// </summary>
    /// <param name="attributeName">Der Name des Arguments</param>
    /// <returns>Der Wert des Arguments</returns>
    public abstract string GetAttribute(string attributeName);

    /// <summary>
    /// Liefert die Kindknoten des aktuellen Knotens
    /// </summary>
    /// <param name="nodeNames">Die Namen der Kindknoten</param>
    /// <returns>Die Anzahl der Kindknoten</returns>
    public abstract int GetNodes(out string[] nodeNames);

    /// <summary>
    /// Schliesst den aktuellen Knoten und geht einen Stufe zurück
    /// </summary>
    public abstract void CloseNode();
  }
}
