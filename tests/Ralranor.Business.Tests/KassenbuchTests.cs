/*
 * Exercises the cash book module against real files in a fresh temp directory per test, which
 * Dispose deletes recursively. Open builds a KassenbuchModul from a StandardKassenbuchWriter, a
 * carry-over module and a receipt-number manager, all given the same 12 and 3 values, and uses
 * WrittenRecords to read back what the writer put on disk. Records are lines of angle-bracketed
 * fields read in code page 1252; a committed login's file is named login.12.3.kasse, while an
 * uncommitted booking sits in a file such as kasse2.12.3.temp.1.kasse.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ralranor.Data.Reader;
using Ralranor.Io;
using Ralranor.Kassenbuch;
using Xunit;

namespace Ralranor.Business.Tests
{
    public class KassenbuchTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder keeps the files of each test instance apart.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "kassenbuch-" + Guid.NewGuid().ToString("N"));

        public KassenbuchTests() { Directory.CreateDirectory(m_Dir); }

        public void Dispose() { Directory.Delete(m_Dir, true); }

        // Reads back the records that StandardKassenbuchWriter wrote into one login's files (final and temp).
        private class WrittenRecords : IKassenbuchEnumerator
        {
            private readonly string m_Dir, m_LoginId;
            public WrittenRecords(string dir, string loginId) { m_Dir = dir; m_LoginId = loginId; }

            public KassenbuchObjectCollection Enumerate(params IKassenbuchFilter[] filter)
            {
                var result = new KassenbuchObjectCollection();
                // The pattern matches the committed file and the temp files of one login, so
                // bookings are found whether or not they are committed.
                foreach (string line in Directory.GetFiles(m_Dir, m_LoginId + ".*.kasse").SelectMany(File.ReadAllLines))
                {
                    // Each <...> field becomes one entry in order, empty ones included; entry 10
                    // is the receipt number, 16 the invariant-format amount, 17 the currency, 20
                    // the numeric payment type and 22 the remark.
                    string[] t = Regex.Matches(line, "<([^<>]*)>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
                    result.Add(new KassenbuchObject
                    {
                        Belegnummer = t[10], Betrag = decimal.Parse(t[16], CultureInfo.InvariantCulture), Waehrung = t[17],
                        Zahlart = (Zahlarten)int.Parse(t[20]), Bemerkung = t[22]
                    });
                }
                return result;
            }
        }

        private KassenbuchModul Open(string loginId, ISequentialNumberManager belegnummern)
        {
            // The writer and the carry-over module share one directory adapter, so carry-over data
            // lands beside the booking files.
            IDirectory directory = new DirectoryExDirectoryAdapter(m_Dir);
            return new KassenbuchModul(new WrittenRecords(m_Dir, loginId),
                new StandardKassenbuchWriter(directory, null, loginId, 12, 3, null), belegnummern,
                new StandardUebertragModul(directory, 12, 3, "EUR", "uebertrag"), loginId, 12, 3, "P100", "0042", "EUR");
        }

        [Fact]
        public void BookingsAreWrittenAndTheBalanceIsCarriedOver()
        {
            // The number manager is shared by both shifts, so numbering continues across them:
            // kasse1's three bookings take 1 to 3 and kasse2's opening balance takes 4.
            var belegnummern = new SequentialNumberManager(m_Dir, null, 12, 3, "beleg", true);
            belegnummern.Initialize(1);
            KassenbuchModul schicht1 = Open("kasse1", belegnummern);

            // Opening 100, a 25.50 booking given with lowercase eur, and a 30 delivery leave 100 +
            // 25.50 - 30 = 95.50 cash in EUR.
            Assert.True(schicht1.WriteErstbestand(default(KassenbuchProduktarten), KassenbuchBuchungsarten.Automatisch, new KassenbuchInfo(100m, "EUR")));
            Assert.True(schicht1.Write(new KassenbuchObject { Waehrung = "eur", Betrag = 25.50m, Datum = DateTime.Now, Bemerkung = "Fahrkarte" }));
            Assert.True(schicht1.WriteAblieferung(default(KassenbuchProduktarten), KassenbuchBuchungsarten.Automatisch, new KassenbuchInfo(30m, "EUR")));
            Assert.True(schicht1.Commit());

            // After Commit only the final file remains for kasse1, with one line per booking.
            Assert.Equal(new[] { Path.Combine(m_Dir, "kasse1.12.3.kasse") }, Directory.GetFiles(m_Dir, "kasse1.*"));
            string[] lines = File.ReadAllLines(Path.Combine(m_Dir, "kasse1.12.3.kasse"), Encoding.GetEncoding(1252));
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("<KASSE><2><0><0><0><3><12><P100><0042><kasse1><2><0><><0>", lines[1]);
            Assert.EndsWith("<25.50><><><><0><><Fahrkarte><0>", lines[1]);
            KassenbuchInfo bestand = schicht1.GetKassenbestand(Zahlarten.Bar).Single();
            Assert.Equal(new object[] { 95.50m, "EUR" }, new object[] { bestand.Betrag, bestand.Waehrung });

            // kasse2's opening balance is written without an amount and takes the 95.50 that
            // kasse1 left behind.
            KassenbuchModul schicht2 = Open("kasse2", belegnummern);
            Assert.True(schicht2.WriteErstbestand(default(KassenbuchProduktarten)));
            Assert.Equal(95.50m, schicht2.GetKassenbestand(Zahlarten.Bar).Single().Betrag);
            // The opening balance of kasse2 is not committed, so receipt 4 is still in its temp
            // file.
            Assert.Contains("<4>", File.ReadAllText(Path.Combine(m_Dir, "kasse2.12.3.temp.1.kasse")));
        }

        [Fact]
        public void ARolledBackBookingIsNotCommittedWithALaterOne()
        {
            var belegnummern = new SequentialNumberManager(m_Dir, null, 12, 3, "beleg", true);
            belegnummern.Initialize(1);
            KassenbuchModul kasse = Open("kasse1", belegnummern);

            Assert.True(kasse.Write(new KassenbuchObject { Waehrung = "EUR", Betrag = 10m, Datum = DateTime.Now, Bemerkung = "Storno" }));
            // Rollback drops the 10 booking before any commit, so only the 20 booking reaches the
            // final file.
            kasse.Rollback();
            Assert.True(kasse.Write(new KassenbuchObject { Waehrung = "EUR", Betrag = 20m, Datum = DateTime.Now, Bemerkung = "Fahrkarte" }));
            Assert.True(kasse.Commit());

            string[] lines = File.ReadAllLines(Path.Combine(m_Dir, "kasse1.12.3.kasse"), Encoding.GetEncoding(1252));
            // Each line is reduced to its remark match, so the assertion also proves the file has
            // exactly one line.
            Assert.Equal(new[] { "<Fahrkarte>" }, lines.Select(l => Regex.Match(l, "<(Storno|Fahrkarte)>").Value));
        }

        [Fact]
        public void ACarryOverInTheReferenceCurrencyIsFoundByItsCode()
        {
            IDirectory directory = new DirectoryExDirectoryAdapter(m_Dir);
            // Both carry-over modules, the per-shift standard one and the central one, must store
            // 100 EUR and find it again by the code EUR.
            foreach (IUebertragModul modul in new IUebertragModul[] {
                new StandardUebertragModul(directory, 12, 3, "EUR", "uebertrag"), new ZentralesUebertragModul(directory, 3, "EUR", "uebertrag") })
            {
                Assert.True(modul.Set(100m, "EUR"));
                Assert.True(modul.Exists());
                Assert.Equal(100m, modul.Get("EUR").Betrag);
            }
        }
    }
}
