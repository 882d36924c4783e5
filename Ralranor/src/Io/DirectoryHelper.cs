using System;
using System.Collections;
using System.IO;

using Ralranor.Infrastructure;

namespace Ralranor.Io
{
  /// <summary>
  /// Unterstützendes Klasse für Directory-Operationen
  /// </summary>
  public sealed class DirectoryHelper
  {

    #region public functions

    /// <summary>
    /// Löscht das Verzeichnis
    /// </summary>
    /// <param name="directory"></param>
    /// <param name="recursive"></param>
    /// <returns></returns>
    public static bool Delete(IDirectory directory, bool recursive)
    {
      // Files are deleted first, then subdirectories recursively, and finally the directory
      // itself. The final non-recursive delete fails unless the directory is empty by then.
      if (directory == null)
      {
        throw new ArgumentNullException("directory", "Ungültiges Verzeichnis");
      }

      // Flag, ob nur geloescht wurde, was auch geloescht werden sollte
      bool ok = true;

      if (recursive)
      {
        // Dateien löschen
        IFile[] files = null;
        ok = ok && directory.Find(out files);
        if (ok)
        {
          foreach (IFile currentFile in files)
          {
            // Once one delete fails, ok short-circuits the remaining deletes, so the rest of the
            // tree is left in place.
            ok = ok && currentFile.Delete();
          }
        }

        // Unterverzeichnisse löschen
        IDirectory[] childDirectories = null;
        ok = ok && directory.Find(out childDirectories);
        if (ok)
        {
          foreach (IDirectory childDirectory in childDirectories)
          {
            ok = ok && Delete(childDirectory, recursive);
          }
        }
      }

      // nun ist das leere Verzeichnis an der Reihe
      ok = ok && directory.Delete(false);

      return ok;
    }
    
    
    /// <summary>
    /// Löscht den Inhalt des Verzeichnis
    /// </summary>
    /// <param name="directory"></param>
    /// <returns></returns>
    public static bool DeleteFiles(IDirectory directory)
    {
      // Only files in this directory are deleted; subdirectories and the directory itself remain.
      if (directory == null)
      {
        throw new ArgumentNullException("directory", "Ungültiges Verzeichnis");
      }

      // Flag, ob nur geloescht wurde, was auch geloescht werden sollte
      bool ok = true;

      // Dateien löschen
      IFile[] files = null;
      ok = ok && directory.Find(out files);
      if (ok)
      {
        foreach (IFile currentFile in files)
        {
          ok = ok && currentFile.Delete();
        }
      }

      return ok;
    }
    
    
    /// <summary>
    /// Führt den Inhalt von Quellverzeichnissen zusammen
    /// </summary>
    /// <param name="destinationDirectory">Zielverzeichnis</param>
    /// <param name="sourceDirectory1">erstes Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <param name="sourceDirectory2">zweites Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <remarks>
    /// setzt gleiche Implemetierungen für das Ziel- und die Quellverzeichnisse voraus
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
    public static bool Merge(IDirectory destinationDirectory, IDirectory sourceDirectory1,
      IDirectory sourceDirectory2)
    {
      // The result details are discarded; only the success flag reaches the caller.
      MergeResultDetails resultDetails;
      return Merge(destinationDirectory, sourceDirectory1, sourceDirectory2, null, out resultDetails);
    }


    /// <summary>
    /// Führt den Inhalt von Quellverzeichnissen zusammen
    /// </summary>
    /// <param name="destinationDirectory">Zielverzeichnis</param>
    /// <param name="sourceDirectory1">erstes Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <param name="sourceDirectory2">zweites Quellverzeichnis, &lt;code&gt;null&lt;/code&gt; falls nicht benötigt</param>
    /// <param name="progressVisitor">Fortschrittsanzeige</param>
    /// <param name="resultDetails">Detail-Information über das Ergebnis der Verarbeitung (<code>null</code> sintlos)</param>
    /// <remarks>
    /// setzt gleiche Implemetierungen für das Ziel- und die Quellverzeichnisse voraus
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
    public static bool Merge(IDirectory destinationDirectory, IDirectory sourceDirectory1,
      IDirectory sourceDirectory2, IFileOperationProgressVisitor progressVisitor, out MergeResultDetails resultDetails)
    {
      // Only the destination is required. With both sources null, every list stays empty and the
      // method returns true without copying.
      if (destinationDirectory == null)
      {
        throw new ArgumentNullException("destinationDirectory", "Ungültiges Zielverzeichnis");
      }

      // Initialisierung der internen Variablen
      resultDetails = MergeResultDetails.Ok;
      bool ok = true;
      IFile[] files1 = new IFile[0];
      IFile[] files2 = new IFile[0];
      IFile[] filesSame = new IFile[0];
      IFile[] filesUnique = new IFile[0];
      long totalCopyVolume = 0;
      // -1 means the total size is unknown. Once set, no later step adds to it again.
      long totalCopyVolumePlanned = 0;

      // sind die Quellverzeichnisse identisch, dann genügt uns das erste
      if (sourceDirectory1 != null &&
          sourceDirectory2 != null &&
          sourceDirectory1.Equals(sourceDirectory2))
      {
        // Equal sources are merged as one, so their files are copied once and not compared against
        // themselves.
        sourceDirectory2 = null;
      }

      // im Fall von nicht leeren Quellverzeichnissen deren Inhalt ermitteln
      if (ok && sourceDirectory1 != null)
      {
        ok = ok && sourceDirectory1.Find(out files1);
        if (!ok)
        {
          // wohl kaum möglich, da das Quellverzeichnis ja zuvor durch die
          // Empfangseinrichtung erzeugt wurde
          resultDetails = MergeResultDetails.FirstSourceDirectoryNotReadable;
        }
      }
      if (ok && sourceDirectory2 != null)
      {
        ok = ok && sourceDirectory2.Find(out files2);
        if (!ok)
        {
          // wohl kaum möglich, da das Quellverzeichnis ja zuvor durch die
          // Empfangseinrichtung erzeugt wurde
          resultDetails = MergeResultDetails.SecondSourceDirectoryNotReadable;
        }
      }

      // falls mindestens eine Datei im zweiten Quellverzeichnis existiert, dann muss geprüft
      // werden, welche Dateien gleichartig zwischen beiden Quellen existieren und welche eindeutig
      // in dem jeweiligen anderen Quellverzeichnis vorkommen
      if (ok && files2.Length > 0)
      {
        ArrayList filesSameList = new ArrayList();
        ArrayList filesUniqueList = new ArrayList();
        foreach (IFile file2 in files2)
        {
          bool matchFound = false;
          foreach (IFile file1a in files1)
          {
            // falls die Dateien den gleichen Namen haben, dann können diese zu den
            // gleichen gehören
            if (file1a.NameWithoutPath.ToUpper().Equals(file2.NameWithoutPath.ToUpper()))
            {
              if (progressVisitor != null && totalCopyVolumePlanned >= 0)
              {
                long size1;
                long size2;
                if (file1a.GetSize(out size1) &&
                    file2.GetSize(out size2))
                {
                  // Both files of a same-named pair are counted because each is read once during
                  // the content comparison.
                  totalCopyVolumePlanned += size1 + size2;
                }
                else
                {
                  totalCopyVolumePlanned = -1;
                }
              }

              matchFound = true;
              break;
            }
          }
          if (matchFound)
          {
            filesSameList.Add(file2);
          }
          else
          {
            filesUniqueList.Add(file2);
          }
        }

        // und die Dateien sammeln
        filesSame = (IFile[])filesSameList.ToArray(typeof(IFile));
        filesUnique = (IFile[])filesUniqueList.ToArray(typeof(IFile));
      }
  
      // falls die Gesamtgröße der Transferaktion im Vorfeld ermittelt werden konnte,
      // dann melde diese an den Visitor weiter, andernfalls soll immer die 'Größe unbekannt'
      // anzusehen sein
      if (ok &&
          progressVisitor != null &&
          totalCopyVolumePlanned >= 0)
      {
        long tempVolume1;
        long tempVolume2;
        if (FileHelper.GetTotalSize(files1, out tempVolume1) &&
            FileHelper.GetTotalSize(filesUnique, out tempVolume2))
        {
          // Adds the bytes of the copy phase: all files from the first source plus the unique
          // files from the second. Example: 100 bytes compared in each of two sources (200), plus
          // 300 copied from the first and 50 unique from the second, gives 550 in total.
          totalCopyVolumePlanned += tempVolume1 + tempVolume2;
        }
        else
        {
          totalCopyVolumePlanned = -1;
        }
      }

      // Quellverzeichnisse sind bereit für Merge-Vorgang, mögliche Merge-Überraschungen
      // sind zu prüfen:
      //   1. doppelte Dateien im 1. und 2. Quellverzeichnis: wenn Dateien in den Quelverzeichnissen
      //      den gleichen Namen haben, dann wird der Inhalt überprüft
      if (ok && progressVisitor != null)
      {
        progressVisitor.Progress(totalCopyVolume, totalCopyVolumePlanned);
      }
      if (ok)
      {
        foreach (IFile fileSame in filesSame)
        {
          bool isSame = true;

          if (ok)
          {
            SubOperationProgressVisitor subProgressVisitor =
              new SubOperationProgressVisitor(progressVisitor,
              totalCopyVolume, totalCopyVolumePlanned);
            CompareContentResultDetails details = CompareContentResultDetails.Ok;
            // fileSame comes from the second source and its argument from the first. That is why
            // FirstSourceNotReadable from the comparison maps to the second directory below, and
            // the reverse.
            ok = ok && fileSame.CompareContent(
              sourceDirectory1.ConstructFile(fileSame.NameWithoutPath),
              subProgressVisitor, out isSame, out details);
            if (ok)
            {
              totalCopyVolume += subProgressVisitor.Volume;
            }
            if (!ok)
            {
              if (details == CompareContentResultDetails.FirstSourceNotReadable)
              {
                resultDetails = MergeResultDetails.SecondSourceDirectoryNotReadable;
              }
              else if (details == CompareContentResultDetails.SecondSourceNotReadable)
              {
                resultDetails = MergeResultDetails.FirstSourceDirectoryNotReadable;
              }
            }
          }

          // Ungleiche Dateien erlauben kein Merge
          if (ok)
          {
            ok = ok && isSame;
            if (!ok)
            {
              resultDetails = MergeResultDetails.Conflict;
            }
          }

          // ist bisher kein ok gesetzt, dann ist eine Fehler aufgetreten
          if (!ok)
          {
            // The first conflict or read error stops the comparison loop, so the copy phase is
            // never entered and the destination is left untouched.
            break;
          }
        }
      }
      
      
      // Dateien kopieren
      if (ok)
      {
        // für den Fehlerfall wird eine Liste der benötigten Dateien angelegt,
        // um diese bei Fehler wieder löschen zu können
        ArrayList targetFiles = new ArrayList();
                
        // für den Fall von gleichen Dateien bzw. Dateien, die nur im ersten Quellverzeichnis
        // vorhanden sind, kann die Datei aus dem ersten Quellverzeichnis as-is kopiert werden
        foreach (IFile fileSame in files1)
        {
          SubOperationProgressVisitor subProgressVisitor =
            new SubOperationProgressVisitor(progressVisitor,
            totalCopyVolume, totalCopyVolumePlanned);
          IFile destinationFile = destinationDirectory.ConstructFile(fileSame.NameWithoutPath);
          CopyResultDetails details = CopyResultDetails.Ok;
          // After the first failure ok stays false, so later files are skipped without copying.
          // Only files copied before that point are removed in the cleanup.
          ok = ok && fileSame.CopyTo(destinationFile, subProgressVisitor, out details);
          if (ok)
          {
            totalCopyVolume += subProgressVisitor.Volume;
          }
          if (!ok)
          {
            if (details == CopyResultDetails.SourceNotReadable)
            {
              resultDetails = MergeResultDetails.FirstSourceDirectoryNotReadable;
            } else if (details == CopyResultDetails.DestinationNotWritable)
            {
              resultDetails = MergeResultDetails.DestinationDirectoryNotWritable;
            }
          }
          if (ok)
          {
            targetFiles.Add(destinationFile);
          }
        }

        // und für die eindeutigen Dateien im zweiten Quellverzeichnis
        foreach (IFile fileUnique in filesUnique)
        {
          SubOperationProgressVisitor subProgressVisitor =
            new SubOperationProgressVisitor(progressVisitor,
            totalCopyVolume, totalCopyVolumePlanned);
          IFile destinationFile = destinationDirectory.ConstructFile(fileUnique.NameWithoutPath);
          CopyResultDetails details = CopyResultDetails.Ok;
          ok = ok && fileUnique.CopyTo(destinationFile, subProgressVisitor, out details);
          if (ok)
          {
            totalCopyVolume += subProgressVisitor.Volume;
          }
          if (!ok)
          {
            if (details == CopyResultDetails.SourceNotReadable)
            {
              resultDetails = MergeResultDetails.SecondSourceDirectoryNotReadable;
            } else if (details == CopyResultDetails.DestinationNotWritable)
            {
              resultDetails = MergeResultDetails.DestinationDirectoryNotWritable;
            }
          }
          if (ok)
          {
            targetFiles.Add(destinationFile);
          }
        }

        // im Falle von Fehlern müssen die Dateien im Zielverzeichnis gelöscht werden
        if (!ok)
        {
          foreach (IFile targetFile in targetFiles)
          {
            // Cleanup ignores delete failures; the original error in resultDetails is kept.
            targetFile.Delete();
          }
        }
      }

      return ok;
    }


    /// <summary>
    /// Bestimmt alle übergeordneten Verzeichnisse
    /// </summary>
    /// <param name="directory">das betreffende Verzeichnis</param>
    /// <returns>die Liste der übergeordneten Verzeichnisse</returns>
    public static IDirectory[] GetParentDirectories(IDirectory directory)
    {
      if (directory == null)
      {
        throw new ArgumentNullException("directory", "Ungültiges Verzeichnis");
      }


      ArrayList result = new ArrayList();
      // The walk goes up until GetParentDirectory returns null. Reversing the list puts the root
      // first. Example: for C:\a\b the result is C:\, then C:\a.
      while ((directory = directory.GetParentDirectory()) != null)
      {
        result.Add(directory);
      }
      result.Reverse();

      return (IDirectory[])result.ToArray(typeof(IDirectory));
    }


    /// <summary>
    /// Kopiert ein Verzeichnis in ein anderes Verzeichnis
    /// </summary>
    /// <param name="source">Das Quellverzeichnis.</param>
    /// <param name="destination">Das Zielverzeichnis.</param>
    /// <param name="recursive">
    /// Flag das angibt, ob Unterverzeichnisse ebenfalls
    /// kopiert werden sollen.
    /// </param>
    /// <returns>Informiert über einen erfolgreich abgeschlossenden Vorgang</returns>
    public static bool Copy(IDirectory source, IDirectory destination,
      bool recursive)
    {
      Ensure.ArgumentNotNull(source, "source");
      Ensure.ArgumentNotNull(destination, "destination");

      // prüfe ob das Zielverzeichnis bereits vorhanden
      // ist, wenn nicht erzeuge es mit den erforderlichen
      // Rechten.
      bool ok = true;
      // The result of Create is not checked. A failed create shows up later as failed file copies.
      if (destination.Exists() == false)
      {
        destination.Create();
      }
       
      // Unterverzeichnisse behandeln
      if (recursive)
      {
        // Unter-Verzeichnisse incl. der enthaltenen Dateien kopieren
        IDirectory[] childDirs = null;
        ok = ok && source.Find(out childDirs);
        if (ok)
        {
          foreach (IDirectory childDir in childDirs)
          {
            // Zielverzeichnis erforderlichenfalls erstellen
            IDirectory childDestination = destination.ConstructDirectory(childDir.NameWithoutPath);
            if (childDestination.Exists() == false)
            {
              childDestination.Create();
            }

            // Unter-Verzeichnis kopieren
            ok = ok && Copy(childDir, childDestination, recursive);
          }
        }
      }
      
      // kopiere die Dateien im aktuellen Verzeichnis
      IFile[] files = null;
      ok = ok && source.Find(out files);
      if (ok)
      {
        foreach (IFile file in files)
        {
          IFile destinationFile = destination.ConstructFile(file.NameWithoutPath);
          // A copy without a progress visitor. Whether an existing target is overwritten depends
          // on IFile.CopyTo.
          ok = ok && file.CopyTo(destinationFile, null);
        }
      }
      
      return ok;
    }


    #endregion
  }
}
