/*
 * Runs the memory observers and the memory monitor and compares their figures with /proc/meminfo,
 * so these tests need Linux. The periodic observer writes a CSV header and then a row per
 * interval, the discrete observer appends one row per Capture, and the monitor writes log
 * messages. The last test walks the process list and this process's heap blocks. Each test gets
 * its own temporary folder, removed in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ralranor.Diagnostics;
using Ralranor.Io;
using Ralranor.Log;
using Xunit;

namespace Ralranor.Platform.Tests
{
    public class MemoryMonitorTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "memtest-" + Guid.NewGuid().ToString("N"));

        public MemoryMonitorTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        /// <summary>Physical memory as GlobalMemoryStatus reports it: MemTotal in bytes, at most 0xFFFFFFFF.</summary>
        private static uint TotalPhysicalFromProc()
        {
            // First fails if meminfo has no MemTotal line.
            string line = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            // The second token of the line is the size in kilobytes, multiplied by 1024 to get
            // bytes.
            ulong bytes = ulong.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
            // Clamped to uint.MaxValue: on a machine with 16 GiB, for example, the expected value
            // is 4294967295.
            return (uint)Math.Min(bytes, uint.MaxValue);
        }

        [Fact]
        public void ObserverWritesAHeaderAndARowOfFiguresPerInterval()
        {
            string path = Path.Combine(m_Folder, "speicher.csv");
            var observer = new SystemMemoryObserver(TimeSpan.FromMilliseconds(50), new FileExFileAdapter(path));
            observer.Start();
            // 400 ms at a 50 ms interval leaves room for many rows; the check below asks for only
            // two after the header, to allow for scheduling delays.
            Thread.Sleep(400);
            // Stop waits up to 5 s for the observer to end, so the file is complete before it is
            // read.
            observer.Stop(TimeSpan.FromSeconds(5));

            string[] lines = File.ReadAllLines(path);
            Assert.Equal("Zeit;Belastung;PhysischGesamt;PhysischFrei;AuslagerungGesamt;AuslagerungFrei;VirtuellGesamt;VirtuellFrei", lines[0]);
            Assert.True(lines.Length >= 3, lines.Length + " lines");
            string[] row = lines[1].Split(';');
            // Column 2 is PhysischGesamt in the header; the free figure in column 3 must be
            // positive and no larger than the total.
            Assert.Equal(TotalPhysicalFromProc().ToString(), row[2]);
            Assert.True(uint.Parse(row[3]) > 0 && uint.Parse(row[3]) <= uint.Parse(row[2]));
        }

        [Fact]
        public void DiscreteObserverAppendsRowsWithoutASecondHeader()
        {
            string path = Path.Combine(m_Folder, "speicher.csv");
            var observer = new DiscreteSystemMemoryObserver(new FileExFileAdapter(path));
            observer.Capture();
            observer.Capture();

            string[] lines = File.ReadAllLines(path);
            // Two captures give one header and two rows: the second Capture appends to the same
            // file without writing the header again.
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("Zeit;", lines[0]);
            Assert.Equal(TotalPhysicalFromProc().ToString(), lines[2].Split(';')[2]);
        }

        [Fact]
        public void MonitorLogsTheLoadAndFreeMemoryEachInterval()
        {
            var log = new LogMessageStore();
            using (var monitor = new SystemMemoryMonitor(log))
            {
                monitor.MonitoringInterval = TimeSpan.FromMilliseconds(50);
                monitor.Start();
                var end = DateTime.UtcNow.AddSeconds(5);
                while (log.LogMessages.Count < 2 && DateTime.UtcNow < end) Thread.Sleep(20);
            }

            Assert.True(log.LogMessages.Count >= 2);
            string text = log.LogMessages[0].Text;
            // The number pattern accepts both '.' and ',', so the check holds under different
            // number formats.
            Assert.Matches(@"^Speicherauslastung: [\d.,]+%, [\d.,]+ kByte frei$", text);
        }

        [Fact]
        public void HeapUsageIsListedForEveryProcessWithThisOneAmongThem()
        {
            // Single fails if the current process is missing from the list or appears in it twice.
            var self = MemoryUsageInfoCreater.FindAllProcess().Single(p => p.th32ProcessID == (uint)System.Diagnostics.Process.GetCurrentProcess().Id);
            ProcessMemoryInformation own = MemoryUsageInfoCreater.GetMemoryInfoFromProcess(self);
            Assert.Equal(self.Name, own.ProcessName);
            Assert.True(own.HeapMemoryUsage > 0);
            // Heap usage must equal the sum of the block sizes, added up as ulong.
            Assert.Equal(own.HeapInfos.Aggregate(0UL, (sum, h) => sum + h.dwBlockSize), own.HeapMemoryUsage);

            Assert.Contains(MemoryUsageInfoCreater.GetMemoryInfoFromAllProcess(), i => i.ProcessName == self.Name && i.HeapMemoryUsage > 0);
        }
    }
}
