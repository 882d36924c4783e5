/*
 * Lets the user tick which S88 modules from the ECoS S88 list are visible. Each tick is stored as
 * a Visible entry in a per-module configuration node under the KonfigS88 root key. Load fills the
 * single CheckedListBox once through Initialize, and its ItemCheck handler writes each change at
 * once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralranor.Log;

using ECoSControl;
using ECoSObj;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für Konfiguration_S88AuswahlForm.
	/// </summary>
	public class Konfiguration_S88AuswahlForm : System.Windows.Forms.Form
	{
		#region Members
		/// <summary>
		/// Logger
		/// </summary>
		private ILogger m_Logger = null;
		/// <summary>
		/// CGControl
		/// </summary>
		private CGControl m_ECoSControl = null;
		/// <summary>
		/// Konfiguration
		/// </summary>
		private Konfiguration m_Konfiguration = null;
		/// <summary>
		/// CheckedListBox für S88-Moduls
		/// </summary>
		private System.Windows.Forms.CheckedListBox m_CheckedListBox_S88;
		#endregion

		#region Designer
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region "C"tors
		/// <summary>
		/// Only stores the collaborators; the list is filled on Load, so m_Konfiguration must be
		/// set before the form is shown.
		/// </summary>
		public Konfiguration_S88AuswahlForm(ILogger logger, CGControl ecosControl, Konfiguration konfiguration)
		{
			m_Logger = logger; // Logger

			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		
            // Variablen vorbelegen
			m_ECoSControl = ecosControl;
			m_Konfiguration = konfiguration;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf mit dem Code-Editor nicht geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Konfiguration_S88AuswahlForm));
			this.m_CheckedListBox_S88 = new System.Windows.Forms.CheckedListBox();
			this.SuspendLayout();
			// 
			// m_CheckedListBox_S88
			// 
			this.m_CheckedListBox_S88.AccessibleDescription = resources.GetString("m_CheckedListBox_S88.AccessibleDescription");
			this.m_CheckedListBox_S88.AccessibleName = resources.GetString("m_CheckedListBox_S88.AccessibleName");
			this.m_CheckedListBox_S88.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_CheckedListBox_S88.Anchor")));
			this.m_CheckedListBox_S88.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_CheckedListBox_S88.BackgroundImage")));
			this.m_CheckedListBox_S88.ColumnWidth = ((int)(resources.GetObject("m_CheckedListBox_S88.ColumnWidth")));
			this.m_CheckedListBox_S88.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_CheckedListBox_S88.Dock")));
			this.m_CheckedListBox_S88.Enabled = ((bool)(resources.GetObject("m_CheckedListBox_S88.Enabled")));
			this.m_CheckedListBox_S88.Font = ((System.Drawing.Font)(resources.GetObject("m_CheckedListBox_S88.Font")));
			this.m_CheckedListBox_S88.HorizontalExtent = ((int)(resources.GetObject("m_CheckedListBox_S88.HorizontalExtent")));
			this.m_CheckedListBox_S88.HorizontalScrollbar = ((bool)(resources.GetObject("m_CheckedListBox_S88.HorizontalScrollbar")));
			this.m_CheckedListBox_S88.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_CheckedListBox_S88.ImeMode")));
			this.m_CheckedListBox_S88.IntegralHeight = ((bool)(resources.GetObject("m_CheckedListBox_S88.IntegralHeight")));
			this.m_CheckedListBox_S88.Location = ((System.Drawing.Point)(resources.GetObject("m_CheckedListBox_S88.Location")));
			this.m_CheckedListBox_S88.Name = "m_CheckedListBox_S88";
			this.m_CheckedListBox_S88.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_CheckedListBox_S88.RightToLeft")));
			this.m_CheckedListBox_S88.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_CheckedListBox_S88.ScrollAlwaysVisible")));
			this.m_CheckedListBox_S88.Size = ((System.Drawing.Size)(resources.GetObject("m_CheckedListBox_S88.Size")));
			this.m_CheckedListBox_S88.TabIndex = ((int)(resources.GetObject("m_CheckedListBox_S88.TabIndex")));
			this.m_CheckedListBox_S88.Visible = ((bool)(resources.GetObject("m_CheckedListBox_S88.Visible")));
			this.m_CheckedListBox_S88.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_S88_ItemCheck);
			// 
			// Konfiguration_S88AuswahlForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_CheckedListBox_S88);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "Konfiguration_S88AuswahlForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.Konfiguration_S88AuswahlForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Initialisierung der Anzeige
		/// <summary>
		/// Initialisieren der Anzeige
		/// </summary>
		/// <returns>true, wenn alles OK ist, sonst false</returns>
		private bool Initialize()
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// Anzeige vorbelegen
				if (m_ECoSControl != null)
				{
					// Each module's checked state comes from its own configuration node, named by
					// its ID. The list is not cleared first, so a second call would add every
					// module again.
					foreach (ECoSS88 ecosS88 in m_ECoSControl.ECoSS88List)
					{
						Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigS88.RootKey, ecosS88.ID.ToString());
						bool visible = conf.GetValueBoolean("Visible");
						m_CheckedListBox_S88.Items.Add(ecosS88, visible);
					}
				}
			}
			catch (Exception ex)
			{
				// An exception stops the fill at that module and is only logged; modules already
				// added stay in the list.
				m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			// Returns true even after an error; the Load handler ignores the result.
			return true;
		}
		#endregion

		#region Events
		private void m_CheckedListBox_S88_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{ // Konfigurationseintrag schreiben
			// ItemCheck fires before the state changes, so e.NewValue gives the new state; only
			// Checked is written as "true".
			Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigS88.RootKey, ((ECoSS88)m_CheckedListBox_S88.Items[e.Index]).ID.ToString());
			conf.SetValue("Visible", e.NewValue == CheckState.Checked ? "true" : "false");
		}
		private void Konfiguration_S88AuswahlForm_Load(object sender, System.EventArgs e)
		{
			// Anzeige vorbelegen
			Initialize();
		}
		#endregion
	}
}
