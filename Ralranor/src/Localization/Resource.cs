using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;


namespace Ralranor.Localization
{
	/// <summary>
	/// Übersetzt Texte der aufrufenden Assembly in die aktuelle UI-Kultur. Ohne Übersetzung wird
	/// der Text unverändert geliefert.
	/// </summary>
	public static class Resource
	{
		private static readonly IResourceProvider m_Provider = new AssemblyResourceProvider();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetString(string text)
		{
			Assembly assembly = Assembly.GetCallingAssembly();
			string resource = null;
			try
			{
				resource = m_Provider.GetString(text, CultureInfo.CurrentUICulture, assembly);
			}
			catch (MissingManifestResourceException)
			{
				// Die Assembly hat keine Sprachressourcen.
			}
			return resource ?? text;
		}
	}
}
