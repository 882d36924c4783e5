namespace Ralranor.Io
{
	using System;
	using System.IO;

	using Ralranor;
	using Ralranor.Infrastructure;
  using Ralranor.Native;

	/// <summary>
	/// Klasse mit statischen Methoden für die Behandlung von Dateien.
	/// </summary>
	public sealed class FileEx
	{
	  /// <summary>
		/// Standardmässige Puffergrösse in Bytes. 
		/// </summary>
		internal const int DefaultBufferSize = 8192;


    #region Class Methods


    #region Copy

	  /// <summary>
	  /// Kopiert eine vorhandene Datei an eine neue Stelle. Bereits existierende
    /// Dateien werden nicht überschrieben, es wird eine Ausnahme ausgelöst.
	  /// </summary>
	  /// <param name="sourceFilename">Source file name.</param>
	  /// <param name="destFilename">Destination file name.</param>
	  /// @throws ArgumentNullException Falls einer der Parameter null ist.
	  /// @throws ArgumentException Falls einer der Parameter ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Quell- oder Zielverzeichnis
	  /// nicht gefunden werden kann.
	  /// @throws UnauthorizedAccessException Falls die Zielverzeichnera nicht
	  /// beschreibbar ist.
	  /// @throws FileNotFoundException Falls die Quelldatei nicht gefunden werden
	  /// kann.
	  /// @throws IOException Falls die Zieldatei bereits existiert. 
	  /// @throws ArgumentException Falls es sich bei der Quelldatei um ein Verzeichnis
	  /// handelt.
	  /// @throws IOException Falls die Quelldatei nicht lesbar ist.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void Copy(string sourceFilename, string destFilename)
    {
      // Convenience overload: existing files are never overwritten, and the default 8192-byte
      // buffer is used.
      Copy(sourceFilename, destFilename, false, DefaultBufferSize);
    } // Copy

	  /// <summary>
	  /// Kopiert eine vorhandene Datei an eine neue Stelle. Bereits existierende
	  /// Dateien werden nicht überschrieben, es wird eine Ausnahme ausgelöst.
	  /// </summary>
	  /// <param name="sourceFilename">Source file name.</param>
	  /// <param name="destFilename">Destination file name.</param>
	  /// @throws ArgumentNullException Falls einer der Parameter null ist.
	  /// @throws ArgumentException Falls einer der Parameter ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Quell- oder Zielverzeichnis
	  /// nicht gefunden werden kann.
	  /// @throws UnauthorizedAccessException Falls die Zielverzeichnera nicht
	  /// beschreibbar ist.
	  /// @throws FileNotFoundException Falls die Quelldatei nicht gefunden werden
	  /// kann.
	  /// @throws IOException Falls die Zieldatei bereits existiert. 
	  /// @throws ArgumentException Falls es sich bei der Quelldatei um ein Verzeichnis
	  /// handelt.
	  /// @throws IOException Falls die Quelldatei nicht lesbar ist.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void Copy(string sourceFilename, string destFilename, int bufferSize)
    {
      // Never overwrites; only the buffer size is passed through.
      Copy(sourceFilename, destFilename, false, bufferSize);
    } // Copy

	  /// <summary>
	  /// Kopiert eine vorhandene Datei an eine neue Stelle.
	  /// </summary>
	  /// <param name="sourceFilename">Source file name.</param>
	  /// <param name="destFilename">Destination file name.</param>
	  /// <param name="overwrite">
	  /// Wird True übergeben, so werden bereits vorhandene Dateien überschrieben.
	  /// </param>
	  /// @throws ArgumentNullException Falls einer der Parameter null ist.
	  /// @throws ArgumentException Falls einer der Parameter ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Quell- oder Zielverzeichnis
	  /// nicht gefunden werden kann.
	  /// @throws UnauthorizedAccessException Falls die Zielverzeichnera nicht
	  /// beschreibbar ist.
	  /// @throws FileNotFoundException Falls die Quelldatei nicht gefunden werden
	  /// kann.
	  /// @throws IOException Falls die Zieldatei bereits existiert und Overwrite = false
	  /// gewählt wurde. 
	  /// @throws ArgumentException Falls es sich bei der Quelldatei um ein Verzeichnis
	  /// handelt.
	  /// @throws IOException Falls die Quelldatei nicht lesbar ist.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void Copy(string sourceFilename, string destFilename, bool overwrite)
    {
      // Passes the overwrite flag through with the default 8192-byte buffer.
      Copy(sourceFilename, destFilename, overwrite, DefaultBufferSize);
    } // Copy

	  /// <summary>
	  /// Kopiert eine vorhandene Datei an eine neue Stelle.
	  /// </summary>
	  /// <param name="sourceFilename">Source file name.</param>
	  /// <param name="destFilename">Destination file name.</param>
	  /// <param name="overwrite">
	  /// Wird True übergeben, so werden bereits vorhandene Dateien überschrieben.
	  /// </param>
	  /// @throws ArgumentNullException Falls einer der Parameter null ist.
	  /// @throws ArgumentException Falls einer der Parameter ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Quell- oder Zielverzeichnis
	  /// nicht gefunden werden kann.
	  /// @throws UnauthorizedAccessException Falls die Zielverzeichnera nicht
	  /// beschreibbar ist.
	  /// @throws FileNotFoundException Falls die Quelldatei nicht gefunden werden
	  /// kann.
	  /// @throws IOException Falls die Zieldatei bereits existiert und Overwrite = false
	  /// gewählt wurde. 
	  /// @throws ArgumentException Falls es sich bei der Quelldatei um ein Verzeichnis
	  /// handelt.
	  /// @throws IOException Falls die Quelldatei nicht lesbar ist.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void Copy(string sourceFilename, string destFilename, bool overwrite, int bufferSize)
	  {
	    // Ensure
	    if (sourceFilename == null)
      {
        // Null checks come first because every later step calls Trim, IndexOfAny and
        // Path.GetDirectoryName on both names; a null name must be reported as
        // ArgumentNullException, not as a NullReferenceException from deeper down.
        throw new ArgumentNullException("sourceFilename", "Ungültiger Quelldateiname");
      }
      if (destFilename == null)
      {
        throw new ArgumentNullException("destFilename", "Ungültiger Zieldateiname");
      }
      // A name that is blank after trimming, or that holds a character from Path.InvalidPathChars,
      // is rejected before any file system access. Whitespace-only names such as "   " count as
      // empty here.
      if ((sourceFilename.Trim().Length <= 0) || (sourceFilename.IndexOfAny(Path.InvalidPathChars) != -1))
      {
        throw new ArgumentException("Ungültiger Quelldateiname");
      }
      if ((destFilename.Trim().Length <= 0) || (destFilename.IndexOfAny(Path.InvalidPathChars) != -1))
      {
        throw new ArgumentException("Ungültiger Zieldateiname");
      }
      // Existiert das Quellverzeichnis?
      string path = Path.GetDirectoryName(sourceFilename);
      // An empty directory part means a bare file name relative to the current directory, so the
      // directory test is skipped for it. For "a.txt" the directory part is "", while for
      // "C:\data\a.txt" it is "C:\data".
      if ((path.Length > 0) && (!DirectoryEx.Exists(path)))
      {
        // Nein - gelange hierher
        throw new DirectoryNotFoundException(string.Format("Das Quellverzeichnis <{0}> existiert nicht!", path));
      }
      // The existence test runs after the directory test, so a missing folder is reported as
      // DirectoryNotFoundException and not as a missing file.
      if (!Exists(sourceFilename))
      {
        throw new FileNotFoundException(string.Format("<{0}> existiert nicht!", sourceFilename), sourceFilename);
      }
      // Ist die Quelle eine Datei?
      if ((GetAttributes(sourceFilename) & FileAttributes.Directory) == FileAttributes.Directory)
      {
        // Nein - gelange hierher
        throw new ArgumentException(string.Format("<{0}> ist ein Verzeichnis!", sourceFilename));
      }
      // Existiert das Zielverzeichnis?
      path = Path.GetDirectoryName(destFilename);
      // The destination directory must already exist; Copy never creates folders.
      if ((path.Length > 0) && (!DirectoryEx.Exists(path)))
      {
        // Nein - gelange hierher
        throw new DirectoryNotFoundException(string.Format("Das Zielverzeichnis <{0}> existiert nicht!", path));
      }
      // The directory and overwrite checks apply only when the destination already exists. A
      // destination that is a folder is always rejected, even when overwrite is true.
      if (Exists(destFilename))
      {
        // Die Datei existiert bereits - ist das Ziel eine Datei?
        if ((GetAttributes(destFilename) & FileAttributes.Directory) == FileAttributes.Directory)
        {
          // Nein - gelange hierher
          throw new ArgumentException(string.Format("<{0}> ist ein Verzeichnis!", destFilename));
        }
        // With overwrite false an existing destination ends the call here, before any native copy
        // is started.
        if (!overwrite)
        {
          // Gelange hierher falls das Ziel bereits existiert und nicht
          // überschrieben werden soll
          throw new System.IO.IOException(string.Format("<{0}> existiert bereits!", destFilename));
        }
      }
      // Once all checks pass, the copy itself is done by FileIo.CopyFile with the caller's buffer
      // size. The native error code is turned into a managed exception, tagged with the operation
      // name for the message.
      int er;
      if (!FileIo.CopyFile(sourceFilename, destFilename, bufferSize, out er))
      {
        throw FileIo.GetException(er, "FileEx.Copy");
      }
	  } // Copy

	  #endregion // "Copy"


    #region Move

	  /// <summary>
	  /// Verschiebt eine vorhandene Datei an eine neue Stelle. Bereits existierende
    /// Dateien werden nicht überschrieben, es wird eine Ausnahme ausgelöst.
	  /// </summary>
	  /// <param name="sourceFilename">Source file name.</param>
	  /// <param name="destFilename">Destination file name.</param>
	  /// @throws ArgumentNullException Falls einer der Parameter null ist.
	  /// @throws ArgumentException Falls einer der Parameter ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Quell- oder Zielverzeichnis
	  /// nicht gefunden werden kann.
	  /// @throws UnauthorizedAccessException Falls die Zielverzeichnera nicht
	  /// beschreibbar ist.
	  /// @throws FileNotFoundException Falls die Quelldatei nicht gefunden werden
	  /// kann.
	  /// @throws IOException Falls die Zieldatei bereits existiert. 
	  /// @throws IOException Falls es sich bei der Quelldatei um ein Verzeichnis
	  /// handelt.
	  /// @throws IOException Falls die Quelldatei nicht lesbar ist.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void Move(string sourceFilename, string destFilename)
    {
	    // Ensure
	    if (sourceFilename == null)
      {
        // Move runs the same argument and source checks as Copy, in the same order, so both report
        // the same exception type for the same bad input.
        throw new ArgumentNullException("sourceFilename", "Ungültiger Quelldateiname");
      }
      if (destFilename == null)
      {
        throw new ArgumentNullException("destFilename", "Ungültiger Zieldateiname");
      }
      if ((sourceFilename.Trim().Length <= 0) || (sourceFilename.IndexOfAny(Path.InvalidPathChars) != -1))
      {
        throw new ArgumentException("Ungültiger Quelldateiname");
      }
      if ((destFilename.Trim().Length <= 0) || (destFilename.IndexOfAny(Path.InvalidPathChars) != -1))
      {
        throw new ArgumentException("Ungültiger Zieldateiname");
      }
      // Existiert das Quellverzeichnis?
      string path = Path.GetDirectoryName(sourceFilename);
      if ((path.Length > 0) && (!DirectoryEx.Exists(path)))
      {
        // Nein - gelange hierher
        throw new DirectoryNotFoundException(string.Format("Das Quellverzeichnis <{0}> existiert nicht!", path));
      }
      // A missing source file is reported with its full name, so callers can read it from
      // FileNotFoundException.FileName.
      if (!Exists(sourceFilename))
      {
        throw new FileNotFoundException(string.Format("<{0}> existiert nicht!", sourceFilename), sourceFilename);
      }
      // Move has no overwrite option: any existing destination is refused before the destination
      // directory is even looked at.
      int er;
      if (FileIo.Exists(destFilename, out er))
      {
        throw new System.IO.IOException(string.Format("Die Zieldatei <{0}> existiert bereits!", destFilename));
      }
      // Existiert das Zielverzeichnis?
      path = Path.GetDirectoryName(destFilename);
      // The destination folder must already exist; Move does not create it.
      if ((path.Length > 0) && (!DirectoryEx.Exists(path)))
      {
        // Nein - gelange hierher
        throw new DirectoryNotFoundException(string.Format("Das Zielverzeichnis <{0}> existiert nicht!", path));
      }
      // When the native move fails, the error code decides the exception type.
      if (!FileIo.MoveFile(sourceFilename, destFilename, out er))
      {
        // The already-exists code gets the destination name attached, so the message names the
        // file that blocked the move rather than the source.
        if (er == 0x000000b7)
        {
          // ERROR_ALREADY_EXISTS?!
          throw FileIo.GetException(destFilename, er, "FileEx.Move");
        }
        // All other native error codes are converted without a path.
        throw FileIo.GetException(er, "FileEx.Move");
      }
	  } // Move

	  #endregion // "Move"


    #region Delete

	  /// <summary>
	  /// Löscht eine vorhandene Datei.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls es sich bei der Datei um ein Verzeichnis
	  /// handelt.
	  /// @throws DirectoryNotFoundException Falls das Verzeichnis nicht gefunden
	  /// wird.
	  /// @throws SecurityException Falls nicht die entsprechenden
	  /// Berechtigungen vorhanden sind.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void Delete(string path) 
	  {
	    // Ensure
	    CheckFilename(path);
	    // Handelt es sich um ein Verzeichnis?
      if ((GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
      {
        // Ja - gelange hierher
        throw new ArgumentException(string.Format("<{0}> ist ein Verzeichnis!", path));
      }
      // Existiert das Verzeichnis?
      string directory = Path.GetDirectoryName(path);
      // An empty directory part means a name relative to the current directory, so no folder test
      // is done for it.
      if ((directory.Length > 0) && (!DirectoryEx.Exists(directory)))
      {
        // Nein - gelange hierher
        throw new DirectoryNotFoundException(string.Format("Das Zielverzeichnis <{0}> existiert nicht!", directory));
      }
      // A failure to delete is converted to an exception, but a file-not-found result is dropped.
      // Deleting a file that has already gone away therefore counts as success.
      int er;
      if (!FileIo.DeleteFile(path, out er))
      {
        // The exception is built first and then tested by type, so the rule for which error counts
        // as "already gone" stays inside FileIo.GetException.
        Exception ex = FileIo.GetException(path, er, "FileEx.Delete");
        // Only a FileNotFoundException is swallowed; every other failure, such as access denied or
        // sharing violations, still reaches the caller.
        if (!(ex is FileNotFoundException))
        {
          throw ex;
        }
      }
	  } // Delete

	  #endregion // "Delete"


    #region Exists

	  /// <summary>
	  /// Testet, ob die angegebene Datei existiert oder nicht.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>True wenn die Datei existiert, false, wenn die Datei nicht existiert oder falls path ungültig ist.</returns>
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
		public static bool Exists(string path)
    {
      // Invalid or blank names give false instead of an exception, unlike the other members, which
      // call CheckFilename. This lets callers probe arbitrary strings.
      if ((path == null) || (path.Trim().Length <= 0) || path.IndexOfAny(Path.InvalidPathChars) != -1 )
      {
        return false;
      }
      // The native call reports both a result and an error code. The code decides whether false
      // means "not there" or "could not tell".
      int er;
      bool exists = FileIo.ExistsFile(path, out er);
      switch (er)
      {
        // Zero, 2 (file not found) and 3 (path not found) are the Win32 codes meaning "no such
        // file". These return the plain bool, so a missing folder also gives false.
        case 0x00000000:
        case 0x00000002:
        case 0x00000003:
          break;
        // Any other code, for example access denied, throws; a false result is never returned for
        // a file whose existence could not be checked.
        default:
          throw FileIo.GetException(path, er, "FileEx.Exists");
      }
      return exists;
	  } // Exists
	  
	  #endregion // "Exists"


    #region GetAttributes

	  /// <summary>
	  /// Holt die Attribute der angegebenen Datei.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>Die Dateiattribute.</returns>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
		public static FileAttributes GetAttributes(string path)
    {
	    // The name is checked before the native call, so null and blank names throw argument
	    // exceptions here rather than producing a native error code.
	    CheckFilename(path);
	    int er;
      // Any nonzero error code is treated as failure, whatever value the attributes hold.
      FileAttributes attributes = FileIo.GetFileAttributes(path, out er);
      if (er != 0)
      {
        throw FileIo.GetException(path, er, "FileEx.GetAttributes");
      }
      return attributes;
	  } // GetAttributes
	  
	  #endregion // "GetAttributes"


    #region SetAttributes

	  /// <summary>
	  /// Setzt die Attribute der angegebenen Datei.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="attributes">Die zu setzenden Attribute.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls attributes ungültig sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void SetAttributes(string path, FileAttributes attributes)
    {
	    // The name is validated first; the native call only reports failure through its bool
	    // result and the error code.
	    CheckFilename(path);
	    int er;
      if (!FileIo.SetFileAttributes(path, attributes, out er))
      {
        throw FileIo.GetException(path, er, "FileEx.SetAttributes");
      }
	  } // SetAttributes
	  
	  #endregion // "SetAttributes"


    #region GetCreationTime, GetCreationTimeUtc

	  /// <summary>
	  /// Holt den Zeitpunkt der Erstellung in lokaler Zeit für den angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>Zeitpunkt der Erstellung in lokaler Zeit.</returns>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static DateTime GetCreationTime(string path)
	  {
	    // All three local-time getters read the same native attribute block and each keeps only
	    // one of its timestamps.
	    CheckFilename(path);
	    int er;
      Ralranor.Native.WinApi.Win32FileAttributeData attrData;
      if (!FileIo.GetFileAttributeData(path, out attrData, out er))
      {
        // This path throws a plain IOException with the native code in hex. For example, code 5 is
        // shown as "0x00000005". It does not go through FileIo.GetException, so missing files do
        // not map to FileNotFoundException here.
        throw new IOException(string.Format("Fehler <0x{0:x8}> beim Abfragen des Zeitpunktes der Erstellung", er));
      }
	    return attrData.CreationTime;
	  } // GetCreationTime

	  /// <summary>
	  /// Holt den Zeitpunkt des letzten Zugriffes in lokaler Zeit für den angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>Zeitpunkt des letzten Zugriffs in lokaler Zeit.</returns>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static DateTime GetLastAccessTime(string path)
	  {
	    // Same attribute block as GetCreationTime; only the last-access field is returned.
	    CheckFilename(path);
	    int er;
      Ralranor.Native.WinApi.Win32FileAttributeData attrData;
      if (!FileIo.GetFileAttributeData(path, out attrData, out er))
      {
        throw new IOException(string.Format("Fehler <0x{0:x8}> beim Abfragen des Zeitpunktes des letzten Zugriffs", er));
      }
	    return attrData.LastAccessTime;
	  } // GetLastAccessTime

	  /// <summary>
	  /// Holt den Zeitpunkt des letzten schreibenden Zugriffes in lokaler Zeit für
	  /// den angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>Zeitpunkt des letzten schreibenden Zugriffs in lokaler Zeit.</returns>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static DateTime GetLastWriteTime(string path)
	  {
	    // Same attribute block as GetCreationTime; only the last-write field is returned.
	    CheckFilename(path);
	    int er;
      Ralranor.Native.WinApi.Win32FileAttributeData attrData;
      if (!FileIo.GetFileAttributeData(path, out attrData, out er))
      {
        throw new IOException(string.Format("Fehler <0x{0:x8}> beim Abfragen des Zeitpunktes des letzten schreibenden Zugriffs", er));
      }
	    return attrData.LastWriteTime;
	  } // GetLastWriteTime


	  /// <summary>
	  /// Holt den Zeitpunkt der Erstellung in UTC für den angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>Zeitpunkt der Erstellung in UTC.</returns>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static DateTime GetCreationTimeUtc(string path)
	  {
	    // The UTC getters convert the local value with ToUniversalTime, so they throw exactly what
	    // the local getter throws.
	    return GetCreationTime(path).ToUniversalTime();
	  } // GetCreationTimeUtc

	  /// <summary>
	  /// Holt den Zeitpunkt des letzten Zugriffes in UTC für den angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>Zeitpunkt des letzten Zugriffs in UTC.</returns>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static DateTime GetLastAccessTimeUtc(string path)
	  {
	    // Local-to-UTC conversion of the local getter result.
	    return GetLastAccessTime(path).ToUniversalTime();
	  } // GetLastAccessTimeUtc

	  /// <summary>
	  /// Holt den Zeitpunkt des letzten schreibenden Zugriffes in UTC für
	  /// den angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <returns>Zeitpunkt des letzten schreibenden Zugriffs in UTC.</returns>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static DateTime GetLastWriteTimeUtc(string path)
	  {
	    // Local-to-UTC conversion of the local getter result.
	    return GetLastWriteTime(path).ToUniversalTime();
	  } // GetLastWriteTimeUtc
	  
	  #endregion // "GetCreationTime (und weitere)"


    #region SetCreationTime, SetCreationTimeUtc

	  /// <summary>
	  /// Setzt den Zeitpunkt der Erstellung für den angegebenen Pfad auf lokaler Zeit.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="creationTime">Zu setzender Zeitpunkt der Erstellung.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void SetCreationTime(string path, DateTime creationTime)
	  {
	    // Ensure
	    CheckFilename(path);
	    // Existence is checked before the time is set so that a missing file reports its own
	    // native error. The same error variable is then reused for the set call.
	    int er;
      if (!FileIo.Exists(path, out er))
      {
        throw FileIo.GetException(path, er, "FileEx.SetCreationTime");
      }
      // Perform
      if (!FileIo.SetCreationTime(path, creationTime, out er))
      {
        throw FileIo.GetException(path, er, "FileEx.SetCreationTime");
      }
      
	  } // SetCreationTime

	  /// <summary>
	  /// Setzt den Zeitpunkt des letzten Zugriffes für den angegebenen Pfad auf lokaler Zeit.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="lastAccessTime">Zu setzender Zeitpunkt des letzten Zugriffs.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void SetLastAccessTime(string path, DateTime lastAccessTime)
	  {
	    // Ensure
	    CheckFilename(path);
	    // Existence check first, so a missing file fails before any attempt to change times.
	    int er;
      if (!FileIo.Exists(path, out er))
      {
        throw FileIo.GetException(path, er, "FileEx.SetLastAccessTime");
      }
      // Perform
      if (!FileIo.SetLastAccessTime(path, lastAccessTime, out er))
      {
        throw FileIo.GetException(path, er, "FileEx.SetLastAccessTime");
      }
	    
	  } // SetLastAccessTime

	  /// <summary>
	  /// Setzt den Zeitpunkt des letzten schreibenden Zugriffes für den
	  /// angegebenen Pfad auf lokaler Zeit.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="lastWriteTime">Zu setzender Zeitpunkt des letzten schreibenden Zugriffs.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void SetLastWriteTime(string path, DateTime lastWriteTime)
	  {
	    // Ensure
	    CheckFilename(path);
	    // Existence check first, so a missing file fails before any attempt to change times.
	    int er;
      if (!FileIo.Exists(path, out er))
      {
        throw FileIo.GetException(path, er, "FileEx.SetLastWriteTime");
      }
      // Perform
      if (!FileIo.SetLastWriteTime(path, lastWriteTime, out er))
      {
        throw FileIo.GetException(path, er, "FileEx.SetLastWriteTime");
      }
	  } // SetLastWriteTime


	  /// <summary>
	  /// Setzt den Zeitpunkt der Erstellung für den angegebenen Pfad auf UTC.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="creationTime">Zu setzender Zeitpunkt der Erstellung.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void SetCreationTimeUtc(string path, DateTime creationTime)
	  {
	    // UTC setters convert to local time and delegate, so all validation and error handling
	    // lives in the local-time setter.
	    SetCreationTime(path, creationTime.ToLocalTime());
	  } // SetCreationTimeUtc

	  /// <summary>
	  /// Setzt den Zeitpunkt des letzten Zugriffes für den angegebenen Pfad auf UTC.
	  /// </summary>
	  /// <param name="path">Dateiname</param>
	  /// <param name="lastAccessTime">Zu setzender Zeitpunkt des letzten Zugriffs.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void SetLastAccessTimeUtc(string path, DateTime lastAccessTime)
	  {
	    // UTC value converted to local and passed to SetLastAccessTime.
	    SetLastAccessTime(path, lastAccessTime.ToLocalTime());
	  } // SetLastAccessTimeUtc

	  /// <summary>
	  /// Setzt den Zeitpunkt des letzten schreibenden Zugriffes auf UTC für den angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="lastWriteTime">Zu setzender Zeitpunkt des letzten schreibenden Zugriffs.</param>
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws SecurityException Falls nicht die entsprechenden Berechtigungen vorhanden sind.
	  /// @throws UnauthorizedAccessException Falls die Datei nicht existiert.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static void SetLastWriteTimeUtc(string path, DateTime lastWriteTime)
	  {
	    // UTC value converted to local and passed to SetLastWriteTime.
	    SetLastWriteTime(path, lastWriteTime.ToLocalTime());
	  } // SetLastWriteTimeUtc
	  
	  #endregion // "SetCreationTime (und weitere)"


    #region CreateText..., OpenText

		/// <summary>
		/// Opens a file for writing text.
		/// </summary>
		/// <param name="path">File name.</param>
		/// <returns>Es wird ein neues StreamWriter erstellt, welches auf die
		/// angegebene Datei zeigt.</returns>
		/// @throws ArgumentNullException Falls der Dateiname null ist.
		/// @throws ArgumentException Falls der Dateiname ungültig ist.
		/// @throws SecurityException Falls nicht die entsprechenden Berechtigungen <br></br> vorhanden
		/// sind.
		/// @throws UnauthorizedAccessException Falls die Datei bzw. das Verzeichnis read-only
		/// ist.
		/// @throws DirectoryNotFoundException Falls die Datei bzw. das Verzeichnis nicht gefunden
		/// wird.
		/// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
		/// @post true
		public static StreamWriter CreateText(string path)
		{
			// FileMode.Create truncates an existing file. FileShare.Read lets other readers open
			// it while it is being written. The writer owns the stream and closes it when
			// disposed.
			return new StreamWriter(new FileStreamEx(path, FileMode.Create, FileAccess.Write, FileShare.Read,
        FileEx.DefaultBufferSize));
		} // CreateText

		/// <summary>
		/// Opens a file for reading text.
		/// </summary>
		/// <param name="path">File name.</param>
		/// <returns>Ein neues StreamReader, welches auf die angegebene
		/// Datei zeigt.</returns>
		/// @throws ArgumentNullException Falls der Dateiname null ist.
		/// @throws ArgumentException Falls der Dateiname ungültig ist.
		/// @throws SecurityException Falls nicht die entsprechenden Berechtigungen
		/// vorhanden sind.
		/// @throws DirectoryNotFoundException Falls die Datei bzw. das Verzeichnis nicht gefunden
		/// wird.
		/// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
		/// @post true
		public static StreamReader OpenText(string path)
		{
			// FileMode.Open requires the file to exist. Others may read but not write while it is
			// open.
			return new StreamReader(new FileStreamEx(path, FileMode.Open, FileAccess.Read, FileShare.Read,
        FileEx.DefaultBufferSize));
		} // OpenText

		/// <summary>
		/// Opens a file for writing text to the end of file.
		/// </summary>
		/// <param name="path">File name.</param>
		/// <returns>Ein neues StreamWriter, welches auf die angegebene
		/// Datei zeigt.</returns>
		/// @throws ArgumentNullException Falls der Dateiname null ist.
		/// @throws ArgumentException Falls der Dateiname ungültig ist.
		/// @throws SecurityException Falls nicht die entsprechenden Berechtigungen
		/// vorhanden sind.
		/// @throws UnauthorizedAccessException Falls die Datei bzw. das Verzeichnis read-only ist.
		/// @throws DirectoryNotFoundException Falls die Datei bzw. das Verzeichnis nicht gefunden
		/// wird.
		/// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
		/// @post true
		public static StreamWriter AppendText(string path)
		{
			// FileMode.Append creates the file if needed and starts writing at its end. Others may
			// only read meanwhile.
			return new StreamWriter(new FileStreamEx(path, FileMode.Append, FileAccess.Write, FileShare.Read,
        FileEx.DefaultBufferSize));
		} // AppendText
		
		#endregion // "CreateText..., OpenText"


    #region Create, Open, OpenRead, OpenWrite

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Zielverzeichnis nicht gefunden wird.
	  /// @throws UnauthorizedAccessException Falls die Datei schreibgeschützt ist.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx Create(string path)
	  {
	    // Uses the default 8192-byte buffer.
	    return FileEx.Create(path, DefaultBufferSize);
	  } // Create

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="buffersize">Puffergröße des Streams.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Zielverzeichnis nicht gefunden wird.
	  /// @throws UnauthorizedAccessException Falls die Datei schreibgeschützt ist.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx Create(string path, int buffersize)
	  {
	    // Ensure
	    if (path == null)
      {
        // Create validates the name itself instead of calling CheckFilename, but applies the same
        // rules and throws the same exception types.
        throw new ArgumentNullException("path", "Ungültiger Dateiname");
      }
	    if ((path.Trim().Length <= 0) || (path.IndexOfAny(Path.InvalidPathChars) != -1))
      {
        throw new ArgumentException("Ungültiger Dateiname");
      }
      // Existiert das Verzeichnis?
      string directory = Path.GetDirectoryName(path);
      // The target folder must exist; it is not created.
      if ((directory.Length > 0) && (!DirectoryEx.Exists(directory)))
      {
        throw new DirectoryNotFoundException(string.Format("Das Zielverzeichnis <{0}> existiert nicht!",
          directory));
      }
      // Ist das Ziel eine schreibgeschützte Datei?
      if ( Exists(path) && 
           ((GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) )
      {
        // Ja - gelange hierher
        throw new UnauthorizedAccessException(string.Format("Die Datei <{0}> ist schreibgeschützt!", path));
      }
	    
	    // The stream is opened read/write with no sharing, so no other handle can open the file
	    // until this stream is disposed. The caller owns the stream.
	    return new FileStreamEx(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None,
        buffersize);
	  } // Create

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="mode">Datei-Streammodus.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws ArgumentException Falls ein ungültiger Modus übergeben wird.
	  /// @throws DirectoryNotFoundException Falls das Zielverzeichnis nicht gefunden wird.
	  /// @throws UnauthorizedAccessException Falls die Datei schreibgeschützt ist.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx Open(string path, FileMode mode)
	  {
	    // Read/write access without sharing; the mode decides whether the file must already exist.
	    return new FileStreamEx(path, mode, FileAccess.ReadWrite, FileShare.None);
	  } // Open

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="mode">Datei-Streammodus.</param>
	  /// <param name="access">Lese-/Schreibzugriff.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws ArgumentException Falls ungültige Werte für Modus und Zugriff <br></br> übergeben
	  /// wurden.
	  /// @throws DirectoryNotFoundException Falls das Zielverzeichnis nicht gefunden wird.
	  /// @throws UnauthorizedAccessException Falls die Datei schreibgeschützt ist.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx Open(string path, FileMode mode, FileAccess access)
	  {
	    // No sharing is allowed, whatever access is requested.
	    return new FileStreamEx(path, mode, access, FileShare.None);
	  } // Open

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="mode">Datei-Streammodus.</param>
	  /// <param name="access">Lese-/Schreibzugriff.</param>
	  /// <param name="share">Sharingmodus.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.  
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws ArgumentException Falls ungültige Werte für Modus, Zugriff und Sharing<br></br> übergeben
	  /// wurden.
	  /// @throws DirectoryNotFoundException Falls das Zielverzeichnis nicht gefunden wird.
	  /// @throws UnauthorizedAccessException Falls die Datei schreibgeschützt ist.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx Open(string path, FileMode mode, FileAccess access, FileShare share)
	  {
	    // All four settings are passed through unchanged, with the stream's own default buffer
	    // size.
	    return new FileStreamEx(path, mode, access, share);
	  } // Open

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// <param name="mode">Datei-Streammodus.</param>
	  /// <param name="access">Lese-/Schreibzugriff.</param>
	  /// <param name="share">Sharingmodus.</param>
	  /// <param name="buffersize">Puffergröße des Streams.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws ArgumentException Falls ungültige Werte für Modus, Zugriff und Sharing<br></br> übergeben
	  /// wurden.
	  /// @throws DirectoryNotFoundException Falls das Zielverzeichnis nicht gefunden wird.
	  /// @throws UnauthorizedAccessException Falls die Datei schreibgeschützt ist.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx Open(string path, FileMode mode, FileAccess access, FileShare share,
	    int buffersize)
	  {
	    // All settings, including the buffer size, are passed through unchanged.
	    return new FileStreamEx(path, mode, access, share, buffersize);
	  } // Open

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws FileNotFoundException Falls die Datei nicht gefunden wird.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx OpenRead(string path)
	  {
	    // The file must exist. Other readers are allowed and writers are refused while it is open.
	    return new FileStreamEx(path, FileMode.Open, FileAccess.Read, FileShare.Read);
	  } // OpenRead

	  /// <summary>
	  /// Erstellt oder überschreibt eine Datei im angegebenen Pfad.
	  /// </summary>
	  /// <param name="path">Dateiname.</param>
	  /// @returns Überschriebene bzw. erstellte Datei.
	  /// @throws ArgumentNullException Falls der Dateiname null ist.
	  /// @throws ArgumentException Falls der Dateiname ungültig ist.
	  /// @throws DirectoryNotFoundException Falls das Zielverzeichnis nicht gefunden wird.
	  /// @throws UnauthorizedAccessException Falls die Datei schreibgeschützt ist.
	  /// @throws SecurityException Falls die Datei nicht geöffnet werden kann.
	  /// @throws IOException Falls ein weiterer I/O-Fehler auftritt.
	  /// @post true
	  public static FileStreamEx OpenWrite(string path)
	  {
	    // The file is created if missing and not truncated if present; writing starts at offset 0
	    // over the old content.
	    return new FileStreamEx(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
	  } // OpenWrite
	  
	  #endregion // "Create, Open, OpenRead, OpenWrite"


    #region Private Methods

    /// <summary>
    /// Validiert einen Dateinamen.
    /// </summary>
    /// <param name="path">Der zu validierende Dateiname.</param>
    /// @throws ArgumentNullException Falls der Dateiname null ist.
    /// @throws ArgumentException Falls der Dateiname ungültig ist.
    /// @post true
    private static void CheckFilename(string path)
    {
      // Shared name rule for the attribute and time members: null gives ArgumentNullException, and
      // blank or invalid characters give ArgumentException.
      if (path == null)
      {
        throw new ArgumentNullException("path", "Ungültiger Dateiname");
      }
      // Ist der Dateinamen ungültig?
      if ((path.Trim().Length <= 0) || (path.IndexOfAny(Path.InvalidPathChars) != -1))
      {
        // Ja - gelange hierher
        throw new ArgumentException("Ungültiger Dateiname");
      }
    } // CheckFilename
    
    #endregion // "Private Methods"


    #endregion // "Class Methods"
  } // FileEx
} // Ralranor.Io
