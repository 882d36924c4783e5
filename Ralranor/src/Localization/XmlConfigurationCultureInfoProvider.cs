/*
 * Reads and writes the current culture in config.lang.xml inside a directory that must exist at
 * construction. Get loads the file and turns the lang attribute of config/culture into a
 * CultureInfo. Set overwrites the file with a fresh document holding that attribute. A missing or
 * blank attribute maps to the empty name, which CultureInfo treats as the invariant culture. Set
 * writes no attribute for that name, so the invariant culture round-trips.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using Ralranor.Infrastructure;
using Ralranor.Io;
using Ralranor.Xml;

namespace Ralranor.Localization
{
	public class XmlConfigurationCultureInfoProvider : ICultureInfoProvider
	{
		public const string Filename = "config.lang.xml";
		private const string DocumentTag = "#document";
		private const string ConfigTag = "config";
		private const string CultureTag = "culture";
		private const string LanguageTag = "lang";

		private readonly string m_Directory;

		public XmlConfigurationCultureInfoProvider(string directory)
		{
			Ensure.ArgumentNotNull(directory, "directory");
			Ensure.DirectoryExists(directory);
			this.m_Directory = directory;
		}

		public CultureInfo Get()
		{
			var document = new XmlDocument();
			// A null resolver keeps external resources such as DTDs from being fetched while
			// loading.
			document.XmlResolver = null;
			using (var fs = FileEx.Open(Path.Combine(this.m_Directory, Filename), FileMode.Open))
				document.Load(fs);
			return new CultureInfo(GetCultureIndent(document));
		}

		public void Set(CultureInfo cultureInfo)
		{
			Ensure.ArgumentNotNull(cultureInfo, "cultureInfo");
			var document = new XmlDocument();
			SetCultureIdent(document, cultureInfo.Name);
			using (var fs = FileEx.Create(Path.Combine(this.m_Directory, Filename)))
				document.Save(fs);
		}

		private static string GetCultureIndent(XmlDocument document)
		{
			// Walks from the document node to config and then to culture.
			var xmlNode = XmlHelper.SelectSingleNode(document, DocumentTag, ConfigTag, CultureTag);
			if (!(xmlNode is XmlElement))
				throw new DataException(string.Format("Das Element <{0}> im Element <{1}> wurde nicht gefunden", CultureTag, ConfigTag));
			var xmlElement = (XmlElement) xmlNode;
			var cultureAttribute = xmlElement.GetAttributeNode(LanguageTag);
			// Blank values count as missing; other values are trimmed, so " en-US " is returned as
			// "en-US".
			if (cultureAttribute == null || cultureAttribute.Value == null || cultureAttribute.Value.Trim() == string.Empty)
				return string.Empty;
			return cultureAttribute.Value.Trim();
		}

		private static void SetCultureIdent(XmlDocument document, string cultureIdent)
		{
			Ensure.ArgumentNotNull(cultureIdent, "cultureIdent");
			document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
			var configNode = document.CreateElement(ConfigTag);
			document.AppendChild(configNode);
			var cultureNode = document.CreateElement(CultureTag);
			configNode.AppendChild(cultureNode);
			// An empty name, as from the invariant culture, leaves out lang; de-DE is written as
			// lang="de-DE".
			if (cultureIdent != string.Empty) cultureNode.SetAttribute(LanguageTag, cultureIdent);
		}
	}
}
