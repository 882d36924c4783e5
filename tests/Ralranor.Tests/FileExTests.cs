/*
 * Tests the file helpers against the real file system: missing paths and byte-range locks. Each
 * test works in a unique temporary directory or file and deletes it in finally. Existence checks
 * on missing paths return false, while listing a missing directory or opening a missing file
 * throws.
 */
using System;
using System.IO;
using Ralranor.Io;
using Xunit;

namespace Ralranor.Tests
{
    public class FileExTests
    {
        [Fact]
        public void MissingFilesAndFoldersGiveTheMatchingAnswers()
        {
            // The GUID makes the directory name unique, so parallel or repeated runs never share
            // it.
            string directory = Path.Combine(Path.GetTempPath(), "RalranorFileExTest" + Guid.NewGuid().ToString("N"));
            string missingDirectory = Path.Combine(directory, "missing");
            Directory.CreateDirectory(directory);
            try
            {
                Assert.False(FileEx.Exists(Path.Combine(directory, "missing.log")));
                // A missing parent directory still gives false, not an exception.
                Assert.False(FileEx.Exists(Path.Combine(missingDirectory, "missing.log")));
                Assert.False(DirectoryEx.Exists(missingDirectory));
                // An existing directory with no matching files gives an empty result, but a
                // missing one throws.
                Assert.Empty(DirectoryEx.GetFiles(directory, "*.log"));
                Assert.Throws<DirectoryNotFoundException>(() => DirectoryEx.GetFiles(missingDirectory, "*.log"));
                Assert.Throws<FileNotFoundException>(() => new FileStreamEx(Path.Combine(directory, "missing.log"), FileMode.Open, FileAccess.Read));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void ALockedRangeRefusesAnotherStreamsLockUntilItIsUnlocked()
        {
            string file = Path.GetTempFileName();
            try
            {
                // FileShare.ReadWrite lets both streams open the same file at once, so they can
                // compete for locks.
                using (var first = new FileStreamEx(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                using (var second = new FileStreamEx(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    // The lock covers bytes 0–100 of a temporary file that is still empty. The
                    // range can extend past the end of the file.
                    first.Lock(0, 100);
                    // The range 50–60 overlaps the first lock. ThrowsAny also accepts subclasses
                    // of IOException.
                    Assert.ThrowsAny<IOException>(() => second.Lock(50, 10));
                    first.Unlock(0, 100);
                    second.Lock(50, 10);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
