/*
 * Declares the handler signature that receives a received message inside a MessageEventArg.
 */
namespace Ralranor.Messaging.Declarations
{
  public delegate void MessageEventDelegate(object sender, MessageEventArg e);
}
