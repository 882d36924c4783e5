/*
 * Builds a read-only text report of the configuration held by a CGControl and shows it in a single
 * text box. The constructor stores the control, creates the text box through InitializeComponent
 * and then calls Init. Init walks the locomotive, switch-article and S88 lists in that order and
 * appends one indented block per entry. Multi-traction locomotives and route switch articles also
 * list their member entries, resolved by ID against the same lists. The report is built once, in
 * the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ECoSControl;
using ECoSObj;
using ECoSCom;
using ECosMisc;

namespace ControlGui
{
	/// <summary>
	/// Zusammenfassung für ShowKonfigurationForm.
	/// </summary>
	public class ShowKonfigurationForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Multiline read-only box that receives the finished report; it exists only after
		/// InitializeComponent has run.
		/// </summary>
		private System.Windows.Forms.TextBox m_TextBox;
		/// <summary>
		/// Source of every list shown; when null, the report holds just the heading line.
		/// </summary>
		private CGControl m_ECoSControl;

		/// <summary>
		/// Accumulates the report in temp through repeated String.Format calls. "{0}\r\n{1}" starts
		/// a new line at column zero, while "{0}\r\n  {1}" and "{0}\r\n    {1}" indent detail and
		/// member lines by two and four spaces. Each null list is skipped on its own, so the other
		/// sections still appear. The text returned by Localization.GetString is used as the format
		/// string, and the value fills its {0}.
		/// </summary>
		private void Init()
		{
			String temp=ECosMisc.Localization.GetString("Konfigurationsdaten")+"\r\n";
			if(m_ECoSControl!=null)
			{
				if(m_ECoSControl.ECoSLokList!=null)
				{
					foreach(ECoSLok ecosLok in m_ECoSControl.ECoSLokList)
					{
						temp=String.Format("{0}\r\n{1}", temp, String.Format(Localization.GetString("Lok: {0}"),ecosLok.Description));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format("ID: {0}",ecosLok.ID));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Adresse: {0}"),ecosLok.Address));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Protokoll: {0}"),ecosLok.Protocol));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Multitraktion: {0}"),ecosLok.IsMultiTraktion?Localization.GetString("Ja"):Localization.GetString("Nein")));
						// Finds the MultiTraktion record with the same ID and prints, in child
						// order, the description of each child's locomotive. Example: locomotive 5
						// whose record holds children {7, 9} gets two four-space-indented lines
						// for locomotives 7 and 9. A child ID with no matching locomotive adds
						// nothing.
						if(ecosLok.IsMultiTraktion)
						{
							if(m_ECoSControl.CGCom.MultiTraktionLok!=null)
							{
								foreach(MultiTraktion multiTraktion in m_ECoSControl.CGCom.MultiTraktionLok)
								{
									if(multiTraktion.ID==ecosLok.ID)
									{
										foreach(int lokID in multiTraktion.Childs)
										{
											foreach(ECoSLok lok in m_ECoSControl.ECoSLokList)
											{
												if(lok.ID==lokID)
												{
													temp=String.Format("{0}\r\n    {1}", temp, String.Format(Localization.GetString("Lok: {0}"),lok.Description));
													// Only the first locomotive with that ID is printed
													// for each child.
													break;
												}											
											}
										}
									}
								}
							}
						}
						// Appends two line breaks, so a blank line separates this entry from the
						// next, which starts with its own line break.
						temp=String.Format("{0}\r\n{1}", temp, "\r\n");
					}
					// Adds extra spacing between the locomotive section and the switch-article
					// section.
					temp=String.Format("{0}\r\n{1}", temp, "\r\n");
				}
				if(m_ECoSControl.ECoSSchaltartikelList!=null)
				{
					foreach(ECoSSchaltartikel ecosSA in m_ECoSControl.ECoSSchaltartikelList)
					{
						temp=String.Format("{0}\r\n{1}", temp, String.Format(Localization.GetString("Schaltartikel: {0}"),ecosSA.Description));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format("ID: {0}",ecosSA.ID));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Adresse: {0}"),ecosSA.Address));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Protokoll: {0}"),ecosSA.Protocol));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Modus: {0}"),ecosSA.Mode));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Dauer: {0}"),ecosSA.Duration));
						// The route line reuses IsMultiTraktion. Its members come from
						// CGCom.MultiTraktionSchaltartikelChilds and are matched by ID against the
						// switch-article list, the same way locomotive members are.
						temp=String.Format("{0}\r\n  {1}", temp, String.Format(Localization.GetString("Fahrweg: {0}"),ecosSA.IsMultiTraktion?Localization.GetString("Ja"):Localization.GetString("Nein")));
						if(ecosSA.IsMultiTraktion)
						{
							if(m_ECoSControl.CGCom.MultiTraktionSchaltartikelChilds!=null)
							{
								foreach(MultiTraktion multiTraktion in m_ECoSControl.CGCom.MultiTraktionSchaltartikelChilds)
								{
									if(multiTraktion.ID==ecosSA.ID)
									{
										foreach(int schaltartikelID in multiTraktion.Childs)
										{
											foreach(ECoSSchaltartikel schaltartikel in m_ECoSControl.ECoSSchaltartikelList)
											{
												if(schaltartikel.ID==schaltartikelID)
												{
													temp=String.Format("{0}\r\n    {1}", temp, String.Format(Localization.GetString("Schaltartikel: {0}"),schaltartikel.Description));
													break;
												}											
											}
										}
									}
								}
							}
						}
						temp=String.Format("{0}\r\n{1}", temp, "\r\n");
					}
					temp=String.Format("{0}\r\n{1}", temp, "\r\n");
				}
				// S88 labels are fixed text rather than localized strings, and this section gets
				// no closing separator.
				if(m_ECoSControl.ECoSS88List!=null)
				{
					foreach(ECoSS88 ecosS88 in m_ECoSControl.ECoSS88List)
					{
						temp=String.Format("{0}\r\n{1}", temp, String.Format("S88-Modul: {0}",ecosS88.Description));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format("ID: {0}",ecosS88.ID));
						temp=String.Format("{0}\r\n  {1}", temp, String.Format("Ports: {0}",ecosS88.Ports));
						temp=String.Format("{0}\r\n{1}", temp, "\r\n");
					}
				}
			}
			// Replaces the whole box content in one assignment, including the case where only the
			// heading was built.
			m_TextBox.Text=temp;
		}
		public ShowKonfigurationForm(CGControl control)
		{
			m_ECoSControl=control;
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			// Must follow InitializeComponent, because Init writes to m_TextBox, which is created
			// there.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShowKonfigurationForm));
			this.m_TextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_TextBox
			// 
			this.m_TextBox.AccessibleDescription = resources.GetString("m_TextBox.AccessibleDescription");
			this.m_TextBox.AccessibleName = resources.GetString("m_TextBox.AccessibleName");
			this.m_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_TextBox.Anchor")));
			this.m_TextBox.AutoSize = ((bool)(resources.GetObject("m_TextBox.AutoSize")));
			this.m_TextBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_TextBox.BackgroundImage")));
			this.m_TextBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_TextBox.Dock")));
			this.m_TextBox.Enabled = ((bool)(resources.GetObject("m_TextBox.Enabled")));
			this.m_TextBox.Font = ((System.Drawing.Font)(resources.GetObject("m_TextBox.Font")));
			this.m_TextBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_TextBox.ImeMode")));
			this.m_TextBox.Location = ((System.Drawing.Point)(resources.GetObject("m_TextBox.Location")));
			this.m_TextBox.MaxLength = ((int)(resources.GetObject("m_TextBox.MaxLength")));
			this.m_TextBox.Multiline = ((bool)(resources.GetObject("m_TextBox.Multiline")));
			this.m_TextBox.Name = "m_TextBox";
			this.m_TextBox.PasswordChar = ((char)(resources.GetObject("m_TextBox.PasswordChar")));
			this.m_TextBox.ReadOnly = true;
			this.m_TextBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_TextBox.RightToLeft")));
			this.m_TextBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_TextBox.ScrollBars")));
			this.m_TextBox.Size = ((System.Drawing.Size)(resources.GetObject("m_TextBox.Size")));
			this.m_TextBox.TabIndex = ((int)(resources.GetObject("m_TextBox.TabIndex")));
			this.m_TextBox.Text = resources.GetString("m_TextBox.Text");
			this.m_TextBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_TextBox.TextAlign")));
			this.m_TextBox.Visible = ((bool)(resources.GetObject("m_TextBox.Visible")));
			this.m_TextBox.WordWrap = ((bool)(resources.GetObject("m_TextBox.WordWrap")));
			// 
			// ShowKonfigurationForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_TextBox);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ShowKonfigurationForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion
	}
}
