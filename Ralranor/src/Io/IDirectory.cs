using System;

namespace Ralranor.Io
{
  /// <summary>
  /// Zugriff auf ein Verzeichnis (implementiert von DirectoryExDirectoryAdapter).
  /// </summary>
  public interface IDirectory
  {
    /// <summary>
    /// Die effektiv benutzte Implementation, nie null (höchstens die Instanz selbst).
    /// </summary>
    IDirectory EffectiveImplementation { get; }

    /// <summary>
    /// Der qualifizierte Verzeichnisname.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Name des Verzeichnisses ohne den Pfad.
    /// </summary>
    string NameWithoutPath { get; }

    IFile ConstructFile(string filename);

    IDirectory ConstructDirectory(string directory);

    /// <summary>
    /// Das Elternverzeichnis oder null für das Hauptverzeichnis.
    /// </summary>
    IDirectory GetParentDirectory();

    bool Find(out IFile[] files);

    bool Find(string mask, out IFile[] files);

    bool Find(out IDirectory[] directories);

    bool Find(string mask, out IDirectory[] directories);

    bool Exists();

    bool Create();

    bool CopyTo(IDirectory destination, bool recursive);

    bool Delete(bool recursive);

    bool DeleteFiles();

    bool GetFreeSize(out long size);

    bool GetVolumeSize(out long size);

    bool GetVolumeBlockSize(out long blockSize);

    bool MergeFrom(IDirectory sourceDirectory1, IDirectory sourceDirectory2);

    bool MergeFrom(IDirectory sourceDirectory1, IDirectory sourceDirectory2,
      IFileOperationProgressVisitor progressVisitor, out MergeResultDetails resultDetails);

    bool Rename(IDirectory destinationDirectory);
  }
}
