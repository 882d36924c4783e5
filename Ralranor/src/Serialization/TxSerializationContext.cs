namespace Ralranor.Serialization
{
    /// <summary>
    /// Passed to ignore rules so they can decide from the current settings.
    /// </summary>
    public class TxSerializationContext
    {
        #region Public accessors

        public TxSerializationSettings Settings { get; set; }
        #endregion
    }
}
