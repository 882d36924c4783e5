namespace Ralranor.Io
{
  using System;
  using System.IO;

  /// <summary>
  /// Zugriff auf eine Datei (implementiert von FileExFileAdapter).
  /// </summary>
  public interface IFile
  {
    /// <summary>
    /// Die effektiv benutzte Implementation, nie null (höchstens die Instanz selbst).
    /// </summary>
    IFile EffectiveImplementation { get; }

    /// <summary>
    /// Setzt die Proxyimplementation; null heißt: die eigene Implementation benutzen.
    /// </summary>
    IFile ProxyImplementation { set; }

    /// <summary>
    /// Das übergeordnete Verzeichnis.
    /// </summary>
    IDirectory Directory { get; }

    /// <summary>
    /// Der Dateiname.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Der Dateiname ohne übergeordnete Verzeichnisse.
    /// </summary>
    string NameWithoutPath { get; }

    bool Exists();

    bool GetSize(out long size);

    bool GetCreationTime(out DateTime time);

    bool SetCreationTime(DateTime time);

    bool GetLastWriteTime(out DateTime time);

    bool SetLastWriteTime(DateTime time);

    bool GetLastAccessTime(out DateTime time);

    bool SetLastAccessTime(DateTime time);

    Stream Create();

    Stream Create(int bufferSize);

    Stream Open();

    Stream Open(int bufferSize);

    bool CopyTo(IFile destinationFile, IFileOperationProgressVisitor progressVisitor);

    bool CopyTo(IFile destinationFile, IFileOperationProgressVisitor progressVisitor,
      out CopyResultDetails resultDetails);

    bool CopyFrom(Stream stream, IFileOperationProgressVisitor progressVisitor);

    bool CopyFrom(Stream stream, IFileOperationProgressVisitor progressVisitor, out CopyResultDetails resultDetails);

    bool CompareContent(IFile sourceFile, IFileOperationProgressVisitor progressVisitor,
      out bool contentIsEqual);

    bool CompareContent(IFile sourceFile, IFileOperationProgressVisitor progressVisitor,
      out bool contentIsEqual, out CompareContentResultDetails resultDetails);

    bool Rename(IFile destinationFile);

    bool Delete();
  }
}
