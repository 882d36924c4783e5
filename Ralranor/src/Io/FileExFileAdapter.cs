namespace Ralranor.Io
{
  using System;
  using System.IO;

  using Ralranor.Infrastructure;

  /// <summary>
  /// Adapterklasse, welche den Zugriff auf Dateien mittels der IFile-Schnittstelle
  /// ermöglicht.
  /// </summary>
  public sealed class FileExFileAdapter : IFile
  {
    /// <summary>
    /// The file name is fixed at construction. Every operation works on this name; the adapter
    /// holds no open handle between calls.
    /// </summary>
    private string m_Name;
    /// <summary>
    /// When this stays null, the adapter acts as its own implementation (see
    /// GetProxyImplementation).
    /// </summary>
    private IFile m_ProxyImplementation;
    /// <summary>
    /// May be null; the Logger property supplies a no-op logger on first use.
    /// </summary>
    private Ralranor.Log.ILogger m_Logger;


    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="logger">Optionale Loggersschnittstelle.</param>
    /// <param name="name">Der Dateinamen.</param>
    /// @throws ArgumentNullException Falls der Name null ist.
    public FileExFileAdapter(Ralranor.Log.ILogger logger, string name)
    {
      // Ensure
      if (name == null)
      {
        // Unlike FileEx, the name is not trimmed or checked for invalid characters here, so only
        // null and "" are refused at construction.
        throw new ArgumentNullException("name", "Ungültiger Dateiname");
      }
      if (name.Length <= 0)
      {
        throw new ArgumentException("Ungültiger Dateiname");
      }
      // Verwalte das Ergebnis
      m_Logger = logger;
      m_Name = name;
    } // c'tor


    /// <summary>
    /// Konstrukor.
    /// </summary>
    /// <param name="name">Der Dateinamen.</param>
    /// @throws ArgumentNullException Falls der Name null ist.
    public FileExFileAdapter(string name) : this(null, name)
    {
    } // c'tor


    #region Private Methods


    /// <summary>
    /// Logger.
    /// </summary>
    private Ralranor.Log.ILogger Logger
    {
      // Lazily replaces a null logger with LogNull, so the failure paths can log without null
      // checks. The m_Logger field itself is still read directly in Directory.
      get
      {
        if (m_Logger == null)
        {
          m_Logger = new Ralranor.Log.LogNull();
        }
        return m_Logger;
      }
    } // Logger
    

    /// <summary>
    /// Liefert die Stringrepräsentation des Dateinamens.
    /// </summary>
    /// <returns>Dateiname als String.</returns>
    public override string ToString()
    {
      // Used as the {0} argument in every log message, so failures are logged with the file name.
      return this.Name;
    } // ToString

    /// <summary>
    /// Liefert die Proxyimplementation des Dateinamens.
    /// </summary>
    /// <returns>Proxyimplementation.</returns>
    private IFile GetProxyImplementation()
    {
      // A set proxy redirects Exists, Delete and the FileHelper calls to it, while the time and
      // size calls still go straight to FileEx with this Name.
      if (m_ProxyImplementation == null)
      {
        return this;
      }
      return m_ProxyImplementation;
    } // GetProxyImplementation

    /// <summary>
    /// The full exception text, including the stack trace, is written to the log.
    /// </summary>
    private static string FormatException(Exception ex)
    {
      return ex.ToString();
    } // FormatException
    

    #endregion // "Private Methods"


    #region IFile Member

    /// <summary>
    /// Liefert die effektiv benutzte Implementation. Davon leitet sich die
    /// abgeleitete Interfaceklasse nicht mehr ab. Dieses Interface dient als
    /// Brücke um Coredll, .NET Framework und .NET Compact Framework
    /// zu unterstützen (das .Net Compact Framework unterstützt interfaceübergreifende
    /// Vererbungen nicht). Der Rückgabewert darf nie null sein sondern
    /// höchstens this (immer true für einfache FileImplementation-Klassen).
    /// </summary>
    public IFile EffectiveImplementation
    {
      // Always this adapter, never the proxy; Rename on another adapter tests this to pick the
      // fast move path.
      get
      {
        return this;
      } // EffectiveImplementation
    }

    /// <summary>
    /// Setzt die Proxyimplementation des Dateinamens. Der
    /// Defaultwert ist null und wird so als eigene Implementation benutzt.
    /// </summary>
    public IFile ProxyImplementation
    {
      // Null is accepted and restores the default of using this adapter itself.
      set
      {
        m_ProxyImplementation = value;
      } // ProxyImplementation
    } // ProxyImplementation


    /// <summary>
    /// Das übergeordnete Verzeichnis.
    /// </summary>
    public IDirectory Directory
    {
      get
      {
        // For a name with no directory part, Path.GetDirectoryName returns "", and that value is
        // handed on unchanged.
        return new DirectoryExDirectoryAdapter(m_Logger, Path.GetDirectoryName(m_Name));
      } // Directory
    } // Directory

    /// <summary>
    /// Der Dateiname.
    /// </summary>
    public string Name
    {
      get
      {
        return m_Name;
      } // Name
    } // Name

    /// <summary>
    /// Der Dateiname ohne übergeordnete Verzeichnisse.
    /// </summary>
    public string NameWithoutPath
    {
      get
      {
        // For "C:\data\a.txt" this gives "a.txt".
        return Path.GetFileName(m_Name);
      } // NameWithoutPath
    } // NameWithoutPath

    /// <summary>
    /// Testet, ob die Datei existiert oder nicht.
    /// </summary>
    /// <returns>True wenn die Datei existiert, false, wenn die Datei nicht existiert.</returns>
    public bool Exists()
    {
      // Every error, including access denied, is reported as false; callers cannot tell "missing"
      // apart from "unknown".
      try
      {
        return FileEx.Exists(Name);
      }
      catch
      {
        return false;
      }
    } // Exists

    /// <summary>
    /// Liefert die Größe einer Datei in Bytes.
    /// </summary>
    /// <param name="size">Rückgabeparameter für die Größe der Datei.</param>
    /// <returns>True wenn der Wert ermittelt werden konnte, andernfalls false.</returns>
    public bool GetSize(out long size)
    {
      // Init result
      size = -1;
      // Size starts at -1, so a false result never leaves a plausible size behind.
      bool success;
      try
      {
        // A missing file gives false without logging; only exceptions are logged.
        success = GetProxyImplementation().Exists();
        if (success)
        {
          // The length is read through FileInfoEx, not FileEx.
          FileInfoEx info = new FileInfoEx(Name);
          size = info.Length;
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme bei der Abfrage der Größe von <{0}>:\r\n{1}",
          "FileExFileAdapter.GetSize", this, FormatException(ex));
      }
      return success;
    } // GetSize

    /// <summary>
    /// Liefert die Erstellungszeit der Datei in lokaler Zeit.
    /// </summary>
    /// <param name="time">Rückgabeparameter für die Erstellungszeit.</param>
    /// <returns>True wenn der Wert ermittelt werden konnte, andernfalls false.</returns>
    public bool GetCreationTime(out DateTime time)
    {
      // Init result
      time = DateTime.MinValue;
      // On false the time stays DateTime.MinValue.
      bool success;
      try
      {
        // Existence is asked of the proxy when one is set, but the time is read from this
        // adapter's own name.
        success = GetProxyImplementation().Exists();
        if (success)
        {
          time = FileEx.GetCreationTime(Name);
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme bei der Abfrage der Erstellungszeit von <{0}>:\r\n{1}",
          "FileExFileAdapter.GetCreationTime", this, FormatException(ex));
      }
      return success;
    } // GetCreationTime

    /// <summary>
    /// Setzt die Erstellungszeit der Datei auf lokaler Zeit.
    /// </summary>
    /// <param name="time">Neue Erstellungszeit.</param>
    /// <returns>True wenn der Wert gesetzt werden konnte, andernfalls false.</returns>
    public bool SetCreationTime(DateTime time)
    {
      // Perform
      bool success;
      // A missing file returns false without touching the file system any further.
      try
      {
        success = GetProxyImplementation().Exists();
        if (success)
        {
          FileEx.SetCreationTime(Name, time);
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme beim Setzen der Erstellungszeit von <{0}>:\r\n{1}",
          "FileExFileAdapter.SetCreationTime", this, FormatException(ex));
      }
      // Exit
      return success;
    } // SetCreationTime

    /// <summary>
    /// Liefert die Änderungszeit der Datei in lokaler Zeit.
    /// </summary>
    /// <param name="time">Rückgabeparameter für die Änderungszeit.</param>
    /// <returns>True wenn der Wert ermittelt werden konnte, andernfalls false.</returns>
    public bool GetLastWriteTime(out DateTime time)
    {
      // Init result
      time = DateTime.MinValue;
      // perform
      bool success;
      // On false the time stays DateTime.MinValue.
      try
      {
        success = GetProxyImplementation().Exists();
        if (success)
        {
          time = FileEx.GetLastWriteTime(Name);
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme bei der Abfrage der Änderungszeit von <{0}>:\r\n{1}",
          "FileExFileAdapter.GetLastWriteTime", this, FormatException(ex));
      }
      // Exit
      return success;
    } // GetLastWriteTime

    /// <summary>
    /// Setzt die Änderungszeit der Datei auf lokaler Zeit.
    /// </summary>
    /// <param name="time">Neue Änderungszeit.</param>
    /// <returns>True wenn der Wert gesetzt werden konnte, andernfalls false.</returns>
    public bool SetLastWriteTime(DateTime time)
    {
      // Same pattern as SetCreationTime: the existence check goes through the proxy and failures
      // are logged, not thrown.
      bool success;
      try
      {
        success = GetProxyImplementation().Exists();
        if (success)
        {
          FileEx.SetLastWriteTime(Name, time);
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme beim Setzen der Änderungszeit von <{0}>:\r\n{1}",
          "FileExFileAdapter.SetLastWriteTime", this, FormatException(ex));
      }
      // Exit
      return success;
    } // SetLastWriteTime

    /// <summary>
    /// Liefert die Zugriffszeit der Datei in lokaler Zeit.
    /// </summary>
    /// <param name="time">Rückgabeparameter für die Zugriffszeit.</param>
    /// <returns>True wenn der Wert ermittelt werden konnte, andernfalls false.</returns>
    public bool GetLastAccessTime(out DateTime time)
    {
      // Init result
      time = DateTime.MinValue;
      // Perform
      bool success;
      // On false the time stays DateTime.MinValue.
      try
      {
        success = GetProxyImplementation().Exists();
        if (success)
        {
          time = FileEx.GetLastAccessTime(Name);
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme bei der Abfrage der Zugriffszeit von <{0}>:\r\n{1}",
          "FileExFileAdapter.GetLastAccessTime", this, FormatException(ex));
      }
      // Exit
      return success;
    } // GetLastAccessTime

    /// <summary>
    /// Setzt die Zugriffszeit der Datei auf lokaler Zeit.
    /// </summary>
    /// <param name="time">Neue Zugriffszeit.</param>
    /// <returns>True wenn der Wert gesetzt werden konnte, andernfalls false.</returns>
    public bool SetLastAccessTime(DateTime time)
    {
      // Same pattern as SetCreationTime: existence via the proxy, and exceptions turned into false
      // plus a log entry.
      bool success;
      try
      {
        success = GetProxyImplementation().Exists();
        if (success)
        {
          FileEx.SetLastAccessTime(Name, time);
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme beim Setzen der Zugriffszeit von <{0}>:\r\n{1}",
          "FileExFileAdapter.SetLastAccessTime", this, FormatException(ex));
      }
      return success;
    } // SetLastAccessTime

    /// <summary>
    /// Erstellt eine neue Datei mit dem Namen, welche auf die Methode angewendet
    /// wird.
    /// </summary>
    /// <returns>Der Stream nach erfolgter Erstellung.</returns>
    public Stream Create()
    {
      // Uses the 8192-byte default from FileEx.
      return Create(FileEx.DefaultBufferSize);
    } // Create

    /// <summary>
    /// Erstellt eine neue Datei mit dem Namen und der spezifizierten Puffergrösse, welche
    /// auf die Methode angewendet wird.
    /// </summary>
    /// <returns>Der Stream nach erfolgter Erstellung.</returns>
    /// @throws ArgumentOutOfRangeException Falls bufferSize ungültig ist.
    public Stream Create(int bufferSize)
    {
      // Ensure
      Ensure.ArgumentWithinRange(bufferSize, 1, int.MaxValue, "bufferSize");

      // On failure null is returned and the reason is only in the log; callers must test for null.
      // A buffer size out of range still throws before this point.
      Stream stream = null;
      try
      {
        // Refuses read-only files and missing folders, and overwrites other existing files.
        stream = FileEx.Create(Name, bufferSize);
      }
      catch (Exception ex)
      {
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme beim Erstellen von <{0}>:\r\n{1}",
          "FileExFileAdapter.Create", this, FormatException(ex));
      }
      // Exit
      return stream;
    } // Create

    /// <summary>
    /// Öffnet auf bestehende Datei mit dem Namen, welche auf die Methode angewendet
    /// wird.
    /// </summary>
    /// <returns>Der bestehende Stream.</returns>
    /// @post Der Zugriff erfolgt im Lese- und Schreibmodus, das Öffnen ist exklusiv.
    public Stream Open()
    {
      return Open(FileEx.DefaultBufferSize);
    } // Open

    /// <summary>
    /// Öffnet auf bestehende Datei mit dem Namen und der spezifizierten Puffergrösse,
    /// welche auf die Methode angewendet wird.
    /// </summary>
    /// <param name="bufferSize">Puffergrösse in Bytes.</param>
    /// <returns>Der bestehende Stream.</returns>
    /// @post Der Zugriff erfolgt im Lese- und Schreibmodus, das Öffnen ist exklusiv.
    /// @throws ArgumentOutOfRangeException Falls bufferSize ungültig ist.
    public Stream Open(int bufferSize)
    {
      // Ensure
      Ensure.ArgumentWithinRange(bufferSize, 1, int.MaxValue, "bufferSize");

      // On failure null is returned and the cause is logged.
      Stream stream = null;
      try
      {
        // Exclusive read/write open; the file must already exist.
        stream = FileEx.Open(Name, FileMode.Open, FileAccess.ReadWrite, FileShare.None, bufferSize);
      }
      catch (Exception ex)
      {
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme beim Öffnen von <{0}>:\r\n{1}",
          "FileExFileAdapter.Open", this, FormatException(ex));
      }
      return stream;
    } // Open

    /// <summary>
    /// Kopiert die aktuelle Datei auf die Zieldatei. Beide Dateien müssen
    /// vom selben IFile-Typ sein.
    /// </summary>
    /// <param name="destinationFile">Kopierziel.</param>
    /// <param name="progressVisitor">Optionales Progress- und Abortvisitor-Interface.</param>
    /// <returns>True falls der Kopiervorgang erfolgreich war.</returns>
    public bool CopyTo(IFile destinationFile, IFileOperationProgressVisitor progressVisitor)
    {
      // The result details are discarded; only the bool reaches the caller.
      CopyResultDetails result;
      return CopyTo(destinationFile, progressVisitor, out result);
    } // CopyTo

    /// <summary>
    /// Kopiert die aktuelle Datei auf die Zieldatei. Beide Dateien müssen
    /// vom selben IFile-Typ sein.
    /// </summary>
    /// <param name="destinationFile">Kopierziel.</param>
    /// <param name="progressVisitor">Optionales Progress- und Abortvisitor-Interface.</param>
    /// <param name="resultDetails">Konkreter Rückgabewert.</param>
    /// <returns>True falls der Kopiervorgang erfolgreich war.</returns>
    public bool CopyTo(IFile destinationFile, IFileOperationProgressVisitor progressVisitor,
      out CopyResultDetails resultDetails)
    {
      // The copy starts from the proxy when one is set. The progress visitor is wrapped before
      // use, and a null visitor is handed to CreateIfRequiered unchanged.
      return FileHelper.CopyTo(Logger, GetProxyImplementation(), destinationFile,
        ProgressVisitorSecurityFacade.CreateIfRequiered(progressVisitor),
        out resultDetails);
    } // CopyTo

    /// <summary>
    /// Kopiert den aktuellen Datenstrom in die Datei.
    /// </summary>
    /// <param name="stream">Datenstromquelle.</param>
    /// <param name="progressVisitor">Optionales Progress- und Abortvisitor-Interface.</param>
    /// <returns>True falls der Kopiervorgang erfolgreich war.</returns>
    public bool CopyFrom(Stream stream, IFileOperationProgressVisitor progressVisitor)
    {
      // The result details are discarded; only the bool reaches the caller.
      CopyResultDetails result;
      return CopyFrom(stream, progressVisitor, out result);
    } // CopyFrom

    /// <summary>
    /// Kopiert den aktuellen Datenstrom in die Datei.
    /// </summary>
    /// <param name="stream">Datenstromquelle.</param>
    /// <param name="progressVisitor">Optionales Progress- und Abortvisitor-Interface.</param>
    /// <param name="resultDetails">Konkreter Rückgabewert.</param>
    /// <returns>True falls der Kopiervorgang erfolgreich war.</returns>
    public bool CopyFrom(Stream stream, IFileOperationProgressVisitor progressVisitor, out CopyResultDetails resultDetails)
    {
      // The stream is written into the proxy when one is set; the visitor is wrapped the same way
      // as in CopyTo.
      return FileHelper.CopyFrom(Logger, GetProxyImplementation(), stream,
        ProgressVisitorSecurityFacade.CreateIfRequiered(progressVisitor),
        out resultDetails);
    } // CopyFrom

    /// <summary>
    /// Vergleicht den Inhalt einer Datei mit der aktuellen Datei. Beide Dateien
    /// müssen vom selben IFile-Typ sein.
    /// </summary>
    /// <param name="sourceFile">Zu vergleichende Datei.</param>
    /// <param name="progressVisitor">Optionales Progress- und Abortvisitor-Interface.</param>
    /// <param name="contentIsEqual">Rückgabeparameter für Gleichheit der Dateieninhalte.</param>
    /// <returns>True falls der Vergleichsvorgang erfolgreich war.</returns>
    public bool CompareContent(IFile sourceFile, IFileOperationProgressVisitor progressVisitor,
      out bool contentIsEqual)
    {
      // The result details are discarded.
      CompareContentResultDetails result;
      return CompareContent(sourceFile, progressVisitor, out contentIsEqual, out result);
    } // CompareContent

    /// <summary>
    /// Vergleicht den Inhalt einer Datei mit der aktuellen Datei. Beide Dateien
    /// müssen vom selben IFile-Typ sein.
    /// </summary>
    /// <param name="sourceFile">Zu vergleichende Datei.</param>
    /// <param name="progressVisitor">Optionales Progress- und Abortvisitor-Interface.</param>
    /// <param name="contentIsEqual">Rückgabeparameter für Gleichheit der Dateieninhalte.</param>
    /// <param name="resultDetails">Konkreter Rückgabewert.</param>
    /// <returns>True falls der Vergleichsvorgang erfolgreich war.</returns>
    public bool CompareContent(IFile sourceFile, IFileOperationProgressVisitor progressVisitor,
      out bool contentIsEqual, out CompareContentResultDetails resultDetails)
    {
      // Ensure
      Ensure.ArgumentNotNull(sourceFile, "sourceFile");
      // Perform
      resultDetails = CompareContentResultDetails.Ok;
      // Identical names are treated as equal content without reading either file. The comparison
      // is ordinal and case-sensitive, so "A.txt" and "a.txt" still go through the full
      // comparison.
      bool success = true;
      if (this.Name.Equals(sourceFile.Name))
      {
        contentIsEqual = true;
      }
      else
      {
        // Only different names reach the content comparison, which fills both out parameters
        // itself.
        success = FileHelper.CompareContentParallel(Logger, GetProxyImplementation(),
          sourceFile, ProgressVisitorSecurityFacade.CreateIfRequiered(progressVisitor),
          out contentIsEqual, out resultDetails);
      }
      // Exit
      return success;
    } // CompareContent

    /// <summary>
    /// Benennt die aktuelle Datei auf die Zieldatei um. Beide Dateien müssen
    /// vom selben IFile-Typ sein.
    /// </summary>
    /// <param name="destinationFile">Umbenenn-Ziel.</param>
    /// <returns>True falls der Vorgang erfolgreich war.</returns>
    public bool Rename(IFile destinationFile)
    {
      // Ensure
      Ensure.ArgumentNotNull(destinationFile, "destinationFile");
      // Perform
      bool success = true;
      // Exceptions from either path are logged and turned into false; the method does not throw
      // except for a null destination.
      try
      {
        // The test uses the destination's effective implementation, so a destination reached
        // through another wrapper still takes the native move when it resolves to this adapter
        // type.
        if (destinationFile.EffectiveImplementation is FileExFileAdapter)
        {
          // Case 1: Schnelle Implementation
          FileEx.Move(Name, destinationFile.Name);
        }
        else
        {
          // Case 2: Platformübergreifende Implementation
          CopyResultDetails result;
          // Generic path: copy first and delete the source only after a successful copy, so a
          // failed copy never loses the source. No progress visitor is used here.
          success = FileHelper.CopyTo(Logger, GetProxyImplementation(),
                      destinationFile, null, out result);
          // Lösche Quelldatei
          if (success)
          {
            // The result of Delete is not checked, so a source that cannot be removed still leaves
            // success true, with the failure logged by Delete.
            GetProxyImplementation().Delete();
          }
        }
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme beim Umbenennen von <{0}>:\r\n{1}",
          "FileExFileAdapter.Rename", this, FormatException(ex));
      }
      return success;
    } // Rename

    /// <summary>
    /// Löscht die Datei.
    /// </summary>
    /// <returns>True falls der Vorgang erfolgreich war oder die Datei nicht mehr existierte.</returns>
    public bool Delete()
    {
      // Perform
      bool success = true;
      try
      {
        // A file that no longer exists counts as deleted, because FileEx.Delete drops the
        // not-found case.
        FileEx.Delete(Name);
      }
      catch (Exception ex)
      {
        success = false;
        Logger.AddFormat(Ralranor.Log.LogLevel.Error, "Ausnahme beim Löschen von <{0}>:\r\n{1}",
          "FileExFileAdapter.Delete", this, FormatException(ex));
      }
      // Exit
      return success;
    } // Delete

    #endregion // "IFile Member"
  } // FileExFileAdapter
} // Ralranor.Io
