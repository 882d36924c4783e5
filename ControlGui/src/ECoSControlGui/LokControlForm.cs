/*
 * A topmost tool window without a control box that writes its location and size into a
 * Konfiguration object whenever it moves or is resized while shown. The keys are built from the
 * position ID, so position ID 3 uses Lok_3_X, Lok_3_Y, Lok_3_W and Lok_3_H.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECoSControlGui
{
    public class LokControlForm : Form
    {
        private Container components = null;

        private Konfiguration m_KonfigWindows;
        private int m_GruppenID;
        private int m_PositionID;

        /// <summary>
        /// Passes the group ID as the position ID as well, so two windows for the same group
        /// created this way write to the same keys.
        /// </summary>
        public LokControlForm(Konfiguration konfigWindows, int gruppenID)
            : this(konfigWindows, gruppenID, gruppenID)
        {
        }

        public LokControlForm(Konfiguration konfigWindows, int gruppenID, int positionID)
        {
            m_KonfigWindows = konfigWindows;
            m_GruppenID = gruppenID;
            m_PositionID = positionID;

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LokControlForm));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.Name = "LokControlForm";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Transparent;
            this.Move += new System.EventHandler(this.LokControlForm_Move);
            this.Resize += new System.EventHandler(this.LokControlForm_Resize);
            this.ResumeLayout(false);
        }

        private void LokControlForm_Resize(object sender, EventArgs e)
        {
            // Moves and resizes made while the form is hidden, including any during setup, leave
            // the stored values untouched.
            if (Visible)
            {
                m_KonfigWindows.SetValue(string.Format("Lok_{0}_W", m_PositionID), Size.Width);
                m_KonfigWindows.SetValue(string.Format("Lok_{0}_H", m_PositionID), Size.Height);
            }
        }

        private void LokControlForm_Move(object sender, EventArgs e)
        {
            if (Visible)
            {
                m_KonfigWindows.SetValue(string.Format("Lok_{0}_X", m_PositionID), Location.X);
                m_KonfigWindows.SetValue(string.Format("Lok_{0}_Y", m_PositionID), Location.Y);
            }
        }
    }
}
