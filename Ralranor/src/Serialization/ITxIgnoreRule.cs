namespace Ralranor.Serialization
{
    /// <summary>
    /// Decides per serialization context whether a type or an element is left out.
    /// </summary>
    public interface ITxIgnoreRule
    {
        bool Ignore(TxSerializationContext context);
    }
}
