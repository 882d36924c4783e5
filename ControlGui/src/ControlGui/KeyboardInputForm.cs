/*
 * A tool window that captures key presses and passes them to subscribers through an event. It
 * shows by colour and text whether it has focus and so receives keys. While visible, its position
 * and size are written to the window configuration section whenever they change.
 */
namespace ControlGui
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public class KeyboardInputForm : Form
    {
        private IContainer components = null;
        /// <summary>
        /// Section that receives the KeyboardInput_X/Y/W/H geometry keys.
        /// </summary>
        private ECoSControlGui.Konfiguration m_KonfigWindows;
        private Label m_Label_Info;
        private TextBox m_TextBox_Input;

        public event OnKeyboardInputInternalEvent OnKeyboardInputInternal;

        public KeyboardInputForm(ECoSControlGui.Konfiguration konfigWindows)
        {
            // Set before InitializeComponent, which wires the Move and Resize handlers that write
            // to it.
            this.m_KonfigWindows = konfigWindows;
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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(KeyboardInputForm));
            this.m_Label_Info = new Label();
            this.m_TextBox_Input = new TextBox();
            base.SuspendLayout();
            resources.ApplyResources(this.m_Label_Info, "m_Label_Info");
            this.m_Label_Info.Name = "m_Label_Info";
            resources.ApplyResources(this.m_TextBox_Input, "m_TextBox_Input");
            this.m_TextBox_Input.Name = "m_TextBox_Input";
            this.m_TextBox_Input.ReadOnly = true;
            this.m_TextBox_Input.KeyDown += new KeyEventHandler(this.m_TextBox_Input_KeyDown);
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ControlBox = false;
            base.Controls.Add(this.m_TextBox_Input);
            base.Controls.Add(this.m_Label_Info);
            base.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "KeyboardInputForm";
            base.Deactivate += new EventHandler(this.KeyboardInputForm_Deactivate);
            base.Activated += new EventHandler(this.KeyboardInputForm_Activated);
            base.Move += new EventHandler(this.KeyboardCaptureForm_Move);
            base.Resize += new EventHandler(this.KeyboardCaptureForm_Resize);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void KeyboardCaptureForm_Move(object sender, EventArgs e)
        {
            // The visibility check keeps layout events from a hidden or not yet shown window from
            // overwriting the stored position.
            if (base.Visible)
            {
                this.m_KonfigWindows.SetValue("KeyboardInput_X", base.Location.X);
                this.m_KonfigWindows.SetValue("KeyboardInput_Y", base.Location.Y);
            }
        }

        private void KeyboardCaptureForm_Resize(object sender, EventArgs e)
        {
            // Same visibility rule as for moves, so only the size of a shown window is stored.
            if (base.Visible)
            {
                this.m_KonfigWindows.SetValue("KeyboardInput_W", base.Size.Width);
                this.m_KonfigWindows.SetValue("KeyboardInput_H", base.Size.Height);
            }
        }

        private void KeyboardInputForm_Activated(object sender, EventArgs e)
        {
            this.m_Label_Info.Text = "Tastatureingaben werden verarbeitet.";
            base.BackColor = Color.LightGreen;
        }

        private void KeyboardInputForm_Deactivate(object sender, EventArgs e)
        {
            this.m_Label_Info.Text = "Aktivieren Sie dieses Fenster, damit Tastatureingaben verarbeitet werden.";
            base.BackColor = Color.Red;
        }

        /// <summary>
        /// The text box is read-only, so keys do not change its text. The raw KeyEventArgs go to
        /// subscribers, who can read modifiers or mark the key handled.
        /// </summary>
        private void m_TextBox_Input_KeyDown(object sender, KeyEventArgs e)
        {
            // With no subscriber the key press is dropped.
            if (this.OnKeyboardInputInternal != null)
            {
                this.OnKeyboardInputInternal(e);
            }
        }

        public delegate void OnKeyboardInputInternalEvent(KeyEventArgs args);
    }
}
