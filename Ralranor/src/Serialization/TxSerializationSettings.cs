/*
 * Options for one serialization run. In this code, OmitTxBaseIgnoreRule reads OmitTxBase through
 * TxSerializationContext.
 */
using System;

namespace Ralranor.Serialization
{
    public class TxSerializationSettings
    {
        #region Public accessors

        public Enum Version { get; set; }
        public bool OmitTxBase { get; set; }
        public bool IncludeProcessingInstructions { get; set; }
        public string TopElementName { get; set; }
        public Type TopElementType { get; set; }
        public bool IgnoreUnknownObjects { get; set; }
        #endregion
    }
}
