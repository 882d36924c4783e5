namespace Ralranor.Serialization.Attributes
{
    /// <summary>
    /// Where a simple value is kept: in a child element of its own (the default, also for list
    /// items), in an attribute of the parent element, or as the parent element's text.
    /// </summary>
    public enum TxElementStorage
    {
        ChildNode,
        NodeAttribute,
        NodeText
    }
}
