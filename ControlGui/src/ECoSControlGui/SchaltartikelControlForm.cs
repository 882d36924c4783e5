/*
 * Shows a borderless tool window and saves its size and position into a Konfiguration object
 * whenever it is resized or moved while visible. The Move and Resize handlers wired in
 * InitializeComponent are the only code that writes to that object.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für SchaltartikelControlForm.
	/// </summary>
	public class SchaltartikelControlForm : System.Windows.Forms.Form
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Shared configuration that receives the window geometry; it is set once in the
		/// constructor.
		/// </summary>
		private Konfiguration m_KonfigWindows;

		public SchaltartikelControlForm(Konfiguration konfigWindows)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			m_KonfigWindows	= konfigWindows;
			// The configuration is stored before this call because this call attaches the handlers
			// that write to it.
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchaltartikelControlForm));
			this.SuspendLayout();
			// 
			// $this
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Font = null;
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.Icon = null;
			this.Name = "SchaltartikelControlForm";
			this.Move += new System.EventHandler(this.SchaltartikelControlForm_Move);
			this.Resize += new System.EventHandler(this.SchaltartikelControlForm_Resize);
			this.ResumeLayout(false);
		}
		#endregion

		private void SchaltartikelControlForm_Resize(object sender, System.EventArgs e)
		{
			// Resize events raised while the form is hidden, such as during setup, are skipped so
			// they cannot overwrite saved values.
			if (Visible)
			{
				m_KonfigWindows.SetValue("Schaltartikel_W", Size.Width);
				m_KonfigWindows.SetValue("Schaltartikel_H", Size.Height);
			}
		}

		private void SchaltartikelControlForm_Move(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				// Position is saved under separate X and Y keys, matching the W and H keys used
				// for size.
				m_KonfigWindows.SetValue("Schaltartikel_X", Location.X);
				m_KonfigWindows.SetValue("Schaltartikel_Y", Location.Y);
			}
		}
	}
}
