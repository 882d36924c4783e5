/*
 * A tool window drives one crane through two ECoSLok objects. Slider 1 sets speed and direction of
 * m_LokBuehne. Sliders 2 to 5 share m_LokHaus, and each one can switch on its own mapped function,
 * F1 to F4. Every slider change, whether from the mouse, the Stop button or UpdateJoystickValue,
 * runs through a ValueChanged handler into Move1 to Move5. The joystick path turns the configured
 * axes into slider values with a dead zone. The joystick button only asks a listener, through
 * OnJoystickFocusChanged, for joystick control, while m_LokHaus changes are sent back onto the
 * form's thread to repaint the button colours.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ECoSControlGui;
using ElbeVel;
using ECosMisc;
using ECoSObj;

#endregion

namespace ControlGui
{
	public class KranControlForm : Form
	{
		#region Delegates

		/// <summary>
		/// Handlers receive the form that asks for joystick control.
		/// </summary>
		public delegate void OnJoystickFocusChangedEvent(object control);

		/// <summary>
		/// Carries no data; the form invokes it on its own thread to repaint after m_LokHaus
		/// reports a change.
		/// </summary>
		public delegate void OnLokHausValueChangedInternalEvent();

		#endregion

		private HScrollBar m_ScrollbarMove1;

		private VScrollBar m_ScrollbarMove2;

		private VScrollBar m_ScrollbarMove4;

		private HScrollBar m_ScrollbarMove3;

		private Button m_Button_Func0;

		private Container components;

		private Konfiguration m_KonfigWindows;

		/// <summary>
		/// Driven only by slider 1.
		/// </summary>
		private ECoSLok m_LokBuehne;

		private Label m_Label1;

		private Label m_Label3;

		private Label m_Label4;

		private Label m_Label2;

		private Button m_Button_Stop;

		private Button m_Button_Joystick;

		/// <summary>
		/// Shared by sliders 2 to 5; when null, those sliders and the F0 button leave the
		/// locomotive untouched.
		/// </summary>
		private ECoSLok m_LokHaus;

		private bool m_HasJoystickControl;

		private Label m_Label5;

		private VScrollBar m_ScrollbarMove5;

		private Konfiguration m_Konfig;

		private int m_KranID;

		/// <summary>
		/// m_Function2 to m_Function5 hold the m_LokHaus function index switched on while that
		/// slider drives. An F1 to F4 setting gives 1 to 4, and any other value keeps -1, so no
		/// function is touched for that slider.
		/// </summary>
		private int m_Function2 = -1;

		private int m_Function3 = -1;

		private int m_Function4 = -1;

		private int m_Function5 = -1;

		/// <summary>
		/// Set only inside ZeroOtherSliders while it zeroes sliders, so their handlers return
		/// early.
		/// </summary>
		private bool m_ZeroingSliders;

		/// <summary>
		/// Button state from the previous call, so F0 acts on edges rather than on every call.
		/// </summary>
		private bool m_F0JoystickPressed;

		public KranControlForm(Konfiguration konfig, ECoSLok lokBuehne, ECoSLok lokHaus, int kranID)
		{
			InitializeComponent();
			m_Konfig = konfig;
			m_KonfigWindows = konfig.KonfigWindows;
			m_LokBuehne = lokBuehne;
			m_LokHaus = lokHaus;
			m_KranID = kranID;
			// Runs after the fields are set and after InitializeComponent has created the
			// controls, since it reads both.
			Init();
			// Without a stored name the title counts from 1: kranID 0 gives Kran 1.
			Text = m_Konfig.GetValueString($@"Kran_{kranID}_Name", $@"Kran {kranID + 1}");
		}

		public bool HasJoystickControl
		{
			get => m_HasJoystickControl;
			set
			{
				// Repaints only on a real change; setting the same value again does nothing.
				if (m_HasJoystickControl != value)
				{
					m_HasJoystickControl = value;
					RefreshDisplay();
				}
			}
		}

		public event OnLokHausValueChangedInternalEvent OnLokHausValueChangedInternal;

		public event OnJoystickFocusChangedEvent OnJoystickFocusChanged;

		private void Init()
		{
			if (m_LokHaus != null)
			{
				m_LokHaus.OnValueChanged += m_LokHaus_OnValueChanged;
			}

			// The form subscribes to its own event; m_LokHaus_OnValueChanged invokes it to reach
			// RefreshDisplay.
			OnLokHausValueChangedInternal += OnLokHausValueChangedInternalVoid;

			m_Button_Joystick.Image = ResourceHelper.GetResourceImage(@"global_joystick.png");

			// Each of Kran_{id}_2_Function to Kran_{id}_5_Function maps to a function index. For
			// example, F3 gives 3, while an empty or unknown value leaves -1.
			var s = m_Konfig.GetValueString($@"Kran_{m_KranID}_2_Function", "");
			if (s == @"F1")
			{
				m_Function2 = 1;
			}
			else if (s == @"F2")
			{
				m_Function2 = 2;
			}
			else if (s == @"F3")
			{
				m_Function2 = 3;
			}
			else if (s == @"F4")
			{
				m_Function2 = 4;
			}

			s = m_Konfig.GetValueString($@"Kran_{m_KranID}_3_Function", "");
			if (s == @"F1")
			{
				m_Function3 = 1;
			}
			else if (s == @"F2")
			{
				m_Function3 = 2;
			}
			else if (s == @"F3")
			{
				m_Function3 = 3;
			}
			else if (s == @"F4")
			{
				m_Function3 = 4;
			}

			s = m_Konfig.GetValueString($@"Kran_{m_KranID}_4_Function", "");
			if (s == @"F1")
			{
				m_Function4 = 1;
			}
			else if (s == @"F2")
			{
				m_Function4 = 2;
			}
			else if (s == @"F3")
			{
				m_Function4 = 3;
			}
			else if (s == @"F4")
			{
				m_Function4 = 4;
			}

			s = m_Konfig.GetValueString($@"Kran_{m_KranID}_5_Function", "");
			if (s == @"F1")
			{
				m_Function5 = 1;
			}
			else if (s == @"F2")
			{
				m_Function5 = 2;
			}
			else if (s == @"F3")
			{
				m_Function5 = 3;
			}
			else if (s == @"F4")
			{
				m_Function5 = 4;
			}


			// A missing key counts as enabled; a disabled axis only has its slider and label
			// hidden.
			if (!m_Konfig.GetValueBoolean($@"Kran_{m_KranID}_1_Function_Enabled", true))
			{
				m_ScrollbarMove1.Visible = false;
				m_Label1.Visible = false;
			}

			if (!m_Konfig.GetValueBoolean($@"Kran_{m_KranID}_2_Function_Enabled", true))
			{
				m_ScrollbarMove2.Visible = false;
				m_Label2.Visible = false;
			}

			if (!m_Konfig.GetValueBoolean($@"Kran_{m_KranID}_3_Function_Enabled", true))
			{
				m_ScrollbarMove3.Visible = false;
				m_Label3.Visible = false;
			}

			if (!m_Konfig.GetValueBoolean($@"Kran_{m_KranID}_4_Function_Enabled", true))
			{
				m_ScrollbarMove4.Visible = false;
				m_Label4.Visible = false;
			}

			if (!m_Konfig.GetValueBoolean($@"Kran_{m_KranID}_5_Function_Enabled", true))
			{
				m_ScrollbarMove5.Visible = false;
				m_Label5.Visible = false;
			}
			// Paints the starting colours of the joystick and F0 buttons.
			RefreshDisplay();
		}

		private void Move1(int val)
		{
			if (m_LokBuehne != null)
			{
				// The sign gives the direction and the magnitude gives the speed: -60 drives
				// backwards at speed 60, and 0 stops.
				m_LokBuehne.DirectionBackwards = val < 0;
				m_LokBuehne.Speed = Math.Abs(val);
			}
		}

		/// <summary>
		/// Sets the given sliders to 0 and returns true. While another MoveN is already zeroing
		/// sliders it changes nothing and returns false, so the MoveN that a zeroed slider's
		/// ValueChanged runs returns at once.
		/// </summary>
		private bool ZeroOtherSliders(params ScrollBar[] sliders)
		{
			if (m_ZeroingSliders)
			{
				return false;
			}
			m_ZeroingSliders = true;
			foreach (ScrollBar slider in sliders)
			{
				slider.Value = 0;
			}
			m_ZeroingSliders = false;
			return true;
		}

		/// <summary>
		/// Axes 2 to 5 share m_LokHaus. Zeroing the other sliders raises their ValueChanged, but
		/// their MoveN returns at once while this one is zeroing them. This function is then
		/// switched on and the other mapped functions off, so the shared speed and direction act on
		/// this axis alone.
		/// </summary>
		private void Move2(int val)
		{
			if (!ZeroOtherSliders(m_ScrollbarMove3, m_ScrollbarMove4, m_ScrollbarMove5))
			{
				return;
			}
			if (m_LokHaus != null)
			{
				if (m_Function2 != -1)
				{
					// Example: with F2 mapped to slider 2 and F3 to slider 3, moving slider 2 sets
					// F2 on and F3 off, then sets speed and direction.
					m_LokHaus.Functions[m_Function2].Setting = true;
				}
				if (m_Function3 != -1)
				{
					m_LokHaus.Functions[m_Function3].Setting = false;
				}
				if (m_Function4 != -1)
				{
					m_LokHaus.Functions[m_Function4].Setting = false;
				}
				if (m_Function5 != -1)
				{
					m_LokHaus.Functions[m_Function5].Setting = false;
				}

				m_LokHaus.DirectionBackwards = val < 0;
				m_LokHaus.Speed = Math.Abs(val);
			}
		}

		private void Move3(int val)
		{
			// Mirrors Move2 with slider 3 as the active axis.
			if (!ZeroOtherSliders(m_ScrollbarMove2, m_ScrollbarMove4, m_ScrollbarMove5))
			{
				return;
			}
			if (m_LokHaus != null)
			{
				if (m_Function2 != -1)
				{
					m_LokHaus.Functions[m_Function2].Setting = false;
				}
				if (m_Function3 != -1)
				{
					m_LokHaus.Functions[m_Function3].Setting = true;
				}
				if (m_Function4 != -1)
				{
					m_LokHaus.Functions[m_Function4].Setting = false;
				}
				if (m_Function5 != -1)
				{
					m_LokHaus.Functions[m_Function5].Setting = false;
				}


				m_LokHaus.DirectionBackwards = val < 0;
				m_LokHaus.Speed = Math.Abs(val);
			}
		}

		private void Move4(int val)
		{
			if (!ZeroOtherSliders(m_ScrollbarMove2, m_ScrollbarMove3, m_ScrollbarMove5))
			{
				return;
			}
			if (m_LokHaus != null)
			{
				if (m_Function2 != -1)
				{
					m_LokHaus.Functions[m_Function2].Setting = false;
				}
				if (m_Function3 != -1)
				{
					m_LokHaus.Functions[m_Function3].Setting = false;
				}
				if (m_Function4 != -1)
				{
					m_LokHaus.Functions[m_Function4].Setting = true;
				}
				if (m_Function5 != -1)
				{
					m_LokHaus.Functions[m_Function5].Setting = false;
				}


				// Unlike sliders 2 and 3, this axis drives backwards for a positive value: 50
				// gives backwards at speed 50, and -50 gives forwards.
				m_LokHaus.DirectionBackwards = val > 0;
				m_LokHaus.Speed = Math.Abs(val);
			}
		}

		private void Move5(int val)
		{
			if (!ZeroOtherSliders(m_ScrollbarMove2, m_ScrollbarMove3, m_ScrollbarMove4))
			{
				return;
			}
			if (m_LokHaus != null)
			{
				if (m_Function2 != -1)
				{
					m_LokHaus.Functions[m_Function2].Setting = false;
				}
				if (m_Function3 != -1)
				{
					m_LokHaus.Functions[m_Function3].Setting = false;
				}
				if (m_Function4 != -1)
				{
					m_LokHaus.Functions[m_Function4].Setting = false;
				}
				if (m_Function5 != -1)
				{
					m_LokHaus.Functions[m_Function5].Setting = true;
				}


				// Same inverted sense as Move4.
				m_LokHaus.DirectionBackwards = val > 0;
				m_LokHaus.Speed = Math.Abs(val);
			}
		}

		private void RefreshDisplay()
		{
			// Green and flat while the form holds joystick control, red otherwise.
			m_Button_Joystick.FlatStyle = HasJoystickControl ? FlatStyle.Flat : FlatStyle.Standard;
			m_Button_Joystick.BackColor = HasJoystickControl ? Color.LightGreen : Color.Red;

			if (m_LokHaus != null)
			{
				// Green while function 0 is on.
				m_Button_Func0.BackColor = m_LokHaus.Functions[0].Setting ? Color.LightGreen : Color.LightGray;
			}
		}

		/// <summary>
		/// Returns the reading of the axis or slider named by the setting. Names are compared with
		/// localized texts, so the stored setting must match the current language. An empty or
		/// unknown setting gives -1, which callers treat as no axis assigned.
		/// </summary>
		private int GetJoystickValue(string konfigName, Microsoft.DirectX.DirectInput.JoystickState state)
		{
			var s = m_Konfig.GetValueString(konfigName, "");
			if (s == Localization.GetString(@"X-Achse"))
			{
				return state.X;
			}
			if (s == Localization.GetString(@"Y-Achse"))
			{
				return state.Y;
			}
			if (s == Localization.GetString(@"Z-Achse"))
			{
				return state.Z;
			}
			if (s == Localization.GetString(@"RX-Achse"))
			{
				return state.Rx;
			}
			if (s == Localization.GetString(@"RY-Achse"))
			{
				return state.Ry;
			}
			if (s == Localization.GetString(@"RZ-Achse"))
			{
				return state.Rz;
			}
			if (s == Localization.GetString(@"Slider1"))
			{
				return state.GetSlider()[0];
			}
			if (s == Localization.GetString(@"Slider2"))
			{
				return state.GetSlider()[1];
			}
			return -1;
		}

		/// <summary>
		/// Button names are compared literally, unlike axis names. Button1 to Button4 read buttons
		/// 0 to 3, and anything else counts as not pressed.
		/// </summary>
		private bool GetJoystickButton(string konfigName, Microsoft.DirectX.DirectInput.JoystickState state)
		{
			var s = m_Konfig.GetValueString(konfigName, "");
			if (s == @"Button1")
			{
				return state.GetButtons()[0] != 0;
			}
			if (s == @"Button2")
			{
				return state.GetButtons()[1] != 0;
			}
			if (s == @"Button3")
			{
				return state.GetButtons()[2] != 0;
			}
			if (s == @"Button4")
			{
				return state.GetButtons()[3] != 0;
			}
			return false;
		}

		/// <summary>
		/// Turns one joystick state into slider values. Setting a slider to the value it already
		/// holds raises no ValueChanged, so a held stick does not resend the speed on every call.
		/// </summary>
		public int UpdateJoystickValue(Microsoft.DirectX.DirectInput.JoystickState state)
		{
			_ = state.GetButtons()[0];
			_ = state.GetButtons()[1];
			var otherJoystickFunctions = false;

			var val = GetJoystickValue($@"Kran_{m_KranID}_1_Joystick", state);
			if (val != -1)
			{
				// Readings within 40 of zero form a dead zone, and outside it 40 is taken off the
				// magnitude: 100 gives 60, -100 gives -60, and 30 gives 0.
				if (Math.Abs(val) > 40)
				{
					if (val > 40)
					{
						m_ScrollbarMove1.Value = val - 40;
					}
					else
					{
						m_ScrollbarMove1.Value = val + 40;
					}
				}
				else
				{
					m_ScrollbarMove1.Value = 0;
				}
			}

			val = GetJoystickValue($@"Kran_{m_KranID}_2_Joystick", state);
			if (val != -1)
			{
				if (Math.Abs(val) > 40)
				{
					if (val > 40)
					{
						m_ScrollbarMove2.Value = val - 40;
					}
					else
					{
						m_ScrollbarMove2.Value = val + 40;
					}
					// Once one of axes 2 to 4 is active, later axes are forced to 0, so axis 2
					// wins over 3, 3 over 4, and 4 over 5.
					otherJoystickFunctions = true;
				}
				else
				{
					m_ScrollbarMove2.Value = 0;
				}
			}

			val = GetJoystickValue($@"Kran_{m_KranID}_3_Joystick", state);
			if (val != -1)
			{
				// Example: axis 2 at 90 and axis 3 at 100 give slider 2 = 50 and slider 3 = 0.
				if ((otherJoystickFunctions == false) && (Math.Abs(val) > 40))
				{
					if (val > 40)
					{
						m_ScrollbarMove3.Value = val - 40;
					}
					else
					{
						m_ScrollbarMove3.Value = val + 40;
					}
					otherJoystickFunctions = true;
				}
				else
				{
					m_ScrollbarMove3.Value = 0;
				}
			}

			val = GetJoystickValue($@"Kran_{m_KranID}_4_Joystick", state);
			if (val != -1)
			{
				if ((otherJoystickFunctions == false) && (Math.Abs(val) > 40))
				{
					if (val > 40)
					{
						m_ScrollbarMove4.Value = val - 40;
					}
					else
					{
						m_ScrollbarMove4.Value = val + 40;
					}
					otherJoystickFunctions = true;
				}
				else
				{
					m_ScrollbarMove4.Value = 0;
				}
			}

			val = GetJoystickValue($@"Kran_{m_KranID}_5_Joystick", state);
			if (val != -1)
			{
				// Axis 5 comes last, so it sets no flag for any axis after it.
				if ((otherJoystickFunctions == false) && (Math.Abs(val) > 40))
				{
					if (val > 40)
					{
						m_ScrollbarMove5.Value = val - 40;
					}
					else
					{
						m_ScrollbarMove5.Value = val + 40;
					}
				}
				else
				{
					m_ScrollbarMove5.Value = 0;
				}
			}

			// This acts only when the button state changes between polls. A PULSE function
			// follows the button, while any other type flips once per press.
			var f0Pressed = GetJoystickButton($@"Kran_{m_KranID}_F0_Joystick", state);
			if (f0Pressed != m_F0JoystickPressed)
			{
				m_F0JoystickPressed = f0Pressed;
				if (m_LokHaus != null)
				{
					if (m_LokHaus.Functions[0].Type == @"PULSE")
					{
						m_LokHaus.Functions[0].Setting = f0Pressed;
					}
					else if (f0Pressed)
					{
						m_LokHaus.Functions[0].Setting = !m_LokHaus.Functions[0].Setting;
					}
				}
			}

			// Returns 0 on every path.
			return 0;
		}

		#region Windows Form-Designer-generierter Code

		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribing stops m_LokHaus from calling into a disposed form.
				if (m_LokHaus != null)
				{
					m_LokHaus.OnValueChanged -= m_LokHaus_OnValueChanged;
				}

				OnLokHausValueChangedInternal -= OnLokHausValueChangedInternalVoid;

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		///     Erforderliche Methode für die Designerunterstützung.
		///     Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof (KranControlForm));
			m_ScrollbarMove1 = new System.Windows.Forms.HScrollBar();
			m_ScrollbarMove2 = new System.Windows.Forms.VScrollBar();
			m_ScrollbarMove4 = new System.Windows.Forms.VScrollBar();
			m_ScrollbarMove3 = new System.Windows.Forms.HScrollBar();
			m_Button_Func0 = new System.Windows.Forms.Button();
			m_Label1 = new System.Windows.Forms.Label();
			m_Label3 = new System.Windows.Forms.Label();
			m_Label4 = new System.Windows.Forms.Label();
			m_Label2 = new System.Windows.Forms.Label();
			m_Button_Stop = new System.Windows.Forms.Button();
			m_Button_Joystick = new System.Windows.Forms.Button();
			m_Label5 = new System.Windows.Forms.Label();
			m_ScrollbarMove5 = new System.Windows.Forms.VScrollBar();
			SuspendLayout();
			// 
			// m_Scrollbar_Move1
			// 
			resources.ApplyResources(m_ScrollbarMove1, "m_Scrollbar_Move1");
			m_ScrollbarMove1.LargeChange = 1;
			m_ScrollbarMove1.Maximum = 126;
			m_ScrollbarMove1.Minimum = -126;
			m_ScrollbarMove1.Name = @"m_Scrollbar_Move1";
			m_ScrollbarMove1.ValueChanged += Move1HsbValueChanged;
			// 
			// m_Scrollbar_Move2
			// 
			resources.ApplyResources(m_ScrollbarMove2, "m_Scrollbar_Move2");
			m_ScrollbarMove2.LargeChange = 1;
			m_ScrollbarMove2.Maximum = 126;
			m_ScrollbarMove2.Minimum = -126;
			m_ScrollbarMove2.Name = @"m_Scrollbar_Move2";
			m_ScrollbarMove2.ValueChanged += Move2VbValueChanged;
			// 
			// m_Scrollbar_Move4
			// 
			resources.ApplyResources(m_ScrollbarMove4, "m_Scrollbar_Move4");
			m_ScrollbarMove4.LargeChange = 1;
			m_ScrollbarMove4.Maximum = 126;
			m_ScrollbarMove4.Minimum = -126;
			m_ScrollbarMove4.Name = @"m_Scrollbar_Move4";
			m_ScrollbarMove4.ValueChanged += Move4VbValueChanged;
			// 
			// m_Scrollbar_Move3
			// 
			resources.ApplyResources(m_ScrollbarMove3, "m_Scrollbar_Move3");
			m_ScrollbarMove3.LargeChange = 1;
			m_ScrollbarMove3.Maximum = 126;
			m_ScrollbarMove3.Minimum = -126;
			m_ScrollbarMove3.Name = @"m_Scrollbar_Move3";
			m_ScrollbarMove3.ValueChanged += Move3HsbValueChanged;
			// 
			// m_Button_Func0
			// 
			resources.ApplyResources(m_Button_Func0, "m_Button_Func0");
			m_Button_Func0.Name = @"m_Button_Func0";
			m_Button_Func0.MouseDown += Button_Func0_MouseDown;
			m_Button_Func0.MouseUp += Button_Func0_MouseUp;
			// 
			// m_Label1
			// 
			resources.ApplyResources(m_Label1, "m_Label1");
			m_Label1.Name = @"m_Label1";
			// 
			// m_Label3
			// 
			resources.ApplyResources(m_Label3, "m_Label3");
			m_Label3.Name = @"m_Label3";
			// 
			// m_Label4
			// 
			resources.ApplyResources(m_Label4, "m_Label4");
			m_Label4.Name = @"m_Label4";
			// 
			// m_Label2
			// 
			resources.ApplyResources(m_Label2, "m_Label2");
			m_Label2.Name = @"m_Label2";
			// 
			// m_Button_Stop
			// 
			resources.ApplyResources(m_Button_Stop, "m_Button_Stop");
			m_Button_Stop.Name = @"m_Button_Stop";
			m_Button_Stop.Click += Button_Stop_Click;
			// 
			// m_Button_Joystick
			// 
			resources.ApplyResources(m_Button_Joystick, "m_Button_Joystick");
			m_Button_Joystick.Name = @"m_Button_Joystick";
			m_Button_Joystick.Click += Button_Joystick_Click;
			// 
			// m_Label5
			// 
			resources.ApplyResources(m_Label5, "m_Label5");
			m_Label5.Name = @"m_Label5";
			// 
			// m_Scrollbar_Move5
			// 
			resources.ApplyResources(m_ScrollbarMove5, "m_Scrollbar_Move5");
			m_ScrollbarMove5.LargeChange = 1;
			m_ScrollbarMove5.Maximum = 126;
			m_ScrollbarMove5.Minimum = -126;
			m_ScrollbarMove5.Name = @"m_Scrollbar_Move5";
			m_ScrollbarMove5.ValueChanged += Move5VbValueChanged;
			// 
			// KranControlForm
			// 
			resources.ApplyResources(this, @"$this");
			ControlBox = false;
			Controls.Add(m_Label5);
			Controls.Add(m_ScrollbarMove5);
			Controls.Add(m_Button_Joystick);
			Controls.Add(m_Button_Stop);
			Controls.Add(m_Label2);
			Controls.Add(m_Label4);
			Controls.Add(m_Label3);
			Controls.Add(m_Label1);
			Controls.Add(m_Button_Func0);
			Controls.Add(m_ScrollbarMove3);
			Controls.Add(m_ScrollbarMove4);
			Controls.Add(m_ScrollbarMove2);
			Controls.Add(m_ScrollbarMove1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = @"KranControlForm";
			ShowInTaskbar = false;
			Move += KranControlForm_Move;
			Resize += KranControlForm_Resize;
			ResumeLayout(false);
		}

		#endregion

		#region Events

		/// <summary>
		/// Each slider handler passes the new value to its Move method. ZeroOtherSliders relies on
		/// these handlers running inside the Value setter when it zeroes a slider.
		/// </summary>
		private void Move1HsbValueChanged(object sender, EventArgs e)
		{
			Move1(m_ScrollbarMove1.Value);
		}

		private void Move2VbValueChanged(object sender, EventArgs e)
		{
			Move2(m_ScrollbarMove2.Value);
		}

		private void Move3HsbValueChanged(object sender, EventArgs e)
		{
			Move3(m_ScrollbarMove3.Value);
		}

		private void Move4VbValueChanged(object sender, EventArgs e)
		{
			Move4(m_ScrollbarMove4.Value);
		}

		private void Move5VbValueChanged(object sender, EventArgs e)
		{
			Move5(m_ScrollbarMove5.Value);
		}

		private void Button_Func0_MouseDown(object sender, MouseEventArgs e)
		{
			if (m_LokHaus != null)
			{
				// Each press flips function 0, whatever its type; the joystick path instead
				// follows a PULSE function.
				m_LokHaus.Functions[0].Setting = !m_LokHaus.Functions[0].Setting;
			}
		}

		private void Button_Func0_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void KranControlForm_Resize(object sender, EventArgs e)
		{
			// Only a visible window stores its size, so layout during creation or while hidden
			// leaves the saved values alone.
			if (Visible)
			{
				m_KonfigWindows.SetValue($@"Kran_W_{m_KranID}", Size.Width);
				m_KonfigWindows.SetValue($@"Kran_H_{m_KranID}", Size.Height);
			}
		}

		private void KranControlForm_Move(object sender, EventArgs e)
		{
			// Same visibility rule as Resize, for the stored position.
			if (Visible)
			{
				m_KonfigWindows.SetValue($@"Kran_X_{m_KranID}", Location.X);
				m_KonfigWindows.SetValue($@"Kran_Y_{m_KranID}", Location.Y);
			}
		}

		private void Button_Stop_Click(object sender, EventArgs e)
		{
			// Setting slider 1 to 0 runs Move1 through ValueChanged only if it was not already 0;
			// the direct call covers that case.
			m_ScrollbarMove1.Value = 0;
			Move1(0);
			// Each call zeroes the other shared sliders and sends speed 0. Move5 runs last, so
			// afterwards every slider reads 0, and slider 5's mapped function, if any, is the one
			// left on.
			Move2(0);
			Move3(0);
			Move4(0);
			Move5(0);
		}

		private void Button_Joystick_Click(object sender, EventArgs e)
		{
			// Clicking while already in control does nothing; the form never sets
			// HasJoystickControl itself.
			if (!HasJoystickControl)
			{
				if (OnJoystickFocusChanged != null)
				{
					OnJoystickFocusChanged(this);
				}
			}
		}

		private void OnLokHausValueChangedInternalVoid()
		{
			RefreshDisplay();
		}

		private void m_LokHaus_OnValueChanged()
		{
			if (OnLokHausValueChangedInternal != null)
			{
				// Invoke runs the handler on the form's thread and waits for it, so RefreshDisplay
				// can touch controls whichever thread raised OnValueChanged.
				Invoke(OnLokHausValueChangedInternal);
			}
		}

		#endregion
	}
}
