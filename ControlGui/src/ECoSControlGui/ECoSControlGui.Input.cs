/*
 * Routes keyboard and joystick input from background sources onto the UI thread and hands it to
 * whichever window currently holds joystick control. The order of preference is the locomotive
 * group windows, then single locomotive windows, then crane forms. A focus change clears control
 * everywhere before granting it to one window. The file also maps hotkey menu items to HotkeyClick
 * codes, stops the selected active locomotive, and opens the track plan editor modally and the
 * track plan view modelessly.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;

using ECosMisc;

using ECoSObj;
using ECoSCom;

using ECoSControl;
using ECoSControlGui;

using Ralranor.Log;

namespace ECoSControlGui
{
	public partial class ECoSControlGui : System.Windows.Forms.Form
	{
		/// <summary>
		/// Delegate types used with Invoke, so that handlers called from input threads run on the
		/// form's thread.
		/// </summary>
		public delegate void OnKeyboardInputEventInternal(KeyEventArgs args);
		public delegate void OnJoystickChangedEventInternal(Microsoft.DirectX.DirectInput.JoystickState state);
		public delegate void OnStatusChangedInternalEvent(int status); 
		public delegate void OnIdleChangedInternalEvent(bool idle);
		public delegate void OnButtonStateChangedInternalEvent();
		public delegate void OnLokStartStopEventInternal(int id, bool started);
		public delegate void OnCentralNameRefreshEventInternal();
		public delegate void OnStatusBarInfoEventInternal(string infoText);

		private void m_KeyboardInputForm_OnKeyboardInputEventInternal(KeyEventArgs args)
		{
			// Invoke runs the handler on the UI thread and blocks the caller until that handler
			// returns.
			if(onKeyboardInputInternal != null)
				this.Invoke(onKeyboardInputInternal, new object[] { args });
		}

		private void ECoSControlGui_OnKeyboardInputEventInternalVoid(KeyEventArgs args)
		{
			int j;
			bool keyboardTaken = false;
			// The six slots in m_LokControls each hold a group of controls. The break exits only
			// the current group's loop, so a holder in each later group also receives the keys.
			// Single locomotive windows are tried only if no group control took the input.
			for (j = 0; j < 6; j++)
			{
				if (m_LokControls[j] != null)
				{
					int i = 0;
					foreach (LokControl lokControl in m_LokControls[j])
					{
						if (lokControl.HasJoystickControl)
						{
							lokControl.UpdateKeyboardInput(args);
							keyboardTaken = true;
							break;
						}
						i++;
					}
				}
			}
			if (!keyboardTaken)
			{
				foreach (LokControl lokControl in m_SingleLokControls)
				{
					if (lokControl.HasJoystickControl)
					{
						lokControl.UpdateKeyboardInput(args);
						keyboardTaken = true;
						break;
					}
				}
			}
		}


		public event OnJoystickChangedEventInternal OnJoystickChangedEventInternalVoid
		{
			add
			{
				onJoystickChangedInternal += value;
			}
			remove
			{
				onJoystickChangedInternal -= value;
			}
		}

		private void m_JoystickControl_OnJoystickStateChangedInternal(Microsoft.DirectX.DirectInput.JoystickState state)
		{
			// Joystick input is forwarded only while no keyboard input form is open.
			if(m_KeyboardInputForm == null && onJoystickChangedInternal != null)
			{
				this.Invoke(onJoystickChangedInternal, new object[] { state });
			}
		}

		private void ECoSControlGui_OnJoystickChangedEventInternalVoid(Microsoft.DirectX.DirectInput.JoystickState state)
		{
			int j;
			bool joysticktaken = false;
			for (j = 0; j < 6; j++)
			{
				if (m_LokControls[j] != null)
				{
					int i = 0;
					foreach (LokControl lokControl in m_LokControls[j])
					{
						// A group window still being built (LokControl runs DoEvents, so the joystick
						// timer ticks in) holds null entries for its controls to come.
						if (lokControl != null && lokControl.HasJoystickControl)
						{
							lokControl.UpdateJoystickValue(state);
							joysticktaken = true;
							break;
						}
						i++;
					}
				}
			}
			if (!joysticktaken)
			{
				foreach (LokControl lokControl in m_SingleLokControls)
				{
					if (lokControl.HasJoystickControl)
					{
						lokControl.UpdateJoystickValue(state);
						joysticktaken = true;
						break;
					}
				}
			}
			// A crane form is reached only when no locomotive control took the state. Unlike the
			// locomotive loops, this loop has no break, so every crane form holding control
			// receives the state.
			if (!joysticktaken && m_KranControlForm != null)
			{
				foreach (ControlGui.KranControlForm kranControlForm in m_KranControlForm)
				{
					if (kranControlForm != null && kranControlForm.HasJoystickControl)
					{
						kranControlForm.UpdateJoystickValue(state);
					}
				}
			}
		}

		private void ECoSControlGui_OnJoystickFocusChangedEvent(object con)
		{
			// Clears joystick control across all groups, single windows and crane forms before
			// setting it. Afterwards only con holds it, or nobody holds it if con is neither a
			// LokControl nor a KranControlForm.
			for (int j = 0; j < 6; j++)
			{
				if (m_LokControls[j] != null)
				{
					foreach (LokControl lokControl in m_LokControls[j])
					{
						if(lokControl.HasJoystickControl)
							lokControl.HasJoystickControl = false;
					}
				}
			}
			foreach (LokControl lokControl in m_SingleLokControls)
			{
				if(lokControl.HasJoystickControl)
					lokControl.HasJoystickControl = false;
			}
			foreach (ControlGui.KranControlForm kranControlForm in m_KranControlForm)
			{
				if (kranControlForm != null && kranControlForm.HasJoystickControl)
				{
					kranControlForm.HasJoystickControl = false;
				}
			}

			if(con is LokControl)
				((LokControl)con).HasJoystickControl = true;
			else if(con is ControlGui.KranControlForm)
				((ControlGui.KranControlForm)con).HasJoystickControl = true;
		}

		/// <summary>
		/// F1 to F12 map to codes 0 to 11, and Ctrl+S and Ctrl+R use -1 and -2.
		/// </summary>
		private void m_MenuItemHotkey_F1_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(0);
		}

		private void m_MenuItemHotkey_F2_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(1);
		}

		private void m_MenuItemHotkey_F3_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(2);
		}

		private void m_MenuItemHotkey_F4_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(3);
		}

		private void m_MenuItemHotkey_F5_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(4);
		}

		private void m_MenuItemHotkey_F6_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(5);
		}

		private void m_MenuItemHotkey_F7_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(6);
		}

		private void m_MenuItemHotkey_F8_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(7);
		}

		private void m_MenuItemHotkey_F9_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(8);
		}

		private void m_MenuItemHotkey_F10_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(9);
		}

		private void m_MenuItemHotkey_F11_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(10);
		}

		private void m_MenuItemHotkey_F12_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(11);
		}

		private void m_MenuItemHotkey_CtrlS_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(-1);
		}

		private void m_MenuItemHotkey_CtrlR_Click(object sender, System.EventArgs e)
		{
			HotkeyClick(-2);
		}

		private void m_ComboBox_ActiveLocomotives_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void m_Button_ActiveLocStop_Click(object sender, System.EventArgs e)
		{
			if (m_ComboBox_ActiveLocomotives.SelectedItem != null)
			{
				// Items in the active locomotive list are ECoSLok objects, so the cast relies on
				// how the list is filled.
				ECoSLok lok = (ECoSLok)m_ComboBox_ActiveLocomotives.SelectedItem;
				lok.Stop();
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Starting at null lets the finally block dispose the editor only if it was
			// constructed. Any exception is logged rather than passed up to the menu.
			ControlGui.GleisplanExEditorForm gleisplanForm = null;
			try
			{
				gleisplanForm = new ControlGui.GleisplanExEditorForm(m_Logger, CGControl, System.IO.Path.Combine(DataDirectoryGleisplan, "track.ini"));
				gleisplanForm.ShowDialog();
			}
			catch(Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				if (gleisplanForm != null)
					gleisplanForm.Dispose();
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Each click opens a new view and overwrites the field; the earlier window stays open
			// until the user closes it.
			gleisplanExForm = new ControlGui.GleisplanExForm(m_Logger, CGControl, System.IO.Path.Combine(DataDirectoryGleisplan, "track.ini"));
			gleisplanExForm.Closed += new EventHandler(gleisplanExForm_Closed);
			gleisplanExForm.Show();
		}

		private void gleisplanExForm_Closed(object sender, EventArgs e)
		{
			((Form)sender).Dispose();
			// The field is cleared only if the closed window is still the current one, because a
			// later click may already have replaced it with a newer window.
			if (object.ReferenceEquals(gleisplanExForm, sender))
				gleisplanExForm = null;
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			LastTestTcp();
		}
	}
}
