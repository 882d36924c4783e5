/*
 * Translates German user-interface text into English, using the German text itself as the lookup
 * key. A static table is filled lazily on the first call to GetString, and each lookup picks a
 * table from the current thread's UI culture. German cultures get the key back unchanged, every
 * other language gets the English entry, and text with no entry falls back to the key. Callers
 * must pass the exact German string, including placeholders and line breaks, for a translation to
 * be found.
 */
using System;

using System.Collections.Specialized;
using System.Resources;
using System.Threading;

namespace ECosMisc
{
    /// <summary>
    /// Static-only class with no instance state; GetString is its one public entry point and
    /// triggers the table build itself.
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// Guards the one-time build of the table. It becomes true only after every entry has been
        /// added, so GetString keeps calling Init until Init has run to its end.
        /// </summary>
        private static bool m_Initialized = false;
        /// <summary>
        /// English table keyed by the German source text. The default NameValueCollection compares
        /// keys ignoring case, so "fehler" would also match the "Fehler" entry.
        /// </summary>
        private static NameValueCollection m_Localization_EN;

        /// <summary>
        /// Builds a new English table each time it runs, replacing any earlier instance, and sets
        /// the flag only once all entries are in.
        /// </summary>
        private static void Init()
        {
            //score keys for localization

            //English
            m_Localization_EN = new NameValueCollection();
            // Each key must match the German text callers pass in character for character, apart
            // from letter case. Adding the same key twice does not throw; the indexer in GetString
            // would then return both values joined by a comma, so every key here has to stay
            // unique.
            m_Localization_EN.Add("Frage", "Question");
            m_Localization_EN.Add("Fehler", "Error");
            m_Localization_EN.Add("Zentrale", "Control Unit");
            m_Localization_EN.Add("Es ist ein Fehler aufgetreten!", "An Error has occured");
            // The {0} placeholder is kept in the English value, so the same argument list fits
            // both the German and the English text.
            m_Localization_EN.Add("Bitte beenden Sie die Verbindung zur {0}.", "Please close the connection to your {0}.");
            m_Localization_EN.Add("Bitte starten Sie die Verbindung zur {0}.", "Please open the connection to your {0}.");
            m_Localization_EN.Add("Das Fenster konnte nicht erstellt werden. {0}", "The window could not be created. {0}");
            m_Localization_EN.Add("Soll die Anwendung beendet werden?", "Close the application?");
            m_Localization_EN.Add("Reset wurde erfolgreich an die {0} gesendet.", "Reset was successfully sent to {0}.");
            m_Localization_EN.Add("Kommunikationsfehler {0}", "Error in communication {0}");
            // The English value puts {2} before {1}. Placeholder indices, not their order, tie
            // each slot to an argument, so a translation may reorder them: with arguments "A",
            // "f.bin", 512 the English result reads "The Configuration from A was saved with 512
            // bytes in f.bin.".
            m_Localization_EN.Add("Die Konfiguration der {0} wurde in Datei {1} mit {2} Bytes gespeichert.", "The Configuration from {0} was saved with {2} bytes in {1}.");
            // The English value has no {0}. String.Format ignores arguments that no placeholder
            // uses, so formatting this result with the caller's arguments still succeeds and
            // simply leaves the argument out.
            m_Localization_EN.Add("Es wurden keine Daten von der {0} empfangen.", "No data could by received.");
            m_Localization_EN.Add("Die Konfiguration aus {0} wurde an die {1} übertragen.", "The Configuration from {0} was transfered to {1}.");
            // Line breaks are stored as \r\n inside the key, so the caller's string must contain
            // the same sequence for this entry to match; a bare \n would miss it.
            m_Localization_EN.Add("Die Firmware aus {0} wurde an die {1} übertragen.\r\nBitte warten Sie einen Momont ab, bis das Update startet.\r\nBitte folgen Sie den Anweisungen auf dem Bildschirm.", "The Firmware from {0} was transfered to {1}.\r\nPlease wait a Moment until the update-process startes.\r\nPlease follow the instructions on the screen.");
            m_Localization_EN.Add("Gleisplan {0}", "Track {0}");
            m_Localization_EN.Add("Bitte wählen Sie das Objekt für die erste Bedingung!", "Please choose the object for your Condition!");
            m_Localization_EN.Add("Bitte wählen Sie das zu schaltende Objekt für diese Bedingung!", "Please choose the Result-Object for your condition!");
            m_Localization_EN.Add("Bitte geben Sie einen Namen für die neue Bedingung an, oder wählen Sie eine Bedingung aus, die Sie ändern möchten!", "Please set a name for the new contition or choose ohne from the list to change a condition.");
            m_Localization_EN.Add("Schaltbedingung wurde gespeichert!", "Condition was saved!");
            m_Localization_EN.Add("Fehler beim Übernehmen der Einstellungen. {0}", "Error while saving the condition. {0}");
            m_Localization_EN.Add("Schaltbedingung wurde gelöscht!", "Condition was deleted!");
            m_Localization_EN.Add("Bitte wählen Sie die zu löschende Bedingung.", "Please choose the condition to delete.");
            m_Localization_EN.Add("Backup-Datei", "Backup-File");
            m_Localization_EN.Add("Soll die {0} wirklich zurückgesetzt werden? Alle enthaltenen Einstellungen gehen dabei verloren!", "You will really reset the {0}? All data will be lost!");
            // The four placeholders map one to one, so arguments 1, 2, 3, 4 become "1 Days 2 Hours
            // 3 Minutes 4 Seconds".
            m_Localization_EN.Add("{0} Tage {1} Stunden {2} Minuten {3} Sekunden", "{0} Days {1} Hours {2} Minutes {3} Seconds");
            m_Localization_EN.Add("<keine Daten>", "<no data>");
            m_Localization_EN.Add("durchschn. {0} Steps", "average {0} Steps");
            m_Localization_EN.Add("{0} Bildschirm", "{0} Screen");
            m_Localization_EN.Add("{0} zurücksetzen", "Reset {0}");
            m_Localization_EN.Add("keine Verknüpfung", "no linked Objects");
            m_Localization_EN.Add("Schalter {0}", "Software Switch {0}");
            m_Localization_EN.Add("DirektAdresse {0}", "DirectAddress {0}");
            m_Localization_EN.Add("Schaltartikel {0} {1}", "Switch/Signal {0} {1}");
            m_Localization_EN.Add("Fahrstrasse", "Multi-Track");
            m_Localization_EN.Add("Schaltartikel", "Switch");
            m_Localization_EN.Add("Impulsartikel", "Pulse");
            m_Localization_EN.Add("X-Achse", "X-Axis");
            m_Localization_EN.Add("Y-Achse", "Y-Axis");
            m_Localization_EN.Add("Z-Achse", "Z-Axis");
            m_Localization_EN.Add("RX-Achse", "RX-Axis");
            m_Localization_EN.Add("RY-Achse", "RY-Axis");
            m_Localization_EN.Add("RZ-Achse", "RZ-Axis");
            m_Localization_EN.Add("Änderungen speichern?", "Save changes?");
            m_Localization_EN.Add("Kommunikationsfehler", "Error in Communication");
            m_Localization_EN.Add("<kein>", "<none>");
            m_Localization_EN.Add("Konfigurationsdaten", "Configurationdata");
            m_Localization_EN.Add("Lok: {0}", "Loco: {0}");
            m_Localization_EN.Add("Adresse: {0}", "Address: {0}");
            m_Localization_EN.Add("Protokoll: {0}", "Protocol: {0}");
            m_Localization_EN.Add("Multitraktion: {0}", "Multitraction: {0}");
            m_Localization_EN.Add("Schaltartikel: {0}", "Switch/Signal: {0}");
            m_Localization_EN.Add("Modus: {0}", "Mode: {0}");
            m_Localization_EN.Add("Dauer: {0}", "Duration: {0}");
            m_Localization_EN.Add("Fahrweg: {0}", "Multi-Track: {0}");
            m_Localization_EN.Add("Ja", "Yes");
            m_Localization_EN.Add("Nein", "No");
            m_Localization_EN.Add("und", "and");
            m_Localization_EN.Add("oder", "or");
            m_Localization_EN.Add("Sie benutzen eine Vorab-Version.", "You are using a preliminary version.");
            m_Localization_EN.Add("Jegliche Haftung für Fehlfunktionen wird hiermit ausgeschlossen.", "Any liability for malfunction is hereby excluded.");
            m_Localization_EN.Add("Falls Sie Spass und Freude an diesem Programm haben, können Sie sich mit einer kleinen Spende erkenntlich zeigen.", "If you have fun and enjoy this program, you can deal with a small donation recognized.");
            m_Localization_EN.Add("Dafür bereits ein großes \"Danke\" vorab!", "This is already a big \"Thank you\" in advance!");
            m_Localization_EN.Add("Spendenkonto bei der Sparkasse Mittelthüringen (D):", "Donations account at the Sparkasse Mittelthüringen (D):");
            m_Localization_EN.Add("Kontoinhaber: Max Beispiel", "Account holder: Max Beispiel");
            m_Localization_EN.Add("Deutschland:", "Germany:");
            m_Localization_EN.Add("BLZ: 00000000 KtoNr.: 0000000000", "Sort code: 00000000 Account number: 0000000000");
            m_Localization_EN.Add("Fehler beim Speichern der Daten.", "Error while saving data.");
            m_Localization_EN.Add("Die Daten wurden erfolgreich gespeichert.", "Data was saved successfully.");
            m_Localization_EN.Add("Fehler: {0}", "Error: {0}");
            m_Localization_EN.Add("eingehende Verbindungsanfrage", "incoming connection-request");
            m_Localization_EN.Add("Verbindungsanfrage von {0} angenommen", "connection request from {0} accepted");
            m_Localization_EN.Add("verarbeite Anfrage", "processing request");
            m_Localization_EN.Add("empfangene Daten: {0} Byte", "received data: {0} byte");
            m_Localization_EN.Add("empfangene Anfrage: {0}", "received request: {0}");
            m_Localization_EN.Add("Sende Antwort mit {0} Byte", "sending answer with {0} Byte");
            m_Localization_EN.Add("keine Daten verfügbar", "no data available");
            m_Localization_EN.Add("Antwort mit {0} Byte gesendet", "answer was send with {0} byte");
            m_Localization_EN.Add("Verbindungsanfrage wird abgewiesen", "connection request will be canceled");
            m_Localization_EN.Add("eingehende Anfrage", "incoming request");
            m_Localization_EN.Add("Server wird gestartet", "server is starting");
            m_Localization_EN.Add("Server wurde gestartet", "server started");
            m_Localization_EN.Add("Server wird gestoppt", "server is shutting down");
            m_Localization_EN.Add("Server wurde gestoppt", "server shutted down");
            m_Localization_EN.Add("Fehler beim Laden der Daten", "error while loading data");



            m_Localization_EN.Add("Es konnte kein Weg ermittelt werden!", "No possible way was found!");

            // Keys with the GP_ prefix are identifiers rather than German sentences. Under a
            // German culture GetString does no lookup and returns them unchanged, prefix included.
            m_Localization_EN.Add("GP_gerade", "Straight");
            m_Localization_EN.Add("GP_gerade_mittel", "Straight middle");
            m_Localization_EN.Add("GP_gerade_kurz", "Straight short");
            m_Localization_EN.Add("GP_kurve", "Curve");

            m_Localization_EN.Add("GP_weiche_2", "Turnout 2 ways");
            m_Localization_EN.Add("GP_weiche_3", "Turnout 3 ways");
            m_Localization_EN.Add("GP_kreuzung", "Cross");
            m_Localization_EN.Add("GP_schraege", "Diagonal");
            m_Localization_EN.Add("GP_schraege_ecke", "Diagonal corner");

            m_Localization_EN.Add("GP_light", "Light");
            m_Localization_EN.Add("GP_prellbock", "Buffer");

            m_Localization_EN.Add("GP_zweibegriff", "Signal 2 Options");
            m_Localization_EN.Add("GP_dreibegriff", "Signal 3 Options");
            m_Localization_EN.Add("GP_vierbegriff", "Signal 4 Options");

            m_Localization_EN.Add("GP_kupplung", "Clutch");
            m_Localization_EN.Add("GP_dkw", "Double Turnout");

            m_Localization_EN.Add("GP_pin_blue", "Pin Blue");
            m_Localization_EN.Add("GP_pin_red", "Pin Red");
            m_Localization_EN.Add("GP_pin_green", "Pin Green");
            m_Localization_EN.Add("GP_pin_yellow", "Pin Yellow");

            m_Localization_EN.Add("GP_pfeil_blue", "Arrow Blue");
            m_Localization_EN.Add("GP_pfeil_red", "Arow Red");
            m_Localization_EN.Add("GP_pfeil_yellow", "Arrow Yellow");
            m_Localization_EN.Add("GP_pfeil_green", "Arrow Green");

            m_Localization_EN.Add("GP_pfeil_klein_blue", "Small Arrow Blue");
            m_Localization_EN.Add("GP_pfeil_klein_red", "Small Arrow Red");
            m_Localization_EN.Add("GP_pfeil_klein_yellow", "Small Arrow Yellow");
            m_Localization_EN.Add("GP_pfeil_klein_green", "Small Arrow Green");

            m_Localization_EN.Add("GP_dkw_2", "Double Turnout 2");
            m_Localization_EN.Add("GP_kreuzung_schraeg", "Cross Diagonal");

            m_Localization_EN.Add("GP_bruecke", "Bridge");
            m_Localization_EN.Add("GP_bruecke_uebergang", "Crossing Bridge");

            m_Localization_EN.Add("GP_gleissperre", "Track Lock Signal");
            m_Localization_EN.Add("GP_zahnrad", "Gear");

            m_Localization_EN.Add("GP_text", "Text");

            m_Localization_EN.Add("GP_dummy_2", "Common 2 Options");
            m_Localization_EN.Add("GP_dummy_3", "Common 3 Options");
            m_Localization_EN.Add("GP_dummy_4", "Common 4 Options");

            m_Localization_EN.Add("GP_lokschuppen", "Engine Shed");


            // These keys are short labels, so they only match when passed exactly as written, for
            // example "Lok Stop" but not "Lok-Stop".
            m_Localization_EN.Add("Lok Stop", "Loco Stop");
            m_Localization_EN.Add("Lok schneller", "Loco SpeedUp");
            m_Localization_EN.Add("Lok langsamer", "Loco SpeedDown");
            m_Localization_EN.Add("Lok vorwärts", "Loco Dir Normal");
            m_Localization_EN.Add("Lok rückwärts", "Loco Dir Back");

            // Two placeholders: {0} keeps the value of the plain "Gleisplan {0}" entry, and {1}
            // adds the layer.
            m_Localization_EN.Add("Gleisplan {0} Ebene {1}", "Track {0} Layer {1}");

            m_Localization_EN.Add("Bei lokaler Verbindung ist diese Funktion nicht verfügbar.", "With local connection, this function is not available.");

            // Set last, so the table counts as ready only after every Add above has completed.
            m_Initialized = true;
        }

        /// <summary>
        /// Returns the translation of defaultText for the current UI culture. It returns
        /// defaultText itself when the culture is German or when no non-empty entry exists.
        /// </summary>
        public static string GetString(string defaultText)
        {
            // The first call builds the table; later calls go straight to the lookup.
            if (!m_Initialized)
                Init();
            
            // Starts from the key, so every path that finds no translation returns the input
            // unchanged.
            string res = defaultText;
            // Stays null for German, which is how that branch skips the lookup.
            NameValueCollection col = null;
            // Only the two-letter language part is compared, so "en-US" and "en-GB" both land
            // here.
            if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "en")
            {
                // Any language other than German, for example "fr" from fr-FR, also reaches this
                // table through the final else.
                col = m_Localization_EN;
            }
            else if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
            }
            else
                col = m_Localization_EN;

            // Null here means a German UI culture; the result remains defaultText.
            if (col != null)
            {
                // An empty table skips the lookup, leaving the key as the result.
                if (col.Count > 0)
                {
                    // The indexer returns null when the key is absent.
                    string text = col[defaultText];
                    // A null or empty value counts as no translation, so an entry mapped to ""
                    // cannot blank out a string; the German key is returned instead.
                    if (text != null && text != "")
                        res = text;
                }
            }

            // Worked cases: under en-US, "Ja" yields "Yes"; under de-DE, "Ja" yields "Ja"; under
            // en-US, an unlisted "Hallo" yields "Hallo".
            return res;
        }
    }


}
