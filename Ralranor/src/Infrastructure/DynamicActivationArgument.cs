/*
 * Describes one value for DynamicActivator: a fixed string converted to the target type, a key
 * looked up in the object factory, or a list of nested arguments that becomes an array. Each
 * factory method sets only the fields its kind uses.
 */
using System.Collections.Generic;

namespace Ralranor.Infrastructure
{
	/// <summary>Variables Argument im Aktivierungs-Process.</summary>
	public class DynamicActivationArgument
	{
		/// <summary>Typ des Arguments.</summary>
		public DynamicActivationArgumentType Type { get; set; }

		/// <summary>Wert der Eigenschaft.</summary>
		public string Value { get; set; }

		/// <summary>Refernenziert ein zugeordnetes Objekt.</summary>
		public string Key { get; set; }

		/// <summary>Rekursiv untergeordnete Elemente.</summary>
		public List<DynamicActivationArgument> Member { get; set; }

		/// <summary>
		/// Value stays a string; DynamicActivator converts it to the parameter or property type
		/// only when it resolves the argument.
		/// </summary>
		public static DynamicActivationArgument CreateFixedValue(string value)
		{
			Ensure.ArgumentNotNull(value, "value");

			return new DynamicActivationArgument
			{
				Type = DynamicActivationArgumentType.FixedValue,
				Value = value
			};
		}

		public static DynamicActivationArgument CreateReference(string key)
		{
			Ensure.ArgumentNotNull(key, "key");

			return new DynamicActivationArgument
			{
				Type = DynamicActivationArgumentType.Reference,
				Key = key
			};
		}

		/// <summary>
		/// Each member is resolved on its own against the array's element type, so members may
		/// again be references or arrays.
		/// </summary>
		public static DynamicActivationArgument CreateArray(List<DynamicActivationArgument> member)
		{
			Ensure.ArgumentNotNull(member, "member");

			return new DynamicActivationArgument
			{
				Type = DynamicActivationArgumentType.Array,
				Member = member
			};
		}
	}
}
