using System;
using System.IO;

using Ralranor.Log;
using Ralranor.Infrastructure;


namespace Ralranor.Io
{
  /// <summary>
  /// Adapter für Kapslung vom DirectoryEx
  /// </summary>
  public sealed class DirectoryExDirectoryAdapter :
    IDirectory, IComparable
  {
    
    #region member private

    /// <summary>
    /// Full path as passed to the constructor; it is never changed afterwards, so equality and the
    /// hash stay stable for the object's lifetime.
    /// </summary>
    private string       m_Name;
    private ILogger m_Logger;
    
    #endregion

    #region constructor public

    /// <summary>
    /// A null logger is allowed; the Logger property replaces it with a LogNull on first use, so
    /// internal calls never need a null check.
    /// </summary>
    public DirectoryExDirectoryAdapter(ILogger logger, string name)
    {
      if (name == null)
      {
        throw new ArgumentNullException("name", "Ungültiger Verzeichnisname");
      }
      // Only the empty string is rejected here; a name of blanks passes, unlike in ConstructFile
      // and ConstructDirectory, which trim first.
      if (name.Length <= 0)
      {
        throw new ArgumentException("Ungültiger Verzeichnisname");
      }
      
      m_Logger = logger;
      m_Name   = name;
    }


    public DirectoryExDirectoryAdapter(string name) : this(null, name)
    {
    }

    #endregion


    #region private functions

    private static string FormatException(Exception ex)
    {
      return ex.ToString();
    }

    #endregion


    #region public functions

    /// <summary>
    /// Equality is decided by the upper-cased name's hash only, so two paths differing just in case
    /// are equal. Two different names whose hashes collide would also compare equal.
    /// </summary>
    public override bool Equals(Object obj)
    {
      if (obj == null ||
          !(obj is DirectoryExDirectoryAdapter) )
      {
        return false;
      }

      return GetHashCode() == obj.GetHashCode();
    }

    public override int GetHashCode()
    {
      // Never true after construction, since the constructor rejects null; the branch only keeps
      // the hash total.
      if (m_Name == null)
      {
        return 0;
      }

      return m_Name.ToUpper().GetHashCode();
    }

    public override String ToString()
    {
      return Name;
    }

    #endregion
    

    #region Properties
    
    
    /// <summary>
    /// Returns this so that Rename can detect a destination of the same adapter type and use a
    /// system move.
    /// </summary>
    public IDirectory EffectiveImplementation
    {
      get
      {
        return this;
      }
    }

    
    /// <summary>
    /// Logger
    /// </summary>
    public ILogger Logger
    {
      get
      {
        // Lazily substitutes a no-op logger so that every catch block can log without checking for
        // null.
        if (m_Logger == null)
        {
          m_Logger = new LogNull();
        }
        return m_Logger;
      }
      set
      {
        m_Logger = value;
      }
    }


    /// <summary>
    /// Gibt den qualifizierten Verzeichnisnamen zurück
    /// </summary>
    public string Name
    {
      get
      {
        return m_Name;
      }
    }

    
    /// <summary>
    /// Name des Verzeichnisses ohne den Pfad
    /// </summary>
    public string NameWithoutPath
    {
      get
      {
        // For a name ending in a separator this yields an empty string, since Path.GetFileName
        // returns the part after the last separator.
        return Path.GetFileName(m_Name);
      }
    }

    #endregion


    #region IDirectory Members
   
    /// <summary>
    /// Konstruiert eine Datei auf Basis des aktuellen Verzeichnis.
    /// </summary>
    /// <param name="filename">Dateiname.</param>
    public IFile ConstructFile(string filename)
    {
      if (filename == null)
      {
        throw new ArgumentNullException("filename", "Ungültiger Dateiname");
      }
      // Trimmed before the length check, so a name made only of blanks is rejected as empty.
      if (filename.Trim().Length <= 0)
      {
        throw new ArgumentException("Leerer Dateiname", "filename");
      }

      // The new file shares this directory's logger, so log output stays in one place.
      return new FileExFileAdapter(Logger, Path.Combine(Name, filename));
    }
   
    /// <summary>
    /// Konstruiert ein Unterverzeichnis auf Basis des aktuellen
    /// Verzeichnisses.
    /// </summary>
    /// <param name="directory">Verzeichnisname.</param>
    public IDirectory ConstructDirectory(string directory)
    {
      if (directory == null)
      {
        throw new ArgumentNullException("directory", "Ungültiger Verzeichnisname");
      }
      if (directory.Trim().Length <= 0)
      {
        throw new ArgumentException("Leerer Verzeichnisname", "directory");
      }

      return new DirectoryExDirectoryAdapter(Logger, Path.Combine(Name, directory));
    }
    
    /// <summary>
    /// Gibt das Elterverzeichnis des Verzeichnisses zurück. Wenn
    /// das aktuelle Verzeichnis das Hauptverzeichnis ist, dann wird
    /// null zurückgegeben.
    /// </summary>
    public IDirectory GetParentDirectory()
    {
      IDirectory parentDirectory = null;

      try
      {
        string f = Path.GetDirectoryName(Name);
        // Path.GetDirectoryName returns null for a root such as "C:\", which yields null here. An
        // empty result also yields null.
        if (f != null &&
            f.Length > 0)
        {
          parentDirectory = new DirectoryExDirectoryAdapter(Logger, f);
        }
      }
      catch (Exception ex)
      {
        // Any path error ends in null rather than an exception, which is the same result a caller
        // gets at the root.
        parentDirectory = null;

        Logger.AddFormat(LogLevel.Error, FormatException(ex),
          "DirectoryExDirectoryAdapter.GetParentDirectory");
      }

      return parentDirectory;
    }
   
    /// <summary>
    /// Findet alle vorhandenen Dateien im aktuellen Verzeichnis.
    /// </summary>
    /// <param name="files">Array zur Aufnahme der gefundenen Dateien.</param>
    public bool Find(out IFile[] files)
    {
      // "*.*" is passed as the default mask, and DirectoryEx interprets it.
      return Find("*.*", out files);
    }

    /// <summary>
    /// Findet alle vorhandenen Dateien im aktuellen Verzeichnis.
    /// </summary>
    /// <param name="files">Array zur Aufnahme der gefundenen Dateien.</param>
    /// <param name="mask">Suchmaske.</param>
    public bool Find(string mask, out IFile[] files)
    {
      bool ok = true;

      try
      {
        // On failure the out array is empty rather than null, so callers can iterate it without
        // checking.
        string[] finds = DirectoryEx.GetFiles(Name, mask);

        files = new IFile[finds.Length];
        for (int i=0; i<finds.Length; i++)
        {
          files[i] = new FileExFileAdapter(Logger, finds[i]);
        }
      }
      catch (Exception ex)
      {
        files = new IFile[0];
        ok = false;
        // The format "{0}" with the method name as the next argument follows the AddFormat
        // argument order used throughout this class.
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.Find", FormatException(ex));
      }
      return ok;
    }
     
    /// <summary>
    /// Findet alle vorhandenen Verzeichnisse im aktuellen Verzeichnis.
    /// </summary>
    /// <param name="directories">Array zur Aufnahme der gefundenen Verzeichnisse.</param>
    public bool Find(out IDirectory[] directories)
    {
      return Find("*.*", out directories);
    }

    /// <summary>
    /// Findet alle vorhandenen Verzeichnisse im aktuellen Verzeichnis.
    /// </summary>
    /// <param name="mask">Suchmaske.</param>
    /// <param name="directories">Array zur Aufnahme der gefundenen Verzeichnisse.</param>
    public bool Find(string mask, out IDirectory[] directories)
    {
      bool ok = true;

      try
      {
        String[] finds = DirectoryEx.GetDirectories(Name, mask);

        directories = new IDirectory[finds.Length];
        for (int i=0; i<finds.Length; i++)
        {
          directories[i] = new DirectoryExDirectoryAdapter(Logger, finds[i]);
        }
      }
      catch (Exception ex)
      {
        directories = new IDirectory[0];
        ok = false;
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.Find", FormatException(ex));
      }

      return ok;
    }

    /// <summary>
    /// Prüft ob das Verzeichnis vorhanden ist.
    /// </summary>
    public bool Exists()
    {
      try
      {
        // A failing query logs and reports false, so callers cannot tell "missing" from
        // "unreadable".
        return DirectoryEx.Exists(Name);
      }
      catch (Exception ex)
      {
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.Exists", FormatException(ex));
      }

      return false;
    }
   
    /// <summary>
    /// Erzeugt ein neues Verzeichnis mit dem angegebenen Namen.
    /// </summary>
    public bool Create()
    {
      bool ok = true;
      
      try
      {
        DirectoryEx.CreateDirectory(Name);
      }
      catch (Exception ex)
      {
        ok = false;
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.Create", FormatException(ex));
      }
               
      return ok;
    }
    
    /// <summary>
    /// Kopiert den Inhalt in ein anderes Verzeichnis
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="recursive"></param>
    /// <returns></returns>
    public bool CopyTo(IDirectory destination, bool recursive)
    {      
      return DirectoryHelper.Copy(this, destination, recursive);           
    }

    public bool Delete(bool recursive)
    {
      bool ok = true;

      try
      {
        DirectoryEx.Delete(Name, recursive);
      }
      catch (Exception ex)
      {
        ok = false;
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.Delete", FormatException(ex));
      }

      return ok;
    }

    public bool DeleteFiles()
    {
      return DirectoryHelper.DeleteFiles(this);
    }


    /// <summary>
    /// Size stays -1 whenever the query fails or throws, so -1 marks an unknown value.
    /// </summary>
    public bool GetFreeSize(out long size)
    {
      size = -1;

      bool ok;
      try
      {
        ulong freeBytesAvailable, totalNumberOfBytes, totalNumberOfFreeBytes;
        ok = FileIo.GetFreeDiskSpaceEx(
          this.Name, out freeBytesAvailable, out totalNumberOfBytes,
          out totalNumberOfFreeBytes);
        if (ok)
        {
          // The unsigned byte count is cast to long. Values above long.MaxValue would wrap to
          // negative.
          size = (long) freeBytesAvailable;
        }
      }
      catch (Exception ex)
      {
        ok = false;
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.GetFreeSize", FormatException(ex));
      }

      return ok;
    }


    public bool GetVolumeSize(out long size)
    {
      size = -1;

      bool ok;
      try
      {
        ulong freeBytesAvailable, totalNumberOfBytes, totalNumberOfFreeBytes;
        ok = FileIo.GetFreeDiskSpaceEx(
          this.Name, out freeBytesAvailable, out totalNumberOfBytes,
          out totalNumberOfFreeBytes);
        if (ok)
        {
          size = (long) totalNumberOfBytes;
        }
      }
      catch (Exception ex)
      {
        ok = false;
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.GetVolumeSize", FormatException(ex));
      }

      return ok;
    }


    /// <summary>
    /// First the cluster size is read from the volume geometry. If that is not plausible (under 512
    /// or odd), it is estimated by writing one byte and measuring how much free space drops.
    /// </summary>
    public bool GetVolumeBlockSize(out long blockSize)
    {
      blockSize = -1;

      bool ok;
      try
      {
        // zunächst die hardwareseitige Größe versuchen abzufragen
        ulong sectorsPreCluster = 0;
        ulong bytesPerSector = 0;
        ulong freeClusters, totalClusters;
        ok = FileIo.GetFreeDiskSpace(
          this.Name, out sectorsPreCluster, out bytesPerSector, out freeClusters,
          out totalClusters);
        if (ok)
        {
          // Example: 8 sectors per cluster times 512 bytes per sector gives a block size of 4096.
          blockSize = (long)(sectorsPreCluster * bytesPerSector);
          // Rejects geometry results that are under 512 or odd; the fallback estimate then takes
          // over.
          ok = (blockSize >= 512 && (blockSize % 2) == 0);
        }
        if (!ok)
        {
          // von diesem Punkt an handelt es sich um eine Abschätzung
          // der Clustersize. Es wird eine Größe gewählt die größer
          // als der verzögerte Freigabezeitpunkt ist, andernfalls
          // wird der größere der beiden Werte gewählt. Es kann also
          // nur zu einem falsch großen Wert kommen nicht jedoch zu
          // einem falsch kleineren Wert.
          
          // ermittle den freien Speicherplatz
          long firstFreeSpace;
          // If the free space here cannot be read, the later size checks use firstFreeSpace while
          // it is still unassigned. They only run while ok is true, so that path is never reached.
          ok = GetFreeSize(out firstFreeSpace);
                    
          // das vorab ermittelte freigegebene Volumen
          long deltaValue = 0;

          if (ok)
          {
            // und schreibe einzelne Bytes in eine Datei, so dass sich die Werte
            // für den freien Speicherplatz ändern. Zu beachten ist, dass die Werte
            // möglicherweise erst mit einer gewissen Verzögerung aktualisiert werden.
            IFile testFile = ConstructFile("gbs-test.ralranor");
                        
            // A single byte occupies a full cluster, so the free space should drop by exactly one
            // block size.
            using (System.IO.Stream fs = testFile.Create())
            {
              // Example: 10,000,000 bytes free before and 9,995,904 after the write gives 4096.
              fs.WriteByte(0);
            }

            // der nächste Aufruf kann bereits das letzte Byte mit
            // berücksichtigen. Es ist jedoch möglich, dass die
            // Größenanpassung noch nicht wirksam ist
            ok = GetFreeSize(out deltaValue);
          
            // das mindestens blockgroße Testvolumen wieder freigeben
            testFile.Delete();
          }

          // die ermittelte Größe muss mindestens zwei Werten
          // entsprechen: erstens der Clustergröße ausgehend von 512 Bytes
          // (jedoch auch größer wenn die Abgabe verzögert einsetzt) und
          // zweitens muss sich die Clustergröße ohne Rest durch 2 teilen lassen
          ok = ok && !(firstFreeSpace - deltaValue < 512);
          // The difference must be even and at least 512. A delayed free-space update that yields
          // 0 fails the first check, so in that case no block size is reported.
          ok = ok && (firstFreeSpace - deltaValue) % 2 == 0;

          // und übergebe den eigentlich interessierenden Wert in blockSize
          if (ok)
          {
            blockSize = firstFreeSpace - deltaValue;
          }
        }
      }
      catch (Exception ex)
      {
        ok = false;
        Logger.AddFormat(LogLevel.Error, "{0}",
          "DirectoryExDirectoryAdapter.GetVolumeBlockSize", FormatException(ex));
      }

      return ok;
    }
    
    
    /// <summary>
    /// Führt den Inhalt von Quellverzeichnissen zusammen
    /// </summary>
    /// <param name="sourceDirectory1">erstes Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <param name="sourceDirectory2">zweites Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <remarks>
    /// Zu beachten sind folgende Merge-Regeln die im Falle des Namenskonflikts
    /// relevant werden:
    ///   1. Kein Quellverzeichnis angegeben: der Rückgabewert ist true, es ist aber
    ///      zum Zusammenfügen nichts zu tun
    ///   2. Gleiche Quellverzeichnisse angegeben: die Anzahl Dateien wird unverändert übernommen
    ///   3. Eine Datei ist nur im ersten Quellverzeichnis vorhanden: natürlich wird die
    ///      Datei im Zielverzeichnis übernommen.
    ///   4. Eine Datei ist nur im zweiten Quellverzeichnis vorhanden: natürlich wird die
    ///      Datei im Zielverzeichnis übernommen.
    ///   5. Dateien in den Quelverzeichnissen sind inhaltsgleich: es wird eine Datei im
    ///      Zielverzeichnis übernommen
    ///   6. Dateien in den Quelverzeichnissen sind inhaltsungleich: es wird ein Fehler erwartet
    /// </remarks>
    public bool MergeFrom(IDirectory sourceDirectory1, IDirectory sourceDirectory2)
    {
      // Delegates to DirectoryHelper.Merge without progress reporting or result details.
      return DirectoryHelper.Merge(this, sourceDirectory1, sourceDirectory2);
    }


    /// <summary>
    /// Führt den Inhalt von Quellverzeichnissen zusammen
    /// </summary>
    /// <param name="sourceDirectory1">erstes Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <param name="sourceDirectory2">zweites Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <param name="progressVisitor">Fortschrittsanzeige</param>
    /// <param name="resultDetails">Detail-Information über das Ergebnis der Verarbeitung (<code>null</code> sintlos)</param>
    /// <remarks>
    /// Zu beachten sind folgende Merge-Regeln die im Falle des Namenskonflikts
    /// relevant werden:
    ///   1. Kein Quellverzeichnis angegeben: der Rückgabewert ist true, es ist aber
    ///      zum Zusammenfügen nichts zu tun
    ///   2. Gleiche Quellverzeichnisse angegeben: die Anzahl Dateien wird unverändert übernommen
    ///   3. Eine Datei ist nur im ersten Quellverzeichnis vorhanden: natürlich wird die
    ///      Datei im Zielverzeichnis übernommen.
    ///   4. Eine Datei ist nur im zweiten Quellverzeichnis vorhanden: natürlich wird die
    ///      Datei im Zielverzeichnis übernommen.
    ///   5. Dateien in den Quelverzeichnissen sind inhaltsgleich: es wird eine Datei im
    ///      Zielverzeichnis übernommen
    ///   6. Dateien in den Quelverzeichnissen sind inhaltsungleich: es wird ein Fehler erwartet
    /// </remarks>
    public bool MergeFrom(IDirectory sourceDirectory1, IDirectory sourceDirectory2,
      IFileOperationProgressVisitor progressVisitor, out MergeResultDetails resultDetails)
    {
      // The visitor is wrapped before it is handed to the merge. The argument may be null, and the
      // wrapper factory receives it as given.
      return DirectoryHelper.Merge(this, sourceDirectory1, sourceDirectory2,
        ProgressVisitorSecurityFacade.CreateIfRequiered(progressVisitor), out resultDetails);
    }


    /// <summary>
    /// benennt das Verzeichnis um bzw. verschiebt es
    /// </summary>
    /// <param name="destinationDirectory"></param>
    /// <returns></returns>
public bool Rename(IDirectory destinationDirectory)
{
  // The destination type decides the strategy: a system-level move for the same adapter type,
  // otherwise copy followed by delete.
  Ensure.ArgumentNotNull(destinationDirectory, "destinationDirectory");

  try
  {
    if (destinationDirectory.EffectiveImplementation is DirectoryExDirectoryAdapter)
    {
      // im Fall das die zu verschiebende Datei der DirectoryAdapter ist, dann
      // nutze Move auf Systemebene
      DirectoryEx.Move(this.Name, destinationDirectory.Name);
    }
    else
    {
      // im Falle eines anderen Implementation das Kopieren und anschließende Löschen
      // auf File-Ebene kapseln, da andernfalls eine zu restriktive Abhängigkeit
      // zwischen den Files vorliegt (Kopie muss vor 'Move' angelegt werden)
      if (!DirectoryHelper.Copy(this, destinationDirectory, true))
      {
        // A partial copy is not removed here; only a failed delete of the source triggers cleanup
        // of the destination.
        throw new IOException(
          String.Format("Fehler beim kopieren von {0} nach {1}",
          this, destinationDirectory));
      }

      // ansonsten versuche das Ursprungsverzeichnis zu löschen. Im Fehlerfall wird der Quell-
      // Datei ein Löschfehler mitgeteilt und das Zielverzeichnis nach Wiederherstellung der Quelle entfernt
      if (!Delete(true))
      {
        // Aufräumen: Quelle aus dem Ziel wiederherstellen, Ziel nur danach entfernen
        if (DirectoryHelper.Copy(destinationDirectory, this, true))
        {
          destinationDirectory.Delete(true);
        }

        // und anschließend Ausnahme auslösen
        throw new IOException(
          String.Format("Fehler beim löschen des Quellverzeichnis {0}", this));
      }
    }
  }
  catch (Exception ex)
  {
    // Every failure, including the IOExceptions thrown just above, ends in a log entry and a false
    // return; Rename never throws after the argument check.
    this.Logger.AddFormat(LogLevel.Error,
      "Ausnahme beim Umbenennen von <{0}>:\r\n{1}",
      "DirectoryExDirectoryAdapter.Rename",
      this, FormatException(ex));
    return false;
  }

  return true;
}

    #endregion
    
    
    #region IComparable Members

    /// <summary>
    /// Only equality is expressed: non-equal objects always return -1, so this order is not
    /// symmetric and unsuitable for sorting.
    /// </summary>
    public int CompareTo(Object obj)
    {
      if (!this.Equals(obj))
      {
        return -1;
      }
      return 0;
    }

    #endregion
  }
}
