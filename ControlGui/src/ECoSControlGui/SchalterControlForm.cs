/*
 * Tool-window form without a control box that writes its own size and position to a Konfiguration
 * object whenever it is resized or moved.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für SchalterControlForm.
	/// </summary>
	public class SchalterControlForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Receives the stored values and is written on each Move and Resize while the form is
		/// visible.
		/// </summary>
		private Konfiguration m_KonfigWindows;
		public SchalterControlForm(Konfiguration konfigWindows)
		{
			m_KonfigWindows=konfigWindows;
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchalterControlForm));
			this.SuspendLayout();
			// 
			// SchalterControlForm
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "SchalterControlForm";
			this.Move += new System.EventHandler(this.SchalterControlForm_Move);
			this.Resize += new System.EventHandler(this.SchalterControlForm_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Stores the size under Schalter_W and Schalter_H only while the form is visible, so
		/// changes made while it is hidden leave the stored values untouched.
		/// </summary>
		private void SchalterControlForm_Resize(object sender, System.EventArgs e)
		{
			if(this.Visible)
			{
				m_KonfigWindows.SetValue("Schalter_W", Size.Width);
				m_KonfigWindows.SetValue("Schalter_H", Size.Height);
			}
		}

		private void SchalterControlForm_Move(object sender, System.EventArgs e)
		{
			// Saves the top-left corner under Schalter_X and Schalter_Y, with the same visibility
			// rule as the resize handler.
			if(this.Visible)
			{
				m_KonfigWindows.SetValue("Schalter_X", Location.X);
				m_KonfigWindows.SetValue("Schalter_Y", Location.Y);
			}
		}
	}
}
