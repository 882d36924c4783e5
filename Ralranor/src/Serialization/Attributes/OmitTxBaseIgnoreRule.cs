/*
 * Ignore rule that marks a member as ignored whenever the context's settings have OmitTxBase set.
 */
namespace Ralranor.Serialization.Attributes
{
    public class OmitTxBaseIgnoreRule : ITxIgnoreRule
    {
        #region Implementation of ITxIgnoreRule

        public bool Ignore(TxSerializationContext context)
        {
            return context.Settings.OmitTxBase;
        }
        #endregion
    }
}
