using System;

namespace Ralranor.Operating.Messages
{
	/// <summary>
	/// Base of the operational messages: what happened, how severe, where, and when (the time the
	/// message was created).
	/// </summary>
	public abstract class AbstractOperationalMessage
	{
		private readonly DateTime m_Time;
		private readonly OperationalMessageType m_Type;
		private readonly OperationalMessageSeverity m_Severity;
		private readonly OperationalMessageComponent m_Component;

		protected AbstractOperationalMessage(OperationalMessageType type, OperationalMessageSeverity severity, OperationalMessageComponent component)
		{
			m_Time = DateTime.Now;
			m_Type = type;
			m_Severity = severity;
			m_Component = component;
		}

		public DateTime Time
		{
			get { return m_Time; }
		}

		public OperationalMessageType Type
		{
			get { return m_Type; }
		}

		public OperationalMessageSeverity Severity
		{
			get { return m_Severity; }
		}

		public OperationalMessageComponent Component
		{
			get { return m_Component; }
		}

		/// <summary>
		/// The message's own fields, written after the common ones; null for none.
		/// </summary>
		public abstract object[] GetSpecificData();
	}
}
