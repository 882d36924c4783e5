using System;

using Ralranor.Infrastructure;

namespace Ralranor.Serialization.Attributes
{
    /// <summary>
    /// Markiert ein Eigenschaftsmember als Mitglied eines Choice.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TxChoiceAttribute : TxAttribute
    {
        String m_Choice;
        UInt32 m_MinCount;
        UInt32 m_MaxCount;

        /// <summary>
        /// Initialisiert eine neue Instanz der Klasse.
        /// </summary>
        /// <param name="id">Die Id der Choice, der zu definieren ist.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="id" /> ist null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="id" /> ist
        /// die Zeichenfolge Empty ("").</exception>
        public TxChoiceAttribute(String id)
        {
            // The id is required and must be non-empty, because properties are grouped into a
            // choice by this id.
            Ensure.ArgumentNotNullOrEmptyString(id, "id");

            m_Choice = id;
            // Defaults allow any number of members: from 0 up to UInt32.MaxValue. MinCount is not
            // checked against MaxCount, neither here nor in the setters.
            m_MinCount = 0;
            m_MaxCount = UInt32.MaxValue;
        }

        /// <summary>
        /// Ruft die Id der Wahlgruppe ab oder legt diese fest. Alle Eigenschaften, denen
        /// diese Id zugeordnet wurde gehören zur selbigen Wahlgruppe.
        /// </summary>
        /// <value>Die Wahlgruppe.</value>
        public string ChoiceId
        {
            get { return m_Choice; }
            // Unlike the constructor, this setter accepts null or an empty string.
            set { m_Choice = value; }
        }

        /// <summary>
        /// Gets or sets the minimal number of members that must be contained in the xml
        /// text.
        /// </summary>
        public uint MinCount
        {
            get { return m_MinCount; }
            set { m_MinCount = value; }
        }

        /// <summary>
        /// Gets or sets the maximal number of members that must be contained in the xml
        /// text.
        /// </summary>
        public uint MaxCount
        {
            get { return m_MaxCount; }
            set { m_MaxCount = value; }
        }
    }
}
