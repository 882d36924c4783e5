using System;
using Ralranor.Log;
using Ralranor.Messaging.Declarations;


namespace Ralranor.Messaging.SoftwareComponent
{
	/// <summary>
	/// Represents a device protocol message.
	/// </summary>
	public class ProtocolMessage : IMessage, IMessagePersistanceSupport
	{
    private string m_Sender;
    private string m_Subject;
    private DateTime m_SentTime;
    private MessagePriority m_Priority;
    private LogMessageCollection m_MessageCollection;
		
    private int m_Id;

    #region ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="ProtocolMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="subject">The subject.</param>
		/// <param name="sentTime">The message sent time.</param>
		/// <param name="priority">The priority.</param>
		/// <param name="messageCollection">The message collection.</param>
		public ProtocolMessage(
			string sender,
			string subject,
			DateTime sentTime,
			MessagePriority priority,
			LogMessageCollection messageCollection)
		{
			m_Sender = sender;
			m_Subject = subject;
			m_Priority = priority;
			m_MessageCollection = messageCollection;
      m_SentTime = sentTime;
		}
    #endregion
    #region Hash

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override int GetHashCode()
		{
			int result;

			// The hash folds every field with a multiplier of 29, so equal field values give equal
			// hashes; Equals relies on this.
			result = Sender != null ? m_Sender.ToString().GetHashCode() : 0;
			result = result*29 + ((m_Subject != null) ? m_Subject.ToString().GetHashCode() : 0);
			result = result*29 + m_SentTime.ToString().GetHashCode();
			result = result*29 + m_Priority.ToString().GetHashCode();

			// Each log entry adds five terms in order, so the same entries in a different order
			// give a different hash; a null collection throws here.
			foreach (LogMessage logMessage in m_MessageCollection)
			{
				result = result*29 + logMessage.Text.GetHashCode();
				result = result*29 + logMessage.Force.GetHashCode();
				result = result*29 + logMessage.Level.GetHashCode();
				result = result*29 + logMessage.Source.GetHashCode();
				result = result*29 + logMessage.Time.GetHashCode();
			}
			
			return result;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
		/// </returns>
		/// <exception cref="T:System.NullReferenceException">
		/// The obj parameter is null.
		/// </exception>
		public override bool Equals(object obj)
		{
			bool result;

			if (obj == null)
			{
				result = false;
			}
			else if (ReferenceEquals(obj, this))
			{
				result = true;
			}
			else if (!(obj is ProtocolMessage))
			{
				result = false;
			}
			else
			{
				// Equality is decided by hash alone, so two messages whose hashes collide compare
				// as equal.
				result = (GetHashCode() == obj.GetHashCode());
			}

			return result;
		}
    #endregion
    #region Properties
    public int MessageID
    {
      get
      {
        // While no id is assigned, the id is derived from the object hash plus 29 times the
        // content hash, so it changes whenever the logs change.
        if (m_Id == 0)
          return base.GetHashCode() + 29 * GetHashCode();
        return m_Id;
      }
      set
      {
        m_Id = value;
      }
    }

    #region IMessage Members
    public DateTime SentTime
    {
      get { return m_SentTime; }
    }

    public MessagePriority Priority
    {
      get { return m_Priority; }
    }

    public string Subject
    {
      get { return m_Subject; }
    }

    public string Sender
    {
      get { return m_Sender; }
    }

    #endregion

    /// <summary>
		/// This message collection contains critical log events.
		/// </summary>
		public ILogMessageCollection Logs
		{
			get { return m_MessageCollection; }
		}
    #endregion
    #region IMessagePersistanceSupport Members

    public string PersistorName
    {
      // Assembly-qualified type name, so the persistor type can be resolved by name from any
      // assembly.
      get { return typeof(ProtocolMessagePersistor).FullName + ", " + typeof(ProtocolMessagePersistor).Assembly.FullName; }
    }

    #endregion
	}
}
