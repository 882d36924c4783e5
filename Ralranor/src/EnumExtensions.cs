/*
 * Maps enum values to and from the text of their DescriptionAttribute, falling back to the member
 * name, and splits [Flags] values into their members. ToDescription joins the descriptions of
 * every contained member. ToEnum and TryToEnum search the members of T for an exact,
 * case-sensitive description match. GetFlags yields each member whose bits are all set in the
 * value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using JetBrains.Annotations;
using OpenNETCF;
using Ralranor.Infrastructure;


namespace Ralranor
{
  public static class EnumExtensions
  {
    /// <summary>
    /// For a [Flags] type, every contained member is listed, including a zero member, since its
    /// empty bit set is contained in every value. For example, with None=0, Read=1 and Write=2, the
    /// value 3 gives "None, Read, Write". TrimEnd also strips commas or spaces ending the last
    /// description.
    /// </summary>
    public static string ToDescription(this Enum @enum)
    {
      Attribute[] attributes = (FlagsAttribute[]) @enum.GetType().GetCustomAttributes(typeof(FlagsAttribute), false);

      if(attributes.Length > 0)
      {
        string text = "";
        foreach(Enum flag in GetFlags(@enum))
        {
          text += GetDescription(flag) + ", ";
        }
        return text.TrimEnd(' ', ',');
      }
      return GetDescription(@enum);
    }
    /// <summary>
    /// Only members that carry a DescriptionAttribute can match, and never by their name. The first
    /// match in EnumEx.GetValues order wins, and no match throws ArgumentException.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "ArgumentNullException wird vermutlich NIE auftreten und führt dann zu einer unnötigen Überprüfung...!")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "ArgumentNullException wird vermutlich NIE auftreten und führt dann zu einer unnötigen Überprüfung...!")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "text", Justification = "ArgumentNullException wird vermutlich NIE auftreten und führt dann zu einer unnötigen Überprüfung...!")]
    public static T ToEnum<T>(string description)
    {
      Ensure.ArgumentNotNull(description, "description");

      Enum[] values = EnumEx.GetValues(typeof (T));
      foreach(Enum @enum in values)
      {
        FieldInfo info = typeof (T).GetField(@enum.ToString());
        DescriptionAttribute[] attributes = (DescriptionAttribute[]) info.GetCustomAttributes(typeof(DescriptionAttribute), false);
        if(attributes.Length > 0)
        {
          if(description.Equals(attributes[0].Description))
          {
            return (T) (object) @enum;
          }
        }
      }
      throw new ArgumentException(string.Format("Der Wert mit der Beschreibung <{0}> ist unbekannt", description));
    }
    /// <summary>
    /// Uses the same search as ToEnum, but without a match it returns false with default(T). A null
    /// description still goes to the Ensure check.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "text", Justification = "ArgumentNullException wird vermutlich NIE auftreten und führt dann zu einer unnötigen Überprüfung...!")]
    public static bool TryToEnum<T>(string description, out T @enum)
    {
      Ensure.ArgumentNotNull(description, "description");

      Enum[] values = EnumEx.GetValues(typeof(T));
      foreach (Enum value in values)
      {
        FieldInfo info = typeof(T).GetField(value.ToString());
        DescriptionAttribute[] attributes = (DescriptionAttribute[])info.GetCustomAttributes(typeof(DescriptionAttribute), false);
        if (attributes.Length > 0)
        {
          if (description.Equals(attributes[0].Description))
          {
            @enum = (T)(object)value;
            return true;
          }
        }
      }
      @enum = default(T);
      return false;
    }

    /// <summary>
    /// Returns the first DescriptionAttribute text on the member's field, or the member name if the
    /// field has none.
    /// </summary>
    private static string GetDescription(Enum @enum)
    {
      FieldInfo info = @enum.GetType().GetField(@enum.ToString());
      DescriptionAttribute[] attributes = (DescriptionAttribute[]) info.GetCustomAttributes(typeof(DescriptionAttribute), false);
      return (attributes.Length > 0) ? attributes[0].Description : @enum.ToString();
    }

    /// <summary>
    /// Gets an enumerator that is able to enumerate all flags of the given enumeration value.
    /// </summary>
    /// <remarks>
    /// Use this feature only in non performance-critical scenarios.
    /// </remarks>
    /// <exception cref="InvalidOperationException">If the given generic type parameter is is not declared with the <see cref="FlagsAttribute"/>.</exception>
    /// <typeparam name="T">The generic type.</typeparam>
    /// <param name="enum">The enumeration value.</param>
    /// <returns>IEnumerator</returns>
    public static IEnumerable<T> GetFlags<T>(this T @enum) where T: IConvertible
    {
      // As an iterator, this method runs the [Flags] check and throws its
      // InvalidOperationException only when enumeration starts. Only the enum's own attribute
      // counts, since inherit is false.
      FlagsAttribute[] flags = (FlagsAttribute[])(object)@enum.GetType().GetCustomAttributes(typeof(FlagsAttribute), false);

      if(flags.Length <= 0)
      {
        throw new InvalidOperationException("Die Enumeration ist nicht mit dem Flags Attribut definiert!");
      }

      // Each entry is yielded when all its bits are set in the value. For
      // ImplicitUseTargetFlags.WithMembers (3), the entries valued 1, 2 and 3 qualify. ToInt64
      // throws OverflowException for ulong values above long.MaxValue.
      Enum[] values = EnumEx.GetValues(@enum.GetType());
      for (int i = 0; i < values.Length; i++)
      {
        Enum value = values[i];
        long longValue = ((IConvertible) value).ToInt64(CultureInfo.CurrentCulture);
        long flagValue = @enum.ToInt64(CultureInfo.CurrentCulture);
        if ((longValue & flagValue) == longValue)
        {
          yield return (T) EnumEx.ToObject(@enum.GetType(), value);
        }
      }
    }

  }
}
