/*
 * Pairs a property name with the argument that supplies its value. DynamicActivator finds the
 * public property by exact, case-sensitive name and resolves the argument to that property's type.
 */
namespace Ralranor.Infrastructure
{
	/// <summary>Abbildung von Objekteigenschaften.</summary>
	public class DynamicActivationProperty
	{
		#region Properties
		/// <summary>Name der Kofigurationseigenschaft.</summary>
		public string Name { get; private set; }

		/// <summary>Referenz auf eine zugeordnete Argument.</summary>
		public DynamicActivationArgument Argument { get; private set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// The setters are private, so values are filled in only through Create.
		/// </summary>
		public static DynamicActivationProperty Create(string name, DynamicActivationArgument argument)
		{
			Ensure.ArgumentNotNull(name, "name");
			Ensure.ArgumentNotNull(argument, "argument");

			return new DynamicActivationProperty
			{
				Name = name,
				Argument = argument
			};
		}
		#endregion
	}
}
