/*
 * Base for configuration objects saved to and loaded from XML files through ObjectIo, with an RC4
 * transform built from a class constant passed along in both directions. Save stamps the current
 * Version as the stored version and exports the object under its ExportableName; Load imports an
 * object of the runtime type from the file and calls OnConfigurationVersionChanged when stored and
 * current versions differ. ObjectIo's import notifications lift ReadOnly, open the stored version
 * for writing and reset Edited when the import ends.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Ralranor.Io;
using Ralranor.Reflection;
using Ralranor.Security.Cryptography;

namespace Ralranor.Configuration
{
  public abstract class ConfigBase : IObjectIoNotification
  {
    private const string m_CryptKey = "CONFIG-CRYPT-KEY-PLACEHOLDER";

    /// <summary>
    /// Stays -1 until Save sets it or an import writes it.
    /// </summary>
    private int m_FileVersion = -1;

    protected bool m_Edited;
    protected bool m_ImportRunning;
    protected bool m_ReadOnly;
    /// <summary>
    /// Holds the ReadOnly value during an import so OnImportEnd can restore it.
    /// </summary>
    private bool m_ReadOnlySave;

    protected ConfigBase()
    {
    }

    public abstract int Version { get; }
    public abstract string Name { get; }
    public abstract string ReadableName { get; }
    protected abstract string Filename { get; }

    public abstract void Invalidate();

    /// <returns>false, wenn fehler</returns>
    protected abstract bool OnConfigurationFileNotExisting();

    public bool Edited
    {
      get { return m_Edited; }
      set { m_Edited = value; }
    }

    public bool ReadOnly
    {
      get { return m_ReadOnly; }
      set { m_ReadOnly = value; }
    }

    /// <summary>
    /// Written to the file as Version; the setter only accepts values while an import runs, so Save
    /// assigns the field directly.
    /// </summary>
    [ObjectIoInfo("Version")]
    private int FileVersion
    {
      get { return m_FileVersion; }
      set
      {
        if (!m_ImportRunning)
          throw new ConfigException("Wert ist schreibgeschützt",
            "ConfigBase.set_FileVersion");
        m_FileVersion = value;
      }
    }

    protected string ExportableName
    {
      // For example a Name of " my.app " gives "myapp", used both as the export name and inside
      // the file name.
      get { return Name.Trim().Replace(".", ""); }
    }

    protected bool ImportRunning
    {
      get { return m_ImportRunning; }
      set { m_ImportRunning = value; }
    }

    public virtual ConfigBase Load()
    {
      return Load(Filename);
    }

    public ConfigBase Load(string source)
    {
      if (source == null || source.Length == 0)
        throw new ConfigException(string.Format(
          "Ungültige Quelledatei für <{0}>", GetType().FullName), "ConfigBase.Load");
      try
      {
        // A missing file is not an error by itself: the subclass decides through
        // OnConfigurationFileNotExisting, and on success this instance is returned.
        if (FileEx.Exists(source))
        {
          XmlDocument document = new XmlDocument();
          using (FileStreamEx fileStream = new FileStreamEx(source, FileMode.Open,
            FileAccess.Read))
            document.Load(fileStream);
          RC4Transform transform = RC4Transform.CreateDecryptor(m_CryptKey);
          XmlImporter importer = new XmlImporter(document.DocumentElement);
          ObjectIo objectIo = new ObjectIo(importer, transform);
          // Load returns the object produced by the import for the runtime type.
          ConfigBase config = objectIo.Import(GetType(), ExportableName) as ConfigBase;
          if (config.FileVersion != config.Version)
            config.OnConfigurationVersionChanged(config.FileVersion);
          return config;
        }
        if (!OnConfigurationFileNotExisting())
          throw new ConfigException("Konfiguration nicht vorhanden", 
            "ConfigBase.Load");
        return this;
      }
      catch (System.Exception e)
      {
        // Any failure inside the try, including the ConfigException for a missing file, is wrapped
        // with the type name and source path.
        throw new ConfigException(string.Format(
          "Fehler beim Laden der Konfiguration <{0}> aus <{1}>", 
          GetType().FullName, source), "ConfigBase.Load", e);
      }
    }

    public virtual void Save()
    {
      Save(Filename);
    }

    public void Save(string target)
    {
      if (target == null || target.Length == 0)
        throw new ConfigException(string.Format(
          "Ungültige Zieldatei für <{0}>", GetType().FullName), "ConfigBase.Save");

      try
      {
        // Stores the current Version so a later Load can compare it with the running one.
        m_FileVersion = Version;
        XmlDocument document = new XmlDocument();
        // XmlDocument.Save writes the stream in the encoding named by this declaration, here the
        // system default.
        document.AppendChild(document.CreateXmlDeclaration("1.0",
          Encoding.Default.WebName, null));
        XmlElement element = document.CreateElement("Config");
        RC4Transform transform = RC4Transform.CreateEncryptor(m_CryptKey);
        XmlExporter exporter = new XmlExporter(document, element);
        ObjectIo objectIo = new ObjectIo(exporter, transform);
        objectIo.Export(this, ExportableName);
        document.AppendChild(element);
        // FileMode.Create replaces an existing file.
        using(FileStreamEx fileStream = new FileStreamEx(target, FileMode.Create,
          FileAccess.Write))
          document.Save(fileStream);
      }
      catch (System.Exception e)
      {
        throw new ConfigException(string.Format(
          "Fehler beim Speichern der Konfiguration <{0}> in <{1}>",
          GetType().FullName, target), "ConfigBase.Save", e);
      }
    }

    protected string CreateFilename(string directory)
    {
      // For example directory "cfg" and ExportableName "myapp" give "cfg" and "config.myapp.xml"
      // joined by the platform separator.
      return Path.Combine(directory, "config." + ExportableName + ".xml");
    }

    /// <summary>Default-Werte setzen</summary>
    protected virtual void SetDefaults()
    {
    }

    /// <summary>Konfiguration anpassen wenn Versionsnummer nicht übereinstimmt</summary>
    /// <param name="fileVersion">Version der gespeicherten Konfiguration</param>
    protected virtual void OnConfigurationVersionChanged(int fileVersion)
    {
    }

    #region IObjectIoNotification-Member

    public virtual void OnImportStart()
    {
      // The flag opens the FileVersion setter; ReadOnly is saved and cleared for the duration of
      // the import.
      ImportRunning = true;
      m_ReadOnlySave = ReadOnly;
      ReadOnly = false;
    }

    public virtual void OnImportEnd()
    {
      ReadOnly = m_ReadOnlySave;
      ImportRunning = false;
      // A freshly imported configuration counts as unedited.
      Edited = false;
    }

    public virtual void OnExportStart()
    { }

    public virtual void OnExportEnd()
    { }

    #endregion
  }
}
