using System;
using System.Xml.Schema;

namespace Ralranor.Xml.Schema {
	/// <summary>
	/// Ein Fehler, den der SchemaValidator bei der Prüfung gefunden hat.
	/// </summary>
	public class ValidationErrorEventArgs : EventArgs {
		public ValidationErrorEventArgs(XmlSeverityType severity, string message) {
			Severity = severity;
			Message = message;
		}

		public XmlSeverityType Severity { get; private set; }

		public string Message { get; private set; }
	}
}
