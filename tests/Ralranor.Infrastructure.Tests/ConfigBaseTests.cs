/*
 * Checks that a ConfigBase subclass saves its attributed properties to an XML file and loads them
 * back, with encrypted values hidden in the file and dates surviving a changed time separator. It
 * also checks that ApplicationConfig returns the caller's default for a stored value that is no
 * number. Each test instance gets its own temporary file name, and Dispose deletes that file.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using Ralranor.Configuration;
using Ralranor.Reflection;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class ConfigBaseTests : IDisposable
  {
    /// <summary>
    /// Properties marked with ObjectIoInfo are the ones Save and Load carry, and those with
    /// EncryptObject.Yes must not show up in clear text in the file.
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

      [ObjectIoInfo("Password", ObjectIoInfoAttribute.EncryptObject.Yes)]
      public string Password { get; set; }

      [ObjectIoInfo("Names", typeof(string))]
      public ArrayList Names { get; set; }

      [ObjectIoInfo("Revision")]
      public DateTime Revision { get; set; }

      [ObjectIoInfo("Service", ObjectIoInfoAttribute.EncryptObject.Yes)]
      public DateTime Service { get; set; }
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
      // The password is stored encrypted, so its clear text must not appear anywhere in the XML.
      Assert.DoesNotContain("geheim", xml);

      // Load runs on a fresh instance and its result is cast, so every value compared below comes
      // from the file.
      var loaded = (DeviceConfig)new DeviceConfig().Load(m_File);
      Assert.Equal("Bahnhof", loaded.Station);
      Assert.Equal(15471, loaded.Port);
      Assert.Equal(TimeSpan.FromMinutes(5), loaded.Interval);
      Assert.Equal("geheim", loaded.Password);
      Assert.Equal(new object[] { "Lok 1", "Lok 2" }, loaded.Names.ToArray());
      Assert.False(loaded.Edited);
    }

    [Fact]
    public void DatesSavedUnderAnotherTimeSeparatorLoadBack()
    {
      // The invariant culture is read-only, so a clone is changed; under it 08:15:30 formats as
      // 08.15.30, and both the plain and the encrypted date must still read back exactly.
      var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
      culture.DateTimeFormat.TimeSeparator = ".";
      CultureInfo saved = Thread.CurrentThread.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = culture;
      try
      {
        new DeviceConfig { Revision = new DateTime(2026, 3, 2, 8, 15, 30), Service = new DateTime(2026, 4, 1, 6, 0, 0) }.Save(m_File);

        var loaded = (DeviceConfig)new DeviceConfig().Load(m_File);
        Assert.Equal(new DateTime(2026, 3, 2, 8, 15, 30), loaded.Revision);
        Assert.Equal(new DateTime(2026, 4, 1, 6, 0, 0), loaded.Service);
      }
      finally
      {
        // The culture belongs to the whole thread, so it is put back even when an assertion fails;
        // otherwise later tests on this thread would see it.
        Thread.CurrentThread.CurrentCulture = saved;
      }
    }

    [Fact]
    public void AnApplicationValueThatIsNoNumberReadsAsTheDefault()
    {
      var config = new Ralranor.Applications.ApplicationConfig(m_File);
      config.StoreValue("Anzeige", "Breite", "breit");
      config.StoreValue("Anzeige", "Hoehe", 600);

      // 'breit' is no number, so the default 800 comes back, while Hoehe holds 600 and its default
      // 0 goes unused.
      Assert.Equal(new[] { 800, 600 }, new[] { config.GetValue("Anzeige", "Breite", 800), config.GetValue("Anzeige", "Hoehe", 0) });
      // The same fallback holds for an unsigned default.
      Assert.Equal(7u, config.GetValue("Anzeige", "Breite", 7u));
    }
  }
}
