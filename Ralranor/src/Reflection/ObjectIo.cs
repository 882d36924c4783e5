/*
 * Writes an object graph out through an exporter and rebuilds it through an importer, reading and
 * setting public properties by reflection. Every value is sorted into a class (simple, converted
 * enum, array, list or other object), and that class picks the path: simple values and converted
 * enums become named text attributes, while arrays, lists and other objects become nested nodes
 * that hold their own mapped properties plus entries named "_i0", "_i1" and so on, counted by a
 * "_count" attribute. Per-type property maps are built once and kept in a static table shared by
 * all instances. An optional transform encrypts attribute text on export and undoes it on import,
 * chosen per property from its IO info. Errors are passed on as ObjectIoException, wrapping
 * unexpected ones with the name of the method that failed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using Ralranor.Security.Cryptography;

namespace Ralranor.Reflection
{
    /// <summary>
    /// An instance works in one direction only: the exporter constructors leave m_Importer null and
    /// the importer constructors leave m_Exporter null. Calling Import on an export instance, or
    /// the reverse, fails with a NullReferenceException, which the public method wraps in an
    /// ObjectIoException.
    /// </summary>
    public class ObjectIo
    {
        #region fields
        /// <summary>
        /// Attribute that holds the element count of an array or list node. Import reads it before
        /// anything else to size the array or to know how many "_i" entries to fetch, and fails
        /// with "Fehlendes oder ungültiges Control-Attribut" when it is missing or not an integer.
        /// </summary>
        private			const	string						ControlAttributeCount = "_count";
        /// <summary>
        /// Day, month and four-digit year, a dash, then 24-hour time to the second. Import parses
        /// it back with ParseExact, so fractions of a second are lost on a round trip and input in
        /// any other layout fails.
        /// </summary>
        private const string DateTimeFormat = "dd.MM.yyyy-HH:mm:ss";

        private         ObjectExporterBase      m_Exporter;
        private         ObjectImporterBase      m_Importer;
        /// <summary>
        /// Null unless a constructor with a transform was used. The encrypting and decrypting
        /// simple-value paths check this first and throw "Unbekannte Transformation" before
        /// touching any data.
        /// </summary>
        private         CryptoHelper            m_CryptoHelper;
        /// <summary>
        /// When true, arrays and lists are scanned before their node is opened. Any non-null entry
        /// whose runtime type is not exactly the declared ArrayType aborts the export, so a derived
        /// type counts as wrong and nothing of that collection is written.
        /// </summary>
        private         bool                    m_AdvancedErrorChecking;

        /// <summary>
        /// Filled on first use by DefaultCulture and then kept for the life of the instance.
        /// </summary>
        private         System.Globalization.CultureInfo        m_DefaultCulture;

        /// <summary>
        /// Keyed by the type's ToString() text and shared by every ObjectIo in the process.
        /// GetObjectMap guards it by locking the table itself, and entries are never removed.
        /// </summary>
        private		static	Hashtable				m_HashedObjectMaps = new Hashtable();

        #endregion

        #region constructors

        public ObjectIo(ObjectExporterBase exporter)
        {
            m_Exporter = exporter;
        }

        /// <summary>
        /// The export transforms are listed with the given transform first and Base64 encoding
        /// second. The import constructor lists them the other way round, Base64 decoding first and
        /// the given transform second.
        /// </summary>
        public ObjectIo(ObjectExporterBase exporter, ICryptoTransform cryptoTransform)
        {
            m_Exporter = exporter;

            m_CryptoHelper = new CryptoHelper();
            m_CryptoHelper.EncryptTransformer = new ICryptoTransform[] { cryptoTransform, Base64Transform.CreateEncryptor() };
        }

        public ObjectIo(ObjectImporterBase importer)
        {
            m_Importer = importer;
        }

        /// <summary>
        /// Pairs with the exporting constructor: the transform passed here has to undo the one used
        /// at export for encrypted attributes to read back.
        /// </summary>
        public ObjectIo(ObjectImporterBase importer, ICryptoTransform cryptoTransform)
        {
            m_Importer = importer;

            m_CryptoHelper = new CryptoHelper();
            m_CryptoHelper.DecryptTransformer = new ICryptoTransform[] { Base64Transform.CreateDecryptor(), cryptoTransform };
        }

        #endregion


        #region properties

        /// <summary>
        /// Read only by ExportArray and ExportIList; import never looks at it.
        /// </summary>
        public bool AdvancedErrorChecking
        {
            get
            {
                return m_AdvancedErrorChecking;
            }
            set
            {
                m_AdvancedErrorChecking = value;
            }
        }

        #endregion


        #region public methods

        /// <summary>
        /// The name is wrapped in a new ObjectIoInfoAttribute and handed to ExportStart. An
        /// ObjectIoException passes through as it is, and any other exception is wrapped with the
        /// location "ObjectIo.Export".
        /// </summary>
        public void Export(object obj, string name)
        {
            try
            {
                ExportStart(obj, new ObjectIoInfoAttribute(name));
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.Export", ex);
            }
        }

        /// <summary>
        /// Takes a full IO info, which an array or list export needs for its ArrayType and
        /// ArrayClass. The info's own encryption setting is not consulted at this level, because
        /// ExportStart passes false as the force flag and writes top-level simple values
        /// unencrypted.
        /// </summary>
        public void Export(object obj, ObjectIoInfoAttribute objIoInfo)
        {
            try
            {
                ExportStart(obj, objIoInfo);
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.Export", ex);
            }
        }

        /// <summary>
        /// Reads a value of objType named name at the importer's current position. Objects, arrays
        /// and lists come back null when their node is absent, and simple values come back null
        /// when the importer returns no text for the attribute.
        /// </summary>
        public object Import(Type objType, string name)
        {
            try
            {
                return ImportStart(objType, new ObjectIoInfoAttribute(name));
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.Import", ex);
            }
        }

        /// <summary>
        /// Same as the overload above, but with a caller-built IO info, which an array import needs
        /// for the element type and count layout.
        /// </summary>
        public object Import(Type objType, ObjectIoInfoAttribute objIoInfo)
        {
            try
            {
                return ImportStart(objType, objIoInfo);
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.Import", ex);
            }
        }

        /// <summary>
        /// Builds and caches the map for type ahead of time, so the reflection cost is not paid on
        /// the first export or import. Calling it again for the same type only looks the map up.
        /// </summary>
        public static void AddObjectMap(Type type)
        {
            GetObjectMap(type);
        }

        #endregion

        #region private methods

        #region export

        /// <summary>
        /// Writes the mapped properties of obj into the current node in map order. A null value
        /// writes nothing at all, so on import that property keeps whatever the parameterless
        /// constructor gave it. Every other value is dispatched by the class the map precomputed:
        /// simple values and converted enums go onto the current node as attributes, and arrays,
        /// lists and other objects open child nodes through the recursive exporters.
        /// </summary>
        private void ExportProperties(object obj, ObjectMap map, bool forceEncryption)
        {
            Debug.Assert(map != null);

            object value;
            bool encryptProperty;

            // export IO-enabled properties
            for (int i = 0; i < map.PropertyCount; i++)
            {
                value = map.PropertyInfo[i].GetValue(obj, null);
                if (value != null)
                {
                    // Encryption rule: a property whose Encrypted setting is Default is always
                    // encrypted. Any other setting is encrypted only when the caller forces it and
                    // the setting is not Forbidden. With force false, only Default properties are
                    // encrypted. With force true, all properties except Forbidden ones are. The
                    // result is passed down as the child's force flag, so forcing spreads through
                    // the whole subtree, apart from nested Forbidden properties.
                    encryptProperty = ((map.PropertyIoInfo[i].Encrypted == ObjectIoInfoAttribute.EncryptObject.Default) || (forceEncryption && (map.PropertyIoInfo[i].Encrypted != ObjectIoInfoAttribute.EncryptObject.Forbidden)));
                    switch (map.PropertyClass[i])
                    {
                        case ObjectHelper.ObjectClass.Primitive:
                        case ObjectHelper.ObjectClass.String:
                        case ObjectHelper.ObjectClass.Decimal:
                        case ObjectHelper.ObjectClass.DateTime:
                        case ObjectHelper.ObjectClass.TimeSpan:
                        case ObjectHelper.ObjectClass.IConvertible:
                            // The encrypted path needs m_CryptoHelper, so an instance built
                            // without a transform throws as soon as it meets a property chosen for
                            // encryption.
                            if (encryptProperty)
                                ExportSimpleEncrypt(map.PropertyClass[i], value, map.PropertyIoInfo[i].Name);
                            else
                                ExportSimple(map.PropertyClass[i], value, map.PropertyIoInfo[i].Name);
                            break;

                        // The property itself is passed along, so an EnumConverterAttribute placed
                        // on the property wins over one on the enum type.
                        case ObjectHelper.ObjectClass.IEnumConverter:
                            ExportIEnumConverter(value, map.PropertyIoInfo[i].Name, map.PropertyInfo[i], encryptProperty);
                            break;

                        case ObjectHelper.ObjectClass.Array:
                            ExportArray(value, map.PropertyIoInfo[i], encryptProperty);
                            break;

                        case ObjectHelper.ObjectClass.IList:
                            ExportIList(value, map.PropertyIoInfo[i], encryptProperty);
                            break;

                        case ObjectHelper.ObjectClass.Unknown:
                            ExportUnknown(value, map.PropertyIoInfo[i].Name, encryptProperty);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ExportProperties in two passes: first every attribute of the current node, then
        /// every child node. Each name is matched against the map by IO name. Names the map does
        /// not know are skipped, and properties with no matching input keep their constructed
        /// values. Attributes fill only simple and converted-enum properties, and nodes fill only
        /// array, list and object properties, so a name that arrives in the other form is ignored.
        /// </summary>
        private void ImportProperties(object obj, ObjectMap map, bool forceDecryption)
        {
            Debug.Assert(map != null);

            // import IO-enabled attributes
            bool forceDecryptProperty;

            string[] attrNames, values;
            // The importer returns parallel arrays of attribute names and values for the current
            // node, and the returned count bounds the loop. In array and list nodes this includes
            // "_count" and the "_i" entries, which fall through unless a property's IO name equals
            // one of them.
            int attrCount = m_Importer.GetAttributes(out attrNames, out values);
            for (int i = 0; i < attrCount; i++)
            {
                int idx = map.GetPropertyIndexByIoName(attrNames[i]);
                if (idx >= 0)
                {
                    // Same decision as in ExportProperties, so a property is decrypted here
                    // exactly when it was encrypted there, given the same IO info and the same
                    // force flag.
                    forceDecryptProperty = ((map.PropertyIoInfo[idx].Encrypted == ObjectIoInfoAttribute.EncryptObject.Default) || (forceDecryption && (map.PropertyIoInfo[idx].Encrypted != ObjectIoInfoAttribute.EncryptObject.Forbidden)));
                    switch (map.PropertyClass[idx])
                    {
                        case ObjectHelper.ObjectClass.Primitive:
                        case ObjectHelper.ObjectClass.String:
                        case ObjectHelper.ObjectClass.Decimal:
                        case ObjectHelper.ObjectClass.DateTime:
                        case ObjectHelper.ObjectClass.TimeSpan:
                        case ObjectHelper.ObjectClass.IConvertible:
                            if (forceDecryptProperty)
                                map.PropertyInfo[idx].SetValue(obj, ImportSimpleDecrypt(map.PropertyClass[idx], map.PropertyInfo[idx].PropertyType, values[i]), null);
                            else
                                map.PropertyInfo[idx].SetValue(obj, ImportSimple(map.PropertyClass[idx], map.PropertyInfo[idx].PropertyType, values[i]), null);
                            break;

                        case ObjectHelper.ObjectClass.IEnumConverter:
                            map.PropertyInfo[idx].SetValue(obj, ImportIEnumConverter(map.PropertyInfo[idx].PropertyType, map.PropertyInfo[idx], values[i], forceDecryptProperty), null);
                            break;
                    }
                }
            }

            // import IO-enabled nodes
            string[] nodeNames;
            // Child node names at the current position. Each matching property's importer enters
            // that node by name itself, so the loop only picks which properties to fill.
            int nodeCount = m_Importer.GetNodes(out nodeNames);
            for (int i = 0; i < nodeCount; i++)
            {
                int idx = map.GetPropertyIndexByIoName(nodeNames[i]);
                if (idx >= 0)
                {
                    forceDecryptProperty = ((map.PropertyIoInfo[idx].Encrypted == ObjectIoInfoAttribute.EncryptObject.Default) || (forceDecryption && (map.PropertyIoInfo[idx].Encrypted != ObjectIoInfoAttribute.EncryptObject.Forbidden)));
                    switch (map.PropertyClass[idx])
                    {
                        case ObjectHelper.ObjectClass.Array:
                            map.PropertyInfo[idx].SetValue(obj, ImportArray(map.PropertyIoInfo[idx], forceDecryptProperty), null);
                            break;

                        case ObjectHelper.ObjectClass.IList:
                            map.PropertyInfo[idx].SetValue(obj, ImportIList(map.PropertyInfo[idx].PropertyType, map.PropertyIoInfo[idx], forceDecryptProperty), null);
                            break;

                        case ObjectHelper.ObjectClass.Unknown:
                            // ImportUnknown builds a fresh instance of the declared property type
                            // from the node and replaces the current value. When the node turns
                            // out to be absent, the property is set to null.
                            map.PropertyInfo[idx].SetValue(obj, ImportUnknown(map.PropertyInfo[idx].PropertyType, map.PropertyIoInfo[idx].Name, forceDecryptProperty), null);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Top-level dispatch. The class comes from the runtime type of obj, not from a declared
        /// type, and encryption is never forced here. Only properties whose own setting is Default
        /// end up encrypted further down.
        /// </summary>
        private void ExportStart(object obj, ObjectIoInfoAttribute objIoInfo)
        {
            Debug.Assert(obj != null);
            Debug.Assert(objIoInfo != null);
            
            try
            {
                ObjectHelper.ObjectClass objClass = ObjectHelper.GetObjectClass(obj.GetType());

                switch (objClass)
                {
                    case ObjectHelper.ObjectClass.Primitive:
                    case ObjectHelper.ObjectClass.String:
                    case ObjectHelper.ObjectClass.Decimal:
                    case ObjectHelper.ObjectClass.DateTime:
                    case ObjectHelper.ObjectClass.TimeSpan:
                    case ObjectHelper.ObjectClass.IConvertible:
                        ExportSimple(objClass, obj, objIoInfo.Name);
                        break;

                    case ObjectHelper.ObjectClass.IEnumConverter:
                        // A null property means that only an EnumConverterAttribute on the value's
                        // own type can supply the converter.
                        ExportIEnumConverter(obj, objIoInfo.Name, null, false);
                        break;

                    case ObjectHelper.ObjectClass.Array:
                        ExportArray(obj, objIoInfo, false);
                        break;

                    case ObjectHelper.ObjectClass.IList:
                        ExportIList(obj, objIoInfo, false);
                        break;

                    case ObjectHelper.ObjectClass.Unknown:
                        ExportUnknown(obj, objIoInfo.Name, false);
                        break;
                }
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ExportObject", ex);
            }
        }

        /// <summary>
        /// Writes one unencrypted attribute. Primitives use their own ToString() and strings go as
        /// they are. Decimals and IConvertible values are formatted with en-US, DateTime uses
        /// DateTimeFormat, and a TimeSpan is written as its tick count, for example 1.5 seconds as
        /// "15000000".
        /// </summary>
        private void ExportSimple(ObjectHelper.ObjectClass objClass, object obj, string objName)
        {
            Debug.Assert(obj != null);
            Debug.Assert(objName != null);

            try
            {
                switch (objClass)
                {
                    case ObjectHelper.ObjectClass.Primitive:
                        m_Exporter.AddAttribute(objName, obj.ToString());
                        break;

                    case ObjectHelper.ObjectClass.String:
                        m_Exporter.AddAttribute(objName, (string)obj);
                        break;

                    case ObjectHelper.ObjectClass.Decimal:
                        m_Exporter.AddAttribute(objName, ((decimal)obj).ToString(DefaultCulture));
                        break;

                    case ObjectHelper.ObjectClass.DateTime:
                        DateTime dateTime = (DateTime)obj;
                        // DateTime.MinValue counts as "no value" and writes nothing. On import the
                        // attribute is then missing and the property keeps its constructed value.
                        if (dateTime != DateTime.MinValue)
                        {
                            m_Exporter.AddAttribute(objName, dateTime.ToString(DateTimeFormat, DefaultCulture));
                        }
                        break;

                    case ObjectHelper.ObjectClass.TimeSpan:
                        TimeSpan timeSpan = (TimeSpan)obj;
                        m_Exporter.AddAttribute(objName, timeSpan.Ticks.ToString());
                        break;

                    case ObjectHelper.ObjectClass.IEnumConverter:
                        // Looks only at a converter attribute on the value's type; with none,
                        // nothing is written.
                        EnumConverterAttribute enumConvAttr = ObjectHelper.GetAttributeFromType(obj.GetType(), typeof(EnumConverterAttribute)) as EnumConverterAttribute;
                        if (enumConvAttr != null)
                            m_Exporter.AddAttribute(objName, enumConvAttr.Converter.ConvertToString(obj));
                        break;

                    case ObjectHelper.ObjectClass.IConvertible:
                        // ChangeType to string with en-US gives text that does not depend on the
                        // machine's culture, and ImportSimple reads it back with the same culture.
                        m_Exporter.AddAttribute(objName, Convert.ChangeType(obj, typeof(string), DefaultCulture).ToString());
                        break;
                }
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ExportSimple", ex);
            }
        }

        /// <summary>
        /// Uses the same text forms as ExportSimple, each passed through EncryptString before it is
        /// stored. Two values are skipped entirely: DateTime.MinValue and a TimeSpan of zero ticks.
        /// </summary>
        private void ExportSimpleEncrypt(ObjectHelper.ObjectClass objClass, object obj, string objName)
        {
            Debug.Assert(obj != null);
            Debug.Assert(objName != null);

            // Checked outside the try block, so this exception reaches the caller as it is, with
            // no wrapping.
            if (m_CryptoHelper == null)
                throw new ObjectIoException("Unbekannte Transformation", "ObjectIo.ExportSimpleEncrypt");
            try
            {
                switch (objClass)
                {
                    case ObjectHelper.ObjectClass.Primitive:
                        m_Exporter.AddAttribute(objName, this.m_CryptoHelper.EncryptString(obj.ToString()));
                        break;

                    case ObjectHelper.ObjectClass.String:
                        m_Exporter.AddAttribute(objName, this.m_CryptoHelper.EncryptString((string)obj));
                        break;

                    case ObjectHelper.ObjectClass.Decimal:
                        m_Exporter.AddAttribute(objName, this.m_CryptoHelper.EncryptString(((decimal)obj).ToString(DefaultCulture)));
                        break;

                    case ObjectHelper.ObjectClass.DateTime:
                        DateTime dateTime = (DateTime)obj;
                        if (dateTime != DateTime.MinValue)
                        {
                            m_Exporter.AddAttribute(objName, this.m_CryptoHelper.EncryptString(dateTime.ToString(DateTimeFormat, DefaultCulture)));
                        }
                        break;

                    case ObjectHelper.ObjectClass.TimeSpan:
                        TimeSpan timeSpan = (TimeSpan)obj;
                        if (timeSpan.Ticks != 0)
                        {
                            m_Exporter.AddAttribute(objName, m_CryptoHelper.EncryptString(timeSpan.Ticks.ToString()));
                        }
                        break;

                    case ObjectHelper.ObjectClass.IConvertible:
                        m_Exporter.AddAttribute(objName, this.m_CryptoHelper.EncryptString(Convert.ChangeType(obj, typeof(string), DefaultCulture).ToString()));
                        break;
                }
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ExportSimpleEncrypt", ex);
            }
        }

        /// <summary>
        /// Finds the converter in this order: an EnumConverterAttribute on the given property,
        /// otherwise one on the value's runtime type. Without either, nothing is written for this
        /// value. With the force flag, the converter's text goes through EncryptString before it is
        /// stored.
        /// </summary>
        private void ExportIEnumConverter(object obj, string objName, PropertyInfo propertyInfo, bool forceEncryption)
        {
            Debug.Assert(obj != null);

            try
            {
                EnumConverterAttribute enumConvAttr = null;
                if (propertyInfo != null)
                    enumConvAttr = ObjectHelper.GetAttributeFromProperty(propertyInfo, typeof(EnumConverterAttribute)) as EnumConverterAttribute;
                if (enumConvAttr == null)
                    enumConvAttr = ObjectHelper.GetAttributeFromType(obj.GetType(), typeof(EnumConverterAttribute)) as EnumConverterAttribute;

                if (enumConvAttr != null)
                {
                    if (forceEncryption)
                        m_Exporter.AddAttribute(objName, m_CryptoHelper.EncryptString(enumConvAttr.Converter.ConvertToString(obj)));
                    else
                        m_Exporter.AddAttribute(objName, enumConvAttr.Converter.ConvertToString(obj));
                }
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ExportExportIEnumConverter", ex);
            }
        }

        // Export Unknown-Objekt
        private void ExportUnknown(object obj, string objName, bool forceEncryption)
        {
            // Writes an object as a child node named objName in this order: open the node, send
            // the start notification, write the mapped properties (which may recurse into further
            // nodes), send the end notification, close the node. OnExportStart therefore runs
            // before any property getter is read, and OnExportEnd runs after the last one.
            Debug.Assert(obj != null);

            try
            {
                m_Exporter.CreateNode(objName);
                // The map is looked up by the runtime type, so the mapped properties of the actual
                // instance are the ones written.
                ObjectMap map = GetObjectMap(obj.GetType());

                // Export-Notification
                if (map.IoNotification)
                    ((IObjectIoNotification)obj).OnExportStart();

                ExportProperties(obj, map, forceEncryption);

                // Export-Notification
                if (map.IoNotification)
                    ((IObjectIoNotification)obj).OnExportEnd();

                m_Exporter.CloseNode();
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ExportUnknown", ex);
            }
        }

        // Export Array
        private void ExportArray(object obj, ObjectIoInfoAttribute objIoInfo, bool forceEncryption)
        {
            // Writes an array as one node: the array object's own mapped properties, then
            // "_count", then one attribute or child node per non-null entry, named by its position
            // from the lower bound. Nested arrays or lists as elements are refused.
            Debug.Assert(objIoInfo != null);

            try
            {
                // ArrayType and ArrayClass come from the IO info rather than from the array, so
                // the caller's info has to describe the element type.
                if (objIoInfo.ArrayType == null)
                    throw new ObjectIoException("Fehlender Array-Typ", "ObjectIo.ExportArray");

                Array vArray = obj as Array;
                if (vArray == null)
                    throw new ObjectIoException("Fehler beim Array-Cast", "ObjectIo.ExportArray");

                if ((objIoInfo.ArrayClass == ObjectHelper.ObjectClass.Array) || (objIoInfo.ArrayClass == ObjectHelper.ObjectClass.IList))
                    throw new ObjectIoException("Export mehrdimensionaler Arrays nicht unterstützt", "ObjectIo.ExportArray");

                // Only dimension 0 is read. With bounds 1 to 3 the count is 3 and the entries are
                // named "_i0", "_i1" and "_i2". Import always rebuilds a zero-based array.
                int lowerBounds = vArray.GetLowerBound(0);
                int upperBounds = vArray.GetUpperBound(0);

                object entry;

                // Err-Check
                if (m_AdvancedErrorChecking)
                {
                    // Runs before CreateNode, so a wrong entry type aborts the export before
                    // anything is written for this array.
                    for (int i = lowerBounds; i <= upperBounds; i++)
                    {
                        entry = vArray.GetValue(i);
                        if ((entry != null) && (entry.GetType() != objIoInfo.ArrayType))
                            throw new ObjectIoException("Falscher Array-Typ", "ObjectIo.ExportArray");
                    }
                }

                m_Exporter.CreateNode(objIoInfo.Name);
                // The array object itself also goes through a map, so its mapped properties and
                // notifications are handled like those of any other node.
                ObjectMap map = GetObjectMap(obj.GetType());

                // Export-Notification
                if (map.IoNotification)
                    ((IObjectIoNotification)obj).OnExportStart();

                ExportProperties(obj, map, forceEncryption);

                // The count is upper minus lower plus one. An empty zero-based array has an upper
                // bound of -1, which gives "0" and no entries.
                m_Exporter.AddAttribute(ControlAttributeCount, ((upperBounds - lowerBounds) + 1).ToString());

                switch (objIoInfo.ArrayClass)
                {
                    case ObjectHelper.ObjectClass.Primitive:
                    case ObjectHelper.ObjectClass.String:
                    case ObjectHelper.ObjectClass.Decimal:
                    case ObjectHelper.ObjectClass.DateTime:
                    case ObjectHelper.ObjectClass.TimeSpan:
                    case ObjectHelper.ObjectClass.IConvertible:
                        for (int i = lowerBounds; i <= upperBounds; i++)
                        {
                            entry = vArray.GetValue(i);
                            // A null entry is still counted but writes no "_i" attribute or node,
                            // which leaves a gap at that index for the importer.
                            if (entry != null)
                            {
                                if (forceEncryption)
                                    ExportSimpleEncrypt(objIoInfo.ArrayClass, entry, ("_i" + (i - lowerBounds).ToString()));
                                else
                                    ExportSimple(objIoInfo.ArrayClass, entry, ("_i" + (i - lowerBounds).ToString()));
                            }
                        }
                        break;

                    case ObjectHelper.ObjectClass.IEnumConverter:
                        for (int i = lowerBounds; i <= upperBounds; i++)
                        {
                            entry = vArray.GetValue(i);
                            if (entry != null)
                            {
                                ExportIEnumConverter(entry, ("_i" + (i - lowerBounds).ToString()), null, forceEncryption);
                            }
                        }
                        break;

                    // Each entry becomes its own child node named by its index, holding that
                    // object's mapped properties.
                    case ObjectHelper.ObjectClass.Unknown:
                        for (int i = lowerBounds; i <= upperBounds; i++)
                        {
                            entry = vArray.GetValue(i);
                            if (entry != null)
                                ExportUnknown(entry, ("_i" + (i - lowerBounds).ToString()), forceEncryption);
                        }
                        break;
                }

                // Export-Notification
                if (map.IoNotification)
                    ((IObjectIoNotification)obj).OnExportEnd();

                m_Exporter.CloseNode();
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ExportArray", ex);
            }
        }

        // Export IList
        private void ExportIList(object obj, ObjectIoInfoAttribute objIoInfo, bool forceEncryption)
        {
            // Same layout as ExportArray, but indices run from 0 to Count - 1 directly. Count is
            // read on each loop pass, so the list must not change while it is exported.
            Debug.Assert(objIoInfo != null);

            try
            {
                if (objIoInfo.ArrayType == null)
                    throw new ObjectIoException("Fehlender Array-Typ", "ObjectIo.ExportIList");

                IList vList = obj as IList;
                if (vList == null)
                    throw new ObjectIoException("Fehler beim IList-Cast", "ObjectIo.ExportIList");

                if ((objIoInfo.ArrayClass == ObjectHelper.ObjectClass.Array) || (objIoInfo.ArrayClass == ObjectHelper.ObjectClass.IList))
                    throw new ObjectIoException("Export mehrdimensionaler Listen nicht unterstützt", "ObjectIo.ExportIList");

                object entry;

                // Err-Check
                if (m_AdvancedErrorChecking)
                {
                    // Same exact-type check as for arrays, done before the node is opened.
                    for (int i = 0; i < vList.Count; i++)
                    {
                        entry = vList[i];
                        if ((entry != null) && (entry.GetType() != objIoInfo.ArrayType))
                            throw new ObjectIoException("Falscher Array-Typ", "ObjectIo.ExportIList");
                    }
                }

                m_Exporter.CreateNode(objIoInfo.Name);
                ObjectMap map = GetObjectMap(obj.GetType());

                // Export-Notification
                if (map.IoNotification)
                    ((IObjectIoNotification)obj).OnExportStart();

                ExportProperties(obj, map, forceEncryption);

                // The count includes null entries, which are skipped below, so import sees gaps
                // rather than shifted indices.
                m_Exporter.AddAttribute(ControlAttributeCount, vList.Count.ToString());

                switch (objIoInfo.ArrayClass)
                {
                    case ObjectHelper.ObjectClass.Primitive:
                    case ObjectHelper.ObjectClass.String:
                    case ObjectHelper.ObjectClass.Decimal:
                    case ObjectHelper.ObjectClass.DateTime:
                    case ObjectHelper.ObjectClass.TimeSpan:
                    case ObjectHelper.ObjectClass.IConvertible:
                        for (int i = 0; i < vList.Count; i++)
                        {
                            entry = vList[i];
                            if (entry != null)
                            {
                                if (forceEncryption)
                                    ExportSimpleEncrypt(objIoInfo.ArrayClass, entry, ("_i" + i.ToString()));
                                else
                                    ExportSimple(objIoInfo.ArrayClass, entry, ("_i" + i.ToString()));
                            }
                        }
                        break;

                    case ObjectHelper.ObjectClass.IEnumConverter:
                        for (int i = 0; i < vList.Count; i++)
                        {
                            entry = vList[i];
                            if (entry != null)
                            {
                                ExportIEnumConverter(entry, ("_i" + i.ToString()), null, forceEncryption);
                            }
                        }
                        break;

                    case ObjectHelper.ObjectClass.Unknown:
                        for (int i = 0; i < vList.Count; i++)
                        {
                            entry = vList[i];
                            if (entry != null)
                                ExportUnknown(entry, ("_i" + i.ToString()), forceEncryption);
                        }
                        break;
                }

                // Export-Notification
                if (map.IoNotification)
                    ((IObjectIoNotification)obj).OnExportEnd();

                m_Exporter.CloseNode();
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ExportIList", ex);
            }
        }

        #endregion


        #region import
        /// <summary>
        /// Dispatches on the class of the declared objType, not on anything found in the input. A
        /// class outside the listed cases returns null. Encryption is not forced at the top level.
        /// </summary>
        private object ImportStart(Type objType, ObjectIoInfoAttribute objIoInfo)
        {
            Debug.Assert(objType != null);
            Debug.Assert(objIoInfo != null);

            try
            {
                ObjectHelper.ObjectClass objClass = ObjectHelper.GetObjectClass(objType);

                switch (objClass)
                {
                    case ObjectHelper.ObjectClass.Primitive:
                    case ObjectHelper.ObjectClass.String:
                    case ObjectHelper.ObjectClass.Decimal:
                    case ObjectHelper.ObjectClass.DateTime:
                    case ObjectHelper.ObjectClass.TimeSpan:
                    case ObjectHelper.ObjectClass.IConvertible:
                        // A top-level simple value is a single attribute on the current node,
                        // named by the IO info.
                        return ImportSimple(objClass, objType, m_Importer.GetAttribute(objIoInfo.Name));

                    case ObjectHelper.ObjectClass.IEnumConverter:
                        return ImportIEnumConverter(objType, null, m_Importer.GetAttribute(objIoInfo.Name), false);

                    // The array element type and class come from objIoInfo. objType itself is not
                    // used on this path.
                    case ObjectHelper.ObjectClass.Array:
                        return ImportArray(objIoInfo, false);

                    case ObjectHelper.ObjectClass.IList:
                        return ImportIList(objType, objIoInfo, false);

                    case ObjectHelper.ObjectClass.Unknown:
                        return ImportUnknown(objType, objIoInfo.Name, false);

                    default:
                        return null;
                }
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.Import", ex);
            }
        }

        /// <summary>
        /// Turns attribute text back into a value of objType. Null text gives null for every class.
        /// Primitive types are matched one by one, and a primitive not in the list, such as IntPtr,
        /// also gives null. A char takes only the first character, so empty text throws and comes
        /// back wrapped as "ObjectIo.ImportSimple".
        /// </summary>
        private object ImportSimple(ObjectHelper.ObjectClass objClass, Type objType, string value)
        {
            Debug.Assert(objType != null);

            try
            {
                if (value != null)
                {
                    switch (objClass)
                    {
                        case ObjectHelper.ObjectClass.Primitive:
                            if (objType == typeof(int))
                                return int.Parse(value);
                            if (objType == typeof(uint))
                                return uint.Parse(value);
                            if (objType == typeof(long))
                                return long.Parse(value);
                            if (objType == typeof(ulong))
                                return ulong.Parse(value);
                            if (objType == typeof(double))
                                return double.Parse(value);
                            if (objType == typeof(bool))
                                return bool.Parse(value);
                            if (objType == typeof(byte))
                                return byte.Parse(value);
                            if (objType == typeof(sbyte))
                                return sbyte.Parse(value);
                            if (objType == typeof(short))
                                return short.Parse(value);
                            if (objType == typeof(ushort))
                                return ushort.Parse(value);
                            if (objType == typeof(char))
                                return value[0];
                            if (objType == typeof(float))
                                return float.Parse(value);
                            break;

                        case ObjectHelper.ObjectClass.String:
                            return value;

                        case ObjectHelper.ObjectClass.Decimal:
                            return decimal.Parse(value, DefaultCulture);

                        case ObjectHelper.ObjectClass.DateTime:
                            // Must match DateTimeFormat exactly, with two-digit day and month, a
                            // dash and seconds; anything else fails and is wrapped.
                            return DateTime.ParseExact(value, DateTimeFormat, DefaultCulture);

                        case ObjectHelper.ObjectClass.TimeSpan:
                            // The text is a tick count, so "15000000" becomes 1.5 seconds.
                            return new TimeSpan(long.Parse(value));

                        case ObjectHelper.ObjectClass.IConvertible:
                            return Convert.ChangeType(value, objType, DefaultCulture);
                    }
                }

                // default
                return null;
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ImportSimple", ex);
            }
        }

        /// <summary>
        /// Decrypts first and then parses exactly as ImportSimple does. It also handles converted
        /// enums, which ImportSimple does not. Those consult only the converter attribute on the
        /// type and yield null when there is none. The missing-transform check runs before the try
        /// block, so its exception is not wrapped.
        /// </summary>
        private object ImportSimpleDecrypt(ObjectHelper.ObjectClass objClass, Type objType, string value)
        {
            Debug.Assert(objType != null);

            if (this.m_CryptoHelper == null)
                throw new ObjectIoException("Unbekannte Transformation", "ObjectIo.ImportSimpleDecrypt");
            try
            {
                if (value != null)
                {
                    switch (objClass)
                    {
                        case ObjectHelper.ObjectClass.Primitive:
                            if (objType == typeof(int))
                                return int.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(uint))
                                return uint.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(long))
                                return long.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(ulong))
                                return ulong.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(double))
                                return double.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(bool))
                                return bool.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(byte))
                                return byte.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(sbyte))
                                return sbyte.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(short))
                                return short.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(ushort))
                                return ushort.Parse(m_CryptoHelper.DecryptString(value));
                            if (objType == typeof(char))
                                return m_CryptoHelper.DecryptString(value)[0];
                            if (objType == typeof(float))
                                return float.Parse(m_CryptoHelper.DecryptString(value));
                            break;

                        case ObjectHelper.ObjectClass.String:
                            return m_CryptoHelper.DecryptString(value);

                        case ObjectHelper.ObjectClass.Decimal:
                            return decimal.Parse(m_CryptoHelper.DecryptString(value), DefaultCulture);

                        case ObjectHelper.ObjectClass.DateTime:
                            return DateTime.ParseExact(m_CryptoHelper.DecryptString(value), DateTimeFormat, DefaultCulture);

                        case ObjectHelper.ObjectClass.TimeSpan:
                            return new TimeSpan(long.Parse(m_CryptoHelper.DecryptString(value)));

                        case ObjectHelper.ObjectClass.IEnumConverter:
                            EnumConverterAttribute enumConvAttr = ObjectHelper.GetAttributeFromType(objType, typeof(EnumConverterAttribute)) as EnumConverterAttribute;
                            if (enumConvAttr != null)
                                return enumConvAttr.Converter.ConvertFromString(m_CryptoHelper.DecryptString(value));
                            break;
                        
                        case ObjectHelper.ObjectClass.IConvertible:
                            return Convert.ChangeType(m_CryptoHelper.DecryptString(value), objType, DefaultCulture);
                    }
                }

                // default
                return null;
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ImportSimpleDecrypt", ex);
            }
        }

        /// <summary>
        /// Uses the same lookup order as ExportIEnumConverter: the property's converter attribute
        /// first, then the type's. Null text or a missing converter gives null. With the force
        /// flag, the text is decrypted before it reaches the converter.
        /// </summary>
        private object ImportIEnumConverter(Type objType, PropertyInfo propertyInfo, string value, bool forceEncryption)
        {
            Debug.Assert(objType != null);

            try
            {
                if (value != null)
                {
                    EnumConverterAttribute enumConvAttr = null;
                    if (propertyInfo != null)
                        enumConvAttr = ObjectHelper.GetAttributeFromProperty(propertyInfo, typeof(EnumConverterAttribute)) as EnumConverterAttribute;
                    if (enumConvAttr == null)
                        enumConvAttr = ObjectHelper.GetAttributeFromType(objType, typeof(EnumConverterAttribute)) as EnumConverterAttribute;

                    if (enumConvAttr != null)
                    {
                        if (forceEncryption)
                            return enumConvAttr.Converter.ConvertFromString(m_CryptoHelper.DecryptString(value));
                        else
                            return enumConvAttr.Converter.ConvertFromString(value);
                    }
                }

                // default
                return null;
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ImportIEnumConverter", ex);
            }
        }

        // Import Unknown-Objekt
        private object ImportUnknown(Type objType, string name, bool forceEncryption)
        {
            // Reads a child node named name into a fresh instance of objType. When the importer
            // cannot enter that node, nothing is constructed and null is returned. Otherwise
            // OnImportStart runs before any setter and OnImportEnd after the last one, and the
            // node is closed again so the caller continues at the parent level.
            Debug.Assert(objType != null);

            try
            {
                object obj = null;

                if (m_Importer.EnterNode(name))
                {
                    ObjectMap map = GetObjectMap(objType);
                    // The map's constructor is invoked with no arguments, so the imported type
                    // needs a constructor that takes none. A failure here arrives wrapped as
                    // "ObjectIo.ImportUnknown".
                    obj = map.ConstructorInfo.Invoke(new object[0]);

                    // Imports-Notification
                    if (map.IoNotification)
                        ((IObjectIoNotification)obj).OnImportStart();

                    ImportProperties(obj, map, forceEncryption);

                    // Imports-Notification
                    if (map.IoNotification)
                        ((IObjectIoNotification)obj).OnImportEnd();

                    m_Importer.CloseNode();
                }

                return obj;
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ImportUnknown", ex);
            }
        }

        // Import Array
        private object ImportArray(ObjectIoInfoAttribute objIoInfo, bool forceEncryption)
        {
            // Rebuilds an array from its node: read "_count", create a zero-based array of
            // ArrayType with that length, fill the array object's mapped properties, then fill
            // index i from the "_i" entry i.
            Debug.Assert(objIoInfo != null);

            try
            {
                Array vArray = null;

                if (m_Importer.EnterNode(objIoInfo.Name))
                {
                    int entryCount;
                    try
                    {
                        // The count has to be read first because it sizes the array; a missing or
                        // non-numeric value aborts the import of this array.
                        entryCount = int.Parse(m_Importer.GetAttribute(ControlAttributeCount));
                    }
                    catch (System.Exception ex)
                    {
                        throw new ObjectIoException("Fehlendes oder ungültiges Control-Attribut", "ObjectIo.ImportArray", ex);
                    }

                    try
                    {
                        // A negative count or an unusable ArrayType makes CreateInstance fail,
                        // which is reported as "Fehler beim Erstellen der Instanz".
                        vArray = Array.CreateInstance(objIoInfo.ArrayType, entryCount);
                    }
                    catch (System.Exception ex)
                    {
                        throw new ObjectIoException("Fehler beim Erstellen der Instanz", "ObjectIo.ImportArray", ex);
                    }

                    ObjectMap map = GetObjectMap(vArray.GetType());

                    // Imports-Notification
                    if (map.IoNotification)
                        ((IObjectIoNotification)vArray).OnImportStart();

                    ImportProperties(vArray, map, forceEncryption);

                    switch (objIoInfo.ArrayClass)
                    {
                        case ObjectHelper.ObjectClass.Primitive:
                        case ObjectHelper.ObjectClass.String:
                        case ObjectHelper.ObjectClass.Decimal:
                        case ObjectHelper.ObjectClass.DateTime:
                        case ObjectHelper.ObjectClass.TimeSpan:
                        case ObjectHelper.ObjectClass.IConvertible:
                            // Entries that the exporter skipped as null have no text, so
                            // ImportSimple or ImportSimpleDecrypt returns null for them and the
                            // slot is set from null.
                            for (int i = 0; i < entryCount; i++)
                            {
                                if (forceEncryption)
                                    vArray.SetValue(ImportSimpleDecrypt(objIoInfo.ArrayClass, objIoInfo.ArrayType, m_Importer.GetAttribute(("_i" + i.ToString()))), i);
                                else
                                    vArray.SetValue(ImportSimple(objIoInfo.ArrayClass, objIoInfo.ArrayType, m_Importer.GetAttribute(("_i" + i.ToString()))), i);
                            }
                            break;

                        case ObjectHelper.ObjectClass.IEnumConverter:
                            for (int i = 0; i < entryCount; i++)
                            {
                                vArray.SetValue(ImportIEnumConverter(objIoInfo.ArrayType, null, m_Importer.GetAttribute(("_i" + i.ToString())), forceEncryption), i);
                            }
                            break;

                        case ObjectHelper.ObjectClass.Unknown:
                            for (int i = 0; i < entryCount; i++)
                                vArray.SetValue(ImportUnknown(objIoInfo.ArrayType, ("_i" + i.ToString()), forceEncryption), i);
                            break;
                    }

                    // Imports-Notification
                    if (map.IoNotification)
                        ((IObjectIoNotification)vArray).OnImportEnd();

                    m_Importer.CloseNode();
                }

                return vArray;
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ImportArray", ex);
            }
        }

        // Import IList
        private object ImportIList(Type objType, ObjectIoInfoAttribute objIoInfo, bool forceEncryption)
        {
            // Like ImportArray, but the list is created through objType's parameterless
            // constructor and filled with Add in index order. Entries with no text are added as
            // null, so later entries keep their exported positions.
            Debug.Assert(objType != null);
            Debug.Assert(objIoInfo != null);

            try
            {
                IList vList = null;

                if (m_Importer.EnterNode(objIoInfo.Name))
                {
                    int entryCount;
                    try
                    {
                        entryCount = int.Parse(m_Importer.GetAttribute(ControlAttributeCount));
                    }
                    catch (System.Exception ex)
                    {
                        throw new ObjectIoException("Fehlendes oder ungültiges Control-Attribut", "ObjectIo.ImportIList", ex);
                    }

                    ObjectMap map = GetObjectMap(objType);
                    try
                    {
                        // The constructed object has to implement IList; otherwise the cast fails
                        // and is reported as a construction error.
                        vList = (IList)map.ConstructorInfo.Invoke(new object[0]);
                    }
                    catch (System.Exception ex)
                    {
                        throw new ObjectIoException("Fehler beim Erstellen der Instanz", "ObjectIo.ImportIList", ex);
                    }

                    // Imports-Notification
                    if (map.IoNotification)
                        ((IObjectIoNotification)vList).OnImportStart();

                    ImportProperties(vList, map, forceEncryption);

                    switch (objIoInfo.ArrayClass)
                    {
                        case ObjectHelper.ObjectClass.Primitive:
                        case ObjectHelper.ObjectClass.String:
                        case ObjectHelper.ObjectClass.Decimal:
                        case ObjectHelper.ObjectClass.DateTime:
                        case ObjectHelper.ObjectClass.TimeSpan:
                        case ObjectHelper.ObjectClass.IConvertible:
                            for (int i = 0; i < entryCount; i++)
                            {
                                if (forceEncryption)
                                    vList.Add(ImportSimpleDecrypt(objIoInfo.ArrayClass, objIoInfo.ArrayType, m_Importer.GetAttribute(("_i" + i.ToString()))));
                                else
                                    vList.Add(ImportSimple(objIoInfo.ArrayClass, objIoInfo.ArrayType, m_Importer.GetAttribute(("_i" + i.ToString()))));
                            }
                            break;

                        case ObjectHelper.ObjectClass.IEnumConverter:
                            for (int i = 0; i < entryCount; i++)
                            {
                                vList.Add(ImportIEnumConverter(objIoInfo.ArrayType, null, m_Importer.GetAttribute(("_i" + i.ToString())), forceEncryption));
                            }
                            break;

                        case ObjectHelper.ObjectClass.Unknown:
                            for (int i = 0; i < entryCount; i++)
                                vList.Add(ImportUnknown(objIoInfo.ArrayType, ("_i" + i.ToString()), forceEncryption));
                            break;
                    }

                    // Imports-Notification
                    if (map.IoNotification)
                        ((IObjectIoNotification)vList).OnImportEnd();

                    m_Importer.CloseNode();
                }

                return vList;
            }
            catch (ObjectIoException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectIoException("Unerwartete Ausnahme", "ObjectIo.ImportIList", ex);
            }
        }
        #endregion

        /// <summary>
        /// Created on first use for this instance. en-US fixes "." as the decimal separator and a
        /// fixed calendar, so decimal, date and IConvertible text reads the same on any machine.
        /// </summary>
        private System.Globalization.CultureInfo DefaultCulture
        {
            get
            {
                if (m_DefaultCulture == null)
                {
                    m_DefaultCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                }
                return m_DefaultCulture;
            }
        }

        /// <summary>
        /// Returns the cached map for type, building it on the first request. Lookup and
        /// construction both happen inside the lock, so concurrent first uses of a type build only
        /// one map. An ObjectMapException from construction passes through, and anything else is
        /// wrapped as "ObjectMap.GetObjectMap".
        /// </summary>
        private static ObjectMap GetObjectMap(Type type)
        {
            Debug.Assert(type != null);

            try
            {
                ObjectMap objectMap;
                lock (m_HashedObjectMaps)
                {
                    objectMap = m_HashedObjectMaps[type.ToString()] as ObjectMap;
                    if (objectMap == null)
                    {
                        objectMap = new ObjectMap(type);
                        m_HashedObjectMaps.Add(type.ToString(), objectMap);
                    }
                }

                return objectMap;
            }
            catch (ObjectMapException ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new ObjectMapException("Unerwartete Ausnahme", "ObjectMap.GetObjectMap", ex);
            }
        }

        #endregion
    }
}
