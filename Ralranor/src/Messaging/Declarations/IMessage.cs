using System;

namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// A message of the message service.
  /// </summary>
  public interface IMessage
  {
    int MessageID { get; set; }

    DateTime SentTime { get; }

    MessagePriority Priority { get; }

    string Subject { get; }

    string Sender { get; }
  }
}
