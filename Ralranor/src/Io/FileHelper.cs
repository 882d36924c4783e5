using System;
using System.IO;
using System.Collections;
using Ralranor.Log;
using Ralranor.Security.Cryptography;

namespace Ralranor.Io
{
  /// <summary>
  /// Statische Klasse mit Hilfsmethoden
  /// </summary>
  public sealed class FileHelper
  {
    /// <summary>
    /// Standard-Puffergröße
    /// </summary>
    internal const int DefaultBufferSize      = 32768;


    #region CopyTo()
    /// <summary>
    /// Kopiert eine Datei
    /// </summary>
    /// <param name="logger">Logger oder null</param>
    /// <param name="sourceFile">Quelldatei</param>
    /// <param name="destinationFile">Zieldatei</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <param name="resultDetails">Detaillierte Erfolgs-/Fehlerinformation</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn sourceFile oder destinationFile nicht gesetzt ist</exception>
    public static bool CopyTo(ILogger logger, IFile sourceFile, IFile destinationFile, IFileOperationProgressVisitor progressVisitor, out CopyResultDetails resultDetails)
    {
      return CopyTo(logger, sourceFile, destinationFile, null, null, progressVisitor, out resultDetails);
    }

    /// <summary>
    /// Kopiert eine Datei
    /// </summary>
    /// <param name="logger">Logger oder null</param>
    /// <param name="sourceFile">Quelldatei</param>
    /// <param name="destinationFile">Zieldatei</param>
    /// <param name="readStreamFactories">Stream-Factories für das Lesen oder null</param>
    /// <param name="writeStreamFactories">Stream-Factories für das Schreiben oder null</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <param name="resultDetails">Detaillierte Erfolgs-/Fehlerinformation</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn sourceFile oder destinationFile nicht gesetzt ist</exception>
    public static bool CopyTo(ILogger logger, IFile sourceFile, IFile destinationFile, ITransformingStreamFactory[] readStreamFactories, ITransformingStreamFactory[] writeStreamFactories, IFileOperationProgressVisitor progressVisitor, out CopyResultDetails resultDetails)
    {
      if (sourceFile == null)
        throw new ArgumentNullException("sourceFile", "Ungültige Quelldatei");
      if (destinationFile == null)
        throw new ArgumentNullException("destinationFile", "Ungültige Zieldatei");

      resultDetails = CopyResultDetails.Ok;

      bool result = true;
      Stream sourceStream = null;
      Stream destinationStream = null;
      long totalVolume = 0;

      // Versuche, die Quelldateigröße zu ermitteln. Wird bereits hier ermittelt, da sie sich während des Kopierens zwangsläufig ändert
      if (result && progressVisitor != null)
        if (!sourceFile.GetSize(out totalVolume))
          totalVolume = -1;

      // Hilfsvektoren für die Dekorierungs-Streams
      ArrayList readStreamsList  = null;
      ArrayList writeStreamsList = null;
      
      try
      {
        // Quelldatei öffnen
        if (result)
        {
          result &= (sourceStream = sourceFile.Open()) != null;
          if (!result)
            resultDetails = CopyResultDetails.SourceNotReadable;
        }

        // Zieldatei öffnen
        if (result)
        {
          result &= (destinationStream = destinationFile.Create()) != null;
          if (!result)
            resultDetails = CopyResultDetails.DestinationNotWritable;
        }
        
        // Dekorierungs-Streams für das Einlesen erstellen
        Stream readStream = null;
        if (result)
        {
          readStream = sourceStream;
          if (readStreamFactories != null)
          {
            readStreamsList = new ArrayList();
            for (int i = 0; i < readStreamFactories.Length; i++)
            {
              readStream = readStreamFactories[i].Create(readStream);
              readStreamsList.Add(readStream);
            }
          }
        }

        // Dekorierungs-Streams für das Beschreiben hinzufügen
        Stream writeStream = null;
        if (result)
        {
          writeStream = destinationStream;
          if (writeStreamFactories != null)
          {
            writeStreamsList = new ArrayList();
            for (int i = writeStreamFactories.Length - 1; i >= 0; i--)
            {
              writeStream = writeStreamFactories[i].Create(writeStream);
              writeStreamsList.Add(writeStream);
            }
          }
        }

        // Datei kopieren
        result = result && CopyFromStreamToStream(logger, readStream, writeStream, progressVisitor, totalVolume, out resultDetails);
      }
      catch (Exception ex)
      {
        result = false;
        if (logger != null)
          logger.AddFormat(LogLevel.Error, "{0}", "FileHelper.CopyTo", FormatException(ex));
      }
      finally
      {
        // Potenzielle Dekorierungs-Streams im Schreib-Zweig schließen
        if (writeStreamsList != null)
        {
          for (int i = writeStreamsList.Count - 1; i >= 0; i--)
          {
            Stream stream = null;
            try
            {
              stream = (Stream)writeStreamsList[i];
              stream.Close();
            }
            catch (Exception ex)
            {
              if (logger != null)
                logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen des Ziel-Streams <{0}>:\r\n{1}", "FileHelper.CopyTo", stream != null ? stream.ToString() : "null", FormatException(ex));
            }
          }
        }

        // Zieldatei wieder schließen
        if (destinationStream != null)
        {
          try
          {
            destinationStream.Close();
          }
          catch (Exception ex)
          {
            if (result)
            {
                // Der Fehler ist nicht exakt richtig, es könnte auch ein Lesefehler anstatt eines Schreibfehlers aufgetreten sein.
                // Aber die Lesefehler wurden in der Hauptschleife abgefangen, daher ist dieser Fehler hier ein Schreibfehler.
              result = false;
              resultDetails = CopyResultDetails.DestinationNotWritable;
            }

            if (logger != null)
              logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen der Zieldatei <{0}>:\r\n{1}", "FileHelper.CopyTo", destinationFile, FormatException(ex));
          }
          if (!result)
            destinationFile.Delete();
        }

        // Potenzielle Dekorierungs-Streams im Lese-Zweig schließen
        if (readStreamsList != null)
        {
          foreach (Stream stream in readStreamsList)
          {
            try
            {
              stream.Close();
            }
            catch (Exception ex)
            {
              if (logger != null)
                logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen des Quell-Streams <{0}>:\r\n{1}", "FileHelper.CopyTo", stream != null ? stream.ToString() : "null", FormatException(ex));
            }
          }
        }

        // Quelldatei wieder schließen
        if (sourceStream != null)
        {
          try
          {
            sourceStream.Close();
          }
          catch (Exception ex)
          {
            if (logger != null)
              logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen der Quelldatei <{0}>:\r\n{1}", "FileHelper.CopyTo", sourceFile, FormatException(ex));
          }
        }
      }

      return result;
    }
    #endregion CopyTo()


    #region CopyFrom()
    /// <summary>
    /// Kopiert eine Stream in eine Datei
    /// </summary>
    /// <param name="logger">Logger oder null</param>
    /// <param name="destinationFile">Zieldatei</param>
    /// <param name="stream">Quellstream</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <param name="resultDetails">Detaillierte Erfolgs-/Fehlerinformation</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn destinationFile oder stream nicht gesetzt ist</exception>
    public static bool CopyFrom(ILogger logger, IFile destinationFile, Stream stream, IFileOperationProgressVisitor progressVisitor, out CopyResultDetails resultDetails)
    {
      if (destinationFile == null)
        throw new ArgumentNullException("destinationFile", "Ungültige Zieldatei");
      if (stream == null)
        throw new ArgumentNullException("stream", "Ungültiger Stream");

      resultDetails = CopyResultDetails.Ok;

      bool result = true;
      Stream destinationStream = null;
      long totalVolume = 0;

      // Versuche, die Eingabestreamgröße zu ermitteln.
      if (result && progressVisitor != null)
      {
        try
        {
          totalVolume = stream.CanSeek ? stream.Length - stream.Position : -1;
        }
        catch
        {
          totalVolume = -1;
        }
      }
      
      try
      {
        // Zieldatei öffnen
        if (result)
        {
          result &= (destinationStream = destinationFile.Create()) != null;
          if (!result)
            resultDetails = CopyResultDetails.DestinationNotWritable;
        }

        // Datei kopieren
        result = result && CopyFromStreamToStream(logger, stream, destinationStream, progressVisitor, totalVolume, out resultDetails);
      }
      finally
      {
        // Zieldatei wieder schließen
        if (destinationStream != null)
        {
          try
          {
            destinationStream.Close();
          }
          catch (Exception ex)
          {
            if (result)
            {
              // Der Fehler ist nicht exakt richtig, es könnte auch ein Lesefehler anstatt eines Schreibfehlers aufgetreten sein.
              // Aber die Lesefehler wurden in der Hauptschleife abgefangen, daher ist dieser Fehler hier ein Schreibfehler.
              result = false;
              resultDetails = CopyResultDetails.DestinationNotWritable;
            }

            if (logger != null)
              logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen der Zieldatei <{0}>:\r\n{1}", "FileHelper.CopyFrom", destinationFile, FormatException(ex));
          }
          if (!result)
            destinationFile.Delete();
        }
      }

      return result;
    }
    #endregion CopyFrom()


    #region CompareContentParallel()
    /// <summary>
    /// Vergleicht 2 Dateien
    /// </summary>
    /// <param name="sourceFile1">Quelldateien</param>
    /// <param name="sourceFile2">Quelldateien</param>
    /// <param name="logger">Logger oder null</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <param name="contentIsEqual">Inhaltsvergleichsergebnis (nur gültig, wenn Rückgabewert true)</param>
    /// <param name="resultDetails">Detaillierte Erfolgs-/Fehlerinformation</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn sourceFile1 oder sourceFile2 nicht gesetzt ist</exception>
    public static bool CompareContentParallel(ILogger logger, IFile sourceFile1, IFile sourceFile2, IFileOperationProgressVisitor progressVisitor, out bool contentIsEqual, out CompareContentResultDetails resultDetails)
    {
      if (sourceFile1 == null)
        throw new ArgumentNullException("sourceFile1", "Ungültige Quelldatei");
      if (sourceFile2 == null)
        throw new ArgumentNullException("sourceFile2", "Ungültige Quelldatei");

      contentIsEqual = false;
      resultDetails = CompareContentResultDetails.Ok;

      bool result       = true;
      bool tempEqualRes = true;
      Stream source1 = null;
      Stream source2 = null;
      long currentPosInBothStreams = 0;   //  das Volumen wird zweimal gelesen, einmal für die jeweilige Datei.

      long totalPosInBothStreams = 0;
      if (result && progressVisitor != null)
      {
        long totalPosInStream1;
        if (sourceFile1.GetSize(out totalPosInStream1))
          totalPosInBothStreams += totalPosInStream1;
        else
          totalPosInBothStreams = -1;
      }
      if (result && progressVisitor != null && totalPosInBothStreams != -1)
      {
        long totalPosInStream2;
        if (sourceFile2.GetSize(out totalPosInStream2))
          totalPosInBothStreams += totalPosInStream2;
        else
          totalPosInBothStreams = -1;
      }
#if !PocketPC
      try
      {
#endif
        // Quelldatei 1 öffnen
        if (result)
        {
          result &= (source1 = sourceFile1.Open()) != null;
          if (!result)
            resultDetails = CompareContentResultDetails.FirstSourceNotReadable;
        }

        // Quelldatei 2 öffnen
        if (result)
        {
          result &= (source2 = sourceFile2.Open()) != null;
          if (!result)
            resultDetails = CompareContentResultDetails.SecondSourceNotReadable;
        }

        // Datei einlesen und vergleichen
        if (result)
        {
          byte[] buffer1 = new byte[DefaultBufferSize];
          byte[] buffer2 = new byte[DefaultBufferSize];

          if (result && progressVisitor != null)
            progressVisitor.Progress(currentPosInBothStreams, totalPosInBothStreams);

          while (result && tempEqualRes)
          {
            int countReadSource1 = -1;
            int countReadSource2 = -1;

            // Quelle 1 einlesen
            try
            {
              if (result)
              {
                countReadSource1 = StreamHelper.Read(source1, buffer1, 0, buffer1.Length);
                currentPosInBothStreams += countReadSource1;
              }
            }
            catch (Exception ex)
            {
              result = false;
              resultDetails = CompareContentResultDetails.FirstSourceNotReadable;
              if (logger != null)
                logger.AddFormat(LogLevel.Error, "Ausnahme beim Lesen der 1. Quelldatei <{0}>:\r\n{1}", "FileHelper.CompareContentParallel", sourceFile1, FormatException(ex));
            }
            if (result && progressVisitor != null && countReadSource1 > 0)
              progressVisitor.Progress(currentPosInBothStreams, totalPosInBothStreams);

            // Quelle 2 einlesen
            try
            {
              if (result)
              {
                countReadSource2 = StreamHelper.Read(source2, buffer2, 0, buffer2.Length);
                currentPosInBothStreams += countReadSource2;
              }
            }
            catch (Exception ex)
            {
              result = false;
              resultDetails = CompareContentResultDetails.SecondSourceNotReadable;
              if (logger != null)
                logger.AddFormat(LogLevel.Error, "Ausnahme beim Lesen der 2. Quelldatei <{0}>:\r\n{1}", "FileHelper.CompareContentParallel", sourceFile2, FormatException(ex));
            }
            if (result && progressVisitor != null && countReadSource2 > 0)
              progressVisitor.Progress(currentPosInBothStreams, totalPosInBothStreams);

            if (result && countReadSource1 == countReadSource2)
            {
              int count = countReadSource1;
              if (count == 0)
                break;
              for (int i = 0; i < count; i++)
              {
                if (buffer1[i] != buffer2[i])
                {
                  tempEqualRes = false;
                  break;
                }
              }
            }
            else
              tempEqualRes = false;
          }
        }
#if !PocketPC
      }
      catch (Exception ex)
      {
        result = false;
        if (logger != null)
          logger.AddFormat(LogLevel.Error, "{0}", "FileHelper.CompareContentParallel", FormatException(ex));
      }
      finally
      {
#endif
      // Quelldateien wieder schließen
      if (source1 != null)
      {
        try
        {
          source1.Close();
        }
        catch (Exception ex)
        {
          if (logger != null)
            logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen der 1. Quelldatei <{0}>:\r\n{1}", "FileHelper.CompareContentParallel", sourceFile1, FormatException(ex));
        }
      }
      if (source2 != null)
      {
        try
        {
          source2.Close();
        }
        catch (Exception ex)
        {
          if (logger != null)
            logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen der 2. Quelldatei <{0}>:\r\n{1}", "FileHelper.CompareContentParallel", sourceFile2, FormatException(ex));
        }
      }
#if !PocketPC
      }
#endif

      if (result)
      {
        contentIsEqual = tempEqualRes;
      }

      return result;
    }
    #endregion CompareContentParallel()


    #region CompareContentSuccessive()
    /// <summary>
    /// Vergleicht 2 Dateien
    /// </summary>
    /// <param name="sourceFile1">Quelldateien</param>
    /// <param name="sourceFile2">Quelldateien</param>
    /// <param name="logger">Logger oder null</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <param name="contentIsEqual">Inhaltsvergleichsergebnis (nur gültig, wenn Rückgabewert true)</param>
    /// <param name="resultDetails">Detaillierte Erfolgs-/Fehlerinformation</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn sourceFile1 oder sourceFile2 nicht gesetzt ist</exception>
    public static bool CompareContentSuccessive(ILogger logger, IFile sourceFile1, IFile sourceFile2, IFileOperationProgressVisitor progressVisitor, out bool contentIsEqual, out CompareContentResultDetails resultDetails)
    {
      if (sourceFile1 == null)
        throw new ArgumentNullException("sourceFile1", "Ungültige Quelldatei");
      if (sourceFile2 == null)
        throw new ArgumentNullException("sourceFile2", "Ungültige Quelldatei");

      contentIsEqual = true;
      resultDetails = CompareContentResultDetails.Ok;

      bool result = true;
      long totalPosInBothStreams = -1;
      long sourceFile1Size;
      long sourceFile2Size;
      if (result && progressVisitor != null)
        if (sourceFile1.GetSize(out sourceFile1Size))
          if (sourceFile2.GetSize(out sourceFile2Size))
          {
            totalPosInBothStreams = sourceFile1Size + sourceFile2Size;
            // Short-circuit: Hash-Berechnung wird nur durchgeführt, wenn die Größen gleich sind
            contentIsEqual = sourceFile1Size == sourceFile2Size;
          }

      // Hashes berechnen und vergleichen
      if (result)
      {
        if (contentIsEqual)
        {
          MD5Algorithm hashAlgorithm1 = new MD5Algorithm();
          MD5Algorithm hashAlgorithm2 = new MD5Algorithm();

          SubOperationProgressVisitor subOperationProgressVisitor = null;

          if (result)
          {
            subOperationProgressVisitor = new SubOperationProgressVisitor(progressVisitor, 0, totalPosInBothStreams);
            result &= ComputeHash(logger, sourceFile1, hashAlgorithm1, subOperationProgressVisitor);
            if (!result)
              resultDetails = CompareContentResultDetails.FirstSourceNotReadable;
          }
          if (result)
          {
            subOperationProgressVisitor = subOperationProgressVisitor.GetVisitorForNextSubOperation();
            result &= ComputeHash(logger, sourceFile2, hashAlgorithm2, subOperationProgressVisitor);
            if (!result)
              resultDetails = CompareContentResultDetails.SecondSourceNotReadable;
          }

          if (result)
            contentIsEqual = ArrayEx.Compare(hashAlgorithm1.Hash, hashAlgorithm2.Hash);
        }
      }

      if (!result)
        contentIsEqual = false;

      return result;
    }
    #endregion CompareContentSuccessive()


    #region GetTotalSize()
    /// <summary>
    /// Bestimmt die Gesamtgröße der Dateien
    /// </summary>
    /// <param name="files">Dateien, deren Gesamtgröße zu bestimmen ist</param>
    /// <param name="size">Gesamtgröße</param>
    /// <returns>true, wenn Method erfolgreich, ansonsten false</returns>
    /// <exception cref="ArgumentNullException">Wenn files nicht gesetzt ist</exception>
    public static bool GetTotalSize(IFile[] files, out long size)
    {
      if (files == null)
        throw new ArgumentNullException("files", "Ungültige Dateien");

      bool result  = true;
      long tmpSize = 0;
      foreach (IFile file in files)
      {
        if (file != null)
        {
          long valueSize = 0;
          result &= file.GetSize(out valueSize);
          if (result)
            tmpSize += valueSize;
          if (!result)
            break;
        }
      }
      size = result ? tmpSize : -1;
      return result;
    }

    /// <summary>
    /// Bestimmt die Gesamtgröße und die effektive Gesamtgröße der Dateien
    /// </summary>
    /// <param name="files">Dateien, deren Gesamtgröße zu bestimmen ist</param>
    /// <param name="blockSize">Blockgröße des Ziellaufwerkes / -verzeichnisses</param>
    /// <param name="size">Gesamtgröße</param>
    /// <param name="effectiveSize">Effektive Gesamtgröße (inklusive Pufferberechnung)</param>
    /// <returns>true, wenn Method erfolgreich, ansonsten false</returns>
    /// <exception cref="ArgumentNullException">Wenn files nicht gesetzt ist</exception>
    /// <exception cref="ArgumentOutOfRangeException">Wenn blockSize nicht größer Null ist</exception>
    public static bool GetTotalAndEffectiveSize(IFile[] files, long blockSize, out long size, out long effectiveSize)
    {
      if (files == null)
        throw new ArgumentNullException("files", "Ungültige Dateien");
      if (blockSize <= 0)
        throw new ArgumentOutOfRangeException("Ungültige Blockgröße");

      bool result               = true;
      long tmpSize              = 0;
      long tmpEffectiveSize     = 0;
      foreach (IFile file in files)
      {
        if (file != null)
        {
          long valueSize = 0;
          result &= file.GetSize(out valueSize);
          if (result)
          {
            tmpSize += valueSize;
            tmpEffectiveSize += TranslateSizeToEffectiveSize(valueSize, blockSize);
          }
          if (!result)
            break;
        }
      }
      size = result ? tmpSize : -1;
      effectiveSize = result ? tmpEffectiveSize : -1;
      return result;
    }
    #endregion GetTotalSize()


    #region TranslateSizeToEffectiveSize()
    /// <summary>
    /// Übersetzung einer Datengröße in eine effektive Datengröße:
    /// Die zur Ablage der Daten von der Datei tatsächlich benötigt / belegte Datengröße
    /// </summary>
    /// <param name="size">Größe der Datei</param>
    /// <param name="blockSize">Blockgröße des Ziellaufwerkes / -verzeichnisses</param>
    /// <returns>Effektbelegungsgröße</returns>
    /// <exception cref="ArgumentOutOfRangeException">Wenn blockSize nicht größer Null ist oder size kleiner als Null</exception>
    public static long TranslateSizeToEffectiveSize(long size, long blockSize)
    {
      if (size < 0)
        throw new ArgumentOutOfRangeException("Ungültige Größe");
      if (blockSize <= 0)
        throw new ArgumentOutOfRangeException("Ungültige Blockgröße");

      // Die Datei belegt mindestens einen Block
      if (size <= 0)
        return blockSize;

      // Fall belegt der Inhalt gerade aller Blöcke, dann sichert der +(blockSize-1) die korrekte Rundung ab.
      // Fall belegt der Inhalt genau ein Blockbelegungsgrößenvielfaches, wird korrekte Anzahl Blöcke/Belegungsgröße dank /blockSize und *blockSize zurückgegeben (rundet diese Division ab).
      // Ansonsten wird der als belegt markierte Bereich auf die blockSize 'aufgerundet'.
      return (((size + (blockSize - 1)) / blockSize ) * blockSize);
    }
    #endregion TranslateSizeToEffectiveSize()


    #region ComputeHash()
    /// <summary>
    /// Berechnet den Hash einer Datei
    /// </summary>
    /// <param name="logger">Logger or null</param>
    /// <param name="file">Datei, dessen Hash berechnet werden soll</param>
    /// <param name="hashAlgorithm">Hash-Algorithmus</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn file oder hashAlgorithm nicht gesetzt ist</exception>
    public static bool ComputeHash(ILogger logger, IFile file, HashAlgorithm hashAlgorithm, IFileOperationProgressVisitor progressVisitor)
    {
      return ComputeHash(logger, file, hashAlgorithm, new ITransformingStreamFactory[] {}, progressVisitor);
    }

    /// <summary>
    /// Berechnet den Hash einer Datei
    /// </summary>
    /// <param name="logger">Logger or null</param>
    /// <param name="file">Datei, dessen Hash berechnet werden soll</param>
    /// <param name="hashAlgorithm">Hash-Algorithmus</param>
    /// <param name="streamFactories">zusätzliche Stream-Factories für das Einlesen</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn file oder hashAlgorithm nicht gesetzt ist</exception>
    public static bool ComputeHash(ILogger logger, IFile file, HashAlgorithm hashAlgorithm, ITransformingStreamFactory[] streamFactories, IFileOperationProgressVisitor progressVisitor)
    {
      if (file == null)
        throw new ArgumentNullException("file", "Ungültige Datei");
      if (hashAlgorithm == null)
        throw new ArgumentNullException("hashAlgorithm", "Ungültiger Hash-Algorithmus");

      bool result = true;

      Stream stream = null;

      long totalSourceFileSize = -1;
      long currentPosSourceFileSize = 0;

      if (result && progressVisitor != null)
        if (!file.GetSize(out totalSourceFileSize))
          totalSourceFileSize = -1;


      // Hilfsliste für die Dekorierungs-Streams
      ArrayList streamsList = new ArrayList();
      
      try
      {
        // Datei öffnen
        result &= (stream = file.Open()) != null;

        // Dekorierungs-Streams hinzufügen
        Stream streamX = null;
        if (result)
        {
          streamX = stream;
          foreach (ITransformingStreamFactory streamFactory in streamFactories)
          {
            streamX = streamFactory.Create(streamX);
            streamsList.Add(streamX);
          }
        }

        if (result)
        {
          byte[] buffer = new byte[DefaultBufferSize];

          if (result && progressVisitor != null)
            progressVisitor.Progress(0, totalSourceFileSize);

          while (result)
          {
            int countRead = StreamHelper.Read(streamX, buffer, 0, buffer.Length);

            if (countRead <= 0)
              break;

            hashAlgorithm.TransformBlock(buffer, 0, countRead, buffer, 0);
                    
            // Zustand aktualisieren
            if (progressVisitor != null)
            {
              currentPosSourceFileSize += countRead;
              progressVisitor.Progress(currentPosSourceFileSize, totalSourceFileSize);
            }
          } // while(result)

          // Letzten Block verarbeiten
          if (result)
            hashAlgorithm.TransformFinalBlock();
        }
      }
      catch (Exception ex)
      {
        result = false;
        if (logger != null)
          logger.AddFormat(LogLevel.Error, "Ausnahme bei der Hash-Berechnung von Datei <{0}>:\r\n{1}", "FileHelper.ComputeHash", file, FormatException(ex));
      }
      finally
      {
        // Potenzielle Dekorierungs-Streams schließen
        if (streamsList != null)
        {
          foreach (Stream s in streamsList)
          {
            try
            {
              s.Close();
            }
            catch (Exception ex)
            {
              logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen des Streams <{0}>:\r\n{1}", "FileHelper.ComputeHash", s != null ? s.ToString() : "null", FormatException(ex));
            }
          }
        }

        // Datei wieder schließen
        if (stream != null)
        {
          try
          {
            stream.Close();
          }
          catch (Exception ex)
          {
            logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen der Datei <{0}>:\r\n{1}", "FileHelper.ComputeHash", file, FormatException(ex));
          }
        }
      }

      return result;
    }
    #endregion ComputeHash()


    #region CreateEmpty()
    /// <summary>
    /// Erstellt eine leere Datei
    /// </summary>
    /// <param name="logger">Logger or null</param>
    /// <param name="file">leere Datei</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    /// <exception cref="ArgumentNullException">Wenn file nicht gesetzt ist</exception>
    public static bool CreateEmpty(ILogger logger, IFile file)
    {
      if (file == null)
        throw new ArgumentNullException("file", "Ungültige Datei");

      bool result         = true;
      Stream stream = null;

      result &= (stream = file.Create()) != null;

      if (result)
      {
        try
        {
          stream.Close();
        }
        catch (Exception ex)
        {
          result = false;
          if (logger != null)
            logger.AddFormat(LogLevel.Error, "Ausnahme beim Schließen der Datei <{0}>:\r\n{1}", "FileHelper.CreateEmpty", file, FormatException(ex));
        }
      }

      return result;
    }
    #endregion CreateEmpty()


    #region Private Methoden
    /// <summary>
    /// Kopiert eine Datei von einem Stream in einen Anderen
    /// </summary>
    /// <param name="logger">Logger oder null</param>
    /// <param name="source">Quelldatei</param>
    /// <param name="destination">Zieldatei</param>
    /// <param name="progressVisitor">Optional. Einsetzbar für Fortschrittsanzeige</param>
    /// <param name="totalVolume">Totales Datenvolumen</param>
    /// <param name="resultDetails">Detaillierte Erfolgs-/Fehlerinformation</param>
    /// <returns>true, wenn erfolgreich, ansonsten false, auch bei Abbruch</returns>
    private static bool CopyFromStreamToStream(ILogger logger, Stream source, Stream destination, IFileOperationProgressVisitor progressVisitor, long totalVolume, out CopyResultDetails resultDetails)
    {
      resultDetails = CopyResultDetails.Ok;

      bool result   = true;

      // Datei kopieren
      {
        byte[] buffer = new byte[DefaultBufferSize];

        long currentPos = 0;

        if (result && progressVisitor != null)
            progressVisitor.Progress(currentPos, totalVolume);

        while (result)
        {
          int countRead = -1;

          // Bytes einlesen
          try
          {
            countRead = source.Read(buffer, 0, buffer.Length);
            currentPos += countRead;
          }
          catch (Exception ex)
          {
            result = false;
            resultDetails = CopyResultDetails.SourceNotReadable;
            if (logger != null)
              logger.AddFormat(LogLevel.Error, "Ausnahme beim Lesen: {0}", "FileHelper.CopyFromStreamToStream", FormatException(ex));
          }

          // Bytes schreiben
          try
          {
            if (result && countRead > 0)
              destination.Write(buffer, 0, countRead);
            else
              break;
          }
          catch (Exception ex)
          {
            result = false;
            resultDetails = CopyResultDetails.DestinationNotWritable;
            if (logger != null)
              logger.AddFormat(LogLevel.Error, "Ausnahme beim Schreiben: {0}", "FileHelper.CopyFromStreamToStream", FormatException(ex));
          }

          // Zustand aktualisieren
          if (result && progressVisitor != null && countRead > 0)
            progressVisitor.Progress(currentPos, totalVolume);

        } // while(result)
      }

      return result;
    }

    /// <summary>
    /// Gibt eine benutzerfreundliche String-Beschreibung der Exception aus
    /// </summary>
    /// <param name="ex">Exception</param>
    /// <returns>Beschreibung</returns>
    private static string FormatException(Exception ex)
    {
      return ex.ToString();
    }
    #endregion Private Methoden
  }
}
