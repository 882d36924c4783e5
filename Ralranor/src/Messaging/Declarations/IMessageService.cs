namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// A message service: raises MessageReceived for each incoming message between Init and Deinit.
  /// </summary>
  public interface IMessageService
  {
    event MessageReceivedDelegate MessageReceived;

    void Init();

    void Deinit();
  }
}
