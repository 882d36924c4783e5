using System;

namespace Ralranor.Serialization.Attributes
{
    /// <summary>
    /// Stellt eine Attribute dar, die zur Markierung von Klassen und Strukturen verwendet
    /// wird, um den Typnamen in der Schemadefinition widerzuspiegeln.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class TxTypeAttribute : TxAttribute
    {
        /// <summary>
        /// Speichert den XML-Namespace, zu dem der Typ gehört.
        /// </summary>
        private string m_Namespace;

        /// <summary>
        /// Speichert den Wert, der angibt, ob der Namespace bei der Serialisierung weggelassen
        /// wird.
        /// </summary>
        private bool m_OmitNamespace;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="TxTypeAttribute" />-Klasse.
        /// </summary>
        public TxTypeAttribute()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="TxTypeAttribute" />-Klasse.
        /// </summary>
        /// <param name="name">Der Typname.</param>
        public TxTypeAttribute(string name)
            : this()
        {
            // Goes through the base Name property; the default constructor leaves Name null.
            this.Name = name;
        }

        /// <summary>
        /// Gets or sets the Xml Namespace this type belongs to.
        /// </summary>
        public string Namespace
        {
            get { return m_Namespace; }
            // No validation; null is stored as is, and OmitNamespace is a separate flag that this
            // value does not influence.
            set { m_Namespace = value; }
        }

        /// <summary>
        /// Gets or sets a Value indicating whether the type name ommits the namespace or
        /// not.
        /// </summary>
        public bool OmitNamespace
        {
            // Defaults to false, so unless it is set explicitly the namespace is not marked as
            // omitted.
            get { return m_OmitNamespace; }
            set { m_OmitNamespace = value; }
        }
    }
}
