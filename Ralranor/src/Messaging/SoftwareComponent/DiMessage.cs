/*
 * Holds one message: sender, subject, send time, priority and a tree of MessageObject entries,
 * plus an overall result and a part-step text. Equality and the fallback message ID both come from
 * a content hash built over the header fields and the top-level entries. PersistorName gives the
 * assembly-qualified name of DiMessagePersistor, which turns these messages into XML and back.
 */
using System;

using Ralranor.DataInterchange;
using Ralranor.Messaging.Declarations;

namespace Ralranor.Messaging.SoftwareComponent
{
	public class DiMessage : IMessage, IMessagePersistanceSupport
	{
		#region Private Member
		private string					m_Sender;
		private string					m_Subject;
		private DateTime				m_SentTime;
		private MessagePriority			m_Priority;
		private MessageObjectCollection	m_MessageCollection;
		private int						m_Id;
		/// <summary>
		/// Keeps this fixed text until PartStep is set; a message rebuilt by the persistor without
		/// a partstep element gets null here instead.
		/// </summary>
		private string					m_PartStep = "*** Keine Fehler aufgetreten ***";
		private ResultTypes				m_Result;
		#endregion

		#region Constructors
		public DiMessage(string sender, string subject, DateTime sentTime, MessagePriority priority, MessageObjectCollection messageCollection)
		{
			m_Sender = sender;
			m_Subject = subject;
			m_Priority = priority;
			m_MessageCollection = messageCollection;
			m_SentTime = sentTime;
		}
		#endregion

		#region General Properties
		public string PartStep
		{
			get { return m_PartStep; }
			set { m_PartStep = value; }
		}

		public ResultTypes Result
		{
			get { return m_Result; }
			set { m_Result = value; }
		}

		public override int GetHashCode()
		{
			// Each step folds in the next field as 29 * hash + fieldHash, starting from the
			// sender's hash. Nested entries enter only through the hash of each top-level entry's
			// Messages collection object, not through their own fields.
			int hashCode = (m_Sender != null ? m_Sender.ToString().GetHashCode() : 0);
			hashCode = 29 * hashCode + (m_Subject != null ? m_Subject.ToString().GetHashCode() : 0);
			hashCode = 29 * hashCode + m_SentTime.ToString().GetHashCode();
			hashCode = 29 * hashCode + m_Priority.ToString().GetHashCode();
			foreach (MessageObject msgO in m_MessageCollection)
			{
				hashCode = 29 * hashCode + msgO.Text.GetHashCode();
				hashCode = 29 * hashCode + msgO.GroupId.GetHashCode();
				hashCode = 29 * hashCode + msgO.ResultType.GetHashCode();
				hashCode = 29 * hashCode + msgO.Messages.GetHashCode();
			}
			return hashCode;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (obj == this)
			{
				return true;
			}
			if (!(obj is DiMessage))
			{
				return false;
			}
			// Two DiMessages count as equal when their content hashes match, so Result, PartStep
			// and the assigned ID play no part.
			return this.GetHashCode() == obj.GetHashCode();
		}
		#endregion

		#region IMessage Members

		public int MessageID
		{
			get 
			{
				// With no assigned ID (0), the value adds the identity hash from object to 29
				// times the content hash, so it depends on the instance as well as its content.
				return (m_Id == 0 ? base.GetHashCode() + 29 * this.GetHashCode(): m_Id);
			}
			set { m_Id = value; }
		}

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

		public MessageObjectCollection Messages
		{
			get { return m_MessageCollection; }
		}

		#endregion

		#region IMessagePersistanceSupport Members
		public string PersistorName
		{
			// Produces "<full type name>, <assembly full name>", the assembly-qualified form that
			// Type.GetType can resolve.
			get { return typeof(Ralranor.Messaging.SoftwareComponent.DiMessagePersistor).FullName + ", " + typeof(Ralranor.Messaging.SoftwareComponent.DiMessagePersistor).Assembly.FullName; }
		}
		#endregion
	}
}
