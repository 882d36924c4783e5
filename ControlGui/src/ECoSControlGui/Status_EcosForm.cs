/*
 * Shows the central's "get info" reply as name = value lines in a read-only text box. On load, the
 * form first hooks its own handler to an internal event, then subscribes to the communication
 * object's basis-info event and queues a get info request. Each callback is passed to the form's
 * thread with Invoke before the text box is filled. On closing, both subscriptions are removed
 * again.
 */
using System;
using ECoSControl;
using ECoSCom;
using ECoSCom.TCP;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Status_ECoSForm.
	/// </summary>
	public class Status_ECoSForm : System.Windows.Forms.Form
	{
		private Ralranor.Log.ILogger m_Logger;
		private ECoSControl.CGControl m_ECoSControl;
		Konfiguration m_Konfiguration;
		private TextBox m_TextBox_Status;
		private string m_CentralName;

        public event OnBasisInfoInternalEvent OnBasisInfoInternal;

		/// <summary>
		/// Ignores null and anything that is not a TcpMessageReply. For a reply to get/info it
		/// clears the box and appends one "Command = Data" line for each response whose Data is not
		/// null, so responses (a,1) and (b,null) give "a = 1\r\n".
		/// </summary>
		private void OnBasisInfoInternalVoid(ITcpMessageObject response)
		{
			if (response==null)
				return;

			if (response.GetType()!=typeof(TcpMessageReply))
				return;

			TcpMessageReply tcpMessageReply=(TcpMessageReply)response;

			if (tcpMessageReply.Command=="get" && tcpMessageReply.Parameter=="info")
			{
				m_TextBox_Status.Text="";

				foreach (TcpMessageResponse tcpMessageResponse in tcpMessageReply.Responses)
				{
					if (tcpMessageResponse.Data!=null)
					{
						m_TextBox_Status.Text=String.Format("{0}{1} = {2}\r\n",
							m_TextBox_Status.Text, tcpMessageResponse.Command, tcpMessageResponse.Data);
					}
				}
			}
		}

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public delegate void OnBasisInfoInternalEvent(ITcpMessageObject response);

		public Status_ECoSForm(Ralranor.Log.ILogger logger, string centralName, ECoSControl.CGControl ecosControl, Konfiguration konfiguration)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
            m_Logger = logger;
			InitializeComponent();

			m_CentralName = centralName;
			m_ECoSControl=ecosControl;
			m_Konfiguration=konfiguration;

			this.Text=String.Format("Status {0}", m_CentralName);
		}

		private void OnBasisInfo(object obj)
		{
			// Invoke waits until the handler has run on the form's thread; with no subscriber the
			// message is dropped.
			if (OnBasisInfoInternal!=null)
				Invoke(OnBasisInfoInternal, new object[]{obj});
		}

		/// <summary>
		/// Bereinigen der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_TextBox_Status = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_TextBox_Status
			// 
			this.m_TextBox_Status.Location = new System.Drawing.Point(8, 8);
			this.m_TextBox_Status.Multiline = true;
			this.m_TextBox_Status.Name = "m_TextBox_Status";
			this.m_TextBox_Status.ReadOnly = true;
			this.m_TextBox_Status.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_TextBox_Status.Size = new System.Drawing.Size(352, 136);
			this.m_TextBox_Status.TabIndex = 0;
			// 
			// Status_ECoSForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(370, 154);
			this.Controls.Add(this.m_TextBox_Status);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Status_ECoSForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Status";
			this.Load += new System.EventHandler(this.Status_LokForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Status_ECoSForm_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private bool Initialize()
		{
			try 
			{
				Cursor.Current=Cursors.WaitCursor;

				if (m_ECoSControl!=null) 
				{
					// Subscribing before queuing the request means the reply already has a
					// listener when it arrives.
					m_ECoSControl.CGCom.OnBasisInfo+=new ECoSCom.CGCom.OnBasisInfoEvent(OnBasisInfo);
					m_ECoSControl.CGCom.AddRequest(1, "get", new String[]{"info"});
				}
			}
			catch (Exception exc)
			{
                m_Logger.AddException(Ralranor.Log.LogLevel.Error, exc);
			}
			finally
			{
				Cursor.Current=Cursors.Default;
			}
			// Returns true even when an exception was logged.
			return true;
		}

		private void Status_LokForm_Load(object sender, System.EventArgs e)
		{
			// Must come before Initialize so that OnBasisInfo finds a subscriber when the reply
			// comes back.
			OnBasisInfoInternal+=new OnBasisInfoInternalEvent(OnBasisInfoInternalVoid);
			Initialize();
		}

		private void Status_ECoSForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_ECoSControl!=null)
				m_ECoSControl.CGCom.OnBasisInfo -= new ECoSCom.CGCom.OnBasisInfoEvent(OnBasisInfo);
			OnBasisInfoInternal-=new OnBasisInfoInternalEvent(OnBasisInfoInternalVoid);
		}
	}
}
