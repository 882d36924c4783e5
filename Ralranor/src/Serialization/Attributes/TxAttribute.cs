using System;

namespace Ralranor.Serialization.Attributes
{
    /// <summary>
    /// Basisklasse für Attribute, die zur Markierung von Eigenschaften
    /// oder Klassen für die Serialisierung herangezogen werden.
    /// </summary>
    public abstract class TxAttribute : Attribute
    {
        /// <summary>
        /// Speichert den Typnamen.
        /// </summary>
        private string m_Name;

        /// <summary>
        /// Speichert die niedrigste Version.
        /// </summary>
        private object m_MinVersion;

        /// <summary>
        /// Speichert die höchste Version.
        /// </summary>
        private object m_MaxVersion;

        /// <summary>
        /// Initialisiert eine neue Instanz der Klasse.
        /// </summary>
        protected TxAttribute()
        {
        }

        /// <summary>
        /// Ruft den Typnamen ab, der bei Serialisierungsvorgängen verwendet wird.
        /// Der Typname wird beim Schreiben der Daten verwendet oder muss mit einem Namen
        /// im Datenstrom übereinstimmen.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Ruft den niedrigsten Protokoll-/Datensatzversionswert ab, mit dem dieses Attribut
        /// kompatibel ist, oder legt diesen fest. Wird der Wert nicht explizit mit dieser
        /// Eigenschaft festgelegt und ist <see cref="MaxVersion" /> gesetzt,
        /// wird die Versionseigenschaft auf den niedrigsten Wert von <see cref="MaxVersion" />
        /// gesetzt. Wenn beide Eigenschaften den Wert Null haben, wird null zurückgegeben.
        /// </summary>
        /// <value>
        /// Die überprüfte niedrigste Protokoll-/Datensatzversion, mit der dieses Attribut
        /// kompatibel ist, oder null.
        /// </value>
        public object MinVersion
        {
            // Lazy fill-in: when no minimum was set, the lowest constant of the maximum's enum
            // type is computed and then stored. After the first read, a later MaxVersion
            // assignment no longer affects MinVersion.
            get
            {
                m_MinVersion = m_MinVersion != null ? m_MinVersion : this.GetMinVersion(m_MaxVersion);

                return m_MinVersion;
            }
            set
            {
                // value must not be null, because GetType on null throws NullReferenceException,
                // not ArgumentException. Only enum values are accepted, since the getters compare
                // them through Enum.
                if (!value.GetType().IsEnum)
                    throw new ArgumentException("Die Version muss eine Enumeration sein!", "value");

                // Minimum and maximum must share one enum type, otherwise the comparisons in the
                // counterpart's getter would mix types.
                if (m_MaxVersion != null && m_MaxVersion.GetType() != value.GetType())
                    throw new ArgumentException("Die Versionstypen müssen übereinstimmen!", "value");

                m_MinVersion = value;
            }
        }

        /// <summary>
        /// Ruft die höchste Protokoll-/Datensatzversion ab, mit der dieses Attribut
        /// kompatibel ist, oder legt diesen fest. Wird der Wert nicht explizit festgelegt
        /// und ist <see cref="MinVersion" /> gesetzt, ist dieser auf den höchsten Wert
        /// von <see cref="MinVersion" /> gesetzt. Wenn beide Eigenschaften den Wert
        /// null haben, wird null zurückgegeben.
        /// </summary>
        /// <value>The verified Max Protocol/Record version this attribute is compatible
        /// with, or null.</value>
        public object MaxVersion
        {
            // Mirrors MinVersion: an unset maximum becomes the highest constant of the minimum's
            // enum type and stays fixed after the first read.
            get
            {
                m_MaxVersion = m_MaxVersion != null ? m_MaxVersion : this.GetMaxVersion(m_MinVersion);

                return m_MaxVersion;
            }
            set
            {
                if (!value.GetType().IsEnum)
                    throw new ArgumentException("Die Version muss eine Enumeration sein!", "value");

                if (m_MinVersion != null && m_MinVersion.GetType() != value.GetType())
                    throw new ArgumentException("Die Versionstypen müssen übereinstimmen!", "value");

                m_MaxVersion = value;
            }
        }

        /// <summary>
        /// Ermittelt die höchste Versionsnummer für die übergebene Version.
        /// </summary>
        /// <param name="version">Die Version.</param>
        /// <returns>Die höchste Versionsnummer oder null einer Zustandsfehler.</returns>
        private object GetMaxVersion(object version)
        {
            if (version == null)
                return null;

            object retValue = null;
            System.Reflection.FieldInfo[] fields;
            object constant;

            // Public static fields of an enum type are exactly its named constants, each read here
            // as a boxed enum value. An enum with no constants yields null.
            fields = version.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (var field in fields)
            {
                constant = field.GetValue(null);

                if (retValue == null)
                    retValue = constant;
                else
                    retValue = ((Enum) retValue).CompareTo(constant) >= 0 ? retValue : constant;
            }

            return retValue;
        }

        /// <summary>
        /// Ermittelt die niedrigste Versionsnummer für die übergebene Version.
        /// </summary>
        /// <param name="version">Die Version.</param>
        /// <returns>Die niedrigste Versionsnummer oder null einer Zustandsfehler.</returns>
        private object GetMinVersion(object version)
        {
            if (version == null)
                return null;

            object retValue = null;
            System.Reflection.FieldInfo[] fields;
            object constant;

            // Same scan as GetMaxVersion, but keeping the smaller value.
            fields = version.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (var field in fields)
            {
                constant = field.GetValue(null);

                if (retValue == null)
                    retValue = constant;
                else
                    retValue = ((Enum) retValue).CompareTo(constant) < 1 ? retValue : constant;
            }

            return retValue;
        }
    }
}
