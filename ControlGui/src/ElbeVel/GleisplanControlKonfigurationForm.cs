/*
 * Lets the user link one track-diagram element to ECoS hardware or, for text elements, set its
 * caption and colours. The constructor stores the element and the CGControl, builds the controls
 * and then calls Init. Init shows only the controls that the element's state count or text type
 * needs, and fills them from the element and from the CGControl's accessory, switch and S88 lists.
 * The Closing handler reads back every visible control and resets the fields behind the hidden
 * ones. While the dialog is open, the two SelectedIndexChanged handlers keep a switch and an
 * accessory from being selected together.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ECoSControl;
using ECosMisc;
using ECoSObj;
using ECoSCom;


namespace ElbeVel
{
  /// <summary>
  /// Dialog that edits one track-diagram element in place. Changes are written into the given
  /// GleisplanControl when the dialog closes.
  /// </summary>
  public class GleisplanControlKonfigurationForm : System.Windows.Forms.Form
  {
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Source of the accessory, switch and S88 lists offered in the combo boxes. Init only reads
    /// these lists.
    /// </summary>
    private CGControl m_ECoSControl;

    #region ECoSObj Control Members

    private ComboBox m_ComboBox_S88;
    private Label m_Label_S88;
    private Label m_Label_S88Port;
    private NumericUpDown m_NumericUpDown_S88Port;
    private ComboBox m_ComboBox_DirektAdresse;
    private Label m_Label_DirektAdresse;
    private Label m_Label_Schaltartikel;
    private ComboBox m_ComboBox_Schaltartikel;
    private CheckBox m_CheckBox_Invers_01;
    private CheckBox m_CheckBox_Invers_23;
    private ComboBox m_ComboBox_Schalter;
    private Label m_Label_Schalter;
    private Label m_Label_Text;
    private TextBox m_TextBox_Text;
    private Label m_Label_TextSize;
    private ComboBox m_ComboBox_TextSize;
    private Label m_Label_TextColor;
    private Label m_Label_TextBackColor;
    private NumericUpDown m_NUD_TextColor_R;
    private NumericUpDown m_NUD_TextColor_G;
    private NumericUpDown m_NUD_TextColor_B;
    private NumericUpDown m_NUD_TextBackColor_B;
    private NumericUpDown m_NUD_TextBackColor_G;
    private NumericUpDown m_NUD_TextBackColor_R;
    /// <summary>
    /// The element being edited. Init reads its fields to preset the controls, and the Closing
    /// handler writes the results back through this same reference.
    /// </summary>
    private GleisplanControl m_GleisplanControl;

    #endregion

    /// <summary>
    /// Adds list entries with Items.Add and never clears them, so it expects freshly built combo
    /// boxes and runs once, from the constructor.
    /// </summary>
    void Init()
    {
      // Everything starts hidden and unselected. The branches below show only the controls this
      // element needs.
      m_Label_DirektAdresse.Visible = false;
      m_Label_S88.Visible = false;
      m_Label_S88Port.Visible = false;
      m_Label_Schaltartikel.Visible = false;
      m_Label_Schalter.Visible = false;
      m_Label_Text.Visible = false;
      m_Label_TextSize.Visible = false;
      m_Label_TextColor.Visible = false;
      m_Label_TextBackColor.Visible = false;

      m_ComboBox_TextSize.Visible = false;
      m_NUD_TextColor_R.Visible = false;
      m_NUD_TextColor_G.Visible = false;
      m_NUD_TextColor_B.Visible = false;
      m_NUD_TextBackColor_R.Visible = false;
      m_NUD_TextBackColor_G.Visible = false;
      m_NUD_TextBackColor_B.Visible = false;
      m_NumericUpDown_S88Port.Visible = false;

      m_ComboBox_DirektAdresse.SelectedIndex = -1;
      m_ComboBox_DirektAdresse.Visible = false;
      m_ComboBox_S88.SelectedIndex = -1;
      m_ComboBox_S88.Visible = false;
      m_ComboBox_Schaltartikel.SelectedIndex = -1;
      m_ComboBox_Schaltartikel.Visible = false;
      m_ComboBox_Schalter.SelectedIndex = -1;
      m_ComboBox_Schalter.Visible = false;
      m_TextBox_Text.Visible = false;
      m_CheckBox_Invers_01.Visible = false;
      m_CheckBox_Invers_23.Visible = false;

      m_TextBox_Text.Visible = false;

      // The number of states picks the layout. One state takes a direct address. Two to four
      // states take an accessory with the same state count plus a feedback module, and two states
      // also offer a switch. Elements without states are either a text label or take a feedback
      // module and a switch.
      if (m_GleisplanControl.States != null && m_GleisplanControl.States.Length > 0)
      {
        // The state count also decides which inversion boxes exist. For example, 3 states show the
        // accessory, switch-free layout with only the 0/1 box.
        int len = m_GleisplanControl.States.Length;
        // Two or more states show the 0/1 inversion box. The 2/3 box only appears at exactly four
        // states.
        if (len >= 2)
        {
          m_CheckBox_Invers_01.Visible = true;
          if (m_GleisplanControl.SchaltArtikelInvers_01)
          {
            // The checkboxes start unchecked on a new form, so only the true case needs setting.
            m_CheckBox_Invers_01.Checked = true;
          }
        }
        if (len == 4)
        {
          m_CheckBox_Invers_23.Visible = true;
          if (m_GleisplanControl.SchaltArtikelInvers_23)
          {
            m_CheckBox_Invers_23.Checked = true;
          }
        }
        if (len == 1)
        {
          m_Label_DirektAdresse.Visible = true;
          m_ComboBox_DirektAdresse.Visible = true;
          // The direct-address list is the fixed constant list, not anything read from the
          // CGControl.
          foreach (string str in ECoSCom.Const.ECoS_Direct_Adresses)
          {
            m_ComboBox_DirektAdresse.Items.Add(str);
          }
          // An empty address leaves the list unselected.
          if (m_GleisplanControl.DirektAdresse != "")
          {
            m_ComboBox_DirektAdresse.SelectedItem = m_GleisplanControl.DirektAdresse;
          }
        }
        else if (len > 1)
        {
          m_Label_Schaltartikel.Visible = true;
          m_ComboBox_Schaltartikel.Visible = true;
          foreach (ECoSSchaltartikel sa in m_ECoSControl.ECoSSchaltartikelList)
          {
            // Only accessories whose state count matches this element are offered, e.g. a 3-state
            // element lists only 3-state accessories.
            if (sa.States == len)
            {
              // The combo box is Sorted, so entries appear in text order rather than in the order
              // of ECoSSchaltartikelList.
              m_ComboBox_Schaltartikel.Items.Add(sa);
            }
          }
          // SelectedItem is matched against the items just added. An accessory with a different
          // state count is not in the list and cannot be selected here.
          m_ComboBox_Schaltartikel.SelectedItem = m_GleisplanControl.SchaltArtikel;

          if (len == 2)
          {
            m_Label_Schalter.Visible = true;
            m_ComboBox_Schalter.Visible = true;
            foreach (ECoSSchalter oschalter in m_ECoSControl.ECoSSchalterList)
            {
              m_ComboBox_Schalter.Items.Add(oschalter);
            }
          }
          // For 3 or 4 states the switch box stays empty and hidden. If an element stores both an
          // accessory and a switch, this selection runs after the accessory's and its handler
          // clears the accessory box, so only the switch shows.
          m_ComboBox_Schalter.SelectedItem = m_GleisplanControl.Schalter;

          m_Label_S88.Visible = true;
          m_Label_S88Port.Visible = true;
          m_NumericUpDown_S88Port.Visible = true;
          m_ComboBox_S88.Visible = true;
          foreach (ECoSS88 s88 in m_ECoSControl.ECoSS88List)
          {
            m_ComboBox_S88.Items.Add(s88);
          }
          m_ComboBox_S88.SelectedItem = m_GleisplanControl.S88;
          // The port box only accepts 1 to 16. A stored port of 0, meaning no port, is shown as 1,
          // since assigning 0 would throw.
          if (m_GleisplanControl.S88Port > 0)
          {
            // The stored port must lie within the box range of 1 to 16 set in InitializeComponent.
            m_NumericUpDown_S88Port.Value = m_GleisplanControl.S88Port;
          }
          else
          {
            m_NumericUpDown_S88Port.Value = 1;
          }
        }
      }
      else
      {
        // Text elements get the text, size and colour controls instead of hardware links.
        if (m_GleisplanControl.Type == ECoSSchaltartikel.TypeText)
        {
          m_Label_Text.Visible = true;
          m_Label_TextColor.Visible = true;
          m_Label_TextBackColor.Visible = true;
          m_NUD_TextColor_R.Visible = true;
          m_NUD_TextColor_G.Visible = true;
          m_NUD_TextColor_B.Visible = true;
          m_NUD_TextBackColor_R.Visible = true;
          m_NUD_TextBackColor_G.Visible = true;
          m_NUD_TextBackColor_B.Visible = true;
          // Each colour channel is a byte of 0 to 255, matching the spinners' default minimum of 0
          // and their maximum of 255.
          m_NUD_TextColor_R.Value = m_GleisplanControl.TextColor.R;
          m_NUD_TextColor_G.Value = m_GleisplanControl.TextColor.G;
          m_NUD_TextColor_B.Value = m_GleisplanControl.TextColor.B;
          m_NUD_TextBackColor_R.Value = m_GleisplanControl.TextBackColor.R;
          m_NUD_TextBackColor_G.Value = m_GleisplanControl.TextBackColor.G;
          m_NUD_TextBackColor_B.Value = m_GleisplanControl.TextBackColor.B;

          m_TextBox_Text.Visible = true;
          m_TextBox_Text.Text = m_GleisplanControl.TextLine;
          m_Label_TextSize.Visible = true;
          m_ComboBox_TextSize.Visible = true;
          // On a DropDownList box, assigning Text selects the entry with the same text when the
          // size is one of the listed sizes.
          m_ComboBox_TextSize.Text = m_GleisplanControl.TextSize.ToString();
        }
        else
        {
          // A stateless element that is not text gets a feedback module with port, plus a switch,
          // but no accessory or direct address.
          m_Label_S88.Visible = true;
          m_Label_S88Port.Visible = true;
          m_NumericUpDown_S88Port.Visible = true;
          m_ComboBox_S88.Visible = true;
          foreach (ECoSS88 s88 in m_ECoSControl.ECoSS88List)
          {
            m_ComboBox_S88.Items.Add(s88);
          }
          m_ComboBox_S88.SelectedItem = m_GleisplanControl.S88;
          if (m_GleisplanControl.S88Port > 0)
          {
            m_NumericUpDown_S88Port.Value = m_GleisplanControl.S88Port;
          }
          else
          {
            m_NumericUpDown_S88Port.Value = 1;
          }

          m_Label_Schalter.Visible = true;
          m_ComboBox_Schalter.Visible = true;
          foreach (ECoSSchalter oschalter in m_ECoSControl.ECoSSchalterList)
          {
            m_ComboBox_Schalter.Items.Add(oschalter);
          }
          m_ComboBox_Schalter.SelectedItem = m_GleisplanControl.Schalter;
        }
      }
    }

    /// <summary>
    /// Both references are stored before Init runs, because Init reads them.
    /// </summary>
    public GleisplanControlKonfigurationForm(CGControl ecosControl, GleisplanControl gleisplanControl)
    {
      m_ECoSControl = ecosControl;
      m_GleisplanControl = gleisplanControl;
      //
      // Erforderlich für die Windows Form-Designerunterstützung
      //
      InitializeComponent();
      // Init uses the controls created by InitializeComponent, so it must run after it.
      Init();
    }

    /// <summary> 
    /// Die verwendeten Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Only managed disposal frees the designer's component container. The base class then
      // disposes the form itself.
      if( disposing )
      {
        if( components != null )
          components.Dispose();
      }
      base.Dispose( disposing );
    }


    #region code from Windows Form Designer

    /// <summary>
    /// Creates the controls and applies their localized layout and text from resources. It sets the
    /// port box to 1–16 and the colour spinners to a maximum of 255, loads the text size list from
    /// resources, and wires the combo box and Closing handlers. BeginInit/EndInit around the
    /// spinners lets Minimum, Maximum and Value be set together before range checks apply.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof (GleisplanControlKonfigurationForm));
      this.m_Label_Schaltartikel = new System.Windows.Forms.Label();
      this.m_ComboBox_Schaltartikel = new System.Windows.Forms.ComboBox();
      this.m_ComboBox_S88 = new System.Windows.Forms.ComboBox();
      this.m_Label_S88 = new System.Windows.Forms.Label();
      this.m_Label_S88Port = new System.Windows.Forms.Label();
      this.m_NumericUpDown_S88Port = new System.Windows.Forms.NumericUpDown();
      this.m_CheckBox_Invers_01 = new System.Windows.Forms.CheckBox();
      this.m_ComboBox_DirektAdresse = new System.Windows.Forms.ComboBox();
      this.m_Label_DirektAdresse = new System.Windows.Forms.Label();
      this.m_CheckBox_Invers_23 = new System.Windows.Forms.CheckBox();
      this.m_ComboBox_Schalter = new System.Windows.Forms.ComboBox();
      this.m_Label_Schalter = new System.Windows.Forms.Label();
      this.m_Label_Text = new System.Windows.Forms.Label();
      this.m_TextBox_Text = new System.Windows.Forms.TextBox();
      this.m_Label_TextSize = new System.Windows.Forms.Label();
      this.m_ComboBox_TextSize = new System.Windows.Forms.ComboBox();
      this.m_Label_TextColor = new System.Windows.Forms.Label();
      this.m_Label_TextBackColor = new System.Windows.Forms.Label();
      this.m_NUD_TextColor_R = new System.Windows.Forms.NumericUpDown();
      this.m_NUD_TextColor_G = new System.Windows.Forms.NumericUpDown();
      this.m_NUD_TextColor_B = new System.Windows.Forms.NumericUpDown();
      this.m_NUD_TextBackColor_B = new System.Windows.Forms.NumericUpDown();
      this.m_NUD_TextBackColor_G = new System.Windows.Forms.NumericUpDown();
      this.m_NUD_TextBackColor_R = new System.Windows.Forms.NumericUpDown();
      ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88Port)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextColor_R)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextColor_G)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextColor_B)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextBackColor_B)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextBackColor_G)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextBackColor_R)).BeginInit();
      this.SuspendLayout();
      // 
      // m_Label_Schaltartikel
      // 
      resources.ApplyResources(this.m_Label_Schaltartikel, "m_Label_Schaltartikel");
      this.m_Label_Schaltartikel.Name = "m_Label_Schaltartikel";
      // 
      // m_ComboBox_Schaltartikel
      // 
      resources.ApplyResources(this.m_ComboBox_Schaltartikel, "m_ComboBox_Schaltartikel");
      this.m_ComboBox_Schaltartikel.Name = "m_ComboBox_Schaltartikel";
      this.m_ComboBox_Schaltartikel.Sorted = true;
      this.m_ComboBox_Schaltartikel.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Schaltartikel_SelectedIndexChanged);
      // 
      // m_ComboBox_S88
      // 
      resources.ApplyResources(this.m_ComboBox_S88, "m_ComboBox_S88");
      this.m_ComboBox_S88.Name = "m_ComboBox_S88";
      // 
      // m_Label_S88
      // 
      resources.ApplyResources(this.m_Label_S88, "m_Label_S88");
      this.m_Label_S88.Name = "m_Label_S88";
      // 
      // m_Label_S88Port
      // 
      resources.ApplyResources(this.m_Label_S88Port, "m_Label_S88Port");
      this.m_Label_S88Port.Name = "m_Label_S88Port";
      // 
      // m_NumericUpDown_S88Port
      // 
      resources.ApplyResources(this.m_NumericUpDown_S88Port, "m_NumericUpDown_S88Port");
      this.m_NumericUpDown_S88Port.Maximum = new System.Decimal(new int[] {
                                                                            16,
                                                                            0,
                                                                            0,
                                                                            0});
      this.m_NumericUpDown_S88Port.Minimum = new System.Decimal(new int[] {
                                                                            1,
                                                                            0,
                                                                            0,
                                                                            0});
      this.m_NumericUpDown_S88Port.Name = "m_NumericUpDown_S88Port";
      this.m_NumericUpDown_S88Port.Value = new System.Decimal(new int[] {
                                                                          1,
                                                                          0,
                                                                          0,
                                                                          0});
      // 
      // m_CheckBox_Invers_01
      // 
      resources.ApplyResources(this.m_CheckBox_Invers_01, "m_CheckBox_Invers_01");
      this.m_CheckBox_Invers_01.Name = "m_CheckBox_Invers_01";
      // 
      // m_ComboBox_DirektAdresse
      // 
      resources.ApplyResources(this.m_ComboBox_DirektAdresse, "m_ComboBox_DirektAdresse");
      this.m_ComboBox_DirektAdresse.Name = "m_ComboBox_DirektAdresse";
      // 
      // m_Label_DirektAdresse
      // 
      resources.ApplyResources(this.m_Label_DirektAdresse, "m_Label_DirektAdresse");
      this.m_Label_DirektAdresse.Name = "m_Label_DirektAdresse";
      // 
      // m_CheckBox_Invers_23
      // 
      resources.ApplyResources(this.m_CheckBox_Invers_23, "m_CheckBox_Invers_23");
      this.m_CheckBox_Invers_23.Name = "m_CheckBox_Invers_23";
      // 
      // m_ComboBox_Schalter
      // 
      resources.ApplyResources(this.m_ComboBox_Schalter, "m_ComboBox_Schalter");
      this.m_ComboBox_Schalter.Name = "m_ComboBox_Schalter";
      this.m_ComboBox_Schalter.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Schalter_SelectedIndexChanged);
      // 
      // m_Label_Schalter
      // 
      resources.ApplyResources(this.m_Label_Schalter, "m_Label_Schalter");
      this.m_Label_Schalter.Name = "m_Label_Schalter";
      // 
      // m_Label_Text
      // 
      resources.ApplyResources(this.m_Label_Text, "m_Label_Text");
      this.m_Label_Text.Name = "m_Label_Text";
      // 
      // m_TextBox_Text
      // 
      resources.ApplyResources(this.m_TextBox_Text, "m_TextBox_Text");
      this.m_TextBox_Text.Name = "m_TextBox_Text";
      // 
      // m_Label_TextSize
      // 
      resources.ApplyResources(this.m_Label_TextSize, "m_Label_TextSize");
      this.m_Label_TextSize.Name = "m_Label_TextSize";
      // 
      // m_ComboBox_TextSize
      // 
      this.m_ComboBox_TextSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.m_ComboBox_TextSize, "m_ComboBox_TextSize");
      this.m_ComboBox_TextSize.Items.AddRange(new object[] {
                                                             resources.GetString("m_ComboBox_TextSize.Items"),
                                                             resources.GetString("m_ComboBox_TextSize.Items1"),
                                                             resources.GetString("m_ComboBox_TextSize.Items2"),
                                                             resources.GetString("m_ComboBox_TextSize.Items3"),
                                                             resources.GetString("m_ComboBox_TextSize.Items4"),
                                                             resources.GetString("m_ComboBox_TextSize.Items5"),
                                                             resources.GetString("m_ComboBox_TextSize.Items6"),
                                                             resources.GetString("m_ComboBox_TextSize.Items7"),
                                                             resources.GetString("m_ComboBox_TextSize.Items8"),
                                                             resources.GetString("m_ComboBox_TextSize.Items9"),
                                                             resources.GetString("m_ComboBox_TextSize.Items10"),
                                                             resources.GetString("m_ComboBox_TextSize.Items11"),
                                                             resources.GetString("m_ComboBox_TextSize.Items12")});
      this.m_ComboBox_TextSize.Name = "m_ComboBox_TextSize";
      // 
      // m_Label_TextColor
      // 
      resources.ApplyResources(this.m_Label_TextColor, "m_Label_TextColor");
      this.m_Label_TextColor.Name = "m_Label_TextColor";
      // 
      // m_Label_TextBackColor
      // 
      resources.ApplyResources(this.m_Label_TextBackColor, "m_Label_TextBackColor");
      this.m_Label_TextBackColor.Name = "m_Label_TextBackColor";
      // 
      // m_NUD_TextColor_R
      // 
      resources.ApplyResources(this.m_NUD_TextColor_R, "m_NUD_TextColor_R");
      this.m_NUD_TextColor_R.Maximum = new System.Decimal(new int[] {
                                                                      255,
                                                                      0,
                                                                      0,
                                                                      0});
      this.m_NUD_TextColor_R.Name = "m_NUD_TextColor_R";
      // 
      // m_NUD_TextColor_G
      // 
      resources.ApplyResources(this.m_NUD_TextColor_G, "m_NUD_TextColor_G");
      this.m_NUD_TextColor_G.Maximum = new System.Decimal(new int[] {
                                                                      255,
                                                                      0,
                                                                      0,
                                                                      0});
      this.m_NUD_TextColor_G.Name = "m_NUD_TextColor_G";
      // 
      // m_NUD_TextColor_B
      // 
      resources.ApplyResources(this.m_NUD_TextColor_B, "m_NUD_TextColor_B");
      this.m_NUD_TextColor_B.Maximum = new System.Decimal(new int[] {
                                                                      255,
                                                                      0,
                                                                      0,
                                                                      0});
      this.m_NUD_TextColor_B.Name = "m_NUD_TextColor_B";
      // 
      // m_NUD_TextBackColor_B
      // 
      resources.ApplyResources(this.m_NUD_TextBackColor_B, "m_NUD_TextBackColor_B");
      this.m_NUD_TextBackColor_B.Maximum = new System.Decimal(new int[] {
                                                                          255,
                                                                          0,
                                                                          0,
                                                                          0});
      this.m_NUD_TextBackColor_B.Name = "m_NUD_TextBackColor_B";
      // 
      // m_NUD_TextBackColor_G
      // 
      resources.ApplyResources(this.m_NUD_TextBackColor_G, "m_NUD_TextBackColor_G");
      this.m_NUD_TextBackColor_G.Maximum = new System.Decimal(new int[] {
                                                                          255,
                                                                          0,
                                                                          0,
                                                                          0});
      this.m_NUD_TextBackColor_G.Name = "m_NUD_TextBackColor_G";
      // 
      // m_NUD_TextBackColor_R
      // 
      resources.ApplyResources(this.m_NUD_TextBackColor_R, "m_NUD_TextBackColor_R");
      this.m_NUD_TextBackColor_R.Maximum = new System.Decimal(new int[] {
                                                                          255,
                                                                          0,
                                                                          0,
                                                                          0});
      this.m_NUD_TextBackColor_R.Name = "m_NUD_TextBackColor_R";
      // 
      // GleisplanControlKonfigurationForm
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.m_NUD_TextBackColor_B);
      this.Controls.Add(this.m_NUD_TextBackColor_G);
      this.Controls.Add(this.m_NUD_TextBackColor_R);
      this.Controls.Add(this.m_NUD_TextColor_B);
      this.Controls.Add(this.m_NUD_TextColor_G);
      this.Controls.Add(this.m_NUD_TextColor_R);
      this.Controls.Add(this.m_Label_TextBackColor);
      this.Controls.Add(this.m_Label_TextColor);
      this.Controls.Add(this.m_ComboBox_TextSize);
      this.Controls.Add(this.m_Label_TextSize);
      this.Controls.Add(this.m_TextBox_Text);
      this.Controls.Add(this.m_Label_Text);
      this.Controls.Add(this.m_ComboBox_Schalter);
      this.Controls.Add(this.m_Label_Schalter);
      this.Controls.Add(this.m_CheckBox_Invers_23);
      this.Controls.Add(this.m_ComboBox_DirektAdresse);
      this.Controls.Add(this.m_Label_DirektAdresse);
      this.Controls.Add(this.m_CheckBox_Invers_01);
      this.Controls.Add(this.m_NumericUpDown_S88Port);
      this.Controls.Add(this.m_Label_S88Port);
      this.Controls.Add(this.m_ComboBox_S88);
      this.Controls.Add(this.m_Label_S88);
      this.Controls.Add(this.m_ComboBox_Schaltartikel);
      this.Controls.Add(this.m_Label_Schaltartikel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GleisplanControlKonfigurationForm";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.GleisplanControlKonfigurationForm_Closing);
      ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88Port)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextColor_R)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextColor_G)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextColor_B)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextBackColor_B)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextBackColor_G)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NUD_TextBackColor_R)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Runs on every close and never sets Cancel, so choices are saved however the dialog is
    /// closed. A hidden switch, module, address or text box clears its field to null, 0 or an empty
    /// string.
    /// </summary>
    private void GleisplanControlKonfigurationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // A switch is only kept when its box is visible and has a selection. Every other case stores
      // null, which then lets the accessory step below run.
      if (m_ComboBox_Schalter.Visible)
      {
        if (m_ComboBox_Schalter.SelectedIndex != -1)
        {
          m_GleisplanControl.Schalter = (ECoSSchalter)m_ComboBox_Schalter.SelectedItem;
        }
        else
        {
          m_GleisplanControl.Schalter = null;
        }
      }
      else
      {
        m_GleisplanControl.Schalter = null;
      }
      // SchaltArtikel and its inverse flags are written only when no switch is set. With a switch
      // chosen, the accessory keeps whatever value it had before.
      if (m_GleisplanControl.Schalter == null)
      {
        if (m_ComboBox_Schaltartikel.Visible)
        {
          if (m_ComboBox_Schaltartikel.SelectedIndex == -1)
          {
            m_GleisplanControl.SchaltArtikel = null;
          }
          else
          {
            m_GleisplanControl.SchaltArtikel = (ECoSSchaltartikel)m_ComboBox_Schaltartikel.SelectedItem;
            // A hidden checkbox always yields false, so a 2- or 3-state element never keeps a 2/3
            // inversion.
            m_GleisplanControl.SchaltArtikelInvers_01 = m_CheckBox_Invers_01.Visible && m_CheckBox_Invers_01.Checked;
            m_GleisplanControl.SchaltArtikelInvers_23 = m_CheckBox_Invers_23.Visible && m_CheckBox_Invers_23.Checked;
          }
        }
      }
      // Only the module selection decides the outcome: with no module chosen, any port value in
      // the spinner is dropped.
      if (m_ComboBox_S88.Visible)
      {
        if (m_ComboBox_S88.SelectedIndex == -1)
        {
          m_GleisplanControl.S88 = null;
          m_GleisplanControl.S88Port = 0;
        }
        else
        {
          m_GleisplanControl.S88 = (ECoSS88)m_ComboBox_S88.SelectedItem;
          // The port is stored only together with a module. Without one it is reset to 0.
          m_GleisplanControl.S88Port = (int)m_NumericUpDown_S88Port.Value;
        }
      }
      else
      {
        m_GleisplanControl.S88 = null;
        m_GleisplanControl.S88Port = 0;
      }
      // A hidden box, as for any element that does not have exactly one state, stores null rather
      // than an empty string.
      if (m_ComboBox_DirektAdresse.Visible)
      {
        if (m_ComboBox_DirektAdresse.SelectedIndex == -1)
        {
          m_GleisplanControl.DirektAdresse = null;
        }
        else
        {
          // The list holds the constant address strings, so ToString returns the chosen address
          // text unchanged.
          m_GleisplanControl.DirektAdresse = m_ComboBox_DirektAdresse.SelectedItem.ToString();
        }
      }
      else
      {
        m_GleisplanControl.DirektAdresse = null;
      }
      // Only text elements show the text box, so this branch stores caption, size and both colours
      // together.
      if (m_TextBox_Text.Visible)
      {
        m_GleisplanControl.TextLine = m_TextBox_Text.Text;
        // Parse turns the chosen size entry's text into a whole number.
        m_GleisplanControl.TextSize = Int32.Parse(m_ComboBox_TextSize.Text);
        // The spinners stop at 255, so the casts fit. FromArgb with three values gives an opaque
        // colour.
        m_GleisplanControl.TextColor = Color.FromArgb((int)m_NUD_TextColor_R.Value,
                                                      (int)m_NUD_TextColor_G.Value,
                                                      (int)m_NUD_TextColor_B.Value);
        m_GleisplanControl.TextBackColor = Color.FromArgb((int)m_NUD_TextBackColor_R.Value,
                                                          (int)m_NUD_TextBackColor_G.Value,
                                                          (int)m_NUD_TextBackColor_B.Value);
      }
      else
      {
        // For elements that are not text, only the caption is reset. Size and colours keep their
        // earlier values.
        m_GleisplanControl.TextLine = "";
      }
    }

    /// <summary>
    /// Setting SelectedIndex to -1 raises the other combo box's SelectedIndexChanged. A handler only
    /// clears the other box when its own box has a selection, so a cleared box leaves the other alone.
    /// </summary>
    private void m_ComboBox_Schalter_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (m_ComboBox_Schalter.SelectedIndex != -1 && m_ComboBox_Schaltartikel.SelectedIndex != -1)
      {
        m_ComboBox_Schaltartikel.SelectedIndex = -1;
        // Clearing Text as well removes any text typed into the editable accessory box.
        m_ComboBox_Schaltartikel.Text = "";
      }
    }

    /// <summary>
    /// Mirrors the switch handler: choosing an accessory clears a selected switch, so at most one
    /// of the two is selected when the dialog closes.
    /// </summary>
    private void m_ComboBox_Schaltartikel_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (m_ComboBox_Schaltartikel.SelectedIndex != -1 && m_ComboBox_Schalter.SelectedIndex != -1)
      {
        m_ComboBox_Schalter.SelectedIndex = -1;
        // Clearing Text as well removes any text typed into the editable switch box.
        m_ComboBox_Schalter.Text = "";
      }
    }
  }
}
