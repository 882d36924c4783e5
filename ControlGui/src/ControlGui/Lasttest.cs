using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using ECoSCom;
using ECoSCom.TCP;
using ECoSControl;
using ECoSObj;
using ECosMisc;

namespace ControlGui
{
	/// <summary>
	/// TCP-Lasttest: schickt in einem eigenen Thread mehrere Runden Abfragen (Status der Zentrale,
	/// Geschwindigkeit jeder Lok, Zustand jedes Schaltartikels und S88-Moduls) über die Verbindung
	/// und meldet, wie viele Antworten in welcher Zeit zurückkamen.
	/// </summary>
	public class Lasttest
	{
		#region Members
		/// <summary>
		/// Anzahl der Runden
		/// </summary>
		private const int RUNDEN = 10;

		/// <summary>
		/// Längste Wartezeit auf die Antworten
		/// </summary>
		private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(60);

		private CGControl m_ECoSControl;
		private Thread m_Thread;
		private int m_Antworten;
		#endregion

		#region "C"tors
		public Lasttest(CGControl ecosControl)
		{
			m_ECoSControl = ecosControl;
		}
		#endregion

		#region Start
		/// <summary>
		/// Startet den Lasttest im Hintergrund
		/// </summary>
		public void Start()
		{
			if (m_ECoSControl == null || !m_ECoSControl.CGCom.Started)
			{
				MessageBox.Show(Localization.GetString("Bitte starten Sie die Verbindung zur Zentrale."), Localization.GetString("Lasttest"));
				return;
			}

			m_Thread = new Thread(new ThreadStart(Run));
			m_Thread.Name = "Lasttest";
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		private void Run()
		{
			CGCom com = m_ECoSControl.CGCom;
			com.OnEachInfo += new CGCom.OnEachInfoEvent(CGCom_OnEachInfo);
			try
			{
				int anfragen = 0;
				Stopwatch uhr = Stopwatch.StartNew();
				for (int runde = 0; runde < RUNDEN; runde++)
				{
					com.AddRequest(Const.ECoS_OBJ_Basis, Const.ECoS_CMD_Get, "status");
					anfragen++;
					if (m_ECoSControl.ECoSLokList != null)
					{
						foreach (ECoSLok lok in m_ECoSControl.ECoSLokList)
						{
							com.AddRequest(lok.ID, Const.ECoS_CMD_Get, "speed");
							anfragen++;
						}
					}
					if (m_ECoSControl.ECoSSchaltartikelList != null)
					{
						foreach (ECoSSchaltartikel schaltartikel in m_ECoSControl.ECoSSchaltartikelList)
						{
							com.AddRequest(schaltartikel.ID, Const.ECoS_CMD_Get, "state");
							anfragen++;
						}
					}
					if (m_ECoSControl.ECoSS88List != null)
					{
						foreach (ECoSS88 s88 in m_ECoSControl.ECoSS88List)
						{
							com.AddRequest(s88.ID, Const.ECoS_CMD_Get, "state");
							anfragen++;
						}
					}
				}

				// warten, bis alle Antworten da sind
				while (m_Antworten < anfragen && uhr.Elapsed < TIMEOUT && com.Started)
				{
					Thread.Sleep(10);
				}
				uhr.Stop();

				MessageBox.Show(string.Format(Localization.GetString("{0} Anfragen gesendet, {1} Antworten in {2} ms erhalten."),
					anfragen, Math.Min(m_Antworten, anfragen), uhr.ElapsedMilliseconds), Localization.GetString("Lasttest"));
			}
			finally
			{
				com.OnEachInfo -= new CGCom.OnEachInfoEvent(CGCom_OnEachInfo);
			}
		}

		/// <summary>
		/// Zählt die Antworten auf get-Anfragen
		/// </summary>
		private void CGCom_OnEachInfo(ITcpMessageObject response)
		{
			TcpMessageReply reply = response as TcpMessageReply;
			if (reply != null && reply.Command == Const.ECoS_CMD_Get)
			{
				Interlocked.Increment(ref m_Antworten);
			}
		}
		#endregion
	}
}
