using System.Collections.Generic;
using System.Globalization;


namespace Ralranor.Localization
{
	/// <summary>
	/// Menge von Kulturen, jede höchstens einmal.
	/// </summary>
	public class CultureInfoSet : HashSet<CultureInfo>
	{
	}
}
