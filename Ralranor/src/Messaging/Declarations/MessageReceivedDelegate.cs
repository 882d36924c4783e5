/*
 * Declares the handler signature that gets the received message directly, with no EventArgs
 * wrapper.
 */
namespace Ralranor.Messaging.Declarations
{
  public delegate void MessageReceivedDelegate(object sender, IMessage message);
}
