namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// Point of access for an IMessageService: Start subscribes to it, Stop unsubscribes.
  /// </summary>
  public interface IMessageServiceMonitor
  {
    IMessageService Service { get; }

    void Start();

    void Stop();
  }
}
