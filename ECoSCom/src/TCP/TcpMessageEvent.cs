/*
 * Holds one parsed EVENT message: its ID plus its response lines as parsed by ResponseParser, with
 * a fixed Info log level and a one-line log text.
 */
using System;
using Ralranor.Log;

namespace ECoSCom.TCP
{
	/// <summary>
	/// Das Ereignis (EVENT) aus ECoS
	/// </summary>
	public class TcpMessageEvent : ITcpMessageObject
	{ //Format der Event-Nachricht  aus ECoS

		public int ID
		{
			get
			{
				return this.m_ID;
			}
		}

		public System.Collections.ArrayList Responses
		{
			get
			{
				return this.m_Responses;
			}
		}

		private int m_ID = 0;
		private System.Collections.ArrayList m_Responses = null;		

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="id">Die ID</param>
		/// <param name="responses">alle Antworten als String</param>
		public TcpMessageEvent(int id, string[] responses)
		{
			this.m_ID = id;
			// Lines are parsed once here, and the resulting list is what Responses returns.
			this.m_Responses = ResponseParser.ParseResponses(responses);
		}

		#region ITcpMessageObject Members

		public LogLevel GetLogLevel()
		{
			return LogLevel.Info;
		}

		public string ToLogString()
		{
			string respLog = "";
			// Pairs are joined with ", ": responses a=1 and b=2 give "TcpMessageEvent ID=7
			// Responses=a=1, b=2". With no responses, the text after Responses= is empty.
			foreach (TcpMessageResponse resp in this.Responses)
			{
				if (respLog == "")
					respLog = String.Format("{0}={1}", resp.Command, resp.Data);
				else
					respLog = String.Format("{0}, {1}={2}", respLog, resp.Command, resp.Data);
			}

			return String.Format("TcpMessageEvent ID={0} Responses={1}", this.ID, respLog);
		}

		#endregion
	}
}
