/*
 * Edits one GPObjectExControl in a dialog: its four-row state matrix, up to two S88 contact
 * connections and a switching item chosen from the lists held by CGControl. The constructor stores
 * both references and builds the controls. Init then enables only what the object's type supports,
 * fills the combo boxes with "<kein>" first, and copies the current values in through Fill.
 * Nothing is written back until OK. At that point Save checks the radio grid and then overwrites
 * StateMatrix and the S88_A, S88_B, Schaltartikel and Schalter members of GPObject.
 */
using System;
using System.Windows.Forms;

using ECoSControl;

using ECoSObj;

namespace ControlGui {
  public partial class GPObjectExConfigurationForm : Form {
    #region Properties
    private CGControl CGControl { get; set; }
    private GPObjectExControl GPObjExCon { get; set; }
    #endregion
    
    /// <summary>
    /// Both references must be set before Init runs. InitializeComponent must come first because
    /// Init and Fill work on the controls it creates.
    /// </summary>
    public GPObjectExConfigurationForm(CGControl cgControl, GPObjectExControl gpObjExCon) {
      CGControl = cgControl;
      GPObjExCon = gpObjExCon;
      InitializeComponent();
      Init();
    }

    /// <summary>
    /// Each group box holds one row of the matrix, so WinForms keeps at most one button per row
    /// checked. Row i checks the button whose column equals StateMatrix[i]; for example,
    /// StateMatrix[2] == 3 checks m_RadioButton_23. A value outside 0..3 leaves the row unchecked,
    /// which Save reads back as 0.
    /// </summary>
    private void Fill() {
      m_RadioButton_00.Checked = GPObjExCon.StateMatrix[0] == 0;
      m_RadioButton_01.Checked = GPObjExCon.StateMatrix[0] == 1;
      m_RadioButton_02.Checked = GPObjExCon.StateMatrix[0] == 2;
      m_RadioButton_03.Checked = GPObjExCon.StateMatrix[0] == 3;
      m_RadioButton_10.Checked = GPObjExCon.StateMatrix[1] == 0;
      m_RadioButton_11.Checked = GPObjExCon.StateMatrix[1] == 1;
      m_RadioButton_12.Checked = GPObjExCon.StateMatrix[1] == 2;
      m_RadioButton_13.Checked = GPObjExCon.StateMatrix[1] == 3;
      m_RadioButton_20.Checked = GPObjExCon.StateMatrix[2] == 0;
      m_RadioButton_21.Checked = GPObjExCon.StateMatrix[2] == 1;
      m_RadioButton_22.Checked = GPObjExCon.StateMatrix[2] == 2;
      m_RadioButton_23.Checked = GPObjExCon.StateMatrix[2] == 3;
      m_RadioButton_30.Checked = GPObjExCon.StateMatrix[3] == 0;
      m_RadioButton_31.Checked = GPObjExCon.StateMatrix[3] == 1;
      m_RadioButton_32.Checked = GPObjExCon.StateMatrix[3] == 2;
      m_RadioButton_33.Checked = GPObjExCon.StateMatrix[3] == 3;
      if (GPObjExCon.GPObject.S88_A != null) {
        // Setting SelectedItem raises SelectedIndexChanged, which resets the port range and sets
        // Value to 1, so the stored port must be assigned after it or it would be overwritten.
        m_ComboBox_S88_A.SelectedItem = GPObjExCon.GPObject.S88_A.S88;
        m_NumericUpDown_S88_A.Value   = GPObjExCon.GPObject.S88_A.Port;
      }
      if (GPObjExCon.GPObject.S88_B != null) {
        m_ComboBox_S88_B.SelectedItem = GPObjExCon.GPObject.S88_B.S88;
        m_NumericUpDown_S88_B.Value   = GPObjExCon.GPObject.S88_B.Port;
      }
      // Both branches target the same combo box; if Schaltartikel and Schalter are both set,
      // Schalter wins because it is assigned last.
      if (GPObjExCon.GPObject.Schaltartikel != null) {
        m_ComboBox_Schaltung.SelectedItem = GPObjExCon.GPObject.Schaltartikel;
      }
      if (GPObjExCon.GPObject.Schalter != null) {
        m_ComboBox_Schaltung.SelectedItem = GPObjExCon.GPObject.Schalter;
      }
    }

    private void Init() {
      // GetImage is called with 0,0 for the object itself, 0,1 and 0,2 for the pictures beside the
      // S88 A and B rows, and 1..4,0 for the pictures of states 0..3.
      m_PictureBox_Object.Image = GPObjExCon.GPObject.GetImage(MarkTypes.None, 0, 0);
      if (GPObjExCon.GPObject.Type.S88Contacts > 0) {
        m_PictureBox_S88_A.Image  = GPObjExCon.GPObject.GetImage(MarkTypes.None, 0, 1);
      }
      if (GPObjExCon.GPObject.Type.S88Contacts > 1) {
        m_PictureBox_S88_B.Image  = GPObjExCon.GPObject.GetImage(MarkTypes.None, 0, 2);
      }
      m_ComboBox_S88_A.Enabled      = GPObjExCon.GPObject.Type.S88Contacts > 0;
      m_NumericUpDown_S88_A.Enabled = GPObjExCon.GPObject.Type.S88Contacts > 0;
      m_ComboBox_S88_B.Enabled      = GPObjExCon.GPObject.Type.S88Contacts > 1;
      m_NumericUpDown_S88_B.Enabled = GPObjExCon.GPObject.Type.S88Contacts > 1;
      m_ComboBox_Schaltung.Enabled = GPObjExCon.GPObject.Type.States > 1;
      m_ComboBox_Direct.Enabled    = GPObjExCon.GPObject.Type.States == 1;
      if (GPObjExCon.GPObject.Type.States > 0) {
        m_PictureBox_State0.Image = GPObjExCon.GPObject.GetImage(MarkTypes.None, 1, 0);
      }
      if (GPObjExCon.GPObject.Type.States > 1) {
        m_PictureBox_State1.Image = GPObjExCon.GPObject.GetImage(MarkTypes.None, 2, 0);
      }
      if (GPObjExCon.GPObject.Type.States > 2) {
        m_PictureBox_State2.Image = GPObjExCon.GPObject.GetImage(MarkTypes.None, 3, 0);
      }
      if (GPObjExCon.GPObject.Type.States > 3) {
        m_PictureBox_State3.Image = GPObjExCon.GPObject.GetImage(MarkTypes.None, 4, 0);
      }
      // Button ij (row i, column j) is enabled only when States exceeds both i and j. A type with
      // States == 2 therefore gets the 2x2 block 00, 01, 10, 11, and every other button stays
      // disabled.
      m_RadioButton_00.Enabled = GPObjExCon.GPObject.Type.States > 0;
      m_RadioButton_10.Enabled = GPObjExCon.GPObject.Type.States > 1;
      m_RadioButton_20.Enabled = GPObjExCon.GPObject.Type.States > 2;
      m_RadioButton_30.Enabled = GPObjExCon.GPObject.Type.States > 3;
      m_RadioButton_01.Enabled = GPObjExCon.GPObject.Type.States > 1;
      m_RadioButton_11.Enabled = GPObjExCon.GPObject.Type.States > 1;
      m_RadioButton_21.Enabled = GPObjExCon.GPObject.Type.States > 2;
      m_RadioButton_31.Enabled = GPObjExCon.GPObject.Type.States > 3;
      m_RadioButton_02.Enabled = GPObjExCon.GPObject.Type.States > 2;
      m_RadioButton_12.Enabled = GPObjExCon.GPObject.Type.States > 2;
      m_RadioButton_22.Enabled = GPObjExCon.GPObject.Type.States > 2;
      m_RadioButton_32.Enabled = GPObjExCon.GPObject.Type.States > 3;
      m_RadioButton_03.Enabled = GPObjExCon.GPObject.Type.States > 3;
      m_RadioButton_13.Enabled = GPObjExCon.GPObject.Type.States > 3;
      m_RadioButton_23.Enabled = GPObjExCon.GPObject.Type.States > 3;
      m_RadioButton_33.Enabled = GPObjExCon.GPObject.Type.States > 3;
      // "<kein>" sits at index 0 in every list. Save treats any selection that is not one of the
      // ECoS types as no assignment.
      m_ComboBox_S88_A.Items.Add("<kein>");
      m_ComboBox_S88_B.Items.Add("<kein>");
      m_ComboBox_Schaltung.Items.Add("<kein>");
      m_ComboBox_Direct.Items.Add("<kein>");
      // Only switching items with the same state count as the object's type are offered; the
      // switch list is added only for two-state types.
      foreach (ECoSSchaltartikel item in CGControl.ECoSSchaltartikelList) {
        if (item.States == GPObjExCon.GPObject.Type.States) {
          m_ComboBox_Schaltung.Items.Add(item);
        }
      }
      if (GPObjExCon.GPObject.Type.States == 2) {
        foreach (ECoSSchalter item in CGControl.ECoSSchalterList) {
          m_ComboBox_Schaltung.Items.Add(item);
        }
      }
      foreach(ECoSS88 item in CGControl.ECoSS88List) {
        m_ComboBox_S88_A.Items.Add(item);
        m_ComboBox_S88_B.Items.Add(item);
      }
      // Selecting index 0 before Fill starts every combo box at "<kein>". For the S88 boxes this
      // fires the handler, which pins the port range to 0..0 until an ECoSS88 is chosen.
      m_ComboBox_S88_A.SelectedIndex    = 0;
      m_ComboBox_S88_B.SelectedIndex    = 0;
      m_ComboBox_Schaltung.SelectedIndex = 0;
      m_ComboBox_Direct.SelectedIndex   = 0;
      Fill();
    }
    #region Datenbereitstellung
    /// <summary>
    /// Returns false and writes nothing when a check fails, so the caller keeps the dialog open.
    /// </summary>
    private Boolean Save() {
      // Each check sums one column across the four rows and fails when more than one row has
      // chosen that column, so no two rows may map to the same value. Only the first failing
      // column shows a message.
      Boolean res = true;
      // Prüfungen
      if ((m_RadioButton_00.Checked ? 1 : 0) + (m_RadioButton_10.Checked ? 1 : 0) +
          (m_RadioButton_20.Checked ? 1 : 0) + (m_RadioButton_30.Checked ? 1 : 0) > 1) {
        res = false;
        MessageBox.Show("Es darf nur ein Zustand aktiviert sein.");
      }
      else if ((m_RadioButton_01.Checked ? 1 : 0) + (m_RadioButton_11.Checked ? 1 : 0) +
          (m_RadioButton_21.Checked ? 1 : 0) + (m_RadioButton_31.Checked ? 1 : 0) > 1) {
        res = false;
        MessageBox.Show("Es darf nur ein Zustand aktiviert sein.");
      }
      else if ((m_RadioButton_02.Checked ? 1 : 0) + (m_RadioButton_12.Checked ? 1 : 0) +
          (m_RadioButton_22.Checked ? 1 : 0) + (m_RadioButton_32.Checked ? 1 : 0) > 1) {
        res = false;
        MessageBox.Show("Es darf nur ein Zustand aktiviert sein.");
      }
      else if ((m_RadioButton_03.Checked ? 1 : 0) + (m_RadioButton_13.Checked ? 1 : 0) + 
          (m_RadioButton_23.Checked ? 1 : 0) + (m_RadioButton_33.Checked ? 1 : 0) > 1) {
        res = false;
        MessageBox.Show("Es darf nur ein Zustand aktiviert sein.");
      }
      // After a failed check the method returns before anything is written. The new matrix then
      // stores, per row, the column of its checked button: 1, 2 or 3, or 0 when column 0 or no
      // button is checked. For example, row 1 with m_RadioButton_12 checked stores 2.
      if (!res) {
        return res;
      }
      // Speichern
      GPObjExCon.StateMatrix = new int[4] { (m_RadioButton_01.Checked ? 1 : 0) + (m_RadioButton_02.Checked ? 2 : 0) + (m_RadioButton_03.Checked ? 3 : 0),
                                            (m_RadioButton_11.Checked ? 1 : 0) + (m_RadioButton_12.Checked ? 2 : 0) + (m_RadioButton_13.Checked ? 3 : 0),
                                            (m_RadioButton_21.Checked ? 1 : 0) + (m_RadioButton_22.Checked ? 2 : 0) + (m_RadioButton_23.Checked ? 3 : 0),
                                            (m_RadioButton_31.Checked ? 1 : 0) + (m_RadioButton_32.Checked ? 2 : 0) + (m_RadioButton_33.Checked ? 3 : 0) };
      // A new S88Connection replaces the previous one. The port comes from the spin box, whose
      // range the selection handler has limited to 1..Ports.
      if (m_ComboBox_S88_A.SelectedItem is ECoSS88) {
        GPObjExCon.GPObject.S88_A = new S88Connection((ECoSS88)m_ComboBox_S88_A.SelectedItem, (Int32)m_NumericUpDown_S88_A.Value);
      }
      else {
        GPObjExCon.GPObject.S88_A = null;
      }
      if (m_ComboBox_S88_B.SelectedItem is ECoSS88) {
        GPObjExCon.GPObject.S88_B = new S88Connection((ECoSS88)m_ComboBox_S88_B.SelectedItem, (Int32)m_NumericUpDown_S88_B.Value);
      }
      else {
        GPObjExCon.GPObject.S88_B = null;
      }
      // Schaltartikel and Schalter are each set only when the selected item has that type and
      // cleared otherwise, so choosing "<kein>" clears both.
      if (m_ComboBox_Schaltung.SelectedItem is ECoSSchaltartikel) {
        GPObjExCon.GPObject.Schaltartikel = (ECoSSchaltartikel)m_ComboBox_Schaltung.SelectedItem;
      }
      else {
        GPObjExCon.GPObject.Schaltartikel = null;
      }
      if (m_ComboBox_Schaltung.SelectedItem is ECoSSchalter) {
        GPObjExCon.GPObject.Schalter = (ECoSSchalter)m_ComboBox_Schaltung.SelectedItem;
      }
      else {
        GPObjExCon.GPObject.Schalter = null;
      }
      return res;
    }
    #endregion
    #region Events
    /// <summary>
    /// Limits the port to 1..Ports of the chosen S88 and resets it to 1; with "&lt;kein&gt;" the
    /// range collapses to 0..0 and the value to 0. Minimum is set before Maximum, and Value is
    /// assigned only after the new range is in place.
    /// </summary>
    private void m_ComboBox_S88_A_SelectedIndexChanged(object sender, EventArgs e) {
      if (m_ComboBox_S88_A.SelectedItem is ECoSS88) {
        ECoSS88 s88 = (ECoSS88)m_ComboBox_S88_A.SelectedItem;
        m_NumericUpDown_S88_A.Minimum = 1;
        m_NumericUpDown_S88_A.Maximum = s88.Ports;
        Application.DoEvents();
        m_NumericUpDown_S88_A.Value   = 1;
      }
      else {
        m_NumericUpDown_S88_A.Minimum = 0;
        m_NumericUpDown_S88_A.Maximum = 0;
        m_NumericUpDown_S88_A.Value   = 0;
      }
    }
    /// <summary>
    /// Works like the S88 A handler, for the B combo box and spin box.
    /// </summary>
    private void m_ComboBox_S88_B_SelectedIndexChanged(object sender, EventArgs e) {
      if (m_ComboBox_S88_B.SelectedItem is ECoSS88) {
        ECoSS88 s88 = (ECoSS88)m_ComboBox_S88_B.SelectedItem;
        m_NumericUpDown_S88_B.Minimum = 1;
        m_NumericUpDown_S88_B.Maximum = s88.Ports;
        m_NumericUpDown_S88_B.Value   = 1;
      }
      else {
        m_NumericUpDown_S88_B.Minimum = 0;
        m_NumericUpDown_S88_B.Maximum = 0;
        m_NumericUpDown_S88_B.Value   = 0;
      }
    }
    /// <summary>
    /// DialogResult is set only after a successful Save, so a failed check leaves the form open
    /// with its message shown.
    /// </summary>
    private void m_Button_OK_Click(object sender, EventArgs e) {
      if (Save()) {
        DialogResult = DialogResult.OK;
      }
    }
    #endregion
  }
}
