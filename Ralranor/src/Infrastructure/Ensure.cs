using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Ralranor.Io;

namespace Ralranor.Infrastructure
{
  /// <summary>
  /// Bereitstellung von generischen Argumentüberprüfungen.
  /// </summary>
  public class Ensure
  {
    #region Parameter

    /// <summary>
    /// Überprüft, ob das Argument <paramref name="value"/> nicht null ist.
    /// </summary>
    /// <param name="value">Wert, welches geprüft wird.</param>
    /// <param name="name">Name des Arguments, welches geprüft wird.</param>
    public static void ArgumentNotNull(object value, [InvokerParameterName] string name)
    {
      // Only a null reference is rejected; a boxed default value such as 0 or false passes.
      if (value == null)
      {
        throw new ArgumentNullException(name);
      }
    }

    /// <summary>
    /// Überprüft, ob das Argument <paramref name="value"/> nicht IntPtr.Zero ist.
    /// </summary>
    /// <param name="value">Wert, welches geprüft wird.</param>
    /// <param name="name">Name des Arguments, welches geprüft wird.</param>
    public static void ArgumentNotNull(IntPtr value, [InvokerParameterName] string name)
    {
      // Treats the zero handle as the native counterpart of null, so a missing handle raises the
      // same exception type as a missing reference.
      if (value == IntPtr.Zero)
      {
        throw new ArgumentNullException(name);
      }
    }

    /// <summary>
    /// Überprüft, ob das Argument <paramref name="value"/> weder null noch leer ist.
    /// </summary>
    /// <param name="value">Wert, welches geprüft wird.</param>
    /// <param name="name">Name des Arguments, welches geprüft wird.</param>
    public static void ArgumentNotNullOrEmptyString(string value, [InvokerParameterName] string name)
    {
      if (value == null)
      {
        throw new ArgumentNullException(name);
      }

      // An empty string fails here but a string of only spaces passes.
      if (value.Length <= 0)
      {
        // Only the argument name is passed, so it becomes the exception message rather than the
        // ParamName.
        throw new ArgumentException(name);
      }
    }

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException for a collection with zero
    /// items.
    /// </summary>
    public static void ArgumentNotNullOrEmptyCollection(ICollection value, [InvokerParameterName] string name)
    {
      if (value == null)
      {
        throw new ArgumentNullException(name);
      }

      if (value.Count == 0)
      {
        throw new ArgumentException(name);
      }
    }

    public static void ArgumentNotNullOrEmptyList<T>(IList<T> value, [InvokerParameterName] string name)
    {
      if (value == null)
      {
        throw new ArgumentNullException(name);
      }

      if (value.Count == 0)
      {
        throw new ArgumentException(name);
      }
    }

    /// <summary>
    /// Überprüft, ob das Argument <paramref name="value"/> innerhalb des durch <paramref name="from"/> und <paramref name="to"/> definierten Bereichs liegt. Die Grenzen <paramref name="from"/> und <paramref name="to"/> sind inklusive.
    /// </summary>
    /// <typeparam name="T">Typ des geprüftem Arguments</typeparam>
    /// <param name="value">Wert, welches geprüft wird.</param>
    /// <param name="from">untere Bereichsgrenze</param>
    /// <param name="to">obere Bereichsgrenze</param>
    /// <param name="name">Name des Arguments, welches geprüft wird.</param>
    public static void ArgumentWithinRange<T>(T value, T from, T to, [InvokerParameterName] string name) where T : struct, IComparable
    {
      // Both bounds are inclusive; with from greater than to no value can pass, so every call
      // throws.
      if ((value.CompareTo(from) < 0) || (value.CompareTo(to) > 0))
      {
        throw new ArgumentOutOfRangeException(name);
      }
    }

    /// <summary>
    /// Überprüft, ob das Argument <paramref name="value"/> innerhalb der angegebenen Menge liegt.
    /// </summary>
    /// <typeparam name="T">Typ des geprüftem Arguments</typeparam>
    /// <param name="value">Wert, welches geprüft wird.</param>
    /// <param name="name">Name des Arguments, welches geprüft wird.</param>
    /// <param name="set">Die Menge</param>
    public static void ArgumentInSet<T>(T value, [InvokerParameterName] string name, params T[] set) where T:struct
    {
      // An empty set never matches, so calling without set values always throws.
      if(ArrayEx.FindIndex(set, e => e.Equals(value)) < 0)
      {
        throw new ArgumentOutOfRangeException(name);
      }
    }

    /// <summary>
    /// Despite the name, zero passes; only negative values are rejected.
    /// </summary>
    public static void ArgumentValueIsPositive(int value, [InvokerParameterName] string name)
    {
      if (value < 0)
      {
        throw new ArgumentOutOfRangeException(name);
      }
    }

    public static void ArgumentValueIsPositive(long value, [InvokerParameterName] string name)
    {
      if (value < 0)
      {
        throw new ArgumentOutOfRangeException(name);
      }
    }

    /// <summary>
    /// Überprüft, ob das Array der angegebenen Länge entspricht.
    /// </summary>
    /// <param name="list">Array.</param>
    /// <param name="length">Länge des Arrays.</param>
    /// <param name="name">Name des Arguments.</param>
    public static void HasLength(Array list, int length, [InvokerParameterName] string name)
    {
      ArgumentNotNull(list, name);
      // An exact match is required; both a shorter and a longer array fail.
      if (list.Length != length)
      {
        throw new ArgumentException(string.Format("Listenparameter <{0}> muss eine Länge von <{1}> besitzen", name, length));
      }
    }

    /// <summary>
    /// Überprüft, ob der String der angegebenen Länge entspricht.
    /// </summary>
    /// <param name="string">String.</param>
    /// <param name="length">Länge des Strings.</param>
    /// <param name="name">Name des Arguments.</param>
    public static void HasLength(string @string, int length, [InvokerParameterName] string name)
    {
      ArgumentNotNull(@string, name);
      if (@string.Length != length)
      {
        throw new ArgumentException(string.Format("Die Zeichenfolge <{0}> muss eine Länge von <{1}> besitzen", name, length));
      }
    }

    /// <summary>
    /// Überprüft, ob die Liste keine Null-Elemente enthält.
    /// </summary>
    /// <param name="list">Liste.</param>
    /// <param name="name">Name des Arguments.</param>
    public static void ListContainsNotNull(IList list, [InvokerParameterName] string name)
    {
      ArgumentNotNull(list, name);
      // Relies on the list's own Contains, so the comparison used for null is whatever the list
      // implements.
      if (list.Contains(null))
      {
        throw new ArgumentException(string.Format("Listenparameter <{0}> darf nicht null enthalten", name));
      }
    }

    /// <summary>
    /// Überprüft, ob die Liste keine Null-Elemente enthält.
    /// </summary>
    /// <param name="list">Liste.</param>
    /// <param name="name">Name des Arguments.</param>
    public static void ListContainsNotNull(ICollection list, [InvokerParameterName] string name)
    {
      ArgumentNotNull(list, name);

      // Walks every element because ICollection offers no Contains; the first null found stops the
      // scan.
      foreach(object o in list)
      {
        if (o == null)
        {
          throw new ArgumentException(string.Format("Listenparameter <{0}> darf nicht null enthalten", name));
        }
      }
    }

    #endregion

    #region Zustände

    public static void NotDisposed(bool disposed, string name)
    {
      if (disposed)
      {
        throw new ObjectDisposedException(name);
      }
    }

    /// <summary>
    /// These state checks throw InvalidOperationException, unlike the argument checks above,
    /// because they report object state rather than a bad argument.
    /// </summary>
    public static void NotInitialized(bool initialized)
    {
      NotInitialized(initialized, null);
    }

    public static void NotInitialized(bool initialized, string message)
    {
      if (initialized)
      {
        throw new InvalidOperationException(message);
      }
    }

    public static void Initialized(bool initialized)
    {
      Initialized(initialized, null);
    }

    public static void Initialized(bool initialized, string message)
    {
      if (!initialized)
      {
        throw new InvalidOperationException(message);
      }
    }

    public static void NotStarted(bool started)
    {
      NotStarted(started, null);
    }

    public static void NotStarted(bool started, string message)
    {
      if (started)
      {
        throw new InvalidOperationException(message);
      }
    }

    public static void Started(bool started)
    {
      Started(started, null);
    }

    public static void Started(bool started, string message)
    {
      if (!started)
      {
        throw new InvalidOperationException(message);
      }
    }

    public static void NotOpened(bool opened)
    {
      NotOpened(opened, null);
    }

    public static void NotOpened(bool opened, string message)
    {
      if (opened)
      {
        throw new InvalidOperationException(message);
      }
    }

    public static void Opened(bool opened)
    {
      Opened(opened, null);
    }

    public static void Opened(bool opened, string message)
    {
      if (!opened)
      {
        throw new InvalidOperationException(message);
      }
    }

    #endregion
    #region Enums

    public static void EnumMember(Type enumType, object enumMember)
    {
      EnumMember(enumType, enumMember, null);
    }

    public static void EnumMember(Type enumType, object enumMember, string message)
    {
      ArgumentNotNull(enumType, "enumType");
      ArgumentNotNull(enumMember, "enumMember");
      try
      {
        // Enum.IsDefined throws when enumType is not an enum or the value's type does not fit it;
        // both cases are turned into the same ArgumentException as an undefined value.
        if (Enum.IsDefined(enumType, enumMember))
        {
          // parameter is enum member
          return;
        }
      }
      catch (ArgumentException)
      {
        // parameter is no Enum type
        throw new ArgumentException(message);
      }
      catch (InvalidOperationException)
      {
        // parameter is no Enum type
        throw new ArgumentException(message);
      }
      // parameter is not defined in enum
      throw new ArgumentException(message);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Uses InvalidOperationException because an unset property is an object state, not a bad
    /// argument.
    /// </summary>
    public static void PropertyNotNull(object value, string propertyName)
    {
      if (value == null)
      {
        throw new InvalidOperationException(string.Format("Die {0}-Eigenschaft wurde noch nicht gesetzt!", propertyName));
      }
    }

    public static void PropertyNotNullOrEmptyString(string value, string propertyName)
    {
      PropertyNotNull(value, propertyName);

      // Only runs when the value is non-null, so a null value reports "not set" and an empty one
      // reports "not set correctly".
      if (value.Length <= 0)
      {
        throw new InvalidOperationException(string.Format("Die {0}-Eigenschaft wurde nicht korrekt gesetzt!", propertyName));
      }
    }

    #endregion
    #region File / Directory

    public static void FileExists(string file)
    {
      ArgumentNotNull(file, "file");
      if (!FileEx.Exists(file))
      {
        throw new System.IO.FileNotFoundException(string.Format("Die Datei {0} wurde nicht gefunden.", file));
      }
    }

    public static void DirectoryExists(string path)
    {
      ArgumentNotNull(path, "path");
      if (!DirectoryEx.Exists(path))
      {
        throw new System.IO.DirectoryNotFoundException(string.Format("Das Verzeichnis {0} wurde nicht gefunden.", path));
      }
    }

    #endregion
  }
}
