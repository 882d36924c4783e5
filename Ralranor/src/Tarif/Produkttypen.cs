namespace Ralranor.Tarif {
	/// <summary>
	/// Diese Klasse enthält eine Liste der gültigen Produkttypen.
	/// </summary>
	public enum Produkttypen {
		/// <summary>
		/// Platzhalter für Standardprodukte.
		/// </summary>
		Standard = 0,
		/// <summary>
		/// Platzhalter für Blankoprodukte.
		/// </summary>
		Blanko = 1,
		/// <summary>
		/// Platzhalter für Sonderprodukte.
		/// </summary>
		Sonder = 2,
		/// <summary>
		/// Platzhalter für ET Karten.
		/// </summary>
		ET = 3,
		/// <summary>
		/// Platzhalter für Abstimmwerte.
		/// </summary>
		Produkt = 4,
		/// <summary>
		/// Platzhalter für Bonuscards.
		/// </summary>
		Bonuscard = 5,
		/// <summary>
		/// Platzhalter für Reservierungsprodukte
		/// </summary>
		Reservierung = 6,
		/// <summary>
		/// Platzhalter für Kassenprodukte.
		/// </summary>
		Kasse = 7,
		/// <summary>
		/// Platzhalter für unbekannte Produkttypen.
		/// </summary>
		Unbekannt = 99,
	}
}
