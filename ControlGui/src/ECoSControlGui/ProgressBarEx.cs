/*
 * A progress bar drawn with two panels: a sunken background panel that fills the control, and a
 * coloured progress panel inside it whose width shows where Value lies between Minimum and
 * Maximum. Resizing the control resizes the background panel, whose own Resize handler sets the
 * progress panel's height and calls CalculatePosition. Setting Minimum, Maximum or Value also
 * recalculates the width. The three values are not checked against each other; an out-of-range
 * value is only clamped when drawn.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ECoSControlGui
{
    /// <summary>
    /// Summary description for ProgressBarEx.
    /// </summary>
    public class ProgressBarEx : System.Windows.Forms.UserControl
    {
        private int m_Minimum;
        private int m_Maximum;
        private int m_Value;
        private System.Windows.Forms.Panel m_Panel_Background;
        private System.Windows.Forms.Panel m_Panel_Progress;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Colour of the filled part, not of the control's background.
        /// </summary>
        public Color ProgressBarBackColor
        {
            get { return m_Panel_Progress.BackColor; }
            set { m_Panel_Progress.BackColor = value; }
        }

        public int Minimum
        {
            get { return m_Minimum; }
            set { m_Minimum = value; CalculatePosition(); }
        }

        public int Maximum
        {
            get { return m_Maximum; }
            set { m_Maximum = value; CalculatePosition(); }
        }

        public int Value
        {
            get { return m_Value; }
            set
            {
                // Setting the same value again skips the recalculation.
                if (m_Value != value)
                {
                    m_Value = value;
                    CalculatePosition();
                }
            }
        }

        public ProgressBarEx()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_Minimum = 0;
            m_Maximum = 100;
            m_Value = 0;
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
            this.m_Panel_Background = new System.Windows.Forms.Panel();
            this.m_Panel_Progress = new System.Windows.Forms.Panel();
            this.m_Panel_Background.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Panel_Background
            // 
            this.m_Panel_Background.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_Panel_Background.Controls.Add(this.m_Panel_Progress);
            this.m_Panel_Background.Location = new System.Drawing.Point(0, 0);
            this.m_Panel_Background.Name = "m_Panel_Background";
            this.m_Panel_Background.Size = new System.Drawing.Size(150, 20);
            this.m_Panel_Background.TabIndex = 0;
            this.m_Panel_Background.Resize += new System.EventHandler(this.m_Panel_Background_Resize);
            // 
            // m_Panel_Progress
            // 
            this.m_Panel_Progress.BackColor = System.Drawing.Color.Blue;
            this.m_Panel_Progress.Location = new System.Drawing.Point(0, 0);
            this.m_Panel_Progress.Name = "m_Panel_Progress";
            this.m_Panel_Progress.Size = new System.Drawing.Size(24, 16);
            this.m_Panel_Progress.TabIndex = 2;
            // 
            // ProgressBarEx
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_Panel_Background);
            this.Name = "ProgressBarEx";
            this.Size = new System.Drawing.Size(150, 20);
            this.Resize += new System.EventHandler(this.ProgressBar_Resize);
            this.m_Panel_Background.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Width = (background width - 4) * (Value - Minimum) / (Maximum - Minimum), truncated
        /// toward zero. Example: background 150, range 0 to 100 and Value 25 give 146 * 0.25 =
        /// 36.5, so 36 pixels.
        /// </summary>
        private void CalculatePosition()
        {
            int maxwidth = m_Panel_Background.Width - 4;
            int wert = Value - Minimum;
            int range = Maximum - Minimum;
            // An empty range, where Minimum equals Maximum, gives an empty bar instead of a
            // division by zero.
            Decimal percent = (range != 0) ? (Decimal)wert / (Decimal)range : 0m;
            int sollwidth = (int)((Decimal)maxwidth * percent);

            // Clamping keeps a Value below Minimum or above Maximum from drawing outside the
            // background panel.
            if (sollwidth < 0)
            {
                sollwidth = 0;
            }
            else if (sollwidth > maxwidth)
            {
                sollwidth = maxwidth;
            }

            m_Panel_Progress.Width = sollwidth;
        }

        private void ProgressBar_Resize(object sender, EventArgs e)
        {
            m_Panel_Background.Width = Width;
            m_Panel_Background.Height = Height;
        }

        private void m_Panel_Background_Resize(object sender, EventArgs e)
        {
            // The progress panel stays 4 pixels shorter than the background, matching the 4-pixel
            // inset used for its width.
            m_Panel_Progress.Height = m_Panel_Background.Height - 4;
            CalculatePosition();
        }
    }
}
