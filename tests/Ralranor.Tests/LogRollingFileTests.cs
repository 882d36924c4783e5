/*
 * Tests that LogRollingFile starts a new file for each date, keeps at most the configured number
 * of files, and filters by minimum level. A subclass replaces the current date with a settable
 * field, so the test can move through three days without waiting.
 */
using System;
using System.IO;
using Ralranor.Log;
using Xunit;

namespace Ralranor.Tests
{
    public class LogRollingFileTests
    {
        private class DatedLogRollingFile : LogRollingFile
        {
            public DateTime Today;

            /// <summary>
            /// The minimum level is Info, so Debug entries are dropped.
            /// </summary>
            public DatedLogRollingFile(string fileNameBase, uint maximumFileCount)
                : base(fileNameBase, LogLevel.Info, maximumFileCount)
            {
            }

            protected override DateTime GetCurrentDate()
            {
                return Today;
            }
        }

        [Fact]
        public void WritesOneFilePerDayAndRemovesTheOldest()
        {
            string directory = Path.Combine(Path.GetTempPath(), "RalranorLogTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                // At most two dated files are kept, and the third day removes the first.
                var log = new DatedLogRollingFile(Path.Combine(directory, "app.log"), 2);

                log.Today = new DateTime(2024, 3, 1);
                log.Add(LogLevel.Info, "first day", "Test");
                // Debug is below the minimum level, so this entry is never written.
                log.Add(LogLevel.Debug, "below the minimum", "Test");
                log.Today = new DateTime(2024, 3, 2);
                log.AddFormat(LogLevel.Warning, "second day {0}", "Test", 2);
                log.Today = new DateTime(2024, 3, 3);
                log.Add(LogLevel.Error, "third day", "Test");
                log.Add(LogLevel.Error, "third day again", "Test");
                // Close lets the test read and delete the files afterwards.
                log.Close();

                string[] files = Directory.GetFiles(directory);
                Array.Sort(files);
                // The date is placed between the base name and the extension, as
                // app-yyyy-MM-dd.log. The file for March 1 is gone.
                Assert.Equal(new[] { "app-2024-03-02.log", "app-2024-03-03.log" }, Array.ConvertAll(files, Path.GetFileName));

                Assert.Contains("second day 2", File.ReadAllText(files[0]));
                string[] lastDay = File.ReadAllLines(files[1]);
                // Every Add writes exactly one line, so the two entries on the third day give two
                // lines.
                Assert.Equal(2, lastDay.Length);
                Assert.Contains("third day again", lastDay[1]);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
