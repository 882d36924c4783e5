#region Using directives

using System;
using System.Collections;
using System.IO;

#endregion

namespace Ralranor.Io
{
    /// <summary>
    /// Enthält statische Methoden zum Manipulieren von Verzeichnissen.
    /// </summary>
    public sealed class DirectoryEx
    {
        #region Instance members

        #region Methods

        /// <summary>
        /// Erstellt ein Verzeichnis an der angegebenem Pfad.
        /// </summary>
        /// <param name="path">Der zu erzeugende Verzeichnisname.</param>
        /// <returns>Ein <see cref="DirectoryInfoEx"> Objekt zu dem erzeugten Verzeichnis.</see> </returns>
        public static DirectoryInfoEx CreateDirectory(String path)
        {
            // Validation runs first, so null, blank or invalid paths throw argument exceptions
            // before any file system call.
            CheckPathExceptions(path);
            // Missing parents are created too, and an existing directory is not an error.
            return CreateDirectoriesInternal(path);
        }

        /// <summary>
        /// Löscht ein leeres Verzeichnis an dem vorgegebene Pfad.
        /// </summary>
        /// <param name="path">Der Name des zu löschenden Verzeichnisses.</param>
        /// <example>C:\MyDir</example>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen 
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">Das zu löschend Verzeichnis konnte nicht gefunden werden.</exception>
        /// <exception cref="System.IO.IOException">Das angegebene Verzeichnis existiert, ist aber eine Datei.</exception>
        public static void Delete(String path)
        {
            CheckPathExceptions(path);

            int lastError;
            // The directory must be empty here; contents are only removed by Delete(path, true).
            if (!FileIo.RemoveDirectory(path, out lastError))
            {
                // A missing directory is reported as DirectoryNotFoundException with the path;
                // every other error code goes through FileIo.GetException.
                if (lastError == Native.Constants.ERROR_FILE_NOT_FOUND)
                {
                    throw new DirectoryNotFoundException(String.Format("Verzeichnis <{0}> existiert nicht", path));
                }

                throw FileIo.GetException(path, lastError, "DirectoryEx.Delete");
            }
        }

        /// <summary>
        /// Löscht ein Verzeichnis an dem vorgegebene Pfad.
        /// </summary>
        /// <param name="path">Der Name des zu löschenden Verzeichnisses.</param>
        /// <param name="recurse">Flag zum rekursivem Löschen von Unterverzeichnissen.</param>
        /// <example>C:\MyDir</example>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">Das zu löschend Verzeichnis konnte nicht gefunden werden.</exception>
        /// <exception cref="System.IO.IOException">Das Verzeichnis ist nicht leer oder das angegebene Verzeichnis existiert,
        ///  ist aber eine Datei.
        /// </exception>
        public static void Delete(String path, bool recurse)
        {
            CheckPathExceptions(path);
            // Children are removed before the directory itself; see RecursiveDelete.
            if (recurse)
            {
                RecursiveDelete(path);
                return;
            }
            
            Delete(path);
        }

        /// <summary>
        /// Verschiebt ein Verzeichnis und seinen Inhalt an einen neuen Speicherort.
        /// </summary>
        /// <param name="sourcePath">Quellpfad des Verzeichnises.</param>
        /// <param name="destinationPath">Neuer Ort des Verzeichnisses.</param>
        /// <exception cref="System.ArgumentNullException"><i>sourcePath</i> oder <i>destinationPath</i> sind <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>sourcePath</i> oder <i>destinationPath</i> enthalten ungültige Zeichen oder
        /// sind leer oder enthalten nur Leerzeichen.</exception>
        public static void Move(String sourcePath, String destinationPath)
        {
            // Null is checked before Trim, which would otherwise throw NullReferenceException.
            if (sourcePath == null)
            {
                throw new ArgumentNullException("sourcePath", "Ungültiger Quellpfad");
            }

            if (destinationPath == null)
            {
                throw new ArgumentNullException("destinationPath", "Ungültiger Zielpfad");
            }

            if ((sourcePath.Trim().Length <= 0) || (sourcePath.IndexOfAny(Path.InvalidPathChars) != -1))
            {
                throw new ArgumentException("Ungültiger Quellpfad");
            }

            if ((destinationPath.Trim().Length <= 0) || (destinationPath.IndexOfAny(Path.InvalidPathChars) != -1))
            {
                throw new ArgumentException("Ungültiger Zielpfad");
            }

            if (sourcePath == destinationPath)
            {
                throw new IOException("Quell- und Zielpfad dürfen nicht auf das selbe Verzeichnis verweisen!");
            }

            // Exists throws for error codes other than success and path-not-found, so these checks
            // can raise I/O exceptions themselves.
            if (!Exists(sourcePath))
            {
                throw new DirectoryNotFoundException(String.Format("Quellpfad <{0}> existiert nicht", sourcePath));
            }

            // The destination must not exist; a move never merges into or replaces an existing
            // directory.
            if (Exists(destinationPath))
            {
                throw new IOException(String.Format("Zielpfad <{0}> existiert bereits", destinationPath));
            }
            
            int lastError;
            // Unlike the other methods, the exception here is built from the error code without a
            // path.
            if (!FileIo.MoveFile(sourcePath, destinationPath, out lastError))
            {
                throw FileIo.GetException(lastError, "DirectoryEx.Move");
            }
        }

        /// <summary>
        /// Prüft ob der an <i>path</i> übergebene Pfad bereits existiert.
        /// </summary>
        /// <param name="path">Pfad der überprüft werden soll.</param>
        /// <returns><b>true</b> wenn der Pfad bereits existiert, sonst <b>false</b>.</returns>
        public static bool Exists(string path)
        {
            // Null means "does not exist" rather than an exception; empty or invalid strings are
            // passed on unchecked.
            if (path == null)
            {
                return false;
            }

            int lastError;
            var exists = FileIo.ExistsDirectory(path, out lastError);
            // Success and path-not-found both return the result; any other error code throws, so
            // Exists can fail instead of returning false.
            switch (lastError)
            {
                case Native.Constants.ERROR_SUCCESS:
                case Native.Constants.ERROR_PATH_NOT_FOUND:
                    return exists;
            }

            throw FileIo.GetException(path, lastError, "DirectoryEx.Exists");
        }

        /// <summary>
        /// Liefert das Erstellungsdatum des angegebenen Verzeichnises.
        /// </summary>
        /// <param name="path">Pfad zum Verzeichnis für welches das Datum geliefert werden soll.</param>
        /// <returns>Das Erstellungsdatum des angegebenen Verzeichnisses.</returns>
        /// <exception cref="System.IO.Exception">Das Erzeugungsdatum der Datei kann nicht angezeigt werden.</exception>
        public static DateTime GetCreationTime(string path)
        {
            // Delegates to FileEx; no directory-specific check is made in this method or the other
            // timestamp getters.
            return FileEx.GetCreationTime(path);
        }

        /// <summary>
        /// Liefert das Datum des letzten Zugriffs der zuletzt auf das Verzeichnis zugegriffen hat.
        /// </summary>
        /// <param name="path">Pfad zum Verzeichnis für welches das Datum geliefert werden soll.</param>
        /// <returns>Das Zugriffsdatum der zuletzt auf das Verzeichnis zugegriffen hat.</returns>
        /// <exception cref="System.IO.Exception">Das Zugriffsdatum der Datei kann nicht angezeigt werden.</exception>
        public static DateTime GetLastAccessTime(string path)
        {
            return FileEx.GetLastAccessTime(path);
        }

        /// <summary>
        /// Liefert das Datum des letzten schreibenden Zugriffs, der in das Verzeichnis geschrieben hat.
        /// </summary>
        /// <param name="path">Pfad zum Verzeichnis für welches das Datum geliefert werden soll.</param>
        /// <returns>Das Datum des letzten schreibenden Zugriffs, der in das Verzeichnis geschrieben hat.</returns>
        /// <exception cref="System.IO.Exception">Das Zugriffsdatum der Datei kann nicht angezeigt werden.</exception>
        public static DateTime GetLastWriteTime(string path)
        {
            return FileEx.GetLastWriteTime(path);
        }

        /// <summary>
        /// Kopiert ein komplettes Verzeichnis.
        /// </summary>
        /// <param name="sourcePath">Quellverzeichnis.</param>
        /// <param name="destinationPath">Zielverzeichnis.</param>
        public static void Copy(string sourcePath, string destinationPath)
        {
            // 8192 is the default block size handed to FileEx.Copy for each file.
            Copy(sourcePath, destinationPath, FileEx.DefaultBufferSize);
        }

        /// <summary>
        /// Kopiert ein komplettes Verzeichnis.
        /// </summary>
        /// <param name="sourcePath">Quellverzeichnis.</param>
        /// <param name="destinationPath">Zielverzeichnis.</param>
        /// <param name="blockSize">Blockgrösse.</param>
        public static void Copy(string sourcePath, string destinationPath, int blockSize)
        {
            // Ordner kopieren
            var directories = GetDirectories(sourcePath);
            // Source subdirectories are listed before the destination is created, so a destination
            // created inside the source is not in this level's list. Missing parents of the
            // destination are created as well.
            if (!Exists(destinationPath))
            {
                CreateDirectory(destinationPath);
            }

            // Subdirectories are copied depth-first before this level's files, each under its own
            // name. Example: source "\A" with "\A\B" copies that folder to "<dest>\B".
            foreach (var directory in directories)
            {
                Copy(directory, Path.Combine(destinationPath, Path.GetFileName(directory)), blockSize);
            }

            // Dateien kopieren
            var arrFiles = GetFiles(sourcePath);
            foreach (var file in arrFiles)
            {
                var destinationFile = Path.Combine(destinationPath, Path.GetFileName(file));
                // Existing destination files are overwritten (third argument true).
                FileEx.Copy(file, destinationFile, true, blockSize);
            }
        }

        /// <summary>
        /// Liefert das globale Erstellungsdatum des angegebenen Verzeichnises.
        /// </summary>
        /// <param name="path">Pfad zum Verzeichnis für welches das Datum geliefert werden soll.</param>
        /// <returns>Das globale Erstellungsdatum des angegebenen Verzeichnisses.</returns>
        /// <exception cref="System.ArgumentException">Das Erzeugungsdatum der Datei kann nicht angezeigt werden.</exception>
        public static DateTime GetCreationTimeUtc(String path)
        {
            return FileEx.GetCreationTimeUtc(path);
        }

        /// <summary>
        /// Liefert das globale Datum des letzten Zugriffs der zuletzt auf das Verzeichnis zugegriffen hat.
        /// </summary>
        /// <param name="path">Pfad zum Verzeichnis für welches das Datum geliefert werden soll.</param>
        /// <returns>Das globale Zugriffsdatum, der zuletzt auf das Verzeichnis zugegriffen hat.</returns>
        /// <exception cref="System.IO.Exception">Das Zugriffsdatum der Datei kann nicht angezeigt werden.</exception>
        public static DateTime GetLastAccessTimeUtc(String path)
        {
            return FileEx.GetLastAccessTimeUtc(path);
        }

        /// <summary>
        /// Liefert das globale Datum des letzten schreibenden Zugriffs der in das Verzeichnis geschrieben hat.
        /// </summary>
        /// <param name="path">Pfad zum Verzeichnis für welches das Datum geliefert werden soll.</param>
        /// <returns>Das globale Datum des letzten schreibenden Zugriffs der in das Verzeichnis geschrieben hat.</returns>
        /// <exception cref="System.IO.Exception">Das Zugriffsdatum der Datei kann nicht angezeigt werden.</exception>
        public static DateTime GetLastWriteTimeUtc(String path)
        {
            return FileEx.GetLastWriteTimeUtc(path);
        }

        /// <summary>
        /// Legt die Zeit fest, zu der das Verzeichnis und sein Inhalt erstellt wurden.
        /// </summary>
        /// <param name="path">Das auf eine Datei oder ein Verzeichnis zu setzende Erstellungsdatum und die auf eine Datei oder ein Verzeichnis zu setzende Uhrzeit.</param>
        /// <param name="creationTime">Das auf die Datei oder das Verzeichnis zu setzende Erstellungsdatum und die auf die Datei
        /// oder das Verzeichnis zu setzende Erstellungszeit.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Das zu setzende Erstellungsdatum und die zu setzende Uhrzeit kann nicht gesetzt werden,
        /// da die Datei nicht gefunden wurde.</exception>
        /// <exception cref="System.IO.IOException">Das angegebene Erstellungsdatum und die Uhrzeit konnten
        /// nicht gesetzt werden.</exception>
        public static void SetCreationTime(String path, DateTime creationTime)
        {
            // Validation, then existence check, then setting the time; the other two setters keep
            // the same order.
            CheckPathExceptions(path);
            int lastError;
            if (!FileIo.ExistsDirectory(path, out lastError))
            {
                // A missing path raises FileNotFoundException here, not DirectoryNotFoundException
                // as in Delete; other failures of the check go through GetException.
                if (lastError == Native.Constants.ERROR_PATH_NOT_FOUND)
                {
                    throw new FileNotFoundException(String.Format("Verzeichnis <{0}> existiert nicht", path));
                }

                throw FileIo.GetException(path, lastError, "DirectoryEx.SetCreationTime");
            }

            // Expects local time; the Utc variant converts before calling this.
            if (!FileIo.SetCreationTimeDirectory(path, creationTime, out lastError))
            {
                throw FileIo.GetException(path, lastError, "DirectoryEx.SetCreationTime");
            }
        }

        /// <summary>
        /// Legt die Zeit fest, zu der das Verzeichnis und sein Inhalt zuletzt darauf zugegriffen wurden.
        /// </summary>
        /// <param name="path">Das die auf eine Datei oder ein Verzeichnis zu setzende Zeit des letzten Zugriffs und des letzten Schreibens und die auf eine Datei oder ein Verzeichnis zu setzende Uhrzeit.</param>
        /// <param name="lastAccessTime">Das auf die Datei oder das Verzeichnis zu setzende Datum des letzten Zugriffs und die auf die Datei oder das Verzeichnis zu setzende Uhrzeit des letzten Zugriffs.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.FileNotFoundException">sDas zu setzende Datum des letzten Zugriffs und die zu setzende Uhrzeit Datei
        ///  kann nicht gesetzt werden, da die Datei nicht gefunden wurde.</exception>
        /// <exception cref="System.IO.IOException">Das angegebene Datum des letzte Zugriffs und die Uhrzeit konnten
        /// nicht gesetzt werden.</exception>
        public static void SetLastAccessTime(String path, DateTime lastAccessTime)
        {
            CheckPathExceptions(path);
            int lastError;
            // Same checks and exceptions as SetCreationTime.
            if (!FileIo.ExistsDirectory(path, out lastError))
            {
                if (lastError == Native.Constants.ERROR_PATH_NOT_FOUND)
                {
                    throw new FileNotFoundException(String.Format("Verzeichnis <{0}> existiert nicht", path));
                }

                throw FileIo.GetException(path, lastError, "DirectoryEx.SetLastAccessTime");
            }

            if (!FileIo.SetLastAccessTimeDirectory(path, lastAccessTime, out lastError))
            {
                throw FileIo.GetException(path, lastError, "DirectoryEx.SetLastAccessTime");
            }
        }

        /// <summary>
        /// Legt die Zeit fest, zu der das Verzeichnis und sein Inhalt zuletzt geschrieben wurden.
        /// </summary>
        /// <param name="path">Das die auf eine Datei oder ein Verzeichnis zu setzende Zeit des letzten Schreibens und die auf eine Datei oder ein Verzeichnis zu setzende Uhrzeit Datei.</param>
        /// <param name="lastWriteTime">Das auf die Datei oder das Verzeichnis zu setzende Datum des letzten Zugriffs und die auf die Datei oder das Verzeichnis zu setzende Uhrzeit des letzten Zugriffs.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Das zu setzende Datum des letzten Zugriffs und die zu setzende Uhrzeit Datei
        /// kann nicht gesetzt werden, da die Datei nicht gefunden wurde.</exception>
        /// <exception cref="System.Runtime.InteropServices.ExternalException">Das angegebene Datum des letzte Zugriffs und die Uhrzeit konnten
        /// nicht gesetzt werden.</exception>
        public static void SetLastWriteTime(String path, DateTime lastWriteTime)
        {
            CheckPathExceptions(path);

            int lastError;
            // Same checks and exceptions as SetCreationTime.
            if (!FileIo.ExistsDirectory(path, out lastError))
            {
                if (lastError == Native.Constants.ERROR_PATH_NOT_FOUND)
                {
                    throw new FileNotFoundException(String.Format("Verzeichnis <{0}> existiert nicht", path));
                }

                throw FileIo.GetException(path, lastError, "DirectoryEx.SetLastWriteTime");
            }

            if (!FileIo.SetLastWriteTimeDirectory(path, lastWriteTime, out lastError))
            {
                throw FileIo.GetException(path, lastError, "DirectoryEx.SetLastWriteTime");
            }
        }

        /// <summary>
        /// Legt die Zeit fest, zu der das Verzeichnis und sein Inhalt erstellt wurden.
        /// </summary>
        /// <param name="path">Das auf eine Datei oder ein Verzeichnis zu setzende Erstellungsdatum und die auf eine Datei
        /// oder ein Verzeichnis zu setzende Erstellungszeit.</param>
        /// <param name="creationTime">Das auf die Datei oder das Verzeichnis zu setzende Erstellungsdatum und die auf die Datei
        /// oder das Verzeichnis zu setzende Erstellungszeit.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Das zu setzende Erstellungsdatum und die zu setzende Uhrzeit kann nicht gesetzt werden,
        /// da die Datei nicht gefunden wurde.</exception>
        /// <exception cref="System.IO.IOException">Das angegebene Erstellungsdatum und die Uhrzeit konnten
        /// nicht gesetzt werden.</exception>
        public static void SetCreationTimeUtc(String path, DateTime creationTime)
        {
            // Converted to local time before the local setter runs. ToLocalTime treats a DateTime
            // of kind Unspecified as UTC and leaves a Local one unchanged.
            SetCreationTime(path, creationTime.ToLocalTime());
        }

        /// <summary>
        /// Legt die Zeit fest, zu der das Verzeichnis und sein Inhalt zuletzt darauf zugegriffen wurden.
        /// </summary>
        /// <param name="path">Das die auf eine Datei oder ein Verzeichnis zu setzende Zeit des letzten Zugriffs und des letzten Schreibens und die auf eine Datei oder ein Verzeichnis zu setzende Uhrzeit.</param>
        /// <param name="lastAccessTime">Das auf die Datei oder das Verzeichnis zu setzende Datum des letzten Zugriffs und die auf die Datei oder das Verzeichnis zu setzende Uhrzeit des letzten Zugriffs.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Das zu setzende Datum des letzten Zugriffs und die zu setzende Uhrzeit Datei
        ///  kann nicht gesetzt werden, da die Datei nicht gefunden wurde.</exception>
        /// <exception cref="System.IO.IOException">Das angegebene Datum des letzte Zugriffs und die Uhrzeit konnten
        /// nicht gesetzt werden.</exception>
        public static void SetLastAccessTimeUtc(String path, DateTime lastAccessTime)
        {
            // Same conversion as SetCreationTimeUtc.
            SetLastAccessTime(path, lastAccessTime.ToLocalTime());
        }

        /// <summary>
        /// Legt die Zeit fest, zu der das Verzeichnis und sein Inhalt zuletzt geschrieben wurden.
        /// </summary>
        /// <param name="path">Das die auf eine Datei oder ein Verzeichnis zu setzende Zeit des letzten Schreibens und die auf eine Datei oder ein Verzeichnis zu setzende Uhrzeit Datei.</param>
        /// <param name="lastWriteTime">Das auf die Datei oder das Verzeichnis zu setzende Datum des letzten Zugriffs und die auf die Datei oder das Verzeichnis zu setzende Uhrzeit des letzten Zugriffs.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Das zu setzende Datum des letzten Zugriffs und die zu setzende Uhrzeit Datei
        /// kann nicht gesetzt werden, da die Datei nicht gefunden wurde.</exception>
        /// <exception cref="System.Runtime.InteropServices.ExternalException">Das angegebene Datum des letzte Zugriffs und die Uhrzeit konnten
        /// nicht gesetzt werden.</exception>
        public static void SetLastWriteTimeUtc(String path, DateTime lastWriteTime)
        {
            // Same conversion as SetCreationTimeUtc.
            SetLastWriteTime(path, lastWriteTime.ToLocalTime());
        }

        /// <summary>
        /// Liefert das aktuelle Arbeitsverzeichnis der Anwendung.
        /// </summary>
        /// <returns>Ein String welches das aktuelle Arbietsverzeichnis beinhaltet.</returns>
        public static String GetCurrentDirectory()
        {
            int lastError;
            string currentDirectory;
            // Failure raises an exception built from the error code only; there is no path to
            // report.
            if (!FileIo.GetCurrentDirectory(out currentDirectory, out lastError))
            {
                throw FileIo.GetException(lastError, "DirectoryEx.GetCurrentDirectory");
            }

            return currentDirectory;
        }

        /// <summary>
        /// Legt das aktuelle Arbeitsverzeichnis der Anwendung fest.
        /// </summary>
        /// <param name="path">Der Pfad, in dem das Arbeitsverzeichnis festgelegt werden soll.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">Das Verzeichnis ist nicht
        /// vorhanden.</exception>
        /// <exception cref="System.SecurityException">Der Aufrufer besitzt nicht die erforderlichen
        /// Berechtigungen.</exception>
        public static void SetCurrentDirectory(String path)
        {
            CheckPathExceptions(path);
            // Checked first, so a missing directory gives DirectoryNotFoundException with the
            // path; Exists may itself throw for other error codes.
            if (!Exists(path))
            {
                throw new DirectoryNotFoundException(String.Format("Verzeichnis <{0}> existiert nicht!", path));
            }

            int lastError;
            if (!FileIo.SetCurrentDirectory(path, out lastError) )
            {
                throw FileIo.GetException(path, lastError, "DirectoryEx.SetCurrentDirectory");
            }
        }

        /// <summary>
        /// Liefert das übergeordnete Verzeichnis für den angegebenen Pfad, sowohl für absolute als auch für relative Pfade.
        /// <remarks>Das parent-Verzeichnis des Wurzelverzeichnisses gibt null zurück.</remarks>
        /// </summary>
        /// <param name="path">Der Pfad, für den Informationen über das übergeordnete Verzeichnis abgerufen werden sollen.</param>
        /// <returns>Die über- oder untergeordnete Verzeichnisstruktur des angegebenen Pfads.</returns>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält keine Informationen zum übergeordneten Verzeichnis,
        /// ist ein leerer Zeichenfolge, ein ungültiger Zeichensatz oder ein Volumenbezeichner
        /// oder die Länge von <i>path</i> überschreitet die systemdefinierte maximale Länge.
        /// </exception>
        public static DirectoryInfoEx GetParent(String path)
        {
            CheckPathExceptions(path);
            // Roots have no parent and yield null: "C:\" with a backslash separator, "/" with a
            // slash separator.
            if(IsRootDirectory(path))
            {
                return null; //keine directoryInfo da es die root ist
            }

            // Example: "\Windows\Fonts" gives "\Windows"; with a trailing separator, "\Windows\"
            // also gives "\Windows".
            return new DirectoryInfoEx(Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Ermittelt den Stammordner eine vorhandenen oder nicht vorhandenen Datei oder Verzeichnisses.
        /// </summary>
        /// <param name="path">Der Pfad, für den Informationen über den Stammordner ermittelt werden sollen.</param>
        /// <returns>Informationen über den Stammordner im angegebenen Pfad.</returns>
        public static string GetDirectoryRoot(string path)
        {
            // The path is not read; the result is always the separator alone, e.g. "\" with a
            // backslash separator.
            return new String(Path.DirectorySeparatorChar, 1);
        }

        /// <summary>
        /// Liefert der Namen aller Dateien im angegebenen Verzeichnis.
        /// </summary>
        /// <param name="path">Der Pfad, der nach Dateien durchsucht werden soll.</param>
        /// <returns>Ein StingArray welches alle Dateinamen des angegebenen Pfades beinhaltet.</returns>
        public static string[] GetFiles(String path)
        {
            return GetFiles(path, "*");
        }

        /// <summary>
        /// Ruft die Namen der Dateien gemäß vordefinierter Suchkriterien im angegebenem Verzeichnis ab.
        /// </summary>
        /// <param name="path">Der Pfad, der nach Dateien durchsucht werden soll.</param>
        /// <param name="pattern">Die nach Druchsuchung abzurufende Dateiart.</param>
        /// <returns>Ein StingArray welches alle Dateinamen des angegebenen Pfades,
        /// die den vorgegebenen Suchkriterien entsprechen, beinhaltet.</returns>
        public static string[] GetFiles(string path, string pattern)
        {
            // Mask Directory with expected value 0 keeps only entries whose directory attribute is
            // clear, i.e. files.
            return GetFileSystemEntries(path, pattern,
                                        FileAttributes.Directory,
                                        0);
        }

        /// <summary>
        /// Liefert der Namen aller Verzeichnisse in einem angegebenen Verzeichnispfad.
        /// </summary>
        /// <param name="path">Der Pfad, der nach Verzeichnissen durchsucht werden soll.</param>
        /// <returns>Ein StingArray welches alle Verzeichnisnamen des angegebenen Pfades beinhaltet.</returns>
        public static string[] GetDirectories(String path)
        {
            return GetDirectories(path, "*");
        }

        /// <summary>
        /// Ruft die Namen der Verzeichnisse gemäß vordefinierter Suchkriterien im angegebenem Verzeichnispfad ab.
        /// </summary>
        /// <param name="path">Der Pfad, der nach Verzeichnissen durchsucht werden soll.</param>
        /// <param name="pattern">Die nach Druchsuchung abzurufende Verzeichnisart.</param>
        /// <returns>Ein StingArray welches alle Verzeichnisnamen des angegebenen Pfades,
        /// die den vorgegebenen Suchkriterien entsprechen, beinhaltet.</returns>
        public static string[] GetDirectories(string path, string pattern)
        {
            // Mask and expected value both Directory keep only entries with the directory
            // attribute set.
            return GetFileSystemEntries(path, pattern,
                                        FileAttributes.Directory,
                                        FileAttributes.Directory);
        }

        /// <summary>
        /// Ruft die Namen der Verzeichnisse und Dateien im vordefinierten Verzeichnispfad ab.
        /// </summary>
        /// <param name="path">Der Pfad, der nach Verzeichnissen und Dateien durchsucht werden soll.</param>
        /// <returns>Ein StingArray welches alle Verzeichnisnamen des angegebenen Pfades
        /// die den vorgegebenen vordefinierten Verzeichnispfad entsprechen und alle Dateien die sich in 
        /// diesem Pfad befinden stehen in diesem Array.</returns>
        public static string[] GetFileSystemEntries(string path)
        {
            return GetFileSystemEntries(path, "*");
        }

        /// <summary>
        /// Ruft die Namen der Verzeichnisse und Dateien im vordefinierten Verzeichnispfad
        /// gemäß vordefinierter Suchkriterien ab.
        /// </summary>
        /// <param name="path">Der Pfad, der nach Verzeichnisse durchsucht werden soll.</param>
        /// <param name="pattern">Die nach Druchsuchung abzurufende Verzeichnisart.</param>
        /// <returns>Ein StingArray welches alle Verzeichnis- und Dateisnamen des angegebenen Pfades,
        /// die den vorgegebenen vordefinierten Verzeichnispfad entsprechen und alle Dateien die sich in 
        /// diesem Pfad befinden stehen in diesem Array.</returns>
        public static string[] GetFileSystemEntries(string path, string pattern)
        {
            // A zero mask makes (attributes & 0) == 0 true for every entry, so files and
            // directories are both returned.
            return GetFileSystemEntries(path, pattern, 0, 0);
        }

        /// <summary>
        /// Liefert die Namen der logischen auf dem System verfügbaren Laufwerke im Format "&lt;Laufwerkbuchstabe&gt;:\".
        /// </summary>
        /// <returns>Ein Array von Zeichenfolgen, das die Namen der logischen Laufwerke auf dem aktuellen Arbeitsplatz enthält.
        /// Der leere Array wird zurückgegeben, falls keine logischen Laufwerke erkennbar sind.
        /// </returns>
        public static string[] GetLogicalDrives()
        {
            return Environment.GetLogicalDrives();
        }
        #endregion

        #endregion

        #region Static members

        #region Methods

        /// <summary>
        /// Prüft di Parameter des an den Konstruktoren übergebenen Pfades.
        /// </summary>
        /// <param name="path">Der zu prüfende Pfad.</param>
        /// <exception cref="System.ArgumentNullException"><i>path</i> ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException"><i>path</i> enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        private static void CheckPathExceptions(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", "Ungültiger Pfad");
            }

            // Trim catches whitespace-only paths as well as empty ones.
            if ((path.Trim().Length <= 0) || (path.IndexOfAny(Path.InvalidPathChars) != -1))
            {
                throw new ArgumentException("Ungültiger Pfad");
            }

            // A lone ":" contains no character from InvalidPathChars, so it is rejected here.
            if (path == ":")
            {
                throw new ArgumentException("Ungültiger Pfad");
            }
        }

        /// <summary>
        /// Erstellt alle Verzeichnisse und Unterverzeichnisse im angegebenen Pfad, sofern diese noch nicht vorhanden sind.
        /// </summary>
        /// <param name="path">Der erstellende Verzeichnisname.</param>
        /// <returns>Ein <see cref="DirectoryInfoEx"> Objekt zu dem erzeugten Verzeichnis.</see></returns>
        private static DirectoryInfoEx CreateDirectoriesInternal(String path)
        {
            var directoryInformation = new DirectoryInfoEx(path);
            // Only the immediate parent is checked here; ancestors above it are left to
            // Parent.Create.
            if ((directoryInformation.Parent != null) && (!directoryInformation.Parent.Exists))
            {
                // Parent Verzeichnis erzeugen
                directoryInformation.Parent.Create();
            }

            int lastError;
            // ERROR_ALREADY_EXISTS counts as success, so creating an existing directory returns
            // normally, also when it appeared between the checks.
            if (!FileIo.CreateDirectory(path, out lastError) && lastError != Native.Constants.ERROR_ALREADY_EXISTS)
            {
                throw FileIo.GetException(path, lastError, "DirectoryEx.CreateDirectoriesInternal");
            }

            return directoryInformation;
        }

        /// <summary>
        /// Löscht ein Verzeichnis mit seinen unterverzeichnissen und dateien rekursiv.
        /// </summary>
        /// <param name="path">Der Name des zu löschenden Verzeichnisses.</param>
        private static void RecursiveDelete(string path)
        {
            // Unterverzeichnisse löschen
            var directories = GetDirectories(path);
            // Children go first, deepest level first, so each directory is empty when Delete(path)
            // removes it. A failure stops the walk and leaves whatever was not yet deleted.
            foreach (var directory in directories)
            {
                RecursiveDelete(directory);
            }

            // Dateien löschen
            var files = GetFiles(path);
            foreach (var file in files)
            {
                FileEx.Delete(file);
            }

            // Pfad löschen
            Delete(path);
        }

        /// <summary>
        /// Prüft ob der übergebene Pfad des Rootverzeichnis ist.
        /// </summary>
        /// <param name="path">Der zu prüfende Pfad.</param>
        /// <returns><b>true</b> bei dem übergebenen Pfad um den des Rootverzeichnis handelt, sonst <b>false</b>.</returns>
        private static bool IsRootDirectory(String path)
        {
            // Only a three-character drive root such as "C:\" matches; "C:" or "\" do not.
            if ((Path.DirectorySeparatorChar == '\\') && (path.Length == 3) && path.EndsWith(":\\"))
            {
                return true;
            }
            
            if ((Path.DirectorySeparatorChar == '/') && (path == "/"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prüft di Parameter der an den Methoden übergebenen Werte.
        /// </summary>
        /// <param name="path">Der zu prüfende Pfad.</param>
        /// <param name="pattern">Die zu prüfende Verzeichnis- oder Dateiart.</param>
        /// <param name="mask">Die zu prüfende Maske nach der gesucht werden sollen.</param>
        /// <param name="attrs">Die zu vergleichenden Attribute.</param>
        /// <exception cref="System.ArgumentNullException">Mindestens ein übergebendes Argument ist <i>null</i>.</exception>
        /// <exception cref="System.ArgumentException">Mindestens ein übergebender Pfad enthält ungültige Zeichen
        /// oder ist leer oder enthält nur Leerzeichen.</exception>
        private static String[] GetFileSystemEntries(string path, string pattern, FileAttributes mask, FileAttributes attrs)
        {
            // Path checks run even when pattern is empty.
            CheckPathExceptions(path);

            if (pattern == null)
            {
                throw new ArgumentNullException("pattern", "Ungültige Dateimaske");     
            }

            // An empty pattern returns no entries without touching the file system, so a missing
            // directory is not reported in that case.
            if (pattern.Length == 0)
            {
                return new String[0];
            }

            // Example: path "\Temp" and pattern "*.log" give search path "\Temp\*.log" and base
            // "\Temp". A pattern with a folder part such as "sub\*.txt" moves the base to
            // "\Temp\sub", so returned names are built from that folder.
            var searchPath = Path.Combine(path, pattern);
            var fileSearchPath = Path.GetDirectoryName(searchPath);

            var fileSystemList = new ArrayList();
            int lastError;
            Native.WinApi.Win32FindData win32FindData = new Native.WinApi.Win32FindData();
            IntPtr findHandle;
            // A missing directory throws; a pattern with no match yields an empty array; other
            // codes go through GetException with the base path.
            if (!FileIo.FindFirstFile(searchPath, out findHandle, win32FindData, out lastError))
            {
                switch (lastError)
                {
                    case Native.Constants.ERROR_PATH_NOT_FOUND:
                        throw new DirectoryNotFoundException(String.Format("Das Verzeichnis <{0}> existiert nicht!", fileSearchPath));
                    case Native.Constants.ERROR_FILE_NOT_FOUND:
                    case Native.Constants.ERROR_NO_MORE_FILES:
                        return new String[0];
                    default:
                        throw FileIo.GetException(fileSearchPath, lastError, "DirectoryEx.GetFileSystemEntries");
                }
            }

            try
            {
                // A do-while, because FindFirstFile already filled in the first entry and it must
                // be checked before FindNextFile overwrites it. The loop ends at the first
                // FindNextFile failure, whatever its code.
                do
                {
                    // "." and ".." are skipped so listings, and the recursive copy and delete
                    // built on them, never revisit the directory or its parent.
                    if ((win32FindData.Name != ".") && (win32FindData.Name != "..") && ((win32FindData.Attributes & mask) == attrs))
                    {
                        fileSystemList.Add(Path.Combine(fileSearchPath, win32FindData.Name));
                    }
                } while (FileIo.FindNextFile(findHandle, win32FindData, out lastError));
            }
            finally
            {
                // The handle is closed even if building the result throws.
                FileIo.FindClose(findHandle, out lastError);
            }

            // Entries keep the order the search yields them; no sorting is applied.
            return (String[])fileSystemList.ToArray(typeof (String));
        }
        #endregion

        #endregion
    }
}
