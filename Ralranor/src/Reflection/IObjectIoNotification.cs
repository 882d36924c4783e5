namespace Ralranor.Reflection
{
  /// <summary>
  /// Objekte, die diese Schnittstelle implementieren, werden von ObjectIo vor und nach ihrem
  /// Ex- bzw. Import benachrichtigt.
  /// </summary>
  public interface IObjectIoNotification
  {
    void OnImportStart();

    void OnImportEnd();

    void OnExportStart();

    void OnExportEnd();
  }
}
