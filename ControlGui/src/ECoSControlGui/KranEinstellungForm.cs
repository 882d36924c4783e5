/*
 * Builds a modal settings dialog for one crane entirely in code, fills it from the shared
 * Konfiguration when it is constructed, and writes it back when OK is clicked. InitializeComponent
 * lays the controls out from top to bottom with a running y that each row advances. LoadValues and
 * SaveValues then reach the five movement rows by index, so those controls must exist before
 * either method runs. The locomotive roles are not stored under the crane's keys but as boolean
 * flags in each locomotive's own section, so loading and saving both scan every locomotive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralranor.Log;

using ECoSControl;
using ECosMisc;
using ECoSObj;

namespace ECoSControlGui
{
	/// <summary>
	/// Einstellungen eines Krans: Name, die beiden Loks (Brücke und Haus), je Bewegung Freigabe,
	/// Joystick-Achse und (Haus) Funktion sowie der Joystick-Knopf für F0. Geschrieben werden die
	/// Schlüssel Kran_{i}_*, die KranControlForm liest, und KranBruecke_{i} / KranHaus_{i} der Loks,
	/// nach denen das Hauptfenster die Loks des Krans wählt.
	/// </summary>
	public class KranEinstellungForm : System.Windows.Forms.Form
	{
		#region Members
		/// <summary>
		/// Anzahl der Bewegungen (1 = Brücke, 2-5 = Haus)
		/// </summary>
		private const int ANZAHL_BEWEGUNGEN = 5;

		/// <summary>
		/// Used only by the OK handler to record a failed save.
		/// </summary>
		private ILogger m_Logger = null;
		private Konfiguration m_Konfiguration = null;
		private CGControl m_ECoSControl = null;
		/// <summary>
		/// Zero-based. It goes into every key as is, and plus one into the title and the default
		/// name, so crane 0 shows as "Kran 1".
		/// </summary>
		private int m_Kran;

		private TextBox m_TextBox_Name;
		private ComboBox m_ComboBox_LokBruecke;
		private ComboBox m_ComboBox_LokHaus;
		private CheckBox[] m_CheckBox_Enabled = new CheckBox[ANZAHL_BEWEGUNGEN];
		private ComboBox[] m_ComboBox_Joystick = new ComboBox[ANZAHL_BEWEGUNGEN];
		/// <summary>
		/// Slot 0 stays null because the bridge row gets no function box, and every later use
		/// checks for null first.
		/// </summary>
		private ComboBox[] m_ComboBox_Function = new ComboBox[ANZAHL_BEWEGUNGEN];
		private ComboBox m_ComboBox_F0Joystick;
		private Button m_Button_OK;
		private Button m_Button_Abbrechen;
		#endregion

		#region "C"tors
		/// <param name="kran">Index des Krans, beginnend bei 0</param>
		public KranEinstellungForm(ILogger logger, Konfiguration konfiguration, CGControl ecosControl, int kran)
		{
			m_Logger = logger;
			m_Konfiguration = konfiguration;
			m_ECoSControl = ecosControl;
			m_Kran = kran;

			// InitializeComponent reads m_ECoSControl and m_Kran, and LoadValues needs the
			// controls it creates, so the assignments and both calls must stay in this order.
			InitializeComponent();
			LoadValues();
		}
		#endregion

		#region Controls
		private void InitializeComponent()
		{
			this.SuspendLayout();

			int y = 12;
			m_TextBox_Name = new TextBox();
			AddRow(Localization.GetString("Name"), m_TextBox_Name, 200, ref y);

			m_ComboBox_LokBruecke = CreateComboBox();
			AddRow(Localization.GetString("Lok Brücke"), m_ComboBox_LokBruecke, 200, ref y);
			m_ComboBox_LokHaus = CreateComboBox();
			AddRow(Localization.GetString("Lok Haus"), m_ComboBox_LokHaus, 200, ref y);

			// Lokauswahl: erster Eintrag = keine Lok
			m_ComboBox_LokBruecke.Items.Add("");
			m_ComboBox_LokHaus.Items.Add("");
			if (m_ECoSControl != null && m_ECoSControl.ECoSLokList != null)
			{
				foreach (ECoSLok lok in m_ECoSControl.ECoSLokList)
				{
					m_ComboBox_LokBruecke.Items.Add(lok);
					m_ComboBox_LokHaus.Items.Add(lok);
				}
			}

			y += 8;
			AddHeader(Localization.GetString("Bewegung"), 12, y);
			AddHeader(Localization.GetString("Joystick"), 170, y);
			AddHeader(Localization.GetString("Funktion"), 300, y);
			y += 22;

			object[] achsen = new object[] { "",
				Localization.GetString("X-Achse"), Localization.GetString("Y-Achse"), Localization.GetString("Z-Achse"),
				Localization.GetString("RX-Achse"), Localization.GetString("RY-Achse"), Localization.GetString("RZ-Achse"),
				Localization.GetString("Slider1"), Localization.GetString("Slider2") };

			for (int i = 0; i < ANZAHL_BEWEGUNGEN; i++)
			{
				m_CheckBox_Enabled[i] = new CheckBox();
				m_CheckBox_Enabled[i].Text = string.Format(Localization.GetString(i == 0 ? "Bewegung {0} (Brücke)" : "Bewegung {0} (Haus)"), i + 1);
				m_CheckBox_Enabled[i].Location = new Point(12, y);
				m_CheckBox_Enabled[i].Size = new Size(150, 20);
				this.Controls.Add(m_CheckBox_Enabled[i]);

				m_ComboBox_Joystick[i] = CreateComboBox();
				m_ComboBox_Joystick[i].Items.AddRange(achsen);
				m_ComboBox_Joystick[i].Location = new Point(170, y);
				m_ComboBox_Joystick[i].Size = new Size(120, 20);
				this.Controls.Add(m_ComboBox_Joystick[i]);

				// Die Brücke fährt ohne Funktion
				if (i > 0)
				{
					m_ComboBox_Function[i] = CreateComboBox();
					m_ComboBox_Function[i].Items.AddRange(new object[] { "", "F1", "F2", "F3", "F4" });
					m_ComboBox_Function[i].Location = new Point(300, y);
					m_ComboBox_Function[i].Size = new Size(80, 20);
					this.Controls.Add(m_ComboBox_Function[i]);
				}
				y += 28;
			}

			y += 4;
			m_ComboBox_F0Joystick = CreateComboBox();
			m_ComboBox_F0Joystick.Items.AddRange(new object[] { "", "Button1", "Button2", "Button3", "Button4" });
			AddRow(Localization.GetString("Joystick-Knopf F0"), m_ComboBox_F0Joystick, 120, ref y);

			y += 8;
			m_Button_OK = new Button();
			m_Button_OK.Text = Localization.GetString("OK");
			m_Button_OK.Location = new Point(210, y);
			m_Button_OK.Size = new Size(80, 24);
			m_Button_OK.Click += new EventHandler(m_Button_OK_Click);
			this.Controls.Add(m_Button_OK);

			m_Button_Abbrechen = new Button();
			m_Button_Abbrechen.Text = Localization.GetString("Abbrechen");
			m_Button_Abbrechen.DialogResult = DialogResult.Cancel;
			m_Button_Abbrechen.Location = new Point(300, y);
			m_Button_Abbrechen.Size = new Size(80, 24);
			this.Controls.Add(m_Button_Abbrechen);

			this.AcceptButton = m_Button_OK;
			this.CancelButton = m_Button_Abbrechen;
			this.ClientSize = new Size(394, y + 36);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = string.Format(Localization.GetString("Kran {0} Einstellungen"), m_Kran + 1);

			this.ResumeLayout(false);
		}

		private static ComboBox CreateComboBox()
		{
			ComboBox comboBox = new ComboBox();
			// DropDownList makes the box selection-only, so SelectedItem is always one of the
			// added entries, or null when nothing is selected.
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			return comboBox;
		}

		private void AddHeader(string text, int x, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Font = new Font(this.Font, FontStyle.Bold);
			label.Location = new Point(x, y);
			label.Size = new Size(120, 20);
			this.Controls.Add(label);
		}

		private void AddRow(string text, Control control, int width, ref int y)
		{
			Label label = new Label();
			label.Text = text;
			// The label sits 3 pixels lower than its control so that both texts line up, and each
			// row then moves y down by 28.
			label.Location = new Point(12, y + 3);
			label.Size = new Size(150, 20);
			this.Controls.Add(label);

			control.Location = new Point(170, y);
			control.Size = new Size(width, 20);
			this.Controls.Add(control);
			y += 28;
		}
		#endregion

		#region Werte
		/// <summary>
		/// Konfiguration einer Lok (Abschnitt Root.Lok.&lt;id&gt;), wie das Hauptfenster sie liest
		/// </summary>
		private Konfiguration KonfigLok(ECoSLok lok)
		{
			// The section name is the locomotive's ID as text under the root key of KonfigLok, so
			// each locomotive keeps its own flags.
			return new Konfiguration(m_Konfiguration.KonfigLok.RootKey, lok.ID.ToString());
		}

		private static void SelectItem(ComboBox comboBox, string value)
		{
			int index = comboBox.Items.IndexOf(value);
			// A stored value that is not in the list falls back to index 0, the empty entry. For
			// example, a saved axis name whose localized text has since changed selects nothing.
			comboBox.SelectedIndex = index > -1 ? index : 0;
		}

		private void LoadValues()
		{
			m_TextBox_Name.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", m_Kran), string.Format("Kran {0}", m_Kran + 1));

			m_ComboBox_LokBruecke.SelectedIndex = 0;
			m_ComboBox_LokHaus.SelectedIndex = 0;
			// Index 0 is the empty entry, so the scan starts at 1, where every item is an ECoSLok.
			// If several locomotives carry the flag, the last one in list order wins.
			for (int i = 1; i < m_ComboBox_LokBruecke.Items.Count; i++)
			{
				ECoSLok lok = (ECoSLok)m_ComboBox_LokBruecke.Items[i];
				Konfiguration konfigLok = KonfigLok(lok);
				if (konfigLok.GetValueBoolean(string.Format("KranBruecke_{0}", m_Kran), false))
					m_ComboBox_LokBruecke.SelectedIndex = i;
				if (konfigLok.GetValueBoolean(string.Format("KranHaus_{0}", m_Kran), false))
					m_ComboBox_LokHaus.SelectedIndex = i;
			}

			for (int i = 0; i < ANZAHL_BEWEGUNGEN; i++)
			{
				// A movement without a stored key defaults to enabled.
				m_CheckBox_Enabled[i].Checked = m_Konfiguration.GetValueBoolean(string.Format("Kran_{0}_{1}_Function_Enabled", m_Kran, i + 1), true);
				SelectItem(m_ComboBox_Joystick[i], m_Konfiguration.GetValueString(string.Format("Kran_{0}_{1}_Joystick", m_Kran, i + 1), ""));
				if (m_ComboBox_Function[i] != null)
				{
					SelectItem(m_ComboBox_Function[i], m_Konfiguration.GetValueString(string.Format("Kran_{0}_{1}_Function", m_Kran, i + 1), ""));
				}
			}
			SelectItem(m_ComboBox_F0Joystick, m_Konfiguration.GetValueString(string.Format("Kran_{0}_F0_Joystick", m_Kran), ""));
		}

		private void SaveValues()
		{
			m_Konfiguration.SetValue(string.Format("Kran_{0}_Name", m_Kran), m_TextBox_Name.Text);

			// Genau eine Lok je Rolle und Kran
			for (int i = 1; i < m_ComboBox_LokBruecke.Items.Count; i++)
			{
				// Every locomotive is written, with true only for the selected one, so picking the
				// empty entry at index 0 clears the flag on all of them. Both boxes hold the same
				// locomotives in the same order, so one index serves both roles.
				ECoSLok lok = (ECoSLok)m_ComboBox_LokBruecke.Items[i];
				Konfiguration konfigLok = KonfigLok(lok);
				konfigLok.SetValue(string.Format("KranBruecke_{0}", m_Kran), m_ComboBox_LokBruecke.SelectedIndex == i ? "true" : "false");
				konfigLok.SetValue(string.Format("KranHaus_{0}", m_Kran), m_ComboBox_LokHaus.SelectedIndex == i ? "true" : "false");
			}

			for (int i = 0; i < ANZAHL_BEWEGUNGEN; i++)
			{
				m_Konfiguration.SetValue(string.Format("Kran_{0}_{1}_Function_Enabled", m_Kran, i + 1), m_CheckBox_Enabled[i].Checked ? "true" : "false");
				// The empty entry is stored as an empty string, which SelectItem maps back to
				// index 0 on the next load.
				m_Konfiguration.SetValue(string.Format("Kran_{0}_{1}_Joystick", m_Kran, i + 1), m_ComboBox_Joystick[i].SelectedItem);
				if (m_ComboBox_Function[i] != null)
				{
					m_Konfiguration.SetValue(string.Format("Kran_{0}_{1}_Function", m_Kran, i + 1), m_ComboBox_Function[i].SelectedItem);
				}
			}
			m_Konfiguration.SetValue(string.Format("Kran_{0}_F0_Joystick", m_Kran), m_ComboBox_F0Joystick.SelectedItem);
		}

		private void m_Button_OK_Click(object sender, EventArgs e)
		{
			try
			{
				// DialogResult is set only after the save succeeds, so on an exception the dialog
				// stays open, and keys written before the failure are not undone.
				SaveValues();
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
