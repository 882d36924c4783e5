/*
 * Reads and writes objects as trees of named nodes. ObjectIoInfoAttribute tags a property with an
 * I/O name, an optional array element type and an encryption choice. For one type, ObjectMap
 * gathers its parameterless constructor and every tagged instance property into index-aligned
 * arrays plus a name-to-index table, and turns failures into ObjectMapException. XmlExporter and
 * XmlImporter implement the exporter and importer base calls over a System.Xml tree. Each keeps a
 * stack of elements whose top is the node the next call works on. Creating or entering a node
 * pushes it and CloseNode pops it, so those calls must come in matched pairs.
 */
using System;
using System.Collections;
using System.Data.SqlTypes;
using System.Reflection;
using System.Security;
using System.Xml;

namespace Ralranor.Reflection
{ 
	/// <summary>
	/// Summary description for ObjectIoException.
	/// </summary>
	public class ObjectIoException : Ralranor.ExceptionBase.RalranorException
	{
		public ObjectIoException(string message, string source) : base(message, source)
		{
		}

		public ObjectIoException(string message, string source, System.Exception innerException) : base(message, source, innerException)
		{
		}
	}

	/// <summary>
	/// Diese Attribut-Klasse erlaubt eine Beschreibung der Porperties, die
	/// zum Import/Export verwendet werden.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ObjectIoInfoAttribute : Attribute
	{
		#region Internal enumeration EncryptObject

		/// <summary>
		/// Controls whether a tagged property's value is encrypted on I/O; Default has the same
		/// underlying value as Yes, so a comparison against Yes also matches Default.
		/// </summary>
		public enum EncryptObject
		{
			Yes,
			No,
			Forbidden,
			/// <summary>Name, unter dem ObjectIo den Wert Yes liest.</summary>
			Default = Yes
		}

		#endregion Internal enumeration EncryptObject

		#region Private member variables

		private string					m_Name;
		/// <summary>
		/// A property tagged without an explicit choice is not encrypted.
		/// </summary>
		private EncryptObject			m_Encrypted = EncryptObject.No;
		private Type					m_ArrayType;
		/// <summary>
		/// Set only by the constructors that take an array type; otherwise it keeps the enum's
		/// default value.
		/// </summary>
		private ObjectHelper.ObjectClass	m_ArrayClass;

		#endregion Private member variables

		#region Construction

		public ObjectIoInfoAttribute(string name)
		{
			m_Name = name;
		}

		/// <summary>
		/// Wird diese Property in einer Xml-Datei benutzt, so wird der
		/// Name als Node-Name und nicht als Attribut interpretiert.
		/// Zusätzlich wird ein ArrayType mit angegeben.
		/// </summary>
		/// <param name="name"></param>
		public ObjectIoInfoAttribute(string name, Type arrayType) : this(name)
		{
			m_ArrayType = arrayType;
            // The element type is classified once here, so readers of ArrayClass don't repeat the
            // lookup.
            m_ArrayClass = ObjectHelper.GetObjectClass(arrayType);
		}

		public ObjectIoInfoAttribute(string name, EncryptObject encrypted) : this(name)
		{
			m_Encrypted = encrypted;
		}

		public ObjectIoInfoAttribute(string name, Type arrayType, EncryptObject encrypted) : this(name, arrayType)
		{
			m_Encrypted = encrypted;
		}

		#endregion Construction

		#region Public properties

		public string Name
		{
			get { return m_Name; }
		}

		public Type ArrayType
		{
			get { return m_ArrayType; }
		}

		public EncryptObject Encrypted
		{
			get { return m_Encrypted; }
		}

		internal ObjectHelper.ObjectClass ArrayClass
		{
			get { return m_ArrayClass; }
		}

		#endregion Public properties
	}

    /// <summary>
    /// Klasse zur Abbildung eines Objektes für den internen Objekt-Ex- und -Import.
    /// Diese Klasse wird statisch für jeden Objekt-Typ einmalig erzeugt und zwischengespeichert.
    /// </summary>
    internal class ObjectMap
    {
		private ConstructorInfo					m_ConstructorInfo;
		private bool							m_IoNotification;
		private bool							m_EncryptedProperties = false;

		private PropertyInfo[]					m_PropertyInfo;
		private ObjectHelper.ObjectClass[]		m_PropertyObjectClass;
        private ObjectIoInfoAttribute[]			m_PropertyObjectIoInfo;

		private Hashtable						m_HashedPropertyIoNames = new Hashtable();

        public ObjectMap(Type type)
		{
            try
            {
                // Überprüfen, ob ein leerer Konstruktor vorliegt, bzw.
                // überprüfen ob es sich bei der übergebenen Klasse um ein
                // Array-Objekt handelt
                if (type.IsArray == false)
                {
                    // Non-public constructors are included, so a private parameterless constructor
                    // is enough to pass this check.
                    m_ConstructorInfo = type.GetConstructor(
                        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, 
                        new Type[0], 
                        new ParameterModifier[0]);

                    if (m_ConstructorInfo == null)
                    {
                        throw new ObjectMapException(string.Format(
                            "Objekttyp <{0}> hat keinen leeren Konstruktor", type.ToString()),
                            "ObjectMap.ObjectMap");
                    }
                }

                // Static properties are left out; private properties declared in base classes are
                // not returned by GetProperties with these flags.
                PropertyInfo[] propertyInfoList = type.GetProperties(
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                ArrayList propertyInfo = new ArrayList();
				ArrayList propertyObjectClass = new ArrayList();
				ArrayList propertyObjectIoInfo = new ArrayList();

				// Alle Properties der Typen, wie implementiert
                for (int index = 0; index < propertyInfoList.Length; index++)
                {
					ObjectIoInfoAttribute objectIoInfo = ObjectHelper.GetObjectIoInfo(propertyInfoList[index]);

					// Untagged properties take no part in I/O and get no index.
					if (objectIoInfo == null)
						continue;

					// The three lists grow together, so position n in each of them describes the
					// same property.
					propertyInfo.Add(propertyInfoList[index]);
					propertyObjectClass.Add(ObjectHelper.GetObjectClass(propertyInfoList[index]));
					propertyObjectIoInfo.Add(objectIoInfo);

					// Because Default equals Yes, a property tagged Default also sets this flag.
					if (objectIoInfo.Encrypted == ObjectIoInfoAttribute.EncryptObject.Yes)
					{
						// eine verschlüsselbares Property liegt vor
						// wird bei der Ex-/Importklasse berücksichtigt
						m_EncryptedProperties = true;
					}
                }

				m_PropertyInfo = (PropertyInfo[])propertyInfo.ToArray(typeof(PropertyInfo));
				m_PropertyObjectClass = (ObjectHelper.ObjectClass[])propertyObjectClass.ToArray(typeof(ObjectHelper.ObjectClass));
				m_PropertyObjectIoInfo = (ObjectIoInfoAttribute[])propertyObjectIoInfo.ToArray(typeof(ObjectIoInfoAttribute));

				for (int index = 0; index < m_PropertyInfo.Length; index++)
                {
					// Hashtable.Add throws on a duplicate key, so two tagged properties with the
					// same I/O name make construction fail through the general catch below.
					m_HashedPropertyIoNames.Add(m_PropertyObjectIoInfo[index].Name, index);
                }

			    // Notification is enabled only when the type implements IObjectIoNotification.
			    m_IoNotification = ObjectHelper.ImplementsInterface(type, typeof(IObjectIoNotification));
			}
            catch (ObjectMapException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure, including a duplicate I/O name, is wrapped with the original
                // as the inner exception.
                throw new ObjectMapException("Fehler beim Erstellen der Object-Map", "ObjectMap.ctor", e);
            }
        }

		public ConstructorInfo ConstructorInfo
		{
			get { return m_ConstructorInfo; }
		}

		public bool IoNotification
		{
			get { return m_IoNotification; }
		}

		public bool EncryptedProperties
		{
			get { return m_EncryptedProperties; }
		}

		public int PropertyCount
        {
            get { return m_PropertyInfo.Length; }
        }

		public PropertyInfo[] PropertyInfo
		{
			get { return m_PropertyInfo; }
		}

		public ObjectHelper.ObjectClass[] PropertyClass
		{
			get { return m_PropertyObjectClass; }
		}

		public ObjectIoInfoAttribute[] PropertyIoInfo
		{
			get { return m_PropertyObjectIoInfo; }
		}

		public int GetPropertyIndexByIoName(string propertyIoName)
		{
			// A name with no tagged property gives -1; a null name throws ArgumentNullException
			// from the Hashtable indexer.
			object index = m_HashedPropertyIoNames[propertyIoName];
			if (index != null)
			{
				return (int) index;
			}
			else
			{
				return -1;
			}
		}
	}

	/// <summary>
	/// Summary description for ObjectMapException.
	/// </summary>
	public class ObjectMapException : Ralranor.ExceptionBase.RalranorException
	{
		public ObjectMapException(string message, string source) : base(message, source)
		{
		}

		public ObjectMapException(string message, string source, System.Exception innerException) : base(message, source, innerException)
		{
		}
	}

    /// <summary>
    /// Summary description for XmlExporter.
    /// </summary>
    public class XmlExporter : ObjectExporterBase
    {
        private XmlDocument m_XmlDocument;

        /// <summary>
        /// The top element is the one that new children and attributes go into.
        /// </summary>
        private Stack m_NodeStack = new Stack();

        /// <summary>
        /// The root is only pushed, not appended; with a null root, the first CreateNode appends
        /// its element directly to the document.
        /// </summary>
        public XmlExporter(XmlDocument xmlDocument, XmlElement xmlRoot)
        {
            XmlDocument = xmlDocument;

            AddNode(xmlRoot);
        }

        public XmlDocument XmlDocument
        {
            get { return m_XmlDocument; }
            set	{ m_XmlDocument = value; }
        }

        public void AddNode(XmlElement node)
        {
            m_NodeStack.Push(node);
        }

        public void RemoveNode()
        {
            m_NodeStack.Pop();
        }

        public XmlElement GetCurrentNode()
        {
            return m_NodeStack.Peek() as XmlElement;
        }

        public override void CreateNode(string nodeName)
        {
            XmlElement node = this.XmlDocument.CreateElement(nodeName);

            XmlElement parentNode = GetCurrentNode();
            // Null means the stack top is null, as when the constructor was given a null root.
            if (parentNode == null)
            {
                this.XmlDocument.AppendChild(node);
            }
            else
            {
                parentNode.AppendChild(node);
            }
            // Pushing makes later AddAttribute and CreateNode calls target the new element until
            // CloseNode pops it.
            AddNode(node);
        }

        public override void	AddAttribute(string attributeName, string attributeValue)
        {
			// Sets or overwrites the attribute on the element created last and not yet closed.
			this.GetCurrentNode().SetAttribute(attributeName, attributeValue);
        }

        public override void CloseNode()
        {
            RemoveNode();
        }
    }

	/// <summary>
	/// Summary description for XmlImporter.
	/// </summary>
	public class XmlImporter : ObjectImporterBase
	{
		private Stack m_NodeStack = new Stack();

		public XmlImporter(XmlElement xmlRoot)
		{
			AddNode(xmlRoot);
		}

		public void AddNode(XmlElement node)
		{
			m_NodeStack.Push(node);
		}

		public void RemoveNode()
		{
			m_NodeStack.Pop();
		}

		public XmlElement GetCurrentNode()
		{
			return m_NodeStack.Peek() as XmlElement;
		}

		public override bool EnterNode(string nodeName)
		{
			XmlElement current = GetCurrentNode();

			// Der Aufruf von "getElementsByTagName" durchsucht nicht nur die aktuellen untergeordneten Nodes
			// sondern sämtliche darunterliegenden Nodes. Es wird deshalb anhand des Parent-Nodes geprüft, ob
			// es sich um den gewünschten untergeordneten Node handelt.
            XmlNodeList childs = current.GetElementsByTagName(nodeName);
			foreach (XmlNode child in childs)
			{
				if (child.ParentNode == current)
				{
					// Only the first direct child with that name is entered; later siblings with
					// the same name are not reached by this call.
					AddNode(child as XmlElement);
					return true;
				}
			}
			// Nothing is pushed on failure, so CloseNode must be called only after a true result.
			return false;
		}

		/// <summary>
		/// Fills two parallel arrays in the order of the attribute collection; the returned count
		/// equals their length.
		/// </summary>
		public override int GetAttributes(out string[] attributeNames, out string[] attributeValues)
        {
            XmlAttributeCollection attrColl = GetCurrentNode().Attributes;
            attributeNames = new string[attrColl.Count];
            attributeValues = new string[attrColl.Count];
            int n = 0;
            foreach (XmlAttribute attr in attrColl)
            {
                attributeNames[n] = attr.Name;
                attributeValues[n] = attr.Value;
                n++;
            }
            return attrColl.Count;
        }

		public override string GetAttribute(string attributeName)
		{
			try
			{
				// XmlElement.GetAttribute returns an empty string for a missing attribute, so null
				// comes only from an exception, such as Peek on an empty stack.
				return this.GetCurrentNode().GetAttribute(attributeName);
			}
			catch
			{
				return null;
			}
		}

		public override int    GetNodes(out string[] nodeNames)
        {
            // ChildNodes also holds text, comment and other non-element nodes, whose Name is like
            // "#text", so the result is not limited to element names.
            XmlNodeList childNodes = GetCurrentNode().ChildNodes;
            nodeNames = new string[childNodes.Count];
            int n = 0;
            foreach (XmlNode node in childNodes)
            {
                nodeNames[n] = node.Name;
                n++;
            }
            return nodeNames.Length;
        }

        public override void CloseNode()
        {
            RemoveNode();
        }
	}
}
