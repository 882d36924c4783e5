/*
 * Holds one parsed REPLY message: its ID, the command and parameter text from its header, its
 * error number, and its response lines as parsed by ResponseParser. When a reply carries no
 * response lines, the parameter text is parsed as the single response instead. The log level is
 * Warning for a nonzero error number and Info otherwise. ToLogString renders every field plus the
 * Command=Data pairs on one line.
 */
using System;
using System.Collections;
using Ralranor.Log;

namespace ECoSCom.TCP
{
	/// <summary>
	/// Der Wert (REPLY) von ECoS
	/// </summary>
	public class TcpMessageReply : ITcpMessageObject
	{ //Format der Reply-Nachricht von ECoS
		public int ID
		{
			get
			{
				return this.m_ID;
			}
		}

		public string Command
		{
			get
			{
				return this.m_Command;
			}
		}

		public string Parameter
		{
			get
			{
				return this.m_Parameter;
			}
		}

		public System.Collections.ArrayList Responses
		{
			get
			{
				return this.m_Responses;
			}
		}

		public int ErrorNr
		{
			get
			{
				return this.m_ErrorNr;
			}
		}

		private int m_ID = 0;
		private string m_Command = null;
		private string m_Parameter = null;
		private ArrayList m_Responses = null;
		private int m_ErrorNr = 0;

		/// <param name="id">Die Antwort-ID</param>
		/// <param name="command">der Befehl, auf den sich diese Antwort bezieht</param>
		/// <param name="responses">alle noch unbehandelten Antworten</param>
		/// <param name="errorNr">Fehlernummer 0 = ok</param>
		public TcpMessageReply(int id, string command, string parameter, string[] responses, int errorNr)
		{
			this.m_ID = id;
			this.m_Command = command;
			this.m_Parameter = parameter;
			this.m_ErrorNr = errorNr;

			// A null or empty response array is replaced by one entry holding the parameter, so
			// ResponseParser always gets at least one entry. A reply without lines still exposes
			// its parameter that way.
			if (responses == null || responses.Length == 0)
			{
				responses = new string[]{parameter};
			}
			//fertige Nachricht erzeugen
			this.m_Responses = ResponseParser.ParseResponses(responses);					
		}

		#region ITcpMessageObject Members

		public LogLevel GetLogLevel()
		{
			if (this.ErrorNr != 0)
			{
				return LogLevel.Warning;
			}

			return LogLevel.Info;
		}

		public string ToLogString()
		{
			string respLog = "";
			// Pairs are joined with ", ", and Parameter is printed as stored, including any
			// leading space.
			foreach (TcpMessageResponse resp in this.Responses)
			{
				if (respLog == "")
					respLog = String.Format("{0}={1}", resp.Command, resp.Data);
				else
					respLog = String.Format("{0}, {1}={2}", respLog, resp.Command, resp.Data);
			}

			return String.Format("TcpMessageReply ID={0} Error={1} Command={2} Parameter={3} Responses={4}", this.ID, this.ErrorNr, this.Command, this.Parameter, respLog);
		}

		#endregion
	}
}
