/*
 * Checks the Ralranor.Io file wrappers against real files: existence checks and missing-path
 * exceptions, byte-range locks between two streams on one file, mixing reads and writes through a
 * small 8-byte buffer, and an overwriting copy whose source is missing. Each test works in its own
 * temporary file or folder and deletes it in a finally block, so a failed assertion still cleans
 * up.
 */
using System;
using System.IO;
using System.Linq;
using Ralranor.Io;
using Xunit;

namespace Ralranor.Tests
{
    public class FileExTests
    {
        [Fact]
        public void MissingFilesAndFoldersGiveTheMatchingAnswers()
        {
            // The Guid in "N" form makes the folder name unique, so parallel or repeated runs
            // never share a folder.
            string directory = Path.Combine(Path.GetTempPath(), "RalranorFileExTest" + Guid.NewGuid().ToString("N"));
            string missingDirectory = Path.Combine(directory, "missing");
            Directory.CreateDirectory(directory);
            try
            {
                Assert.False(FileEx.Exists(Path.Combine(directory, "missing.log")));
                // A file under a folder that does not exist must also give false rather than
                // throw.
                Assert.False(FileEx.Exists(Path.Combine(missingDirectory, "missing.log")));
                Assert.False(DirectoryEx.Exists(missingDirectory));
                Assert.Empty(DirectoryEx.GetFiles(directory, "*.log"));
                // For an existing empty folder GetFiles returns an empty result, but for a missing
                // folder it throws.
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
            // GetTempFileName creates an empty file, which is why FileMode.Open succeeds below.
            string file = Path.GetTempFileName();
            try
            {
                // Both streams allow shared ReadWrite access, so opening the second one succeeds
                // and only the range lock can conflict.
                using (var first = new FileStreamEx(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                using (var second = new FileStreamEx(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    first.Lock(0, 100);
                    // Bytes 50 to 59 fall inside the 0 to 99 range held by the first stream;
                    // ThrowsAny also accepts subclasses of IOException.
                    Assert.ThrowsAny<IOException>(() => second.Lock(50, 10));
                    first.Unlock(0, 100);
                    // Succeeds only if Unlock really released the range.
                    second.Lock(50, 10);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReadingAgainAfterAnOverwriteAndFlushContinuesAtPosition()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 });
                // Trace: reading 2 bytes moves Position to 2, writing AA BB covers bytes 2 and 3,
                // and the next read must return the file's bytes 4 and 5 and leave Position at 6.
                using (var stream = new FileStreamEx(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 8))
                {
                    var read = new byte[2];
                    stream.Read(read, 0, 2);
                    stream.Write(new byte[] { 0xAA, 0xBB }, 0, 2);
                    stream.Flush();
                    stream.Read(read, 0, 2);
                    Assert.Equal(new byte[] { 4, 5 }, read);
                    Assert.Equal(6, stream.Position);
                }
                // The file holds the overwrite at offsets 2 and 3, and bytes 4 and 5 are
                // unchanged.
                Assert.Equal(new byte[] { 0, 1, 0xAA, 0xBB, 4, 5 }, File.ReadAllBytes(file).Take(6).ToArray());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AWriteLargerThanTheBufferAfterAReadLandsAtPosition()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, new byte[20]);
                using (var stream = new FileStreamEx(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 8))
                {
                    stream.Read(new byte[2], 0, 2);
                    // The 10 bytes are more than the 8 passed to the constructor and must land at
                    // offsets 2 to 11, right after the two bytes read.
                    stream.Write(Enumerable.Repeat((byte)7, 10).ToArray(), 0, 10);
                }
                byte[] content = File.ReadAllBytes(file);
                Assert.Equal(20, content.Length);
                // Length stays 20 and the 7s fill exactly offsets 2 to 11, with zeros on both
                // sides.
                Assert.Equal(new byte[] { 0, 0, 7, 7, 7, 7, 7, 7, 7, 7, 7, 7, 0, 0 }, content.Take(14).ToArray());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CopyToWithOverwriteKeepsTheDestinationWhenTheSourceIsMissing()
        {
            string destination = Path.GetTempFileName();
            try
            {
                File.WriteAllText(destination, "Fahrplan");
                // The Guid makes sure the source file does not exist.
                var source = new FileInfoEx(Path.Combine(Path.GetTempPath(), "missing" + Guid.NewGuid().ToString("N") + ".txt"));
                Assert.Throws<FileNotFoundException>(() => source.CopyTo(destination, true));
                // Even with overwrite set to true, the failed copy must leave the destination's
                // text as it was.
                Assert.Equal("Fahrplan", File.ReadAllText(destination));
            }
            finally
            {
                File.Delete(destination);
            }
        }
    }
}
