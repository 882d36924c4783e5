namespace Ralranor.Io
{
  /// <summary>
  /// Fabrik für IDirectory-Instanzen (implementiert von DirectoryExDirectoryAdapterFactory).
  /// </summary>
  public interface IDirectoryFactory
  {
    IDirectory Create(string directory);
  }
}
