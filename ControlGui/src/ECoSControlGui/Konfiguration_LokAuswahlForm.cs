/*
 * Lets the user choose, for each of six loco groups, which locomotives from the ECoS loco list are
 * shown. Each choice is stored as a Visible_0 to Visible_5 entry in a per-loco configuration node
 * under the KonfigLok root key. The constructor names the six groups from configuration. Load
 * checks the alphabetical radio button, whose CheckedChanged handler calls Initialize to fill all
 * six CheckedListBoxes with the same locos in the same order. Every ItemCheck handler writes the
 * new state at once, so there is no separate save step.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Ralranor.Log;

using ECoSControl;
using ECoSObj;
using ECoSCom;
using ControlGuiConst;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für Konfiguration_LokAuswahlForm.
	/// </summary>
	public class Konfiguration_LokAuswahlForm : System.Windows.Forms.Form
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
		/// Anzeige möglicher Lokomotiven
		/// </summary>
		private System.Windows.Forms.CheckedListBox m_CheckedListBox_Lokomotive2;
		/// <summary>
		/// The six lists hold the same items in the same order. List n reads and writes
		/// Visible_(n-1), so an index in one list refers to the same loco in every list.
		/// </summary>
		private System.Windows.Forms.CheckedListBox m_CheckedListBox_Lokomotive3;
		private System.Windows.Forms.CheckedListBox m_CheckedListBox_Lokomotive4;
		private System.Windows.Forms.CheckedListBox m_CheckedListBox_Lokomotive5;
		private System.Windows.Forms.CheckedListBox m_CheckedListBox_Lokomotive1;
		/// <summary>
		/// The checked one of these two sets how Initialize sorts: 0 sorts by name, 1 sorts by
		/// address.
		/// </summary>
		private System.Windows.Forms.RadioButton m_RadioButton_Addresse;
		private System.Windows.Forms.RadioButton m_RadioButton_Alpha;
		/// <summary>
		/// Label für Gruppe 1
		/// </summary>
		private System.Windows.Forms.Label m_Label_Gruppe1;
		/// <summary>
		/// Label n shows the configured name Lok_Gruppe_(n-1)_Name, which the constructor sets.
		/// </summary>
		private System.Windows.Forms.Label m_Label_Gruppe2;
		private System.Windows.Forms.Label m_Label_Gruppe3;
		private System.Windows.Forms.Label m_Label_Gruppe4;
		private System.Windows.Forms.Label m_Label_Gruppe5;
		private System.Windows.Forms.Label m_Label_Gruppe6;
		private System.Windows.Forms.CheckedListBox m_CheckedListBox_Lokomotive6;
		#endregion

		#region Designer
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region "C-Tors"
		/// <summary>
		/// Stores the collaborators and sets the group captions; the lists stay empty until the
		/// Load event.
		/// </summary>
		public Konfiguration_LokAuswahlForm(ILogger logger, CGControl ecosControl, Konfiguration konfiguration)
		{
			m_Logger = logger; // Logger

			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		
            // Variablen vorbelegen
			m_ECoSControl = ecosControl;
			// From here on m_Konfiguration is dereferenced without a check, by the captions below
			// and by every ItemCheck handler.
			m_Konfiguration = konfiguration;
			// Textboxen
			m_Label_Gruppe1.Text = m_Konfiguration.GetValueString("Lok_Gruppe_0_Name", "Gruppe 1");
			// Configuration keys count from 0 while the default captions count from 1, so
			// Lok_Gruppe_1_Name feeds the second label with the fallback "Gruppe 2".
			m_Label_Gruppe2.Text = m_Konfiguration.GetValueString("Lok_Gruppe_1_Name", "Gruppe 2");
			m_Label_Gruppe3.Text = m_Konfiguration.GetValueString("Lok_Gruppe_2_Name", "Gruppe 3");
			m_Label_Gruppe4.Text = m_Konfiguration.GetValueString("Lok_Gruppe_3_Name", "Gruppe 4");
			m_Label_Gruppe5.Text = m_Konfiguration.GetValueString("Lok_Gruppe_4_Name", "Gruppe 5");
			m_Label_Gruppe6.Text = m_Konfiguration.GetValueString("Lok_Gruppe_5_Name", "Gruppe 6");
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Konfiguration_LokAuswahlForm));
			this.m_CheckedListBox_Lokomotive2 = new System.Windows.Forms.CheckedListBox();
			this.m_CheckedListBox_Lokomotive3 = new System.Windows.Forms.CheckedListBox();
			this.m_CheckedListBox_Lokomotive4 = new System.Windows.Forms.CheckedListBox();
			this.m_CheckedListBox_Lokomotive5 = new System.Windows.Forms.CheckedListBox();
			this.m_CheckedListBox_Lokomotive1 = new System.Windows.Forms.CheckedListBox();
			this.m_RadioButton_Addresse = new System.Windows.Forms.RadioButton();
			this.m_RadioButton_Alpha = new System.Windows.Forms.RadioButton();
			this.m_Label_Gruppe1 = new System.Windows.Forms.Label();
			this.m_Label_Gruppe2 = new System.Windows.Forms.Label();
			this.m_Label_Gruppe3 = new System.Windows.Forms.Label();
			this.m_Label_Gruppe4 = new System.Windows.Forms.Label();
			this.m_Label_Gruppe5 = new System.Windows.Forms.Label();
			this.m_Label_Gruppe6 = new System.Windows.Forms.Label();
			this.m_CheckedListBox_Lokomotive6 = new System.Windows.Forms.CheckedListBox();
			this.SuspendLayout();
			// 
			// m_CheckedListBox_Lokomotive2
			// 
			resources.ApplyResources(this.m_CheckedListBox_Lokomotive2, "m_CheckedListBox_Lokomotive2");
			this.m_CheckedListBox_Lokomotive2.Name = "m_CheckedListBox_Lokomotive2";
			this.m_CheckedListBox_Lokomotive2.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_Lokomotive2_ItemCheck);
			// 
			// m_CheckedListBox_Lokomotive3
			// 
			resources.ApplyResources(this.m_CheckedListBox_Lokomotive3, "m_CheckedListBox_Lokomotive3");
			this.m_CheckedListBox_Lokomotive3.Name = "m_CheckedListBox_Lokomotive3";
			this.m_CheckedListBox_Lokomotive3.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_Lokomotive3_ItemCheck);
			// 
			// m_CheckedListBox_Lokomotive4
			// 
			resources.ApplyResources(this.m_CheckedListBox_Lokomotive4, "m_CheckedListBox_Lokomotive4");
			this.m_CheckedListBox_Lokomotive4.Name = "m_CheckedListBox_Lokomotive4";
			this.m_CheckedListBox_Lokomotive4.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_Lokomotive4_ItemCheck);
			// 
			// m_CheckedListBox_Lokomotive5
			// 
			resources.ApplyResources(this.m_CheckedListBox_Lokomotive5, "m_CheckedListBox_Lokomotive5");
			this.m_CheckedListBox_Lokomotive5.Name = "m_CheckedListBox_Lokomotive5";
			this.m_CheckedListBox_Lokomotive5.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_Lokomotive5_ItemCheck);
			// 
			// m_CheckedListBox_Lokomotive1
			// 
			resources.ApplyResources(this.m_CheckedListBox_Lokomotive1, "m_CheckedListBox_Lokomotive1");
			this.m_CheckedListBox_Lokomotive1.Name = "m_CheckedListBox_Lokomotive1";
			this.m_CheckedListBox_Lokomotive1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_Lokomotive1_ItemCheck);
			// 
			// m_RadioButton_Addresse
			// 
			resources.ApplyResources(this.m_RadioButton_Addresse, "m_RadioButton_Addresse");
			this.m_RadioButton_Addresse.Name = "m_RadioButton_Addresse";
			this.m_RadioButton_Addresse.CheckedChanged += new System.EventHandler(this.m_RadioButton_Addresse_CheckedChanged);
			// 
			// m_RadioButton_Alpha
			// 
			resources.ApplyResources(this.m_RadioButton_Alpha, "m_RadioButton_Alpha");
			this.m_RadioButton_Alpha.Name = "m_RadioButton_Alpha";
			this.m_RadioButton_Alpha.CheckedChanged += new System.EventHandler(this.m_RadioButton_Alpha_CheckedChanged);
			// 
			// m_Label_Gruppe1
			// 
			resources.ApplyResources(this.m_Label_Gruppe1, "m_Label_Gruppe1");
			this.m_Label_Gruppe1.Name = "m_Label_Gruppe1";
			// 
			// m_Label_Gruppe2
			// 
			resources.ApplyResources(this.m_Label_Gruppe2, "m_Label_Gruppe2");
			this.m_Label_Gruppe2.Name = "m_Label_Gruppe2";
			// 
			// m_Label_Gruppe3
			// 
			resources.ApplyResources(this.m_Label_Gruppe3, "m_Label_Gruppe3");
			this.m_Label_Gruppe3.Name = "m_Label_Gruppe3";
			// 
			// m_Label_Gruppe4
			// 
			resources.ApplyResources(this.m_Label_Gruppe4, "m_Label_Gruppe4");
			this.m_Label_Gruppe4.Name = "m_Label_Gruppe4";
			// 
			// m_Label_Gruppe5
			// 
			resources.ApplyResources(this.m_Label_Gruppe5, "m_Label_Gruppe5");
			this.m_Label_Gruppe5.Name = "m_Label_Gruppe5";
			// 
			// m_Label_Gruppe6
			// 
			resources.ApplyResources(this.m_Label_Gruppe6, "m_Label_Gruppe6");
			this.m_Label_Gruppe6.Name = "m_Label_Gruppe6";
			// 
			// m_CheckedListBox_Lokomotive6
			// 
			resources.ApplyResources(this.m_CheckedListBox_Lokomotive6, "m_CheckedListBox_Lokomotive6");
			this.m_CheckedListBox_Lokomotive6.Name = "m_CheckedListBox_Lokomotive6";
			this.m_CheckedListBox_Lokomotive6.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_Lokomotive6_ItemCheck);
			// 
			// Konfiguration_LokAuswahlForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_Label_Gruppe6);
			this.Controls.Add(this.m_CheckedListBox_Lokomotive6);
			this.Controls.Add(this.m_Label_Gruppe5);
			this.Controls.Add(this.m_Label_Gruppe4);
			this.Controls.Add(this.m_Label_Gruppe3);
			this.Controls.Add(this.m_Label_Gruppe2);
			this.Controls.Add(this.m_Label_Gruppe1);
			this.Controls.Add(this.m_RadioButton_Addresse);
			this.Controls.Add(this.m_RadioButton_Alpha);
			this.Controls.Add(this.m_CheckedListBox_Lokomotive1);
			this.Controls.Add(this.m_CheckedListBox_Lokomotive5);
			this.Controls.Add(this.m_CheckedListBox_Lokomotive4);
			this.Controls.Add(this.m_CheckedListBox_Lokomotive3);
			this.Controls.Add(this.m_CheckedListBox_Lokomotive2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Konfiguration_LokAuswahlForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.Konfiguration_LokAuswahlForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Initialisierung der Anzeige
		/// <summary>
		/// Initialisieren der Anzeige
		/// </summary>
		/// <param name="type">Umschalter, ob nach Namen oder nach Lok-Adresse sortiert wird</param>
		/// <returns>true, wenn alles OK ist, sonst false</returns>
		private bool Initialize(int type)
		{
			try
			{
				// The finally block restores the default cursor even when filling the lists
				// throws.
				Cursor.Current = Cursors.WaitCursor;

				// Anzeige löschen
				m_CheckedListBox_Lokomotive1.Items.Clear();
				// The lists are emptied first because Initialize runs again on every change of
				// sort order. For a type other than 0 or 1 nothing is added, so they stay empty.
				m_CheckedListBox_Lokomotive2.Items.Clear();
				m_CheckedListBox_Lokomotive3.Items.Clear();
				m_CheckedListBox_Lokomotive4.Items.Clear();
				m_CheckedListBox_Lokomotive5.Items.Clear();
				m_CheckedListBox_Lokomotive6.Items.Clear();

				// Sortierung herstellen
				if (m_ECoSControl != null)
				{
					// Each entry is a sort key, a space and the loco ID. After sorting, the ID
					// after the last space links the entry back to its ECoSLok.
					ArrayList alList = new ArrayList(); // temp. Liste zum sortieren
					int index;
					if (type == 0)
					{ // Liste sortieren nach Lok-Namen
						index = 0;
						foreach (ECoSLok ecosLok in m_ECoSControl.ECoSLokList)
						{
							// The ID goes last so that a description containing spaces does not
							// hide it from the LastIndexOf lookup below.
							alList.Add(string.Format("{0} {1}", ecosLok.Description, ecosLok.ID));
							index++;
						}
					}
					else if (type == 1)
					{ // Liste sortieren nach Adressen
						index = 0;
						foreach (ECoSLok ecosLok in m_ECoSControl.ECoSLokList)
						{
							// Address times 100, minus 1 for a multi-traction, places a
							// multi-traction directly before a single loco with the same address:
							// address 3 gives 300, a multi-traction with address 3 gives 299.
							int address = ecosLok.IsMultiTraktion ? ecosLok.Address * 100 - 1 : ecosLok.Address * 100;
							// Zero-padding to 10 digits makes string order match numeric order:
							// "0000000299" sorts before "0000001200", while unpadded "1200" would
							// sort before "299".
							alList.Add(string.Format("{0} {1}", address.ToString().PadLeft(10, '0'), ecosLok.ID));
							index++;
						}
					}
					alList.Sort();
					foreach (Object o in alList)
					{  // sortierte Liste durchgehen und ... 
						try
						{
							int id = -1;
							// The substring keeps the leading space, which int.Parse accepts as
							// leading white space. An entry without a space keeps id -1 and
							// matches no loco. An unparsable tail throws into the inner catch,
							// which skips only that entry.
							if (((string)o).LastIndexOf(" ") > -1)
							{
								id = int.Parse(((string)o).Substring(((string)o).LastIndexOf(" ")));
							}
							// The loco list is searched once per sorted entry, so the cost grows
							// with the square of the number of locos.
							foreach (ECoSLok ecosLok in m_ECoSControl.ECoSLokList)
							{ //... aus der ECoSLokliste herauslesen vervollständigen und in Anzeige schreiben.
								if (ecosLok.ID == id)
								{
									// Each loco has its own configuration node under the KonfigLok
									// root, named by its ID; the ItemCheck handlers rebuild the
									// same node.
									Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ecosLok.ID.ToString());
									// The same ECoSLok object goes into all six lists, each
									// checked from its own Visible_n flag.
									m_CheckedListBox_Lokomotive1.Items.Add(ecosLok, conf.GetValueBoolean("Visible_0"));
									m_CheckedListBox_Lokomotive2.Items.Add(ecosLok, conf.GetValueBoolean("Visible_1"));
									m_CheckedListBox_Lokomotive3.Items.Add(ecosLok, conf.GetValueBoolean("Visible_2"));
									m_CheckedListBox_Lokomotive4.Items.Add(ecosLok, conf.GetValueBoolean("Visible_3"));
									m_CheckedListBox_Lokomotive5.Items.Add(ecosLok, conf.GetValueBoolean("Visible_4"));
									m_CheckedListBox_Lokomotive6.Items.Add(ecosLok, conf.GetValueBoolean("Visible_5"));
									break;
								}
							}
						}
						catch (Exception ex)
						{
							// A failure on one entry is logged, and the remaining entries are
							// still added.
							m_Logger.AddException(LogLevel.Error, ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			// Returns true even after a logged exception; the callers ignore the result.
			return true;
		}
		#endregion

		#region Events
		/// <summary>
		/// Checking the radio button raises its CheckedChanged event, which fills the lists for the
		/// first time.
		/// </summary>
		private void Konfiguration_LokAuswahlForm_Load(object sender, System.EventArgs e)
		{
			// setze Radiobutton "Alpha" aktiv
			m_RadioButton_Alpha.Checked = true;
		}
		#region Listbox Gruppe 1
		private void m_CheckedListBox_Lokomotive1_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{ // Konfiguration schreiben wenn Lok im Status geändert wird.
			// ItemCheck fires before the state changes, so the new state comes from e.NewValue;
			// any value other than Checked, Indeterminate included, is written as "false". The
			// cast holds because Initialize adds only ECoSLok objects.
			Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ((ECoSLok)m_CheckedListBox_Lokomotive1.Items[e.Index]).ID.ToString());
			conf.SetValue("Visible_0", e.NewValue == CheckState.Checked ? "true" : "false");
		}
		#endregion
		#region Listbox Gruppe 2
		private void m_CheckedListBox_Lokomotive2_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{ // Konfiguration schreiben wenn Lok im Status geändert wird.
			// Writes Visible_1, the key Initialize reads for this list.
			Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ((ECoSLok)m_CheckedListBox_Lokomotive2.Items[e.Index]).ID.ToString());
			conf.SetValue("Visible_1", e.NewValue == CheckState.Checked ? "true" : "false");
		}
		#endregion
		#region Listbox Gruppe 3
		private void m_CheckedListBox_Lokomotive3_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{ // Konfiguration schreiben wenn Lok im Status geändert wird.
			// Writes Visible_2, the key Initialize reads for this list.
			Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ((ECoSLok)m_CheckedListBox_Lokomotive3.Items[e.Index]).ID.ToString());
			conf.SetValue("Visible_2", e.NewValue == CheckState.Checked ? "true" : "false");
		}
		#endregion
		#region Listbox Gruppe 4
		private void m_CheckedListBox_Lokomotive4_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{ // Konfiguration schreiben wenn Lok im Status geändert wird.
			// Writes Visible_3, the key Initialize reads for this list.
			Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ((ECoSLok)m_CheckedListBox_Lokomotive4.Items[e.Index]).ID.ToString());
			conf.SetValue("Visible_3", e.NewValue == CheckState.Checked ? "true" : "false");
		}
		#endregion
		#region Listbox Gruppe 5
		private void m_CheckedListBox_Lokomotive5_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{ // Konfiguration schreiben wenn Lok im Status geändert wird.
			// Writes Visible_4, the key Initialize reads for this list.
			Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ((ECoSLok)m_CheckedListBox_Lokomotive5.Items[e.Index]).ID.ToString());
			conf.SetValue("Visible_4", e.NewValue == CheckState.Checked ? "true" : "false");
		}
		#endregion
		#region Listbox Gruppe 6
		private void m_CheckedListBox_Lokomotive6_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{ // Konfiguration schreiben wenn Lok im Status geändert wird.
			// Writes Visible_5, the key Initialize reads for this list.
			Konfiguration conf = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, ((ECoSLok)m_CheckedListBox_Lokomotive6.Items[e.Index]).ID.ToString());
			conf.SetValue("Visible_5", e.NewValue == CheckState.Checked ? "true" : "false");
		}
		#endregion
		#region Radiobutton
		/// <summary>
		/// When the selection moves, both radio buttons raise CheckedChanged, the cleared one
		/// included. The Checked test lets only the newly selected button rebuild the lists.
		/// </summary>
		private void m_RadioButton_Alpha_CheckedChanged(object sender, System.EventArgs e)
		{ // Anzeige alphabetisch
			if (m_RadioButton_Alpha.Checked)
			{
				Initialize(0);
			}
		}
		private void m_RadioButton_Addresse_CheckedChanged(object sender, System.EventArgs e)
		{ // Anzeige numerisch
			if (m_RadioButton_Addresse.Checked)
			{
				Initialize(1);
			}
		}
		#endregion
		#endregion
	}
}
