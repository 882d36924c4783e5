/*
 * Keeps central carry-over balances for a mandant in a text file named
 * "{fileName}.zentral.{mandantId}.kasse" in the data directory, one "<amount><currency>" line per
 * balance. Reads go through GetIntern, which reloads the file into the Entries cache and parses
 * each line with Regex, treating an empty currency field as the reference currency given to the
 * constructor. Set merges new balances into the stored ones with MergeUebertraege and rewrites
 * every line, writing the reference currency as an empty field. Clear empties the cache and saves
 * it.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;

using Ralranor.Io;

namespace Ralranor.Kassenbuch
{
    /// <summary>
    /// Implementiert das Ãœbertrag-Modul für das Kassenbuch (ZNA)
    /// </summary>
    public class ZentralesUebertragModul : IUebertragModul
    {
        // private attributes
        private string m_CompleteFileName;
        /// <summary>
        /// Raw file lines; created empty on first access and replaced by LoadEntries and Set.
        /// </summary>
        private ArrayList m_Entries;
        private string[,] m_ReplaceStrings;
        /// <summary>
        /// Amount and currency each in angle brackets; the amount must be non-empty, the currency
        /// may be empty, e.g. "&lt;12.50&gt;&lt;&gt;". Non-matching lines are skipped when reading.
        /// </summary>
        private Regex m_Regex;

        /// <summary>
        /// Reference currency that an empty currency field stands for.
        /// </summary>
        private string m_Bezugswaehrung;

        // private properties
        private ArrayList Entries
        {
            get
            {
                if (this.m_Entries == null)
                {
                    this.m_Entries = new ArrayList();
                }

                return this.m_Entries;
            }
            set { this.m_Entries = value; }
        }

        private Regex Regex
        {
            get
            {
                if (this.m_Regex == null)
                {
                    this.m_Regex = new Regex("^<(?<betrag>[^<^>]+)><(?<waehrung>[^<^>]*)>$", RegexOptions.Compiled);
                }

                return this.m_Regex;
            }
            set { this.m_Regex = value; }
        }

        private string Bezugswaehrung
        {
            get
            {
                return this.m_Bezugswaehrung;
            }
            set
            {
                this.m_Bezugswaehrung = value;
            }
        }

        // ctor
        /// <summary>
        /// Der Ctor
        /// </summary>
        /// <param name="dataDirectory">Datenverzeichnis zur Aufbewarung der Ãœbertragsinformationen</param>
        /// <param name="mandantId">Mandant-Id</param>
        /// <param name="bezugswaehrung">Bezugswährung</param>
        /// <param name="fileName">Dateiname</param>
        public ZentralesUebertragModul(
            Ralranor.Io.IDirectory dataDirectory,
            int mandantId,
            string bezugswaehrung,
            string fileName)
        {
            // The directory must exist, the mandant id must not be negative, and currency and file
            // name must not be null.
            if (dataDirectory == null)
            {
                throw new ArgumentNullException(
                    "dataDirectory", "Ungültiges Datenverzeichnis");
            }

            if (!DirectoryEx.Exists(dataDirectory.Name))
            {
                throw new DirectoryNotFoundException(
                    "Datenverzeichnis existiert nicht");
            }

            if (mandantId < 0)
            {
                throw new ArgumentException(
                    "Ungültiger Mandant-Id", "mandantId");
            }

            if (bezugswaehrung == null)
            {
                throw new ArgumentNullException(
                    "bezugswaehrung", "Ungültige Bezugswährung");
            }

            if (fileName == null)
            {
                throw new ArgumentNullException(
                    "fileName", "Ungültiger Dateiname");
            }

            this.m_ReplaceStrings = new string[,]{{ "&","&amp;"},
                                                  { "<","&lt;"},
                                                  { ">","&gt;"},
                                                  { "\"","&quot;"},
                                                  { "'","&apos;"}};

            this.Bezugswaehrung = bezugswaehrung;

            // The fixed part "zentral" takes the place of a per-person id, so one file serves a
            // whole mandant: fileName "uebertrag" and mandant 7 give "uebertrag.zentral.7.kasse".
            this.m_CompleteFileName = Path.Combine(dataDirectory.Name,
                string.Format("{0}.{1}.{2}.kasse",
                fileName,
                "zentral",
                mandantId));
        }

        // private functions
        private void LoadEntries()
        {
            try
            {
                ArrayList entries = new ArrayList();

                if (FileEx.Exists(this.m_CompleteFileName))
                {
                    using (StreamReader sr = FileEx.OpenText(this.m_CompleteFileName))
                    {
                        while (true)
                        {
                            string lineRead = sr.ReadLine();
                            if (lineRead == null)
                            {
                                break;
                            }
                            else
                            {
                                entries.Add(lineRead);
                            }
                        }
                    }
                }

                // The cache is only replaced when the file had lines, so a missing or empty file
                // leaves the previously cached lines in place.
                if (entries.Count > 0)
                {
                    this.Entries = entries.Clone() as ArrayList;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fehler beim Laden der Überträge", ex);
            }
        }

        private void SaveEntries()
        {
            try
            {
                // Writes every cached line to the file; Set and Clear call this after changing
                // Entries.
                using (StreamWriter sr = FileEx.CreateText(this.m_CompleteFileName))
                {
                    foreach (string str in this.Entries)
                    {
                        sr.WriteLine(str);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fehler beim Speichern der Überträge", ex);
            }
        }

        /// <summary>
        /// Escapes the XML special characters, ampersand first so the inserted entities are not
        /// escaped again, then brackets the value; null gives "&lt;&gt;".
        /// </summary>
        private string ParseToken(string token)
        {
            if (token != null)
            {
                for (int i = 0; i < this.m_ReplaceStrings.Length / 2; i++)
                {
                    token = token.Replace(this.m_ReplaceStrings[i, 0], this.m_ReplaceStrings[i, 1]);
                }

                return this.InsertTokenSign(token);
            }

            return this.InsertTokenSign("");
        }

        private string InsertTokenSign(string token)
        {
            return string.Format("<{0}>", token);
        }

        /// <summary>
        /// Reloads the file and returns the parsed balances whose currency fits, or null rather
        /// than an empty array when none fit. A null filter takes every line; otherwise the
        /// currency is compared case-insensitively, and an empty stored currency also matches the
        /// reference currency. Example with reference "EUR" and lines "&lt;10.00&gt;&lt;&gt;" and
        /// "&lt;5.00&gt;&lt;USD&gt;": "eur" or "" returns only 10.00, reported as EUR.
        /// </summary>
        private KassenbuchInfo[] GetIntern(string waehrung)
        {
            ArrayList ub = new ArrayList();

            this.LoadEntries();

            foreach (string entry in this.Entries)
            {
                Match m = this.Regex.Match(entry);

                if (m.Success)
                {
                    KassenbuchInfo ubInfo = new KassenbuchInfo();

                    try
                    {
                        // "." in the file is swapped for the current culture's decimal separator
                        // before parsing; a failed parse still keeps the entry, with the Betrag
                        // left by the parameterless KassenbuchInfo constructor.
                        string strBetrag = m.Groups["betrag"].Value.Replace(".",
                            System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                        ubInfo.Betrag = decimal.Parse(strBetrag);
                    }
                    catch { }

                    string strWaehrung = m.Groups["waehrung"].Value;
                    if (waehrung == null || waehrung.ToUpper() == strWaehrung.ToUpper() ||
                        (strWaehrung.Length == 0 && waehrung.ToUpper() == this.Bezugswaehrung.ToUpper()))
                    {
                        // Empty stored currencies are reported under the reference currency name.
                        ubInfo.Waehrung = strWaehrung.Length == 0 ? this.Bezugswaehrung : strWaehrung;

                        ub.Add(ubInfo);
                    }
                }
            }

            if (ub.Count > 0)
            {
                return (KassenbuchInfo[])ub.ToArray(typeof(KassenbuchInfo));
            }

            return null;
        }

        /// <summary>
        /// Combines stored and new balances by currency: a new entry replaces the first old one
        /// whose currency matches after the reference currency is turned into "", and unmatched new
        /// entries are appended after all old ones, keeping the old order. The Waehrung of the
        /// passed objects is changed too. Example with reference EUR: old [10 EUR, 5 USD] and new
        /// [7 USD, 3 CHF] give [10 "", 7 USD, 3 CHF].
        /// </summary>
        private KassenbuchInfo[] MergeUebertraege(KassenbuchInfo[] oldUebertraege, KassenbuchInfo[] newUebertraege)
        {
            // Nothing stored yet: the new entries are returned unchanged, and Set blanks the
            // reference currency when it writes them.
            if (oldUebertraege == null)
            {
                return newUebertraege;
            }

            if (newUebertraege == null)
            {
                return oldUebertraege;
            }

            ArrayList ret = new ArrayList();

            ArrayList unequalEntries = new ArrayList();

            foreach (KassenbuchInfo newUebertrag in newUebertraege)
            {
                bool equalExist = false;

                for (int i = 0; i < oldUebertraege.Length; i++)
                {
                    // Both sides are blanked inside the loop, so an old entry is only normalized
                    // once the loop reaches it.
                    newUebertrag.Waehrung = newUebertrag.Waehrung.ToUpper() == this.Bezugswaehrung.ToUpper() ? "" : newUebertrag.Waehrung;
                    oldUebertraege[i].Waehrung = oldUebertraege[i].Waehrung.ToUpper() == this.Bezugswaehrung.ToUpper() ? "" : oldUebertraege[i].Waehrung;

                    if (newUebertrag.Waehrung.ToUpper() == oldUebertraege[i].Waehrung.ToUpper())
                    {
                        oldUebertraege[i] = newUebertrag;

                        equalExist = true;

                        break;
                    }
                }

                if (!equalExist)
                {
                    // Contains goes by KassenbuchInfo.Equals, so an equal entry is appended only
                    // once.
                    if (!unequalEntries.Contains(newUebertrag))
                    {
                        unequalEntries.Add(newUebertrag);
                    }
                }
            }

            foreach (KassenbuchInfo ubInfo in oldUebertraege)
            {
                ret.Add(ubInfo);
            }

            foreach (KassenbuchInfo ubInfo in unequalEntries)
            {
                ret.Add(ubInfo);
            }

            return (KassenbuchInfo[])ret.ToArray(typeof(KassenbuchInfo));
        }

        #region IUebertragModul Members

        // public functions
        /// <summary>
        /// Methode zum Lesen der aktuellen Ãœbertragsdaten
        /// </summary>
        /// <returns>Die aktuellen Ãœbertragsdaten</returns>
        public KassenbuchInfo[] Get()
        {
            return this.GetIntern(null);
        }

        /// <summary>
        /// Methode zum Lesen der aktuellen Ãœbertragsdaten für eine spezielle Währung
        /// </summary>
        /// <param name="waehrung">Währung für die die KassenbuchInformation[en] abgefragt werden sollen</param>
        /// <returns>Die aktuellen Ãœbertragsdaten</returns>
        public KassenbuchInfo Get(string waehrung)
        {
            // A result exists only when exactly one line matches; null, "" or duplicate lines for
            // the currency give null.
            KassenbuchInfo ret = null;

            if (waehrung != null && waehrung.Length > 0)
            {
                KassenbuchInfo[] ubInfos = this.GetIntern(waehrung);

                if (ubInfos != null && ubInfos.Length == 1)
                {
                    ret = ubInfos[0];
                }
            }

            return ret;
        }

        /// <summary>
        /// Methode zum Schreiben der aktuellen Ãœbertragsdaten (Standard-Währung)
        /// </summary>
        /// <param name="uebertrag">Ãœbertrag</param>
        /// <returns>ob Schreibvorgang erfolgreich</returns>
        public bool Set(decimal uebertrag)
        {
            // "" means the reference currency, written as an empty currency field.
            return this.Set(uebertrag, "");
        }

        /// <summary>
        /// Methode zum Schreiben der aktuellen Ãœbertragsdaten
        /// </summary>
        /// <param name="uebertrag">Ãœbertrag</param>
        /// <param name="waehrung">Währung</param>
        /// <returns>ob Schreibvorgang erfolgreich</returns>
        public bool Set(
            decimal uebertrag,
            string waehrung)
        {
            KassenbuchInfo ubInfo = new KassenbuchInfo(uebertrag, waehrung);

            return this.Set(new KassenbuchInfo[] { ubInfo });
        }

        /// <summary>
        /// Methode zum Schreiben der aktuellen Ãœbertragsdaten
        /// </summary>
        /// <param name="uebertragInfos">Die neuen Ãœbertragsdaten</param>
        /// <returns>ob Schreibvorgang erfolgreich</returns>
        public bool Set(params KassenbuchInfo[] uebertragInfos)
        {
            // A null or empty array returns false without touching the file.
            bool ret = true;

            ret = ret && uebertragInfos != null;
            ret = ret && uebertragInfos.Length > 0;

            if (ret)
            {
                // Get() rereads the file, so the merge starts from the stored state, not from the
                // cache.
                KassenbuchInfo[] entries = this.MergeUebertraege(this.Get(), uebertragInfos);

                ArrayList ret2 = new ArrayList();

                foreach (KassenbuchInfo ubInfo in entries)
                {
                    // Amounts get two decimals and "." as decimal point, e.g. 1234.5 in de-DE
                    // gives "1234,50" from F2 and then "<1234.50>"; group separators are removed
                    // first so a "." group separator cannot erase the new point. A balance in the
                    // reference currency, in any letter case, is written with an empty currency
                    // field.
                    string strEntry = string.Format("{0}{1}",
                        this.ParseToken(ubInfo.Betrag.ToString("F2").Replace(
                        System.Globalization.CultureInfo.CurrentCulture.NumberFormat.
                        NumberGroupSeparator, "").Replace(
                        System.Globalization.CultureInfo.CurrentCulture.NumberFormat.
                        NumberDecimalSeparator, ".")),
                        this.ParseToken(ubInfo.Waehrung != null && ubInfo.Waehrung.ToUpper() == this.Bezugswaehrung.ToUpper() ? "" : ubInfo.Waehrung));

                    ret2.Add(strEntry);
                }

                // Lines that failed to parse on reading are not in the merged list and so
                // disappear from the file here.
                this.Entries = ret2;

                this.SaveEntries();
            }

            return ret;
        }

        /// <summary>
        /// Methode zum Löschen der Ãœbertragsinformation
        /// </summary>
        public void Clear()
        {
            // Empties the cache and saves it; Get afterwards returns null until Set adds balances.
            this.Entries.Clear();

            this.SaveEntries();
        }

        /// <summary>
        /// Methode zum Prüfen, ob Überträge existieren
        /// </summary>
        /// <returns>ob Überträge existieren</returns>
        public bool Exists()
        {
            return this.Exists("");
        }

        /// <summary>
        /// Methode zum Prüfen, ob Überträge existieren
        /// </summary>
        /// <param name="waehrung">Währung des Ãœbertrags, der geprüft werden soll</param>
        /// <returns>ob Überträge existieren</returns>
        public bool Exists(string waehrung)
        {
            // Case-sensitive comparison: only the exact reference currency spelling becomes "",
            // other spellings still match in GetIntern.
            if (waehrung == this.Bezugswaehrung)
            {
                waehrung = "";
            }

            bool uebertraegeOk = true;

            KassenbuchInfo[] uebertraege = this.GetIntern(waehrung);
            uebertraegeOk = uebertraegeOk && uebertraege != null;
            // True only for exactly one matching line; Exists(null) checks whether the file holds
            // exactly one balance in total.
            uebertraegeOk = uebertraegeOk && uebertraege.Length == 1;

            return uebertraegeOk;
        }

        #endregion
    }
}
