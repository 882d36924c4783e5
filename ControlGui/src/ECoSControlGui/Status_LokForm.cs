/*
 * A tool window that shows stored running statistics for one locomotive at a time: its total
 * running time and its average speed step. The form's Load event fills the combo box from the
 * control object's locomotive list and selects the first entry. Each selection change reads that
 * locomotive's values from a configuration sub key named by its ID. The two buttons zero some of
 * those values, then re-run the selection handler so the text boxes show the cleared state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Ralranor.Log;
using ECoSControl;
using ECoSObj;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für Status_LokForm.
	/// </summary>
	public class Status_LokForm : System.Windows.Forms.Form
	{
		
		#region ' Felder '
		
		/// <summary>
		/// Used only to record an exception thrown while the locomotive list is read.
		/// </summary>
		private ILogger							m_Logger;
		private CGControl						m_ECoSControl;
		private Konfiguration					m_Konfiguration;
   
		#endregion

		#region ' Öffentliche Funktionen '

		/// <summary>
		/// The logger is stored before InitializeComponent, while the other two references are
		/// first read from the Load event and the button handlers. A null ecosControl leaves the
		/// list empty, but konfiguration is dereferenced whenever a locomotive is shown or reset.
		/// </summary>
		public Status_LokForm(ILogger logger, CGControl ecosControl, Konfiguration konfiguration)
		{
			m_Logger = logger;

			InitializeComponent();

			m_ECoSControl = ecosControl;
			m_Konfiguration = konfiguration;
		}

		#endregion

		#region ' WindowsVom Konstruktor generierter Code '
        private ComboBox m_ComboBox_Lok;
        private Label m_Label_Lokomotive;
        private Button m_Button_Wartung;
        private Label m_Label_Time;
        private TextBox m_TextBox_Time;
        private TextBox m_TextBox_Speed;
        private Label m_Label_Speed;
        private Button m_Button_SpeedReset;

        /// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (Status_LokForm));
			this.m_ComboBox_Lok = new System.Windows.Forms.ComboBox();
			this.m_Label_Lokomotive = new System.Windows.Forms.Label();
			this.m_Label_Time = new System.Windows.Forms.Label();
			this.m_TextBox_Time = new System.Windows.Forms.TextBox();
			this.m_Button_Wartung = new System.Windows.Forms.Button();
			this.m_TextBox_Speed = new System.Windows.Forms.TextBox();
			this.m_Label_Speed = new System.Windows.Forms.Label();
			this.m_Button_SpeedReset = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_ComboBox_Lok
			// 
			this.m_ComboBox_Lok.AccessibleDescription = resources.GetString("m_ComboBox_Lok.AccessibleDescription");
			this.m_ComboBox_Lok.AccessibleName = resources.GetString("m_ComboBox_Lok.AccessibleName");
			this.m_ComboBox_Lok.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ComboBox_Lok.Anchor")));
			this.m_ComboBox_Lok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ComboBox_Lok.BackgroundImage")));
			this.m_ComboBox_Lok.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ComboBox_Lok.Dock")));
			this.m_ComboBox_Lok.Enabled = ((bool)(resources.GetObject("m_ComboBox_Lok.Enabled")));
			this.m_ComboBox_Lok.Font = ((System.Drawing.Font)(resources.GetObject("m_ComboBox_Lok.Font")));
			this.m_ComboBox_Lok.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ComboBox_Lok.ImeMode")));
			this.m_ComboBox_Lok.IntegralHeight = ((bool)(resources.GetObject("m_ComboBox_Lok.IntegralHeight")));
			this.m_ComboBox_Lok.ItemHeight = ((int)(resources.GetObject("m_ComboBox_Lok.ItemHeight")));
			this.m_ComboBox_Lok.Location = ((System.Drawing.Point)(resources.GetObject("m_ComboBox_Lok.Location")));
			this.m_ComboBox_Lok.MaxDropDownItems = ((int)(resources.GetObject("m_ComboBox_Lok.MaxDropDownItems")));
			this.m_ComboBox_Lok.MaxLength = ((int)(resources.GetObject("m_ComboBox_Lok.MaxLength")));
			this.m_ComboBox_Lok.Name = "m_ComboBox_Lok";
			this.m_ComboBox_Lok.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ComboBox_Lok.RightToLeft")));
			this.m_ComboBox_Lok.Size = ((System.Drawing.Size)(resources.GetObject("m_ComboBox_Lok.Size")));
			this.m_ComboBox_Lok.TabIndex = ((int)(resources.GetObject("m_ComboBox_Lok.TabIndex")));
			this.m_ComboBox_Lok.Text = resources.GetString("m_ComboBox_Lok.Text");
			this.m_ComboBox_Lok.Visible = ((bool)(resources.GetObject("m_ComboBox_Lok.Visible")));
			this.m_ComboBox_Lok.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Lok_SelectedIndexChanged);
			// 
			// m_Label_Lokomotive
			// 
			this.m_Label_Lokomotive.AccessibleDescription = resources.GetString("m_Label_Lokomotive.AccessibleDescription");
			this.m_Label_Lokomotive.AccessibleName = resources.GetString("m_Label_Lokomotive.AccessibleName");
			this.m_Label_Lokomotive.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_Lokomotive.Anchor")));
			this.m_Label_Lokomotive.AutoSize = ((bool)(resources.GetObject("m_Label_Lokomotive.AutoSize")));
			this.m_Label_Lokomotive.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_Lokomotive.Dock")));
			this.m_Label_Lokomotive.Enabled = ((bool)(resources.GetObject("m_Label_Lokomotive.Enabled")));
			this.m_Label_Lokomotive.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_Lokomotive.Font")));
			this.m_Label_Lokomotive.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_Lokomotive.Image")));
			this.m_Label_Lokomotive.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Lokomotive.ImageAlign")));
			this.m_Label_Lokomotive.ImageIndex = ((int)(resources.GetObject("m_Label_Lokomotive.ImageIndex")));
			this.m_Label_Lokomotive.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_Lokomotive.ImeMode")));
			this.m_Label_Lokomotive.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_Lokomotive.Location")));
			this.m_Label_Lokomotive.Name = "m_Label_Lokomotive";
			this.m_Label_Lokomotive.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_Lokomotive.RightToLeft")));
			this.m_Label_Lokomotive.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_Lokomotive.Size")));
			this.m_Label_Lokomotive.TabIndex = ((int)(resources.GetObject("m_Label_Lokomotive.TabIndex")));
			this.m_Label_Lokomotive.Text = resources.GetString("m_Label_Lokomotive.Text");
			this.m_Label_Lokomotive.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Lokomotive.TextAlign")));
			this.m_Label_Lokomotive.Visible = ((bool)(resources.GetObject("m_Label_Lokomotive.Visible")));
			// 
			// m_Label_Time
			// 
			this.m_Label_Time.AccessibleDescription = resources.GetString("m_Label_Time.AccessibleDescription");
			this.m_Label_Time.AccessibleName = resources.GetString("m_Label_Time.AccessibleName");
			this.m_Label_Time.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_Time.Anchor")));
			this.m_Label_Time.AutoSize = ((bool)(resources.GetObject("m_Label_Time.AutoSize")));
			this.m_Label_Time.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_Time.Dock")));
			this.m_Label_Time.Enabled = ((bool)(resources.GetObject("m_Label_Time.Enabled")));
			this.m_Label_Time.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_Time.Font")));
			this.m_Label_Time.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_Time.Image")));
			this.m_Label_Time.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Time.ImageAlign")));
			this.m_Label_Time.ImageIndex = ((int)(resources.GetObject("m_Label_Time.ImageIndex")));
			this.m_Label_Time.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_Time.ImeMode")));
			this.m_Label_Time.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_Time.Location")));
			this.m_Label_Time.Name = "m_Label_Time";
			this.m_Label_Time.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_Time.RightToLeft")));
			this.m_Label_Time.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_Time.Size")));
			this.m_Label_Time.TabIndex = ((int)(resources.GetObject("m_Label_Time.TabIndex")));
			this.m_Label_Time.Text = resources.GetString("m_Label_Time.Text");
			this.m_Label_Time.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Time.TextAlign")));
			this.m_Label_Time.Visible = ((bool)(resources.GetObject("m_Label_Time.Visible")));
			// 
			// m_TextBox_Time
			// 
			this.m_TextBox_Time.AccessibleDescription = resources.GetString("m_TextBox_Time.AccessibleDescription");
			this.m_TextBox_Time.AccessibleName = resources.GetString("m_TextBox_Time.AccessibleName");
			this.m_TextBox_Time.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_TextBox_Time.Anchor")));
			this.m_TextBox_Time.AutoSize = ((bool)(resources.GetObject("m_TextBox_Time.AutoSize")));
			this.m_TextBox_Time.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_TextBox_Time.BackgroundImage")));
			this.m_TextBox_Time.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_TextBox_Time.Dock")));
			this.m_TextBox_Time.Enabled = ((bool)(resources.GetObject("m_TextBox_Time.Enabled")));
			this.m_TextBox_Time.Font = ((System.Drawing.Font)(resources.GetObject("m_TextBox_Time.Font")));
			this.m_TextBox_Time.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_TextBox_Time.ImeMode")));
			this.m_TextBox_Time.Location = ((System.Drawing.Point)(resources.GetObject("m_TextBox_Time.Location")));
			this.m_TextBox_Time.MaxLength = ((int)(resources.GetObject("m_TextBox_Time.MaxLength")));
			this.m_TextBox_Time.Multiline = ((bool)(resources.GetObject("m_TextBox_Time.Multiline")));
			this.m_TextBox_Time.Name = "m_TextBox_Time";
			this.m_TextBox_Time.PasswordChar = ((char)(resources.GetObject("m_TextBox_Time.PasswordChar")));
			this.m_TextBox_Time.ReadOnly = true;
			this.m_TextBox_Time.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_TextBox_Time.RightToLeft")));
			this.m_TextBox_Time.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_TextBox_Time.ScrollBars")));
			this.m_TextBox_Time.Size = ((System.Drawing.Size)(resources.GetObject("m_TextBox_Time.Size")));
			this.m_TextBox_Time.TabIndex = ((int)(resources.GetObject("m_TextBox_Time.TabIndex")));
			this.m_TextBox_Time.Text = resources.GetString("m_TextBox_Time.Text");
			this.m_TextBox_Time.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_TextBox_Time.TextAlign")));
			this.m_TextBox_Time.Visible = ((bool)(resources.GetObject("m_TextBox_Time.Visible")));
			this.m_TextBox_Time.WordWrap = ((bool)(resources.GetObject("m_TextBox_Time.WordWrap")));
			// 
			// m_Button_Wartung
			// 
			this.m_Button_Wartung.AccessibleDescription = resources.GetString("m_Button_Wartung.AccessibleDescription");
			this.m_Button_Wartung.AccessibleName = resources.GetString("m_Button_Wartung.AccessibleName");
			this.m_Button_Wartung.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Button_Wartung.Anchor")));
			this.m_Button_Wartung.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Button_Wartung.BackgroundImage")));
			this.m_Button_Wartung.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Button_Wartung.Dock")));
			this.m_Button_Wartung.Enabled = ((bool)(resources.GetObject("m_Button_Wartung.Enabled")));
			this.m_Button_Wartung.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_Button_Wartung.FlatStyle")));
			this.m_Button_Wartung.Font = ((System.Drawing.Font)(resources.GetObject("m_Button_Wartung.Font")));
			this.m_Button_Wartung.Image = ((System.Drawing.Image)(resources.GetObject("m_Button_Wartung.Image")));
			this.m_Button_Wartung.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Button_Wartung.ImageAlign")));
			this.m_Button_Wartung.ImageIndex = ((int)(resources.GetObject("m_Button_Wartung.ImageIndex")));
			this.m_Button_Wartung.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Button_Wartung.ImeMode")));
			this.m_Button_Wartung.Location = ((System.Drawing.Point)(resources.GetObject("m_Button_Wartung.Location")));
			this.m_Button_Wartung.Name = "m_Button_Wartung";
			this.m_Button_Wartung.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Button_Wartung.RightToLeft")));
			this.m_Button_Wartung.Size = ((System.Drawing.Size)(resources.GetObject("m_Button_Wartung.Size")));
			this.m_Button_Wartung.TabIndex = ((int)(resources.GetObject("m_Button_Wartung.TabIndex")));
			this.m_Button_Wartung.Text = resources.GetString("m_Button_Wartung.Text");
			this.m_Button_Wartung.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Button_Wartung.TextAlign")));
			this.m_Button_Wartung.Visible = ((bool)(resources.GetObject("m_Button_Wartung.Visible")));
			this.m_Button_Wartung.Click += new System.EventHandler(this.m_Button_Wartung_Click);
			// 
			// m_TextBox_Speed
			// 
			this.m_TextBox_Speed.AccessibleDescription = resources.GetString("m_TextBox_Speed.AccessibleDescription");
			this.m_TextBox_Speed.AccessibleName = resources.GetString("m_TextBox_Speed.AccessibleName");
			this.m_TextBox_Speed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_TextBox_Speed.Anchor")));
			this.m_TextBox_Speed.AutoSize = ((bool)(resources.GetObject("m_TextBox_Speed.AutoSize")));
			this.m_TextBox_Speed.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_TextBox_Speed.BackgroundImage")));
			this.m_TextBox_Speed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_TextBox_Speed.Dock")));
			this.m_TextBox_Speed.Enabled = ((bool)(resources.GetObject("m_TextBox_Speed.Enabled")));
			this.m_TextBox_Speed.Font = ((System.Drawing.Font)(resources.GetObject("m_TextBox_Speed.Font")));
			this.m_TextBox_Speed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_TextBox_Speed.ImeMode")));
			this.m_TextBox_Speed.Location = ((System.Drawing.Point)(resources.GetObject("m_TextBox_Speed.Location")));
			this.m_TextBox_Speed.MaxLength = ((int)(resources.GetObject("m_TextBox_Speed.MaxLength")));
			this.m_TextBox_Speed.Multiline = ((bool)(resources.GetObject("m_TextBox_Speed.Multiline")));
			this.m_TextBox_Speed.Name = "m_TextBox_Speed";
			this.m_TextBox_Speed.PasswordChar = ((char)(resources.GetObject("m_TextBox_Speed.PasswordChar")));
			this.m_TextBox_Speed.ReadOnly = true;
			this.m_TextBox_Speed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_TextBox_Speed.RightToLeft")));
			this.m_TextBox_Speed.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_TextBox_Speed.ScrollBars")));
			this.m_TextBox_Speed.Size = ((System.Drawing.Size)(resources.GetObject("m_TextBox_Speed.Size")));
			this.m_TextBox_Speed.TabIndex = ((int)(resources.GetObject("m_TextBox_Speed.TabIndex")));
			this.m_TextBox_Speed.Text = resources.GetString("m_TextBox_Speed.Text");
			this.m_TextBox_Speed.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_TextBox_Speed.TextAlign")));
			this.m_TextBox_Speed.Visible = ((bool)(resources.GetObject("m_TextBox_Speed.Visible")));
			this.m_TextBox_Speed.WordWrap = ((bool)(resources.GetObject("m_TextBox_Speed.WordWrap")));
			// 
			// m_Label_Speed
			// 
			this.m_Label_Speed.AccessibleDescription = resources.GetString("m_Label_Speed.AccessibleDescription");
			this.m_Label_Speed.AccessibleName = resources.GetString("m_Label_Speed.AccessibleName");
			this.m_Label_Speed.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_Speed.Anchor")));
			this.m_Label_Speed.AutoSize = ((bool)(resources.GetObject("m_Label_Speed.AutoSize")));
			this.m_Label_Speed.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_Speed.Dock")));
			this.m_Label_Speed.Enabled = ((bool)(resources.GetObject("m_Label_Speed.Enabled")));
			this.m_Label_Speed.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_Speed.Font")));
			this.m_Label_Speed.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_Speed.Image")));
			this.m_Label_Speed.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Speed.ImageAlign")));
			this.m_Label_Speed.ImageIndex = ((int)(resources.GetObject("m_Label_Speed.ImageIndex")));
			this.m_Label_Speed.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_Speed.ImeMode")));
			this.m_Label_Speed.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_Speed.Location")));
			this.m_Label_Speed.Name = "m_Label_Speed";
			this.m_Label_Speed.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_Speed.RightToLeft")));
			this.m_Label_Speed.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_Speed.Size")));
			this.m_Label_Speed.TabIndex = ((int)(resources.GetObject("m_Label_Speed.TabIndex")));
			this.m_Label_Speed.Text = resources.GetString("m_Label_Speed.Text");
			this.m_Label_Speed.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Speed.TextAlign")));
			this.m_Label_Speed.Visible = ((bool)(resources.GetObject("m_Label_Speed.Visible")));
			// 
			// m_Button_SpeedReset
			// 
			this.m_Button_SpeedReset.AccessibleDescription = resources.GetString("m_Button_SpeedReset.AccessibleDescription");
			this.m_Button_SpeedReset.AccessibleName = resources.GetString("m_Button_SpeedReset.AccessibleName");
			this.m_Button_SpeedReset.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Button_SpeedReset.Anchor")));
			this.m_Button_SpeedReset.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Button_SpeedReset.BackgroundImage")));
			this.m_Button_SpeedReset.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Button_SpeedReset.Dock")));
			this.m_Button_SpeedReset.Enabled = ((bool)(resources.GetObject("m_Button_SpeedReset.Enabled")));
			this.m_Button_SpeedReset.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_Button_SpeedReset.FlatStyle")));
			this.m_Button_SpeedReset.Font = ((System.Drawing.Font)(resources.GetObject("m_Button_SpeedReset.Font")));
			this.m_Button_SpeedReset.Image = ((System.Drawing.Image)(resources.GetObject("m_Button_SpeedReset.Image")));
			this.m_Button_SpeedReset.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Button_SpeedReset.ImageAlign")));
			this.m_Button_SpeedReset.ImageIndex = ((int)(resources.GetObject("m_Button_SpeedReset.ImageIndex")));
			this.m_Button_SpeedReset.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Button_SpeedReset.ImeMode")));
			this.m_Button_SpeedReset.Location = ((System.Drawing.Point)(resources.GetObject("m_Button_SpeedReset.Location")));
			this.m_Button_SpeedReset.Name = "m_Button_SpeedReset";
			this.m_Button_SpeedReset.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Button_SpeedReset.RightToLeft")));
			this.m_Button_SpeedReset.Size = ((System.Drawing.Size)(resources.GetObject("m_Button_SpeedReset.Size")));
			this.m_Button_SpeedReset.TabIndex = ((int)(resources.GetObject("m_Button_SpeedReset.TabIndex")));
			this.m_Button_SpeedReset.Text = resources.GetString("m_Button_SpeedReset.Text");
			this.m_Button_SpeedReset.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Button_SpeedReset.TextAlign")));
			this.m_Button_SpeedReset.Visible = ((bool)(resources.GetObject("m_Button_SpeedReset.Visible")));
			this.m_Button_SpeedReset.Click += new System.EventHandler(this.m_Button_SpeedReset_Click);
			// 
			// Status_LokForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_Button_SpeedReset);
			this.Controls.Add(this.m_TextBox_Speed);
			this.Controls.Add(this.m_TextBox_Time);
			this.Controls.Add(this.m_Label_Speed);
			this.Controls.Add(this.m_Button_Wartung);
			this.Controls.Add(this.m_Label_Time);
			this.Controls.Add(this.m_Label_Lokomotive);
			this.Controls.Add(this.m_ComboBox_Lok);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "Status_LokForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.Status_LokForm_Load);
			this.ResumeLayout(false);

		}
		
#endregion
		#endregion

		#region ' EigeneFunktionen '

		/// <summary>
		/// Returns true even after an exception has been logged, and its caller ignores the result.
		/// </summary>
		private bool Initialize()
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				if (null != m_ECoSControl)
				{
					foreach (ECoSLok ecosLok in m_ECoSControl.ECoSLokList)
					{
						m_ComboBox_Lok.Items.Add(ecosLok);
					}
					if (m_ComboBox_Lok.Items.Count > 0)
					{
						// Setting the index raises SelectedIndexChanged, which fills both text
						// boxes for the first locomotive. With an empty list they keep their
						// designer text.
						m_ComboBox_Lok.SelectedIndex = 0;
					}
				}

			}
			catch (Exception exc)
			{
				m_Logger.AddException(LogLevel.Error, exc);
			}
			finally
			{
				// Restores the cursor even when reading the list throws.
				Cursor.Current = Cursors.Default;
			}

			return true;
		}

		/// <summary>
		/// Expects a non-null locomotive, which the combo box provides once it has a selection.
		/// </summary>
		private bool Load_Status(ECoSLok ecosLok)
		{
			string key = m_Konfiguration.KonfigLok.RootKey;
			// Each locomotive's values sit under the lok root key with its ID as the sub key.
			// Wartung and SpeedReset build the same key, so all three must stay in step.
			Konfiguration konfig = new Konfiguration(key, ecosLok.ID.ToString());


			int iLifeTime = konfig.GetValueInt("LifeTime", 0);
			// LifeTime is stored in seconds, e.g. 90061 s shows 1 day, 1 hour, 1 minute and 1
			// second. Days has no upper bound, so long totals still display fully.
			TimeSpan tsLifeTime = TimeSpan.FromSeconds(iLifeTime);
			m_TextBox_Time.Text = string.Format(ECosMisc.Localization.GetString("{0} Tage {1} Stunden {2} Minuten {3} Sekunden"), tsLifeTime.Days, tsLifeTime.Hours, tsLifeTime.Minutes, tsLifeTime.Seconds);

			// Both counters come from the same sub key, so each reset clears them together.
			int iSteps = konfig.GetValueInt("SpeedSteps", 0);
			int iSum = konfig.GetValueInt("SpeedSum", 0);
			if (iSteps == 0)
			{
				m_TextBox_Speed.Text = ECosMisc.Localization.GetString("<keine Daten>");
			}
			else
			{
				// Integer division truncates the average, e.g. SpeedSum 250 over SpeedSteps 3
				// shows 83. The zero check above keeps this from dividing by zero.
				m_TextBox_Speed.Text = string.Format(ECosMisc.Localization.GetString("durchschn. {0} Steps"), iSum / iSteps);
			}

			return true;
		}

		/// <summary>
		/// Clears only the running time and leaves the speed counters unchanged. It returns false
		/// when nothing is selected, and the click handler then skips the refresh.
		/// </summary>
		private bool Wartung(ECoSLok ecosLok)
		{
			if (null == ecosLok)
			{
				return false;
			}

			Konfiguration konfig = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ecosLok.ID.ToString());
			konfig.SetValue("LifeTime", 0);

			return true;
		}

		/// <summary>
		/// Returns false with no selection, so the caller does not redisplay anything.
		/// </summary>
		private bool SpeedReset(ECoSLok ecosLok)
		{
			if (null == ecosLok)
			{
				return false;
			}

			Konfiguration konfig = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ecosLok.ID.ToString());
			// Once SpeedSteps is 0, the display shows the no-data text instead of an average.
			konfig.SetValue("SpeedSteps", 0);
			konfig.SetValue("SpeedSum", 0);

			return true;
		}

		/// <summary>
		/// The combo box is filled here rather than in the constructor, so the control object and
		/// the configuration are already stored by the time this runs.
		/// </summary>
		private void Status_LokForm_Load(object sender, System.EventArgs e)
		{
			Initialize();
		}

		private void m_ComboBox_Lok_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Every item was added in Initialize as an ECoSLok, so the cast holds for any selected
			// entry.
			Load_Status((ECoSLok)m_ComboBox_Lok.SelectedItem);
		}

		private void m_Button_Wartung_Click(object sender, System.EventArgs e)
		{
			if (Wartung((ECoSLok)m_ComboBox_Lok.SelectedItem))
			{
				// Re-reading the stored values shows the reset in the text boxes.
				m_ComboBox_Lok_SelectedIndexChanged(sender, e);
			}
		}

		private void m_Button_SpeedReset_Click(object sender, System.EventArgs e)
		{
			// Redisplays the values so the average changes to the no-data text.
			if (SpeedReset((ECoSLok)m_ComboBox_Lok.SelectedItem))
			{
				m_ComboBox_Lok_SelectedIndexChanged(sender, e);
			}
		}

		#endregion

	}
}
