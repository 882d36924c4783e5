/*
 * Turns a KassenbuchObject into one text line of 24 angle-bracketed fields and appends it to a
 * per-user file in the output directory and, when a mirror directory is given, to the file of the
 * same name there. Write and WriteTemp store the record in m_AktuellerKassenbuchsatz before
 * CreateTicketString runs, because GetValue reads every record field from there.
 * CreateTicketString asks GetValue for each placeholder in a fixed order and passes each value
 * through ParseToken, which escapes it and wraps it in angle brackets. WriteInternal then encodes
 * the line, with RC4 and Base64 when a key is given, and appends it. Temporary records go to a
 * numbered temp file, which DeleteTempFile removes before moving the counter on.
 */
using System;
using System.Text;
using System.IO;

using Ralranor.Io;
using Ralranor.Security.Cryptography;

namespace Ralranor.Kassenbuch
{
    /// <summary>
    /// Standard-Writer für das Kassenbuch
    /// </summary>
    public class StandardKassenbuchWriter : IKassenbuchWriter
    {
        /// <summary>
        /// Pairs of character and entity, applied in row order by ParseToken; the ampersand row
        /// comes first so the ampersands inserted by the later rows are not escaped a second time.
        /// </summary>
        private string[,] m_ReplaceStrings;
        /// <summary>
        /// Number placed in the temp file name; it starts at 1 and only DeleteTempFile raises it,
        /// so every WriteTemp call in between appends to the same temp file.
        /// </summary>
        private int m_TempFileCounter;

        private IDirectory m_DataOutDirectory;
        private IDirectory m_MirrorDirectory;
        /// <summary>
        /// When null, lines are written unencoded through NullTransform; otherwise it is passed as
        /// the RC4 key.
        /// </summary>
        private string m_CryptoKey;

        /// <summary>
        /// Fixed at construction as "{loginId}.{personalId}.{mandantId}.kasse", e.g.
        /// "kasse01.42.7.kasse" for login "kasse01", personal id 42 and mandant id 7.
        /// </summary>
        private string m_FileName;
        /// <summary>
        /// Set by each WriteTemp call and read by DeleteTempFile, so it names the temp file of the
        /// latest temporary write.
        /// </summary>
        private string m_CurrentTempFilename;

        private string m_LoginId;
        private int m_PersonalId;
        private int m_MandantId;

        /// <summary>
        /// Record currently being formatted; GetValue reads all record-specific fields from here,
        /// so it must be set before CreateTicketString runs.
        /// </summary>
        private KassenbuchObject m_AktuellerKassenbuchsatz;

        /// <summary>
        /// Goes into the VERSION field; it is virtual, so a subclass can change the number written
        /// without touching GetValue.
        /// </summary>
        protected virtual int Version
        {
            get
            {
                return 2;
            }
        }

        protected KassenbuchObject AktuellerKassenbuchsatz
        {
            get
            {
                return m_AktuellerKassenbuchsatz;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="dataOutDirectory">Datenausgabeverzeichnis</param>
        /// <param name="mirrorDirectory">Spiegelverzeichnis</param>
        /// <param name="loginId">Login-ID</param>
        /// <param name="personalId">Personal-ID</param>
        /// <param name="mandantId">Mandant-ID</param>
        /// <param name="cryptoKey">Schlüssel für Verschlüsselung</param>
        public StandardKassenbuchWriter(
            IDirectory dataOutDirectory,
            IDirectory mirrorDirectory,
            string loginId,
            int personalId,
            int mandantId,
            string cryptoKey)
        {
            // The data directory is required and must exist; the mirror directory may be null,
            // which turns mirroring off, but if given it must exist too.
            if (dataOutDirectory == null)
            {
                throw new ArgumentNullException(
                    "dataOutDirectory", "Ungültiges Datenausgabe-Verzeichnis");
            }

            if (!DirectoryEx.Exists(dataOutDirectory.Name))
            {
                throw new ArgumentException(
                    "Das Datenausgabe-Verzeichnis existiert nicht!");
            }

            if ((mirrorDirectory != null) && (!DirectoryEx.Exists(mirrorDirectory.Name)))
            {
                throw new ArgumentException(
                    "Das Spiegel-Verzeichnis existiert nicht!");
            }

            // The login id must be non-empty; it starts both the main and the temp file names and
            // fills the LOGINID field.
            if (loginId == null || loginId.Length == 0)
            {
                throw new ArgumentException(
                    "loginId", "Ungültige Login-Id");
            }

            this.m_DataOutDirectory = dataOutDirectory;
            this.m_MirrorDirectory = mirrorDirectory;

            this.m_LoginId = loginId;
            this.m_PersonalId = personalId;
            this.m_MandantId = mandantId;

            this.m_CryptoKey = cryptoKey;

            this.m_ReplaceStrings = new string[,]{{ "&","&amp;"},
                                                  { "<","&lt;"},
                                                  { ">","&gt;"},
                                                  { "\"","&quot;"},
                                                  { "'","&apos;"}};

            this.m_FileName = string.Format("{0}.{1}.{2}.kasse",
                                            this.m_LoginId,
                                            this.m_PersonalId,
                                            this.m_MandantId);

            this.m_TempFileCounter = 1;
        }

        /// <summary>
        /// Wraps an already escaped value as "&lt;value&gt;"; an empty value gives "&lt;&gt;".
        /// </summary>
        private string InsertTokenSign(string token)
        {
            return string.Format("<{0}>", token);
        }

        /// <summary>
        /// Encodes one complete line and appends it to fileName in the output directory, then to
        /// the same name in the mirror directory. It returns true or throws; any error, including
        /// one from the mirror after the main file already got the line, is rethrown wrapped as
        /// "Unerwartete Ausnahme".
        /// </summary>
        private bool WriteInternal(string tokenCollection, string fileName)
        {
            try
            {
                CryptoHelper ch = new CryptoHelper();

                if (this.m_CryptoKey != null)
                {
                    // With a key, the RC4 and Base64 transforms are handed to CryptoHelper in this
                    // order.
                    ch.EncryptTransformer = new ICryptoTransform[] 
                    {
                        RC4Transform.CreateEncryptor(this.m_CryptoKey),
                        Base64Transform.CreateEncryptor()
                    };
                }
                else
                {
                    ch.EncryptTransformer = new ICryptoTransform[] 
                    {
                        NullTransform.CreateEncryptor()
                    };
                }

                string ret = ch.EncryptString(tokenCollection);

                // Append mode keeps earlier lines, so each call adds exactly one line; the text is
                // written with code page 1252.
                using (StreamWriter writer = new StreamWriter(
                    new FileStreamEx(
                        Path.Combine(this.m_DataOutDirectory.Name, fileName),
                        FileMode.Append,
                        FileAccess.Write),
                        Encoding.GetEncoding(1252)))
                {
                    writer.WriteLine(ret);
                }

                // The mirror gets the identical encoded string, and only after the main file was
                // written.
                if (this.m_MirrorDirectory != null)
                {
                    using (StreamWriter writer = new StreamWriter(
                        new FileStreamEx(
                            Path.Combine(this.m_MirrorDirectory.Name, fileName),
                            FileMode.Append,
                            FileAccess.Write),
                        Encoding.GetEncoding(1252)))
                    {
                        writer.WriteLine(ret);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unerwartete Ausnahme", ex);
            }

            return true;
        }

        /// <summary>
        /// Builds the unencoded line from 24 fields in fixed order, each escaped and bracketed by
        /// ParseToken, so it starts with "&lt;KASSE&gt;&lt;2&gt;" followed by the Belegart number.
        /// Reordering or adding a field changes the column layout of every line written afterwards.
        /// Any exception, e.g. from a null current record, is rethrown wrapped as "Unerwartete
        /// Ausnahme".
        /// </summary>
        protected virtual string CreateTicketString()
        {
            try
            {
                StringBuilder sb = new StringBuilder(this.ParseToken(GetValue("SATZART")));

                sb.Append(this.ParseToken(GetValue("VERSION")));
                sb.Append(this.ParseToken(GetValue("BELEGART")));
                sb.Append(this.ParseToken(GetValue("BUCHUNGSART")));
                sb.Append(this.ParseToken(GetValue("DRUCKKENNZEICHEN")));
                sb.Append(this.ParseToken(GetValue("MANDANTID")));
                sb.Append(this.ParseToken(GetValue("PERSONALID")));
                sb.Append(this.ParseToken(GetValue("PERSONALNUMMER")));
                sb.Append(this.ParseToken(GetValue("DEVICEIDINTERN")));
                sb.Append(this.ParseToken(GetValue("LOGINID")));
                sb.Append(this.ParseToken(GetValue("BELEGNUMMER")));
                sb.Append(this.ParseToken(GetValue("PRODUKTART")));
                sb.Append(this.ParseToken(GetValue("BELEGNUMMERURSPRUNG")));
                sb.Append(this.ParseToken(GetValue("POSITION")));
                sb.Append(this.ParseToken(GetValue("DATUM")));
                sb.Append(this.ParseToken(GetValue("ZEIT")));
                sb.Append(this.ParseToken(GetValue("BETRAG")));
                sb.Append(this.ParseToken(GetValue("WAEHRUNG")));
                sb.Append(this.ParseToken(GetValue("WECHSELKURS")));
                sb.Append(this.ParseToken(GetValue("BETRAGURSPRUNG")));
                sb.Append(this.ParseToken(GetValue("ZAHLART")));
                sb.Append(this.ParseToken(GetValue("STORNO")));
                sb.Append(this.ParseToken(GetValue("BEMERKUNG")));
                sb.Append(this.ParseToken(GetValue("ANZAHL")));

                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("Unerwartete Ausnahme", ex);
            }
        }

        /// <summary>
        /// Maps a placeholder name, compared in upper case, to the text of one field; unknown names
        /// give "", which ParseToken turns into "&lt;&gt;". Strings are cut to a maximum length by
        /// keeping their leading characters, and null strings give "". Being virtual, single fields
        /// can be changed in a subclass while CreateTicketString keeps the order.
        /// </summary>
        protected virtual string GetValue(string platzhalter)
        {
            switch (platzhalter.ToUpper())
            {
                case "SATZART": return "KASSE";
                case "VERSION": return this.Version.ToString();
                // Enum fields are written as their numeric value, not their name.
                case "BELEGART": return ((int)this.AktuellerKassenbuchsatz.Belegart).ToString();
                case "BUCHUNGSART": return ((int)this.AktuellerKassenbuchsatz.Buchungsart).ToString();
                case "DRUCKKENNZEICHEN": return this.AktuellerKassenbuchsatz.Druckkennzeichen.ToString();
                case "MANDANTID":
                    {
                        // Ids are cut to their leading digits: a mandant id of 12345 is written as
                        // "123".
                        string tmp = this.m_MandantId.ToString();
                        return tmp.Substring(0, Math.Min(tmp.Length, 3));
                    }
                case "PERSONALID":
                    {
                        string tmp = this.m_PersonalId.ToString();
                        return tmp.Substring(0, Math.Min(tmp.Length, 12));
                    }
                case "PERSONALNUMMER":
                    {
                        if (this.AktuellerKassenbuchsatz.Personalnummer == null) return "";
                        return this.AktuellerKassenbuchsatz.Personalnummer.Substring(0, Math.Min(this.AktuellerKassenbuchsatz.Personalnummer.Length, 10));
                    }
                case "DEVICEIDINTERN":
                    {
                        if (this.AktuellerKassenbuchsatz.DeviceIdIntern == null) return "";
                        // Only the first 4 characters of DeviceIdIntern are kept.
                        return this.AktuellerKassenbuchsatz.DeviceIdIntern.Substring(0, Math.Min(this.AktuellerKassenbuchsatz.DeviceIdIntern.Length, 4));
                    }
                case "LOGINID":
                    {
                        if (this.m_LoginId == null) return "";
                        return this.m_LoginId.Substring(0, Math.Min(this.m_LoginId.Length, 20));
                    }
                case "BELEGNUMMER":
                    {
                        if (this.AktuellerKassenbuchsatz.Belegnummer == null) return "";

                        return this.AktuellerKassenbuchsatz.Belegnummer.Substring(0, Math.Min(this.AktuellerKassenbuchsatz.Belegnummer.Length, 14));
                    }
                case "PRODUKTART": return ((int)this.AktuellerKassenbuchsatz.Produktart).ToString();
                case "BELEGNUMMERURSPRUNG":
                    {
                        if (this.AktuellerKassenbuchsatz.BelegnummerUrsprung == null) return "";
                        return this.AktuellerKassenbuchsatz.BelegnummerUrsprung.Substring(0, Math.Min(this.AktuellerKassenbuchsatz.BelegnummerUrsprung.Length, 30));
                    }
                case "POSITION":
                    {
                        // Position is cut the same way to 3 digits, so 1234 becomes "123".
                        string tmp = this.AktuellerKassenbuchsatz.Position.ToString();
                        return tmp.Substring(0, Math.Min(tmp.Length, 3));
                    }
                // DATUM and ZEIT both come from the same Datum value, split into day.month.year
                // and 24-hour hours:minutes:seconds.
                case "DATUM": return this.AktuellerKassenbuchsatz.Datum.ToString("dd.MM.yyyy");
                case "ZEIT": return this.AktuellerKassenbuchsatz.Datum.ToString("HH:mm:ss");
                case "BETRAG":
                    {
                        // Default decimal text of the current culture; the group separator is
                        // removed before the decimal separator becomes ".", because in a culture
                        // whose group separator is "." the reverse order would delete the new
                        // decimal point. Example in de-DE: 12.5m gives "12,5" and then "12.5".
                        return this.AktuellerKassenbuchsatz.Betrag.ToString().Replace(
                                System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, "").Replace(
                                System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                    }
                case "WAEHRUNG":
                    {
                        if (this.AktuellerKassenbuchsatz.Waehrung == null) return "";

                        return this.AktuellerKassenbuchsatz.Waehrung.Substring(0, Math.Min(this.AktuellerKassenbuchsatz.Waehrung.Length, 3));
                    }
                case "WECHSELKURS":
                    {
                        // decimal.MinValue marks an unset rate and gives an empty field; other
                        // values get the same separator handling as BETRAG.
                        if (this.AktuellerKassenbuchsatz.Wechselkurs == decimal.MinValue) return "";

                        return this.AktuellerKassenbuchsatz.Wechselkurs.ToString().Replace(
                            System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, "").Replace(
                            System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                    }
                case "BETRAGURSPRUNG":
                    {
                        // Same MinValue convention as WECHSELKURS.
                        if (this.AktuellerKassenbuchsatz.BetragUrsprung == decimal.MinValue) return "";

                        return this.AktuellerKassenbuchsatz.BetragUrsprung.ToString().Replace(
                            System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, "").Replace(
                            System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                    }
                case "ZAHLART": return ((int)this.AktuellerKassenbuchsatz.Zahlart).ToString();
                case "STORNO":
                    {
                        if (this.AktuellerKassenbuchsatz.Storno == null) return "";

                        // Only the first character of Storno is written.
                        return this.AktuellerKassenbuchsatz.Storno.Substring(0, Math.Min(this.AktuellerKassenbuchsatz.Storno.Length, 1));
                    }
                case "BEMERKUNG":
                    {
                        if (this.AktuellerKassenbuchsatz.Bemerkung == null) return "";
                        // Cut to 100 characters; for temp records this count includes the "TEMP"
                        // prefix added by WriteTemp.
                        return this.AktuellerKassenbuchsatz.Bemerkung.Substring(0, Math.Min(this.AktuellerKassenbuchsatz.Bemerkung.Length, 100));
                    }
                case "ANZAHL": return this.AktuellerKassenbuchsatz.Anzahl.ToString();
                default: return "";
            }
        }

        /// <summary>
        /// Escapes the five XML special characters so a value cannot add or close brackets in the
        /// line, then brackets it; e.g. a&lt;b becomes "&lt;a&amp;lt;b&gt;", and null becomes
        /// "&lt;&gt;".
        /// </summary>
        protected string ParseToken(string token)
        {
            if (token != null)
            {
                // Length of the two-dimensional table counts all 10 cells, so halving it gives the
                // 5 rows.
                for (int i = 0; i < this.m_ReplaceStrings.Length / 2; i++)
                {
                    token = token.Replace(this.m_ReplaceStrings[i, 0], this.m_ReplaceStrings[i, 1]);
                }

                return this.InsertTokenSign(token);
            }

            return this.InsertTokenSign("");
        }

        #region IKassenbuchWriter Members

        /// <summary>
        /// Schreib-Methode (neuer Kassenbuchsatz)
        /// </summary>
        /// <param name="kassenbuchSatz">Der zu schreibene Kassenbuchsatz</param>
        public bool Write(KassenbuchObject kassenbuchSatz)
        {
            // The record is taken unchecked; a null one fails in CreateTicketString at the first
            // record field and is rethrown wrapped.
            this.m_AktuellerKassenbuchsatz = kassenbuchSatz;

            // Lines from Write always go to the fixed main file, never to a temp file.
            return this.WriteInternal(this.CreateTicketString(), this.m_FileName);
        }

        /// <summary>
        /// Schreib-Methode (temp. Kassenbuchsatz)
        /// </summary>
        /// <param name="kassenbuchSatz">Der zu schreibene Kassenbuchsatz</param>
        public bool WriteTemp(KassenbuchObject kassenbuchSatz)
        {
            // A null record writes nothing and returns false.
            if (kassenbuchSatz != null)
            {
                this.m_AktuellerKassenbuchsatz = kassenbuchSatz;

                // set kassenbuch entry to temporary, if file should be saved temperarily
                this.m_AktuellerKassenbuchsatz.Bemerkung = this.m_AktuellerKassenbuchsatz.Bemerkung != null ? this.m_AktuellerKassenbuchsatz.Bemerkung : "";
                // The prefix is written into the caller's object and stays there after the call; a
                // null Bemerkung first becomes "", giving just "TEMP".
                this.m_AktuellerKassenbuchsatz.Bemerkung = string.Format("TEMP{0}", this.m_AktuellerKassenbuchsatz.Bemerkung);

                // E.g. "kasse01.42.7.temp.1.kasse" while the counter is 1.
                this.m_CurrentTempFilename = string.Format("{0}.{1}.{2}.{3}.{4}.kasse",
                                            this.m_LoginId,
                                            this.m_PersonalId,
                                            this.m_MandantId,
                                            "temp",
                                            this.m_TempFileCounter);

                return this.WriteInternal(this.CreateTicketString(), this.m_CurrentTempFilename);
            }

            return false;
        }

        /// <summary>
        /// Schreib-Methode (temp. Kassenbuchsatz)
        /// </summary>
        /// <param name="kassenbuchSaetze">Die zu schreibenden Kassenbuchsätze</param>
        public bool WriteTemp(KassenbuchObjectCollection kassenbuchSaetze)
        {
            // A null collection returns false; an empty one returns true without writing.
            bool ret = true;
            ret = ret && kassenbuchSaetze != null;

            if (ret)
            {
                foreach (KassenbuchObject kBObj in kassenbuchSaetze)
                {
                    // The && short-circuits, so once one WriteTemp returns false the remaining
                    // records are not written; since WriteInternal only returns true or throws, a
                    // null element is the only way to get false here.
                    ret = ret && this.WriteTemp(kBObj);
                }
            }

            return ret;
        }

        /// <summary>
        /// Deletes the temp file of the latest WriteTemp in the output directory and, if set, the
        /// mirror directory, then raises the counter so later temp writes use a new file name. It
        /// needs a prior WriteTemp, because the file name is only set there.
        /// </summary>
        public void DeleteTempFile()
        {
            IFile file = new FileExFileAdapter(Path.Combine(this.m_DataOutDirectory.Name, this.m_CurrentTempFilename));

            if (file.Exists())
            {
                file.Delete();
            }

            if (this.m_MirrorDirectory != null)
            {
                IFile mirrorFile = new FileExFileAdapter(Path.Combine(this.m_MirrorDirectory.Name, this.m_CurrentTempFilename));

                if (mirrorFile.Exists())
                {
                    mirrorFile.Delete();
                }
            }

            this.m_TempFileCounter++;
        }

        #endregion
    }
}
