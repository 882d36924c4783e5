/*
 * Names one entry in a submodule description's dependency list, stored as a Name attribute on its
 * node.
 */
namespace Ralranor.Licensing.DataRetrieval
{
    #region

    using Serialization.Attributes;

    #endregion

    [TxType(Namespace = "http://systemtechnik/license")]
    public class SubModuleDependency
    {
        [TxElement(1, "Name", TxElementType.String, Storage = TxElementStorage.NodeAttribute)]
        public string Name { get; set; }
    }
}
