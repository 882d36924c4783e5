/*
 * Reports no supported cultures for any assembly by returning an empty set.
 */
using System.Reflection;


namespace Ralranor.Localization
{
	public class NoCultureSupportedProvider : ISupportedCulturesProvider
	{

		public CultureInfoSet GetSupportedCultures(Assembly assembly)
		{
			return new CultureInfoSet();
		}

	}
}
