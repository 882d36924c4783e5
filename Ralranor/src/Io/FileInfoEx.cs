using System;
using System.IO;
#if !PocketPC
using Microsoft.Win32.SafeHandles;
#endif

namespace Ralranor.Io
{
#if !PocketPC
  [Serializable()]
#endif
  /// <summary>
  /// Dateiinfo-Objekt
  /// </summary>
  public sealed class FileInfoEx : FileSystemInfoEx
  {
    /// <summary>
    /// Initialisiert eine neue Instanz der FileInfoEx-Klasse mit der angegebenen Datei.
    /// </summary>
#if PocketPC
    /// <param name="path">Der vollständig qualifizierte Name der zu erstellenden neuen Datei oder der zu öffnenden Datei.</param>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="PathTooLongException">Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.</exception>
#else
    /// <param name="path">Der vollständig qualifizierte Name der zu erstellenden neuen Datei oder der zu öffnenden Datei.</param>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="NotSupportedException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät wie z.B. <b>con:</b>, <b>com1:</b>, <b>lpt1:</b> usw. in einer nicht von NTFS unterstützten Umgebung.</exception>
    /// <exception cref="PathTooLongException">
    ///   Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.<br />
    ///   Beispiel: bei Windows-basierten Plattformen beträgt die Pfadlänge maximal 248 Zeichen und Dateinamen dürfen aus nicht mehr als 260 Zeichen bestehen.
    /// </exception>
#endif
    public FileInfoEx(string path)
    {
      CheckPath(path);
      OriginalPath = path;
      FullPath = Path.GetFullPath(path);
    }

    #region Implementierung der abstrakten Basisklasse FileSystemInfoEx
    /// <summary>
    /// Gibt <b>true</b> zurück, wenn die Datei vorhanden ist, ansonsten <b>false</b>
    /// </summary>
    /// <remarks>
    /// Der Wert der Eigenschaft <b>Exists</b> ist <b>false</b>, wenn die Datei nicht vorhanden ist oder ein Verzeichnis ist.
    /// </remarks>
    public override bool Exists
    {
      get
      {
        Refresh(false);
        if (!AttributeDataValid)
          return false;
        return (AttributeData.Attributes & FileAttributes.Directory) != FileAttributes.Directory;
      }
    }

    /// <summary>
    /// Der Name der Datei
    /// </summary>
    public override string Name
    {
      get { return Path.GetFileName(FullPath); }
    }


    /// <summary>
    /// Die Größe der aktuellen Datei (in Bytes).
    /// </summary>
#if PocketPC
    /// <exception cref="FileNotFoundException">Die Datei wurde nicht gefunden.</exception>
    /// <exception cref="IOException">Die Eigenschaft <b>Length</b> wird aktualisiert, und an der Datei tritt ein E/A-Fehler auf.</exception>
#else
    /// <exception cref="FileNotFoundException">Die Datei kann nicht gefunden werden.</exception>
    /// <exception cref="IOException">
    /// Die Eigenschaft <b>Length</b> befindet sich im Zustand <i>Update</i>, und innerhalb des Dateihandles tritt ein E/A-Fehler auf.
    /// Sie haben beispielsweise versucht, eine Datei zu öffnen, die nicht geschlossen war.
    /// </exception>
    /// <exception cref="NotSupportedException">
    /// Der <i>Update-Zustand</i> bezieht sich auf die Aktualisierung der <b>Length</b>-, <b>Name</b>- <b>CreationTime</b>- oder <b>LastAccessTime</b>-Eigenschaften.
    /// In <b>Exists</b> versucht eine Verbindung zu einem ungültigen Pfad herzustellen.
    /// </exception>
#endif
    public long Length
    {
      get
      {
        if (!Exists)
          throw new FileNotFoundException(string.Format("Die Datei <{0}> ist nicht vorhanden!", OriginalPath));

        Refresh(false);
        if (!AttributeDataValid)
          return -1;
        return AttributeData.Size;
      }
    }

    /// <summary>
    /// Der Name des Verzeichnisses
    /// </summary>
    public string DirectoryName
    {
      get { return Path.GetDirectoryName(FullPath); }
    }
    
    /// <summary>
    /// Eine Instanz des übergeordneten Verzeichnisses (in Form eines <see cref="DirectoryInfoEx">DirectoryInfoEx</see>-Objektes)
    /// </summary>
    public DirectoryInfoEx Directory
    {
      get { return new DirectoryInfoEx(DirectoryName); }
    }
    #endregion
    
    #region weitere Implementations-Spezifische Methoden, welche die Eigenschaft FileInfo aufrufen
#if PocketPC
    /// <summary>Öffnet eine Datei zum Lesen.</summary>
    /// <returns>ein <see cref="StreamReader">StreamReader</see>.</returns>
#else
    /// <summary>Öffnet eine Textdatei zum Lesen.</summary>
    /// <returns>Ein <see cref="StreamReader">StreamReader</see> für die vorhandene Datei.</returns>
#endif
#if PocketPC
    /// <exception cref="FileNotFoundException">Die Datei wird nicht gefunden.</exception>
#else
    /// <exception cref="FileNotFoundException">Die Datei existiert nicht.</exception>
    /// <exception cref="UnauthorizedAccessException"><b>AccessControl.FileSystemRights.Read</b> wurde verweigert.</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="NotSupportedException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät, z.B. <b>con:</b>, <b>com1:</b>, <b>lpt1:</b> usw. in einer nicht durch NTFS unterstützten Umgebung.</exception>
    /// <exception cref="PathTooLongException">Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.
    /// Beispiel: bei Windows-basierten Plattformen beträgt die Pfadlänge maximal 248 Zeichen und Dateinamen dürfen aus nicht mehr als 260 Zeichen bestehen.</exception>
#endif
    public StreamReader OpenText()
    {
      return new StreamReader(Open(FileMode.Open, FileAccess.Read));
    }
    
#if PocketPC
    /// <summary>
    /// Erstellt eine Datei zum Schreiben.
    /// </summary>
    /// <returns>ein <see cref="StreamWriter">StreamWriter</see>.</returns>
    /// <exception cref="UnauthorizedAccessException"><b>AccessControl.FileSystemRights.Write</b> wurde verweigert.</exception>
#else
    /// <summary>
    /// Erstellt eine Datei zum Schreiben.
    /// </summary>
    /// <returns><see cref="StreamWriter">StreamWriter</see>.</returns>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="NotSupportedException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät, z.B. <b>con:</b>, <b>com1:</b> oder <b>lpt1:</b> in einer Umgebung, bei der NTFS nicht verwendet wird.</exception>
    /// <exception cref="PathTooLongException">
    ///   Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.
    ///   Beispiel: für Plattformen auf Grundlage von Windows beträgt die Länge für Pfade maximal 248 Zeichen und die Länge für Dateinamen maximal 260 Zeichen.
    /// </exception>
    /// <exception cref="UnauthorizedAccessException"><b>AccessControl.FileSystemRights.Write</b> wurde verweigert.</exception>
#endif
    public StreamWriter CreateText()
    {
      return new StreamWriter(Open(FileMode.Create, FileAccess.Write));
    }
    
#if PocketPC
    /// <summary>Erstellt einen <see cref="StreamWriter">StreamWriter</see>, der am Ende der Datei anhängt,
    /// wenn die Datei vorhanden ist; andernfalls wird eine neue Datei erstellt.</summary>
    /// <returns>ein <see cref="StreamWriter">StreamWriter</see>. </returns>
    /// <exception cref="UnauthorizedAccessException"><b>AccessControl.FileSystemRights.AppendData</b> wurde verweigert.</exception>
#else
    /// <summary><see cref="StreamWriter">StreamWriter</see>, der am Ende der Datei anhängt,
    /// wenn die Datei vorhanden ist; andernfalls wird eine neue Datei erstellt.</summary>
    /// <returns>ein <see cref="StreamWriter">StreamWriter</see>. </returns>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="NotSupportedException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät, z.B. <b>con:</b>, <b>com1:</b> oder <b>lpt1:</b> in einer Umgebung, bei der NTFS nicht verwendet wird.</exception>
    /// <exception cref="PathTooLongException">
    ///   Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.
    ///   Beispiel: für Plattformen auf Grundlage von Windows beträgt die Länge für Pfade maximal 248 Zeichen und die Länge für Dateinamen maximal 260 Zeichen.
    /// </exception>
    /// <exception cref="UnauthorizedAccessException"><b>AccessControl.FileSystemRights.AppendData</b> wurde verweigert.</exception>
#endif
    public StreamWriter AppendText()
    {
      return new StreamWriter(Open(FileMode.Append, FileAccess.Write));
    }

#if PocketPC
    /// <summary>
    /// Erstellt eine Datei zum Lesen und Schreiben.
    /// </summary>
#else
    /// <summary>
    /// Erstellt eine Datei zum Lesen und Schreiben.
    /// </summary>
    /// <exception cref="UnauthorizedAccessException"><b>AccessControl.FileSystemRights.Write</b> wurde verweigert.</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="NotSupportedException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät, z.B. <b>con:</b>, <b>com1:</b> oder <b>lpt1:</b> in einer Umgebung, bei der NTFS nicht verwendet wird.</exception>
    /// <exception cref="PathTooLongException">
    ///   Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.
    ///   Beispiel: für Plattformen auf Grundlage von Windows beträgt die Länge für Pfade maximal 248 Zeichen und die Länge für Dateinamen maximal 260 Zeichen.
    /// </exception>
#endif
    /// <returns>Eine neue Datei mit Lese-/Schreibberechtigung.</returns>
    public FileStreamEx Create()
    {
      return FileEx.Create(this.FullPath);
    }

    /// <summary>
    /// Öffnet einen FileStreamEx im angegebenen Modus ohne Freigabe.
    /// </summary>
    /// <param name="mode">Ein <see cref="System.IO.FileMode">FileMode</see>-Wert, der angibt, ob eine Datei erstellt, überschrieben oder geöffnet werden soll.</param>
    /// <returns>Ein nicht freigegebener <i>FileStreamEx</i> mit der angegebenen Datei-Aktivierung (<i>Mode</i>) und Zugriffsberechtigung (<i>FileAccess.ReadWrite</i>).</returns>
#if PocketPC
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="FileNotFoundException">Die durch <i>mode</i> und CanWrite angegebene Datei ist nicht vorhanden.</exception>
    /// <exception cref="IOException">Fehler des zu E/A-Datenstroms zurückzuführende Fehler.</exception>
#else
    /// <exception cref="UnauthorizedAccessException"><i>Mode</i>-Datei kann nicht verwendet werden.Sie haben beispielsweise versucht, eine Datei in einem Verzeichnis ohne Schreibberechtigung zu erstellen.</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="ArgumentException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät, z.B. <b>con:</b>, <b>com1:</b> oder <b>lpt1:</b> in einer Umgebung, bei der NTFS nicht verwendet wird.</exception>
    /// <exception cref="UnauthorizedAccessException">Die Datei ist <i>schreibgeschützt</i>, und <i>FileAccess</i> ist auf <i>Write</i> eingestellt.</exception>
    /// <exception cref="FileNotFoundException">
    ///   Die angegebene Datei ist nicht vorhanden.  <i>Mode</i> ist auf <i>Truncate</i> eingestellt, oder <i>Mode</i> ist auf <i>Append</i> eingestellt
    ///   und <i>FileAccess</i> auf <i>Read</i> eingestellt.
    /// </exception>
    /// <exception cref="IOException"><i>Mode</i> ist auf <i>CreateNew</i> eingestellt, und die im Pfad angegebene Datei ist bereits vorhanden.</exception>
    /// <exception cref="SecurityException">Der Aufrufer verfügt nicht über die erforderliche Berechtigung.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="DirectoryNotFoundException">Der angegebene Pfad ist ungültig.Dies kann der Fall sein, wenn sich der Pfad auf eine nicht zugeordnete Festplatte bezieht.</exception>
    /// <exception cref="PathTooLongException">
    ///   Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.
    ///   Beispiel: für Plattformen auf Grundlage von Windows beträgt die Länge für Pfade maximal 248 Zeichen und die Länge für Dateinamen maximal 260 Zeichen.
    /// </exception>
    /// <exception cref="IOException">E/A-Fehler trat bei der Datei auf (z.B. wurde <i>Mode</i> auf <i>CreateNew</i> eingestellt, obwohl die angegebene Datei bereits vorhanden ist).-oder- Systemfehler (z.B. war die aktuelle Datei nicht geschlossen).</exception>
    /// <exception cref="FileNotFoundException"><i>Mode</i> ist auf <i>Truncate</i> oder <i>Open</i> eingestellt und kann von der angegebenen Datei nicht gefunden werden.</exception>
#endif
    public FileStreamEx Open(FileMode mode)
    {
      return this.Open(mode, FileAccess.ReadWrite);
    }

    /// <summary>
    /// Öffnet einen FileStreamEx mit der angegebenen Datei und dem angegebenen Zugriff ohne Freigabe.
    /// </summary>
    /// <param name="mode">Ein <see cref="System.IO.FileMode">FileMode</see>-Wert, der angibt, ob eine Datei erstellt, überschrieben oder geöffnet werden soll.</param>
    /// <param name="access">Ein <see cref="System.IO.FileAccess">FileAccess</see>-Wert, der die Zugriffsart für die <see cref="FileStreamEx">FileStreamEx</see> angibt. FileAccess läßt entweder das Lesen aus der Datei zu (<i>Lesezugriff</i>), das Schreiben in die Datei (<i>Schreibzugriff</i>) oder dar Lese- und Schreibzugriff in beide Richtungen (<i>Lese-/Schreibzugriff</i>).</param>
    /// <returns>Ein nicht freigegebener <i>FileStreamEx</i> mit der angegebenen Datei-Aktivierung (<i>Mode</i>) und Zugriffsberechtigung (<i>access</i>).</returns>
#if PocketPC
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="FileNotFoundException">Die durch <i>mode</i> und CanWrite angegebene Datei ist nicht vorhanden.</exception>
    /// <exception cref="IOException">Fehler des zu E/A-Datenstroms zurückzuführende Fehler.</exception>
#else
    /// <exception cref="UnauthorizedAccessException"><i>Mode</i>-Datei kann nicht verwendet werden.Sie haben beispielsweise versucht, eine Datei in einem Verzeichnis ohne Schreibberechtigung zu erstellen.</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="ArgumentException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät, z.B. <b>con:</b>, <b>com1:</b> oder <b>lpt1:</b> in einer Umgebung, bei der NTFS nicht verwendet wird.</exception>
    /// <exception cref="UnauthorizedAccessException">Die Datei ist <i>schreibgeschützt</i>, und <i>FileAccess</i> ist auf <i>Write</i> eingestellt.</exception>
    /// <exception cref="FileNotFoundException">
    ///   Die angegebene Datei ist nicht vorhanden.  <i>Mode</i> ist auf <i>Truncate</i> eingestellt, oder <i>Mode</i> ist auf <i>Append</i> eingestellt
    ///   und <i>FileAccess</i> auf <i>Read</i> eingestellt.
    /// </exception>
    /// <exception cref="IOException"><i>Mode</i> ist auf <i>CreateNew</i> eingestellt, und die im Pfad angegebene Datei ist bereits vorhanden.</exception>
    /// <exception cref="SecurityException">Der Aufrufer verfügt nicht über die erforderliche Berechtigung.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="DirectoryNotFoundException">Der angegebene Pfad ist ungültig.Dies kann der Fall sein, wenn sich der Pfad auf eine nicht zugeordnete Festplatte bezieht.</exception>
    /// <exception cref="PathTooLongException">
    ///   Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.
    ///   Beispiel: für Plattformen auf Grundlage von Windows beträgt die Länge für Pfade maximal 248 Zeichen und die Länge für Dateinamen maximal 260 Zeichen.
    /// </exception>
    /// <exception cref="IOException">E/A-Fehler trat bei der Datei auf (z.B. wurde <i>Mode</i> auf <i>CreateNew</i> eingestellt, obwohl die angegebene Datei bereits vorhanden ist).-oder- Systemfehler (z.B. war die aktuelle Datei nicht geschlossen).</exception>
    /// <exception cref="FileNotFoundException"><i>Mode</i> ist auf <i>Truncate</i> oder <i>Open</i> eingestellt und kann von der angegebenen Datei nicht gefunden werden.</exception>
#endif
    public FileStreamEx Open(FileMode mode, FileAccess access)
    {
      return Open(mode, access, FileShare.None);
    }

    /// <summary>
    /// Öffnet einen FileStreamEx mit der angegebenen Datei, den angegebenen Lese-, Schreib- und Freigabeberechtigungen.
    /// </summary>
    /// <param name="mode">Ein <see cref="System.IO.FileMode">FileMode</see>-Wert, der angibt, ob eine Datei erstellt, überschrieben oder geöffnet werden soll.</param>
    /// <param name="access">Ein <see cref="System.IO.FileAccess">FileAccess</see>-Wert, der die Zugriffsart für die <see cref="FileStreamEx">FileStreamEx</see> angibt.</param>
    /// <param name="share">Ein <see cref="System.IO.FileShare">FileShare</see>-Wert, der den Zugriff angibt, den andere <see cref="System.IO.FileStream">FileStream</see>-Objekte für die gleiche Datei haben können.</param>
    /// <returns>Ein <i>FileStreamEx</i> mit der angegebenen Datei-Aktivierung (<i>Mode</i>), Zugriffsberechtigung (<i>access</i>) und Freigabeberechtigung.</returns>
#if PocketPC
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="FileNotFoundException">Die durch <i>mode</i> und CanWrite angegebene Datei ist nicht vorhanden.</exception>
    /// <exception cref="IOException">Fehler des zu E/A-Datenstroms zurückzuführende Fehler.</exception>
#else
    /// <exception cref="UnauthorizedAccessException"><i>Mode</i>-Datei kann nicht verwendet werden.Sie haben beispielsweise versucht, eine Datei in einem Verzeichnis ohne Schreibberechtigung zu erstellen.</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist eine leere Zeichenfolge (""), enthält nur Leerzeichen oder mindestens ein ungültiges Zeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="ArgumentException"><i>path</i> verweist auf ein nicht-dateibasiertes Gerät, z.B. <b>con:</b>, <b>com1:</b> oder <b>lpt1:</b> in einer Umgebung, bei der NTFS nicht verwendet wird.</exception>
    /// <exception cref="UnauthorizedAccessException">Die Datei ist <i>schreibgeschützt</i>, und <i>FileAccess</i> ist auf <i>Write</i> eingestellt.</exception>
    /// <exception cref="FileNotFoundException">
    ///   Die angegebene Datei ist nicht vorhanden.  <i>Mode</i> ist auf <i>Truncate</i> eingestellt, oder <i>Mode</i> ist auf <i>Append</i> eingestellt
    ///   und <i>FileAccess</i> auf <i>Read</i> eingestellt.
    /// </exception>
    /// <exception cref="IOException"><i>Mode</i> ist auf <i>CreateNew</i> eingestellt, und die im Pfad angegebene Datei ist bereits vorhanden.</exception>
    /// <exception cref="SecurityException">Der Aufrufer verfügt nicht über die erforderliche Berechtigung.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="DirectoryNotFoundException">Der angegebene Pfad ist ungültig.Dies kann der Fall sein, wenn sich der Pfad auf eine nicht zugeordnete Festplatte bezieht.</exception>
    /// <exception cref="PathTooLongException">
    ///   Die angegebene <i>path</i>, der Dateiname oder der absolute Dateiname überschreitet die systemdefinierte maximale Länge.
    ///   Beispiel: für Plattformen auf Grundlage von Windows beträgt die Länge für Pfade maximal 248 Zeichen und die Länge für Dateinamen maximal 260 Zeichen.
    /// </exception>
    /// <exception cref="IOException">E/A-Fehler trat bei der Datei auf (z.B. wurde <i>Mode</i> auf <i>CreateNew</i> eingestellt, obwohl die angegebene Datei bereits vorhanden ist).-oder- Systemfehler (z.B. war die aktuelle Datei nicht geschlossen).</exception>
    /// <exception cref="FileNotFoundException"><i>Mode</i> ist auf <i>Truncate</i> oder <i>Open</i> eingestellt und kann von der angegebenen Datei nicht gefunden werden.</exception>
#endif
    public FileStreamEx Open(FileMode mode, FileAccess access, FileShare share)
    {
      return new FileStreamEx(FullPath, mode, access, share);
    }

    /// <summary>
    /// Erstellt ein Nur-Lese-FileStream.
    /// </summary>
    /// <returns>Eine nur zum Lesen zugängliche Datei.</returns>
#if PocketPC
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="FileNotFoundException">Die durch <i>mode</i> und CanWrite angegebene Datei ist nicht vorhanden.</exception>
    /// <exception cref="IOException">Fehler des zu E/A-Datenstroms zurückzuführende Fehler.</exception>
#else
    /// <exception cref="UnauthorizedAccessException">
    ///   Der Zugriff wurde aufgrund von betriebssystemeigenen ACLs (Access Control Lists) verweigert.-oder- 
    ///   Die Datei ist ein Verzeichnis.-oder- 
    ///   Sie haben versucht, eine schreibgeschützte Datei zu schreiben.
    /// </exception>
    /// <exception cref="DirectoryNotFoundException">Das angegebene Pfad ist ungültig.-oder- Dies kann der Fall sein, wenn sich der Pfad auf eine nicht zugeordnete Festplatte bezieht.</exception>
    /// <exception cref="IOException"><i>Mode</i> ist an <i>CreateNew</i> gebunden, obwohl die im Pfad angegebene Datei bereits vorhanden ist.-oder- <i>Mode</i> ist an <i>CreateNew</i>, <i>Create</i> oder <i>OpenOrCreate</i> gebunden, der Zugriff auf die im Pfad angegebene Datei ist jedoch verweigert.-oder- E/A-Fehler aufgetreten (z.B. wurde <i>Mode</i> an <i>CreateNew</i> gebunden, obwohl die angegebene Datei bereits vorhanden ist).-oder- Systemfehler (z.B. war die aktuelle Datei nicht geschlossen).-oder- <i>Mode</i> wurde an <i>Create</i> gebunden, die angegebene Datei ist jedoch bereits vorhanden und <i>Overlapped</i>I/O ist angegeben.</exception>
    /// <exception cref="PathTooLongException">Die durch <i>path</i> angegebene Länge überschreitet die systemdefinierte maximale Länge.-oder- Dateiname überschreitet 260 Zeichen.
    /// </exception>
    /// <exception cref="ArgumentException"><i>path</i> ist leer, enthält nicht zulässige Zeichen oder besteht aus nur Leerzeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="ArgumentOutOfRangeException"><i>Mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="NotSupportedException"><i>Mode</i> ist <i>Create</i>, <i>Append</i> oder <i>OpenOrCreate</i> und <i>Access</i> ist <i>Read</i>.-oder- Der angegebene Pfad bezieht sich auf eine nicht festplattenbasierte Einheit, z.B. <i>con</i>, <i>com1</i>, <i>lpt1</i> usw.</exception>
    /// <exception cref="FileNotFoundException">Die angegebene Datei ist nicht vorhanden.  <i>Mode</i> ist auf <i>Truncate</i> oder <i>Open</i> eingestellt und kann von der angegebenen Datei nicht gefunden werden.</exception>
    /// <exception cref="SecurityException">Der Aufrufer verfügt nicht über die erforderliche Berechtigung.</exception>
    /// <remarks>
    /// Da Dateien häufig nur geöffnet werden, um die Daten zu lesen, kann <i>OpenRead</i> für häufig durchgeführte Vorgänge praktischer sein.<br />
    /// Verwenden Sie einen Lesedatenstrom aus einer Datei auf folgende Weise:
    /// <code>
    /// private void ReadFile()
    /// {
    ///    FileInfoEx fileInfoEx = new FileInfoEx ("readme.txt");
    ///    FileStreamEx fileStreamEx = fileInfoEx.OpenRead();
    /// }
    /// </code>
    /// </remarks>
#endif
    public FileStreamEx OpenRead()
    {
      return Open(FileMode.Open, FileAccess.Read);
    }

    /// <summary>
    /// Erstellt ein Nur-Schreib-FileStreamEx.
    /// </summary>
    /// <returns>Eine nur zum Schreiben zugängliche Datei.</returns>
#if PocketPC
    /// <exception cref="ArgumentOutOfRangeException"><i>mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="FileNotFoundException">Die durch <i>mode</i> und CanWrite angegebene Datei ist nicht vorhanden.</exception>
    /// <exception cref="IOException">Fehler des zu E/A-Datenstroms zurückzuführende Fehler.</exception>
#else
    /// <exception cref="UnauthorizedAccessException">
    ///   Der Zugriff wurde aufgrund von betriebssystemeigenen ACLs (Access Control Lists) verweigert.-oder- 
    ///   Die Datei ist ein Verzeichnis.-oder- 
    ///   Sie haben versucht, eine schreibgeschützte Datei zu schreiben.
    /// </exception>
    /// <exception cref="DirectoryNotFoundException">Das angegebene Pfad ist ungültig.-oder- Dies kann der Fall sein, wenn sich der Pfad auf eine nicht zugeordnete Festplatte bezieht.</exception>
    /// <exception cref="IOException"><i>Mode</i> ist an <i>CreateNew</i> gebunden, obwohl die im Pfad angegebene Datei bereits vorhanden ist.-oder- <i>Mode</i> ist an <i>CreateNew</i>, <i>Create</i> oder <i>OpenOrCreate</i> gebunden, der Zugriff auf die im Pfad angegebene Datei ist jedoch verweigert.-oder- 
    /// E/A-Fehler aufgetreten (z.B. wurde <i>Mode</i> an <i>CreateNew</i> gebunden, obwohl die angegebene Datei bereits vorhanden ist).-oder- Systemfehler (z.B. war die aktuelle Datei nicht geschlossen).-oder- <i>Mode</i> wurde an <i>Create</i> gebunden, die angegebene Datei ist jedoch bereits vorhanden und <i>Overlapped</i>I/O ist angegeben.</exception>
    /// <exception cref="PathTooLongException">.
    /// Die durch <i>path</i> angegebene Länge überschreitet die systemdefinierte maximale Länge.-oder- Dateiname überschreitet 260 Zeichen.</exception>
    /// <exception cref="ArgumentException"><i>path</i> ist leer, enthält nicht zulässige Zeichen oder besteht aus nur Leerzeichen.</exception>
    /// <exception cref="ArgumentNullException"><i>path</i> ist eine Nullreferenz (<b>Nothing</b> in Visual Basic).</exception>
    /// <exception cref="ArgumentOutOfRangeException"><i>Mode</i> enthält einen ungültigen Wert.</exception>
    /// <exception cref="NotSupportedException"><i>Mode</i> ist <i>Create</i>, <i>Append</i> oder <i>OpenOrCreate</i> und <i>Access</i> ist <i>Read</i>.-oder- Der angegebene Pfad bezieht sich auf eine nicht-dateibasiertes Gerät, z.B. <i>con</i>, <i>com1</i>, <i>lpt1</i> usw. in einer Umgebung, bei der NTFS nicht verwendet wird.</exception>
    /// <exception cref="FileNotFoundException">Die angegebene Datei ist nicht vorhanden.  <i>Mode</i> ist auf <i>Truncate</i> oder <i>Open</i> eingestellt und kann von der angegebenen Datei nicht gefunden werden.-oder- <i>Mode</i> ist auf <i>Append</i> eingestellt und <i>Access</i> ist als <i>Read</i> festgelegt.</exception>
    /// <exception cref="SecurityException">Der Aufrufer verfügt nicht über die erforderliche Berechtigung.</exception>
#endif
    public FileStreamEx OpenWrite()
    {
      return Open(FileMode.OpenOrCreate, FileAccess.Write);
    }
    #endregion

    #region kontrovers mit dem .NET FileInfo

    /// <summary>
    /// Löscht eine Datei. Falls die zu löschende Datei nicht vorhanden ist, hat die Methode keinerlei Auswirkung
    /// </summary>
#if PocketPC
    /// <exception cref="IOException">Die Datei ist geöffnet.</exception>
#else
    /// <exception cref="IOException">
    /// Beim Löschen der Datei tritt ein Fehler auf.
    /// </exception>
    /// <exception cref="UnauthorizedAccessException">Sie haben beispielsweise versucht, ein Verzeichnis mit diesem Namen zu löschen.</exception>
#endif
    public override void Delete()
    {
      int error;
      if (FileIo.Exists(FullPath, out error))
      {
        if (DirectoryEx.Exists(FullPath))
          throw new UnauthorizedAccessException(string.Format("Der Zugriff auf <{0}> wurde verweigert!", FullPath));
        if (!FileIo.DeleteFile(FullPath, out error))
          throw FileIo.GetException(OriginalPath, error, "FileInfoEx.Delete");
      }
    }

#if PocketPC
    /// <summary>Verschiebt eine angegebene Datei an einen neuen Zielort.</summary>
    /// <param name="destination">Der Pfad zum neuen Speicherort der Datei. Verschiebt <i>source</i> nach <i>destination</i>.</param>
    /// <exception cref="UnauthorizedAccessException">Aufgrund einer Berechtigungseinschränkung kann auf <i>source</i> oder <i>destination</i> nicht zugegriffen werden. <br />- oder -Die Datei ist nicht vorhanden.</exception>
#else
    /// <summary>Verschiebt eine angegebene Datei an einen neuen Zielort. Der Parameter erlaubt zusätzlich die Angabe eines neuen Dateinamens.</summary>
    /// <param name="destination">Das neue Ziel für die Datei (Verzeichnis und Dateiname).</param>
    /// <exception cref="ArgumentNullException"><i>destination</i> ist null.</exception>
    /// <exception cref="ArgumentException"><i>destination</i> ist die leere Zeichenfolge ("").</exception>
    /// <exception cref="IOException">Am Ziel ist bereits eine Datei oder ein Verzeichnis vorhanden.</exception>
    /// <exception cref="UnauthorizedAccessException">Der aufrufende Prozess verfügt über keine ausreichende Berechtigung.</exception>
    /// <exception cref="FileNotFoundException">Die Datei kann nicht gefunden werden.</exception>
    /// <exception cref="DirectoryNotFoundException">Der Quell-<i>path</i> bzw. der Zielpfad kann nicht gefunden werden.<br />-oder-<br />Das angegebene Verzeichnis wurde in einem nicht-dateibasierten Gerät aufgelöst, beispielsweise in <i>com1</i>, <i>lpt1</i>, <i>con</i> oder <i>nul</i>.<br />-oder-<br />Der Quell-<i>path</i> bzw. der Zielpfad haben eine ungültige Form, z.B. <i>"d:\"</i>.</exception>
    /// <exception cref="PathTooLongException">Der Quell-<i>path</i> bzw. der Zielpfad ist zu lang, z.B. länger als 260 Zeichen.<br />-oder-<br />Der Dateiname (Quell oder Ziel) ist zu lang, z.B. überschreitet der Dateiname 260 Zeichen.</exception>
#endif
    public void MoveTo(string destination)
    {
      if (destination == null)
        throw new ArgumentNullException("destination", "Ungültiger Dateiname");
      if (destination.Length == 0)
        throw new ArgumentException("Ungültiger Dateiname", "destination");

      if (destination == Name || destination == FullPath)
        return;

      int error;
      if (FileIo.Exists(destination, out error) || FileIo.ExistsDirectory(destination, out error))
        throw new IOException();
      
      // Die Datei verschieben
      FileEx.Move(FullPath, destination);

      // Per Definition ist das FullPath der gesetzte destination-Pfad
      FullPath = Path.GetFullPath(destination);
    }

    /// <summary>
    /// Kopiert eine vorhandene Datei in eine neue Datei. Das Überschreiben einer vorhandenen Datei ist nicht zulässig.
    /// </summary>
    /// <param name="destination">Der Name der neuen Datei, in die kopiert wird.</param>
    /// <returns>Eine neue Datei, oder ein neues <b>FileInfoEx</b> Objekt mit vollem Pfad.</returns>
    /// <exception cref="IOException">destFileName ist vorhanden.</exception>
#if PocketPC
    /// <exception cref="UnauthorizedAccessException">Aufgrund einer Berechtigungseinschränkung kann auf <i>source</i> oder <i>destination</i> nicht zugegriffen werden.-oder- Die Datei ist nicht vorhanden.</exception>
#else
    /// <exception cref="ArgumentNullException"><i>destFileName</i> ist null.</exception>
    /// <exception cref="ArgumentException">
    ///   <i>destFileName</i> ist eine <see cref="System.String.Empty">Empty-Zeichenfolge</see> ("") oder enthält ein ungültiges Zeichen.
    /// </exception>
    /// <exception cref="UnauthorizedAccessException">Der aufrufende Prozess verfügt über keine ausreichende Berechtigung.</exception>
    /// <exception cref="FileNotFoundException">Die Datei <i>sourceFile</i> wurde nicht gefunden.</exception>
    /// <exception cref="DirectoryNotFoundException">
    ///   Der durch <i>sourceFile</i> bzw. durch <i>destinationFile</i> angegebene Pfad ist ungültig
    ///   (z.B. wird eine Zuordnung zu einem nicht-zugeordneten Laufwerk hergestellt).
    /// </exception>
    /// <exception cref="PathTooLongException">
    ///   Die mit <i>sourceFile</i> bzw. <i>destinationFile</i> angegebene Länge überschreitet die systemdefinierte maximale Länge.<br />
    ///   - oder -<br />
    ///   Der Dateiname, einschließlich des absoluten Pfades, überschreitet die systemdefinierten maximalen Länge (>260 Zeichen)
    /// </exception>
    /// <exception cref="IOException">Die Zieldatei ist bereits vorhanden.</exception>
#endif
    public FileInfoEx CopyTo(string destination)
    {
      return CopyTo(destination, false);
    }

#if PocketPC
    /// <summary>
    /// Kopiert eine vorhandene Datei in eine neue Datei. Das Überschreiben einer vorhandenen Datei ist zulässig.
    /// </summary>
#else
    /// <summary>
    /// Kopiert eine vorhandene Datei in eine neue Datei. Dabei kann die Datei überschrieben werden.
    /// </summary>
    /// <param name="destination">Der Name der neuen Datei, in die kopiert wird.</param>
    /// <param name="overwrite">
    ///   <b>true</b>, wenn die vorhandene Zieldatei überschrieben werden soll, andernfalls <b>false</b>.<br />
    ///   - oder -<br />
    ///   Wenn die Zieldatei bereits vorhanden ist und der Parameter <i>overwrite</i> auf <b>false</b> gesetzt ist, wird eine IOException geworfen.
    /// </param>
    /// <returns>Eine neue Datei, oder ein neues <b>FileInfoEx</b> Objekt mit vollem Pfad.</returns>
    /// <exception cref="IOException">destFileName ist vorhanden, und overwrite ist false.</exception>
    /// <exception cref="ArgumentException">
    ///   <i>destFileName</i> ist eine <see cref="String.Empty">Empty-Zeichenfolge</see> ("") oder enthält ungültige Zeichen.
    /// </exception>
    /// <exception cref="ArgumentNullException"><i>destFileName</i> ist null.</exception>
    /// <exception cref="UnauthorizedAccessException">Der aufrufende Prozess verfügt über keine ausreichende Berechtigung.</exception>
    /// <exception cref="DirectoryNotFoundException">Das angegebenen Verzeichnis ist ungültig (z. B. wurde es keinem Laufwerk zugeordnet).</exception>
    /// <exception cref="FileNotFoundException">Die Datei <i>sourceFile</i> wurde nicht gefunden.</exception>
    /// <exception cref="PathTooLongException">
    ///   <i>destinationFile</i> überschreitet die systemdefinierte maximale Länge.<br />
    ///   - oder -<br />
    ///   Der Dateiname in <i>path</i> überschreitet die systemdefinierte maximale Länge.
    /// </exception>
#endif
    public FileInfoEx CopyTo(string destination, bool overwrite)
    {
      // Achtung: Relative Werte von destination sind relativ zum aktuellen Arbeitsverzeichnis - nicht zu dieser Datei.
      string destinationWithFullyQualifiedName = Path.GetFullPath(destination);

      if (overwrite && FileEx.Exists(destination))
      {
        string tempFile = Path.Combine(Path.GetDirectoryName(destinationWithFullyQualifiedName), Guid.NewGuid().ToString("N") + ".tmp");
        FileEx.Copy(FullPath, tempFile);
        FileEx.Delete(destination);
        FileEx.Move(tempFile, destinationWithFullyQualifiedName);
      }
      else
        FileEx.Copy(FullPath, destinationWithFullyQualifiedName);

      return new FileInfoEx(destinationWithFullyQualifiedName);
    }

    /// <summary>
    /// Gibt eine Zeichenfolge zurück, die den Dateinamen darstellt.
    /// </summary>
    /// <returns>Ein Dateiname.</returns>
    public override string ToString()
    {
      return OriginalPath;
    }
    #endregion
  }
}
