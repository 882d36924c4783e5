namespace ECoSCom.TCP
{
	/// <summary>
	/// Antwort auf einen Command (Reply auf GET, Event auf SET)
	/// </summary>
	public class TcpMessageResponse
	{
		public string Command
		{
			get
			{
				return this.m_Command;
			}
		}

		public string Data
		{
			get
			{
				return this.m_Data;
			}
		}

		private string m_Command;
		private string m_Data;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TcpMessageResponse(string command, string data)
		{
			this.m_Command = command;
			this.m_Data = data;
		}
	}
}
