/*
 * Serialization error whose message is built with string.Format. The error can optionally carry
 * the version being processed and the XML reader's current node name and namespace. The Message
 * override appends these as a parenthesized suffix. For example, with Version V2 and next node
 * item in namespace "", it gives: message (Version: V2, Next: item@).
 */
using System;
using System.Xml;
using Ralranor.Infrastructure;

namespace Ralranor.Serialization
{
    public class TxSerializationException : ApplicationException
    {
        #region Public constructors

        public TxSerializationException(string message, params object[] args)
            : base(string.Format(message, args))
        {}

        /// <summary>
        /// The message is formatted before the null check on xmlReader runs. The current node's
        /// name and namespace are captured at construction time, so later reads do not change them.
        /// </summary>
        public TxSerializationException(XmlReader xmlReader, string message, params object[] args) : base(
            string.Format(message, args))
        {
            Ensure.ArgumentNotNull(xmlReader, "xmlReader");
            NextName = xmlReader.Name;
            NextNamespaceUri = xmlReader.NamespaceURI;
        }
        #endregion
        #region Public accessors

        public Enum Version { get; set; }
        public string NextName { get; set; }
        public string NextNamespaceUri { get; set; }
        public override string Message
        {
            get
            {
                string result = base.Message;
                // Without Version or node data, the plain base message is returned unchanged.
                if (Version != null || NextName != null || NextNamespaceUri != null)
                {
                    result += " (";
                    result += Version != null ? string.Format("Version: {0}", Version) : "";
                    // The comma is added only when a version part precedes the node part.
                    if (NextName != null || NextNamespaceUri != null)
                        result += string.Format("{0}Next: {1}@{2}", Version != null ? ", " : "", NextName ?? "",
                                                NextNamespaceUri ?? "");
                    result += ")";
                }
                return result;
            }
        }
        #endregion
    }
}
