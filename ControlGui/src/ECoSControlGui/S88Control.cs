/*
 * A small panel for one ECoSS88 object: a read-only text box with its description and ID, and
 * sixteen buttons for the bits of its State. Change events from the ECoSS88 object are passed
 * through this control's own internal events with Invoke, so RefreshDisplay runs on the thread
 * that owns the control's handle. A state change only recolours the buttons; a ports change also
 * shows or hides them. When editing is allowed, clicking a button flips the matching bit of State,
 * and Dispose removes every handler the constructor added.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ECoSObj;

namespace ECoSControlGui
{
    /// <summary>
    /// Summary description for S88Control.
    /// </summary>
    public class S88Control : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Buttons 1 to 8 form the first row below the text box and 9 to 16 the second; button n
        /// stands for bit n - 1 of State.
        /// </summary>
        private System.Windows.Forms.Button m_Button_Func1;
        private System.Windows.Forms.Button m_Button_Func2;
        private System.Windows.Forms.Button m_Button_Func3;
        private System.Windows.Forms.TextBox m_TextBox_Description;
        private System.Windows.Forms.Button m_Button_Func4;
        private System.Windows.Forms.Button m_Button_Func5;
        private System.Windows.Forms.Button m_Button_Func6;
        private System.Windows.Forms.Button m_Button_Func7;
        private System.Windows.Forms.Button m_Button_Func8;
        private System.Windows.Forms.Button m_Button_Func16;
        private System.Windows.Forms.Button m_Button_Func15;
        private System.Windows.Forms.Button m_Button_Func14;
        private System.Windows.Forms.Button m_Button_Func13;
        private System.Windows.Forms.Button m_Button_Func12;
        private System.Windows.Forms.Button m_Button_Func11;
        private System.Windows.Forms.Button m_Button_Func10;
        private System.Windows.Forms.Button m_Button_Func9;
        /// <summary>
        /// Source of every displayed value; State, Ports and Description read through to it on each
        /// call and nothing is cached here.
        /// </summary>
        private ECoSS88 m_ECoSS88;
        /// <summary>
        /// When false, button clicks are ignored and the control only displays.
        /// </summary>
        private bool m_CanEditState;

        private ECoSS88 S88
        {
            get { return m_ECoSS88; }
        }

        #region Internal Handler
        /// <summary>
        /// Internal events through which OnStateChanged and OnPortsChanged hand the refresh to the
        /// handle's thread via Invoke; the constructor subscribes this control's own refresh
        /// handlers to them.
        /// </summary>
        public delegate void OnStateChangedInternalEvent();
        public event OnStateChangedInternalEvent OnStateChangedInternal;

        public delegate void OnPortsChangedInternalEvent();
        public event OnPortsChangedInternalEvent OnPortsChangedInternal;
        #endregion

        /// <summary>
        /// Recolours every button from State on each call; button visibility depends on Ports and
        /// is updated only when portsChanged is true, so callers pass true whenever the port count
        /// may have changed.
        /// </summary>
        private void RefreshDisplay(bool portsChanged)
        {
            m_TextBox_Description.Text = string.Format("{0} {1}", S88.Description, S88.ID - 99);
            m_TextBox_Description.BackColor = (S88.HasControl) ? Color.GhostWhite : Color.LightGray;

            if (portsChanged)
            {
                // Button n is visible when Ports is at least n: with Ports 5, buttons 1 to 5 show
                // and 6 to 16 hide. With Ports above 16 all sixteen show, and bits past 15 have no
                // button.
                m_Button_Func1.Visible = (Ports > 0);
                m_Button_Func2.Visible = (Ports > 1);
                m_Button_Func3.Visible = (Ports > 2);
                m_Button_Func4.Visible = (Ports > 3);
                m_Button_Func5.Visible = (Ports > 4);
                m_Button_Func6.Visible = (Ports > 5);
                m_Button_Func7.Visible = (Ports > 6);
                m_Button_Func8.Visible = (Ports > 7);
                m_Button_Func9.Visible = (Ports > 8);
                m_Button_Func10.Visible = (Ports > 9);
                m_Button_Func11.Visible = (Ports > 10);
                m_Button_Func12.Visible = (Ports > 11);
                m_Button_Func13.Visible = (Ports > 12);
                m_Button_Func14.Visible = (Ports > 13);
                m_Button_Func15.Visible = (Ports > 14);
                m_Button_Func16.Visible = (Ports > 15);
            }

            // A set bit shows light green and a clear bit light grey; State 5 (binary 101) lights
            // buttons 1 and 3. Hidden buttons are recoloured too, so their colour is already right
            // if a later ports change shows them.
            m_Button_Func1.BackColor = ((State & (1 << 0)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func2.BackColor = ((State & (1 << 1)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func3.BackColor = ((State & (1 << 2)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func4.BackColor = ((State & (1 << 3)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func5.BackColor = ((State & (1 << 4)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func6.BackColor = ((State & (1 << 5)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func7.BackColor = ((State & (1 << 6)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func8.BackColor = ((State & (1 << 7)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func9.BackColor = ((State & (1 << 8)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func10.BackColor = ((State & (1 << 9)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func11.BackColor = ((State & (1 << 10)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func12.BackColor = ((State & (1 << 11)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func13.BackColor = ((State & (1 << 12)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func14.BackColor = ((State & (1 << 13)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func15.BackColor = ((State & (1 << 14)) == 0) ? Color.LightGray : Color.LightGreen;
            m_Button_Func16.BackColor = ((State & (1 << 15)) == 0) ? Color.LightGray : Color.LightGreen;
        }

        public int State
        {
            get { return S88.State; }
        }

        public int Ports
        {
            get { return S88.Ports; }
        }

        public string Description
        {
            get { return S88.Description; }
        }

        /// <summary>
        /// Handlers are attached only after InitializeComponent, once the controls they update
        /// exist. The first RefreshDisplay(true) sets both visibility and colours, since no event
        /// has fired yet.
        /// </summary>
        public S88Control(ECoSS88 ecosS88, bool canEditState)
        {
            m_ECoSS88 = ecosS88;
            m_CanEditState = canEditState;

            InitializeComponent();

            m_ECoSS88.OnStateChanged += OnStateChanged;
            m_ECoSS88.OnPortsChanged += OnPortsChanged;
            OnStateChangedInternal += OnStateChangedInternalVoid;
            OnPortsChangedInternal += OnPortsChangedInternalVoid;

            RefreshDisplay(true);
        }

        private void OnStateChangedInternalVoid()
        {
            RefreshDisplay(false);
        }

        private void OnPortsChangedInternalVoid()
        {
            RefreshDisplay(true);
        }

        /// <summary>
        /// The old and new state values are not used, because the refresh reads State again. Invoke
        /// blocks the raising thread until the refresh has finished on the thread that owns this
        /// control's handle.
        /// </summary>
        private void OnStateChanged(int id, int stateOld, int stateNew)
        {
            if (OnStateChangedInternal != null)
            {
                Invoke(OnStateChangedInternal);
            }
        }

        /// <summary>
        /// Same hand-off as OnStateChanged, but the refresh it triggers also updates button
        /// visibility.
        /// </summary>
        private void OnPortsChanged()
        {
            if (OnPortsChangedInternal != null)
            {
                Invoke(OnPortsChangedInternal);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching here stops the ECoSS88 object from holding and calling into this
                // control after it is disposed.
                m_ECoSS88.OnStateChanged -= OnStateChanged;
                m_ECoSS88.OnPortsChanged -= OnPortsChanged;
                OnStateChangedInternal -= OnStateChangedInternalVoid;
                OnPortsChangedInternal -= OnPortsChangedInternalVoid;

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
            this.m_Button_Func1 = new System.Windows.Forms.Button();
            this.m_Button_Func2 = new System.Windows.Forms.Button();
            this.m_Button_Func3 = new System.Windows.Forms.Button();
            this.m_TextBox_Description = new System.Windows.Forms.TextBox();
            this.m_Button_Func4 = new System.Windows.Forms.Button();
            this.m_Button_Func5 = new System.Windows.Forms.Button();
            this.m_Button_Func6 = new System.Windows.Forms.Button();
            this.m_Button_Func7 = new System.Windows.Forms.Button();
            this.m_Button_Func8 = new System.Windows.Forms.Button();
            this.m_Button_Func16 = new System.Windows.Forms.Button();
            this.m_Button_Func15 = new System.Windows.Forms.Button();
            this.m_Button_Func14 = new System.Windows.Forms.Button();
            this.m_Button_Func13 = new System.Windows.Forms.Button();
            this.m_Button_Func12 = new System.Windows.Forms.Button();
            this.m_Button_Func11 = new System.Windows.Forms.Button();
            this.m_Button_Func10 = new System.Windows.Forms.Button();
            this.m_Button_Func9 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_Button_Func1
            // 
            this.m_Button_Func1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func1.Location = new System.Drawing.Point(0, 20);
            this.m_Button_Func1.Name = "m_Button_Func1";
            this.m_Button_Func1.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func1.TabIndex = 7;
            this.m_Button_Func1.Text = "1";
            this.m_Button_Func1.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func2
            // 
            this.m_Button_Func2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func2.Location = new System.Drawing.Point(20, 20);
            this.m_Button_Func2.Name = "m_Button_Func2";
            this.m_Button_Func2.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func2.TabIndex = 13;
            this.m_Button_Func2.Text = "2";
            this.m_Button_Func2.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func3
            // 
            this.m_Button_Func3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func3.Location = new System.Drawing.Point(40, 20);
            this.m_Button_Func3.Name = "m_Button_Func3";
            this.m_Button_Func3.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func3.TabIndex = 14;
            this.m_Button_Func3.Text = "3";
            this.m_Button_Func3.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_TextBox_Description
            // 
            this.m_TextBox_Description.Location = new System.Drawing.Point(0, 0);
            this.m_TextBox_Description.Name = "m_TextBox_Description";
            this.m_TextBox_Description.ReadOnly = true;
            this.m_TextBox_Description.Size = new System.Drawing.Size(160, 20);
            this.m_TextBox_Description.TabIndex = 17;
            this.m_TextBox_Description.Text = "";
            this.m_TextBox_Description.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // m_Button_Func4
            // 
            this.m_Button_Func4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func4.Location = new System.Drawing.Point(60, 20);
            this.m_Button_Func4.Name = "m_Button_Func4";
            this.m_Button_Func4.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func4.TabIndex = 18;
            this.m_Button_Func4.Text = "4";
            this.m_Button_Func4.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func5
            // 
            this.m_Button_Func5.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func5.Location = new System.Drawing.Point(80, 20);
            this.m_Button_Func5.Name = "m_Button_Func5";
            this.m_Button_Func5.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func5.TabIndex = 19;
            this.m_Button_Func5.Text = "5";
            this.m_Button_Func5.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func6
            // 
            this.m_Button_Func6.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func6.Location = new System.Drawing.Point(100, 20);
            this.m_Button_Func6.Name = "m_Button_Func6";
            this.m_Button_Func6.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func6.TabIndex = 20;
            this.m_Button_Func6.Text = "6";
            this.m_Button_Func6.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func7
            // 
            this.m_Button_Func7.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func7.Location = new System.Drawing.Point(120, 20);
            this.m_Button_Func7.Name = "m_Button_Func7";
            this.m_Button_Func7.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func7.TabIndex = 21;
            this.m_Button_Func7.Text = "7";
            this.m_Button_Func7.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func8
            // 
            this.m_Button_Func8.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func8.Location = new System.Drawing.Point(140, 20);
            this.m_Button_Func8.Name = "m_Button_Func8";
            this.m_Button_Func8.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func8.TabIndex = 22;
            this.m_Button_Func8.Text = "8";
            this.m_Button_Func8.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func16
            // 
            this.m_Button_Func16.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func16.Location = new System.Drawing.Point(140, 40);
            this.m_Button_Func16.Name = "m_Button_Func16";
            this.m_Button_Func16.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func16.TabIndex = 30;
            this.m_Button_Func16.Text = "16";
            this.m_Button_Func16.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func15
            // 
            this.m_Button_Func15.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func15.Location = new System.Drawing.Point(120, 40);
            this.m_Button_Func15.Name = "m_Button_Func15";
            this.m_Button_Func15.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func15.TabIndex = 29;
            this.m_Button_Func15.Text = "15";
            this.m_Button_Func15.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func14
            // 
            this.m_Button_Func14.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func14.Location = new System.Drawing.Point(100, 40);
            this.m_Button_Func14.Name = "m_Button_Func14";
            this.m_Button_Func14.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func14.TabIndex = 28;
            this.m_Button_Func14.Text = "14";
            this.m_Button_Func14.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func13
            // 
            this.m_Button_Func13.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func13.Location = new System.Drawing.Point(80, 40);
            this.m_Button_Func13.Name = "m_Button_Func13";
            this.m_Button_Func13.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func13.TabIndex = 27;
            this.m_Button_Func13.Text = "13";
            this.m_Button_Func13.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func12
            // 
            this.m_Button_Func12.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func12.Location = new System.Drawing.Point(60, 40);
            this.m_Button_Func12.Name = "m_Button_Func12";
            this.m_Button_Func12.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func12.TabIndex = 26;
            this.m_Button_Func12.Text = "12";
            this.m_Button_Func12.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func11
            // 
            this.m_Button_Func11.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func11.Location = new System.Drawing.Point(40, 40);
            this.m_Button_Func11.Name = "m_Button_Func11";
            this.m_Button_Func11.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func11.TabIndex = 25;
            this.m_Button_Func11.Text = "11";
            this.m_Button_Func11.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func10
            // 
            this.m_Button_Func10.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func10.Location = new System.Drawing.Point(20, 40);
            this.m_Button_Func10.Name = "m_Button_Func10";
            this.m_Button_Func10.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func10.TabIndex = 24;
            this.m_Button_Func10.Text = "10";
            this.m_Button_Func10.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // m_Button_Func9
            // 
            this.m_Button_Func9.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Button_Func9.Location = new System.Drawing.Point(0, 40);
            this.m_Button_Func9.Name = "m_Button_Func9";
            this.m_Button_Func9.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Func9.TabIndex = 23;
            this.m_Button_Func9.Text = "9";
            this.m_Button_Func9.Click += new System.EventHandler(this.m_Button_Func_Click);
            // 
            // S88Control
            // 
            this.Controls.Add(this.m_Button_Func16);
            this.Controls.Add(this.m_Button_Func15);
            this.Controls.Add(this.m_Button_Func14);
            this.Controls.Add(this.m_Button_Func13);
            this.Controls.Add(this.m_Button_Func12);
            this.Controls.Add(this.m_Button_Func11);
            this.Controls.Add(this.m_Button_Func10);
            this.Controls.Add(this.m_Button_Func9);
            this.Controls.Add(this.m_Button_Func8);
            this.Controls.Add(this.m_Button_Func7);
            this.Controls.Add(this.m_Button_Func6);
            this.Controls.Add(this.m_Button_Func5);
            this.Controls.Add(this.m_Button_Func4);
            this.Controls.Add(this.m_TextBox_Description);
            this.Controls.Add(this.m_Button_Func3);
            this.Controls.Add(this.m_Button_Func2);
            this.Controls.Add(this.m_Button_Func1);
            this.Name = "S88Control";
            this.Size = new System.Drawing.Size(160, 60);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Maps the clicked button to its bit index, 0 for button 1 through 15 for button 16, and
        /// flips that bit in the ECoSS88 State. This method does not refresh the display itself.
        /// </summary>
        private void m_Button_Func_Click(object sender, System.EventArgs e)
        {
            if (!m_CanEditState)
            {
                return;
            }

            int func = -1;

            if (sender == m_Button_Func1)
            {
                func = 0;
            }
            else if (sender == m_Button_Func2)
            {
                func = 1;
            }
            else if (sender == m_Button_Func3)
            {
                func = 2;
            }
            else if (sender == m_Button_Func4)
            {
                func = 3;
            }
            else if (sender == m_Button_Func5)
            {
                func = 4;
            }
            else if (sender == m_Button_Func6)
            {
                func = 5;
            }
            else if (sender == m_Button_Func7)
            {
                func = 6;
            }
            else if (sender == m_Button_Func8)
            {
                func = 7;
            }
            else if (sender == m_Button_Func9)
            {
                func = 8;
            }
            else if (sender == m_Button_Func10)
            {
                func = 9;
            }
            else if (sender == m_Button_Func11)
            {
                func = 10;
            }
            else if (sender == m_Button_Func12)
            {
                func = 11;
            }
            else if (sender == m_Button_Func13)
            {
                func = 12;
            }
            else if (sender == m_Button_Func14)
            {
                func = 13;
            }
            else if (sender == m_Button_Func15)
            {
                func = 14;
            }
            else if (sender == m_Button_Func16)
            {
                func = 15;
            }
            // Subtracting a set bit or adding a clear one toggles only that bit. Example: State 5
            // and button 3 (bit 2, value 4) give 5 - 4 = 1, and a second click gives 1 + 4 = 5. A
            // sender that is not one of the sixteen buttons leaves func at -1 and changes nothing.
            if (func != -1)
            {
                if ((S88.State & (1 << func)) != 0)
                {
                    S88.State = S88.State - (1 << func);
                }
                else
                {
                    S88.State = S88.State + (1 << func);
                }
            }
        }
    }
}
