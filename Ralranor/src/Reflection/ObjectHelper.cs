using System;
using System.Reflection;
using System.Collections;

namespace Ralranor.Reflection
{
  public class ObjectHelper
  {

    /// <summary>
    /// Bezeichnung für die Klasse eines Types
    /// </summary>
    public enum ObjectClass
    {
      /// <summary>
      /// Ein Wert-Typ .Net Frameworks
      /// </summary>
      Primitive,

      /// <summary>
      /// Der Typ String
      /// </summary>
      String,

      /// <summary>
      /// Der Typ Decimal
      /// </summary>
      Decimal,

      /// <summary>
      /// Der Typ DateTime
      /// </summary>
      DateTime,

      /// <summary>
      /// Der Typ TimeSpan
      /// </summary>
      TimeSpan,

      /// <summary>
      /// Die Objektklasse Array
      /// </summary>
      Array,

      /// <summary>
      /// Ein Enum-Wert
      /// </summary>
      IEnumConverter,

      /// <summary>
      /// Eine Objektklasse die die Schnittstelle IConvertible implementiert
      /// </summary>
      IConvertible,

      /// <summary>
      /// Eine Objektklasse die die Schnittstelle IList implementiert
      /// </summary>
      IList,

      /// <summary>
      /// Unbekannte Objektklasse
      /// </summary>
      Unknown
    }

    /// <summary>
    /// Order matters: string, decimal, DateTime and TimeSpan also implement IConvertible, and
    /// arrays implement IList, so they must be matched before those general checks. A converter on
    /// the property wins over one on the type.
    /// </summary>
    protected static ObjectClass GetObjectClass(Type objType, PropertyInfo property)
    {
      // Die Reihenfolge spielt eine Rolle :
      if (objType.IsPrimitive)
      {
        return ObjectClass.Primitive;
      }
      if (objType == typeof(string))
      {
        return ObjectClass.String;
      }
      if (objType == typeof(decimal))
      {
        return ObjectClass.Decimal;
      }
      if (objType == typeof(DateTime))
      {
        return ObjectClass.DateTime;
      }
      if (objType == typeof(TimeSpan))
      {
        return ObjectClass.TimeSpan;
      }
      if (objType.IsArray)
      {
        return ObjectClass.Array;
      }
      if (property != null && GetAttributeFromProperty(property, typeof(EnumConverterAttribute)) != null)
      {
        return ObjectClass.IEnumConverter;
      }
      if (GetAttributeFromType(objType, typeof(EnumConverterAttribute)) != null)
      {
        return ObjectClass.IEnumConverter;
      }
      if (ImplementsInterface(objType, typeof(IConvertible)))
      {
        return ObjectClass.IConvertible;
      }
      if (ImplementsInterface(objType, typeof(IList)))
      {
        return ObjectClass.IList;
      }

      // Unbekannte Klasse
      return ObjectClass.Unknown;
    }

    public static ObjectClass GetObjectClass(Type objType)
    {
      return GetObjectClass(objType, null);
    }

    public static ObjectClass GetObjectClass(PropertyInfo property)
    {
      return GetObjectClass(property.PropertyType, property);
    }

    /// <summary>
    /// Matches exact interface types only; a Type without that interface, including an unrelated
    /// one, gives false.
    /// </summary>
    public static bool ImplementsInterface(Type objType, Type interfaceType)
    {
      foreach (Type objInterface in objType.GetInterfaces())
      {
        if (objInterface == interfaceType)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A type carrying no attribute, or more than one, gives null.
    /// </summary>
    public static object GetAttributeFromType(Type type, Type attributeType)
    {
      object[] attributes = type.GetCustomAttributes(attributeType, false);
      if (attributes.Length == 1)
      {
        return attributes[0];
      }

      return null;
    }

    /// <summary>
    /// Same rule as for types: only exactly one attribute gives a result.
    /// </summary>
    public static object GetAttributeFromProperty(PropertyInfo property, Type attributeType)
    {
      object[] attributes = property.GetCustomAttributes(attributeType, false);
      if (attributes.Length == 1)
      {
        return attributes[0];
      }

      return null;
    }

    public static ObjectIoInfoAttribute GetObjectIoInfo(PropertyInfo property)
    {
      object[] attributes = property.GetCustomAttributes(typeof(ObjectIoInfoAttribute), false);
      if (attributes.Length == 1)
      {
        return attributes[0] as ObjectIoInfoAttribute;
      }

      return null;
    }
  }
}
