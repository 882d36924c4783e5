/*
 * Builds one IEnumConverter instance when the attribute is constructed and exposes it through
 * Converter. The converter type must implement IEnumConverter and have a parameterless
 * constructor. Every failure surfaces as EnumConverterException.
 */
using System;
using System.Reflection;

namespace Ralranor.Reflection
{
  /// <summary>
  /// EnumConverter können Attribut-Eigenschaften von Enum-Eigenschaft zugeordnet werden, dann verwendet der ObjectExporter den 
  /// Converter, um beim Serialisieren die Übersetzung mit zu liefern und beim Deserialisieren die Umkehrung des Vorgangs zu ermöglichen.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Enum)]
  public class EnumConverterAttribute : Attribute
  {
    protected IEnumConverter m_Converter;

    public EnumConverterAttribute(Type converterType)
    {
      try
      {
        if (converterType == null)
        {
          throw new EnumConverterException("Enum-Converter fehlt", "EnumConverterAttribute.ctor");
        }

        // Checks only for an exact match among the interfaces the type reports.
        if (!ObjectHelper.ImplementsInterface(converterType, typeof(IEnumConverter)))
        {
          throw new EnumConverterException("Enum-Converter implementiert IEnumConverter nicht", "EnumConverterAttribute.ctor");
        }

        // NonPublic is included, so a private or protected parameterless constructor is also
        // accepted.
        ConstructorInfo constructorInfo = converterType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], new ParameterModifier[0]);
        if (constructorInfo == null)
        {
          throw new EnumConverterException("Enum-Converter besitzt keinen passenden Konstruktor", "EnumConverterAttribute.ctor");
        }

        try
        {
          // The interface check above means the `as` cast succeeds for any object the constructor
          // returns.
          m_Converter = constructorInfo.Invoke(new object[0]) as IEnumConverter;
        }
        catch
        {
          throw new EnumConverterException("Enum-Converter konnte nicht erstellt werden", "EnumConverterAttribute.ctor");
        }

      }
      catch (EnumConverterException e)
      {
        throw e;
      }
      catch (Exception e)
      {
        throw new EnumConverterException("Unerwartete Ausnahme", "EnumConverterAttribute.ctor", e);
      }
    }

    public IEnumConverter Converter
    {
      get { return m_Converter; }
    }
  }
}
