using System;

namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// Carries a received message to the subscribers of a service monitor.
  /// </summary>
  public class MessageEventArg : EventArgs
  {
    private IMessage m_Message;

    public MessageEventArg(IMessage message)
    {
      m_Message = message;
    }

    public IMessage Message
    {
      get { return m_Message; }
    }
  }
}
