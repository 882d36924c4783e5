/*
 * Maps objects to XML and back using per-version type and element specs from a
 * TxSerializationConfig. Writing walks each spec's elements through reflected getters. By element
 * type, it hands each one to a nested type writer, a wrapped or flat list writer, an inline group
 * writer, or a value formatter from a lookup table. Reading mirrors this on a forward-only reader:
 * it builds each object, fills it through setters, and tracks whether the reader has stepped
 * inside the current element. Every public call first rebuilds the shared context and namespace
 * bookkeeping, so those fields belong to the call in progress. Ignore rules, evaluated against
 * that context, can drop whole types or single elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Ralranor.Infrastructure;
using Ralranor.Serialization.Attributes;

namespace Ralranor.Serialization
{
    /// <summary>
    /// Between calls, an instance keeps only the config, the default version and the two handler
    /// tables. The document, namespace manager and context are replaced at the start of each public
    /// call.
    /// </summary>
    public class TxSerializer
    {
        /// <summary>
        /// Source of type specs. Every lookup passes the current version, so one config can
        /// describe several versions of the format.
        /// </summary>
        private readonly TxSerializationConfig _Config;
        /// <summary>
        /// Fallback version used by SetupContext when the settings carry none. When both are null,
        /// every public serialize or deserialize call throws.
        /// </summary>
        private readonly Enum _DefaultVersion;
        /// <summary>
        /// Value writers for simple element types, keyed by TxElementType. Complex, List, FlatList
        /// and Group are absent here and are handled structurally in SerializeElement, so a spec of
        /// an unlisted type that reaches SerializeSimpleElementValue throws.
        /// </summary>
        private readonly Dictionary<TxElementType, A<XmlWriter, object, TxElementSpec>> _ElementSerializer;
        /// <summary>
        /// Value readers keyed the same way as the writers. A type missing from this table makes
        /// DeserializeSimpleType throw, so a new simple type needs an entry in both tables.
        /// </summary>
        private readonly Dictionary<TxElementType, F<XmlReader, TxElementSpec, object>> _ElementDeserializer;
        /// <summary>
        /// Target document of the current serialize call. For the node overload it is the owner
        /// document of the given node.
        /// </summary>
        private XmlDocument _Document;
        /// <summary>
        /// Records the namespace-to-prefix pairs chosen while writing, so each namespace keeps one
        /// prefix within a call. Deserialization rebuilds it from the reader's name table.
        /// </summary>
        private XmlNamespaceManager _NamespaceManager;
        /// <summary>
        /// Per-call state created by SetupContext. Its Settings copy is changed during processing
        /// as one-shot values such as TopElementName and IncludeProcessingInstructions are used up.
        /// </summary>
        private TxSerializationContext _Context;
        /// <summary>
        /// XML Schema instance namespace, used to write and to detect the xsi:nil attribute.
        /// </summary>
        private const string _NilNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        #region public Methoden
        #region Konstruktoren

        /// <summary>
        /// Builds the two handler tables. The limits in a writer entry and its matching reader
        /// entry must stay equal, or values written by one side are rejected by the other.
        /// </summary>
        public TxSerializer(TxSerializationConfig config)
        {
            _Config = config;
            // Unsigned limits are 2^n - 1, so Uint8 allows 0..255 and Uint24 allows 0..16777215.
            // Signed limits run from -(2^(n-1) - 1) to 2^(n-1) - 1, so Int8 covers -127..127. Date
            // entries drop the time before checking; Timestamp entries keep it. The compact date
            // types use 1990-01-01 as the marker for no value. Their real values must lie in
            // 1990-01-02..2117-12-31, or for timestamps from 1990-01-01 00:00:02 up to one tick
            // before 2118-01-01.
            _ElementSerializer = new Dictionary
                <TxElementType, A<XmlWriter, object, TxElementSpec>>
                {
                    {TxElementType.Uint8, (w, v, s) => SerializeInt(w, v, (1 << 8) - 1)},
                    {TxElementType.Uint16, (w, v, s) => SerializeInt(w, v, (1 << 16) - 1)},
                    {TxElementType.Uint24, (w, v, s) => SerializeInt(w, v, (1 << 24) - 1)},
                    {TxElementType.Uint32, (w, v, s) => SerializeInt(w, v, uint.MaxValue)},
                    {TxElementType.Int8, (w, v, s) => SerializeSignedInt(w, v, -((1 << 7) - 1), (1 << 7) - 1)},
                    {TxElementType.Int16, (w, v, s) => SerializeSignedInt(w, v, -((1 << 15) - 1), (1 << 15) - 1)},
                    {TxElementType.Int24, (w, v, s) => SerializeSignedInt(w, v, -((1 << 23) - 1), (1 << 23) - 1)},
                    {TxElementType.Int32, (w, v, s) => SerializeSignedInt(w, v, -(int.MaxValue), int.MaxValue)},
                    {TxElementType.String, (w, v, s) => SerializeString(w, v, s)},
                    {
                        TxElementType.Date,
                        (w, v, s) =>
                        SerializeDate(w, v, new DateTime(1, 1, 1), new DateTime(9999, 12, 31), "yyyy-MM-dd", true)
                    },
                    {
                        TxElementType.Timestamp,
                        (w, v, s) =>
                        SerializeDate(w, v, new DateTime(1, 1, 1), new DateTime(9999, 12, 31), "yyyy-MM-ddTHH:mm:ss", false)
                    },
                    {
                        TxElementType.DateCompact,
                        (w, v, s) =>
                        SerializeDateCompact(w, v, new DateTime(1990, 1, 2), new DateTime(2117, 12, 31),
                                             new DateTime(1990, 1, 1), "yyyy-MM-dd", true)
                    },
                    {
                        TxElementType.TimestampCompact,
                        (w, v, s) =>
                        SerializeDateCompact(w, v, new DateTime(1990, 1, 1, 0, 0, 2),
                                             new DateTime(2118, 1, 1).Subtract(TimeSpan.FromTicks(1)),
                                             new DateTime(1990, 1, 1), "yyyy-MM-ddTHH:mm:ss", false)
                    },
                    {TxElementType.Bitstring8, (w, v, s) => SerializeBitstring(w, v, 8)},
                    {TxElementType.Bitstring16, (w, v, s) => SerializeBitstring(w, v, 16)},
                    {TxElementType.VersionNumber1_1, (w, v, s) => SerializeVersionNumber(w, v, 1, 1)},
                    {TxElementType.VersionNumber1_3, (w, v, s) => SerializeVersionNumber(w, v, 1, 3)},
                    {TxElementType.OctettString, (w, v, s) => SerializeOctett(w, v, s.MinLength, s.MaxLength)},
                    {TxElementType.OctettString1, (w, v, s) => SerializeOctett(w, v, 1, (byte) 0)},
                    {TxElementType.OctettString10, (w, v, s) => SerializeOctett(w, v, 10, (byte) 0)},
                    {TxElementType.Base64String, (w, v, s) => SerializeBase64String(w, v, s.MaxLength)},
                    {TxElementType.Ulong, (w, v, s) => SerializeUlong(w, v)},
                    {TxElementType.Bool, (w, v, s) => SerializeBool(w, v)},
                    {TxElementType.PrintableString, (w, v, s) => SerializeString(w, v, s)},
                    {TxElementType.YearMonth, (w, v, s) => SerializeYearMonth(w, v)},
                    {TxElementType.Float, (w, v, s) => SerializeFloat(w, v)},
                    {TxElementType.Double, (w, v, s) => SerializeDouble(w, v)}
                };
            // Integer readers receive the spec's BaseType, so values come back in the property's
            // own type. OctettString1 and OctettString10 require exactly 1 and 10 bytes.
            // OctettString uses the spec's MinLength and MaxLength, where a MaxLength of 0 means
            // no upper bound.
            _ElementDeserializer = new Dictionary
                <TxElementType, F<XmlReader, TxElementSpec, object>>
                {
                    {TxElementType.Uint8, (r, s) => DeserializeInt(r, s.BaseType, (1 << 8) - 1)},
                    {TxElementType.Uint16, (r, s) => DeserializeInt(r, s.BaseType, (1 << 16) - 1)},
                    {TxElementType.Uint24, (r, s) => DeserializeInt(r, s.BaseType, (1 << 24) - 1)},
                    {TxElementType.Uint32, (r, s) => DeserializeInt(r, s.BaseType, uint.MaxValue)},
                    {TxElementType.Int8, (r, s) => DeserializeSignedInt(r, s.BaseType, -((1 << 7) - 1), (1 << 7) - 1)},
                    {TxElementType.Int16,
                     (r, s) => DeserializeSignedInt(r, s.BaseType, -((1 << 15) - 1), (1 << 15) - 1)},
                    {TxElementType.Int24,
                     (r, s) => DeserializeSignedInt(r, s.BaseType, -((1 << 23) - 1), (1 << 23) - 1)},
                    {TxElementType.Int32,
                     (r, s) => DeserializeSignedInt(r, s.BaseType, -(int.MaxValue), int.MaxValue)},
                    {TxElementType.String, (r, s) => DeserializeString(r, s.MaxLength, s)},
                    {
                        TxElementType.Date,
                        (r, s) =>
                        DeserializeDate(r, new DateTime(1, 1, 1), new DateTime(9999, 12, 31), "yyyy-MM-dd")
                    },
                    {
                        TxElementType.Timestamp,
                        (r, s) =>
                        DeserializeDate(r, new DateTime(1, 1, 1), new DateTime(9999, 12, 31), "yyyy-MM-ddTHH:mm:ss")
                    },
                    {
                        TxElementType.DateCompact,
                        (r, s) =>
                        DeserializeDateCompact(r, new DateTime(1990, 1, 2), new DateTime(2117, 12, 31),
                                               new DateTime(1990, 1, 1), "yyyy-MM-dd")
                    },
                    {
                        TxElementType.TimestampCompact,
                        (r, s) =>
                        DeserializeDateCompact(r, new DateTime(1990, 1, 1, 0, 0, 2),
                                               new DateTime(2118, 1, 1).Subtract(TimeSpan.FromTicks(1)),
                                               new DateTime(1990, 1, 1), "yyyy-MM-ddTHH:mm:ss")
                    },
                    {TxElementType.Bitstring8, (r, s) => DeserializeBitstring(r, 8)},
                    {TxElementType.Bitstring16, (r, s) => DeserializeBitstring(r, 16)},
                    {TxElementType.VersionNumber1_1, (r, s) => DeserializeVersionNumber(r, 1, 1)},
                    {TxElementType.VersionNumber1_3, (r, s) => DeserializeVersionNumber(r, 1, 3)},
                    {TxElementType.OctettString, (r, s) => DeserializeOctett(r, s.MinLength, s.MaxLength)},
                    {TxElementType.OctettString1, (r, s) => DeserializeOctett(r, 1, 1)},
                    {TxElementType.OctettString10, (r, s) => DeserializeOctett(r, 10, 10)},
                    {TxElementType.Base64String, (r, s) => DeserializeBase64String(r)},
                    {TxElementType.Ulong, (r, s) => DeserializeUlong(r)},
                    {TxElementType.Bool, (r, s) => DeserializeBool(r)},
                    {TxElementType.PrintableString, (r, s) => DeserializeString(r, s.MaxLength, s)},
                    {TxElementType.YearMonth, (r, s) => DeserializeYearMonth(r, s)},
                    {TxElementType.Float, (r, s) => DeserializeFloat(r)},
                    {TxElementType.Double, (r, s) => DeserializeDouble(r)}
                };
        }

        /// <summary>
        /// Supplies the fallback version for calls whose settings omit one. The one-argument
        /// constructor leaves it null, so calls through such an instance need settings with a
        /// Version.
        /// </summary>
        public TxSerializer(TxSerializationConfig config, Enum defaultVersion)
            : this(config)
        {
            _DefaultVersion = defaultVersion;
        }

        #endregion
        #region Serialisierung

        /// <summary>
        /// Writes the object into an in-memory UTF-8 stream and parses that stream into a new
        /// XmlDocument. The document is returned and also kept in _Document until the next call.
        /// </summary>
        public XmlDocument Serialize(object obj, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(obj, "obj");

            // Must run first, because SerializeType reads the version and the top element name
            // from the context created here.
            this.SetupContext(settings);

            _Document = new XmlDocument();
            // A new manager per call means that prefixes chosen for an earlier document are not
            // carried over.
            _NamespaceManager = new XmlNamespaceManager(_Document.NameTable);
            using (var stream = new MemoryStream())
            {
                var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = Encoding.UTF8 });
                // Passing a null name and namespace lets SerializeType take both from the root
                // type's spec, or take the name from TopElementName.
                this.SerializeType(writer, obj.GetType(), null, null, obj);
                // Flushing before rewinding makes sure that buffered output is in the stream when
                // Load reads it.
                writer.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                _Document.Load(stream);
            }

            return _Document;
        }

        /// <summary>
        /// Writes straight into the caller's writer and flushes it, leaving it open. The fresh
        /// _Document only supplies a name table for prefix bookkeeping.
        /// </summary>
        public void Serialize(object obj, XmlWriter xmlWriter, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(obj, "obj");

            this.SetupContext(settings);

            _Document = new XmlDocument();
            _NamespaceManager = new XmlNamespaceManager(_Document.NameTable);
            this.SerializeType(xmlWriter, obj.GetType(), null, null, obj);
            xmlWriter.Flush();
        }

        /// <summary>
        /// Serializes into a standalone fragment and reparses it with the target document's name
        /// table. ReadNode then yields a node owned by that document, which is appended as the last
        /// child of the given node.
        /// </summary>
        public void Serialize(object obj, XmlNode node, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(node, "node");
            Ensure.ArgumentNotNull(obj, "obj");

            this.SetupContext(settings);

            _Document = node.OwnerDocument;
            _NamespaceManager = new XmlNamespaceManager(node.OwnerDocument.NameTable);

            using (var stream = new MemoryStream())
            {
                // Without a declaration, the first node in the stream is the root element, which
                // is what ReadNode returns below.
                var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = Encoding.UTF8, OmitXmlDeclaration = true });
                this.SerializeType(writer, obj.GetType(), null, null, obj);
                writer.Flush();

                stream.Seek(0, SeekOrigin.Begin);

                var reader = XmlReader.Create(stream, new XmlReaderSettings { NameTable = _NamespaceManager.NameTable });
                // ReadNode consumes the root element together with its subtree. A null result
                // leaves the given node unchanged.
                var serializedNode = _Document.ReadNode(reader);
                if (serializedNode != null)
                {
                    node.AppendChild(serializedNode);
                }
            }
        }

        #endregion
        #region Deserialisierung

        /// <summary>
        /// Wraps the node in a reader that drops processing instructions, comments and whitespace,
        /// so the version instruction written by SerializeElement is never seen here; GetVersion
        /// reads it from the node instead. The typed overloads build T regardless of the root's
        /// name, which is then checked against T's spec.
        /// </summary>
        public T Deserialize<T>(XmlNode node, TxSerializationSettings settings = null)
        {
            Ensure.ArgumentNotNull(node, "node");

            using (var reader = new XmlNodeReader(node))
            {
                var xmlReader = XmlReader.Create(reader,
                                                 new XmlReaderSettings
                                                     {
                                                         IgnoreProcessingInstructions = true,
                                                         IgnoreWhitespace = true,
                                                         IgnoreComments = true
                                                     });
                try
                {
                    // When an ignore rule drops the root type the result is null, which the cast
                    // passes through for a reference type T.
                    return (T)this.DeserializeInternal(typeof(T), xmlReader, settings);
                }
                finally
                {
                    // The wrapping reader is disposed here, and the XmlNodeReader by the using
                    // block around it.
                    if (xmlReader != null) xmlReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Neither the created reader nor the stream is disposed, so the stream stays under the
        /// caller's control.
        /// </summary>
        public T Deserialize<T>(Stream stream, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(stream, "stream");

            var xmlReader = XmlReader.Create(stream,
                                             new XmlReaderSettings
                                                 {
                                                     IgnoreProcessingInstructions = true,
                                                     IgnoreWhitespace = true,
                                                     IgnoreComments = true
                                                 });
            return (T)this.DeserializeInternal(typeof(T), xmlReader, settings);
        }

        /// <summary>
        /// Wrapping the caller's reader applies the same filters for processing instructions,
        /// whitespace and comments to what it yields.
        /// </summary>
        public T Deserialize<T>(XmlReader reader, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(reader, "reader");

            var xmlReader = XmlReader.Create(reader,
                                             new XmlReaderSettings
                                                 {
                                                     IgnoreProcessingInstructions = true,
                                                     IgnoreWhitespace = true,
                                                     IgnoreComments = true
                                                 });
            return (T)this.DeserializeInternal(typeof(T), xmlReader, settings);
        }

        /// <summary>
        /// The untyped overloads choose the root type from the element's name and namespace, unless
        /// the settings name a TopElementType.
        /// </summary>
        public object Deserialize(XmlNode node, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(node, "node");

            using (var reader = new XmlNodeReader(node))
            {
                var xmlReader = XmlReader.Create(reader,
                                                 new XmlReaderSettings
                                                     {
                                                         IgnoreProcessingInstructions = true,
                                                         IgnoreWhitespace = true,
                                                         IgnoreComments = true
                                                     });
                try
                {
                    return this.DeserializeInternal(xmlReader, settings);
                }
                finally
                {
                    if (xmlReader != null) xmlReader.Dispose();
                }
            }
        }

        public object Deserialize(Stream stream, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(stream, "stream");

            var xmlReader = XmlReader.Create(stream,
                                             new XmlReaderSettings
                                                 {
                                                     IgnoreProcessingInstructions = true,
                                                     IgnoreWhitespace = true,
                                                     IgnoreComments = true
                                                 });
            return this.DeserializeInternal(xmlReader, settings);
        }

        public object Deserialize(XmlReader reader, TxSerializationSettings settings)
        {
            Ensure.ArgumentNotNull(reader, "reader");

            var xmlReader = XmlReader.Create(reader,
                                             new XmlReaderSettings
                                                 {
                                                     IgnoreProcessingInstructions = true,
                                                     IgnoreWhitespace = true,
                                                     IgnoreComments = true
                                                 });
            return this.DeserializeInternal(xmlReader, settings);
        }

        #endregion
        #endregion

        #region statische Methoden

        /// <summary>
        /// Reads the version from the node's first child, which has to be the processing
        /// instruction written during serialization. Returns null when the node has no children,
        /// when that first child is not a recognized instruction, or when its version entry is not
        /// an integer. The integer goes through Enum.ToObject, so a value with no named member
        /// still comes back. Example: an entry of 3 gives T's value 3.
        /// </summary>
        public static Enum GetVersion<T>(XmlNode node)
        {
            if (node.HasChildNodes)
            {
                RalranorProcessingInstruction processingInstruction;
                if (!RalranorProcessingInstruction.TryCreateFromXmlProcessingInstruction(
                    node.ChildNodes[0] as XmlProcessingInstruction, out processingInstruction))
                {
                    return null;
                }
                int versionValue;
                if (!int.TryParse(processingInstruction["version"], out versionValue))
                {
                    return null;
                }
                return (Enum) Enum.ToObject(typeof(T), versionValue);
            }
            return null;
        }

        #endregion

        #region private Methoden

        #region Serialisierung

        /// <summary>
        /// Writes one element for an object. The type spec is looked up for the given type and the
        /// current version. Each element spec that is not ignored is read through its getter and
        /// written inside the new element, in the order of typeSpec.Elements, which the reader
        /// walks in the same order.
        /// </summary>
        private void SerializeType(XmlWriter xmlWriter, Type type, string name, string ns, object value)
        {
            var typeSpec = _Config.GetTypeSpec(type, _Context.Settings.Version);

            // An ignored type writes nothing at all, not even an empty element.
            if (IgnoreRuleApplies(typeSpec.IgnoreRules))
            {
                return; // Typ nach Regelwerk ignoriert
            }

            // A name passed in by the caller, as from a Complex element spec, wins over the type's
            // own name.
            if (name == null)
            {
                name = typeSpec.Name;
            }
            // TopElementName overrides the name once and is then cleared in the context copy. Only
            // the outermost element is renamed, and nested types keep their own names.
            if (!string.IsNullOrEmpty(_Context.Settings.TopElementName))
            {
                name = _Context.Settings.TopElementName;
                _Context.Settings.TopElementName = null;
            }
            if (name == null)
            {
                // Namen des Typs undefiniert
                var exception = new TxSerializationException("Name des Typs <{0}> undefiniert", type);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }

            // A namespace passed in by the caller wins. Otherwise the type spec's namespace
            // applies, unless OmitNamespace is set, in which case the element has no namespace.
            if (string.IsNullOrEmpty(ns))
            {
                ns = typeSpec.OmitNamespace ? null : typeSpec.Namespace;
            }

            // Child elements are written inside the callback, so they land between the start and
            // end tags that WriteElement produces.
            this.WriteElement(xmlWriter, name, ns,
                              () =>
                                  {
                                      foreach (var elementSpec in typeSpec.Elements)
                                      {
                                          if (!IgnoreRuleApplies(elementSpec.IgnoreRules))
                                          {
                                              // The getter is invoked with no arguments on the
                                              // object. A null result is routed to
                                              // SerializeElement's null handling, which may write
                                              // nothing, an xsi:nil element, or throw.
                                              var val = elementSpec.Getter.Invoke(value, null);
                                              this.SerializeElement(xmlWriter, elementSpec, val);
                                          }
                                      }
                                  });
        }

        /// <summary>
        /// Dispatches one element value by its spec. Null values go to SerializeNullElement, and
        /// the structural types go to their own writers. Simple values are written by storage kind:
        /// as an attribute, as bare text inside the open element, or as a child element.
        /// </summary>
        private void SerializeElement(XmlWriter xmlWriter, TxElementSpec elementSpec, object value)
        {
            // The version instruction is emitted once per call, before the first element spec that
            // is not an attribute. Attributes must be written while the enclosing start tag is
            // still open, and writing an instruction ends that tag. Clearing the flag stops
            // repeats in nested types. When the root's first written spec is a child node, the
            // instruction becomes the root's first child, which is where GetVersion looks.
            if (elementSpec.Storage != TxElementStorage.NodeAttribute &&
                _Context.Settings.IncludeProcessingInstructions)
            {
                // Processing Instructions schreiben
                var processingInstruction = new RalranorProcessingInstruction();
                if (_Context.Settings.Version != null)
                {
                    // Format "D" writes the enum's numeric value, such as "3", which GetVersion
                    // parses back as an int.
                    processingInstruction["version"] = _Context.Settings.Version.ToString("D");
                }
                processingInstruction.WriteTo(xmlWriter);
                _Context.Settings.IncludeProcessingInstructions = false;
            }

            if (value == null)
            {
                this.SerializeNullElement(xmlWriter, elementSpec);
            }
            else
            {
                // With a concrete base type, the element gets the spec's name and namespace. With
                // an abstract base, the runtime type's own name and namespace are used, so the
                // reader can recognize the subtype through the base spec's DerivedSpecs.
                if (elementSpec.Type == TxElementType.Complex)
                {
                    if (!elementSpec.BaseType.IsAbstract)
                    {
                        this.SerializeType(xmlWriter, value.GetType(), elementSpec.Name,
                                           elementSpec.OmitNamespace ? null : elementSpec.Namespace,
                                           value);
                    }
                    else
                    {
                        this.SerializeType(xmlWriter, value.GetType(), null, null, value);
                    }
                }
                else if (elementSpec.Type == TxElementType.List)
                {
                    this.SerializeList(xmlWriter, elementSpec, value);
                }
                else if (elementSpec.Type == TxElementType.FlatList)
                {
                    this.SerializeFlatList(xmlWriter, elementSpec, value);
                }
                else if (elementSpec.Type == TxElementType.Group)
                {
                    // A group has no wrapping element; its members are written straight into the
                    // current element.
                    this.SerializeGroup(xmlWriter, value);
                }
                else if (elementSpec.Storage == TxElementStorage.NodeAttribute)
                {
                    // Storage is only checked after the structural types, so Complex, List,
                    // FlatList and Group values ignore it here.
                    this.SerializeSimpleElementAsAttribute(xmlWriter, elementSpec, value);
                }
                else if (elementSpec.Storage == TxElementStorage.NodeText)
                {
                    this.SerializeSimpleElementAsNodeText(xmlWriter, elementSpec, value);
                }
                else
                {
                    this.SerializeSimpleElement(xmlWriter, elementSpec, value);
                }
            }
        }

        /// <summary>
        /// Writes each array item as a sibling element without any wrapping element. Items go
        /// through the item spec, so null items follow that spec's null rules.
        /// </summary>
        private void SerializeFlatList(XmlWriter xmlWriter, TxElementSpec elementSpec, object value)
        {
            if (!(value is Array))
            {
                // Ungültiger Objekt Typ
                var exception = new TxSerializationException("Ungültiger Objekt Typ <{0}> für den TX-Typ <{1}>",
                                   value.GetType(), elementSpec.Type);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            var array = value as Array;
            for (int i = 0; i < array.Length; i++)
            {
                // Items take the list's namespace when their own spec has none. The value is
                // stored on the item spec object itself.
                elementSpec.ItemSpec.Namespace = elementSpec.ItemSpec.Namespace ?? elementSpec.Namespace;
                this.SerializeElement(xmlWriter, elementSpec.ItemSpec, array.GetValue(i));
            }
        }

        /// <summary>
        /// Writes a value's elements inline, using the spec of its runtime type. Unlike
        /// SerializeType, no element is opened, so the group's members appear as direct children of
        /// the enclosing element.
        /// </summary>
        private void SerializeGroup(XmlWriter xmlWriter, object value)
        {
            var typeSpec = _Config.GetTypeSpec(value.GetType(), _Context.Settings.Version);

            if (IgnoreRuleApplies(typeSpec.IgnoreRules))
            {
                return; // Typ nach Regelwerk ignoriert
            }

            foreach (var elementSpec in typeSpec.Elements)
            {
                if (!IgnoreRuleApplies(elementSpec.IgnoreRules))
                {
                    var val = elementSpec.Getter.Invoke(value, null);
                    this.SerializeElement(xmlWriter, elementSpec, val);
                }
            }
        }

        /// <summary>
        /// Decides what a null value becomes, checking in order. An optional element is omitted. A
        /// required Complex element whose type is ignored is omitted. A required FlatList with
        /// MinCount 0 is omitted. A required element that is not nillable throws. Anything left is
        /// written as an empty element carrying xsi:nil="true".
        /// </summary>
        private void SerializeNullElement(XmlWriter xmlWriter, TxElementSpec elementSpec)
        {
            if (!elementSpec.Required)
            {
                return;
            }
            if (elementSpec.Type == TxElementType.Complex)
            {
                var typeSpec = _Config.GetTypeSpec(elementSpec.BaseType, _Context.Settings.Version);
                if (IgnoreRuleApplies(typeSpec.IgnoreRules))
                {
                    return; // Typ nach Regelwerk ignoriert
                }
            }
            if (elementSpec.Type == TxElementType.FlatList)
            {
                if (elementSpec.MinCount == 0)
                {
                    return; // leeres Flatlist Element wird unterdrückt
                }
            }
            if (!elementSpec.Nillable)
            {
                // Element nicht gesetzt
                var exception = new TxSerializationException("Benötigtes Element <{0}> nicht gesetzt", elementSpec.Name);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            this.WriteNodeWhereNilAttributeIsTrue(xmlWriter, elementSpec.Name,
                                                  elementSpec.OmitNamespace ? null : elementSpec.Namespace);
        }

        /// <summary>
        /// Wraps the formatted value in a child element named by the spec.
        /// </summary>
        private void SerializeSimpleElement(XmlWriter xmlWriter, TxElementSpec elementSpec, object value)
        {
            this.WriteElement(xmlWriter, elementSpec.Name, elementSpec.OmitNamespace ? null : elementSpec.Namespace,
                              () => this.SerializeSimpleElementValue(xmlWriter, elementSpec, value));
        }

        /// <summary>
        /// Writes a wrapping element named by the spec, with one child per array item written
        /// through the item spec. An empty array gives an empty wrapper, which DeserializeList
        /// reads back as a zero-length array.
        /// </summary>
        private void SerializeList(XmlWriter xmlWriter, TxElementSpec elementSpec, object value)
        {
            var array = value as Array;
            if (array == null)
            {
                // Typ ist kein Array
                var exception = new TxSerializationException("Typ <{0}> ist kein Array!", value.GetType());
                exception.Version = _Context.Settings.Version;
                throw exception;
            }

            this.WriteElement(xmlWriter, elementSpec.Name, elementSpec.OmitNamespace ? null : elementSpec.Namespace,
                              () =>
                                  {
                                      for (var i = 0; i < array.Length; i++)
                                      {
                                          var val = array.GetValue(i);
                                          this.SerializeElement(xmlWriter, elementSpec.ItemSpec, val);
                                      }
                                  });
        }

        /// <summary>
        /// Writes the formatted value as text directly inside the element currently open, which is
        /// the element written for the owning object.
        /// </summary>
        private void SerializeSimpleElementAsNodeText(XmlWriter xmlWriter, TxElementSpec elementSpec,
                                                      object value)
        {
            this.SerializeSimpleElementValue(xmlWriter, elementSpec, value);
        }

        /// <summary>
        /// OmitNamespace passes an empty string here rather than null, so WriteAttribute goes
        /// through its namespace branch with an empty namespace.
        /// </summary>
        private void SerializeSimpleElementAsAttribute(XmlWriter xmlWriter, TxElementSpec elementSpec, object value)
        {
            WriteAttribute(xmlWriter, elementSpec.Name, elementSpec.OmitNamespace ? "" : elementSpec.Namespace,
                           () => this.SerializeSimpleElementValue(xmlWriter, elementSpec, value));
        }

        /// <summary>
        /// Looks up the formatter for the spec's element type and runs it. The formatter only
        /// writes text into whatever is open, so the same formatters serve element, attribute and
        /// bare-text storage.
        /// </summary>
        private void SerializeSimpleElementValue(XmlWriter xmlWriter, TxElementSpec elementSpec, object value)
        {
            A<XmlWriter, object, TxElementSpec> serializer;
            if (!_ElementSerializer.TryGetValue(elementSpec.Type, out serializer))
            {
                // Serialisierung des Simple Type nicht implementiert
                var exception = new TxSerializationException("Serialisierung des Elementtyps <{0}> nicht unterstützt",
                                   elementSpec.Type);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            serializer(xmlWriter, value, elementSpec);
        }

        /// <summary>
        /// Opens an element, runs the content callback, then closes the element. With a namespace,
        /// a prefix already in _NamespaceManager is reused; otherwise a new one is registered, and
        /// the writer declares the namespace where it is first used.
        /// </summary>
        private void WriteElement(XmlWriter xmlWriter, string name, string ns, A func)
        {
            if (ns == null)
            {
                xmlWriter.WriteStartElement(name);
            }
            else
            {
                var prefix = _NamespaceManager.LookupPrefix(ns) ?? this.AddNamespace(ns);
                xmlWriter.WriteStartElement(prefix, name, ns);
            }
            func();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Produces an element whose only content is xsi:nil="true". DeserializeElement recognizes
        /// this attribute and returns null when the spec is nillable.
        /// </summary>
        private void WriteNodeWhereNilAttributeIsTrue(XmlWriter xmlWriter, string name, string ns)
        {
            this.WriteElement(xmlWriter, name, ns,
                              () =>
                                  {
                                      xmlWriter.WriteStartAttribute("xsi", "nil", _NilNamespace);
                                      xmlWriter.WriteString("true");
                                      xmlWriter.WriteEndAttribute();
                                  });
        }

        /// <summary>
        /// Same prefix handling as WriteElement. The callback writes the attribute's value between
        /// its start and end.
        /// </summary>
        private void WriteAttribute(XmlWriter xmlWriter, string name, string ns, A func)
        {
            if (ns == null)
            {
                xmlWriter.WriteStartAttribute(name);
            }
            else
            {
                var prefix = _NamespaceManager.LookupPrefix(ns) ?? this.AddNamespace(ns);
                xmlWriter.WriteStartAttribute(prefix, name, ns);
            }
            func();
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Registering the prefix makes later LookupPrefix calls return it, so one namespace keeps
        /// one prefix for the rest of the call.
        /// </summary>
        private string AddNamespace(string ns)
        {
            var prefix = this.CreateNewNamespacePrefix(ns);
            _NamespaceManager.AddNamespace(prefix, ns);
            return prefix;
        }

        /// <summary>
        /// Prefers the default prefix the config holds for the namespace. Otherwise it tries ns0,
        /// ns1 and so on, and returns the first prefix not yet bound. Example: with ns0 and ns1
        /// bound, it returns ns2.
        /// </summary>
        private string CreateNewNamespacePrefix(string ns)
        {
            var prefix = _Config.FindNamespaceDefaultPrefix(ns);
            if (prefix != null)
            {
                return prefix;
            }
            var i = 0;
            do
            {
                prefix = "ns" + i++;
            } while (_NamespaceManager.HasNamespace(prefix));
            return prefix;
        }

        #endregion
        #region Deserialisierung

        /// <summary>
        /// Prepares the reader and picks the root type. A reader that has not started is moved onto
        /// its first node, then past an XML declaration and one comment, so it normally stands on
        /// the root start tag.
        /// </summary>
        private object DeserializeInternal(XmlReader xmlReader, TxSerializationSettings settings)
        {
            this.SetupContext(settings);
            _NamespaceManager = new XmlNamespaceManager(xmlReader.NameTable);
            // A reader that has already been advanced is used from its current node, so reading
            // can start at an inner element.
            if (xmlReader.ReadState == ReadState.Initial)
            {
                xmlReader.Read();
            }
            if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
            {
                xmlReader.Skip();
            }
            if (xmlReader.NodeType == XmlNodeType.Comment)
            {
                xmlReader.Read();
            }

            // Without TopElementType, the root's local name and namespace select the type spec. An
            // unknown pair throws before any object is built.
            if (_Context.Settings.TopElementType == null)
            {
                var typeSpec = _Config.GetTypeSpec(xmlReader.LocalName, xmlReader.NamespaceURI,
                                                   _Context.Settings.Version);
                if (typeSpec == null)
                {
                    // Die Serialisierungsinformationen wurden nicht gefunden
                    var exception = new TxSerializationException("Für den Knoten <{0}@{1}> sind keine Serialisierungsinformationen bekannt!",
                        xmlReader.Name, xmlReader.NamespaceURI);
                    exception.Version = _Context.Settings.Version;
                    throw exception;
                }
                // Passing topNode as true makes DeserializeType check the root's name and
                // namespace against the chosen spec.
                return this.DeserializeType(null, typeSpec.Type, xmlReader, true);
            }
            return this.DeserializeType(null, _Context.Settings.TopElementType, xmlReader, true);
        }

        /// <summary>
        /// Prepares the reader like the untyped overload, but the root type is given, so there is
        /// no lookup by name.
        /// </summary>
        private object DeserializeInternal(Type type, XmlReader xmlReader, TxSerializationSettings settings)
        {
            this.SetupContext(settings);
            _NamespaceManager = new XmlNamespaceManager(xmlReader.NameTable);
            if (xmlReader.ReadState == ReadState.Initial)
            {
                xmlReader.Read();
            }
            if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
            {
                xmlReader.Skip();
            }
            if (xmlReader.NodeType == XmlNodeType.Comment)
            {
                xmlReader.Read();
            }
            return this.DeserializeType(null, type, xmlReader, true);
        }

        /// <summary>
        /// Builds one object from the reader. It checks the type, creates the instance, and walks
        /// typeSpec.Elements in order, matching each spec against attributes of the current start
        /// tag or against the next child element. Attribute specs are read while the reader still
        /// stands on the start tag, and the first child-node or flat-list spec steps inside. A
        /// Group baseSpec means the members sit inline in the parent, so there is no stepping in
        /// and no end tag handling.
        /// </summary>
        private object DeserializeType(TxElementSpec baseSpec, Type type, XmlReader xmlReader, bool topNode)
        {
            var typeSpec = _Config.GetTypeSpec(type, _Context.Settings.Version);

            // The spec found for the requested type must describe that type or a subtype of it;
            // otherwise the call throws before anything is read.
            if (!type.IsAssignableFrom(typeSpec.Type))
            {
                // Die Typen sind nicht miteinander kompatibel
                throw new TxSerializationException("Typen inkompatibel")
                    { Version = _Context.Settings.Version };
            }

            if (IgnoreRuleApplies(typeSpec.IgnoreRules))
            {
                return null; // Typ nach Regelwerk ignoriert
            }

            if (topNode)
            {
                // Only the root is checked by name here; callers match nested elements by name
                // before calling.
                if (!NodeMatchesTypeSpec(xmlReader, typeSpec))
                {
                    // der Knoten ist nicht vorhanden
                    throw new TxSerializationException(xmlReader, "Element <{0}@{1}> nicht vorhanden",
                                                       typeSpec.Name,
                                                       typeSpec.OmitNamespace ||
                                                       typeSpec.Namespace == null
                                                           ? ""
                                                           : typeSpec.Namespace)
                              {
                                  Version = _Context.Settings.Version
                              };
                }
            }

            // The instance is created before any child is read, because each child is stored
            // through its setter as soon as it has been read.
            var obj = typeSpec.Constructor.Invoke(new object[0]);

            // Kindelemente
            var elements = typeSpec.Elements;
            // Records the flat list specs already handled, so meeting the same list spec a second
            // time throws instead of collecting its items twice.
            var desList = new List<TxElementSpec>();
            // groupDescending tells whether the reader is already inside the content that holds
            // the children. For a group it starts true, because the parent has already stepped in.
            // isEmpty also starts true, because a group owns no end tag.
            var groupDescending = baseSpec != null && baseSpec.Type == TxElementType.Group;
            bool isEmpty = groupDescending;
            // Strecke die Kindelemente
            for (var i = 0; i < elements.Length; i++)
            {
                var elementSpec = elements[i];
                // A spec with no namespace, or with OmitNamespace, is matched against the empty
                // namespace.
                var ns = elementSpec.OmitNamespace || elementSpec.Namespace == null ? "" : elementSpec.Namespace;
                if (elementSpec.Type != TxElementType.FlatList) // kein Flat List
                {
                    if (IgnoreRuleApplies(elementSpec.IgnoreRules))
                    {
                        // Attributes are read without moving the reader. An ignored child element
                        // is skipped as a whole only when it is actually present, so that the
                        // position stays aligned with the next spec. As the first child node it
                        // steps into the wrapper's content first, like any child node below.
                        if (elementSpec.Storage == TxElementStorage.ChildNode && !groupDescending)
                        {
                            xmlReader.MoveToContent();
                            if (xmlReader.IsEmptyElement)
                            {
                                isEmpty = true;
                            }
                            xmlReader.Read();
                            xmlReader.MoveToContent();
                            groupDescending = true;
                        }
                        if (elementSpec.Storage != TxElementStorage.NodeAttribute &&
                            xmlReader.IsStartElement(elementSpec.Name, ns))
                        {
                            // Skip consumes the ignored element together with all of its content.
                            xmlReader.Skip();
                        }
                        // Element ignorieren
                        continue;
                    }
                    var nodeAvailable = true;
                    if (elementSpec.Storage == TxElementStorage.ChildNode)
                    {
                        // A preceding attribute spec may have left the reader on an attribute.
                        // MoveToContent returns it to the owning element before stepping in.
                        if (xmlReader.NodeType == XmlNodeType.Attribute)
                        {
                            xmlReader.MoveToContent();
                        }
                        // The first child node steps from the wrapper start tag into its
                        // content. groupDescending is then set so that later children do not step
                        // in again.
                        if (!groupDescending)
                        {
                            // An empty wrapper has no end tag. isEmpty records this so the end
                            // check at the bottom does not try to consume one.
                            if (xmlReader.IsEmptyElement)
                            {
                                isEmpty = true;
                            }
                            xmlReader.Read();
                            xmlReader.MoveToContent();
                            groupDescending = true;
                        }
                        // Presence is tested against the current start tag only, so child elements
                        // must arrive in spec order.
                        nodeAvailable = xmlReader.IsStartElement(elementSpec.Name, ns);
                    }
                    else if (elementSpec.Storage == TxElementStorage.NodeAttribute)
                    {
                        // The attribute is looked up by name and namespace on the current start
                        // tag. When it is present, the reader moves onto it, so the simple-type
                        // reader reads the attribute's value.
                        nodeAvailable = xmlReader.GetAttribute(elementSpec.Name, ns) != null;
                        if (nodeAvailable)
                        {
                            xmlReader.MoveToAttribute(elementSpec.Name, ns);
                        }
                    }
                    else
                    {
                        // NodeText storage reads the text of the current element itself, so the
                        // reader only needs to be on that element.
                        xmlReader.MoveToContent();
                    }

                    if (!nodeAvailable)
                    {
                        // A Complex element missing under its own name may be present under the
                        // name of a subtype listed in the base spec's DerivedSpecs. The first
                        // subtype that matches is read.
                        if (elementSpec.Type == TxElementType.Complex)
                        {
                            var derivedTypeSpec = _Config.GetTypeSpec(elementSpec.BaseType, _Context.Settings.Version);
                            foreach (var derivedSpec in derivedTypeSpec.DerivedSpecs)
                            {
                                if (
                                    xmlReader.IsStartElement(derivedSpec.Name,
                                                             derivedSpec.OmitNamespace ||
                                                             derivedSpec.Namespace == null
                                                                 ? ""
                                                                 : derivedSpec.Namespace))
                                {
                                    // elementSpec is a Complex spec, not a Group, so the subtype
                                    // steps into its own element and consumes its own end tag.
                                    var derivedObj = this.DeserializeType(elementSpec, derivedSpec.Type, xmlReader, false);
                                    elementSpec.Setter.Invoke(obj, new object[] { derivedObj });
                                    nodeAvailable = true;
                                    break;
                                }
                            }
                        }
                        // An optional element that is absent leaves the property at whatever value
                        // the constructor gave it.
                        if (!nodeAvailable && elementSpec.Required) // Element nicht verfügbar
                        {
                            // When unknown objects are allowed, the current node is skipped and
                            // the same spec is tried again at the next sibling. i-- repeats the
                            // spec. Only a start tag is skipped, so at an end tag or the end of
                            // input the error is raised.
                            if (_Context.Settings.IgnoreUnknownObjects &&
                                elementSpec.Storage != TxElementStorage.NodeAttribute &&
                                xmlReader.IsStartElement())
                            {
                                i--;
                                xmlReader.Skip();
                                continue;
                            }

                            var exception = new TxSerializationException(xmlReader, "Element <{0}@{1}> nicht vorhanden",
                                                                         elementSpec.Name, ns);
                            exception.Version = _Context.Settings.Version;
                            throw exception;
                        }
                    }
                    else
                    {
                        // isEmpty takes the flag reported by DeserializeElement. It is true only
                        // when an element with NodeText storage was empty, meaning the owning
                        // element has no end tag to read.
                        var foundObj = this.DeserializeElement(elementSpec, xmlReader, out isEmpty);
                        elementSpec.Setter.Invoke(obj, new object[] { foundObj });
                    }
                }
                else // Flat List
                {
                    // The first flat list item sits inside the owning element, so the reader steps
                    // in once, as for child nodes, noting an empty owner.
                    if (!groupDescending)
                    {
                        if (xmlReader.NodeType == XmlNodeType.Attribute)
                        {
                            xmlReader.MoveToContent();
                        }
                        if (xmlReader.IsEmptyElement)
                        {
                            isEmpty = true;
                        }
                        xmlReader.Read();
                        groupDescending = true;
                    }
                    // A list that is not part of a choice is collected item by item, for as long
                    // as the next start tag matches it.
                    if (elementSpec.Choice == null)
                    {
                        if (IgnoreRuleApplies(elementSpec.IgnoreRules))
                        {
                            // Element ignorieren
                            continue;
                        }
                        if (desList.Contains(elementSpec))
                        {
                            // Die Liste der Elemente wurde bereits abgearbeitet
                            var exception =
                                new TxSerializationException(xmlReader,
                                                             "Die Liste der Elemente <{0}@{1}> wurde bereits abgearbeitet",
                                                             elementSpec.Name, ns)
                                    {
                                        Version = _Context.Settings.Version
                                    };
                            throw exception;
                        }
                        desList.Add(elementSpec);
                        var foundObjList = new List<object>();
                        bool dummy;
                        // Items with their own names are matched by that name, or by a subtype's
                        // name when the items are Complex. Collection stops at the first start tag
                        // that fits neither.
                        if (elementSpec.ItemSpec.Type != TxElementType.Group)
                        {
                            while (true) // Solange das Element gefunden wird
                            {
                                if (!xmlReader.IsStartElement(elementSpec.ItemSpec.Name, ns))
                                {
                                    bool typeFound = false;
                                    if (elementSpec.ItemSpec.Type == TxElementType.Complex)
                                    {
                                        var derivedTypeSpec = _Config.GetTypeSpec(elementSpec.ItemSpec.BaseType,
                                                                                  _Context.Settings.
                                                                                      Version);
                                        foreach (var derivedSpec in derivedTypeSpec.DerivedSpecs)
                                        {
                                            if (
                                                xmlReader.IsStartElement(derivedSpec.Name,
                                                                         derivedSpec.OmitNamespace ||
                                                                         derivedSpec.Namespace == null
                                                                             ? ""
                                                                             : derivedSpec.Namespace))
                                            {
                                                foundObjList.Add(this.DeserializeType(elementSpec.ItemSpec,
                                                                                      derivedSpec.Type, xmlReader,
                                                                                      false));
                                                typeFound = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (!typeFound)
                                    {
                                        break;
                                    }
                                    // Tests the same name again; after a subtype item has been
                                    // read, the reader stands on the next sibling.
                                    continue;
                                }
                                foundObjList.Add(this.DeserializeElement(elementSpec.ItemSpec, xmlReader, out dummy));
                            }
                        }
                        else
                        {
                            // Group items carry no name of their own, so each pass simply tries to
                            // read one. The first TxSerializationException ends the list.
                            while (true)
                            {
                                try
                                {
                                    var foundItem = this.DeserializeElement(elementSpec.ItemSpec, xmlReader, out dummy);
                                    foundObjList.Add(foundItem);
                                }
                                catch (TxSerializationException)
                                {
                                    break;
                                }
                            }
                        }
                        // The bounds are checked after collection. With MinCount 1, finding no
                        // item throws; with MaxCount 3, finding four items throws.
                        if (foundObjList.Count < elementSpec.MinCount)
                        {
                            // Für das Element müssen mindestens minCount gefunden werden
                            var exception = new TxSerializationException(xmlReader,
                                                                         "Element <{0}@{1}> nicht häufig genug vorhanden",
                                                                         elementSpec.Name, ns)
                                                {
                                                    Version = _Context.Settings.Version
                                                };
                            throw exception;
                        }
                        if (foundObjList.Count > elementSpec.MaxCount)
                        {
                            // Für das Element dürfen maximal maxCount gefunden werden
                            var exception = new TxSerializationException(xmlReader,
                                                                         "Element <{0}@{1}> zu häufig vorhanden",
                                                                         elementSpec.Name, ns)
                                                {
                                                    Version = _Context.Settings.Version
                                                };
                            throw exception;
                        }
                        // Zero items give a null array from DeserializeList, not an empty one.
                        var foundObj = this.DeserializeList(elementSpec.BaseType, foundObjList);
                        elementSpec.Setter.Invoke(obj, new object[] { foundObj });
                    }
                    else
                    {
                        // All specs that share the choice id are read together. Each start tag
                        // goes to the first member that accepts it, whatever order the members
                        // appear in within the input.
                        var choiceElements = GetElementsWithChoiceId(elements, elementSpec.Choice.Id);
                        var foundObjLists =
                            new Dictionary<TxElementSpec, List<object>>();
                        foreach (var choiceElement in choiceElements)
                        {
                            foundObjLists.Add(choiceElement, new List<object>());
                        }

                        while (true)
                        {
                            var currentElement = GetMatchingElementSpec(choiceElements, xmlReader);
                            if (currentElement == null)
                            {
                                break;
                            }
                            // An ignored member's node is skipped whole, so it counts toward
                            // neither its own limits nor the choice's.
                            if (IgnoreRuleApplies(currentElement.IgnoreRules))
                            {
                                xmlReader.Skip();
                                continue;
                            }
                            // For an abstract Complex item type, the node is matched to a subtype
                            // through DerivedSpecs. A node that names no known subtype throws.
                            var currentElementType = currentElement.BaseType.GetElementType();
                            if (currentElementType.IsAbstract &&
                                currentElement.ItemSpec.Type == TxElementType.Complex)
                            {
                                // Abstrakter Typ, Typ holen
                                var found = false;
                                var derivedTypeSpec = _Config.GetTypeSpec(currentElementType,
                                                                          _Context.Settings.Version);
                                foreach (var derivedSpec in derivedTypeSpec.DerivedSpecs)
                                {
                                    if (
                                        xmlReader.IsStartElement(derivedSpec.Name,
                                                                 derivedSpec.OmitNamespace ||
                                                                 derivedSpec.Namespace == null
                                                                     ? ""
                                                                     : derivedSpec.Namespace))
                                    {
                                        foundObjLists[currentElement].Add(
                                            this.DeserializeType(elementSpec, derivedSpec.Type, xmlReader, false));
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    // Angegebener Typ unbekannt
                                    var exception =
                                        new TxSerializationException(
                                            "Unbekannter Knoten <{0}@{1}> vorhanden", xmlReader.Name,
                                            xmlReader.NamespaceURI)
                                            { Version = _Context.Settings.Version };
                                    throw exception;
                                }
                                continue;
                            }
                            bool dummy;
                            // Items of a concrete type are read through the member's item spec and
                            // added to that member's list.
                            foundObjLists[currentElement].Add(this.DeserializeElement(currentElement.ItemSpec,
                                                                                      xmlReader, out dummy));
                        }
                        var count = 0;
                        foreach (var foundObjListElement in foundObjLists)
                        {
                            // Each member's limits are scaled by the choice's limits. Example:
                            // member MinCount 1 with choice MinCount 2 requires at least two items
                            // of that member, and member MaxCount 1 with choice MaxCount 3 allows
                            // up to three.
                            if (foundObjListElement.Value.Count <
                                foundObjListElement.Key.MinCount*elementSpec.Choice.MinCount)
                            {
                                // Für das Element müssen mindestens minCount gefunden werden
                                var exception =
                                    new TxSerializationException("Element <{0}> nicht häufig genug vorhanden",
                                                                 foundObjListElement.Key.
                                                                     Name)
                                        { Version = _Context.Settings.Version };
                                throw exception;
                            }
                            // The product is computed as ulong, so two large counts cannot wrap
                            // around before the comparison.
                            if ((ulong) foundObjListElement.Value.Count >
                                ((ulong) foundObjListElement.Key.MaxCount)*((ulong) elementSpec.Choice.MaxCount))
                            {
                                // Für das Element dürfen maximal maxCount gefunden werden
                                var exception =
                                    new TxSerializationException("Element <{0}> zu häufig vorhanden",
                                                                 foundObjListElement.Key.Name)
                                        { Version = _Context.Settings.Version };
                                throw exception;
                            }
                            count += foundObjListElement.Value.Count;
                            var foundObj = this.DeserializeList(foundObjListElement.Key.BaseType,
                                                                foundObjListElement.Value);
                            foundObjListElement.Key.Setter.Invoke(obj, new object[] { foundObj });
                        }
                        // The total across all members is also checked against the choice's own
                        // bounds.
                        if (count < elementSpec.Choice.MinCount)
                        {
                            // Für den Choice müssen mindestens minCount gefunden werden
                            var exception = new TxSerializationException("Gruppe <{0}> nicht häufig genug vorhanden",
                                                         elementSpec.Choice.Id)
                                    {Version = _Context.Settings.Version};
                            throw exception;
                        }
                        if (count > elementSpec.Choice.MaxCount)
                        {
                            // Für den Choice dürfen maximal maxCount gefunden werden
                            var exception = new TxSerializationException("Gruppe <{0}> zu häufig vorhanden",
                                                         elementSpec.Choice.Id);
                            throw exception;
                        }
                        // Moves the loop past the other members of the choice. This needs the
                        // members to be consecutive in Elements. Example: members at positions 4,
                        // 5 and 6 are handled at i = 4, i becomes 6, and the loop continues at 7.
                        i += choiceElements.Length - 1;
                    }
                }
            }

            // When the last spec is an attribute, the reader is taken back to its element and
            // moved past the start tag here. This notes whether the element was empty, so the end
            // check below starts inside the content.
            var lastElementSpec = elements[elements.Length - 1];
            if (lastElementSpec.Storage == TxElementStorage.NodeAttribute)
            {
                xmlReader.MoveToContent();
                if (xmlReader.IsEmptyElement)
                {
                    isEmpty = true;
                }
                xmlReader.Read();
            }

            // A non-empty object that is not a group must finish on its own end tag, which is
            // consumed here. With IgnoreUnknownObjects, any remaining siblings are skipped first;
            // otherwise the leftover node is reported as unknown.
            if (!isEmpty)
            {
                if (baseSpec == null || baseSpec.Type != TxElementType.Group)
                {
                    // Auf End Element prüfen
                    if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        xmlReader.ReadEndElement();
                    }
                    else if (_Context.Settings.IgnoreUnknownObjects)
                    {
                        // Any unread remainder is skipped, up to and including the element's end
                        // tag.
                        while (xmlReader.NodeType != XmlNodeType.EndElement && !xmlReader.EOF)
                        {
                            xmlReader.Skip();
                        }
                        if (xmlReader.NodeType == XmlNodeType.EndElement)
                        {
                            xmlReader.ReadEndElement();
                        }
                    }
                    else
                    {
// unbekanntes Element vorhanden
                        var exception =
                            new TxSerializationException("Unbekannter Knoten <{0}@{1}> vorhanden",
                                                         xmlReader.Name,
                                                         xmlReader.NamespaceURI)
                                {Version = _Context.Settings.Version};
                        throw exception;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns the first choice member whose item name matches the current start tag, or whose
        /// abstract Complex item type has a subtype of that name. A null result ends the choice
        /// loop.
        /// </summary>
        private TxElementSpec GetMatchingElementSpec(IEnumerable<TxElementSpec> specs, XmlReader xmlReader)
        {
            foreach (var currentElement in specs)
            {
                if (xmlReader.IsStartElement(currentElement.ItemSpec.Name, currentElement.ItemSpec.OmitNamespace
                    || currentElement.ItemSpec.Namespace == null ? "" : currentElement.ItemSpec.Namespace))
                {
                    return currentElement;
                }
                var currentElementType = currentElement.BaseType.GetElementType();
                if (currentElementType.IsAbstract &&
                    currentElement.ItemSpec.Type == TxElementType.Complex)
                {
                    var derivedTypeSpec = _Config.GetTypeSpec(currentElementType,
                                                              _Context.Settings.Version);
                    foreach (var derivedSpec in derivedTypeSpec.DerivedSpecs)
                    {
                        if (
                            xmlReader.IsStartElement(derivedSpec.Name,
                                                     derivedSpec.OmitNamespace ||
                                                     derivedSpec.Namespace == null
                                                         ? ""
                                                         : derivedSpec.Namespace))
                        {
                            return currentElement;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the element specs of one choice, compared by their id string.
        /// </summary>
        private static TxElementSpec[] GetElementsWithChoiceId(TxElementSpec[] elementSpecs, string choiceId)
        {
            return ArrayEx.FindAll(elementSpecs, s => s.Choice != null && s.Choice.Id.Equals(choiceId));
        }

        /// <summary>
        /// Reads one element from its start tag, or from its attribute. Child nodes are checked for
        /// xsi:nil first, then dispatched to DeserializeType, DeserializeList or an inline group
        /// read. Every other case, including attribute and NodeText storage, goes to
        /// DeserializeSimpleType. The out flag reports an empty NodeText element to the caller.
        /// </summary>
        private object DeserializeElement(TxElementSpec elementSpec, XmlReader xmlReader,
                                          out bool prohibiteReadEndElement)
        {
            prohibiteReadEndElement = false;
            // An ignored element is passed with a single Read and yields null.
            if (IgnoreRuleApplies(elementSpec.IgnoreRules))
            {
                // Element ignorieren
                xmlReader.Read();
                return null;
            }
            if (elementSpec.Storage == TxElementStorage.ChildNode)
            {
                // The attribute is only looked up when the element has attributes. Any value other
                // than "true" counts as no nil marker.
                var nilAttribute = xmlReader.AttributeCount > 0
                                       ? xmlReader.GetAttribute("nil", _NilNamespace)
                                       : null;
                if (nilAttribute == "true") // Die "nil" Instanz wird unterstützt
                {
                    if (elementSpec.Nillable)
                    {
                        // After Read, an end tag is consumed only if it follows at once and has
                        // the same name. A self-closing nil element has none, and the reader then
                        // already stands on the next node.
                        var elementName = xmlReader.Name;
                        xmlReader.Read();
                        if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == elementName)
                        {
                            xmlReader.ReadEndElement();
                        }
                        return null;
                    }
                    var exception =
                        new TxSerializationException("Element <{0}@{1}> darf nicht leer sein", elementSpec.Name,
                                                     elementSpec.OmitNamespace ||
                                                     elementSpec.Namespace == null
                                                         ? ""
                                                         : elementSpec.Namespace)
                            {
                                Version = _Context.Settings.Version
                            }
                        ;
                    throw exception;
                }
                if (elementSpec.Type == TxElementType.Complex)
                {
                    // A null baseSpec makes the nested object own its element: it steps in and
                    // consumes its end tag.
                    return this.DeserializeType(null, elementSpec.BaseType, xmlReader, false);
                }
                if (elementSpec.Type == TxElementType.List)
                {
                    return this.DeserializeList(elementSpec.BaseType, xmlReader, elementSpec.ItemSpec);
                }
                if (elementSpec.Type == TxElementType.Group)
                {
                    // Passing the Group spec as baseSpec makes DeserializeType read the members
                    // inline from the current position, without stepping into or closing an
                    // element.
                    return this.DeserializeType(elementSpec, elementSpec.BaseType, xmlReader, false);
                }
            }

            return this.DeserializeSimpleType(elementSpec, xmlReader, out prohibiteReadEndElement);
        }

        /// <summary>
        /// Runs the value reader for the spec's type; attribute values are read in place. For
        /// element storage, the start tag is consumed first, and an empty element hands the reader
        /// null. The string, Base64 and octet readers turn null into empty values, VersionNumber
        /// fails its length check, and the other readers throw.
        /// </summary>
        private object DeserializeSimpleType(TxElementSpec elementSpec, XmlReader xmlReader,
                                             out bool prohibiteReadEndElement)
        {
            F<XmlReader, TxElementSpec, object> deserializer;
            if (!_ElementDeserializer.TryGetValue(elementSpec.Type, out deserializer))
            {
                // Deserialisierung des Simple Type nicht implementiert
                var exception =
                    new TxSerializationException("Deserialisierung des Elementtyps <{0}> nicht unterstützt",
                                                 elementSpec.Type)
                        {Version = _Context.Settings.Version};
                throw exception;
            }

            prohibiteReadEndElement = false;
            if (elementSpec.Storage == TxElementStorage.NodeAttribute)
            {
                return deserializer(xmlReader, elementSpec);
            }
            // IsEmptyElement must be read before ReadStartElement, which moves past the tag.
            prohibiteReadEndElement = xmlReader.IsEmptyElement;
            xmlReader.ReadStartElement();
            var ret = deserializer(prohibiteReadEndElement ? null : xmlReader, elementSpec);
            // With NodeText storage the end tag belongs to the owning element and is left for
            // DeserializeType; child elements consume their own end tag here.
            if (!prohibiteReadEndElement && elementSpec.Storage != TxElementStorage.NodeText)
            {
                xmlReader.ReadEndElement();
            }
            // The flag survives only for NodeText, where it tells DeserializeType that the owning
            // element had no end tag.
            prohibiteReadEndElement = prohibiteReadEndElement && elementSpec.Storage == TxElementStorage.NodeText;
            return ret;
        }

        /// <summary>
        /// Reads a wrapping element, then one item per child start tag up to the wrapper's end tag.
        /// An empty wrapper gives a zero-length array; otherwise at least one item is read before
        /// the start tag test.
        /// </summary>
        private object DeserializeList(Type type, XmlReader xmlReader, TxElementSpec elementSpec)
        {
            if (!type.IsArray)
            {
                // Typ ist kein Array
                var exception = new TxSerializationException("Typ <{0}> ist kein Array!", type);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            var elements = new List<object>();
            if (!xmlReader.IsEmptyElement)
            {
                xmlReader.ReadStartElement();
                do
                {
                    // A child of an abstract Complex item type is matched to a subtype by name
                    // through DerivedSpecs, and a child naming no known subtype throws. All other
                    // items go through DeserializeElement with the item spec.
                    if (type.GetElementType().IsAbstract && elementSpec.Type == TxElementType.Complex)
                    {
                        var derivedTypeSpec = _Config.GetTypeSpec(elementSpec.BaseType, _Context.Settings.Version);
                        var found = false;
                        foreach (var currentDerivedTypeSpec in derivedTypeSpec.DerivedSpecs)
                        {
                            if (
                                xmlReader.IsStartElement(currentDerivedTypeSpec.Name,
                                                         currentDerivedTypeSpec.OmitNamespace ||
                                                         currentDerivedTypeSpec.Namespace == null
                                                             ? ""
                                                             : currentDerivedTypeSpec.Namespace))
                            {
                                elements.Add(this.DeserializeType(elementSpec, currentDerivedTypeSpec.Type,
                                                                  xmlReader, false));
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            // Angegebener Typ unbekannt
                            var exception =
                                new TxSerializationException("Unbekannter Knoten <{0}@{1}> vorhanden", xmlReader.Name,
                                                             xmlReader.NamespaceURI)
                                    {Version = _Context.Settings.Version};
                            throw exception;
                        }
                    }
                    else
                    {
                        bool dummy;
                        elements.Add(this.DeserializeElement(elementSpec, xmlReader, out dummy));
                    }
                } while (xmlReader.IsStartElement());
                xmlReader.ReadEndElement();
            }
            else
            {
                xmlReader.Read();
            }
            // Items are copied into an array of the declared element type, and SetValue throws if
            // an item does not fit that type.
            var retVal = Array.CreateInstance(type.GetElementType(), elements.Count);
            for (var i = 0; i < elements.Count; i++)
            {
                retVal.SetValue(elements[i], i);
            }
            return retVal;
        }

        /// <summary>
        /// Builds a typed array from items already collected for flat lists and choices. Unlike the
        /// wrapped form, no items gives null.
        /// </summary>
        private object DeserializeList(Type type, List<object> elements)
        {
            if (!type.IsArray)
            {
                // Typ ist kein Array
                var exception = new TxSerializationException("Typ <{0}> ist kein Array!", type);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            if (elements.Count == 0)
            {
                return null;
            }
            var retVal = Array.CreateInstance(type.GetElementType(), elements.Count);
            for (var i = 0; i < elements.Count; i++)
            {
                retVal.SetValue(elements[i], i);
            }
            return retVal;
        }

        /// <summary>
        /// Accepts the node when its local name equals the spec's name or TopElementName, then
        /// checks the namespace unless OmitNamespace is set. A spec without a namespace requires
        /// the empty namespace. TopElementName is cleared on both paths, so it applies only to the
        /// first node checked.
        /// </summary>
        private bool NodeMatchesTypeSpec(XmlReader xmlReader, TxTypeSpec typeSpec)
        {
            if (!xmlReader.LocalName.Equals(typeSpec.Name) &&
                !xmlReader.LocalName.Equals(_Context.Settings.TopElementName))
            {
                _Context.Settings.TopElementName = null;
                return false;
            }
            _Context.Settings.TopElementName = null;
            if (!typeSpec.OmitNamespace)
            {
                if (!xmlReader.NamespaceURI.Equals(typeSpec.Namespace ?? ""))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Creates the per-call context from a copy of the settings. The copy is needed because
        /// processing clears TopElementName and IncludeProcessingInstructions on it, which leaves
        /// the caller's settings unchanged for reuse. The version comes from the settings when set,
        /// otherwise from the constructor's default. Null settings give false or null for every
        /// other field.
        /// </summary>
        private void SetupContext(TxSerializationSettings settings)
        {
            Enum version = _DefaultVersion;
            if ((settings != null) && (settings.Version != null))
            {
                version = settings.Version;
            }
            if (version == null)
            {
                throw new TxSerializationException("Die Version wurde nicht festgelegt!");
            }
            _Context = new TxSerializationContext
            {
                Settings =
                    new TxSerializationSettings
                        {
                            Version = version,
                            OmitTxBase = settings != null ? settings.OmitTxBase : false,
                            IncludeProcessingInstructions = settings != null
                                ? settings.IncludeProcessingInstructions
                                : false,
                            TopElementName = settings != null ? settings.TopElementName : null,
                            TopElementType = settings != null ? settings.TopElementType : null,
                            IgnoreUnknownObjects = settings != null ? settings.IgnoreUnknownObjects : false
                        }
            };
        }

        /// <summary>
        /// True when at least one rule reports that it applies to the current context. Rules
        /// receive the whole context, including the version, so ignoring can depend on the version.
        /// </summary>
        private bool IgnoreRuleApplies(ITxIgnoreRule[] rules)
        {
            return ArrayEx.FindIndex(rules, r => r.Ignore(_Context)) >= 0;
        }

        #region Serialisierung und Deserialisierung einzelner Typen
        #region Int / Signed Int / Ulong
        /// <summary>
        /// Converts the value to uint before the range check, so negative inputs or inputs above
        /// uint range fail inside Convert with an OverflowException instead of the range message.
        /// Example for Uint8: 200 passes, while 300 exceeds 255 and throws.
        /// </summary>
        private void SerializeInt(XmlWriter xmlWriter, object value, uint maxValue)
        {
            var intVal = Convert.ToUInt32(value);
            if (intVal > maxValue)
            {
                var exception =
                    new TxSerializationException(
                        "Int-Wert (\"{0}\") außerhalb des zulässigen Wertebereiches (0-{1})",
                        value, maxValue);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            xmlWriter.WriteString(intVal.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads the text as long, so both negative numbers and the full uint range can be tested;
        /// for Uint8, "-1" and "256" both fail. The value is then cast to uint and converted to the
        /// property type, so a byte property receives a byte.
        /// </summary>
        private object DeserializeInt(XmlReader reader, Type destinationType, uint maxValue)
        {
            if (reader == null)
            {
                throw new TxSerializationException("Int-Wert (\"\") ist ungültig") 
                    { Version = _Context.Settings.Version};
            }
            var intVal = reader.ReadContentAsLong();
            if (intVal < 0 || intVal > maxValue)
            {
                var exception =
                    new TxSerializationException(
                        "Int-Wert (\"{0}\") außerhalb des zulässigen Wertebereiches (0-{1})",
                        intVal, maxValue);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            return ChangeTypeIfNecessarry((uint) intVal, destinationType);
        }

        /// <summary>
        /// Same scheme with signed limits. For Int8, -127 and 127 pass, while -128 and 128 throw.
        /// </summary>
        private void SerializeSignedInt(XmlWriter xmlWriter, object value, int minValue, int maxValue)
        {
            var intVal = Convert.ToInt32(value);
            if (intVal < minValue || intVal > maxValue)
            {
                var exception =
                    new TxSerializationException(
                        "SignedInt-Wert (\"{0}\") außerhalb des zulässigen Wertebereiches ({1}-{2})",
                        value, minValue, maxValue);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            xmlWriter.WriteString(intVal.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads as long so that out-of-range text such as "40000" for Int16 is caught by the range
        /// check. The value is then cast to int and converted to the property type.
        /// </summary>
        private object DeserializeSignedInt(XmlReader xmlReader, Type destinationType, int minValue, int maxValue)
        {
            if (xmlReader == null)
            {
                throw new TxSerializationException("SignedInt-Wert (\"\") ist ungültig") 
                    { Version = _Context.Settings.Version};
            }
            var intVal = xmlReader.ReadContentAsLong();
            if (intVal < minValue || intVal > maxValue)
            {
                var exception =
                    new TxSerializationException(
                        "SignedInt-Wert (\"{0}\") außerhalb des zulässigen Wertebereiches ({1}-{2})",
                        intVal, minValue, maxValue);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            return ChangeTypeIfNecessarry((int) intVal, destinationType);
        }

        /// <summary>
        /// There is no range check: any value that Convert.ToUInt64 accepts is written in invariant
        /// digits.
        /// </summary>
        private static void SerializeUlong(XmlWriter xmlWriter, object value)
        {
            var intVal = Convert.ToUInt64(value);
            xmlWriter.WriteString(intVal.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Parses the text with ulong.Parse. Text that is not a non-negative integer throws a
        /// FormatException or an OverflowException.
        /// </summary>
        private ulong DeserializeUlong(XmlReader reader)
        {
            if (reader == null)
            {
                throw new TxSerializationException("ulong-Wert (\"\") ist ungültig")
                { Version = _Context.Settings.Version };
            }
            return ulong.Parse(reader.ReadContentAsString());
        }
        #endregion

        #region Bool
        /// <summary>
        /// The value must be a boxed bool; the lowercase literals are the xs:boolean form.
        /// </summary>
        private static void SerializeBool(XmlWriter xmlWriter, object value)
        {
            var boolVal = (bool) value;
            xmlWriter.WriteString(boolVal ? "true" : "false");
        }
        #endregion

        #region Float

        /// <summary>
        /// WriteValue formats the float as xs:float, so special values appear as INF, -INF or NaN.
        /// </summary>
        private void SerializeFloat(XmlWriter xmlWriter, object value)
        {
            xmlWriter.WriteValue((Single)value);
        }

        /// <summary>
        /// ReadContentAsFloat parses xs:float text. An empty element reaches this method as null
        /// and throws.
        /// </summary>
        private float DeserializeFloat(XmlReader reader)
        {
            
            if (reader == null)
            {
                throw new TxSerializationException("Float-Wert (\"\") ist ungültig")
                { Version = _Context.Settings.Version };
            }
            return reader.ReadContentAsFloat();
        }
        #endregion

        #region Double

        /// <summary>
        /// Formatted as xs:double, just like the float writer.
        /// </summary>
        private void SerializeDouble(XmlWriter xmlWriter, object value)
        {
            xmlWriter.WriteValue((double)value);
        }

        /// <summary>
        /// An empty element arrives as null and throws; otherwise the text is parsed as xs:double.
        /// </summary>
        private double DeserializeDouble(XmlReader reader)
        {
            
            if (reader == null)
            {
                throw new TxSerializationException("Double-Wert (\"\") ist ungültig")
                { Version = _Context.Settings.Version };
            }
            return reader.ReadContentAsDouble();
        }
        #endregion

        #region Boolean

        /// <summary>
        /// ReadContentAsBoolean accepts true, false, 1 and 0.
        /// </summary>
        private bool DeserializeBool(XmlReader reader)
        {
            if (reader == null)
            {
                throw new TxSerializationException("bool-Wert (\"\") ist ungültig")
                { Version = _Context.Settings.Version };
            }
            return reader.ReadContentAsBoolean();
        }

        #endregion

        #region Year Month

        /// <summary>
        /// Only the year and month are written, as in 2021-03; the day and the time are dropped.
        /// </summary>
        private void SerializeYearMonth(XmlWriter xmlWriter, object value)
        {
            var ym = (DateTime)value;
            xmlWriter.WriteString(ym.ToString("yyyy-MM"));
        }

        #endregion

        #region String
        /// <summary>
        /// Enums go through the spec's EnumMapping, and strings are taken unchanged.
        /// PrintableString rejects any character below 0x20, including tab and newline. Text longer
        /// than a positive MaxLength is cut, so MaxLength 5 turns "abcdefg" into "abcde"; a
        /// MaxLength of 0 or less means no limit.
        /// </summary>
        private void SerializeString(XmlWriter xmlWriter, object value, TxElementSpec spec)
        {
            var strVal = spec.BaseType != typeof(string) ? spec.EnumMapping.ToStringValue(value) : (string)value;
            if (spec.Type == TxElementType.PrintableString)
            {
                foreach (var c in strVal)
                {
                    if (c < 0x20) // nicht druckbares Zeichen gefunden
                    {
                        var exception = new TxSerializationException("{0}-Wert (\"{1}\") enthält das ungültige Zeichen {2}",
                            spec.Type, value, (int)c);
                        exception.Version = _Context.Settings.Version;
                        throw exception;   
                    }
                }
            }
            if (spec.MaxLength <= 0 || strVal.Length <= spec.MaxLength)
            {
                xmlWriter.WriteString(strVal);
            }
            else
            {
                xmlWriter.WriteString(strVal.Substring(0, spec.MaxLength));
            }
        }

        /// <summary>
        /// An empty element yields an empty string. The printable check matches the writer's, but
        /// overlong text is rejected here rather than cut. Enum-typed specs map the text back
        /// through EnumMapping, and unknown text becomes a TxSerializationException; the length
        /// limit does not apply to enums.
        /// </summary>
        private object DeserializeString(XmlReader xmlReader, int maxLength, TxElementSpec spec)
        {
            if (xmlReader == null)
            {
                return "";
            }
            var obj = xmlReader.ReadContentAsString();
            if (spec.Type == TxElementType.PrintableString)
            {
                foreach (var c in obj)
                {
                    if (c < 0x20) // nicht druckbares Zeichen gefunden
                    {
                        var exception = new TxSerializationException("{0}-Wert (\"{1}\") enthält das ungültige Zeichen {2}",
                            spec.Type, obj, (int) c);
                        exception.Version = _Context.Settings.Version;
                        throw exception;   
                    }
                }
            }
            if (spec.BaseType != typeof(string))
            {
                try
                {
                    return spec.EnumMapping.ToEnum(obj);
                }
                catch (KeyNotFoundException)
                {
                    var exception = new TxSerializationException(
                        "{0}-Wert (\"{1}\") ist nicht in der Aufzählung {2} vorhanden", spec.Type, obj,
                        spec.BaseType.Name);
                    exception.Version = _Context.Settings.Version;
                    throw exception;
                }
            }
            if (maxLength <= 0 || obj.Length <= maxLength)
            {
                return obj;
            }

            // Maximum length exceeded
            var e = new TxSerializationException("{0}-Wert <\"{1}\") zu lang", spec.Type, obj);
            e.Version = _Context.Settings.Version;
            throw e;
        }

        #endregion

        #region Base64 String
        /// <summary>
        /// MaxLength is halved to give a byte count, and bytes beyond it are dropped. Example:
        /// MaxLength 10 allows 5 bytes, so a 7-byte array is written as its first 5 bytes. A
        /// MaxLength of 0 or less writes every byte.
        /// </summary>
        private static void SerializeBase64String(XmlWriter xmlWriter, object value, int maxStringLength)
        {
            var byteData = (byte[])value;
            var maxByteDataLength = maxStringLength >> 1;
            if (maxStringLength <= 0 || byteData.Length <= maxByteDataLength)
            {
                xmlWriter.WriteBase64(byteData, 0, byteData.Length);
            }
            else
            {
                xmlWriter.WriteBase64(byteData, 0, maxByteDataLength);
            }
        }

        /// <summary>
        /// Decodes in 1024-byte chunks until ReadContentAsBase64 returns 0. An empty element gives
        /// an empty array, and no length limit is checked when reading.
        /// </summary>
        private static object DeserializeBase64String(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                return new byte[0];
            }
            using (var backStream = new MemoryStream())
            {
                int read;
                var byteData = new byte[1024];
                do
                {
                    read = xmlReader.ReadContentAsBase64(byteData, 0, byteData.Length);
                    if (read > 0)
                    {
                        backStream.Write(byteData, 0, read);
                    }
                } while (read > 0);

                return backStream.ToArray();
            }
        }

        #endregion

        #region Date
        /// <summary>
        /// Date entries pass noTime as true, which drops the time before the range check and the
        /// formatting. The invariant culture keeps digits and separators fixed.
        /// </summary>
        private void SerializeDate(XmlWriter xmlWriter, object value, DateTime minValue,
                                   DateTime maxValue, string format, bool noTime)
        {
            var dateVal = (DateTime) value;
            if (noTime)
            {
                dateVal = dateVal.Date;
            }
            if (dateVal < minValue || dateVal > maxValue)
            {
                var exception =
                    new TxSerializationException(
                        "Date-Wert (\"{0:yyyy-MM-dd}\") außerhalb des zulässigen Wertebereiches ({1:yyyy-MM-dd}-{2:yyyy-MM-dd})",
                        dateVal, minValue, maxValue);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            xmlWriter.WriteString(dateVal.ToString(format, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Drops one leading '-' and parses the first seven characters as yyyy-MM, so "2021-03-15"
        /// and "-2021-03" both give 1 March 2021. An empty string, or text shorter than seven
        /// characters after the dash, throws.
        /// </summary>
        private object DeserializeYearMonth(XmlReader xmlReader, TxElementSpec txElementSpec)
        {
            if (xmlReader == null)
            {
                throw new TxSerializationException("Year Month-Wert (\"\") ist ungültig")
                { Version = _Context.Settings.Version };
            }
            string dateString = xmlReader.ReadContentAsString();
            if (dateString[0] == '-')
                dateString = dateString.Substring(1);

            DateTime dateVal = DateTime.ParseExact(dateString.Substring(0,7), "yyyy-MM", 
                    CultureInfo.InvariantCulture);

            return dateVal;
        }

        /// <summary>
        /// Only a prefix as long as the format string is parsed, so anything after it, such as a
        /// time zone or fraction, is ignored. With yyyy-MM-dd, "2021-03-15Z" reads as 15 March
        /// 2021. The result is range-checked the same way as on writing.
        /// </summary>
        private DateTime DeserializeDate(XmlReader xmlReader, DateTime minValue, DateTime maxValue, string format)
        {
            if (xmlReader == null)
            {
                throw new TxSerializationException("Date-Wert (\"\") ist ungültig")
                { Version = _Context.Settings.Version};
            }
            var dateString = xmlReader.ReadContentAsString();
            var obj = DateTime.ParseExact(dateString.Substring(0, format.Length),
                                          format,
                                          CultureInfo.InvariantCulture);
            if (obj < minValue || obj > maxValue)
            {
                var exception =
                    new TxSerializationException(
                        "Date-Wert (\"{0:yyyy-MM-dd}\") außerhalb des zulässigen Wertebereiches ({1:yyyy-MM-dd}-{2:yyyy-MM-dd})",
                        obj, minValue, maxValue);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            return obj;
        }

        /// <summary>
        /// DateTime.MinValue stands for no date and is written as noValue, and a value equal to
        /// noValue is written without a range check. Example for DateCompact: MinValue becomes
        /// "1990-01-01", while 1989-12-31 throws.
        /// </summary>
        private void SerializeDateCompact(XmlWriter xmlWriter, object value, DateTime minValue,
                                          DateTime maxValue, DateTime noValue, string format, bool noTime)
        {
            var dateVal = (DateTime) value;
            if (noTime)
            {
                dateVal = dateVal.Date;
            }
            if (dateVal == DateTime.MinValue)
            {
                dateVal = noValue;
            }
            else if (dateVal != noValue)
            {
                if (dateVal < minValue || dateVal > maxValue)
                {
                    var exception =
                        new TxSerializationException(
                            "DateCompact-Wert (\"{0:yyyy-MM-dd}\") außerhalb des zulässigen Wertebereiches ({1:yyyy-MM-dd}-{2:yyyy-MM-dd})",
                            dateVal, minValue, maxValue);
                    exception.Version = _Context.Settings.Version;
                    throw exception;
                }
            }
            xmlWriter.WriteString(dateVal.ToString(format, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The inverse of the writer: noValue is read back as DateTime.MinValue, so an unset date
        /// survives a round trip. Any other date must lie within the range.
        /// </summary>
        private DateTime DeserializeDateCompact(XmlReader xmlReader, DateTime minValue, DateTime maxValue,
                                                DateTime noValue, string format)
        {
            if (xmlReader == null)
            {
                throw new TxSerializationException("DateCompact-Wert (\"\") ist ungültig")
                    { Version = _Context.Settings.Version};
            }
            var dateString = xmlReader.ReadContentAsString();
            var obj = DateTime.ParseExact(dateString.Substring(0, format.Length),
                                          format,
                                          CultureInfo.InvariantCulture);
            if (obj == noValue)
            {
                obj = DateTime.MinValue;
            }
            else if (obj < minValue || obj > maxValue)
            {
                var exception =
                    new TxSerializationException(
                        "DateCompact-Wert (\"{0:yyyy-MM-dd}\") außerhalb des zulässigen Wertebereiches ({1:yyyy-MM-dd}-{2:yyyy-MM-dd})",
                        obj, minValue, maxValue);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            return obj;
        }

        #endregion

        #region Bitstring

        /// <summary>
        /// Writes the value as binary digits, left-padded with zeros to the width. For Bitstring8,
        /// 5 becomes 00000101, and any value of 256 or more throws.
        /// </summary>
        private void SerializeBitstring(XmlWriter xmlWriter, object value, int width)
        {
            var t = Convert.ToUInt32(value);
            if (t >= (1 << width))
            {
                var exception =
                    new TxSerializationException(
                        "BitString-Wert (\"{0}\") außerhalb des zulässigen Wertebereiches (Breite: {1})",
                        t, width);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            xmlWriter.WriteString(Convert.ToString(t, 2).PadLeft(width, '0'));
        }

        /// <summary>
        /// Parses the text as base 2. Extra leading zeros beyond the width pass as long as the
        /// value fits, and characters other than 0 and 1 throw.
        /// </summary>
        private uint DeserializeBitstring(XmlReader xmlReader, int width)
        {
            if (xmlReader == null)
            {
                throw new TxSerializationException("BitString-Wert (\"\") ist ungültig")
                    { Version = _Context.Settings.Version };
            }
            var t = Convert.ToUInt32(xmlReader.ReadContentAsString(), 2);
            if (t >= (1 << width))
            {
                var exception =
                    new TxSerializationException(
                        "BitString-Wert (\"{0}\") außerhalb des zulässigen Wertebereiches (Breite: {1})",
                        t, width);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }
            return t;
        }

        #endregion

        #region VersionNumber

        /// <summary>
        /// Encodes the decimal four bits per digit. The integral digits are taken from the right of
        /// the whole part, and the fractional digits follow the point. Example with 1 and 3: 2.105
        /// gives 0010, 0001, 0000 and 0101, written together as 16 characters. Whole-part digits
        /// beyond the count are dropped, so 12.5 with one integral digit keeps only the 2.
        /// </summary>
        private void SerializeVersionNumber(XmlWriter xmlWriter, object value, int integralDigits, int fractionalDigits)
        {
            // More than eight digits would need over 32 bits, which DeserializeVersionNumber does
            // not accept.
            if (integralDigits + fractionalDigits > 8)
            {
                throw new TxSerializationException("VersionNumber-Parameter ungültig")
                    { Version = _Context.Settings.Version};
            }

            var v = (decimal) value;
            var strVersionNumber = "";
            var t = ((uint) v);
            for (var i = 0; i < integralDigits; i++)
            {
                var r = t%10;
                strVersionNumber = (Convert.ToString(r, 2).PadLeft(4, '0')) + strVersionNumber;
                t /= 10;
            }
            for (var i = 0; i < fractionalDigits; i++)
            {
                v *= 10;
                var r = ((uint) v)%10;
                strVersionNumber += (Convert.ToString(r, 2).PadLeft(4, '0'));
            }
            xmlWriter.WriteString(strVersionNumber);
        }

        /// <summary>
        /// Expects exactly four bits per digit. Fractional digits come from the low nibbles, read
        /// from the last digit backwards and divided by ten each time. Integral digits come from
        /// the top nibbles after the value is shifted to the top of 32 bits. Example for
        /// 0010000100000101 with 1 and 3: the fraction goes 5 to 0.5, 0 to 0.05, 1 to 0.105, the
        /// integral part is 2, and the result is 2.105.
        /// </summary>
        private decimal DeserializeVersionNumber(XmlReader xmlReader, int integralDigits, int fractionalDigits)
        {
            var strVersionNumber = "";
            if (xmlReader != null)
            {
                strVersionNumber = xmlReader.ReadContentAsString();
            }

            var digits = integralDigits + fractionalDigits;
            var numBits = digits*4;
            if ((strVersionNumber.Length != numBits) || (numBits > 32))
            {
                var exception = new TxSerializationException("VersionNumber-Wert (\"{0}\") ist ungültig", strVersionNumber);
                exception.Version = _Context.Settings.Version;
                throw exception;
            }

            var t = Convert.ToUInt32(strVersionNumber, 2);
            // shift left to overflow extra bits
            var v = t << (32 - numBits);

            decimal fractional = 0;
            decimal integral = 0;

            for (var i = 0; i < fractionalDigits; i++)
            {
                var r = (t & 0xF);
                t >>= 4;
                fractional = (fractional + r)/10;
            }
            for (var i = 0; i < integralDigits; i++)
            {
                var r = (v & 0xF0000000) >> 28;
                v <<= 4;
                integral = integral*10 + r;
            }
            return integral + fractional;
        }

        #endregion

        #region Octett

        /// <summary>
        /// Rejects arrays shorter than minLength, and when maxLength is positive writes at most
        /// maxLength bytes as hex. Example: maxLength 4 with 6 bytes writes the first four bytes as
        /// eight hex characters.
        /// </summary>
        private static void SerializeOctett(XmlWriter xmlWriter, object value, int minLength, int maxLength)
        {
            var bytes = (byte[]) value;
            if (bytes.Length < minLength)
            {
                throw new TxSerializationException("Die Octett Länge ({0}) liegt unter der minimalen Länge {1}",
                    bytes.Length, minLength);
            }
            xmlWriter.WriteBinHex(bytes, 0, maxLength > 0 ? Math.Min(bytes.Length, maxLength) : bytes.Length);
        }

        /// <summary>
        /// Used by the fixed-length octet types. The array goes through ArrayEx.PadRight with the
        /// width and padding byte, then is written as hex. On reading, these types accept exactly 1
        /// and 10 bytes.
        /// </summary>
        private static void SerializeOctett(XmlWriter xmlWriter, object value, int paddingWidth, byte paddingValue)
        {
            var bytes = ArrayEx.PadRight((byte[]) value, paddingWidth, paddingValue);
            xmlWriter.WriteBinHex(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Decodes hex in 1024-byte chunks, then checks the length, where a maxCount of 0 means no
        /// upper limit. An empty element returns an empty array before the minimum check.
        /// </summary>
        private static object DeserializeOctett(XmlReader xmlReader, int minCount, int maxCount)
        {
            if (xmlReader == null)
            {
                return new byte[0];
            }
            using (var backStream = new MemoryStream())
            {
                int read;
                var byteData = new byte[1024];
                do
                {
                    read = xmlReader.ReadContentAsBinHex(byteData, 0, byteData.Length);
                    if (read > 0)
                    {
                        backStream.Write(byteData, 0, read);
                    }
                } while (read > 0);

                var bytes = backStream.ToArray();
                if (bytes.Length < minCount)
                {
                    throw new TxSerializationException(
                        "Die Länge des Octetts ({0}) unterschreitet die minimale Länge ({1})!",
                        bytes.Length, minCount);
                }
                if (maxCount != 0 && bytes.Length > maxCount)
                {
                    throw new TxSerializationException(
                        "Die Länge des Octetts ({0}) überschreitet die maximale Länge ({1})!",
                        bytes.Length, maxCount);
                }
                return bytes;
            }
        }

        #endregion

        #endregion

        #region Generische Helfer Methoden

        /// <summary>
        /// Converts a value that has been read to the property's type. It is returned unchanged
        /// when assignable, goes through the underlying type for Nullable&lt;&gt;, through
        /// Enum.ToObject for enums, and otherwise through Convert.ChangeType. Example: uint 200 for
        /// a byte property becomes (byte)200, and uint 3 for an enum property becomes that enum's
        /// value 3.
        /// </summary>
        internal static object ChangeTypeIfNecessarry(object value, Type destinationType)
        {
            var valueType = value.GetType();
            if (destinationType.IsAssignableFrom(valueType)){
                // Shortcut: if the Type of value is Assignable to the destinationType, no conversion is needed
                return value;
            }
            var nullableType = Nullable.GetUnderlyingType(destinationType);
            if (nullableType!=null){
                // If Nullable<> get the Nullable Value Type to convert to...
                return ChangeToUnderlyingNullableType(value, valueType, nullableType);
            }
            if (destinationType.IsEnum){
                // If it's an enum then change to the enum type...
                return ChangeToUnderlyingEnumType(value, destinationType);
            }
            // Finally, let the IConvertible change it to the right type...
            return Convert.ChangeType(value, destinationType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A value already of the underlying type is returned as it is, since a boxed value of that
        /// type can be stored into the nullable property. Enums and other types are converted to
        /// the underlying type.
        /// </summary>
        private static object ChangeToUnderlyingNullableType(object value, Type valueType, Type nullableType)
        {
            if (nullableType.Equals(valueType)){
                return value;
            }
            if (nullableType.IsEnum){
                return ChangeToUnderlyingEnumType(value, nullableType);
            }
            return Convert.ChangeType(value, nullableType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Enum.ToObject accepts any integral value, including values with no named member.
        /// </summary>
        private static object ChangeToUnderlyingEnumType(object value, Type enumType)
        {
            return Enum.ToObject(enumType, value);
        }
        #endregion
        #endregion
    }
}
