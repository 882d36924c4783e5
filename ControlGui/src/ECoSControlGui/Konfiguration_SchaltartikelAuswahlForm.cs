/*
 * Shows every switching accessory from the controller's list in a checked list box and saves, per
 * accessory, whether it is visible. When the form loads, the Alpha radio button is checked, which
 * runs Initialize in description order. Switching radio buttons rebuilds the list in address order
 * or back again. Initialize reads each check state from a settings key named after the accessory
 * ID, and the ItemCheck handler writes to the same key as soon as a box is toggled, so the two
 * stay in step.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Ralranor.Log;

using ECoSControl;
using ControlGuiConst;
using ECoSObj;


namespace ECoSControlGui
{
    /// <summary>
    /// Dialog with no OK or Cancel step: the only outputs are the settings written from ItemCheck.
    /// </summary>
    public class Konfiguration_SchaltartikelAuswahlForm : System.Windows.Forms.Form
    {
        #region -------------- Structs und Enums --------------

        #endregion
        #region -------------- Membervariablen --------------

        /// <summary>
        /// Used only in Initialize's catch block, to log errors while building the list.
        /// </summary>
        private ILogger m_Logger;
        /// <summary>
        /// Supplies ECoSSchaltartikelList; when null, Initialize leaves the list empty.
        /// </summary>
        private CGControl m_ECoSControl;
        /// <summary>
        /// Its KonfigSchaltartikel.RootKey is the parent for the per-ID settings keys that
        /// Initialize and ItemCheck create.
        /// </summary>
        private Konfiguration m_Konfiguration;

        #region -------------- Controls --------------

        /// <summary>
        /// Each item is an ECoSSchaltartikel object, so the text shown comes from its ToString.
        /// </summary>
        private System.Windows.Forms.CheckedListBox m_CheckedListBox_Schaltartikel;
        private System.Windows.Forms.RadioButton m_RadioButton_Addresse;
        private System.Windows.Forms.RadioButton m_RadioButton_Alpha;
        #endregion

        /// <summary>
        /// Checked in Dispose; nothing in this form assigns it.
        /// </summary>
        private System.ComponentModel.Container components;

        #endregion
        #region -------------- Konstruktor --------------

        /// <summary>
        /// Only stores the collaborators; the list is not filled until the Load event, so all three
        /// values must be set before the form is shown.
        /// </summary>
        public Konfiguration_SchaltartikelAuswahlForm(ILogger logger, CGControl ecosControl, Konfiguration konfiguration)
        {
            m_Logger = logger;

            // Creates the controls and wires the ItemCheck, CheckedChanged and Load handlers, so
            // no handler can run before this call.
            InitializeComponent();
            m_ECoSControl = ecosControl;
            m_Konfiguration = konfiguration;
        }

        #endregion
        #region -------------- Dispose --------------

        /// <summary>
        /// Releases the components container only on an explicit Dispose; base.Dispose then
        /// disposes the form and its child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion
        #region -------------- Windows-Desinger --------------

        /// <summary>
        /// Sets nearly every property from the form's resource file by key, so layout and texts can
        /// be localized. Border style, the hidden maximize and minimize boxes and ShowInTaskbar are
        /// set in code instead.
        /// </summary>
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Konfiguration_SchaltartikelAuswahlForm));
			this.m_CheckedListBox_Schaltartikel = new System.Windows.Forms.CheckedListBox();
			this.m_RadioButton_Addresse = new System.Windows.Forms.RadioButton();
			this.m_RadioButton_Alpha = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// m_CheckedListBox_Schaltartikel
			// 
			this.m_CheckedListBox_Schaltartikel.AccessibleDescription = resources.GetString("m_CheckedListBox_Schaltartikel.AccessibleDescription");
			this.m_CheckedListBox_Schaltartikel.AccessibleName = resources.GetString("m_CheckedListBox_Schaltartikel.AccessibleName");
			this.m_CheckedListBox_Schaltartikel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_CheckedListBox_Schaltartikel.Anchor")));
			this.m_CheckedListBox_Schaltartikel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_CheckedListBox_Schaltartikel.BackgroundImage")));
			this.m_CheckedListBox_Schaltartikel.ColumnWidth = ((int)(resources.GetObject("m_CheckedListBox_Schaltartikel.ColumnWidth")));
			this.m_CheckedListBox_Schaltartikel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_CheckedListBox_Schaltartikel.Dock")));
			this.m_CheckedListBox_Schaltartikel.Enabled = ((bool)(resources.GetObject("m_CheckedListBox_Schaltartikel.Enabled")));
			this.m_CheckedListBox_Schaltartikel.Font = ((System.Drawing.Font)(resources.GetObject("m_CheckedListBox_Schaltartikel.Font")));
			this.m_CheckedListBox_Schaltartikel.HorizontalExtent = ((int)(resources.GetObject("m_CheckedListBox_Schaltartikel.HorizontalExtent")));
			this.m_CheckedListBox_Schaltartikel.HorizontalScrollbar = ((bool)(resources.GetObject("m_CheckedListBox_Schaltartikel.HorizontalScrollbar")));
			this.m_CheckedListBox_Schaltartikel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_CheckedListBox_Schaltartikel.ImeMode")));
			this.m_CheckedListBox_Schaltartikel.IntegralHeight = ((bool)(resources.GetObject("m_CheckedListBox_Schaltartikel.IntegralHeight")));
			this.m_CheckedListBox_Schaltartikel.Location = ((System.Drawing.Point)(resources.GetObject("m_CheckedListBox_Schaltartikel.Location")));
			this.m_CheckedListBox_Schaltartikel.Name = "m_CheckedListBox_Schaltartikel";
			this.m_CheckedListBox_Schaltartikel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_CheckedListBox_Schaltartikel.RightToLeft")));
			this.m_CheckedListBox_Schaltartikel.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_CheckedListBox_Schaltartikel.ScrollAlwaysVisible")));
			this.m_CheckedListBox_Schaltartikel.Size = ((System.Drawing.Size)(resources.GetObject("m_CheckedListBox_Schaltartikel.Size")));
			this.m_CheckedListBox_Schaltartikel.TabIndex = ((int)(resources.GetObject("m_CheckedListBox_Schaltartikel.TabIndex")));
			this.m_CheckedListBox_Schaltartikel.Visible = ((bool)(resources.GetObject("m_CheckedListBox_Schaltartikel.Visible")));
			this.m_CheckedListBox_Schaltartikel.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_CheckedListBox_Schaltartikel_ItemCheck);
			// 
			// m_RadioButton_Addresse
			// 
			this.m_RadioButton_Addresse.AccessibleDescription = resources.GetString("m_RadioButton_Addresse.AccessibleDescription");
			this.m_RadioButton_Addresse.AccessibleName = resources.GetString("m_RadioButton_Addresse.AccessibleName");
			this.m_RadioButton_Addresse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_RadioButton_Addresse.Anchor")));
			this.m_RadioButton_Addresse.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_RadioButton_Addresse.Appearance")));
			this.m_RadioButton_Addresse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_RadioButton_Addresse.BackgroundImage")));
			this.m_RadioButton_Addresse.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_RadioButton_Addresse.CheckAlign")));
			this.m_RadioButton_Addresse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_RadioButton_Addresse.Dock")));
			this.m_RadioButton_Addresse.Enabled = ((bool)(resources.GetObject("m_RadioButton_Addresse.Enabled")));
			this.m_RadioButton_Addresse.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_RadioButton_Addresse.FlatStyle")));
			this.m_RadioButton_Addresse.Font = ((System.Drawing.Font)(resources.GetObject("m_RadioButton_Addresse.Font")));
			this.m_RadioButton_Addresse.Image = ((System.Drawing.Image)(resources.GetObject("m_RadioButton_Addresse.Image")));
			this.m_RadioButton_Addresse.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_RadioButton_Addresse.ImageAlign")));
			this.m_RadioButton_Addresse.ImageIndex = ((int)(resources.GetObject("m_RadioButton_Addresse.ImageIndex")));
			this.m_RadioButton_Addresse.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_RadioButton_Addresse.ImeMode")));
			this.m_RadioButton_Addresse.Location = ((System.Drawing.Point)(resources.GetObject("m_RadioButton_Addresse.Location")));
			this.m_RadioButton_Addresse.Name = "m_RadioButton_Addresse";
			this.m_RadioButton_Addresse.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_RadioButton_Addresse.RightToLeft")));
			this.m_RadioButton_Addresse.Size = ((System.Drawing.Size)(resources.GetObject("m_RadioButton_Addresse.Size")));
			this.m_RadioButton_Addresse.TabIndex = ((int)(resources.GetObject("m_RadioButton_Addresse.TabIndex")));
			this.m_RadioButton_Addresse.Text = resources.GetString("m_RadioButton_Addresse.Text");
			this.m_RadioButton_Addresse.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_RadioButton_Addresse.TextAlign")));
			this.m_RadioButton_Addresse.Visible = ((bool)(resources.GetObject("m_RadioButton_Addresse.Visible")));
			this.m_RadioButton_Addresse.CheckedChanged += new System.EventHandler(this.m_RadioButton_Addresse_CheckedChanged);
			// 
			// m_RadioButton_Alpha
			// 
			this.m_RadioButton_Alpha.AccessibleDescription = resources.GetString("m_RadioButton_Alpha.AccessibleDescription");
			this.m_RadioButton_Alpha.AccessibleName = resources.GetString("m_RadioButton_Alpha.AccessibleName");
			this.m_RadioButton_Alpha.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_RadioButton_Alpha.Anchor")));
			this.m_RadioButton_Alpha.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("m_RadioButton_Alpha.Appearance")));
			this.m_RadioButton_Alpha.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_RadioButton_Alpha.BackgroundImage")));
			this.m_RadioButton_Alpha.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_RadioButton_Alpha.CheckAlign")));
			this.m_RadioButton_Alpha.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_RadioButton_Alpha.Dock")));
			this.m_RadioButton_Alpha.Enabled = ((bool)(resources.GetObject("m_RadioButton_Alpha.Enabled")));
			this.m_RadioButton_Alpha.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_RadioButton_Alpha.FlatStyle")));
			this.m_RadioButton_Alpha.Font = ((System.Drawing.Font)(resources.GetObject("m_RadioButton_Alpha.Font")));
			this.m_RadioButton_Alpha.Image = ((System.Drawing.Image)(resources.GetObject("m_RadioButton_Alpha.Image")));
			this.m_RadioButton_Alpha.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_RadioButton_Alpha.ImageAlign")));
			this.m_RadioButton_Alpha.ImageIndex = ((int)(resources.GetObject("m_RadioButton_Alpha.ImageIndex")));
			this.m_RadioButton_Alpha.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_RadioButton_Alpha.ImeMode")));
			this.m_RadioButton_Alpha.Location = ((System.Drawing.Point)(resources.GetObject("m_RadioButton_Alpha.Location")));
			this.m_RadioButton_Alpha.Name = "m_RadioButton_Alpha";
			this.m_RadioButton_Alpha.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_RadioButton_Alpha.RightToLeft")));
			this.m_RadioButton_Alpha.Size = ((System.Drawing.Size)(resources.GetObject("m_RadioButton_Alpha.Size")));
			this.m_RadioButton_Alpha.TabIndex = ((int)(resources.GetObject("m_RadioButton_Alpha.TabIndex")));
			this.m_RadioButton_Alpha.Text = resources.GetString("m_RadioButton_Alpha.Text");
			this.m_RadioButton_Alpha.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_RadioButton_Alpha.TextAlign")));
			this.m_RadioButton_Alpha.Visible = ((bool)(resources.GetObject("m_RadioButton_Alpha.Visible")));
			this.m_RadioButton_Alpha.CheckedChanged += new System.EventHandler(this.m_RadioButton_Alpha_CheckedChanged);
			// 
			// Konfiguration_SchaltartikelAuswahlForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_RadioButton_Addresse);
			this.Controls.Add(this.m_RadioButton_Alpha);
			this.Controls.Add(this.m_CheckedListBox_Schaltartikel);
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
			this.Name = "Konfiguration_SchaltartikelAuswahlForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.Konfiguration_SchaltartikelAuswahlForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
        #region -------------- Kopf-Funktionen --------------
        #endregion
        #region -------------- Nachrichten-Funktionen --------------
        #endregion
        #region -------------- Datenbank-Funktionen --------------
        #endregion
        #region -------------- Initialisierung / Exit --------------

        /// <summary>
        /// type 0 sorts by description and type 1 by address. Any other value leaves the list
        /// empty. Errors are logged, and the method still returns true.
        /// </summary>
        private bool Initialize(int type)
        {
            try
            {
                // Shows the wait cursor while the list is rebuilt; finally restores it.
                Cursor.Current = Cursors.WaitCursor;

                // The list is rebuilt from scratch each time the sort order is switched.
                m_CheckedListBox_Schaltartikel.Items.Clear();

                if (m_ECoSControl != null)
                {
                    // Holds one sort key per accessory: the sort text, a space, then the ID.
                    ArrayList sortiertearray = new ArrayList();

                    #region ------ Alpha ------

                    // For type 0 the key is the description, so a key might read "Weiche links 7".
                    // Descriptions may contain spaces because the ID is later taken after the last
                    // space.
                    if (type == 0)
                    {
                        int i = 0;
                        // Each element is cast to ECoSSchaltartikel; an element of another type
                        // throws, and the outer catch leaves the list empty.
                        foreach (ECoSSchaltartikel schaltartikel in m_ECoSControl.ECoSSchaltartikelList)
                        {
                            sortiertearray.Add(string.Format("{0} {1}", schaltartikel.Description, schaltartikel.ID));
                            i++;
                        }
                    }

                    #endregion
                    #region ------ Addresse ------

                    else if (type == 1)
                    {
                        int i = 0;
                        foreach (ECoSSchaltartikel schaltartikel in m_ECoSControl.ECoSSchaltartikelList)
                        {
                            // Multi-traction entries get address times 100 minus one, so they sort
                            // just before the plain entry with the same address. Address 12 gives
                            // 1200, or 1199 for multi-traction.
                            int addr = schaltartikel.IsMultiTraktion ? schaltartikel.Address * 100 - 1 : schaltartikel.Address * 100;
                            // Zero-padding to ten digits makes text order match numeric order:
                            // "0000001199" sorts before "0000001200". The ID after the last space
                            // is used again below to find the entry.
                            sortiertearray.Add(string.Format("{0} {1}", addr.ToString().PadLeft(10, '0'), schaltartikel.ID));
                            i++;
                        }
                    }

                    #endregion

                    // The entries are strings, so this is a text sort. Equal descriptions are
                    // ordered by their ID as text, so "Weiche 10" comes before "Weiche 9".
                    sortiertearray.Sort();

                    // Turns each sorted key back into an accessory, so the list box follows the
                    // order of sortiertearray.
                    foreach (object o in sortiertearray)
                    {
                        // If one entry fails to parse or load, only that entry is skipped, and the
                        // rest of the list is still filled.
                        try
                        {
                            // If the entry has no space, -1 is kept, and nothing is added unless
                            // an accessory has that ID.
                            int tmpid = -1;

                            // For "Weiche links 7", LastIndexOf finds the space before 7, so the
                            // parsed ID is 7 even though the description has its own spaces.
                            if (((string)o).LastIndexOf(" ") > -1)
                            {
                                // The substring keeps the leading space, which int.Parse accepts
                                // as leading white space.
                                tmpid = int.Parse(((string)o).Substring(((string)o).LastIndexOf(" ")));
                            }

                            // Linear search for each key, so n accessories need up to n times n
                            // comparisons. The break means that if IDs repeat, only the first
                            // match is added.
                            foreach (ECoSSchaltartikel schaltartikel in m_ECoSControl.ECoSSchaltartikelList)
                            {
                                if (schaltartikel.ID == tmpid)
                                {
                                    // The visibility setting is read from the per-ID key under the
                                    // accessory settings. ItemCheck writes to the same key.
                                    Konfiguration tmpkonfig = new Konfiguration(m_Konfiguration.KonfigSchaltartikel.RootKey, schaltartikel.ID.ToString());
                                    // The second argument sets the initial check box state from
                                    // the stored setting.
                                    m_CheckedListBox_Schaltartikel.Items.Add(schaltartikel, tmpkonfig.GetValueBoolean("Visible"));
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    foreach (object o in sortiertearray)
                    {
                        foreach (ECoSSchaltartikel schaltartikel in m_ECoSControl.ECoSSchaltartikelList)
                        {
                            if (o is int)
                            {
                                int adr;
                                int kom;
                                bool ismt;
                                Math.DivRem((int)o, 100, out kom);
                                if (kom == 0)
                                {
                                    adr = (int)o / 100;
                                    ismt = false;
                                }
                                else
                                {
                                    adr = ((int)o + 1) / 100;
                                    ismt = true;
                                }
                                if (schaltartikel.Address == adr && schaltartikel.IsMultiTraktion == ismt)
                                {
                                    Konfiguration tmpkonfig = new Konfiguration(m_Konfiguration.KonfigSchaltartikel.RootKey, schaltartikel.ID.ToString());
                                    m_CheckedListBox_Schaltartikel.Items.Add(schaltartikel, tmpkonfig.GetValueBoolean("Visible"));
                                    break;
                                }
                            }
                            else if (o is string)
                            {
                                if (schaltartikel.Description == (string)o)
                                {
                                    Konfiguration tmpkonfig = new Konfiguration(m_Konfiguration.KonfigSchaltartikel.RootKey, schaltartikel.ID.ToString());
                                    m_CheckedListBox_Schaltartikel.Items.Add(schaltartikel, tmpkonfig.GetValueBoolean("Visible"));
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The list keeps whatever items were added before the exception, and the dialog
                // stays open.
                m_Logger.AddException(LogLevel.Error, ex);
            }
            finally
            {
                // The cursor is reset in finally so that an exception does not leave the wait
                // cursor showing.
                Cursor.Current = Cursors.Default;
            }

            // Callers ignore this value.
            return true;
        }

        #endregion
        #region -------------- Interface-Funktionen --------------
        #endregion
        #region -------------- GUI Event-Funktionen --------------

		/// <summary>
		/// Runs on every toggle by the user, one key per accessory, identified by the item's ID.
		/// </summary>
		private void m_CheckedListBox_Schaltartikel_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Each item in the list is the accessory object itself, so e.Index gives its ID
			// directly.
			Konfiguration tmpkonfig = new Konfiguration(m_Konfiguration.KonfigSchaltartikel.RootKey, ((ECoSSchaltartikel)m_CheckedListBox_Schaltartikel.Items[e.Index]).ID.ToString());
			// NewValue is used because ItemCheck fires before the check state changes. The choice
			// is saved at once, with no confirm step.
			tmpkonfig.SetValue("Visible",  e.NewValue == CheckState.Checked ? "true" : "false");
		}

		/// <summary>
		/// Runs once, when the form is first shown, after the constructor has stored the controller
		/// and settings.
		/// </summary>
		private void Konfiguration_SchaltartikelAuswahlForm_Load(object sender, System.EventArgs e)
		{
			// Setting Checked raises CheckedChanged, which does the first fill of the list.
			m_RadioButton_Alpha.Checked = true;
		}

		/// <summary>
		/// Triggered both by the Load handler and by the user clicking the radio button.
		/// </summary>
		private void m_RadioButton_Alpha_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged also fires on the button that loses its check. The guard means only
			// one rebuild happens per switch.
			if (m_RadioButton_Alpha.Checked)
			{
				// Rebuilds in description order; any unsaved state doesn't matter here, because
				// ItemCheck has already saved each toggle.
				Initialize(0);
			}
		}

		/// <summary>
		/// Mirrors the Alpha handler, but for address order.
		/// </summary>
		private void m_RadioButton_Addresse_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_RadioButton_Addresse.Checked)
			{
				// Rebuilds in address order, using the padded address keys built in Initialize.
				Initialize(1);
			}
		}

		#endregion
    }
}
