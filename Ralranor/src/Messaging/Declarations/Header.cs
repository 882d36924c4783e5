/*
 * Holds the fields that every stored message shares, as a value whose constructor sets sender,
 * subject, sent time and priority once; the properties only read them back.
 */
using System;

namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// The common fields of a stored message. default(Header) means no header.
  /// </summary>
  public struct Header
  {
    private string m_Sender;
    private string m_Subject;
    private DateTime m_SentTime;
    private MessagePriority m_Priority;

    /// <summary>
    /// No argument is checked, so null strings and any DateTime kind are stored as given.
    /// </summary>
    public Header(string sender, string subject, DateTime sentTime, MessagePriority priority)
    {
      m_Sender = sender;
      m_Subject = subject;
      m_SentTime = sentTime;
      m_Priority = priority;
    }

    public string Sender
    {
      get { return m_Sender; }
    }

    public string Subject
    {
      get { return m_Subject; }
    }

    public DateTime SentTime
    {
      get { return m_SentTime; }
    }

    public MessagePriority Priority
    {
      get { return m_Priority; }
    }
  }
}
