/*
 * XML processing instruction whose data string mirrors a key/value dictionary. The dictionary is
 * the source of truth: the indexer setter rewrites Data from it, and WriteTo emits Name and Data.
 * FromXmlProcessingInstruction parses an existing instruction. It checks the target, splits the
 * data on spaces outside quotes, then validates each key="value" piece.
 * TryCreateFromXmlProcessingInstruction wraps that parse and reports failure as false. Parse
 * errors surface as InvalidCastException.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Ralranor.Infrastructure;

namespace Ralranor.Serialization
{
    /// <summary>
    /// Processing instruction with target "ralranor" whose data is a space-separated list of
    /// key="value" pairs.
    /// </summary>
    public class RalranorProcessingInstruction : XmlProcessingInstruction
    {
        #region Public constants

        public const string CustomInstructionTarget = "ralranor";
        #endregion

        #region Public constructors

        /// <summary>
        /// Creates its own XmlDocument as owner, so the node is not tied to any caller document.
        /// </summary>
        public RalranorProcessingInstruction() : this(new XmlDocument())
        {}

        public RalranorProcessingInstruction(XmlDocument document) : base(CustomInstructionTarget, "", document)
        {
            m_KeyValueCollection = new Dictionary<string, string>();
        }

        /// <summary>
        /// Builds Data from the dictionary at construction, so the text and the collection start in
        /// agreement.
        /// </summary>
        private RalranorProcessingInstruction(XmlDocument document, Dictionary<string, string> keyValueCollection)
            : base(CustomInstructionTarget, KeyValueCollectionToDataString(keyValueCollection), document)
        {
            m_KeyValueCollection = keyValueCollection;
        }
        #endregion

        #region Public static methods

        public static RalranorProcessingInstruction FromXmlProcessingInstruction(XmlProcessingInstruction instruction)
        {
            Ensure.ArgumentNotNull(instruction, "instruction");
            if (instruction.Target != CustomInstructionTarget)
                throw new InvalidCastException(string.Format("Das Ziel der Prozess Anweisung ist ungleich {0}",
                                                             CustomInstructionTarget));
            // A repeated key makes Add throw ArgumentException. That exception is not an
            // InvalidCastException, so TryCreate does not catch it.
            var dict = ExtractKeyValuePairs(instruction.Data);
            // The new node shares the source's owner document but is not inserted into it or
            // linked to the source node.
            var result = new RalranorProcessingInstruction(instruction.OwnerDocument, dict);
            return result;
        }

        public static bool TryCreateFromXmlProcessingInstruction(XmlProcessingInstruction instruction,
                                                                 out RalranorProcessingInstruction
                                                                     ralranorProcessingInstruction)
        {
            ralranorProcessingInstruction = null;
            // A null input gives false without throwing.
            if (instruction == null)
                return false;
            try
            {
                ralranorProcessingInstruction = FromXmlProcessingInstruction(instruction);
                return true;
            }
            catch (InvalidCastException)
            {
                // Only InvalidCastException becomes false; any other exception propagates to the
                // caller.
                ralranorProcessingInstruction = null;
                return false;
            }
        }
        #endregion

        #region Implementation of XmlNode

        public override XmlNode CloneNode(bool deep)
        {
            // The deep flag is not used. The dictionary is copied, so later indexer writes on the
            // clone leave the original unchanged.
            return new RalranorProcessingInstruction(OwnerDocument, new Dictionary<string, string>(m_KeyValueCollection));
        }

        public override void WriteTo(XmlWriter w)
        {
            // Name returns the target "ralranor", and Data is kept current by the indexer setter.
            w.WriteProcessingInstruction(Name, Data);
        }
        #endregion

        #region Public accessors

        public string this[string key]
        {
            // Reading a key that is absent throws KeyNotFoundException.
            get { return m_KeyValueCollection[key]; }
            // Adds or replaces the key, then rebuilds the whole Data string so WriteTo stays in
            // sync. Pair order in Data follows dictionary enumeration order.
            set
            {
                m_KeyValueCollection[key] = value;
                Data = KeyValueCollectionToDataString(m_KeyValueCollection);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Example: {a:"1", b:"2"} gives a="1" b="2". Values are not escaped, so a value containing
        /// a quote will not parse back.
        /// </summary>
        private static string KeyValueCollectionToDataString(Dictionary<string, string> collection)
        {
            var result = "";
            foreach (var pair in collection)
            {
                if (result.Length > 0)
                    result += " ";
                result += string.Format("{0}=\"{1}\"", pair.Key, pair.Value);
            }
            return result;
        }

        /// <summary>
        /// Splits on every space outside quotes, so empty data or a doubled space yields an entry
        /// without '=' and throws. A repeated key throws ArgumentException from
        /// Add.
        /// </summary>
        private static Dictionary<string, string> ExtractKeyValuePairs(string input)
        {
            var pairs = SplitOutsideQuotes(input);
            var result = new Dictionary<string, string>(pairs.Count);
            foreach (var pair in pairs)
            {
                // Splitting at the first '=' only lets a quoted value contain '='. For example,
                // a="x=1" gives key a and value "x=1" in quotes.
                var keyValuePair = pair.Split(new[] {'='}, 2);
                if (keyValuePair.Length != 2)
                    throw new InvalidCastException("Die Daten beinhalten keine Schlüssel-Wert-Paare.");
                // A key may not contain a quote, and the value must be wrapped in quotes. For
                // example, a=1 is rejected.
                if (keyValuePair[0].IndexOf("\"") != -1 || !keyValuePair[1].StartsWith("\"") ||
                    !keyValuePair[1].EndsWith("\""))
                    throw new InvalidCastException("Die Daten beinhalten ungültige Schlüssel-Wert-Paare.");
                // Trim removes every leading and trailing quote character, so "v" becomes v.
                result.Add(keyValuePair[0], keyValuePair[1].Trim(new[] {'"'}));
            }
            return result;
        }

        private static List<string> SplitOutsideQuotes(string input)
        {
            var parts = new List<string>();
            var start = 0;
            var inQuotes = false;
            // A quote toggles inQuotes, so spaces inside a quoted value do not split. For example,
            // a="x y" b="2" yields two parts: a="x y" and b="2".
            for (var i = 0; i < input.Length; i++)
            {
                if (input[i] == '"')
                    inQuotes = !inQuotes;
                else if (input[i] == ' ' && !inQuotes)
                {
                    parts.Add(input.Substring(start, i - start));
                    start = i + 1;
                }
            }
            // The text after the last unquoted space is always added. With an unbalanced quote,
            // everything after it forms one part.
            parts.Add(input.Substring(start));
            return parts;
        }
        #endregion

        #region Private variables

        private readonly Dictionary<string, string> m_KeyValueCollection;
        #endregion
    }
}
