namespace Ralranor.Xml.Schema {
	/// <summary>
	/// Stellt eine Testumgebung für Tarifdatensätze bereit.
	/// Aufgrund übermäßigem Datenvolumen und fehlenden Validierungsdienst unter .NET-CF ist ein Upgrade auf .NET-Vollversion notwendig.
	/// Um keine Refrenzierung auf .NET-CF Assemblies zu benötigen, erfolgt die Datensatzvalidierung über das aufrufende Assembly.
	/// </summary>
	public interface ISchemaProvider<TVersion> {
		/// <summary>
		/// Die in die Validierung eingebundenen XML-Schema Dateinen stammen immer aus einem begrenzten Sammelverzeichnis.
		/// Externe Referenzen, die auf XML Schemadateien außerhalb eines vorher definierten Dateipfades zeigen, sind somit nicht möglich.
		/// </summary>
		/// <returns>Liefert eine konfigurierten SchemaValidator an.</returns>
		SchemaValidator CreateForVersion(TVersion version);
	}
}
