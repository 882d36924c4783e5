using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

using Win32FileAttributeData = Ralranor.Native.WinApi.Win32FileAttributeData;

namespace Ralranor.Io
{
  /// <summary>
  /// Kapselt Informationen über ein Dateisystemobjekt
  /// wie z.B. eine Datei oder ein Verzeichnis.
  /// </summary>
  [Serializable]
  public abstract class FileSystemInfoEx :
    MarshalByRefObject, ISerializable
  {
    #region member private

    /// <summary>
    /// qualifizierter Name des Objektes
    /// </summary>
    private String                 m_FullPath;
    
    /// <summary>
    /// ursprünglicher Name des Objektes
    /// </summary>
    private string                 m_OriginalPath;
    
    /// <summary>
    /// Attribute des Objektes
    /// </summary>
    private Win32FileAttributeData m_AttributeData;

    /// <summary>
    /// Flag, ob die Attribute des Objektes gültig sind
    /// </summary>
    private bool                   m_AttributeDataValid;

    /// <summary>
    /// Flag, ob der gespeicherte Zustand gültig ist
    /// </summary>
    private bool                   m_Valid;

    #endregion

    #region constructor protected

    /// <summary>
    /// Konstruktor
    /// </summary>
    protected FileSystemInfoEx()
    {
      m_FullPath = null;
    }


    /// <summary>
    /// Konstruktor für den Import von serialisierten Bindungsdaten.
    /// </summary>
    /// <param name="info">serialisierte Daten</param>
    /// <param name="context">Kontextinformationen</param>
    protected FileSystemInfoEx(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info", "Ungültige Serialisierungsinformationen");
      }

      // Only the two paths are restored. The attribute cache starts out invalid, so the first
      // access reads it fresh.
      m_FullPath     = info.GetString("FullPath");
      m_OriginalPath = info.GetString("OriginalPath");
    }

    #endregion


    #region meinen Leser (Schnittstelle)

    /// <summary>
    /// Beschreibt die Datei- oder Verzeichnis existiert.
    /// </summary>
    public abstract bool Exists {get;}
    
    /// <summary>
    /// Datei- oder Verzeichnisname ohne den Pfad.
    /// </summary>
    public abstract String Name {get;}

    /// <summary>
    /// Löscht die Datei bzw. das Verzeichnis.
    /// </summary>
    public abstract void Delete();
    
    /// <summary>
    /// Erweiterung der Datei.
    /// </summary>
    public String Extension
    {
      get
      {
        return Path.GetExtension(Name);
      }
    }

    /// <summary>
    /// Gibt den qualifizierten Pfad zurück. Achtung: bei Kurznamen wird
    /// auch bei der Systemausgabe häufig nur der Kurzname zurückgegeben
    /// </summary>
    public virtual String FullName
    {
      get
      {
        return m_FullPath;
      }
    }
    
    /// <summary>
    /// Attribute der Datei.
    /// </summary>
    public FileAttributes Attributes
    {
      get
      {
        Refresh(false);
        
        if (!this.AttributeDataValid)
        {
          // Returns -1 as a sentinel cast to FileAttributes when the attributes cannot be read.
          // That value has every flag bit set, including Directory.
          return (FileAttributes)(-1);
        }
        
        return this.AttributeData.Attributes;
      }
      set
      {
        int error;
        if (!FileIo.SetFileAttributes(FullName, value, out error))
        {
          throw FileIo.GetException(FullName, error, "FileSystemInfoEx.set_Attributes");
        }
        
        Refresh(true);
      }
    }
    
    /// <summary>
    /// Zeit der Dateierstellung
    /// </summary>
    public DateTime CreationTime
    {
      get
      {
        Refresh(false);

        if (!AttributeDataValid)
        {
          // The file time 0 (1601-01-01 UTC, converted to local time) marks an unreadable time and
          // is returned instead of an exception.
          return DateTime.FromFileTime(0);
        }

        return AttributeData.CreationTime;
      }
      set
      {
        int error;

        // If the attributes cannot be read, the -1 sentinel includes the Directory bit, so the
        // directory branch is taken.
        if ( (Attributes & FileAttributes.Directory)
          == FileAttributes.Directory)
        {
          if (!FileIo.SetCreationTimeDirectory(this.FullName, value, out error))
          {
            throw FileIo.GetException(FullName, error, "FileSystemInfoEx.set_CreationTime");
          }
        }
        else
        {
          if (!FileIo.SetCreationTime(this.FullName, value, out error))
          {
            throw FileIo.GetException(FullName, error, "FileSystemInfoEx.set_CreationTime");
          }
        }
        
        Refresh(true);
      }
    }
    
    /// <summary>
    /// Zeit des letzten Zugriffs
    /// </summary>
    public DateTime LastAccessTime
    {
      get
      {
        Refresh(false);
        
        if (!AttributeDataValid)
        {
          return DateTime.FromFileTime(0);
        }

        return AttributeData.LastAccessTime;
      }
      set
      {
        int error;
        
        if ( (Attributes & FileAttributes.Directory)
          == FileAttributes.Directory)
        {
          if (!FileIo.SetLastAccessTimeDirectory(this.FullName, value, out error))
          {
            throw FileIo.GetException(FullName, error, "FileSystemInfoEx.set_LastAccessTime");
          }
        }
        else
        {
          if (!FileIo.SetLastAccessTime(this.FullName, value, out error))
          {
            throw FileIo.GetException(FullName, error, "FileSystemInfoEx.set_LastAccessTime");
          }
        }
        
        Refresh(true);
      }
    }
    
    /// <summary>
    /// Zeit des letzten Schreibzugriffs
    /// </summary>
    public DateTime LastWriteTime
    {
      get
      {
        Refresh(false);
        
        if (!AttributeDataValid)
        {
          return DateTime.FromFileTime(0);
        }

        return AttributeData.LastWriteTime;
      }
      set
      {
        int error;

        if ( (Attributes & FileAttributes.Directory)
          == FileAttributes.Directory)
        {
          if (!FileIo.SetLastWriteTimeDirectory(this.FullName, value, out error))
          {
            throw FileIo.GetException(FullName, error, "FileSystemInfoEx.set_LastWriteTime");
          }
        }
        else
        {
          if (!FileIo.SetLastWriteTime(this.FullName, value, out error))
          {
            throw FileIo.GetException(FullName, error, "FileSystemInfoEx.set_LastWriteTime");
          }
        }
        
        Refresh(true);
      }
    }

    /// <summary>
    /// Zeit der Dateierstellung
    /// </summary>
    [ComVisible(false)]
    public DateTime CreationTimeUtc
    {
      get
      {
        return CreationTime.ToUniversalTime ();
      }
      set
      {
        // Converted to local time because the underlying setter takes local time.
        CreationTime = value.ToLocalTime ();
      }
    }

    /// <summary>
    /// Zeit des letzten Zugriffs
    /// </summary>
    [ComVisible(false)]
    public DateTime LastAccessTimeUtc
    {
      get
      {
        return LastAccessTime.ToUniversalTime ();
      }
      set
      {
        LastAccessTime = value.ToLocalTime ();
      }
    }

    /// <summary>
    /// Zeit des letzten Schreibzugriffs
    /// </summary>
    [ComVisible(false)]
    public DateTime LastWriteTimeUtc
    {
      get
      {
        return LastWriteTime.ToUniversalTime ();
      }
      set
      {
        LastWriteTime = value.ToLocalTime ();
      }
    }

    #endregion


    #region properties protected

    protected String FullPath
    {
      get
      {
        return m_FullPath;
      }
      set
      {
        m_FullPath = value;
      }
    }
    
    protected string OriginalPath
    {
      get
      {
        return m_OriginalPath;
      }
      set
      {
        m_OriginalPath = value;
      }
    }
    
    protected Win32FileAttributeData AttributeData
    {
      get
      {
        return m_AttributeData;
      }
    }
    
    protected bool AttributeDataValid
    {
      get
      {
        return m_AttributeDataValid;
      }
    }

    #endregion


    #region public functions

    public void Refresh()
    {
      Refresh(true);
    }

    #endregion


    #region internal functions

    /// <summary>
    /// Veranlasst eine Aktualisierung der Objektinformationen.
    /// </summary>
    internal void Refresh(bool force)
    {
      // Without force, the attributes are fetched once and then cached. A missing file is cached
      // as "invalid" too, so later changes stay unseen until Refresh() is called.
      if (!m_Valid || force)
      {
        int last_error;
        m_AttributeDataValid = FileIo.GetFileAttributeData(FullName,
          out m_AttributeData, out last_error);
        m_Valid = true;
      }
    }
    
    /// <summary>
    /// Handler für die Aktualisierung der Objektinformationen.
    /// Kann von abgeleiteten Klassen (DirectoryInfo/FileInfo) zur erforderlichen
    /// Vervollständigung genutzt werden.
    /// </summary>
    internal virtual void OnRefresh()
    {
    }

    /// <summary>
    /// Prüft einen Pfad auf ungültige Zeichen.
    /// </summary>
    internal void CheckPath(String path)
    {
      if (path == null)
      {
        throw new ArgumentNullException("path");
      }
      if (path.IndexOfAny(Path.InvalidPathChars) != -1)
      {
        throw new ArgumentException("Ungültiger Pfad", "path");
      }
    }

    #endregion


    #region ISerializeable Member

    /// <summary>
    /// Serialisiert die Daten.
    /// </summary>
    /// <param name="info">serialisierte Daten.</param>
    /// <param name="context">Kontextinfos.</param>
    [ComVisible(false)]
    public virtual void GetObjectData(
      SerializationInfo info,
      StreamingContext context)
    {
      // The keys must match those read by the serialization constructor. The cached attributes are
      // not stored.
      info.AddValue("OriginalPath", m_OriginalPath, typeof(String));
      info.AddValue("FullPath",     m_FullPath,     typeof(String));
    }

    #endregion
  }
}
