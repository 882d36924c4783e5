using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Ralranor.Xml.Schema {
	/// <summary>
	/// Prüft XML-Datensätze gegen die übergebenen Schemata und meldet jeden Fehler einzeln über
	/// ValidationError.
	/// </summary>
	public class SchemaValidator {
		private readonly XmlSchemaSet m_Schemas;

		public SchemaValidator(XmlSchemaSet schemas) {
			m_Schemas = schemas;
		}

		public event ValidationErrorEventHandler ValidationError;

		/// <returns>true, wenn der Datensatz ohne Fehler und Warnungen gültig ist.</returns>
		public bool Validate(Stream input) {
			bool valid = true;
			var settings = new XmlReaderSettings();
			settings.ValidationType = ValidationType.Schema;
			settings.Schemas = m_Schemas;
			settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
			settings.ValidationEventHandler += (sender, e) => {
				valid = false;
				ValidationErrorEventHandler handler = ValidationError;
				if (handler != null)
					handler(this, new ValidationErrorEventArgs(e.Severity, e.Message));
			};
			using (XmlReader reader = XmlReader.Create(input, settings)) {
				while (reader.Read()) { }
			}
			return valid;
		}
	}
}
