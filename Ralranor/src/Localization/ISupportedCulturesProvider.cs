using System.Reflection;


namespace Ralranor.Localization
{
	/// <summary>
	/// Liefert die Kulturen, die eine Assembly unterstützt.
	/// </summary>
	public interface ISupportedCulturesProvider
	{
		CultureInfoSet GetSupportedCultures(Assembly assembly);
	}
}
