/*
 * Looks up localized strings in the Ralranor.Language resources of a given assembly. A
 * ResourceManager is created for each assembly on first use and cached for later calls.
 */
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;

using Ralranor.Infrastructure;


namespace Ralranor.Localization
{
    /// <summary>
    /// Search in different Embedded ResourcesFile
    /// </summary>
    public class AssemblyResourceProvider : IResourceProvider
	{

        private const string LanguageResourceNamespace = "Ralranor.Language";

        /// <summary>
        /// Keyed by Assembly, with ResourceManager instances as values.
        /// </summary>
        private readonly Hashtable m_ResourceManagerList;

		public AssemblyResourceProvider()
		{
			// Initialize the Resourcemanager List
			this.m_ResourceManagerList = new Hashtable();
		}

		public string GetString(string text, CultureInfo culture, Assembly assembly)
		{
			var resourceManager = this.m_ResourceManagerList[assembly] as ResourceManager;
			if (resourceManager == null)
			{
				resourceManager = new ResourceManager(LanguageResourceNamespace, assembly);
				this.m_ResourceManagerList.Add(assembly, resourceManager);
			}
			// Returns null when the key is found neither for the culture nor for its fallbacks.
			var resource = resourceManager.GetString(text, culture);
			return resource;
		}

	}
}
