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
            string directory = Path.Combine(Path.GetTempPath(), "RalranorFileExTest" + Guid.NewGuid().ToString("N"));
            string missingDirectory = Path.Combine(directory, "missing");
            Directory.CreateDirectory(directory);
            try
            {
                Assert.False(FileEx.Exists(Path.Combine(directory, "missing.log")));
                Assert.False(FileEx.Exists(Path.Combine(missingDirectory, "missing.log")));
                Assert.False(DirectoryEx.Exists(missingDirectory));
                Assert.Empty(DirectoryEx.GetFiles(directory, "*.log"));
                Assert.Throws<DirectoryNotFoundException>(() => DirectoryEx.GetFiles(missingDirectory, "*.log"));
                Assert.Throws<FileNotFoundException>(() => new FileStreamEx(Path.Combine(directory, "missing.log"), FileMode.Open, FileAccess.Read));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
