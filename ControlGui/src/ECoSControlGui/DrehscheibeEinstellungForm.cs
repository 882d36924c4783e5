/*
 * Shows a modal settings dialog for the turntable: it builds a protocol list, four address boxes
 * and a 6-by-8 grid of 48 track boxes, fills them from the KonfigDrehscheibe section, and on OK
 * writes the trimmed texts back. Cancel closes without saving; a failed save is logged and shown,
 * and the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralranor.Log;

using ECoSControl;
using ECosMisc;

namespace ECoSControlGui
{
	/// <summary>
	/// Einstellungen der Drehscheibe: Protokoll, Decoderadressen für Licht, Richtung, Drehen und
	/// Schritt sowie die Schaltbefehle der 48 Gleisabgänge (Abschnitt Root.Drehscheibe, gelesen von
	/// DrehscheibeControlForm).
	/// </summary>
	public class DrehscheibeEinstellungForm : System.Windows.Forms.Form
	{
		#region Members
		/// <summary>
		/// Anzahl der Gleisabgänge
		/// </summary>
		private const int ANZAHL_GLEISE = 48;

		private ILogger m_Logger = null;
		private Konfiguration m_Konfiguration = null;
		private CGControl m_ECoSControl = null;

		private ComboBox m_ComboBox_Protocol;
		private TextBox m_TextBox_Light;
		private TextBox m_TextBox_Direction;
		private TextBox m_TextBox_Turn;
		private TextBox m_TextBox_Step;
		/// <summary>
		/// InitializeComponent fills every slot, and LoadValues and SaveValues index all 48, so
		/// they rely on that.
		/// </summary>
		private TextBox[] m_TextBox_Gleis = new TextBox[ANZAHL_GLEISE];
		private Button m_Button_OK;
		private Button m_Button_Abbrechen;
		#endregion

		#region "C"tors
		public DrehscheibeEinstellungForm(ILogger logger, Konfiguration konfiguration, CGControl ecosControl)
		{
			m_Logger = logger;
			m_Konfiguration = konfiguration;
			m_ECoSControl = ecosControl;

			InitializeComponent();
			// Must follow InitializeComponent, because it writes into the controls built there.
			LoadValues();
		}
		#endregion

		#region Controls
		private void InitializeComponent()
		{
			this.SuspendLayout();

			int y = 12;
			m_ComboBox_Protocol = new ComboBox();
			m_ComboBox_Protocol.DropDownStyle = ComboBoxStyle.DropDownList;
			m_ComboBox_Protocol.Items.AddRange(new object[] { "DCC", "MOT" });
			AddRow(Localization.GetString("Protokoll"), m_ComboBox_Protocol, ref y);

			m_TextBox_Light = new TextBox();
			AddRow(Localization.GetString("Adresse Licht"), m_TextBox_Light, ref y);
			m_TextBox_Direction = new TextBox();
			AddRow(Localization.GetString("Adresse Richtung"), m_TextBox_Direction, ref y);
			m_TextBox_Turn = new TextBox();
			AddRow(Localization.GetString("Adresse Drehen"), m_TextBox_Turn, ref y);
			m_TextBox_Step = new TextBox();
			AddRow(Localization.GetString("Adresse Schritt"), m_TextBox_Step, ref y);

			Label labelGleise = new Label();
			labelGleise.Text = Localization.GetString("Gleisabgänge (Schaltbefehl, z.B. DCC12g)");
			labelGleise.Location = new Point(12, y + 6);
			labelGleise.Size = new Size(560, 20);
			this.Controls.Add(labelGleise);
			y += 30;

			// 48 Gleise in 6 Spalten zu je 8 Zeilen
			for (int i = 0; i < ANZAHL_GLEISE; i++)
			{
				int spalte = i / 8;
				int zeile = i % 8;

				Label label = new Label();
				label.Text = (i + 1).ToString();
				label.TextAlign = ContentAlignment.MiddleRight;
				label.Location = new Point(12 + spalte * 95, y + zeile * 26);
				label.Size = new Size(25, 20);
				this.Controls.Add(label);

				m_TextBox_Gleis[i] = new TextBox();
				m_TextBox_Gleis[i].Location = new Point(40 + spalte * 95, y + zeile * 26);
				m_TextBox_Gleis[i].Size = new Size(62, 20);
				this.Controls.Add(m_TextBox_Gleis[i]);
			}
			y += 8 * 26 + 12;

			m_Button_OK = new Button();
			m_Button_OK.Text = Localization.GetString("OK");
			m_Button_OK.Location = new Point(400, y);
			m_Button_OK.Size = new Size(80, 24);
			m_Button_OK.Click += new EventHandler(m_Button_OK_Click);
			this.Controls.Add(m_Button_OK);

			m_Button_Abbrechen = new Button();
			m_Button_Abbrechen.Text = Localization.GetString("Abbrechen");
			m_Button_Abbrechen.DialogResult = DialogResult.Cancel;
			m_Button_Abbrechen.Location = new Point(490, y);
			m_Button_Abbrechen.Size = new Size(80, 24);
			this.Controls.Add(m_Button_Abbrechen);

			this.AcceptButton = m_Button_OK;
			this.CancelButton = m_Button_Abbrechen;
			this.ClientSize = new Size(584, y + 36);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Localization.GetString("Drehscheibe Einstellungen");

			this.ResumeLayout(false);
		}

		private void AddRow(string text, Control control, ref int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Location = new Point(12, y + 3);
			label.Size = new Size(150, 20);
			this.Controls.Add(label);

			control.Location = new Point(170, y);
			control.Size = new Size(100, 20);
			this.Controls.Add(control);
			// Rows are 28 pixels apart: starting at 12, the five rows sit at 12, 40, 68, 96 and
			// 124, leaving y at 152.
			y += 28;
		}
		#endregion

		#region Werte
		private void LoadValues()
		{
			Konfiguration konfig = m_Konfiguration.KonfigDrehscheibe;
			string protocol = konfig.GetValueString("Protocol", "DCC");
			// A stored protocol other than DCC or MOT is added to the list, so the selection can
			// show it instead of staying empty.
			if (!m_ComboBox_Protocol.Items.Contains(protocol))
			{
				m_ComboBox_Protocol.Items.Add(protocol);
			}
			m_ComboBox_Protocol.SelectedItem = protocol;
			m_TextBox_Light.Text = konfig.GetValueString("Adr_Light", "");
			m_TextBox_Direction.Text = konfig.GetValueString("Adr_Direction", "");
			m_TextBox_Turn.Text = konfig.GetValueString("Adr_Turn", "");
			m_TextBox_Step.Text = konfig.GetValueString("Adr_Step", "");
			for (int i = 0; i < ANZAHL_GLEISE; i++)
			{
				// Track i is stored under key Adr_(i+1), so keys run from Adr_1 to Adr_48.
				m_TextBox_Gleis[i].Text = konfig.GetValueString(string.Format("Adr_{0}", i + 1), "");
			}
		}

		private void SaveValues()
		{
			Konfiguration konfig = m_Konfiguration.KonfigDrehscheibe;
			konfig.SetValue("Protocol", m_ComboBox_Protocol.SelectedItem);
			konfig.SetValue("Adr_Light", m_TextBox_Light.Text.Trim());
			konfig.SetValue("Adr_Direction", m_TextBox_Direction.Text.Trim());
			konfig.SetValue("Adr_Turn", m_TextBox_Turn.Text.Trim());
			konfig.SetValue("Adr_Step", m_TextBox_Step.Text.Trim());
			for (int i = 0; i < ANZAHL_GLEISE; i++)
			{
				konfig.SetValue(string.Format("Adr_{0}", i + 1), m_TextBox_Gleis[i].Text.Trim());
			}
		}

		private void m_Button_OK_Click(object sender, EventArgs e)
		{
			try
			{
				SaveValues();
				// Reached only after saving succeeded; setting it closes the dialog with OK.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
				MessageBox.Show(ex.Message, Localization.GetString("Fehler"));
			}
		}
		#endregion
	}
}
