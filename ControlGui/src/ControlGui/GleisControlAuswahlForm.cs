/*
 * Shows a borderless popup at a given screen point with one image button per state of a
 * GleisplanControl, laid out side by side, and reports which button was clicked. The constructor
 * stores the image directory and control, runs the designer setup, places the form, and then calls
 * Init, which builds the buttons and tracks the total width and the tallest height. The Load
 * handler sizes the form from those two values. A click stores the button's position in Result and
 * closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ElbeVel;

using ECoSObj;

namespace ControlGui
{
	/// <summary>
	/// Zusammenfassung für GleisControlAuswahlForm.
	/// </summary>
	public class GleisControlAuswahlForm : System.Windows.Forms.Form
	{
		private string m_DataDirectoryGleisobjekteBilder;

		private System.ComponentModel.Container components;

		private GleisplanControl m_Control;

		private Button[] m_Buttons;

		private int m_Result;

		private int m_Width;
		private int m_HeightMax;

		public int Result
		{
			get { return m_Result; }
		}

		private void Init()
		{
			m_Width = 0;
			// Starting at 10 keeps the form at least 10 pixels high, even when no button is
			// taller.
			m_HeightMax = 10;
			int i = 0;
			m_Buttons = new Button[m_Control.States.Length];
			foreach (byte state in m_Control.States)
			{
				m_Buttons[i] = new Button();
				GPObject zielArtikel = ECoSSchaltartikel.GetObject(m_Control.Type);
				// States are numbered from 1, so the index is made zero-based so that the
				// inversion flags can swap bit pairs. For example, with both flags set, state 1
				// gives index 0, flips to 1, then to 3, and the final increment selects image 4.
				int index = state - 1;
				if (m_Control.SchaltArtikelInvers_01)
				{
					if ((index & 0x01) > 0)
						index--;
					else
						index++;
				}
				if (m_Control.SchaltArtikelInvers_23)
				{
					if ((index & 0x02) > 0)
						index -= 2;
					else
						index += 2;
				}
				index++;
				Image image = ImageHelper.GleisplanBild(m_DataDirectoryGleisobjekteBilder, zielArtikel.FilenameMask, 0, index);
				// A missing image is replaced by a blank 10x10 bitmap so the button still gets a
				// size and a place in the row.
				if (image == null)
					image = new Bitmap(10, 10);
				image.RotateFlip(m_Control.RotateFlip);
				m_Buttons[i].Image = image;
				m_Buttons[i].ImageAlign = ContentAlignment.MiddleCenter; 
				// Adds 5 pixels to each side of the image so the button border does not cover it.
				m_Buttons[i].Size = new Size(image.Size.Width + 5, image.Size.Height + 5);
				m_Buttons[i].Location = new Point(m_Width, 0);
				m_Width += m_Buttons[i].Size.Width;
				if (m_Buttons[i].Size.Height > m_HeightMax)
					m_HeightMax = m_Buttons[i].Size.Height;
				m_Buttons[i].Click += new EventHandler(button_Click);
				this.Controls.Add(m_Buttons[i]);
				i++;
			}
		}

		public GleisControlAuswahlForm(string dataDirectoryGleisobjekteBilder, GleisplanControl control, Point location)
		{
			m_DataDirectoryGleisobjekteBilder = dataDirectoryGleisobjekteBilder;
			m_Control = control;
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			this.Location = location;
			Init();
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(264, 141);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "GleisControlAuswahlForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Auswahl";
			this.Load += new System.EventHandler(this.GleisControlAuswahlForm_Load);
			this.Deactivate += new System.EventHandler(this.GleisControlAuswahlForm_Deactivate);
		}
		#endregion

		private void button_Click(object sender, EventArgs e)
		{
			int i = 0;
			foreach (Button button in m_Buttons)
			{
				if (sender == button)
				{
					// Result is the button's position in the States array, not the state value
					// itself.
					m_Result = i;
 					this.DialogResult = DialogResult.OK;
					break;
				}
				i++;
			}
		}

		private void GleisControlAuswahlForm_Load(object sender, EventArgs e)
		{
			// Replaces the designer's 264x141 client size with the width of the button row and the
			// tallest button's height.
			this.Size = new Size(m_Width, m_HeightMax);
		}

		private void GleisControlAuswahlForm_Deactivate(object sender, EventArgs e)
		{
		}
	}
}
