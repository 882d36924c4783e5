/*
 * Saves a ConfigBase subclass to a temporary XML file and loads it into a fresh instance. It
 * checks that each attributed property survives and that the encrypted value does not appear in
 * clear text in the file. The class implements IDisposable so that xUnit deletes the file after
 * the test.
 */
using System;
using System.Collections;
using System.IO;
using Ralranor.Configuration;
using Ralranor.Reflection;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class ConfigBaseTests : IDisposable
  {
    /// <summary>
    /// Properties marked with ObjectIoInfo are the ones written and read. Filename returns null
    /// because the test passes an explicit path to both Save and Load.
    /// </summary>
    private class DeviceConfig : ConfigBase
    {
      public override int Version { get { return 2; } }
      public override string Name { get { return "Device.Test"; } }
      public override string ReadableName { get { return "Gerät"; } }
      protected override string Filename { get { return null; } }
      public override void Invalidate() { }
      protected override bool OnConfigurationFileNotExisting() { return true; }

      [ObjectIoInfo("Station")]
      public string Station { get; set; }

      [ObjectIoInfo("Port")]
      public int Port { get; set; }

      [ObjectIoInfo("Interval")]
      public TimeSpan Interval { get; set; }

      /// <summary>
      /// With EncryptObject.Yes the file must not contain the password text, yet Load has to give
      /// the original value back.
      /// </summary>
      [ObjectIoInfo("Password", ObjectIoInfoAttribute.EncryptObject.Yes)]
      public string Password { get; set; }

      /// <summary>
      /// The element type string tells the loader what to create for each ArrayList entry, since
      /// the list itself carries no element type.
      /// </summary>
      [ObjectIoInfo("Names", typeof(string))]
      public ArrayList Names { get; set; }
    }

    private readonly string m_File = Path.Combine(Path.GetTempPath(), "rl-config-" + Guid.NewGuid().ToString("N") + ".xml");

    public void Dispose()
    {
      File.Delete(m_File);
    }

    [Fact]
    public void SavesToXmlAndLoadsItBackWithTheEncryptedValueHidden()
    {
      var config = new DeviceConfig
      {
        Station = "Bahnhof", Port = 15471, Interval = TimeSpan.FromMinutes(5),
        Password = "geheim", Names = new ArrayList { "Lok 1", "Lok 2" }
      };
      config.Save(m_File);

      string xml = File.ReadAllText(m_File);
      Assert.Contains("Bahnhof", xml);
      Assert.DoesNotContain("geheim", xml);

      var loaded = (DeviceConfig)new DeviceConfig().Load(m_File);
      Assert.Equal("Bahnhof", loaded.Station);
      Assert.Equal(15471, loaded.Port);
      Assert.Equal(TimeSpan.FromMinutes(5), loaded.Interval);
      Assert.Equal("geheim", loaded.Password);
      Assert.Equal(new object[] { "Lok 1", "Lok 2" }, loaded.Names.ToArray());
      // A freshly loaded configuration counts as unedited, even though Load set every property.
      Assert.False(loaded.Edited);
    }
  }
}
