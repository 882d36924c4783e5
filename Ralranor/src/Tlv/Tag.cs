/*
 * Holds one type-length-value element and serialises it as type bytes, then length, then data. The
 * length is a single byte unless DER-encoded lengths are requested, in which case
 * DataElementHelper produces it. The constructor enforces the single-byte limit. The type and data
 * arrays are stored as passed and returned directly by the properties.
 */
using System;

namespace Ralranor.Tlv
{
    public class Tag
    {
        private byte[] m_Type;
        private byte[] m_Data;
        private bool m_DerEncodedLength;


        public Tag(byte type, byte[] data) : this(new byte[] {type}, data, false)
        {
        }

        public Tag(byte type, byte[] data, bool derEncodedLength) : this(new byte[] {type}, data, derEncodedLength)
        {
        }

        public Tag(byte[] type, byte[] data, bool derEncodedLength) 
        {
            if (type == null)
            {
                throw new System.ArgumentNullException("type", "Ungültiger Typ");
            }
            if (type.Length <= 0)
            {
                throw new System.ArgumentException("Typ zu klein", "type");
            }
            if (data == null)
            {
                throw new System.ArgumentNullException("data", "Ungültige Daten");
            }
            // Example: 300 bytes of data require derEncodedLength to be true, because 255 is the
            // largest length a single byte can hold.
            if (!derEncodedLength && data.Length > 0xff)
            {
                throw new System.ArgumentException("Daten zu groß", "data");
            }

            m_Type = type;
            m_Data = data;
            m_DerEncodedLength = derEncodedLength;
        }

        public byte[] Type
        {
            get {return m_Type;}
        }

        public byte[] Data
        {
            get {return m_Data;}
        }

        public byte[] ToByteArray()
        {
            byte[] length;
            if (m_DerEncodedLength)
            {
                DataElementHelper.ToDEREncodedINT((uint)m_Data.Length, out length);
            }
            else
            {
                // The cast cannot truncate, because the constructor limited this form to at most
                // 255 bytes.
                length = new byte[] {(byte)m_Data.Length};
            }
            return ArrayEx.Concat(m_Type, length, m_Data);
        }
    }
}
