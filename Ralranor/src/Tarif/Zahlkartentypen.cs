namespace Ralranor.Tarif {
	/// <summary>
	/// Diese Klasse enthält die verschiedenen Zahlkartentypen.
	/// <para>GiroCard entspricht EC-Karte mit Magnetspur 1 und Chip.</para>
	/// <para>ECOnline entspricht EC-Karte mit Magnetspur 2.</para>
	/// </summary>
	public enum Zahlkartentypen {
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per Mastercard.
		/// </summary>
		Mastercard = 1,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per Visacard.
		/// </summary>
		Visacard = 2,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per American Express.
		/// </summary>
		AmericanExpress = 3,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per Diners Club.
		/// </summary>
		Diners = 4,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per JCB Karte.
		/// </summary>
		JCB = 5,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per EC-Karte.
		/// </summary>
		EC = 6,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per Bahncard.
		/// </summary>
		Bahncard = 7,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per EC-Karte mit Offlineverfahren.
		/// </summary>
		ECOnline = 8,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung per EC-Karte mit Onlineverfahren.
		/// </summary>
		GiroCard = 9,
		/// <summary>
		/// Platzhalter für bargeldlose Zahlung mit unbekanntem Zahlkartentyp.
		/// </summary>
		Unbekannt = 99,
	}
}
