/*
 * Edits the connection settings kept in the KonfigVerbindung section of the Konfiguration passed
 * to the constructor. When the form loads, it fills the IP and port text boxes and four check
 * boxes from stored values, passing a default for each key. The OK button writes every field back
 * under the same keys and then closes the form. Closing the form any other way saves nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für Verbindungsoptionen.
	/// </summary>
	public class VerbindungsoptionenForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_Label_IP;
		private System.Windows.Forms.Label m_Label_Port;
		private System.Windows.Forms.TextBox m_TextBox_IP;
		private System.Windows.Forms.TextBox m_TextBox_Port;
		private System.Windows.Forms.Button m_Button_OK;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox m_CheckBox_StopOnExit;
		private System.Windows.Forms.CheckBox m_CheckBox_Local;
		private System.Windows.Forms.CheckBox m_CheckBox_DeactivateFunctionsOnExit;
		private System.Windows.Forms.CheckBox m_CheckBox_SingleCore;

		public VerbindungsoptionenForm(Konfiguration konfig)
		{
			InitializeComponent();
			// Stored only here, and read by both the Load and OK handlers, so the object passed in
			// must not be null.
			m_Konfiguration = konfig;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are freed only on an explicit Dispose, not when called from the
			// finalizer.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode f?r die Designerunterst?tzung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor ge?ndert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerbindungsoptionenForm));
			this.m_Label_IP = new System.Windows.Forms.Label();
			this.m_Label_Port = new System.Windows.Forms.Label();
			this.m_TextBox_IP = new System.Windows.Forms.TextBox();
			this.m_TextBox_Port = new System.Windows.Forms.TextBox();
			this.m_Button_OK = new System.Windows.Forms.Button();
			this.m_CheckBox_StopOnExit = new System.Windows.Forms.CheckBox();
			this.m_CheckBox_Local = new System.Windows.Forms.CheckBox();
			this.m_CheckBox_DeactivateFunctionsOnExit = new System.Windows.Forms.CheckBox();
			this.m_CheckBox_SingleCore = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// m_Label_IP
			// 
			resources.ApplyResources(this.m_Label_IP, "m_Label_IP");
			this.m_Label_IP.Name = "m_Label_IP";
			// 
			// m_Label_Port
			// 
			resources.ApplyResources(this.m_Label_Port, "m_Label_Port");
			this.m_Label_Port.Name = "m_Label_Port";
			// 
			// m_TextBox_IP
			// 
			resources.ApplyResources(this.m_TextBox_IP, "m_TextBox_IP");
			this.m_TextBox_IP.Name = "m_TextBox_IP";
			// 
			// m_TextBox_Port
			// 
			resources.ApplyResources(this.m_TextBox_Port, "m_TextBox_Port");
			this.m_TextBox_Port.Name = "m_TextBox_Port";
			// 
			// m_Button_OK
			// 
			resources.ApplyResources(this.m_Button_OK, "m_Button_OK");
			this.m_Button_OK.Name = "m_Button_OK";
			this.m_Button_OK.Click += new System.EventHandler(this.m_Button_OK_Click);
			// 
			// m_CheckBox_StopOnExit
			// 
			resources.ApplyResources(this.m_CheckBox_StopOnExit, "m_CheckBox_StopOnExit");
			this.m_CheckBox_StopOnExit.Name = "m_CheckBox_StopOnExit";
			// 
			// m_CheckBox_Local
			// 
			resources.ApplyResources(this.m_CheckBox_Local, "m_CheckBox_Local");
			this.m_CheckBox_Local.Name = "m_CheckBox_Local";
			// 
			// m_CheckBox_DeactivateFunctionsOnExit
			// 
			resources.ApplyResources(this.m_CheckBox_DeactivateFunctionsOnExit, "m_CheckBox_DeactivateFunctionsOnExit");
			this.m_CheckBox_DeactivateFunctionsOnExit.Name = "m_CheckBox_DeactivateFunctionsOnExit";
			// 
			// m_CheckBox_SingleCore
			// 
			resources.ApplyResources(this.m_CheckBox_SingleCore, "m_CheckBox_SingleCore");
			this.m_CheckBox_SingleCore.Name = "m_CheckBox_SingleCore";
			// 
			// VerbindungsoptionenForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_CheckBox_SingleCore);
			this.Controls.Add(this.m_CheckBox_DeactivateFunctionsOnExit);
			this.Controls.Add(this.m_CheckBox_Local);
			this.Controls.Add(this.m_CheckBox_StopOnExit);
			this.Controls.Add(this.m_Button_OK);
			this.Controls.Add(this.m_TextBox_Port);
			this.Controls.Add(this.m_TextBox_IP);
			this.Controls.Add(this.m_Label_Port);
			this.Controls.Add(this.m_Label_IP);
			this.Name = "VerbindungsoptionenForm";
			this.Load += new System.EventHandler(this.Verbindungsoptionen_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private Konfiguration m_Konfiguration;

		// Formular wird aufgefrischt:
		// - neue IP?
		// - neuer port?
		private void Verbindungsoptionen_Load(object sender, System.EventArgs e)
		{
			// Each Get call names a key and a fallback value, so the form opens filled even before
			// anything has been saved.
			m_TextBox_IP.Text = m_Konfiguration.KonfigVerbindung.GetValueString("IP", "192.168.0.102");
			m_TextBox_Port.Text = m_Konfiguration.KonfigVerbindung.GetValueString("Port", "15471");
			m_CheckBox_StopOnExit.Checked = m_Konfiguration.KonfigVerbindung.GetValueBoolean("StopOnExit", true);
			m_CheckBox_DeactivateFunctionsOnExit.Checked = m_Konfiguration.KonfigVerbindung.GetValueBoolean("DeactivateFunctionsOnExit", true);
			m_CheckBox_Local.Checked = m_Konfiguration.KonfigVerbindung.GetValueBoolean("LocalConnection", false);
			m_CheckBox_SingleCore.Checked = m_Konfiguration.KonfigVerbindung.GetValueBoolean("SingleCore", true);
		}

		// Daten werden gespeichert
		private void m_Button_OK_Click(object sender, System.EventArgs e)
		{
			// Text is stored as typed, with no check, so an empty or non-numeric port is saved
			// unchanged.
			m_Konfiguration.KonfigVerbindung.SetValue("IP", m_TextBox_IP.Text);
			m_Konfiguration.KonfigVerbindung.SetValue("Port", m_TextBox_Port.Text);
			// Check boxes are saved as the strings "true" or "false", which GetValueBoolean reads
			// on the next Load.
			m_Konfiguration.KonfigVerbindung.SetValue("StopOnExit", m_CheckBox_StopOnExit.Checked ? "true" : "false");
			m_Konfiguration.KonfigVerbindung.SetValue("DeactivateFunctionsOnExit", m_CheckBox_DeactivateFunctionsOnExit.Checked ? "true" : "false");
			m_Konfiguration.KonfigVerbindung.SetValue("LocalConnection", m_CheckBox_Local.Checked ? "true" : "false");
			m_Konfiguration.KonfigVerbindung.SetValue("SingleCore", m_CheckBox_SingleCore.Checked ? "true" : "false");
			Close();
		}
	}
}
