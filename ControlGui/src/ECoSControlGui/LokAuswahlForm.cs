/*
 * A modal picker that lists the locomotives of the control's locomotive list, sorted by
 * description or by address, and records the ID of the one the user clicks. Load checks the
 * alphabetic radio button, and each button's CheckedChanged handler rebuilds the list through
 * Initialize. Initialize collects sort keys, sorts them, then maps each key back to a locomotive
 * object, which the list box displays. Clicking an item stores its ID and sets the dialog result,
 * so the caller reads SelectedLok_ID once the dialog returns.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using ECoSControl;
using ECoSObj;

namespace ECoSControlGui
{
	/// <summary>
	/// Summary description for LokAuswahlForm.
	/// </summary>
	public class LokAuswahlForm : System.Windows.Forms.Form
	{
		private Ralranor.Log.ILogger m_Logger;
		/// <summary>
		/// When this is null, Initialize leaves the list empty.
		/// </summary>
		private ECoSControl.CGControl m_ECoSControl = null;
		private Konfiguration m_Konfiguration;
		private System.Windows.Forms.ListBox m_ListBox;
		/// <summary>
		/// Stays -1 until a locomotive is picked.
		/// </summary>
		private int m_SelectedLok_ID = -1;
		private System.Windows.Forms.RadioButton m_RadioButton_Alpha;
		private System.Windows.Forms.RadioButton m_RadioButton_Addresse;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LokAuswahlForm(Ralranor.Log.ILogger logger, CGControl ecosControl, Konfiguration konfiguration)
		{
			//
			// Required for Windows Form Designer support
			//
			m_Logger = logger;
			InitializeComponent();
			m_ECoSControl = ecosControl;
			m_Konfiguration = konfiguration;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LokAuswahlForm));
			this.m_ListBox = new System.Windows.Forms.ListBox();
			this.m_RadioButton_Alpha = new System.Windows.Forms.RadioButton();
			this.m_RadioButton_Addresse = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// m_ListBox
			// 
			this.m_ListBox.AccessibleDescription = resources.GetString("m_ListBox.AccessibleDescription");
			this.m_ListBox.AccessibleName = resources.GetString("m_ListBox.AccessibleName");
			this.m_ListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox.Anchor")));
			this.m_ListBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox.BackgroundImage")));
			this.m_ListBox.ColumnWidth = ((int)(resources.GetObject("m_ListBox.ColumnWidth")));
			this.m_ListBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox.Dock")));
			this.m_ListBox.Enabled = ((bool)(resources.GetObject("m_ListBox.Enabled")));
			this.m_ListBox.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox.Font")));
			this.m_ListBox.HorizontalExtent = ((int)(resources.GetObject("m_ListBox.HorizontalExtent")));
			this.m_ListBox.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox.HorizontalScrollbar")));
			this.m_ListBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox.ImeMode")));
			this.m_ListBox.IntegralHeight = ((bool)(resources.GetObject("m_ListBox.IntegralHeight")));
			this.m_ListBox.ItemHeight = ((int)(resources.GetObject("m_ListBox.ItemHeight")));
			this.m_ListBox.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox.Location")));
			this.m_ListBox.Name = "m_ListBox";
			this.m_ListBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox.RightToLeft")));
			this.m_ListBox.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox.ScrollAlwaysVisible")));
			this.m_ListBox.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox.Size")));
			this.m_ListBox.TabIndex = ((int)(resources.GetObject("m_ListBox.TabIndex")));
			this.m_ListBox.Visible = ((bool)(resources.GetObject("m_ListBox.Visible")));
			this.m_ListBox.SelectedIndexChanged += new System.EventHandler(this.m_ListBox_SelectedIndexChanged);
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
			// LokAuswahlForm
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
			this.Controls.Add(this.m_ListBox);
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
			this.Name = "LokAuswahlForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.LokAuswahlForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Any type other than 0 or 1 leaves the list empty.
		/// </summary>
		bool Initialize(int type) // type: 0 alpha; 1 addresse
		{
			try
			{
				// The list is cleared first so each call rebuilds it rather than appending.
				m_ListBox.Items.Clear();
				// The wait cursor is put back in the finally block, even when an exception is
				// thrown.
				Cursor.Current = Cursors.WaitCursor;
				if (m_ECoSControl != null)
				{
					ArrayList theList = new ArrayList();
					// For type 0 every key is a string and for type 1 every key is an int, so the
					// sort never compares mixed types.
					if (type == 0)
					{
						int i = 0;
						foreach (ECoSObj.ECoSLok anECoSLok in m_ECoSControl.ECoSLokList)
						{
							theList.Add(anECoSLok.Description);
							i++;
						}
					}
					else
						if (type == 1)
					{
						int i = 0;
						foreach (ECoSObj.ECoSLok anECoSLok in m_ECoSControl.ECoSLokList)
						{
							// The sort key is the address times 100, and a consist gets one less,
							// so it sorts just before the single locomotive of the same address:
							// address 5 gives 500, its consist 499.
							theList.Add(anECoSLok.IsMultiTraktion ? anECoSLok.Address * 100 - 1 : anECoSLok.Address * 100);
							i++;
						}
					}
					// ArrayList.Sort uses the default comparer, so descriptions sort as strings
					// and address keys sort numerically.
					theList.Sort();
					foreach (object x in theList)
					{
						// Each sorted key is mapped back to the first locomotive that matches it
						// and is not yet listed, so duplicate names or addresses list each one.
						foreach (ECoSObj.ECoSLok anECoSLok in m_ECoSControl.ECoSLokList)
						{
							// The check compares against the locomotive objects already added, not
							// against keys.
							if (m_ListBox.Items.Contains(anECoSLok))
								continue;
							if (x is int)
							{
								int rest;
								int adr;
								bool isMulti;
								int y;
								y = System.Math.DivRem((int)x, 100, out rest);
								// A zero remainder marks a single locomotive, so 500 gives address
								// 5.
								if (rest == 0)
								{
									adr = (int)x / 100;
									isMulti = false;
								}
								else
								{
									// A nonzero remainder marks a consist key; adding 1 restores
									// the multiple of 100, so 499 gives address 5.
									adr = ((int)x + 1) / 100;
									isMulti = true;
								}
								if (anECoSLok.Address != adr || anECoSLok.IsMultiTraktion != isMulti)
									continue;
								m_ListBox.Items.Add(anECoSLok);
								break;
							}
							else
								if (x is string && anECoSLok.Description == (string)x)
							{
								m_ListBox.Items.Add(anECoSLok);
								break;
							}
						}
					}
				}
			}
			catch (Exception anException)
			{
				// The exception is logged and not rethrown, so the list may be left partly filled.
				m_Logger.AddException(Ralranor.Log.LogLevel.Error, anException);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			// The result is true whether or not an exception occurred.
			return true;
		}

		/// <summary>
		/// Still -1 if the dialog closes without a click in the list.
		/// </summary>
		public int SelectedLok_ID
		{
			get
			{
				return m_SelectedLok_ID;
			}
		}

		private void LokAuswahlForm_Load(object sender, System.EventArgs e)
		{
			// Checking the button raises its CheckedChanged event, which builds the first,
			// alphabetic list; the list stays empty until one of the buttons changes state.
			m_RadioButton_Alpha.Checked = true;
		}	

		private void m_ListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_SelectedLok_ID = ((ECoSLok)m_ListBox.SelectedItem).ID;
			// Setting DialogResult closes the modal dialog.
			this.DialogResult = DialogResult.OK;
		}

		private void m_RadioButton_Alpha_CheckedChanged(object sender, System.EventArgs e)
		{
			Initialize(0);
		}

		/// <summary>
		/// Switching buttons changes the Checked state of both, so both handlers run and each
		/// rebuilds the list.
		/// </summary>
		private void m_RadioButton_Addresse_CheckedChanged(object sender, System.EventArgs e)
		{
			Initialize(1);
		}
	}
}
