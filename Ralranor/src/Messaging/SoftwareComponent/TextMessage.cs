using System;

using Ralranor.Messaging.Declarations;

namespace Ralranor.Messaging.SoftwareComponent
{
  /// <summary>
  /// Represents a simple text message of the message service.
  /// </summary>
  public class TextMessage : IMessage, IMessagePersistanceSupport
  {
    private string m_Sender;
    private string m_Subject;
    private MessagePriority m_Priority;
    private DateTime m_SentTime;
    private string m_Text;

    private int m_Id;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextMessage"/> class.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="subject">The subject.</param>
    /// <param name="sentTime">The sent time.</param>
    /// <param name="priority">The priority.</param>
    /// <param name="text">The text.</param>
    public TextMessage(string sender, string subject, DateTime sentTime, MessagePriority priority, string text)
    {
      m_Priority = priority;
      m_Sender = sender;
      m_Subject = subject;
      m_SentTime = sentTime;
      m_Text = text;
    }

    #region IMessage Members

    /// <summary>
    /// Gets the sent time.
    /// </summary>
    public DateTime SentTime
    {
      get { return m_SentTime; }
    }

    /// <summary>
    /// Gets the message priority.
    /// </summary>
    public MessagePriority Priority
    {
      get { return m_Priority; }
    }

    /// <summary>
    /// Gets the subject.
    /// </summary>
    public string Subject
    {
      get { return m_Subject; }
    }

    /// <summary>
    /// Gets the sender.
    /// </summary>
    public string Sender
    {
      get { return m_Sender;}
    }

    #endregion
    

    public string Text
    {
      get { return m_Text; }
    }

    #region Hash
    /// <summary>
    /// Same scheme as ProtocolMessage with the text as the last term; a null text throws here.
    /// </summary>
    public override int GetHashCode()
    {
      int result;

      result = Sender != null ? m_Sender.ToString().GetHashCode() : 0;
      result = result * 29 + ((m_Subject != null) ? m_Subject.ToString().GetHashCode() : 0);
      result = result * 29 + m_SentTime.ToString().GetHashCode();
      result = result * 29 + m_Priority.ToString().GetHashCode();
      result = result * 29 + m_Text.GetHashCode();

      return result;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;
      if (obj == this)
        return true;
      if (!(obj is TextMessage))
        return false;

      // Equality compares hashes only, so a hash collision counts as a match.
      return obj.GetHashCode() == GetHashCode();
    }
    #endregion

    #region IHash Members

    public int MessageID
    {
      get
      {
        // Zero means no id was assigned; the fallback depends on the object and its content.
        if (m_Id == 0)
          return base.GetHashCode() + 29 * GetHashCode();
        return m_Id;
      }
      set
      {
        m_Id = value;
      }
    }

    #endregion

    #region IMessagePersistanceSupport Members

    public string PersistorName
    {
      // Names the persistor with its assembly so it can be loaded by type name.
      get { return typeof(TextMessagePersistor).FullName + ", " + typeof(TextMessagePersistor).Assembly.FullName; }
    }

    #endregion
  }
}
