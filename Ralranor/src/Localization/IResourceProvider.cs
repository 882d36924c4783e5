using System.Globalization;
using System.Reflection;


namespace Ralranor.Localization
{
	/// <summary>
	/// Liefert den übersetzten Text zu einem Text für eine Kultur aus einer Assembly.
	/// </summary>
	public interface IResourceProvider
	{
		string GetString(string text, CultureInfo culture, Assembly assembly);
	}
}
