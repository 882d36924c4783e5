/*
 * Builds an object from configuration by reflection. It loads the type named by TypeName, picks a
 * public constructor that fits ConstructorArguments, converts each argument to its parameter type,
 * invokes the constructor and then sets the listed Properties. Fixed values are parsed from
 * strings, references are fetched from ObjectFactory by key, and arrays are built element by
 * element through the same ResolveArgument. The resolved type and constructor are cached on first
 * use, so later GetInstance calls reuse them even if TypeName or ConstructorArguments change.
 * Failures in these steps are reported as ActivationException with the type's name in the message.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ralranor.Infrastructure
{
	/// <summary>Erzeugt Objekte mittels Reflektion.</summary>
	public class DynamicActivator : IActivator
	{
		#region MemberVariables
		/// <summary>
		/// Set once by ResolveType and never cleared.
		/// </summary>
		private Type m_CachedType;	// Cache für geladnen Typ
		/// <summary>
		/// Set once by ResolveConstructor, tied to the type and argument list of the first call.
		/// </summary>
		private ConstructorInfo m_CachedConstructorInfo;	// Cache für passenden Konstruktor
		#endregion

		#region Properties

		/// <summary>
		/// Source of instances for Reference arguments. It is consulted both while constructors are
		/// probed and again when the real arguments are built.
		/// </summary>
		public IObjectFactory ObjectFactory { get; set; }

		/// <summary>Name des Activators.</summary>
		public string Key { get; set; }

		/// <summary>Volständiger Typname inkl. Namespace.</summary>
		public string TypeName { get; set; }

		/// <summary>Konstruktorparameter.</summary>
		public List<DynamicActivationArgument> ConstructorArguments { get; set; }

		/// <summary>Eigenschaften.</summary>
		public List<DynamicActivationProperty> Properties { get; set; }

		#endregion

		#region Private Methods

		/// <summary>Erstellt eine Excpetion-Message für das Laden.</summary>
		private static string CreateActivationExceptionMessage(Type type, string details, params object[] detailParameters)
		{
			// Uses the type's short Name, not its full name.
			return CreateActivationExceptionMessage(type.Name, details, detailParameters);
		}

		/// <summary>Erstellt eine Excpetion-Message für das Laden.</summary>
		private static string CreateActivationExceptionMessage(string typeName, string details, params object[] detailParameters)
		{
			// A null name gives an empty placeholder, i.e. "<>".
			string errorMessage = string.Format("Erstellung der <{0}>-Instanz nicht möglich", typeName ?? "");

			if (!string.IsNullOrEmpty(details))
			{
				// details is itself a format string. For example, "Aktivierung des {0}.
				// Parameters" with 2 appends " (Aktivierung des 2. Parameters)".
				errorMessage += string.Format(" (" + details + ")", detailParameters);
			}

			return errorMessage;
		}

		/// <summary>Ermittelt den Type von einem String.</summary>
		private Type ResolveType(string typeName)
		{
			if (m_CachedType == null)
			{
				// falls es keinen Typen im Cache gibt (in Referenz)
				Type type;

				try
				{
					// Type.GetType throws on a null or malformed name but returns null for a name
					// it can't find, so both this catch and the null check below report an unknown
					// type.
					type = Type.GetType(typeName);

				}
				catch (Exception ex)
				{
					throw new ActivationException(CreateActivationExceptionMessage(typeName, "Unbekannter Typ"), ex);
				}

				if (type == null)
				{
					throw new ActivationException(CreateActivationExceptionMessage(typeName, "Unbekannter Typ"));
				}

				m_CachedType = type;
			}

			// Typ liefern
			return m_CachedType;
		}

		/// <summary>Ermittelt einen passenden Konstruktor.</summary>
		private ConstructorInfo ResolveConstructor(Type type, ICollection<DynamicActivationArgument> arguments)
		{
			// The search runs once; the arguments passed to later calls are not compared with the
			// cached choice.
			if (m_CachedConstructorInfo == null)
			{
				// passenden Konstruktor suchen

				ConstructorInfo[] constructors;

				// Only public instance constructors are considered; static and non-public ones are
				// never chosen.
				constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance);

				if (constructors.Length == 0)
				{
					throw new ActivationException(CreateActivationExceptionMessage(type, "kein öffentlicher Konstruktor vorhanden"));
				}

				// einen passenden Konstruktor mit den gleichen Parametern finden

				int candidateCount = Array.FindAll(constructors, c => c.GetParameters().Length == arguments.Count).Length;

				// Example with one argument: constructors (string) and (int) give candidateCount
				// 2, so each is tried with ArgumentsFit in the order GetConstructors returns them.
				// With only (string) present, it is taken without trying the conversion.
				foreach (ConstructorInfo constructorInfo in constructors)
				{
					ParameterInfo[] pInfos = constructorInfo.GetParameters();

					// The parameter count is compared; if several public constructors share that
					// count, the first one whose parameter types accept the arguments is chosen.
					if (pInfos.Length == arguments.Count && (candidateCount == 1 || ArgumentsFit(constructorInfo, arguments)))
					{
						m_CachedConstructorInfo = constructorInfo;
						break;
					}
				}

				// Reached when no constructor has the argument count, or when every candidate with
				// that count failed ArgumentsFit.
				if (m_CachedConstructorInfo == null)
				{
					// kein passenden Konstruktor gefunden
					throw new ActivationException(CreateActivationExceptionMessage(type, "kein kompatibler Konstruktor vorhanden"));
				}
			}

			return m_CachedConstructorInfo;
		}

		/// <summary>Prüft, ob die Argumente zu den Parametern des Konstruktors passen.</summary>
		private bool ArgumentsFit(ConstructorInfo constructorInfo, ICollection<DynamicActivationArgument> arguments)
		{
			try
			{
				// Resolves the arguments against this constructor's parameter types, so a failed
				// conversion, e.g. "abc" for an int, throws and yields false. Reference arguments
				// are fetched from ObjectFactory here and fetched again later for the real call.
				List<object> values = ResolveArguments(ObjectFactory, constructorInfo, new List<DynamicActivationArgument>(arguments));
				ParameterInfo[] pInfos = constructorInfo.GetParameters();

				for (int i = 0; i < values.Count; ++i)
				{
					// Null passes for any parameter. Converted fixed values and arrays already
					// have the parameter type, so this mainly rejects references of the wrong
					// type.
					if (values[i] != null && !pInfos[i].ParameterType.IsInstanceOfType(values[i]))
					{
						return false;
					}
				}

				return true;
			}
			catch (ActivationException)
			{
				// ResolveArguments wraps each per-argument failure in ActivationException, so a
				// conversion failure ends here as a plain false.
				return false;
			}
		}

		/// <summary>Löst die Argumente auf.</summary>
		private static List<object> ResolveArguments(IObjectFactory objectFactory, ConstructorInfo constructorInfo, IList<DynamicActivationArgument> arguments)
		{
			var resolvedArguments = new List<object>();

			ParameterInfo[] pInfos = constructorInfo.GetParameters();

			// Indexes pInfos by argument position; ResolveConstructor only returns constructors
			// with exactly arguments.Count parameters.
			for (int i = 0; i < arguments.Count; ++i)
			{
				try
				{
					resolvedArguments.Add(ResolveArgument(objectFactory, pInfos[i].ParameterType, arguments[i]));
				}
				catch (Exception ex)
				{
					// The position is reported 1-based, so the first argument reads "Aktivierung
					// des 1. Parameters". The caught exception is kept as the inner exception.
					throw new ActivationException(
						CreateActivationExceptionMessage(constructorInfo.DeclaringType, "Aktivierung des {0}. Parameters", i + 1),
						ex);
				}
			}

			return resolvedArguments;
		}

		/// <summary>Löst das Argument auf.</summary>
		private static object ResolveArgument(IObjectFactory objectFactory, Type argumentType, DynamicActivationArgument argument)
		{
			// Stays null for any Type value outside the three branches below.
			object resolvedArgument = null;

			// Fetched as object. The type check is left to ArgumentsFit, or to Invoke and
			// SetValue, which throw on a mismatch.
			if (argument.Type == DynamicActivationArgumentType.Reference)
			{
				// holt die Referenzierte Instanz vom ObjectFactory
				resolvedArgument = objectFactory.Get<object>(argument.Key);
			}
			else if (argument.Type == DynamicActivationArgumentType.FixedValue)
			{
				if (argumentType.IsEnum)
				{
					// Matching is case-sensitive because ignoreCase is false; Enum.Parse also
					// accepts numeric strings and comma-separated names.
					resolvedArgument = Enum.Parse(argumentType, argument.Value, false);
				}
				else if (argumentType == typeof(TimeSpan))
				{
					// TimeSpans benötigen spezielle Behandlung
					resolvedArgument = TimeSpan.Parse(argument.Value);
				}
				else
				{
					// A null format provider means the current culture is used, so "1.5" for a
					// double depends on the decimal separator. Target types that string can't be
					// converted to throw InvalidCastException.
					resolvedArgument = Convert.ChangeType(argument.Value, argumentType, null);
				}
			}
			else if (argument.Type == DynamicActivationArgumentType.Array)
			{
				// argumentType must be an array type. GetElementType gives null otherwise, and
				// Array.CreateInstance then throws. Example: members "1", "2", "3" for an int[]
				// give {1, 2, 3}.
				Array array;

				// Array rekursiv ermitteln
				array = Array.CreateInstance(argumentType.GetElementType(), argument.Member.Count);

				for (int i = 0; i < argument.Member.Count; ++i)
				{
					array.SetValue(ResolveArgument(objectFactory, argumentType.GetElementType(), argument.Member[i]), i);
				}

				resolvedArgument = array;
			}

			return resolvedArgument;
		}

		/// <summary>Erstellt die Instanz.</summary>
		private static object CreateInstance(IObjectFactory objectFactory, ConstructorInfo constructorInfo, List<object> arguments, List<DynamicActivationProperty> properties)
		{
			try
			{
				// When the constructor itself throws, Invoke wraps that in
				// TargetInvocationException, and the catch below puts that wrapper's type name
				// into the message.
				object instance = constructorInfo.Invoke(arguments.ToArray());

				// Properties are set after construction but inside the same try, so property
				// failures are wrapped too.
				SetProperties(objectFactory, instance, properties);

				return instance;
			}
			catch (Exception ex)
			{
				throw new ActivationException(
					CreateActivationExceptionMessage(constructorInfo.DeclaringType, "{0}", ex.GetType().Name), ex);
			}
		}

		private static void SetProperties(IObjectFactory objectFactory, object instance, List<DynamicActivationProperty> properties)
		{
			// GetProperties lists public properties only; SetValue on one without a public setter
			// throws.
			PropertyInfo[] propertyInfos = instance.GetType().GetProperties();

			// setze alle Eigenschaften
			foreach (DynamicActivationProperty property in properties)
			{
				PropertyInfo propertyInfo;
				object value;

				// The name match is exact and case-sensitive; the first match in GetProperties
				// order is used.
				propertyInfo = ArrayEx.Find(propertyInfos, p => p.Name.Equals(property.Name));

				if (propertyInfo == null)
				{
					throw new ActivationException(string.Format("Die Eigenschaft <{0}> konnte nicht aufgelöst werden.", property.Name));
				}

				value = ResolveArgument(objectFactory, propertyInfo.PropertyType, property.Argument);

				// The null index means a non-indexed property.
				propertyInfo.SetValue(instance, value, null);
			}
		}
		#endregion

		#region PublicMethods

		/// <summary>Erstellt eine neue Instanz.</summary>
		public T GetInstance<T>()
		{
			Type type;

			// Type erstellen/Laden
			type = ResolveType(TypeName);

			// Interfaces also report IsAbstract, so this check has to come first to produce the
			// interface-specific message.
			if (type.IsInterface)
			{
				// Falscher Klassentyp
				throw new ActivationException(CreateActivationExceptionMessage(type, "Schnittstellentyp"));
			}

			if (type.IsAbstract)
			{
				// Falscher Klassentyp
				throw new ActivationException(CreateActivationExceptionMessage(type, "abstrakter Typ"));
			}

			ConstructorInfo constructor;
			List<object> resolvedArguments;
			object instance;

			// Konstruktor holen/suchen
			constructor = ResolveConstructor(type, ConstructorArguments);

			// Konstruktorparameter erstellen
			resolvedArguments = ResolveArguments(ObjectFactory, constructor, ConstructorArguments);

			// Instanz mit Konstruktorparametern für Konstruktor erstellen
			instance = CreateInstance(ObjectFactory, constructor, resolvedArguments, Properties);

			// Compares against the built object's runtime type, so T may be any base type or
			// interface of it. On a mismatch, the object has already been constructed when this
			// throws.
			if (!typeof(T).IsAssignableFrom(instance.GetType()))
			{
				// Zieltyp inkompatibel
				throw new ActivationException(CreateActivationExceptionMessage(
					type, "Zieltyp <{0}> inkompatibel mit <{1}>", typeof(T).Name, instance.GetType().Name));
			}

			// Activierte Instanz liefern
			return (T)instance;
		}
		#endregion
	}
}
