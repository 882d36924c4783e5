namespace Ralranor.Io
{
  /// <summary>
  /// Fabrik für IFile-Instanzen (implementiert von FileExFileAdapterFactory).
  /// </summary>
  public interface IFileFactory
  {
    IFile Create(string filename);
  }
}
