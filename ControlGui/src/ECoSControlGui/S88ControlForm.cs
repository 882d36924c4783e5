/*
 * A tool window without a control box, placed manually, that saves its location and size into a
 * Konfiguration object whenever it moves or is resized while visible. It uses the fixed keys
 * S88_X, S88_Y, S88_W and S88_H. Because these keys never vary, every instance of this form writes
 * to the same four entries.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECoSControlGui
{
    /// <summary>
    /// Summary description for S88ControlForm.
    /// </summary>
    public class S88ControlForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private Konfiguration m_KonfigWindows;

        public S88ControlForm(Konfiguration konfigWindows)
        {
            m_KonfigWindows = konfigWindows;

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // S88ControlForm
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "S88ControlForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "S88";
            this.Move += new System.EventHandler(this.S88ControlForm_Move);
            this.Resize += new System.EventHandler(this.S88ControlForm_Resize);
            this.ResumeLayout(false);
        }
        #endregion

        private void S88ControlForm_Resize(object sender, EventArgs e)
        {
            // Moves and resizes made while hidden, including any during setup, leave the stored
            // values untouched.
            if (Visible)
            {
                m_KonfigWindows.SetValue("S88_W", Size.Width);
                m_KonfigWindows.SetValue("S88_H", Size.Height);
            }
        }

        private void S88ControlForm_Move(object sender, EventArgs e)
        {
            if (Visible)
            {
                m_KonfigWindows.SetValue("S88_X", Location.X);
                m_KonfigWindows.SetValue("S88_Y", Location.Y);
            }
        }
    }
}
