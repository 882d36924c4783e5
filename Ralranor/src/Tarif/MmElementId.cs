/*
 * Numeric ids for ticket display elements, built by scaling MmTypes.ScreenText (100) and adding an
 * index.
 */
namespace Ralranor.Tarif {
	public enum MmElementId {
		/// <summary>
		/// 100 * 1000 + 0 gives 100000, a smaller scale than the ticket members below.
		/// </summary>
		ZonestationName = ((int)MmTypes.ScreenText * 1000) + 0,
		Stationen = 80000000,
		/// <summary>
		/// Ticket members use the factor 1000000, so TicketName is 100000000 and each next member
		/// adds one, up to TicketTarifinfo3 at 100000011.
		/// </summary>
		TicketName = ((int)MmTypes.ScreenText * 1000000) + 0, // Anzeige 
		Tickettyp = ((int)MmTypes.ScreenText * 1000000) + 1, // Anzeige 
		Gattung = ((int)MmTypes.ScreenText * 1000000) + 2, // Anzeige 
		Ermaessigungsgruppe = ((int)MmTypes.ScreenText * 1000000) + 3, // Anzeige 
		Befoerderungsklasse = ((int)MmTypes.ScreenText * 1000000) + 4, // Anzeige 
		Ortsgueltig = ((int)MmTypes.ScreenText * 1000000) + 5, // Anzeige 
		Infoadresse = ((int)MmTypes.ScreenText * 1000000) + 6, // Anzeige 
		Zusatztext11 = ((int)MmTypes.ScreenText * 1000000) + 7, // Anzeige 
		Zusatztext12 = ((int)MmTypes.ScreenText * 1000000) + 8, // Anzeige 
		TicketTarifinfo1 = ((int)MmTypes.ScreenText * 1000000) + 9, // Anzeige 
		TicketTarifinfo2 = ((int)MmTypes.ScreenText * 1000000) + 10, // Anzeige 
		TicketTarifinfo3 = ((int)MmTypes.ScreenText * 1000000) + 11, // Anzeige 
	}
}
