/*
 * Edits the list of switching rules shared with the caller. Each rule ties up to 30 conditions on
 * accessories, switches or track sensors to up to 30 delayed actions on accessories, switches or
 * locomotives. The designer code creates the controls, Init gathers them into five row arrays and
 * fills the object lists from the CGControl device lists, and picking a name copies a rule into
 * the rows. Changing an object box refills that row's state list, so loading a rule sets each
 * object before its state. OK and delete change the list first and then rewrite every rule through
 * the INI reader.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;


namespace ElbeVel
{
	/// <summary>
	/// Dialog for editing the switching rules in the list passed in. Each rule has 30 condition
	/// rows (object and state) and 30 action rows (object, state and delay). OK and delete write
	/// the whole list to the INI reader.
	/// </summary>
	public class SchaltbedingungenForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null until the first call to Init. From then on every handler walks these arrays instead
		/// of the numbered fields.
		/// </summary>
		private System.Windows.Forms.ComboBox[]						m_ObjectWenn;
		private System.Windows.Forms.ComboBox[]						m_ZustandWenn;

		private System.Windows.Forms.ComboBox[]						m_ObjectDann;
		private System.Windows.Forms.ComboBox[]						m_ZustandDann;
		/// <summary>
		/// Read through Value, a decimal that the OK handler casts to uint. The designer limits
		/// every delay to 0..60000 in steps of 100.
		/// </summary>
		private System.Windows.Forms.NumericUpDown[]				m_NUDVerzoegerung;

		private System.Windows.Forms.Label							m_Label_Name;
		private System.Windows.Forms.ComboBox						m_ComboBox_Name;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt1;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt2;
		private System.Windows.Forms.Label							m_Label_Dann;
		private System.Windows.Forms.Button							m_Button_Ok;
		/// <summary>
		/// Supplies the device lists that fill the object boxes, and is passed on to
		/// Schaltbedingung for mapping between objects and IDs.
		/// </summary>
		private ECoSControl.CGControl								m_ECoSControl;
		/// <summary>
		/// Every element is cast to Schaltbedingung when read, so only rules may be put into this
		/// list.
		/// </summary>
		private System.Collections.ArrayList						m_Schaltbedingungen;
		private System.Windows.Forms.Button							m_Button_Delete;
		/// <summary>
		/// Written only by Save, which runs after every change to the list.
		/// </summary>
		private Ralranor.Io.IniReader									m_INISchaltbedingung;
		/// <summary>
		/// Saved under the key "active" as 1 or 0, and restored when a rule is picked.
		/// </summary>
		private System.Windows.Forms.CheckBox						m_CheckBox_Active;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt3;
		/// <summary>
		/// Saved under the key "oder" as 1 or 0, the same way as the active flag.
		/// </summary>
		private System.Windows.Forms.CheckBox						m_CheckBox_Oder;

		private System.Windows.Forms.Button							m_Button_Neu;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt4;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt5;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt6;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt7;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt8;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt9;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt10;
		private System.Windows.Forms.Label							m_Label_Verzoegerung;
		private System.Windows.Forms.Label							m_Label_Wenn;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand1;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand2;
		private System.Windows.Forms.Label							m_Label_Zustand2;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt1;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand3;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand4;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand5;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand6;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand7;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand8;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand9;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand10;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung1;

		private System.Windows.Forms.Label							m_Label_Zustand;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt2;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt3;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt4;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt5;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt6;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt7;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand1;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung2;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand2;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung3;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand3;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung4;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand4;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung5;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand5;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung6;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand6;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand7;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand8;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt8;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand9;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt9;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand10;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt10;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung7;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung8;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung9;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung10;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung20;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand20;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt20;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung19;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand19;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt19;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung18;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand18;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt18;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung17;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand17;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt17;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung16;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand16;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt16;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung15;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand15;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt15;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung14;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand14;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt14;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung13;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand13;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt13;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung12;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand12;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt12;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung11;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand20;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt20;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand19;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt19;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand18;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt18;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand17;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt17;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand16;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt16;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand15;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt15;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand14;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt14;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand13;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt13;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand11;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt11;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand12;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt12;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand11;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt11;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung30;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand30;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt30;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung29;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand29;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt29;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung28;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand28;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt28;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung27;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand27;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt27;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung26;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand26;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt26;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung25;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand25;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt25;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung24;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand24;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt24;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung23;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand23;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt23;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung22;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand22;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt22;
		private System.Windows.Forms.NumericUpDown					m_NUD_Verzoegerung21;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand30;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt30;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand29;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt29;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand28;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt28;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand27;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt27;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand26;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt26;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand25;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt25;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand24;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt24;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand23;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt23;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Zustand21;
		private System.Windows.Forms.ComboBox						m_ComboBox_Dann_Objekt21;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand22;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt22;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Zustand21;
		private System.Windows.Forms.ComboBox						m_ComboBox_Wenn_Objekt21;

		/// <summary>
		/// Stays null unless designer components are added, and Dispose checks for that.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Used only to construct new rules in the OK handler.
		/// </summary>
		private ECoSControlGui.Konfiguration						m_Konfiguration;




		#region Properties

		/// <summary>
		/// Returns the list given to the constructor, not a copy, so additions and removals made
		/// here are visible to the caller.
		/// </summary>
		public System.Collections.ArrayList Schaltbedingungen
		{
			get
			{
				return m_Schaltbedingungen;
			}
		}

		#endregion




		#region Private

		/// <summary>
		/// With reinit false, every object list is rebuilt and all fields are cleared. With true,
		/// only the rule names are reloaded and the current selection is kept where possible.
		/// </summary>
		private void Init(bool reinit)
		{
			#region Init Controls

			// The control arrays are built once and then reused by every later call and every
			// handler. Index i matches row i + 1 in the designer and in the INI keys.
			if (m_ObjectWenn == null)
			{
				m_ObjectWenn = new ComboBox[30];
				m_ObjectWenn[0] = m_ComboBox_Wenn_Objekt1;
				m_ObjectWenn[1] = m_ComboBox_Wenn_Objekt2;
				m_ObjectWenn[2] = m_ComboBox_Wenn_Objekt3;
				m_ObjectWenn[3] = m_ComboBox_Wenn_Objekt4;
				m_ObjectWenn[4] = m_ComboBox_Wenn_Objekt5;
				m_ObjectWenn[5] = m_ComboBox_Wenn_Objekt6;
				m_ObjectWenn[6] = m_ComboBox_Wenn_Objekt7;
				m_ObjectWenn[7] = m_ComboBox_Wenn_Objekt8;
				m_ObjectWenn[8] = m_ComboBox_Wenn_Objekt9;
				m_ObjectWenn[9] = m_ComboBox_Wenn_Objekt10;
				m_ObjectWenn[10] = m_ComboBox_Wenn_Objekt11;
				m_ObjectWenn[11] = m_ComboBox_Wenn_Objekt12;
				m_ObjectWenn[12] = m_ComboBox_Wenn_Objekt13;
				m_ObjectWenn[13] = m_ComboBox_Wenn_Objekt14;
				m_ObjectWenn[14] = m_ComboBox_Wenn_Objekt15;
				m_ObjectWenn[15] = m_ComboBox_Wenn_Objekt16;
				m_ObjectWenn[16] = m_ComboBox_Wenn_Objekt17;
				m_ObjectWenn[17] = m_ComboBox_Wenn_Objekt18;
				m_ObjectWenn[18] = m_ComboBox_Wenn_Objekt19;
				m_ObjectWenn[19] = m_ComboBox_Wenn_Objekt20;
				m_ObjectWenn[20] = m_ComboBox_Wenn_Objekt21;
				m_ObjectWenn[21] = m_ComboBox_Wenn_Objekt22;
				m_ObjectWenn[22] = m_ComboBox_Wenn_Objekt23;
				m_ObjectWenn[23] = m_ComboBox_Wenn_Objekt24;
				m_ObjectWenn[24] = m_ComboBox_Wenn_Objekt25;
				m_ObjectWenn[25] = m_ComboBox_Wenn_Objekt26;
				m_ObjectWenn[26] = m_ComboBox_Wenn_Objekt27;
				m_ObjectWenn[27] = m_ComboBox_Wenn_Objekt28;
				m_ObjectWenn[28] = m_ComboBox_Wenn_Objekt29;
				m_ObjectWenn[29] = m_ComboBox_Wenn_Objekt30;
				// The state boxes are bound in the same row order as the object boxes, so
				// m_ObjectWenn[i] and m_ZustandWenn[i] always form one row.
				m_ZustandWenn = new ComboBox[30];
				m_ZustandWenn[0] = m_ComboBox_Wenn_Zustand1;
				m_ZustandWenn[1] = m_ComboBox_Wenn_Zustand2;
				m_ZustandWenn[2] = m_ComboBox_Wenn_Zustand3;
				m_ZustandWenn[3] = m_ComboBox_Wenn_Zustand4;
				m_ZustandWenn[4] = m_ComboBox_Wenn_Zustand5;
				m_ZustandWenn[5] = m_ComboBox_Wenn_Zustand6;
				m_ZustandWenn[6] = m_ComboBox_Wenn_Zustand7;
				m_ZustandWenn[7] = m_ComboBox_Wenn_Zustand8;
				m_ZustandWenn[8] = m_ComboBox_Wenn_Zustand9;
				m_ZustandWenn[9] = m_ComboBox_Wenn_Zustand10;
				m_ZustandWenn[10] = m_ComboBox_Wenn_Zustand11;
				m_ZustandWenn[11] = m_ComboBox_Wenn_Zustand12;
				m_ZustandWenn[12] = m_ComboBox_Wenn_Zustand13;
				m_ZustandWenn[13] = m_ComboBox_Wenn_Zustand14;
				m_ZustandWenn[14] = m_ComboBox_Wenn_Zustand15;
				m_ZustandWenn[15] = m_ComboBox_Wenn_Zustand16;
				m_ZustandWenn[16] = m_ComboBox_Wenn_Zustand17;
				m_ZustandWenn[17] = m_ComboBox_Wenn_Zustand18;
				m_ZustandWenn[18] = m_ComboBox_Wenn_Zustand19;
				m_ZustandWenn[19] = m_ComboBox_Wenn_Zustand20;
				m_ZustandWenn[20] = m_ComboBox_Wenn_Zustand21;
				m_ZustandWenn[21] = m_ComboBox_Wenn_Zustand22;
				m_ZustandWenn[22] = m_ComboBox_Wenn_Zustand23;
				m_ZustandWenn[23] = m_ComboBox_Wenn_Zustand24;
				m_ZustandWenn[24] = m_ComboBox_Wenn_Zustand25;
				m_ZustandWenn[25] = m_ComboBox_Wenn_Zustand26;
				m_ZustandWenn[26] = m_ComboBox_Wenn_Zustand27;
				m_ZustandWenn[27] = m_ComboBox_Wenn_Zustand28;
				m_ZustandWenn[28] = m_ComboBox_Wenn_Zustand29;
				m_ZustandWenn[29] = m_ComboBox_Wenn_Zustand30;

				m_ObjectDann = new ComboBox[30];
				m_ObjectDann[0] = m_ComboBox_Dann_Objekt1;
				m_ObjectDann[1] = m_ComboBox_Dann_Objekt2;
				m_ObjectDann[2] = m_ComboBox_Dann_Objekt3;
				m_ObjectDann[3] = m_ComboBox_Dann_Objekt4;
				m_ObjectDann[4] = m_ComboBox_Dann_Objekt5;
				m_ObjectDann[5] = m_ComboBox_Dann_Objekt6;
				m_ObjectDann[6] = m_ComboBox_Dann_Objekt7;
				m_ObjectDann[7] = m_ComboBox_Dann_Objekt8;
				m_ObjectDann[8] = m_ComboBox_Dann_Objekt9;
				m_ObjectDann[9] = m_ComboBox_Dann_Objekt10;
				m_ObjectDann[10] = m_ComboBox_Dann_Objekt11;
				m_ObjectDann[11] = m_ComboBox_Dann_Objekt12;
				m_ObjectDann[12] = m_ComboBox_Dann_Objekt13;
				m_ObjectDann[13] = m_ComboBox_Dann_Objekt14;
				m_ObjectDann[14] = m_ComboBox_Dann_Objekt15;
				m_ObjectDann[15] = m_ComboBox_Dann_Objekt16;
				m_ObjectDann[16] = m_ComboBox_Dann_Objekt17;
				m_ObjectDann[17] = m_ComboBox_Dann_Objekt18;
				m_ObjectDann[18] = m_ComboBox_Dann_Objekt19;
				m_ObjectDann[19] = m_ComboBox_Dann_Objekt20;
				m_ObjectDann[20] = m_ComboBox_Dann_Objekt21;
				m_ObjectDann[21] = m_ComboBox_Dann_Objekt22;
				m_ObjectDann[22] = m_ComboBox_Dann_Objekt23;
				m_ObjectDann[23] = m_ComboBox_Dann_Objekt24;
				m_ObjectDann[24] = m_ComboBox_Dann_Objekt25;
				m_ObjectDann[25] = m_ComboBox_Dann_Objekt26;
				m_ObjectDann[26] = m_ComboBox_Dann_Objekt27;
				m_ObjectDann[27] = m_ComboBox_Dann_Objekt28;
				m_ObjectDann[28] = m_ComboBox_Dann_Objekt29;
				m_ObjectDann[29] = m_ComboBox_Dann_Objekt30;
				m_ZustandDann = new ComboBox[30];
				m_ZustandDann[0] = m_ComboBox_Dann_Zustand1;
				m_ZustandDann[1] = m_ComboBox_Dann_Zustand2;
				m_ZustandDann[2] = m_ComboBox_Dann_Zustand3;
				m_ZustandDann[3] = m_ComboBox_Dann_Zustand4;
				m_ZustandDann[4] = m_ComboBox_Dann_Zustand5;
				m_ZustandDann[5] = m_ComboBox_Dann_Zustand6;
				m_ZustandDann[6] = m_ComboBox_Dann_Zustand7;
				m_ZustandDann[7] = m_ComboBox_Dann_Zustand8;
				m_ZustandDann[8] = m_ComboBox_Dann_Zustand9;
				m_ZustandDann[9] = m_ComboBox_Dann_Zustand10;
				m_ZustandDann[10] = m_ComboBox_Dann_Zustand11;
				m_ZustandDann[11] = m_ComboBox_Dann_Zustand12;
				m_ZustandDann[12] = m_ComboBox_Dann_Zustand13;
				m_ZustandDann[13] = m_ComboBox_Dann_Zustand14;
				m_ZustandDann[14] = m_ComboBox_Dann_Zustand15;
				m_ZustandDann[15] = m_ComboBox_Dann_Zustand16;
				m_ZustandDann[16] = m_ComboBox_Dann_Zustand17;
				m_ZustandDann[17] = m_ComboBox_Dann_Zustand18;
				m_ZustandDann[18] = m_ComboBox_Dann_Zustand19;
				m_ZustandDann[19] = m_ComboBox_Dann_Zustand20;
				m_ZustandDann[20] = m_ComboBox_Dann_Zustand21;
				m_ZustandDann[21] = m_ComboBox_Dann_Zustand22;
				m_ZustandDann[22] = m_ComboBox_Dann_Zustand23;
				m_ZustandDann[23] = m_ComboBox_Dann_Zustand24;
				m_ZustandDann[24] = m_ComboBox_Dann_Zustand25;
				m_ZustandDann[25] = m_ComboBox_Dann_Zustand26;
				m_ZustandDann[26] = m_ComboBox_Dann_Zustand27;
				m_ZustandDann[27] = m_ComboBox_Dann_Zustand28;
				m_ZustandDann[28] = m_ComboBox_Dann_Zustand29;
				m_ZustandDann[29] = m_ComboBox_Dann_Zustand30;

				// Only action rows have a delay, so this array has no counterpart on the condition
				// side.
				m_NUDVerzoegerung = new NumericUpDown[30];
				m_NUDVerzoegerung[0] = m_NUD_Verzoegerung1;
				m_NUDVerzoegerung[1] = m_NUD_Verzoegerung2;
				m_NUDVerzoegerung[2] = m_NUD_Verzoegerung3;
				m_NUDVerzoegerung[3] = m_NUD_Verzoegerung4;
				m_NUDVerzoegerung[4] = m_NUD_Verzoegerung5;
				m_NUDVerzoegerung[5] = m_NUD_Verzoegerung6;
				m_NUDVerzoegerung[6] = m_NUD_Verzoegerung7;
				m_NUDVerzoegerung[7] = m_NUD_Verzoegerung8;
				m_NUDVerzoegerung[8] = m_NUD_Verzoegerung9;
				m_NUDVerzoegerung[9] = m_NUD_Verzoegerung10;
				m_NUDVerzoegerung[10] = m_NUD_Verzoegerung11;
				m_NUDVerzoegerung[11] = m_NUD_Verzoegerung12;
				m_NUDVerzoegerung[12] = m_NUD_Verzoegerung13;
				m_NUDVerzoegerung[13] = m_NUD_Verzoegerung14;
				m_NUDVerzoegerung[14] = m_NUD_Verzoegerung15;
				m_NUDVerzoegerung[15] = m_NUD_Verzoegerung16;
				m_NUDVerzoegerung[16] = m_NUD_Verzoegerung17;
				m_NUDVerzoegerung[17] = m_NUD_Verzoegerung18;
				m_NUDVerzoegerung[18] = m_NUD_Verzoegerung19;
				m_NUDVerzoegerung[19] = m_NUD_Verzoegerung20;
				m_NUDVerzoegerung[20] = m_NUD_Verzoegerung21;
				m_NUDVerzoegerung[21] = m_NUD_Verzoegerung22;
				m_NUDVerzoegerung[22] = m_NUD_Verzoegerung23;
				m_NUDVerzoegerung[23] = m_NUD_Verzoegerung24;
				m_NUDVerzoegerung[24] = m_NUD_Verzoegerung25;
				m_NUDVerzoegerung[25] = m_NUD_Verzoegerung26;
				m_NUDVerzoegerung[26] = m_NUD_Verzoegerung27;
				m_NUDVerzoegerung[27] = m_NUD_Verzoegerung28;
				m_NUDVerzoegerung[28] = m_NUD_Verzoegerung29;
				m_NUDVerzoegerung[29] = m_NUD_Verzoegerung30;
			}
			#endregion


			#region Reset Forms
			if (reinit == false)
			{
				m_ComboBox_Name.Text = "";
				for (int i = 0; i < m_ObjectWenn.Length; i++)
				{
					// When the index actually changes, this fires the row handler, which empties
					// the row's state list because no object is selected any more.
					m_ObjectWenn[i].SelectedIndex = -1;
				}
				for (int i = 0; i < m_ZustandWenn.Length; i++)
				{
					m_ZustandWenn[i].SelectedIndex = -1;
				}
				for (int i = 0; i < m_ObjectDann.Length; i++)
				{
					m_ObjectDann[i].SelectedIndex = -1;
				}
				for (int i = 0; i < m_ZustandDann.Length; i++)
				{
					m_ZustandDann[i].SelectedIndex = -1;
				}
				// These are the same defaults the New button sets: a new rule starts active, with
				// Oder unchecked.
				m_CheckBox_Active.Checked = true;
				m_CheckBox_Oder.Checked = false;
				m_ComboBox_Name.Focus();

				m_ComboBox_Name.Items.Clear();

				for (int i = 0; i < m_ObjectWenn.Length; i++)
				{
					m_ObjectWenn[i].Items.Clear();
					// Every object box is Sorted in the designer, so this entry is ordered among
					// the device names by its text rather than kept first. The code therefore
					// finds it by its text, never by its position.
					m_ObjectWenn[i].Items.Add(ECosMisc.Localization.GetString("<kein>"));
				}
				for (int i = 0; i < m_ObjectDann.Length; i++)
				{
					m_ObjectDann[i].Items.Clear();
					m_ObjectDann[i].Items.Add(ECosMisc.Localization.GetString("<kein>"));
				}

				// Condition rows get accessories, switches and sensors; action rows get
				// accessories, switches and locomotives. A null device list is skipped.
				if (m_ECoSControl.ECoSSchaltartikelList != null)
					foreach (ECoSObj.ECoSSchaltartikel item in m_ECoSControl.ECoSSchaltartikelList)
					{
						for (int i = 0; i < m_ObjectWenn.Length; i++)
						{
							// A device list with N entries adds N items to each of the 30 boxes,
							// so each list costs 30 × N additions per Init(false).
							m_ObjectWenn[i].Items.Add(item);
						}
						for (int i = 0; i < m_ObjectDann.Length; i++)
						{
							m_ObjectDann[i].Items.Add(item);
						}
					}
				// Switches go into both row kinds, and both fill methods offer them the states 0
				// and 1.
				if (m_ECoSControl.ECoSSchalterList != null)
					foreach (ECoSObj.ECoSSchalter item in m_ECoSControl.ECoSSchalterList)
					{
						for (int i = 0; i < m_ObjectWenn.Length; i++)
						{
							m_ObjectWenn[i].Items.Add(item);
						}
						for (int i = 0; i < m_ObjectDann.Length; i++)
						{
							m_ObjectDann[i].Items.Add(item);
						}
					}
				// Track sensors are added only to condition rows, and only FillWennZustand has a
				// branch for them.
				if (m_ECoSControl.ECoSS88List != null)
					foreach (ECoSObj.ECoSS88 item in m_ECoSControl.ECoSS88List)
					{
						for (int i = 0; i < m_ObjectWenn.Length; i++)
						{
							m_ObjectWenn[i].Items.Add(item);
						}
					}
				if (m_ECoSControl.ECoSLokList != null)
					foreach (ECoSObj.ECoSLok item in m_ECoSControl.ECoSLokList)
					{
						for (int i = 0; i < m_ObjectDann.Length; i++)
						{
							// Locomotives are offered only to action rows, which is why only the
							// action overload of GetValues stores a list position for them.
							m_ObjectDann[i].Items.Add(item);
						}
					}
			}

			// The selected rule is taken before the list is cleared, because Clear drops the
			// selection.
			object selectedItem = m_ComboBox_Name.SelectedItem;
			m_ComboBox_Name.Items.Clear();

			if (m_Schaltbedingungen != null)
				foreach (Schaltbedingung item in m_Schaltbedingungen)
				{
					// The name box is Sorted, so the names appear in text order rather than in the
					// order of m_Schaltbedingungen.
					m_ComboBox_Name.Items.Add(item);
				}

			// The rule that was selected is kept when it is still in the list, so it stays shown
			// after OK. Otherwise the first rule is selected, which loads it into all fields; with
			// no rules the fields keep their contents.
			if (selectedItem != null
				&& m_ComboBox_Name.Items.Contains(selectedItem))
			{
				// Contains and this assignment match the same rule object again, so the selection
				// survives the rebuild.
				m_ComboBox_Name.SelectedItem = selectedItem;
			}
			else
			{
				if (m_ComboBox_Name.Items.Count > 0)
				{
					// Index 0 is the first name in sorted order, not the first rule in the list.
					// The assignment fires m_ComboBox_Name_SelectedIndexChanged.
					m_ComboBox_Name.SelectedIndex = 0;
				}
			}

			#endregion
		}


		private void Save()
		{
			#region Save to INI-File

			// Sections are numbered by list position and renumbered on every save:
			// Schaltbedingung_0 is always the first rule in the list, not a fixed rule.
			int i = 0;
			// A null list throws here. An empty list writes no sections and sets Anzahl to 0.
			foreach (Schaltbedingung s in m_Schaltbedingungen)
			{
				// Each loop below runs over its own array's length, so the number of keys in a
				// section follows the rule's arrays, not the 30 rows of the dialog.
				m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), "name", s.Name);

				for (int ii = 0; ii < s.ObjektWennID.Length; ii++)
				{
					// Keys are 1-based while the arrays are 0-based: ObjektWennID[0] goes to
					// "wenn1ID" and [29] to "wenn30ID".
					m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), string.Format("wenn{0}ID", (ii + 1)), s.ObjektWennID[ii].ToString());
				}
				for (int ii = 0; ii < s.ZustandWenn.Length; ii++)
				{
					m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), string.Format("wenn{0}Zustand", (ii + 1)), s.ZustandWenn[ii].ToString());
				}
				for (int ii = 0; ii < s.ObjektDannID.Length; ii++)
				{
					m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), string.Format("dann{0}ID", (ii + 1)), s.ObjektDannID[ii].ToString());
				}
				for (int ii = 0; ii < s.ZustandDann.Length; ii++)
				{
					m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), string.Format("dann{0}Zustand", (ii + 1)), s.ZustandDann[ii].ToString());
				}
				for (int ii = 0; ii < s.VerzoegerungDann.Length; ii++)
				{
					// The delay is written as the plain uint, which is 0 to 60000 when it came
					// from this dialog.
					m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), string.Format("dann{0}Verzoegerung", (ii + 1)), s.VerzoegerungDann[ii].ToString());
				}
				// Booleans are written as "1" or "0".
				m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), "active", s.Aktiv == true ? "1" : "0");
				m_INISchaltbedingung.SetKey(string.Format("Schaltbedingung_{0}", i), "oder", s.Oder == true ? "1" : "0");
				// i is the section number. It ends equal to Count, which is the value Anzahl
				// records.
				i++;
			}
			// Sections from Anzahl upward are not cleared here. After a delete, the former last
			// section stays in the file and only Anzahl shrinks.
			m_INISchaltbedingung.SetKey("Allgemein", "Anzahl", m_Schaltbedingungen.Count.ToString());
			m_INISchaltbedingung.Save();

			#endregion
		}


		/// <summary>
		/// Reads one condition row into an id and a state.
		/// </summary>
		private void GetValues(object objektSelected, object zustandSelected, ref int id, ref int zustand)
		{
			// SelectedItem is null for a row with no selection, as left by New or by Init(false).
			if (objektSelected != null)
			{
				// The placeholder is the only string among the object entries. Devices pass by
				// type and the placeholder is recognised by its localized text, so the same key
				// must be used when the lists are filled.
				if (objektSelected is string == false ||
					(objektSelected as string) != ECosMisc.Localization.GetString("<kein>"))
				{
					id = Schaltbedingung.GetIDByObject(objektSelected);
					// State entries are boxed ints, so ToString and Parse round-trip them,
					// negative sensor values included. A chosen object with no selected state
					// makes this throw, and the OK handler reports it.
					zustand = int.Parse(zustandSelected.ToString());
					return;
				}
			}
			// An empty row, either null or the placeholder, is stored as id -1 and state -1; the
			// name handler treats id -1 as an unused row.
			id = -1;
			zustand = -1;
		}


		/// <summary>
		/// Reads one action row. zustandIndex is used only for locomotives, zustandSelected for
		/// every other object.
		/// </summary>
		private void GetValues(object objektSelected, object zustandSelected, int zustandIndex, uint verzoegerungSelected, ref int id, ref int zustand, ref uint verzoegerung)
		{
			// Uses the same placeholder test as the condition overload. A null object or the
			// placeholder ends in the unused branch below.
			if (objektSelected != null)
			{
				if (objektSelected is string == false ||
					(objektSelected as string) != ECosMisc.Localization.GetString("<kein>"))
				{
					id = Schaltbedingung.GetIDByObject(objektSelected);
					// A locomotive action has no numeric state, so its position in the action list
					// is stored instead; see FillDannZustand for the layout.
					if (objektSelected is ECoSObj.ECoSLok)
					{
						// zustandIndex is the state box's SelectedIndex, which is -1 when no
						// action is selected.
						zustand = zustandIndex;
					}
					else
					{
						zustand = int.Parse(zustandSelected.ToString());
					}
					// The delay is taken only for a used row. The caller passes the NUD value
					// already cast to uint.
					verzoegerung = verzoegerungSelected;
					return;
				}
			}
			// Unused action rows also reset their delay to 0.
			id = -1;
			zustand = -1;
			verzoegerung = 0;
		}


		/// <summary>
		/// Fills the state list of an action row from the type of the chosen object. An accessory
		/// offers 0 to States - 1 (States 3 gives 0, 1, 2), a switch offers 0 and 1, and a
		/// locomotive offers the fixed action list below. The placeholder leaves the list empty.
		/// </summary>
		private void FillDannZustand(ComboBox objectDann, ComboBox zustand)
		{
			// Clearing also drops the old selection, so a state from the previous object never
			// survives a change of object.
			zustand.Items.Clear();
			if (objectDann.SelectedItem is ECoSObj.ECoSSchaltartikel)
			{
				ECoSObj.ECoSSchaltartikel sa = (ECoSObj.ECoSSchaltartikel)objectDann.SelectedItem;
				
				// An accessory with States of 0 or less leaves the list empty and unselected.
				for (int i = 0; i < sa.States; i++)
				{
					zustand.Items.Add(i);
				}
			}
			else if (objectDann.SelectedItem is ECoSObj.ECoSSchalter)
			{
				zustand.Items.Add(0);
				zustand.Items.Add(1);
			}
			else if (objectDann.SelectedItem is ECoSObj.ECoSLok)
			{
				// These entries are stored by position, not by text: GetValues saves the
				// SelectedIndex for a locomotive, and the name handler restores it by index. The
				// layout is 0 stop, 1 faster, 2 slower, 3 forward, 4 backward, 5..131 speed
				// 0..126, then from 132 one pair per function, on at 132 + 2n and off at 133 + 2n.
				// So "Lok Speed 10" is 15 and "Lok Func 3 Aus" is 139. Inserting or reordering
				// entries changes the meaning of every saved locomotive action.
				zustand.Items.Add(ECosMisc.Localization.GetString("Lok Stop"));
				zustand.Items.Add(ECosMisc.Localization.GetString("Lok schneller"));
				zustand.Items.Add(ECosMisc.Localization.GetString("Lok langsamer"));
				zustand.Items.Add(ECosMisc.Localization.GetString("Lok vorwärts"));
				zustand.Items.Add(ECosMisc.Localization.GetString("Lok rückwärts"));
				// The 127 speed steps, 0 through 126, fill indices 5 to 131.
				for (int i = 0; i < 127; i++)
				{
                    	zustand.Items.Add(
                        string.Format(ECosMisc.Localization.GetString("Lok Speed {0}"),
                        i));
				}
				// The 29 pairs cover functions 0 to 28 and end at index 189, so the list holds 190
				// entries in all.
				for (int i = 0; i < 29; i++)
				{
                    zustand.Items.Add(
                        string.Format(ECosMisc.Localization.GetString("Lok Func {0} An"),
                         i));
                    zustand.Items.Add(
                        string.Format(ECosMisc.Localization.GetString("Lok Func {0} Aus"),
                         i));
				}
			}
			// Selecting the first entry gives every chosen object a state, which GetValues needs
			// before it parses one.
			if (zustand.Items.Count > 0)
			{
				zustand.SelectedIndex = 0;
			}
		}


		/// <summary>
		/// Condition rows accept accessories, switches and track sensors. Locomotives are never
		/// offered here, so no index-based state applies.
		/// </summary>
		private void FillWennZustand(ComboBox objectWenn, ComboBox zustand)
		{
			// As in FillDannZustand, clearing drops the old selection together with the entries.
			zustand.Items.Clear();
			if (objectWenn.SelectedItem is ECoSObj.ECoSSchaltartikel)
			{
				ECoSObj.ECoSSchaltartikel sa = (ECoSObj.ECoSSchaltartikel)objectWenn.SelectedItem;

				for (int i = 0; i < sa.States; i++)
				{
					// Accessory states are boxed ints starting at 0, which matches what GetValues
					// parses and what the name handler selects by value.
					zustand.Items.Add(i);
				}
			}
			else if (objectWenn.SelectedItem is ECoSObj.ECoSSchalter)
			{
				zustand.Items.Add(0);
				zustand.Items.Add(1);
			}
			else if (objectWenn.SelectedItem is ECoSObj.ECoSS88)
			{
				ECoSObj.ECoSS88 s88 = (ECoSObj.ECoSS88)objectWenn.SelectedItem;
				// Each port adds its number and its negative, in the order 1, -1, 2, -2, ...; a
				// module with 16 ports gives 32 entries.
				for (int i = 1; i <= s88.Ports; i++)
				{
					// Both signs are boxed ints, so the name handler can select a stored -3 by its
					// value.
					zustand.Items.Add(i);
					zustand.Items.Add(i * (-1));
				}
			}
			if (zustand.Items.Count > 0)
			{
				// The first entry is state 0 for an accessory or switch, and port 1 for a sensor.
				zustand.SelectedIndex = 0;
			}
		}


		#endregion




		#region Ctor / Dtor

		/// <summary>
		/// The fields must be set before Init, which reads the device lists and the rule list.
		/// InitializeComponent must run before Init so the control arrays can pick up the designer
		/// controls.
		/// </summary>
		public SchaltbedingungenForm(ECoSControlGui.Konfiguration konfiguration, ECoSControl.CGControl eCoSControl, System.Collections.ArrayList schaltbedingungen, Ralranor.Io.IniReader iniSchaltbedingung)
		{
			m_ECoSControl = eCoSControl;
			m_Schaltbedingungen = schaltbedingungen;
			m_INISchaltbedingung = iniSchaltbedingung;
			m_Konfiguration = konfiguration;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Init(false) builds the arrays, fills the object boxes and, when the list has any
			// rules, loads the first one in name order.
			Init(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is released here. The controls in Controls are
			// disposed by the base Form.Dispose.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion




		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchaltbedingungenForm));
			this.m_Label_Name = new System.Windows.Forms.Label();
			this.m_ComboBox_Name = new System.Windows.Forms.ComboBox();
			this.m_Label_Wenn = new System.Windows.Forms.Label();
			this.m_ComboBox_Wenn_Objekt1 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand1 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand2 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt2 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Zustand1 = new System.Windows.Forms.ComboBox();
			this.m_Label_Zustand2 = new System.Windows.Forms.Label();
			this.m_ComboBox_Dann_Objekt1 = new System.Windows.Forms.ComboBox();
			this.m_Label_Dann = new System.Windows.Forms.Label();
			this.m_Button_Ok = new System.Windows.Forms.Button();
			this.m_Button_Delete = new System.Windows.Forms.Button();
			this.m_CheckBox_Active = new System.Windows.Forms.CheckBox();
			this.m_ComboBox_Wenn_Zustand3 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt3 = new System.Windows.Forms.ComboBox();
			this.m_CheckBox_Oder = new System.Windows.Forms.CheckBox();
			this.m_Button_Neu = new System.Windows.Forms.Button();
			this.m_ComboBox_Wenn_Zustand4 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt4 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand5 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt5 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand6 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt6 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand7 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt7 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand8 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt8 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand9 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt9 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand10 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt10 = new System.Windows.Forms.ComboBox();
			this.m_Label_Verzoegerung = new System.Windows.Forms.Label();
			this.m_NUD_Verzoegerung1 = new System.Windows.Forms.NumericUpDown();
			this.m_Label_Zustand = new System.Windows.Forms.Label();
			this.m_NUD_Verzoegerung2 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand2 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt2 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung3 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand3 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt3 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung4 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand4 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt4 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung5 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand5 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt5 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung6 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand6 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt6 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung7 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand7 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt7 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung8 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand8 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt8 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung9 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand9 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt9 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung10 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand10 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt10 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung20 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand20 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt20 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung19 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand19 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt19 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung18 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand18 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt18 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung17 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand17 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt17 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung16 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand16 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt16 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung15 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand15 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt15 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung14 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand14 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt14 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung13 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand13 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt13 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung12 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand12 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt12 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung11 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Wenn_Zustand20 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt20 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand19 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt19 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand18 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt18 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand17 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt17 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand16 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt16 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand15 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt15 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand14 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt14 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand13 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt13 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Zustand11 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt11 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand12 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt12 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand11 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt11 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung30 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand30 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt30 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung29 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand29 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt29 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung28 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand28 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt28 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung27 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand27 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt27 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung26 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand26 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt26 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung25 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand25 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt25 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung24 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand24 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt24 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung23 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand23 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt23 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung22 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Dann_Zustand22 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt22 = new System.Windows.Forms.ComboBox();
			this.m_NUD_Verzoegerung21 = new System.Windows.Forms.NumericUpDown();
			this.m_ComboBox_Wenn_Zustand30 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt30 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand29 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt29 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand28 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt28 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand27 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt27 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand26 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt26 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand25 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt25 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand24 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt24 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand23 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt23 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Zustand21 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Dann_Objekt21 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand22 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt22 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Zustand21 = new System.Windows.Forms.ComboBox();
			this.m_ComboBox_Wenn_Objekt21 = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung20)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung19)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung18)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung17)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung16)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung15)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung14)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung13)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung12)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung11)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung30)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung29)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung28)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung27)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung26)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung25)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung24)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung23)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung22)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung21)).BeginInit();
			this.SuspendLayout();
			// 
			// m_Label_Name
			// 
			resources.ApplyResources(this.m_Label_Name, "m_Label_Name");
			this.m_Label_Name.Name = "m_Label_Name";
			// 
			// m_ComboBox_Name
			// 
			resources.ApplyResources(this.m_ComboBox_Name, "m_ComboBox_Name");
			this.m_ComboBox_Name.Name = "m_ComboBox_Name";
			this.m_ComboBox_Name.Sorted = true;
			this.m_ComboBox_Name.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Name_SelectedIndexChanged);
			// 
			// m_Label_Wenn
			// 
			resources.ApplyResources(this.m_Label_Wenn, "m_Label_Wenn");
			this.m_Label_Wenn.Name = "m_Label_Wenn";
			// 
			// m_ComboBox_Wenn_Objekt1
			// 
			this.m_ComboBox_Wenn_Objekt1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt1, "m_ComboBox_Wenn_Objekt1");
			this.m_ComboBox_Wenn_Objekt1.Name = "m_ComboBox_Wenn_Objekt1";
			this.m_ComboBox_Wenn_Objekt1.Sorted = true;
			this.m_ComboBox_Wenn_Objekt1.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand1
			// 
			this.m_ComboBox_Wenn_Zustand1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand1, "m_ComboBox_Wenn_Zustand1");
			this.m_ComboBox_Wenn_Zustand1.Name = "m_ComboBox_Wenn_Zustand1";
			// 
			// m_ComboBox_Wenn_Zustand2
			// 
			this.m_ComboBox_Wenn_Zustand2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand2, "m_ComboBox_Wenn_Zustand2");
			this.m_ComboBox_Wenn_Zustand2.Name = "m_ComboBox_Wenn_Zustand2";
			// 
			// m_ComboBox_Wenn_Objekt2
			// 
			this.m_ComboBox_Wenn_Objekt2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt2, "m_ComboBox_Wenn_Objekt2");
			this.m_ComboBox_Wenn_Objekt2.Name = "m_ComboBox_Wenn_Objekt2";
			this.m_ComboBox_Wenn_Objekt2.Sorted = true;
			this.m_ComboBox_Wenn_Objekt2.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Dann_Zustand1
			// 
			this.m_ComboBox_Dann_Zustand1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand1, "m_ComboBox_Dann_Zustand1");
			this.m_ComboBox_Dann_Zustand1.Name = "m_ComboBox_Dann_Zustand1";
			// 
			// m_Label_Zustand2
			// 
			resources.ApplyResources(this.m_Label_Zustand2, "m_Label_Zustand2");
			this.m_Label_Zustand2.Name = "m_Label_Zustand2";
			// 
			// m_ComboBox_Dann_Objekt1
			// 
			this.m_ComboBox_Dann_Objekt1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt1, "m_ComboBox_Dann_Objekt1");
			this.m_ComboBox_Dann_Objekt1.Name = "m_ComboBox_Dann_Objekt1";
			this.m_ComboBox_Dann_Objekt1.Sorted = true;
			this.m_ComboBox_Dann_Objekt1.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_Label_Dann
			// 
			resources.ApplyResources(this.m_Label_Dann, "m_Label_Dann");
			this.m_Label_Dann.Name = "m_Label_Dann";
			// 
			// m_Button_Ok
			// 
			resources.ApplyResources(this.m_Button_Ok, "m_Button_Ok");
			this.m_Button_Ok.Name = "m_Button_Ok";
			this.m_Button_Ok.Click += new System.EventHandler(this.m_Button_Ok_Click);
			// 
			// m_Button_Delete
			// 
			resources.ApplyResources(this.m_Button_Delete, "m_Button_Delete");
			this.m_Button_Delete.Name = "m_Button_Delete";
			this.m_Button_Delete.Click += new System.EventHandler(this.m_Button_Delete_Click);
			// 
			// m_CheckBox_Active
			// 
			resources.ApplyResources(this.m_CheckBox_Active, "m_CheckBox_Active");
			this.m_CheckBox_Active.Name = "m_CheckBox_Active";
			// 
			// m_ComboBox_Wenn_Zustand3
			// 
			this.m_ComboBox_Wenn_Zustand3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand3, "m_ComboBox_Wenn_Zustand3");
			this.m_ComboBox_Wenn_Zustand3.Name = "m_ComboBox_Wenn_Zustand3";
			// 
			// m_ComboBox_Wenn_Objekt3
			// 
			this.m_ComboBox_Wenn_Objekt3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt3, "m_ComboBox_Wenn_Objekt3");
			this.m_ComboBox_Wenn_Objekt3.Name = "m_ComboBox_Wenn_Objekt3";
			this.m_ComboBox_Wenn_Objekt3.Sorted = true;
			this.m_ComboBox_Wenn_Objekt3.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_CheckBox_Oder
			// 
			resources.ApplyResources(this.m_CheckBox_Oder, "m_CheckBox_Oder");
			this.m_CheckBox_Oder.Name = "m_CheckBox_Oder";
			// 
			// m_Button_Neu
			// 
			resources.ApplyResources(this.m_Button_Neu, "m_Button_Neu");
			this.m_Button_Neu.Name = "m_Button_Neu";
			this.m_Button_Neu.Click += new System.EventHandler(this.m_Button_Neu_Click);
			// 
			// m_ComboBox_Wenn_Zustand4
			// 
			this.m_ComboBox_Wenn_Zustand4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand4, "m_ComboBox_Wenn_Zustand4");
			this.m_ComboBox_Wenn_Zustand4.Name = "m_ComboBox_Wenn_Zustand4";
			// 
			// m_ComboBox_Wenn_Objekt4
			// 
			this.m_ComboBox_Wenn_Objekt4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt4, "m_ComboBox_Wenn_Objekt4");
			this.m_ComboBox_Wenn_Objekt4.Name = "m_ComboBox_Wenn_Objekt4";
			this.m_ComboBox_Wenn_Objekt4.Sorted = true;
			this.m_ComboBox_Wenn_Objekt4.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand5
			// 
			this.m_ComboBox_Wenn_Zustand5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand5, "m_ComboBox_Wenn_Zustand5");
			this.m_ComboBox_Wenn_Zustand5.Name = "m_ComboBox_Wenn_Zustand5";
			// 
			// m_ComboBox_Wenn_Objekt5
			// 
			this.m_ComboBox_Wenn_Objekt5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt5, "m_ComboBox_Wenn_Objekt5");
			this.m_ComboBox_Wenn_Objekt5.Name = "m_ComboBox_Wenn_Objekt5";
			this.m_ComboBox_Wenn_Objekt5.Sorted = true;
			this.m_ComboBox_Wenn_Objekt5.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand6
			// 
			this.m_ComboBox_Wenn_Zustand6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand6, "m_ComboBox_Wenn_Zustand6");
			this.m_ComboBox_Wenn_Zustand6.Name = "m_ComboBox_Wenn_Zustand6";
			// 
			// m_ComboBox_Wenn_Objekt6
			// 
			this.m_ComboBox_Wenn_Objekt6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt6, "m_ComboBox_Wenn_Objekt6");
			this.m_ComboBox_Wenn_Objekt6.Name = "m_ComboBox_Wenn_Objekt6";
			this.m_ComboBox_Wenn_Objekt6.Sorted = true;
			this.m_ComboBox_Wenn_Objekt6.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand7
			// 
			this.m_ComboBox_Wenn_Zustand7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand7, "m_ComboBox_Wenn_Zustand7");
			this.m_ComboBox_Wenn_Zustand7.Name = "m_ComboBox_Wenn_Zustand7";
			// 
			// m_ComboBox_Wenn_Objekt7
			// 
			this.m_ComboBox_Wenn_Objekt7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt7, "m_ComboBox_Wenn_Objekt7");
			this.m_ComboBox_Wenn_Objekt7.Name = "m_ComboBox_Wenn_Objekt7";
			this.m_ComboBox_Wenn_Objekt7.Sorted = true;
			this.m_ComboBox_Wenn_Objekt7.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand8
			// 
			this.m_ComboBox_Wenn_Zustand8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand8, "m_ComboBox_Wenn_Zustand8");
			this.m_ComboBox_Wenn_Zustand8.Name = "m_ComboBox_Wenn_Zustand8";
			// 
			// m_ComboBox_Wenn_Objekt8
			// 
			this.m_ComboBox_Wenn_Objekt8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt8, "m_ComboBox_Wenn_Objekt8");
			this.m_ComboBox_Wenn_Objekt8.Name = "m_ComboBox_Wenn_Objekt8";
			this.m_ComboBox_Wenn_Objekt8.Sorted = true;
			this.m_ComboBox_Wenn_Objekt8.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand9
			// 
			this.m_ComboBox_Wenn_Zustand9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand9, "m_ComboBox_Wenn_Zustand9");
			this.m_ComboBox_Wenn_Zustand9.Name = "m_ComboBox_Wenn_Zustand9";
			// 
			// m_ComboBox_Wenn_Objekt9
			// 
			this.m_ComboBox_Wenn_Objekt9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt9, "m_ComboBox_Wenn_Objekt9");
			this.m_ComboBox_Wenn_Objekt9.Name = "m_ComboBox_Wenn_Objekt9";
			this.m_ComboBox_Wenn_Objekt9.Sorted = true;
			this.m_ComboBox_Wenn_Objekt9.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand10
			// 
			this.m_ComboBox_Wenn_Zustand10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand10, "m_ComboBox_Wenn_Zustand10");
			this.m_ComboBox_Wenn_Zustand10.Name = "m_ComboBox_Wenn_Zustand10";
			// 
			// m_ComboBox_Wenn_Objekt10
			// 
			this.m_ComboBox_Wenn_Objekt10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt10, "m_ComboBox_Wenn_Objekt10");
			this.m_ComboBox_Wenn_Objekt10.Name = "m_ComboBox_Wenn_Objekt10";
			this.m_ComboBox_Wenn_Objekt10.Sorted = true;
			this.m_ComboBox_Wenn_Objekt10.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_Label_Verzoegerung
			// 
			resources.ApplyResources(this.m_Label_Verzoegerung, "m_Label_Verzoegerung");
			this.m_Label_Verzoegerung.Name = "m_Label_Verzoegerung";
			// 
			// m_NUD_Verzoegerung1
			// 
			this.m_NUD_Verzoegerung1.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung1, "m_NUD_Verzoegerung1");
			this.m_NUD_Verzoegerung1.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung1.Name = "m_NUD_Verzoegerung1";

			// 
			// m_Label_Zustand
			// 
			resources.ApplyResources(this.m_Label_Zustand, "m_Label_Zustand");
			this.m_Label_Zustand.Name = "m_Label_Zustand";
			// 
			// m_NUD_Verzoegerung2
			// 
			this.m_NUD_Verzoegerung2.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung2, "m_NUD_Verzoegerung2");
			this.m_NUD_Verzoegerung2.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung2.Name = "m_NUD_Verzoegerung2";
			// 
			// m_ComboBox_Dann_Zustand2
			// 
			this.m_ComboBox_Dann_Zustand2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand2, "m_ComboBox_Dann_Zustand2");
			this.m_ComboBox_Dann_Zustand2.Name = "m_ComboBox_Dann_Zustand2";
			// 
			// m_ComboBox_Dann_Objekt2
			// 
			this.m_ComboBox_Dann_Objekt2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt2, "m_ComboBox_Dann_Objekt2");
			this.m_ComboBox_Dann_Objekt2.Name = "m_ComboBox_Dann_Objekt2";
			this.m_ComboBox_Dann_Objekt2.Sorted = true;
			this.m_ComboBox_Dann_Objekt2.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung3
			// 
			this.m_NUD_Verzoegerung3.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung3, "m_NUD_Verzoegerung3");
			this.m_NUD_Verzoegerung3.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung3.Name = "m_NUD_Verzoegerung3";
			// 
			// m_ComboBox_Dann_Zustand3
			// 
			this.m_ComboBox_Dann_Zustand3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand3, "m_ComboBox_Dann_Zustand3");
			this.m_ComboBox_Dann_Zustand3.Name = "m_ComboBox_Dann_Zustand3";
			// 
			// m_ComboBox_Dann_Objekt3
			// 
			this.m_ComboBox_Dann_Objekt3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt3, "m_ComboBox_Dann_Objekt3");
			this.m_ComboBox_Dann_Objekt3.Name = "m_ComboBox_Dann_Objekt3";
			this.m_ComboBox_Dann_Objekt3.Sorted = true;
			this.m_ComboBox_Dann_Objekt3.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung4
			// 
			this.m_NUD_Verzoegerung4.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung4, "m_NUD_Verzoegerung4");
			this.m_NUD_Verzoegerung4.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung4.Name = "m_NUD_Verzoegerung4";
			// 
			// m_ComboBox_Dann_Zustand4
			// 
			this.m_ComboBox_Dann_Zustand4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand4, "m_ComboBox_Dann_Zustand4");
			this.m_ComboBox_Dann_Zustand4.Name = "m_ComboBox_Dann_Zustand4";
			// 
			// m_ComboBox_Dann_Objekt4
			// 
			this.m_ComboBox_Dann_Objekt4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt4, "m_ComboBox_Dann_Objekt4");
			this.m_ComboBox_Dann_Objekt4.Name = "m_ComboBox_Dann_Objekt4";
			this.m_ComboBox_Dann_Objekt4.Sorted = true;
			this.m_ComboBox_Dann_Objekt4.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung5
			// 
			this.m_NUD_Verzoegerung5.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung5, "m_NUD_Verzoegerung5");
			this.m_NUD_Verzoegerung5.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung5.Name = "m_NUD_Verzoegerung5";
			// 
			// m_ComboBox_Dann_Zustand5
			// 
			this.m_ComboBox_Dann_Zustand5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand5, "m_ComboBox_Dann_Zustand5");
			this.m_ComboBox_Dann_Zustand5.Name = "m_ComboBox_Dann_Zustand5";
			// 
			// m_ComboBox_Dann_Objekt5
			// 
			this.m_ComboBox_Dann_Objekt5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt5, "m_ComboBox_Dann_Objekt5");
			this.m_ComboBox_Dann_Objekt5.Name = "m_ComboBox_Dann_Objekt5";
			this.m_ComboBox_Dann_Objekt5.Sorted = true;
			this.m_ComboBox_Dann_Objekt5.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung6
			// 
			this.m_NUD_Verzoegerung6.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung6, "m_NUD_Verzoegerung6");
			this.m_NUD_Verzoegerung6.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung6.Name = "m_NUD_Verzoegerung6";
			// 
			// m_ComboBox_Dann_Zustand6
			// 
			this.m_ComboBox_Dann_Zustand6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand6, "m_ComboBox_Dann_Zustand6");
			this.m_ComboBox_Dann_Zustand6.Name = "m_ComboBox_Dann_Zustand6";
			// 
			// m_ComboBox_Dann_Objekt6
			// 
			this.m_ComboBox_Dann_Objekt6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt6, "m_ComboBox_Dann_Objekt6");
			this.m_ComboBox_Dann_Objekt6.Name = "m_ComboBox_Dann_Objekt6";
			this.m_ComboBox_Dann_Objekt6.Sorted = true;
			this.m_ComboBox_Dann_Objekt6.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung7
			// 
			this.m_NUD_Verzoegerung7.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung7, "m_NUD_Verzoegerung7");
			this.m_NUD_Verzoegerung7.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung7.Name = "m_NUD_Verzoegerung7";
			// 
			// m_ComboBox_Dann_Zustand7
			// 
			this.m_ComboBox_Dann_Zustand7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand7, "m_ComboBox_Dann_Zustand7");
			this.m_ComboBox_Dann_Zustand7.Name = "m_ComboBox_Dann_Zustand7";
			// 
			// m_ComboBox_Dann_Objekt7
			// 
			this.m_ComboBox_Dann_Objekt7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt7, "m_ComboBox_Dann_Objekt7");
			this.m_ComboBox_Dann_Objekt7.Name = "m_ComboBox_Dann_Objekt7";
			this.m_ComboBox_Dann_Objekt7.Sorted = true;
			this.m_ComboBox_Dann_Objekt7.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung8
			// 
			this.m_NUD_Verzoegerung8.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung8, "m_NUD_Verzoegerung8");
			this.m_NUD_Verzoegerung8.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung8.Name = "m_NUD_Verzoegerung8";
			// 
			// m_ComboBox_Dann_Zustand8
			// 
			this.m_ComboBox_Dann_Zustand8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand8, "m_ComboBox_Dann_Zustand8");
			this.m_ComboBox_Dann_Zustand8.Name = "m_ComboBox_Dann_Zustand8";
			// 
			// m_ComboBox_Dann_Objekt8
			// 
			this.m_ComboBox_Dann_Objekt8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt8, "m_ComboBox_Dann_Objekt8");
			this.m_ComboBox_Dann_Objekt8.Name = "m_ComboBox_Dann_Objekt8";
			this.m_ComboBox_Dann_Objekt8.Sorted = true;
			this.m_ComboBox_Dann_Objekt8.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung9
			// 
			this.m_NUD_Verzoegerung9.Increment = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			resources.ApplyResources(this.m_NUD_Verzoegerung9, "m_NUD_Verzoegerung9");
			this.m_NUD_Verzoegerung9.Maximum = new decimal(new int[] {
																		 60000,
																		 0,
																		 0,
																		 0});
			this.m_NUD_Verzoegerung9.Name = "m_NUD_Verzoegerung9";
			// 
			// m_ComboBox_Dann_Zustand9
			// 
			this.m_ComboBox_Dann_Zustand9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand9, "m_ComboBox_Dann_Zustand9");
			this.m_ComboBox_Dann_Zustand9.Name = "m_ComboBox_Dann_Zustand9";
			// 
			// m_ComboBox_Dann_Objekt9
			// 
			this.m_ComboBox_Dann_Objekt9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt9, "m_ComboBox_Dann_Objekt9");
			this.m_ComboBox_Dann_Objekt9.Name = "m_ComboBox_Dann_Objekt9";
			this.m_ComboBox_Dann_Objekt9.Sorted = true;
			this.m_ComboBox_Dann_Objekt9.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung10
			// 
			this.m_NUD_Verzoegerung10.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung10, "m_NUD_Verzoegerung10");
			this.m_NUD_Verzoegerung10.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung10.Name = "m_NUD_Verzoegerung10";
			// 
			// m_ComboBox_Dann_Zustand10
			// 
			this.m_ComboBox_Dann_Zustand10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand10, "m_ComboBox_Dann_Zustand10");
			this.m_ComboBox_Dann_Zustand10.Name = "m_ComboBox_Dann_Zustand10";
			// 
			// m_ComboBox_Dann_Objekt10
			// 
			this.m_ComboBox_Dann_Objekt10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt10, "m_ComboBox_Dann_Objekt10");
			this.m_ComboBox_Dann_Objekt10.Name = "m_ComboBox_Dann_Objekt10";
			this.m_ComboBox_Dann_Objekt10.Sorted = true;
			this.m_ComboBox_Dann_Objekt10.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung20
			// 
			this.m_NUD_Verzoegerung20.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung20, "m_NUD_Verzoegerung20");
			this.m_NUD_Verzoegerung20.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung20.Name = "m_NUD_Verzoegerung20";
			// 
			// m_ComboBox_Dann_Zustand20
			// 
			this.m_ComboBox_Dann_Zustand20.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand20, "m_ComboBox_Dann_Zustand20");
			this.m_ComboBox_Dann_Zustand20.Name = "m_ComboBox_Dann_Zustand20";
			// 
			// m_ComboBox_Dann_Objekt20
			// 
			this.m_ComboBox_Dann_Objekt20.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt20, "m_ComboBox_Dann_Objekt20");
			this.m_ComboBox_Dann_Objekt20.Name = "m_ComboBox_Dann_Objekt20";
			this.m_ComboBox_Dann_Objekt20.Sorted = true;
			this.m_ComboBox_Dann_Objekt20.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung19
			// 
			this.m_NUD_Verzoegerung19.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung19, "m_NUD_Verzoegerung19");
			this.m_NUD_Verzoegerung19.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung19.Name = "m_NUD_Verzoegerung19";
			// 
			// m_ComboBox_Dann_Zustand19
			// 
			this.m_ComboBox_Dann_Zustand19.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand19, "m_ComboBox_Dann_Zustand19");
			this.m_ComboBox_Dann_Zustand19.Name = "m_ComboBox_Dann_Zustand19";
			// 
			// m_ComboBox_Dann_Objekt19
			// 
			this.m_ComboBox_Dann_Objekt19.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt19, "m_ComboBox_Dann_Objekt19");
			this.m_ComboBox_Dann_Objekt19.Name = "m_ComboBox_Dann_Objekt19";
			this.m_ComboBox_Dann_Objekt19.Sorted = true;
			this.m_ComboBox_Dann_Objekt19.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung18
			// 
			this.m_NUD_Verzoegerung18.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung18, "m_NUD_Verzoegerung18");
			this.m_NUD_Verzoegerung18.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung18.Name = "m_NUD_Verzoegerung18";
			// 
			// m_ComboBox_Dann_Zustand18
			// 
			this.m_ComboBox_Dann_Zustand18.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand18, "m_ComboBox_Dann_Zustand18");
			this.m_ComboBox_Dann_Zustand18.Name = "m_ComboBox_Dann_Zustand18";
			// 
			// m_ComboBox_Dann_Objekt18
			// 
			this.m_ComboBox_Dann_Objekt18.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt18, "m_ComboBox_Dann_Objekt18");
			this.m_ComboBox_Dann_Objekt18.Name = "m_ComboBox_Dann_Objekt18";
			this.m_ComboBox_Dann_Objekt18.Sorted = true;
			this.m_ComboBox_Dann_Objekt18.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung17
			// 
			this.m_NUD_Verzoegerung17.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung17, "m_NUD_Verzoegerung17");
			this.m_NUD_Verzoegerung17.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung17.Name = "m_NUD_Verzoegerung17";
			// 
			// m_ComboBox_Dann_Zustand17
			// 
			this.m_ComboBox_Dann_Zustand17.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand17, "m_ComboBox_Dann_Zustand17");
			this.m_ComboBox_Dann_Zustand17.Name = "m_ComboBox_Dann_Zustand17";
			// 
			// m_ComboBox_Dann_Objekt17
			// 
			this.m_ComboBox_Dann_Objekt17.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt17, "m_ComboBox_Dann_Objekt17");
			this.m_ComboBox_Dann_Objekt17.Name = "m_ComboBox_Dann_Objekt17";
			this.m_ComboBox_Dann_Objekt17.Sorted = true;
			this.m_ComboBox_Dann_Objekt17.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung16
			// 
			this.m_NUD_Verzoegerung16.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung16, "m_NUD_Verzoegerung16");
			this.m_NUD_Verzoegerung16.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung16.Name = "m_NUD_Verzoegerung16";
			// 
			// m_ComboBox_Dann_Zustand16
			// 
			this.m_ComboBox_Dann_Zustand16.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand16, "m_ComboBox_Dann_Zustand16");
			this.m_ComboBox_Dann_Zustand16.Name = "m_ComboBox_Dann_Zustand16";
			// 
			// m_ComboBox_Dann_Objekt16
			// 
			this.m_ComboBox_Dann_Objekt16.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt16, "m_ComboBox_Dann_Objekt16");
			this.m_ComboBox_Dann_Objekt16.Name = "m_ComboBox_Dann_Objekt16";
			this.m_ComboBox_Dann_Objekt16.Sorted = true;
			this.m_ComboBox_Dann_Objekt16.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung15
			// 
			this.m_NUD_Verzoegerung15.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung15, "m_NUD_Verzoegerung15");
			this.m_NUD_Verzoegerung15.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung15.Name = "m_NUD_Verzoegerung15";
			// 
			// m_ComboBox_Dann_Zustand15
			// 
			this.m_ComboBox_Dann_Zustand15.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand15, "m_ComboBox_Dann_Zustand15");
			this.m_ComboBox_Dann_Zustand15.Name = "m_ComboBox_Dann_Zustand15";
			// 
			// m_ComboBox_Dann_Objekt15
			// 
			this.m_ComboBox_Dann_Objekt15.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt15, "m_ComboBox_Dann_Objekt15");
			this.m_ComboBox_Dann_Objekt15.Name = "m_ComboBox_Dann_Objekt15";
			this.m_ComboBox_Dann_Objekt15.Sorted = true;
			this.m_ComboBox_Dann_Objekt15.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung14
			// 
			this.m_NUD_Verzoegerung14.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung14, "m_NUD_Verzoegerung14");
			this.m_NUD_Verzoegerung14.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung14.Name = "m_NUD_Verzoegerung14";
			// 
			// m_ComboBox_Dann_Zustand14
			// 
			this.m_ComboBox_Dann_Zustand14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand14, "m_ComboBox_Dann_Zustand14");
			this.m_ComboBox_Dann_Zustand14.Name = "m_ComboBox_Dann_Zustand14";
			// 
			// m_ComboBox_Dann_Objekt14
			// 
			this.m_ComboBox_Dann_Objekt14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt14, "m_ComboBox_Dann_Objekt14");
			this.m_ComboBox_Dann_Objekt14.Name = "m_ComboBox_Dann_Objekt14";
			this.m_ComboBox_Dann_Objekt14.Sorted = true;
			this.m_ComboBox_Dann_Objekt14.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung13
			// 
			this.m_NUD_Verzoegerung13.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung13, "m_NUD_Verzoegerung13");
			this.m_NUD_Verzoegerung13.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung13.Name = "m_NUD_Verzoegerung13";
			// 
			// m_ComboBox_Dann_Zustand13
			// 
			this.m_ComboBox_Dann_Zustand13.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand13, "m_ComboBox_Dann_Zustand13");
			this.m_ComboBox_Dann_Zustand13.Name = "m_ComboBox_Dann_Zustand13";
			// 
			// m_ComboBox_Dann_Objekt13
			// 
			this.m_ComboBox_Dann_Objekt13.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt13, "m_ComboBox_Dann_Objekt13");
			this.m_ComboBox_Dann_Objekt13.Name = "m_ComboBox_Dann_Objekt13";
			this.m_ComboBox_Dann_Objekt13.Sorted = true;
			this.m_ComboBox_Dann_Objekt13.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung12
			// 
			this.m_NUD_Verzoegerung12.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung12, "m_NUD_Verzoegerung12");
			this.m_NUD_Verzoegerung12.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung12.Name = "m_NUD_Verzoegerung12";
			// 
			// m_ComboBox_Dann_Zustand12
			// 
			this.m_ComboBox_Dann_Zustand12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand12, "m_ComboBox_Dann_Zustand12");
			this.m_ComboBox_Dann_Zustand12.Name = "m_ComboBox_Dann_Zustand12";
			// 
			// m_ComboBox_Dann_Objekt12
			// 
			this.m_ComboBox_Dann_Objekt12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt12, "m_ComboBox_Dann_Objekt12");
			this.m_ComboBox_Dann_Objekt12.Name = "m_ComboBox_Dann_Objekt12";
			this.m_ComboBox_Dann_Objekt12.Sorted = true;
			this.m_ComboBox_Dann_Objekt12.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung11
			// 
			this.m_NUD_Verzoegerung11.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung11, "m_NUD_Verzoegerung11");
			this.m_NUD_Verzoegerung11.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung11.Name = "m_NUD_Verzoegerung11";
			// 
			// m_ComboBox_Wenn_Zustand20
			// 
			this.m_ComboBox_Wenn_Zustand20.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand20, "m_ComboBox_Wenn_Zustand20");
			this.m_ComboBox_Wenn_Zustand20.Name = "m_ComboBox_Wenn_Zustand20";
			// 
			// m_ComboBox_Wenn_Objekt20
			// 
			this.m_ComboBox_Wenn_Objekt20.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt20, "m_ComboBox_Wenn_Objekt20");
			this.m_ComboBox_Wenn_Objekt20.Name = "m_ComboBox_Wenn_Objekt20";
			this.m_ComboBox_Wenn_Objekt20.Sorted = true;
			this.m_ComboBox_Wenn_Objekt20.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand19
			// 
			this.m_ComboBox_Wenn_Zustand19.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand19, "m_ComboBox_Wenn_Zustand19");
			this.m_ComboBox_Wenn_Zustand19.Name = "m_ComboBox_Wenn_Zustand19";
			// 
			// m_ComboBox_Wenn_Objekt19
			// 
			this.m_ComboBox_Wenn_Objekt19.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt19, "m_ComboBox_Wenn_Objekt19");
			this.m_ComboBox_Wenn_Objekt19.Name = "m_ComboBox_Wenn_Objekt19";
			this.m_ComboBox_Wenn_Objekt19.Sorted = true;
			this.m_ComboBox_Wenn_Objekt19.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand18
			// 
			this.m_ComboBox_Wenn_Zustand18.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand18, "m_ComboBox_Wenn_Zustand18");
			this.m_ComboBox_Wenn_Zustand18.Name = "m_ComboBox_Wenn_Zustand18";
			// 
			// m_ComboBox_Wenn_Objekt18
			// 
			this.m_ComboBox_Wenn_Objekt18.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt18, "m_ComboBox_Wenn_Objekt18");
			this.m_ComboBox_Wenn_Objekt18.Name = "m_ComboBox_Wenn_Objekt18";
			this.m_ComboBox_Wenn_Objekt18.Sorted = true;
			this.m_ComboBox_Wenn_Objekt18.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand17
			// 
			this.m_ComboBox_Wenn_Zustand17.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand17, "m_ComboBox_Wenn_Zustand17");
			this.m_ComboBox_Wenn_Zustand17.Name = "m_ComboBox_Wenn_Zustand17";
			// 
			// m_ComboBox_Wenn_Objekt17
			// 
			this.m_ComboBox_Wenn_Objekt17.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt17, "m_ComboBox_Wenn_Objekt17");
			this.m_ComboBox_Wenn_Objekt17.Name = "m_ComboBox_Wenn_Objekt17";
			this.m_ComboBox_Wenn_Objekt17.Sorted = true;
			this.m_ComboBox_Wenn_Objekt17.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand16
			// 
			this.m_ComboBox_Wenn_Zustand16.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand16, "m_ComboBox_Wenn_Zustand16");
			this.m_ComboBox_Wenn_Zustand16.Name = "m_ComboBox_Wenn_Zustand16";
			// 
			// m_ComboBox_Wenn_Objekt16
			// 
			this.m_ComboBox_Wenn_Objekt16.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt16, "m_ComboBox_Wenn_Objekt16");
			this.m_ComboBox_Wenn_Objekt16.Name = "m_ComboBox_Wenn_Objekt16";
			this.m_ComboBox_Wenn_Objekt16.Sorted = true;
			this.m_ComboBox_Wenn_Objekt16.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand15
			// 
			this.m_ComboBox_Wenn_Zustand15.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand15, "m_ComboBox_Wenn_Zustand15");
			this.m_ComboBox_Wenn_Zustand15.Name = "m_ComboBox_Wenn_Zustand15";
			// 
			// m_ComboBox_Wenn_Objekt15
			// 
			this.m_ComboBox_Wenn_Objekt15.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt15, "m_ComboBox_Wenn_Objekt15");
			this.m_ComboBox_Wenn_Objekt15.Name = "m_ComboBox_Wenn_Objekt15";
			this.m_ComboBox_Wenn_Objekt15.Sorted = true;
			this.m_ComboBox_Wenn_Objekt15.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand14
			// 
			this.m_ComboBox_Wenn_Zustand14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand14, "m_ComboBox_Wenn_Zustand14");
			this.m_ComboBox_Wenn_Zustand14.Name = "m_ComboBox_Wenn_Zustand14";
			// 
			// m_ComboBox_Wenn_Objekt14
			// 
			this.m_ComboBox_Wenn_Objekt14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt14, "m_ComboBox_Wenn_Objekt14");
			this.m_ComboBox_Wenn_Objekt14.Name = "m_ComboBox_Wenn_Objekt14";
			this.m_ComboBox_Wenn_Objekt14.Sorted = true;
			this.m_ComboBox_Wenn_Objekt14.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand13
			// 
			this.m_ComboBox_Wenn_Zustand13.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand13, "m_ComboBox_Wenn_Zustand13");
			this.m_ComboBox_Wenn_Zustand13.Name = "m_ComboBox_Wenn_Zustand13";
			// 
			// m_ComboBox_Wenn_Objekt13
			// 
			this.m_ComboBox_Wenn_Objekt13.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt13, "m_ComboBox_Wenn_Objekt13");
			this.m_ComboBox_Wenn_Objekt13.Name = "m_ComboBox_Wenn_Objekt13";
			this.m_ComboBox_Wenn_Objekt13.Sorted = true;
			this.m_ComboBox_Wenn_Objekt13.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Dann_Zustand11
			// 
			this.m_ComboBox_Dann_Zustand11.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand11, "m_ComboBox_Dann_Zustand11");
			this.m_ComboBox_Dann_Zustand11.Name = "m_ComboBox_Dann_Zustand11";
			// 
			// m_ComboBox_Dann_Objekt11
			// 
			this.m_ComboBox_Dann_Objekt11.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt11, "m_ComboBox_Dann_Objekt11");
			this.m_ComboBox_Dann_Objekt11.Name = "m_ComboBox_Dann_Objekt11";
			this.m_ComboBox_Dann_Objekt11.Sorted = true;
			this.m_ComboBox_Dann_Objekt11.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand12
			// 
			this.m_ComboBox_Wenn_Zustand12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand12, "m_ComboBox_Wenn_Zustand12");
			this.m_ComboBox_Wenn_Zustand12.Name = "m_ComboBox_Wenn_Zustand12";
			// 
			// m_ComboBox_Wenn_Objekt12
			// 
			this.m_ComboBox_Wenn_Objekt12.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt12, "m_ComboBox_Wenn_Objekt12");
			this.m_ComboBox_Wenn_Objekt12.Name = "m_ComboBox_Wenn_Objekt12";
			this.m_ComboBox_Wenn_Objekt12.Sorted = true;
			this.m_ComboBox_Wenn_Objekt12.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand11
			// 
			this.m_ComboBox_Wenn_Zustand11.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand11, "m_ComboBox_Wenn_Zustand11");
			this.m_ComboBox_Wenn_Zustand11.Name = "m_ComboBox_Wenn_Zustand11";
			// 
			// m_ComboBox_Wenn_Objekt11
			// 
			this.m_ComboBox_Wenn_Objekt11.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt11, "m_ComboBox_Wenn_Objekt11");
			this.m_ComboBox_Wenn_Objekt11.Name = "m_ComboBox_Wenn_Objekt11";
			this.m_ComboBox_Wenn_Objekt11.Sorted = true;
			this.m_ComboBox_Wenn_Objekt11.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung30
			// 
			this.m_NUD_Verzoegerung30.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung30, "m_NUD_Verzoegerung30");
			this.m_NUD_Verzoegerung30.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung30.Name = "m_NUD_Verzoegerung30";
			// 
			// m_ComboBox_Dann_Zustand30
			// 
			this.m_ComboBox_Dann_Zustand30.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand30, "m_ComboBox_Dann_Zustand30");
			this.m_ComboBox_Dann_Zustand30.Name = "m_ComboBox_Dann_Zustand30";
			// 
			// m_ComboBox_Dann_Objekt30
			// 
			this.m_ComboBox_Dann_Objekt30.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt30, "m_ComboBox_Dann_Objekt30");
			this.m_ComboBox_Dann_Objekt30.Name = "m_ComboBox_Dann_Objekt30";
			this.m_ComboBox_Dann_Objekt30.Sorted = true;
			this.m_ComboBox_Dann_Objekt30.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung29
			// 
			this.m_NUD_Verzoegerung29.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung29, "m_NUD_Verzoegerung29");
			this.m_NUD_Verzoegerung29.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung29.Name = "m_NUD_Verzoegerung29";
			// 
			// m_ComboBox_Dann_Zustand29
			// 
			this.m_ComboBox_Dann_Zustand29.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand29, "m_ComboBox_Dann_Zustand29");
			this.m_ComboBox_Dann_Zustand29.Name = "m_ComboBox_Dann_Zustand29";
			// 
			// m_ComboBox_Dann_Objekt29
			// 
			this.m_ComboBox_Dann_Objekt29.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt29, "m_ComboBox_Dann_Objekt29");
			this.m_ComboBox_Dann_Objekt29.Name = "m_ComboBox_Dann_Objekt29";
			this.m_ComboBox_Dann_Objekt29.Sorted = true;
			this.m_ComboBox_Dann_Objekt29.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung28
			// 
			this.m_NUD_Verzoegerung28.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung28, "m_NUD_Verzoegerung28");
			this.m_NUD_Verzoegerung28.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung28.Name = "m_NUD_Verzoegerung28";
			// 
			// m_ComboBox_Dann_Zustand28
			// 
			this.m_ComboBox_Dann_Zustand28.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand28, "m_ComboBox_Dann_Zustand28");
			this.m_ComboBox_Dann_Zustand28.Name = "m_ComboBox_Dann_Zustand28";
			// 
			// m_ComboBox_Dann_Objekt28
			// 
			this.m_ComboBox_Dann_Objekt28.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt28, "m_ComboBox_Dann_Objekt28");
			this.m_ComboBox_Dann_Objekt28.Name = "m_ComboBox_Dann_Objekt28";
			this.m_ComboBox_Dann_Objekt28.Sorted = true;
			this.m_ComboBox_Dann_Objekt28.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung27
			// 
			this.m_NUD_Verzoegerung27.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung27, "m_NUD_Verzoegerung27");
			this.m_NUD_Verzoegerung27.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung27.Name = "m_NUD_Verzoegerung27";
			// 
			// m_ComboBox_Dann_Zustand27
			// 
			this.m_ComboBox_Dann_Zustand27.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand27, "m_ComboBox_Dann_Zustand27");
			this.m_ComboBox_Dann_Zustand27.Name = "m_ComboBox_Dann_Zustand27";
			// 
			// m_ComboBox_Dann_Objekt27
			// 
			this.m_ComboBox_Dann_Objekt27.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt27, "m_ComboBox_Dann_Objekt27");
			this.m_ComboBox_Dann_Objekt27.Name = "m_ComboBox_Dann_Objekt27";
			this.m_ComboBox_Dann_Objekt27.Sorted = true;
			this.m_ComboBox_Dann_Objekt27.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung26
			// 
			this.m_NUD_Verzoegerung26.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung26, "m_NUD_Verzoegerung26");
			this.m_NUD_Verzoegerung26.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung26.Name = "m_NUD_Verzoegerung26";
			// 
			// m_ComboBox_Dann_Zustand26
			// 
			this.m_ComboBox_Dann_Zustand26.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand26, "m_ComboBox_Dann_Zustand26");
			this.m_ComboBox_Dann_Zustand26.Name = "m_ComboBox_Dann_Zustand26";
			// 
			// m_ComboBox_Dann_Objekt26
			// 
			this.m_ComboBox_Dann_Objekt26.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt26, "m_ComboBox_Dann_Objekt26");
			this.m_ComboBox_Dann_Objekt26.Name = "m_ComboBox_Dann_Objekt26";
			this.m_ComboBox_Dann_Objekt26.Sorted = true;
			this.m_ComboBox_Dann_Objekt26.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung25
			// 
			this.m_NUD_Verzoegerung25.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung25, "m_NUD_Verzoegerung25");
			this.m_NUD_Verzoegerung25.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung25.Name = "m_NUD_Verzoegerung25";
			// 
			// m_ComboBox_Dann_Zustand25
			// 
			this.m_ComboBox_Dann_Zustand25.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand25, "m_ComboBox_Dann_Zustand25");
			this.m_ComboBox_Dann_Zustand25.Name = "m_ComboBox_Dann_Zustand25";
			// 
			// m_ComboBox_Dann_Objekt25
			// 
			this.m_ComboBox_Dann_Objekt25.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt25, "m_ComboBox_Dann_Objekt25");
			this.m_ComboBox_Dann_Objekt25.Name = "m_ComboBox_Dann_Objekt25";
			this.m_ComboBox_Dann_Objekt25.Sorted = true;
			this.m_ComboBox_Dann_Objekt25.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung24
			// 
			this.m_NUD_Verzoegerung24.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung24, "m_NUD_Verzoegerung24");
			this.m_NUD_Verzoegerung24.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung24.Name = "m_NUD_Verzoegerung24";
			// 
			// m_ComboBox_Dann_Zustand24
			// 
			this.m_ComboBox_Dann_Zustand24.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand24, "m_ComboBox_Dann_Zustand24");
			this.m_ComboBox_Dann_Zustand24.Name = "m_ComboBox_Dann_Zustand24";
			// 
			// m_ComboBox_Dann_Objekt24
			// 
			this.m_ComboBox_Dann_Objekt24.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt24, "m_ComboBox_Dann_Objekt24");
			this.m_ComboBox_Dann_Objekt24.Name = "m_ComboBox_Dann_Objekt24";
			this.m_ComboBox_Dann_Objekt24.Sorted = true;
			this.m_ComboBox_Dann_Objekt24.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung23
			// 
			this.m_NUD_Verzoegerung23.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung23, "m_NUD_Verzoegerung23");
			this.m_NUD_Verzoegerung23.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung23.Name = "m_NUD_Verzoegerung23";
			// 
			// m_ComboBox_Dann_Zustand23
			// 
			this.m_ComboBox_Dann_Zustand23.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand23, "m_ComboBox_Dann_Zustand23");
			this.m_ComboBox_Dann_Zustand23.Name = "m_ComboBox_Dann_Zustand23";
			// 
			// m_ComboBox_Dann_Objekt23
			// 
			this.m_ComboBox_Dann_Objekt23.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt23, "m_ComboBox_Dann_Objekt23");
			this.m_ComboBox_Dann_Objekt23.Name = "m_ComboBox_Dann_Objekt23";
			this.m_ComboBox_Dann_Objekt23.Sorted = true;
			this.m_ComboBox_Dann_Objekt23.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung22
			// 
			this.m_NUD_Verzoegerung22.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung22, "m_NUD_Verzoegerung22");
			this.m_NUD_Verzoegerung22.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung22.Name = "m_NUD_Verzoegerung22";
			// 
			// m_ComboBox_Dann_Zustand22
			// 
			this.m_ComboBox_Dann_Zustand22.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand22, "m_ComboBox_Dann_Zustand22");
			this.m_ComboBox_Dann_Zustand22.Name = "m_ComboBox_Dann_Zustand22";
			// 
			// m_ComboBox_Dann_Objekt22
			// 
			this.m_ComboBox_Dann_Objekt22.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt22, "m_ComboBox_Dann_Objekt22");
			this.m_ComboBox_Dann_Objekt22.Name = "m_ComboBox_Dann_Objekt22";
			this.m_ComboBox_Dann_Objekt22.Sorted = true;
			this.m_ComboBox_Dann_Objekt22.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_NUD_Verzoegerung21
			// 
			this.m_NUD_Verzoegerung21.Increment = new decimal(new int[] {
																			100,
																			0,
																			0,
																			0});
			resources.ApplyResources(this.m_NUD_Verzoegerung21, "m_NUD_Verzoegerung21");
			this.m_NUD_Verzoegerung21.Maximum = new decimal(new int[] {
																		  60000,
																		  0,
																		  0,
																		  0});
			this.m_NUD_Verzoegerung21.Name = "m_NUD_Verzoegerung21";
			// 
			// m_ComboBox_Wenn_Zustand30
			// 
			this.m_ComboBox_Wenn_Zustand30.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand30, "m_ComboBox_Wenn_Zustand30");
			this.m_ComboBox_Wenn_Zustand30.Name = "m_ComboBox_Wenn_Zustand30";
			// 
			// m_ComboBox_Wenn_Objekt30
			// 
			this.m_ComboBox_Wenn_Objekt30.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt30, "m_ComboBox_Wenn_Objekt30");
			this.m_ComboBox_Wenn_Objekt30.Name = "m_ComboBox_Wenn_Objekt30";
			this.m_ComboBox_Wenn_Objekt30.Sorted = true;
			this.m_ComboBox_Wenn_Objekt30.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand29
			// 
			this.m_ComboBox_Wenn_Zustand29.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand29, "m_ComboBox_Wenn_Zustand29");
			this.m_ComboBox_Wenn_Zustand29.Name = "m_ComboBox_Wenn_Zustand29";
			// 
			// m_ComboBox_Wenn_Objekt29
			// 
			this.m_ComboBox_Wenn_Objekt29.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt29, "m_ComboBox_Wenn_Objekt29");
			this.m_ComboBox_Wenn_Objekt29.Name = "m_ComboBox_Wenn_Objekt29";
			this.m_ComboBox_Wenn_Objekt29.Sorted = true;
			this.m_ComboBox_Wenn_Objekt29.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand28
			// 
			this.m_ComboBox_Wenn_Zustand28.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand28, "m_ComboBox_Wenn_Zustand28");
			this.m_ComboBox_Wenn_Zustand28.Name = "m_ComboBox_Wenn_Zustand28";
			// 
			// m_ComboBox_Wenn_Objekt28
			// 
			this.m_ComboBox_Wenn_Objekt28.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt28, "m_ComboBox_Wenn_Objekt28");
			this.m_ComboBox_Wenn_Objekt28.Name = "m_ComboBox_Wenn_Objekt28";
			this.m_ComboBox_Wenn_Objekt28.Sorted = true;
			this.m_ComboBox_Wenn_Objekt28.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand27
			// 
			this.m_ComboBox_Wenn_Zustand27.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand27, "m_ComboBox_Wenn_Zustand27");
			this.m_ComboBox_Wenn_Zustand27.Name = "m_ComboBox_Wenn_Zustand27";
			// 
			// m_ComboBox_Wenn_Objekt27
			// 
			this.m_ComboBox_Wenn_Objekt27.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt27, "m_ComboBox_Wenn_Objekt27");
			this.m_ComboBox_Wenn_Objekt27.Name = "m_ComboBox_Wenn_Objekt27";
			this.m_ComboBox_Wenn_Objekt27.Sorted = true;
			this.m_ComboBox_Wenn_Objekt27.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand26
			// 
			this.m_ComboBox_Wenn_Zustand26.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand26, "m_ComboBox_Wenn_Zustand26");
			this.m_ComboBox_Wenn_Zustand26.Name = "m_ComboBox_Wenn_Zustand26";
			// 
			// m_ComboBox_Wenn_Objekt26
			// 
			this.m_ComboBox_Wenn_Objekt26.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt26, "m_ComboBox_Wenn_Objekt26");
			this.m_ComboBox_Wenn_Objekt26.Name = "m_ComboBox_Wenn_Objekt26";
			this.m_ComboBox_Wenn_Objekt26.Sorted = true;
			this.m_ComboBox_Wenn_Objekt26.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand25
			// 
			this.m_ComboBox_Wenn_Zustand25.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand25, "m_ComboBox_Wenn_Zustand25");
			this.m_ComboBox_Wenn_Zustand25.Name = "m_ComboBox_Wenn_Zustand25";
			// 
			// m_ComboBox_Wenn_Objekt25
			// 
			this.m_ComboBox_Wenn_Objekt25.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt25, "m_ComboBox_Wenn_Objekt25");
			this.m_ComboBox_Wenn_Objekt25.Name = "m_ComboBox_Wenn_Objekt25";
			this.m_ComboBox_Wenn_Objekt25.Sorted = true;
			this.m_ComboBox_Wenn_Objekt25.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand24
			// 
			this.m_ComboBox_Wenn_Zustand24.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand24, "m_ComboBox_Wenn_Zustand24");
			this.m_ComboBox_Wenn_Zustand24.Name = "m_ComboBox_Wenn_Zustand24";
			// 
			// m_ComboBox_Wenn_Objekt24
			// 
			this.m_ComboBox_Wenn_Objekt24.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt24, "m_ComboBox_Wenn_Objekt24");
			this.m_ComboBox_Wenn_Objekt24.Name = "m_ComboBox_Wenn_Objekt24";
			this.m_ComboBox_Wenn_Objekt24.Sorted = true;
			this.m_ComboBox_Wenn_Objekt24.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand23
			// 
			this.m_ComboBox_Wenn_Zustand23.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand23, "m_ComboBox_Wenn_Zustand23");
			this.m_ComboBox_Wenn_Zustand23.Name = "m_ComboBox_Wenn_Zustand23";
			// 
			// m_ComboBox_Wenn_Objekt23
			// 
			this.m_ComboBox_Wenn_Objekt23.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt23, "m_ComboBox_Wenn_Objekt23");
			this.m_ComboBox_Wenn_Objekt23.Name = "m_ComboBox_Wenn_Objekt23";
			this.m_ComboBox_Wenn_Objekt23.Sorted = true;
			this.m_ComboBox_Wenn_Objekt23.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Dann_Zustand21
			// 
			this.m_ComboBox_Dann_Zustand21.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Zustand21, "m_ComboBox_Dann_Zustand21");
			this.m_ComboBox_Dann_Zustand21.Name = "m_ComboBox_Dann_Zustand21";
			// 
			// m_ComboBox_Dann_Objekt21
			// 
			this.m_ComboBox_Dann_Objekt21.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Dann_Objekt21, "m_ComboBox_Dann_Objekt21");
			this.m_ComboBox_Dann_Objekt21.Name = "m_ComboBox_Dann_Objekt21";
			this.m_ComboBox_Dann_Objekt21.Sorted = true;
			this.m_ComboBox_Dann_Objekt21.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Dann_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand22
			// 
			this.m_ComboBox_Wenn_Zustand22.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand22, "m_ComboBox_Wenn_Zustand22");
			this.m_ComboBox_Wenn_Zustand22.Name = "m_ComboBox_Wenn_Zustand22";
			// 
			// m_ComboBox_Wenn_Objekt22
			// 
			this.m_ComboBox_Wenn_Objekt22.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt22, "m_ComboBox_Wenn_Objekt22");
			this.m_ComboBox_Wenn_Objekt22.Name = "m_ComboBox_Wenn_Objekt22";
			this.m_ComboBox_Wenn_Objekt22.Sorted = true;
			this.m_ComboBox_Wenn_Objekt22.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// m_ComboBox_Wenn_Zustand21
			// 
			this.m_ComboBox_Wenn_Zustand21.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Zustand21, "m_ComboBox_Wenn_Zustand21");
			this.m_ComboBox_Wenn_Zustand21.Name = "m_ComboBox_Wenn_Zustand21";
			// 
			// m_ComboBox_Wenn_Objekt21
			// 
			this.m_ComboBox_Wenn_Objekt21.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_ComboBox_Wenn_Objekt21, "m_ComboBox_Wenn_Objekt21");
			this.m_ComboBox_Wenn_Objekt21.Name = "m_ComboBox_Wenn_Objekt21";
			this.m_ComboBox_Wenn_Objekt21.Sorted = true;
			this.m_ComboBox_Wenn_Objekt21.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Wenn_Objekt_SelectedIndexChanged);
			// 
			// SchaltbedingungenForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_NUD_Verzoegerung30);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand30);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt30);
			this.Controls.Add(this.m_NUD_Verzoegerung29);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand29);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt29);
			this.Controls.Add(this.m_NUD_Verzoegerung28);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand28);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt28);
			this.Controls.Add(this.m_NUD_Verzoegerung27);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand27);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt27);
			this.Controls.Add(this.m_NUD_Verzoegerung26);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand26);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt26);
			this.Controls.Add(this.m_NUD_Verzoegerung25);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand25);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt25);
			this.Controls.Add(this.m_NUD_Verzoegerung24);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand24);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt24);
			this.Controls.Add(this.m_NUD_Verzoegerung23);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand23);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt23);
			this.Controls.Add(this.m_NUD_Verzoegerung22);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand22);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt22);
			this.Controls.Add(this.m_NUD_Verzoegerung21);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand30);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt30);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand29);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt29);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand28);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt28);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand27);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt27);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand26);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt26);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand25);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt25);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand24);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt24);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand23);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt23);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand21);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt21);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand22);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt22);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand21);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt21);
			this.Controls.Add(this.m_NUD_Verzoegerung20);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand20);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt20);
			this.Controls.Add(this.m_NUD_Verzoegerung19);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand19);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt19);
			this.Controls.Add(this.m_NUD_Verzoegerung18);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand18);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt18);
			this.Controls.Add(this.m_NUD_Verzoegerung17);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand17);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt17);
			this.Controls.Add(this.m_NUD_Verzoegerung16);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand16);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt16);
			this.Controls.Add(this.m_NUD_Verzoegerung15);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand15);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt15);
			this.Controls.Add(this.m_NUD_Verzoegerung14);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand14);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt14);
			this.Controls.Add(this.m_NUD_Verzoegerung13);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand13);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt13);
			this.Controls.Add(this.m_NUD_Verzoegerung12);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand12);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt12);
			this.Controls.Add(this.m_NUD_Verzoegerung11);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand20);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt20);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand19);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt19);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand18);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt18);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand17);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt17);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand16);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt16);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand15);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt15);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand14);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt14);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand13);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt13);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand11);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt11);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand12);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt12);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand11);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt11);
			this.Controls.Add(this.m_NUD_Verzoegerung10);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand10);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt10);
			this.Controls.Add(this.m_NUD_Verzoegerung9);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand9);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt9);
			this.Controls.Add(this.m_NUD_Verzoegerung8);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand8);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt8);
			this.Controls.Add(this.m_NUD_Verzoegerung7);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand7);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt7);
			this.Controls.Add(this.m_NUD_Verzoegerung6);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand6);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt6);
			this.Controls.Add(this.m_NUD_Verzoegerung5);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand5);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt5);
			this.Controls.Add(this.m_NUD_Verzoegerung4);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand4);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt4);
			this.Controls.Add(this.m_NUD_Verzoegerung3);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand3);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt3);
			this.Controls.Add(this.m_NUD_Verzoegerung2);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand2);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt2);
			this.Controls.Add(this.m_Label_Zustand);
			this.Controls.Add(this.m_NUD_Verzoegerung1);
			this.Controls.Add(this.m_Label_Verzoegerung);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand10);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt10);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand9);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt9);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand8);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt8);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand7);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt7);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand6);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt6);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand5);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt5);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand4);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt4);
			this.Controls.Add(this.m_Button_Neu);
			this.Controls.Add(this.m_CheckBox_Oder);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand3);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt3);
			this.Controls.Add(this.m_CheckBox_Active);
			this.Controls.Add(this.m_Button_Delete);
			this.Controls.Add(this.m_Button_Ok);
			this.Controls.Add(this.m_ComboBox_Dann_Zustand1);
			this.Controls.Add(this.m_Label_Zustand2);
			this.Controls.Add(this.m_ComboBox_Dann_Objekt1);
			this.Controls.Add(this.m_Label_Dann);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand2);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt2);
			this.Controls.Add(this.m_ComboBox_Wenn_Zustand1);
			this.Controls.Add(this.m_ComboBox_Wenn_Objekt1);
			this.Controls.Add(this.m_Label_Wenn);
			this.Controls.Add(this.m_ComboBox_Name);
			this.Controls.Add(this.m_Label_Name);
			this.Name = "SchaltbedingungenForm";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung20)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung19)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung18)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung17)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung16)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung15)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung14)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung13)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung12)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung11)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung30)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung29)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung28)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung27)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung26)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung25)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung24)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung23)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung22)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NUD_Verzoegerung21)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion




		#region Events / EventHandlers

		/// <summary>
		/// Validates the first condition, the first action and the name, then writes all 30 rows
		/// into the rule, saves the whole list and reloads the names. Any exception, whether from
		/// parsing or from saving, is shown as a message instead of being raised.
		/// </summary>
		private void m_Button_Ok_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The <kein> entry has an index too, so it passes these checks and is stored as id
				// -1.
				if (m_ComboBox_Wenn_Objekt1.SelectedIndex == -1)
				{
					// Only row 1 is required. Rows 2 to 30 may stay empty and are then stored as
					// id -1.
					MessageBox.Show(ECosMisc.Localization.GetString("Bitte wählen Sie das Objekt für die erste Bedingung!"));
					m_ComboBox_Wenn_Objekt1.Focus();
					return;
				}
				// Checked before the name, so a missing object is reported even when a name was
				// typed.
				if (m_ComboBox_Dann_Objekt1.SelectedIndex == -1)
				{
					MessageBox.Show(ECosMisc.Localization.GetString("Bitte wählen Sie das erste zu schaltende Objekt für diese Bedingung!"));
					m_ComboBox_Dann_Objekt1.Focus();
					return;
				}
				// The name box has no DropDownList style, so a typed name arrives in Text without
				// any item being selected.
				if (m_ComboBox_Name.Text == "")
				{
					MessageBox.Show(ECosMisc.Localization.GetString("Bitte geben Sie einen Namen für die neue Bedingung an, oder wählen Sie eine Bedingung aus, die Sie ändern möchten!"));
					m_ComboBox_Name.Focus();
					return;
				}
				
				Schaltbedingung s;
				// Only a rule picked from the list is replaced; any other text in the name box
				// creates a new rule under that name.
				if (m_ComboBox_Name.SelectedIndex > -1)
				{
					s = (Schaltbedingung)m_ComboBox_Name.SelectedItem;
					// The edited rule leaves the list just before it is added again at the end, so
					// after saving it sits in the last INI section. An exception while reading the
					// rows leaves it in m_Schaltbedingungen, together with any rows already written
					// into it.
				}
				else
				{
					// The new rule takes the typed text as its name, and its row arrays come from
					// the Schaltbedingung constructor.
					s = new Schaltbedingung(m_Konfiguration, m_ECoSControl, m_ComboBox_Name.Text);
				}

				// Each row is read into the rule's arrays by index, so ObjektWennID, ZustandWenn,
				// ObjektDannID, ZustandDann and VerzoegerungDann must each hold at least 30
				// elements.
				for (int i = 0; i < m_ObjectWenn.Length; i++)
				{
					// ref passes the array elements themselves, so GetValues writes straight into
					// the rule.
					GetValues(m_ObjectWenn[i].SelectedItem, m_ZustandWenn[i].SelectedItem, ref s.ObjektWennID[i], ref s.ZustandWenn[i]);
				}
				for (int i = 0; i < m_ObjectDann.Length; i++)
				{
					// Value is a decimal limited to 0..60000, so the cast to uint keeps it whole.
					GetValues(m_ObjectDann[i].SelectedItem, m_ZustandDann[i].SelectedItem, m_ZustandDann[i].SelectedIndex, (uint)m_NUDVerzoegerung[i].Value, 
						ref s.ObjektDannID[i], ref s.ZustandDann[i], ref s.VerzoegerungDann[i]);
				}

				// Set only after all rows were read without an exception.
				s.Aktiv = m_CheckBox_Active.Checked;
				s.Oder = m_CheckBox_Oder.Checked;

				// For a new rule Remove finds nothing and does nothing, so in both cases the rule
				// ends up last.
				m_Schaltbedingungen.Remove(s);
				m_Schaltbedingungen.Add(s);
				Save();
				// This message appears only after Save has returned.
				MessageBox.Show(ECosMisc.Localization.GetString("Schaltbedingung wurde gespeichert!"));
				// Init(true) keeps the device lists and the fields; only the name list is rebuilt.
				Init(true);
			}
			catch (Exception ex)
			{
				// If the exception came from Save, the rule stays in the list, because Remove and
				// Add ran before it.
				MessageBox.Show(string.Format(ECosMisc.Localization.GetString("Fehler beim Übernehmen der Einstellungen. {0}"), ex.Message));
			}
		}


		/// <summary>
		/// Runs whenever the selected name changes, including when Init selects a name. The
		/// selected item is cast straight to a rule.
		/// </summary>
		private void m_ComboBox_Name_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Every row is written, so no field keeps a value from the rule shown before.
			Schaltbedingung s = (Schaltbedingung)m_ComboBox_Name.SelectedItem;
			for (int i = 0; i < m_ObjectWenn.Length; i++)
			{
				// The null checks skip any array slot that was never bound to a designer control.
				if (m_ObjectWenn[i] != null)
				{
					if (s.ObjektWennID[i] != -1)
					{
						// Setting the object fires m_ComboBox_Wenn_Objekt_SelectedIndexChanged,
						// which refills this row's state list and selects its first entry. The
						// state can only be restored after that, so these two steps must stay in
						// this order.
						m_ObjectWenn[i].SelectedItem = Schaltbedingung.GetObjektByID(m_ECoSControl, s.ObjektWennID[i]);
					}
					else
					{
						// An unused row is cleared. When its index changes, the row handler then
						// empties its state list as well.
						m_ObjectWenn[i].SelectedIndex = -1;
					}
				}
				if (m_ZustandWenn[i] != null)
				{
					if (s.ObjektWennID[i] != -1)
					{
						// Assigning a plain int matches the boxed int entry by value, so a stored
						// 2 selects the entry 2.
						m_ZustandWenn[i].SelectedItem = s.ZustandWenn[i];
					}
					else
					{
						m_ZustandWenn[i].SelectedIndex = -1;
					}
				}
			}
			for (int i = 0; i < m_ObjectDann.Length; i++)
			{
				if (m_ObjectDann[i] != null)
				{
					if (s.ObjektDannID[i] != -1)
					{
						// As on the condition side, this fires the action row handler, which fills
						// the state list that the next step reads.
						m_ObjectDann[i].SelectedItem = Schaltbedingung.GetObjektByID(m_ECoSControl, s.ObjektDannID[i]);
					}
					else
					{
						m_ObjectDann[i].SelectedIndex = -1;
					}
				}
				if (m_ZustandDann[i] != null)
				{
					if (s.ObjektDannID[i] != -1)
					{
						// The object was set just above, so the state list already holds the
						// locomotive actions. Those are matched by stored position, all other
						// states by their boxed int value.
						if (m_ObjectDann[i].SelectedItem is ECoSObj.ECoSLok)
						{
							// A stored index outside 0..189 makes this assignment throw.
							m_ZustandDann[i].SelectedIndex = s.ZustandDann[i];
						}
						else
						{
							m_ZustandDann[i].SelectedItem = s.ZustandDann[i];
						}
					}
					else
					{
						m_ZustandDann[i].SelectedIndex = -1;
					}
				}
				if (m_NUDVerzoegerung[i] != null)
				{
					// The value must lie within 0..60000, the Maximum set on every delay control;
					// a larger stored value makes this assignment throw.
					m_NUDVerzoegerung[i].Value = s.VerzoegerungDann[i];
				}
			}
			// The flags are set last, after all 30 rows.
			m_CheckBox_Active.Checked = s.Aktiv;
			m_CheckBox_Oder.Checked = s.Oder;
		}


		/// <summary>
		/// The same handler serves all 30 object boxes; sender picks the row whose state list is
		/// refilled.
		/// </summary>
		private void m_ComboBox_Wenn_Objekt_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			for (int i = 0; i < m_ObjectWenn.Length; i++)
			{
				// Compared by reference, so only the box that fired is refilled.
				if (m_ObjectWenn[i] == sender)
				{
					FillWennZustand(m_ObjectWenn[i], m_ZustandWenn[i]);
					break;
				}
			}
		}


		private void m_ComboBox_Dann_Objekt_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			for (int i = 0; i < m_ObjectDann.Length; i++)
			{
				if (m_ObjectDann[i] == sender)
				{
					// Only this row's state list is rebuilt, and its delay keeps its value.
					FillDannZustand(m_ObjectDann[i], m_ZustandDann[i]);
					break;
				}
			}
		}


		/// <summary>
		/// Removes the selected rule, saves the shortened list and reloads the names, which selects
		/// and shows the first remaining rule.
		/// </summary>
		private void m_Button_Delete_Click(object sender, System.EventArgs e)
		{
			// A rule must be picked from the list; typed text alone leaves the index at -1.
			if (m_ComboBox_Name.SelectedIndex > -1)
			{
				m_Schaltbedingungen.Remove(m_ComboBox_Name.SelectedItem);
				// The list is already one shorter here, so the Anzahl that gets written drops by
				// one.
				Save();
				MessageBox.Show(ECosMisc.Localization.GetString("Schaltbedingung wurde gelöscht!"));
				Init(true);
				return;
			}
			MessageBox.Show(ECosMisc.Localization.GetString("Bitte wählen Sie die zu löschende Bedingung."));
		}


		/// <summary>
		/// Clears all fields, including the delays that Init(false) leaves unchanged.
		/// </summary>
		private void m_Button_Neu_Click(object sender, System.EventArgs e)
		{
			// This only resets the dialog; m_Schaltbedingungen and the INI file stay untouched
			// until OK.
			m_ComboBox_Name.Text = "";
			for (int i = 0; i < m_ObjectWenn.Length; i++)
			{
				m_ObjectWenn[i].SelectedIndex = -1;
			}
			for (int i = 0; i < m_ZustandWenn.Length; i++)
			{
				m_ZustandWenn[i].SelectedIndex = -1;
			}
			for (int i = 0; i < m_ObjectDann.Length; i++)
			{
				m_ObjectDann[i].SelectedIndex = -1;
			}
			for (int i = 0; i < m_ZustandDann.Length; i++)
			{
				m_ZustandDann[i].SelectedIndex = -1;
			}
			for (int i = 0; i < m_NUDVerzoegerung.Length; i++)
			{
				// 0 lies inside the 0..60000 range of every delay box.
				m_NUDVerzoegerung[i].Value = 0;
			}
			// These are the same defaults that Init(false) sets for a new rule.
			m_CheckBox_Active.Checked = true;
			m_CheckBox_Oder.Checked = false;
			m_ComboBox_Name.Focus();
		}

		#endregion
	}
}
