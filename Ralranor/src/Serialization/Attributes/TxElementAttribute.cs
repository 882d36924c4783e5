/*
 * Attribute for a property that describes one serialized element: its position, name, element
 * kind, length limits, occurrence counts, item kind for lists and where the value is stored.
 * TxElementSpec.FromAttribute copies these values into a spec. The constructor fills in defaults,
 * and named arguments on the attribute usage overwrite them afterwards because they are applied
 * after the constructor runs. Several instances may sit on one property.
 */
using System;

namespace Ralranor.Serialization.Attributes
{
    /// <summary>
    /// AllowMultiple lets a property carry several element descriptions, for example one per
    /// version range.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class TxElementAttribute : TxTypeAttribute
    {
        private int m_Order;
        private int m_MaxLength;
        private int m_MinLength;
        private TxElementType m_Type;
        private TxElementType m_ItemType;
        private string m_ItemName;
        private bool m_Required;
        private bool m_Nillable;
        private uint m_MinCount;
        private uint m_MaxCount;
        private TxElementStorage m_Storage;

        /// <summary>
        /// Defaults are Required true, Nillable false and Storage ChildNode. MaxLength and
        /// MinLength stay 0, and ItemType and ItemName stay at their defaults unless they are set
        /// by name.
        /// </summary>
        public TxElementAttribute(int order, string name, TxElementType type) : base(name)
        {
            Order = order;
            Type = type;
            Required = true;
            Nillable = false;
            Storage = TxElementStorage.ChildNode;

            // A FlatList may occur any number of times, from 0 up to uint.MaxValue. Every other
            // kind defaults to exactly one occurrence (1..1).
            if (type == TxElementType.FlatList)
            {
                MinCount = 0;
                MaxCount = uint.MaxValue;
            }
            else
            {
                MinCount = 1;
                MaxCount = 1;
            }
        }

        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        public TxElementType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public int MaxLength
        {
            get { return m_MaxLength; }
            set { m_MaxLength = value; }
        }

        public int MinLength
        {
            get { return m_MinLength; }
            set { m_MinLength = value; }
        }

        public bool Required
        {
            get { return m_Required; }
            set { m_Required = value; }
        }

        public bool Nillable
        {
            get { return m_Nillable; }
            set { m_Nillable = value; }
        }

        public TxElementType ItemType
        {
            get { return m_ItemType; }
            set { m_ItemType = value; }
        }

        public string ItemName
        {
            get { return m_ItemName; }
            set { m_ItemName = value; }
        }

        public uint MinCount
        {
            get { return m_MinCount; }
            set { m_MinCount = value; }
        }

        public uint MaxCount
        {
            get { return m_MaxCount; }
            set { m_MaxCount = value; }
        }

        public TxElementStorage Storage
        {
            get { return m_Storage; }
            set { m_Storage = value; }
        }
    }
}
