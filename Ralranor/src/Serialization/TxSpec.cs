/*
 * Name, namespace, namespace omission and ignore rules shared by serialization specs such as
 * TxElementSpec.
 */
namespace Ralranor.Serialization
{
    public abstract class TxSpec
    {
        #region Public accessors

        public string Name { get; set; }
        public string Namespace { get; set; }
        public bool OmitNamespace { get; set; }
        public ITxIgnoreRule[] IgnoreRules { get; set; }
        #endregion
    }
}
