/*
 * An about dialog that shows the executing assembly's version and a list of localized info lines.
 * It has buttons to close it and to open a web site. Layout, texts and images all come from the
 * form's resources.
 */
namespace ElbeVel
{
    using ECosMisc;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;

    public class HelpForm : Form
    {
        private Button m_Button_Close;
        private Button m_Button_WebSite;
        private Label m_Label_Info;
        private Label m_Label_Version;
        private Container components = null;

        public HelpForm()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void HelpForm_Load(object sender, EventArgs e)
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            this.m_Label_Version.Text = string.Format("Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
            this.m_Label_Info.Text = "";
            if (ControlGuiConst.Const.AboutText != null)
            {
                // Each entry is a resource key, translated and appended with CRLF. A null list
                // leaves the label empty.
                foreach (string str in ControlGuiConst.Const.AboutText)
                {
                    this.m_Label_Info.Text = string.Format("{0}{1}\r\n", this.m_Label_Info.Text, Localization.GetString(str));
                }
            }
        }

        private void InitializeComponent()
        {
            ResourceManager manager = new ResourceManager(typeof(HelpForm));
            this.m_Label_Version = new Label();
            this.m_Label_Info = new Label();
            this.m_Button_WebSite = new Button();
            this.m_Button_Close = new Button();
            base.SuspendLayout();
            this.m_Label_Version.AccessibleDescription = manager.GetString("m_Label_Version.AccessibleDescription");
            this.m_Label_Version.AccessibleName = manager.GetString("m_Label_Version.AccessibleName");
            this.m_Label_Version.Anchor = (AnchorStyles) manager.GetObject("m_Label_Version.Anchor");
            this.m_Label_Version.AutoSize = (bool) manager.GetObject("m_Label_Version.AutoSize");
            this.m_Label_Version.Dock = (DockStyle) manager.GetObject("m_Label_Version.Dock");
            this.m_Label_Version.Enabled = (bool) manager.GetObject("m_Label_Version.Enabled");
            this.m_Label_Version.Font = (Font) manager.GetObject("m_Label_Version.Font");
            this.m_Label_Version.Image = (Image) manager.GetObject("m_Label_Version.Image");
            this.m_Label_Version.ImageAlign = (ContentAlignment) manager.GetObject("m_Label_Version.ImageAlign");
            this.m_Label_Version.ImageIndex = (int) manager.GetObject("m_Label_Version.ImageIndex");
            this.m_Label_Version.ImeMode = (ImeMode) manager.GetObject("m_Label_Version.ImeMode");
            this.m_Label_Version.Location = (Point) manager.GetObject("m_Label_Version.Location");
            this.m_Label_Version.Name = "m_Label_Version";
            this.m_Label_Version.RightToLeft = (RightToLeft) manager.GetObject("m_Label_Version.RightToLeft");
            this.m_Label_Version.Size = (Size) manager.GetObject("m_Label_Version.Size");
            this.m_Label_Version.TabIndex = (int) manager.GetObject("m_Label_Version.TabIndex");
            this.m_Label_Version.Text = manager.GetString("m_Label_Version.Text");
            this.m_Label_Version.TextAlign = (ContentAlignment) manager.GetObject("m_Label_Version.TextAlign");
            this.m_Label_Version.Visible = (bool) manager.GetObject("m_Label_Version.Visible");
            this.m_Label_Info.AccessibleDescription = manager.GetString("m_Label_Info.AccessibleDescription");
            this.m_Label_Info.AccessibleName = manager.GetString("m_Label_Info.AccessibleName");
            this.m_Label_Info.Anchor = (AnchorStyles) manager.GetObject("m_Label_Info.Anchor");
            this.m_Label_Info.AutoSize = (bool) manager.GetObject("m_Label_Info.AutoSize");
            this.m_Label_Info.Dock = (DockStyle) manager.GetObject("m_Label_Info.Dock");
            this.m_Label_Info.Enabled = (bool) manager.GetObject("m_Label_Info.Enabled");
            this.m_Label_Info.Font = (Font) manager.GetObject("m_Label_Info.Font");
            this.m_Label_Info.Image = (Image) manager.GetObject("m_Label_Info.Image");
            this.m_Label_Info.ImageAlign = (ContentAlignment) manager.GetObject("m_Label_Info.ImageAlign");
            this.m_Label_Info.ImageIndex = (int) manager.GetObject("m_Label_Info.ImageIndex");
            this.m_Label_Info.ImeMode = (ImeMode) manager.GetObject("m_Label_Info.ImeMode");
            this.m_Label_Info.Location = (Point) manager.GetObject("m_Label_Info.Location");
            this.m_Label_Info.Name = "m_Label_Info";
            this.m_Label_Info.RightToLeft = (RightToLeft) manager.GetObject("m_Label_Info.RightToLeft");
            this.m_Label_Info.Size = (Size) manager.GetObject("m_Label_Info.Size");
            this.m_Label_Info.TabIndex = (int) manager.GetObject("m_Label_Info.TabIndex");
            this.m_Label_Info.Text = manager.GetString("m_Label_Info.Text");
            this.m_Label_Info.TextAlign = (ContentAlignment) manager.GetObject("m_Label_Info.TextAlign");
            this.m_Label_Info.Visible = (bool) manager.GetObject("m_Label_Info.Visible");
            this.m_Button_WebSite.AccessibleDescription = manager.GetString("m_Button_WebSite.AccessibleDescription");
            this.m_Button_WebSite.AccessibleName = manager.GetString("m_Button_WebSite.AccessibleName");
            this.m_Button_WebSite.Anchor = (AnchorStyles) manager.GetObject("m_Button_WebSite.Anchor");
            this.m_Button_WebSite.BackgroundImage = (Image) manager.GetObject("m_Button_WebSite.BackgroundImage");
            this.m_Button_WebSite.Dock = (DockStyle) manager.GetObject("m_Button_WebSite.Dock");
            this.m_Button_WebSite.Enabled = (bool) manager.GetObject("m_Button_WebSite.Enabled");
            this.m_Button_WebSite.FlatStyle = (FlatStyle) manager.GetObject("m_Button_WebSite.FlatStyle");
            this.m_Button_WebSite.Font = (Font) manager.GetObject("m_Button_WebSite.Font");
            this.m_Button_WebSite.Image = (Image) manager.GetObject("m_Button_WebSite.Image");
            this.m_Button_WebSite.ImageAlign = (ContentAlignment) manager.GetObject("m_Button_WebSite.ImageAlign");
            this.m_Button_WebSite.ImageIndex = (int) manager.GetObject("m_Button_WebSite.ImageIndex");
            this.m_Button_WebSite.ImeMode = (ImeMode) manager.GetObject("m_Button_WebSite.ImeMode");
            this.m_Button_WebSite.Location = (Point) manager.GetObject("m_Button_WebSite.Location");
            this.m_Button_WebSite.Name = "m_Button_WebSite";
            this.m_Button_WebSite.RightToLeft = (RightToLeft) manager.GetObject("m_Button_WebSite.RightToLeft");
            this.m_Button_WebSite.Size = (Size) manager.GetObject("m_Button_WebSite.Size");
            this.m_Button_WebSite.TabIndex = (int) manager.GetObject("m_Button_WebSite.TabIndex");
            this.m_Button_WebSite.Text = manager.GetString("m_Button_WebSite.Text");
            this.m_Button_WebSite.TextAlign = (ContentAlignment) manager.GetObject("m_Button_WebSite.TextAlign");
            this.m_Button_WebSite.Visible = (bool) manager.GetObject("m_Button_WebSite.Visible");
            this.m_Button_WebSite.Click += new EventHandler(this.m_Button_WebSite_Click);
            this.m_Button_Close.AccessibleDescription = manager.GetString("m_Button_Close.AccessibleDescription");
            this.m_Button_Close.AccessibleName = manager.GetString("m_Button_Close.AccessibleName");
            this.m_Button_Close.Anchor = (AnchorStyles) manager.GetObject("m_Button_Close.Anchor");
            this.m_Button_Close.BackgroundImage = (Image) manager.GetObject("m_Button_Close.BackgroundImage");
            this.m_Button_Close.Dock = (DockStyle) manager.GetObject("m_Button_Close.Dock");
            this.m_Button_Close.Enabled = (bool) manager.GetObject("m_Button_Close.Enabled");
            this.m_Button_Close.FlatStyle = (FlatStyle) manager.GetObject("m_Button_Close.FlatStyle");
            this.m_Button_Close.Font = (Font) manager.GetObject("m_Button_Close.Font");
            this.m_Button_Close.Image = (Image) manager.GetObject("m_Button_Close.Image");
            this.m_Button_Close.ImageAlign = (ContentAlignment) manager.GetObject("m_Button_Close.ImageAlign");
            this.m_Button_Close.ImageIndex = (int) manager.GetObject("m_Button_Close.ImageIndex");
            this.m_Button_Close.ImeMode = (ImeMode) manager.GetObject("m_Button_Close.ImeMode");
            this.m_Button_Close.Location = (Point) manager.GetObject("m_Button_Close.Location");
            this.m_Button_Close.Name = "m_Button_Close";
            this.m_Button_Close.RightToLeft = (RightToLeft) manager.GetObject("m_Button_Close.RightToLeft");
            this.m_Button_Close.Size = (Size) manager.GetObject("m_Button_Close.Size");
            this.m_Button_Close.TabIndex = (int) manager.GetObject("m_Button_Close.TabIndex");
            this.m_Button_Close.Text = manager.GetString("m_Button_Close.Text");
            this.m_Button_Close.TextAlign = (ContentAlignment) manager.GetObject("m_Button_Close.TextAlign");
            this.m_Button_Close.Visible = (bool) manager.GetObject("m_Button_Close.Visible");
            this.m_Button_Close.Click += new EventHandler(this.m_Button_Close_Click);
            this.AccessibleDescription = manager.GetString("$this.AccessibleDescription");
            this.AccessibleName = manager.GetString("$this.AccessibleName");
            base.AutoScaleBaseSize = (Size) manager.GetObject("$this.AutoScaleBaseSize");
            this.AutoScroll = (bool) manager.GetObject("$this.AutoScroll");
            this.AutoScrollMargin = (Size) manager.GetObject("$this.AutoScrollMargin");
            this.AutoScrollMinSize = (Size) manager.GetObject("$this.AutoScrollMinSize");
            this.BackgroundImage = (Image) manager.GetObject("$this.BackgroundImage");
            base.ClientSize = (Size) manager.GetObject("$this.ClientSize");
            base.Controls.Add(this.m_Button_Close);
            base.Controls.Add(this.m_Button_WebSite);
            base.Controls.Add(this.m_Label_Info);
            base.Controls.Add(this.m_Label_Version);
            this.Enabled = (bool) manager.GetObject("$this.Enabled");
            this.Font = (Font) manager.GetObject("$this.Font");
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            this.ImeMode = (ImeMode) manager.GetObject("$this.ImeMode");
            base.Location = (Point) manager.GetObject("$this.Location");
            this.MaximumSize = (Size) manager.GetObject("$this.MaximumSize");
            this.MinimumSize = (Size) manager.GetObject("$this.MinimumSize");
            this.Name = "HelpForm";
            this.RightToLeft = (RightToLeft) manager.GetObject("$this.RightToLeft");
            base.ShowInTaskbar = false;
            base.StartPosition = (FormStartPosition) manager.GetObject("$this.StartPosition");
            this.Text = manager.GetString("$this.Text");
            base.Load += new EventHandler(this.HelpForm_Load);
            base.ResumeLayout(false);
        }

        private void m_Button_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void m_Button_WebSite_Click(object sender, EventArgs e)
        {
            Process process = null;
            try
            {
                process = new Process();
                // Starting an address through ProcessStartInfo lets the shell open it with the
                // registered browser.
                process.StartInfo = new ProcessStartInfo("http://www.train-desk.example");
                process.Start();
            }
            catch (Exception exception)
            {
                // Failure is only reported to the user, with the exception message appended.
                MessageBox.Show(string.Format("Die WebSite konnte nicht geöffnet werden {0}", exception.Message));
            }
            finally
            {
                // The Process object is disposed whether or not the start succeeded. Disposing it
                // does not close the browser.
                if (process != null)
                {
                    process.Dispose();
                }
            }
        }
    }
}
