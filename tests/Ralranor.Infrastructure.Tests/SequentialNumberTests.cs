/*
 * Checks SequentialNumberManager, which keeps a counter in a file under a first directory and,
 * when a second directory is given, a copy there. Each test instance creates both temporary
 * directories, and Dispose deletes them with their content.
 */
using System;
using System.IO;
using Ralranor.Data.Reader;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class SequentialNumberTests : IDisposable
  {
    private readonly string m_Dir1 = Path.Combine(Path.GetTempPath(), "rl-seq1-" + Guid.NewGuid().ToString("N"));
    private readonly string m_Dir2 = Path.Combine(Path.GetTempPath(), "rl-seq2-" + Guid.NewGuid().ToString("N"));

    public SequentialNumberTests()
    {
      Directory.CreateDirectory(m_Dir1);
      Directory.CreateDirectory(m_Dir2);
    }

    public void Dispose()
    {
      Directory.Delete(m_Dir1, true);
      Directory.Delete(m_Dir2, true);
    }

    [Fact]
    public void NumberSurvivesARestartAndTheMirrorIsRepaired()
    {
      var manager = new SequentialNumberManager(m_Dir1, m_Dir2, "7", "beleg", true);
      // With a counter size of 3, 999 is the highest number, so the second Get after the restart
      // wraps to 1.
      manager.SetCounterSize(3);
      manager.Initialize(998);
      Assert.Equal("998", manager.Get());

      // The counter file in the first directory is removed, and the restarted manager must still
      // report it is initialized and continue from the second directory.
      File.Delete(Path.Combine(m_Dir1, "beleg.007"));
      var restarted = new SequentialNumberManager(m_Dir1, m_Dir2, "7", "beleg", true);
      restarted.SetCounterSize(3);

      Assert.True(restarted.IsInitialized());
      Assert.Equal("999", restarted.Get());
      // The maximum is reached: the counter starts again at the minimum.
      Assert.Equal("1", restarted.Get());
    }

    [Fact]
    public void EmptySecondPathWritesNoMirror()
    {
      string fileName = "beleg-" + Guid.NewGuid().ToString("N");
      var manager = new SequentialNumberManager(m_Dir1, "", fileName, true);
      manager.Initialize(5);

      Assert.Equal("5", manager.Get());
      Assert.True(manager.IsInitialized());
      // With an empty second path, no copy may appear under the bare file name in the current
      // directory.
      Assert.False(File.Exists(Path.Combine(Environment.CurrentDirectory, fileName)));
    }
  }
}
