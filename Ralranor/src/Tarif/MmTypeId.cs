/*
 * Type ids for screen-text fields and tariff data, mostly MmTypes.ScreenText (100) times 10000
 * plus an offset.
 */
namespace Ralranor.Tarif {
	public enum MmTypeId
	{
		/// <summary>
		/// 100 * 10000 + 100 gives 1000100, and the three ticket info entries follow at 1000101 to
		/// 1000103.
		/// </summary>
		DisplaynameButton = ((int)MmTypes.ScreenText * 10000) + 100,
		TicketTarifinfo1 = ((int)MmTypes.ScreenText * 10000) + 101,
		TicketTarifinfo2 = ((int)MmTypes.ScreenText * 10000) + 102,
		TicketTarifinfo3 = ((int)MmTypes.ScreenText * 10000) + 103,

		/// <summary>
		/// Display fields start at offset 600, so TicketName is 1000600 and DruckPreisstufe is
		/// 1000616. Members of the same name in MmElementId hold other numbers, so a cast between
		/// the two enums does not keep the name.
		/// </summary>
		TicketName = ((int)MmTypes.ScreenText * 10000) + 600, // Anzeige 
		Tickettyp = ((int)MmTypes.ScreenText * 10000) + 601, // Anzeige 
		Gattung = ((int)MmTypes.ScreenText * 10000) + 602, // Anzeige 
		Ermaessigungsgruppe = ((int)MmTypes.ScreenText * 10000) + 603, // Anzeige 
		Befoerderungsklasse = ((int)MmTypes.ScreenText * 10000) + 604, // Anzeige 
		Ortsgueltig = ((int)MmTypes.ScreenText * 10000) + 605, // Anzeige 
		Infoadresse = ((int)MmTypes.ScreenText * 10000) + 606, // Anzeige 
		Zusatztext11 = ((int)MmTypes.ScreenText * 10000) + 607, // Anzeige 
		Zusatztext12 = ((int)MmTypes.ScreenText * 10000) + 608, // Anzeige 
		Zusatztext21 = ((int)MmTypes.ScreenText * 10000) + 609, // Anzeige
		Zusatztext22 = ((int)MmTypes.ScreenText * 10000) + 610, // Anzeige
		Titel = ((int)MmTypes.ScreenText * 10000) + 611, // Anzeige
		Tickettyp2 = ((int)MmTypes.ScreenText * 10000) + 612, // Anzeige
		TickettypNach = ((int)MmTypes.ScreenText * 10000) + 613, // Anzeige
		TickettypTarif = ((int)MmTypes.ScreenText * 10000) + 614, // Anzeige
		TickettypVon = ((int)MmTypes.ScreenText * 10000) + 615, // Anzeige
		DruckPreisstufe = ((int)MmTypes.ScreenText * 10000) + 616, // Anzeige  

		/// <summary>
		/// These literals lie outside the ScreenText block and reuse the offsets 100 and 600 on a
		/// base of 1500000.
		/// </summary>
		ZonestationName = 1500100,
		ZonestationText = 1500600,

		TarifzoneGleichstellung = 2000101, // Gleichstellung über definierten Grenzen 
		ViaIbnr = 2000102, // Via - Bahnhof
	}
}
