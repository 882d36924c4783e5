/*
 * Builds objects from Nini-format XML bindings through StandardObjectFactory and
 * NiniConfigurationBinder. The constructor writes main.xml, whose Includes section names
 * bindings.xml, into a fresh temporary directory. Each test registers the binder with the factory,
 * loads main.xml from that directory and asks the factory for objects by section name. Dispose
 * removes the directory with both files.
 */
using System;
using System.IO;
using Ralranor.Scheduler;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class ObjectFactoryTests : IDisposable
  {
    private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "rl-factory-" + Guid.NewGuid().ToString("N"));

    public ObjectFactoryTests()
    {
      Directory.CreateDirectory(m_Dir);
      // The include names bindings.xml without a path, and the tests pass m_Dir to LoadFromXml, so
      // it is expected next to main.xml.
      File.WriteAllText(Path.Combine(m_Dir, "main.xml"),
        "<Nini><Section Name=\"Includes\"><Key Name=\"1\" Value=\"bindings.xml\" /></Section></Nini>");
      // Quoted values such as 'Backup' are literal arguments, while the unquoted Arguments value
      // Clock names another section. Property:AppName sets the AppName property, and Mode
      // Singleton marks Clock as shared.
      File.WriteAllText(Path.Combine(m_Dir, "bindings.xml"),
        "<Nini>" +
        "<Section Name=\"Clock\"><Key Name=\"Type\" Value=\"Ralranor.CurrentTimeProvider, Ralranor\" /><Key Name=\"Mode\" Value=\"Singleton\" /></Section>" +
        "<Section Name=\"Jobs\"><Key Name=\"Type\" Value=\"Ralranor.Scheduler.JobCollection, Ralranor\" /><Key Name=\"Arguments\" Value=\"Clock\" /></Section>" +
        "<Section Name=\"Backup\"><Key Name=\"Type\" Value=\"Ralranor.Scheduler.JobInfo, Ralranor\" />" +
        "<Key Name=\"Arguments\" Value=\"'Backup', '2026-01-02T03:04:05'\" /><Key Name=\"Property:AppName\" Value=\"'backup.exe'\" /></Section>" +
        "<Section Name=\"Text\"><Key Name=\"Type\" Value=\"System.Text.StringBuilder, mscorlib\" /><Key Name=\"Arguments\" Value=\"'Hallo'\" /></Section>" +
        "</Nini>");
    }

    public void Dispose()
    {
      Directory.Delete(m_Dir, true);
    }

    [Fact]
    public void BuildsBoundObjectsWithArgumentsPropertiesReferencesAndSingletons()
    {
      var factory = new StandardObjectFactory();
      var binder = new NiniConfigurationBinder(factory);
      factory.AddBinder(binder);
      binder.LoadFromXml(m_Dir, "main.xml");

      JobInfo backup = factory.Get<JobInfo>("Backup");
      Assert.Equal("Backup", backup.JobName);
      Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), backup.Time);
      Assert.Equal("backup.exe", backup.AppName);
      // Backup has no Singleton mode, so each Get builds a new JobInfo, while Clock hands back the
      // same instance.
      Assert.NotSame(backup, factory.Get<JobInfo>("Backup"));
      Assert.Same(factory.Get<ITimeProvider>("Clock"), factory.Get<ITimeProvider>("Clock"));
      Assert.NotNull(factory.Get<JobCollection>("Jobs"));
      Assert.Throws<ActivationException>(() => factory.Get<object>("Unknown"));
    }

    [Fact]
    public void PicksTheConstructorWhoseParameterTypesFitAmongOnesWithTheSameCount()
    {
      var factory = new StandardObjectFactory();
      var binder = new NiniConfigurationBinder(factory);
      factory.AddBinder(binder);
      binder.LoadFromXml(m_Dir, "main.xml");

      // StringBuilder has StringBuilder(int capacity) and StringBuilder(string value).
      Assert.Equal("Hallo", factory.Get<System.Text.StringBuilder>("Text").ToString());
    }
  }
}
