/*
 * Resource provider that ignores culture and assembly and returns the lookup text unchanged, so
 * the key itself is shown.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using Ralranor.Io;
using Ralranor.Xml;
using Ralranor.Infrastructure;

namespace Ralranor.Localization
{
	/// <summary>
	/// Returns the given text unchanged
	/// </summary>
	public class PassthroughResourceProvider : IResourceProvider
	{
		public string GetString(string text, CultureInfo culture, Assembly assembly)
		{
			return text;
		}
	}
}
