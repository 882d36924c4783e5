/*
 * Shows one track element as a 25×25 control whose image follows the live switch and S88 feedback
 * state of the objects linked to its GPObjectEx. Start reads the current states, attaches handlers
 * to the linked objects and redraws; Stop detaches the same handlers. Start and Stop need to be
 * paired, because a second Start without Stop adds each handler again. Every handler updates
 * SwitchState or S88State and calls RefreshImage, which asks GPObject for the image that matches
 * the mark type and both states. Clicks on the inner PictureBox are passed on through
 * OnClickEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ECoSObj;
using ControlGuiConst;

namespace ControlGui
{
    public class GPObjectExControl : UserControl
    {
        public delegate void OnClick(object sender, EventArgs e);
        /// <summary>
        /// Raised with this control as sender, not the PictureBox.
        /// </summary>
        public event OnClick OnClickEvent;

        public GPObjectEx GPObject { get; private set; }

        private MarkTypes m_MarkType;
        /// <summary>
        /// Assigning the current value does nothing; a new value redraws at once.
        /// </summary>
        public MarkTypes MarkType
        {
            get
            {
                return m_MarkType;
            }
            set
            {
                if (m_MarkType != value)
                {
                    m_MarkType = value;

                    Redraw();
                }
            }
        }

        public int[] StateMatrix { get; set; }

        /// <summary>
        /// SwitchState is 0 with no linked switch, otherwise the switch state plus one. S88State
        /// holds contact A in bit 0 and contact B in bit 1, so it ranges 0 to 3.
        /// </summary>
        public int SwitchState = 0;
        public int S88State = 0;

        public GPObjectExControl(GPObjectEx gpObjectEx, int[] stateMatrix)
        {
            GPObject = gpObjectEx;
            StateMatrix = stateMatrix;

            // InitializeComponent has to run first, because Init uses the PictureBox that it
            // creates.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Defaults StateMatrix to the identity order {0, 1, 2, 3}.
        /// </summary>
        public GPObjectExControl(GPObjectEx gpObjectEx) : this(gpObjectEx, new int[] { 0, 1, 2, 3 })
        {
        }

        /// <summary>
        /// Both states are fixed at 0 here, so the result shows the base state whatever the live
        /// SwitchState and S88State are.
        /// </summary>
        public Image GetImage()
        {
            int state_switch = 0;
            int state_s88 = 0;

            return GPObject.GetImage(MarkType, state_switch, state_s88);
        }

        public void Start()
        {
            // Both states are cleared first so that the bits ORed in below start from zero.
            S88State = 0;
            SwitchState = 0;

            // Attach to objects
            if (GPObject.S88_A != null)
            {
                // Ports count from 1, so bit Port - 1 of the module state is taken. For example, Port 6
                // with State 0x20 gives 1.
                S88State |= (GPObject.S88_A.S88.State >> (GPObject.S88_A.Port - 1)) & 1;
            }

            if (GPObject.S88_B != null)
            {
                // Same bit test, shifted into bit 1; for example Port 3 with State 0x04 gives 1 <<
                // 1 = 2.
                S88State |= ((GPObject.S88_B.S88.State >> (GPObject.S88_B.Port - 1)) & 1) << 1;
            }

            if (GPObject.Schaltartikel != null)
            {
                // Adding one leaves 0 for the no-switch case; switch state 0 gives image state 1.
                SwitchState = GPObject.Schaltartikel.State + 1;
            }

            if (GPObject.Schalter != null)
            {
                // Checked after Schaltartikel, so when both are linked the Schalter state is the
                // one used.
                SwitchState = GPObject.Schalter.State + 1;
            }

            // Attach Event-Handler
            if (GPObject.Schaltartikel != null)
            {
                GPObject.Schaltartikel.OnStateChangedEx += Schaltartikel_OnStateChangedEx;
            }

            if (GPObject.Schalter != null)
            {
                GPObject.Schalter.OnStateChanged += Schalter_OnStateChanged;
            }

            if (GPObject.S88_A != null)
            {
                GPObject.S88_A.S88.OnStateChangedEx += S88_A_OnStateChangedEx;
            }

            if (GPObject.S88_B != null)
            {
                GPObject.S88_B.S88.OnStateChangedEx += S88_B_OnStateChangedEx;
            }

            // Refresh Image
            RefreshImage();
        }

        public void Stop()
        {
            // Detach Event-Handler
            if (GPObject.Schaltartikel != null)
            {
                GPObject.Schaltartikel.OnStateChangedEx -= Schaltartikel_OnStateChangedEx;
            }

            if (GPObject.Schalter != null)
            {
                GPObject.Schalter.OnStateChanged -= Schalter_OnStateChanged;
            }

            if (GPObject.S88_A != null)
            {
                GPObject.S88_A.S88.OnStateChangedEx -= S88_A_OnStateChangedEx;
            }

            if (GPObject.S88_B != null)
            {
                GPObject.S88_B.S88.OnStateChangedEx -= S88_B_OnStateChangedEx;
            }
        }

        // PrivateMethoden
        private void Init()
        {
            // Runs after InitializeComponent, so this 25×25 size replaces the designer size of
            // 103×104.
            Size = new Size(25, 25);

            // Image setzen
            RefreshImage();

            // PictureBoxCLick binden
            m_PictureBox.Click += m_PictureBox_Click;
        }

        private void RefreshImage()
        {
            m_PictureBox.Image = GPObject.GetImage(MarkType, SwitchState, S88State);
        }

        private void Redraw()
        {
            RefreshImage();
        }

        private void m_PictureBox_Click(object sender, EventArgs e)
        {
            if (OnClickEvent != null)
            {
                // Invoke runs the handlers synchronously on the thread that owns this control.
                Invoke(OnClickEvent, this, e);
            }
        }

        private void S88_A_OnStateChangedEx(int id, int port, bool state)
        {
            // The event reports every port of the module, 0-based; only the linked one counts.
            if (port != GPObject.S88_A.Port - 1)
                return;

            // Keeps bit 1 (contact B) and replaces bit 0.
            S88State = (S88State & 2) + (state ? 1 : 0);

            RefreshImage();
        }

        private void S88_B_OnStateChangedEx(int id, int port, bool state)
        {
            if (port != GPObject.S88_B.Port - 1)
                return;

            // Keeps bit 0 (contact A) and replaces bit 1; for example S88State 1 with state true
            // gives 1 + 2 = 3.
            S88State = (S88State & 1) + (state ? 2 : 0);

            RefreshImage();
        }

        private void Schalter_OnStateChanged(int id, int stateOld, int stateNew)
        {
            // Only the new state matters; stateOld is not used.
            SwitchState = stateNew + 1;

            RefreshImage();
        }

        private void Schaltartikel_OnStateChangedEx(int id, int state)
        {
            SwitchState = state + 1;

            RefreshImage();
        }

        private void InitializeComponent()
        {
            this.m_PictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PictureBox.Location = new System.Drawing.Point(0, 0);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new System.Drawing.Size(103, 104);
            this.m_PictureBox.TabIndex = 0;
            this.m_PictureBox.TabStop = false;
            // 
            // GPObjectExControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_PictureBox);
            this.Name = "GPObjectExControl";
            this.Size = new System.Drawing.Size(103, 104);
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Dispose also disposes the child controls, which includes the PictureBox.
            base.Dispose(disposing);
        }

        private IContainer components;
        private PictureBox m_PictureBox;
    }
}
