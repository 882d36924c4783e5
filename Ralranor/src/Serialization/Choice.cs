/*
 * An identifier with minimum and maximum occurrence counts, held by TxElementSpec.Choice.
 */
namespace Ralranor.Serialization
{
    public class Choice
    {
        #region Public accessors

        public string Id { get; set; }
        public uint MinCount { get; set; }
        public uint MaxCount { get; set; }
        #endregion
    }
}
