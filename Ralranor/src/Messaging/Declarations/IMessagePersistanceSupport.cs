namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// A message that names the persistor (assembly-qualified type name) that stores it.
  /// </summary>
  public interface IMessagePersistanceSupport
  {
    string PersistorName { get; }
  }
}
