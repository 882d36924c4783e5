/*
 * Checks IniReader against files on disk. Lookups match section and key names regardless of case,
 * spaces around '=' are trimmed, and a missing key returns the given default. Each SetKey saves at
 * once, so a second reader on the same path sees the change. A reader can also start on a file
 * that does not exist yet.
 */
using System;
using System.IO;
using Ralranor.Io;
using Xunit;

namespace Ralranor.Tests
{
    public class IniReaderTests
    {
        [Fact]
        public void ReadsChangesAndSavesAnIniFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "RalranorIniTest" + Guid.NewGuid().ToString("N") + ".ini");
            File.WriteAllText(file, "[Server]\r\nHost = 127.0.0.1\r\nPort=15471\r\n\r\n[Lok 1]\r\nName=BR 01\r\n");
            try
            {
                var ini = new IniReader(file);
                Assert.Equal("127.0.0.1", ini.GetKey("server", "host", "none"));
                Assert.Equal("BR 01", ini.GetKey("Lok 1", "Name", "none"));
                Assert.Equal("none", ini.GetKey("Lok 1", "Address", "none"));

                // not buffered: every SetKey saves the file
                Assert.True(ini.SetKey("Server", "Port", "15472"));
                // "Lok 2" does not exist yet, so this creates a new section.
                Assert.True(ini.SetKey("Lok 2", "Name", "V 200"));

                var reread = new IniReader(file);
                Assert.Equal("15472", reread.GetKey("Server", "Port", "none"));
                Assert.Equal("V 200", reread.GetKey("Lok 2", "Name", "none"));
                // A key that was never set must survive the file being rewritten.
                Assert.Equal("127.0.0.1", reread.GetKey("Server", "Host", "none"));
                // Server, Lok 1 and the new Lok 2 make three, so setting Port did not add a second
                // Server section.
                Assert.Equal(3, reread.Sections.Count);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ASectionWithAOneCharacterNameIsReadBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "RalranorIniTest" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                // No file exists at this path yet.
                var ini = new IniReader(file);
                Assert.True(ini.SetKey("A", "Name", "BR 01"));

                var reread = new IniReader(file);
                Assert.Equal("BR 01", reread.GetKey("A", "Name", "none"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
