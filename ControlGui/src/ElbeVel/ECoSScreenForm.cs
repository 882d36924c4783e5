/*
 * Shows a window with a bitmap of the central's screen, fetched over HTTP from /cgi-bin/screen at
 * the address passed to the constructor. On load it fetches once and, if that works, starts a
 * three-second timer whose ticks fetch again; the Refresh button fetches on demand. Each fetch
 * replaces the picture box image, and errors appear in a message box. While visible, the window
 * writes its size and position into the passed configuration object under ECoSScreen_ keys.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;

using ECosMisc;

using ECoSControlGui;

namespace ElbeVel
{
	/// <summary>
	/// Zusammenfassung für ECoSScreenForm.
	/// </summary>
	public class ECoSScreenForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;

		private System.Windows.Forms.ToolBar m_Toolbar;

		private System.Windows.Forms.PictureBox m_PictureBox;
		private System.Windows.Forms.Button m_Button_Refresh;

		/// <summary>
		/// Inserted unchanged as the host part of the screen URI in ScreenRefresh.
		/// </summary>
		private string m_IP;

		/// <summary>
		/// Receives the window's size and position from the Resize and Move handlers; this class
		/// only writes to it.
		/// </summary>
		private ECoSControlGui.Konfiguration m_KonfigWindows;

		private string m_CentralName;

		public ECoSScreenForm(string centralName, ECoSControlGui.Konfiguration konfigWindows, string ip)
		{
			m_CentralName = centralName;
			m_KonfigWindows = konfigWindows;
			m_IP = ip;
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			Init();
			// This runs after InitializeComponent, so the central name prefixes the title loaded
			// from resources.
			this.Text = string.Format("{0} {1}", m_CentralName, this.Text);
		}

		private System.Windows.Forms.Timer m_RefreshTimer;

		/// <summary>
		/// Creates the timer on first use and only re-enables it afterwards, so the Tick handler is
		/// attached once however often the timer is restarted.
		/// </summary>
		private void TimerStart()
		{
			if (m_RefreshTimer == null)
			{
				m_RefreshTimer = new Timer();
				// The screen is refreshed every 3000 ms, i.e. three seconds.
				m_RefreshTimer.Interval = 3000;
				m_RefreshTimer.Tick += new EventHandler(m_RefreshTimer_Tick);
			}
			m_RefreshTimer.Enabled = true;
		}

		/// <summary>
		/// Does nothing if the timer has not been created yet.
		/// </summary>
		private void TimerStop()
		{
			if (m_RefreshTimer != null)
			{
				m_RefreshTimer.Enabled = false;
			}
		}

		private void Init()
		{
		}

		/// <summary>
		/// This returns false only when the request or decoding throws, after the error has been
		/// shown. A response that is not image/bmp leaves the picture unchanged and still counts as
		/// success.
		/// </summary>
		private bool ScreenRefresh()
		{
			bool hasScreen = true;
			WebRequest req = null;
			WebResponse resp = null;
			Image image = null;
			// The wait cursor covers the blocking request, and finally restores the default cursor
			// on success and on error.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				string uri = string.Format(@"http://{0}/cgi-bin/screen", m_IP);
				req = WebRequest.Create(uri);
				resp = req.GetResponse();
				// This is an exact string comparison, so a content type with parameters or
				// different casing is treated as not a bitmap.
				if(resp.ContentType == "image/bmp")
				{
					Stream stream = resp.GetResponseStream();
					if(stream != null) 
					{
						image = System.Drawing.Image.FromStream(stream);
						// The image is copied into a memory stream because an Image built from a
						// stream needs that stream for its whole lifetime, and the response is
						// closed in finally.
						MemoryStream ms = new MemoryStream();
						image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
						ms.Position = 0;
						// The old picture is disposed before it is replaced, to free its GDI+
						// resources.
						if(m_PictureBox.Image != null)
							m_PictureBox.Image.Dispose();
						m_PictureBox.Image = Image.FromStream(ms); 
					}
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, ECosMisc.Localization.GetString("Kommunikationsfehler"));
				hasScreen = false;
			}
			finally
			{
				// The response and the first decoded image are released here on both paths; the
				// picture box keeps only the copy read from the memory stream.
				if(resp != null)
					resp.Close();
				if(image != null)
					image.Dispose();
				Cursor.Current = Cursors.Default;
			}
			return hasScreen;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (m_RefreshTimer != null)
				{
					m_RefreshTimer.Enabled = false;
					// The handler is unhooked and the field cleared, so a later TimerStart would
					// build a new timer.
					m_RefreshTimer.Tick -= new EventHandler(m_RefreshTimer_Tick);
					m_RefreshTimer.Dispose();
					m_RefreshTimer = null;
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ECoSScreenForm));
			this.m_Toolbar = new System.Windows.Forms.ToolBar();
			this.m_PictureBox = new System.Windows.Forms.PictureBox();
			this.m_Button_Refresh = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_Toolbar
			// 
			this.m_Toolbar.AccessibleDescription = resources.GetString("m_Toolbar.AccessibleDescription");
			this.m_Toolbar.AccessibleName = resources.GetString("m_Toolbar.AccessibleName");
			this.m_Toolbar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Toolbar.Anchor")));
			this.m_Toolbar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("m_Toolbar.Appearance")));
			this.m_Toolbar.AutoSize = ((bool)(resources.GetObject("m_Toolbar.AutoSize")));
			this.m_Toolbar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Toolbar.BackgroundImage")));
			this.m_Toolbar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("m_Toolbar.ButtonSize")));
			this.m_Toolbar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Toolbar.Dock")));
			this.m_Toolbar.DropDownArrows = ((bool)(resources.GetObject("m_Toolbar.DropDownArrows")));
			this.m_Toolbar.Enabled = ((bool)(resources.GetObject("m_Toolbar.Enabled")));
			this.m_Toolbar.Font = ((System.Drawing.Font)(resources.GetObject("m_Toolbar.Font")));
			this.m_Toolbar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Toolbar.ImeMode")));
			this.m_Toolbar.Location = ((System.Drawing.Point)(resources.GetObject("m_Toolbar.Location")));
			this.m_Toolbar.Name = "m_Toolbar";
			this.m_Toolbar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Toolbar.RightToLeft")));
			this.m_Toolbar.ShowToolTips = ((bool)(resources.GetObject("m_Toolbar.ShowToolTips")));
			this.m_Toolbar.Size = ((System.Drawing.Size)(resources.GetObject("m_Toolbar.Size")));
			this.m_Toolbar.TabIndex = ((int)(resources.GetObject("m_Toolbar.TabIndex")));
			this.m_Toolbar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("m_Toolbar.TextAlign")));
			this.m_Toolbar.Visible = ((bool)(resources.GetObject("m_Toolbar.Visible")));
			this.m_Toolbar.Wrappable = ((bool)(resources.GetObject("m_Toolbar.Wrappable")));
			// 
			// m_PictureBox
			// 
			this.m_PictureBox.AccessibleDescription = resources.GetString("m_PictureBox.AccessibleDescription");
			this.m_PictureBox.AccessibleName = resources.GetString("m_PictureBox.AccessibleName");
			this.m_PictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_PictureBox.Anchor")));
			this.m_PictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_PictureBox.BackgroundImage")));
			this.m_PictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_PictureBox.Dock")));
			this.m_PictureBox.Enabled = ((bool)(resources.GetObject("m_PictureBox.Enabled")));
			this.m_PictureBox.Font = ((System.Drawing.Font)(resources.GetObject("m_PictureBox.Font")));
			this.m_PictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBox.Image")));
			this.m_PictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_PictureBox.ImeMode")));
			this.m_PictureBox.Location = ((System.Drawing.Point)(resources.GetObject("m_PictureBox.Location")));
			this.m_PictureBox.Name = "m_PictureBox";
			this.m_PictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_PictureBox.RightToLeft")));
			this.m_PictureBox.Size = ((System.Drawing.Size)(resources.GetObject("m_PictureBox.Size")));
			this.m_PictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("m_PictureBox.SizeMode")));
			this.m_PictureBox.TabIndex = ((int)(resources.GetObject("m_PictureBox.TabIndex")));
			this.m_PictureBox.TabStop = false;
			this.m_PictureBox.Text = resources.GetString("m_PictureBox.Text");
			this.m_PictureBox.Visible = ((bool)(resources.GetObject("m_PictureBox.Visible")));
			// 
			// m_Button_Refresh
			// 
			this.m_Button_Refresh.AccessibleDescription = resources.GetString("m_Button_Refresh.AccessibleDescription");
			this.m_Button_Refresh.AccessibleName = resources.GetString("m_Button_Refresh.AccessibleName");
			this.m_Button_Refresh.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Button_Refresh.Anchor")));
			this.m_Button_Refresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Button_Refresh.BackgroundImage")));
			this.m_Button_Refresh.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Button_Refresh.Dock")));
			this.m_Button_Refresh.Enabled = ((bool)(resources.GetObject("m_Button_Refresh.Enabled")));
			this.m_Button_Refresh.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_Button_Refresh.FlatStyle")));
			this.m_Button_Refresh.Font = ((System.Drawing.Font)(resources.GetObject("m_Button_Refresh.Font")));
			this.m_Button_Refresh.Image = ((System.Drawing.Image)(resources.GetObject("m_Button_Refresh.Image")));
			this.m_Button_Refresh.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Button_Refresh.ImageAlign")));
			this.m_Button_Refresh.ImageIndex = ((int)(resources.GetObject("m_Button_Refresh.ImageIndex")));
			this.m_Button_Refresh.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Button_Refresh.ImeMode")));
			this.m_Button_Refresh.Location = ((System.Drawing.Point)(resources.GetObject("m_Button_Refresh.Location")));
			this.m_Button_Refresh.Name = "m_Button_Refresh";
			this.m_Button_Refresh.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Button_Refresh.RightToLeft")));
			this.m_Button_Refresh.Size = ((System.Drawing.Size)(resources.GetObject("m_Button_Refresh.Size")));
			this.m_Button_Refresh.TabIndex = ((int)(resources.GetObject("m_Button_Refresh.TabIndex")));
			this.m_Button_Refresh.Text = resources.GetString("m_Button_Refresh.Text");
			this.m_Button_Refresh.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Button_Refresh.TextAlign")));
			this.m_Button_Refresh.Visible = ((bool)(resources.GetObject("m_Button_Refresh.Visible")));
			this.m_Button_Refresh.Click += new System.EventHandler(this.m_Button_Refresh_Click);
			// 
			// $this
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_Button_Refresh);
			this.Controls.Add(this.m_PictureBox);
			this.Controls.Add(this.m_Toolbar);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ECoSScreenForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.TopMost = true;
			this.Resize += new System.EventHandler(this.ECoSScreenForm_Resize);
			this.Load += new System.EventHandler(this.ECoSScreenForm_Load);
			this.Move += new System.EventHandler(this.ECoSScreenForm_Move);
			this.ResumeLayout(false);
		}
		#endregion

		private void m_Button_Refresh_Click(object sender, System.EventArgs e)
		{
			ScreenRefresh();
		}

		private void ECoSScreenForm_Load(object sender, System.EventArgs e)
		{
			// Automatic refreshing starts only if the first fetch succeeds.
			if(ScreenRefresh())
				TimerStart();
		}

		private void ECoSScreenForm_Resize(object sender, System.EventArgs e)
		{
			// Size and position are saved only while the form is visible, so layout applied before
			// it is shown does not overwrite the stored values.
			if(this.Visible)
			{
				m_KonfigWindows.SetValue("ECoSScreen_W", Size.Width);
				m_KonfigWindows.SetValue("ECoSScreen_H", Size.Height);
			}
		}

		/// <summary>
		/// Follows the same visibility rule as Resize, storing X and Y as separate keys.
		/// </summary>
		private void ECoSScreenForm_Move(object sender, System.EventArgs e)
		{
			if(this.Visible)
			{
				m_KonfigWindows.SetValue("ECoSScreen_X", Location.X);
				m_KonfigWindows.SetValue("ECoSScreen_Y", Location.Y);
			}
		}

		private void m_RefreshTimer_Tick(object sender, EventArgs e)
		{
			// The timer is stopped during the blocking request and any error box, so ticks do not
			// pile up. A failed refresh leaves the timer off, and the Refresh button does not
			// restart it.
			TimerStop();
			if(ScreenRefresh())
				TimerStart();
		}
	}
}
