using System.Globalization;


namespace Ralranor.Localization
{
	/// <summary>
	/// Liest und speichert die eingestellte Kultur.
	/// </summary>
	public interface ICultureInfoProvider
	{
		CultureInfo Get();

		void Set(CultureInfo cultureInfo);
	}
}
