/*
 * Polls the first attached game controller through DirectInput every 500 ms and raises an event
 * when any axis, slider or button differs from the last state seen. The device and the latest
 * state are static and shared by all instances, while each instance keeps its own previous state
 * for comparison. Construct the object, then call Initialize, which binds the device to the given
 * form and starts the timer. The timer is a Windows Forms timer, so polling runs on the UI thread.
 */
namespace ElbeVel
{
    using Microsoft.DirectX.DirectInput;
    using System;
    using System.Threading;
    using System.Windows.Forms;

    public class JoystickControl
    {
        /// <summary>
        /// Static device shared by every instance; each successful creation replaces it.
        /// </summary>
        private static Device m_ApplicationDevice = null;
        private Form m_Form;
        private int m_RangeFrom;
        private int m_RangeTo;
        private System.Windows.Forms.Timer m_Timer;
        private static Microsoft.DirectX.DirectInput.JoystickState m_State = new Microsoft.DirectX.DirectInput.JoystickState();
        private Microsoft.DirectX.DirectInput.JoystickState m_LastState = new Microsoft.DirectX.DirectInput.JoystickState();
        public event OnJoystickStateChangedInternalEvent OnJoystickStateChangedInternal;

        private bool CreateJoystickDevice(Form form, int rangeFrom, int rangeTo)
        {
            // Only the first attached game controller is used; the loop breaks after one.
            foreach (DeviceInstance current in Manager.GetDevices(Microsoft.DirectX.DirectInput.DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly))
            {
                m_ApplicationDevice = new Device(current.InstanceGuid);
                break;
            }
            if (null == m_ApplicationDevice)
            {
                return false;
            }
            m_ApplicationDevice.SetDataFormat(DeviceDataFormat.Joystick);
            // With Foreground and Exclusive the device delivers input only while the form is in
            // front, and no other application gets exclusive access to it.
            m_ApplicationDevice.SetCooperativeLevel(form, CooperativeLevelFlags.Foreground | CooperativeLevelFlags.Exclusive);
            foreach (DeviceObjectInstance instance2 in m_ApplicationDevice.Objects)
            {
                // These bits are DirectInput's relative and absolute axis type flags, so only axes
                // get the range.
                if ((instance2.ObjectId & 3) != 0)
                {
                    // For example, with a range of -100 to 100 every axis reports values scaled
                    // into that range.
                    m_ApplicationDevice.Properties.SetRange(ParameterHow.ById, instance2.ObjectId, new InputRange(rangeFrom, rangeTo));
                }
            }
            return true;
        }

        private bool GetData()
        {
            if (null == m_ApplicationDevice)
            {
                return false;
            }
            try
            {
                m_ApplicationDevice.Poll();
            }
            catch (InputException exception)
            {
                // A lost or not-acquired device is acquired again. Other input errors fall
                // through, and the state is read anyway.
                if ((exception is NotAcquiredException) || (exception is InputLostException))
                {
                    try
                    {
                        m_ApplicationDevice.Acquire();
                    }
                    catch (InputException)
                    {
                        // Returning false leaves the shared state as it was.
                        return false;
                    }
                }
            }
            try
            {
                m_State = m_ApplicationDevice.CurrentJoystickState;
            }
            catch (InputException)
            {
                return false;
            }
            return true;
        }

        public bool Initialize()
        {
            bool flag = true;
            // The flag starts true, so this is simply the result of creating the device.
            flag = flag && this.CreateJoystickDevice(this.m_Form, this.m_RangeFrom, this.m_RangeTo);
            if (flag)
            {
                this.m_Timer = new System.Windows.Forms.Timer();
                // Polling interval in milliseconds.
                this.m_Timer.Interval = 500;
                this.m_Timer.Tick += new EventHandler(this.m_Timer_Tick);
                this.m_Timer.Enabled = true;
            }
            return flag;
        }

        public JoystickControl(Form form, int rangeFrom, int rangeTo)
        {
            this.m_Form = form;
            this.m_RangeFrom = rangeFrom;
            this.m_RangeTo = rangeTo;
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            if (m_ApplicationDevice != null)
            {
                // This local copy shadows the static field and holds the state this instance saw at
                // its own last poll, as another instance's timer may have polled the shared state since.
                Microsoft.DirectX.DirectInput.JoystickState m_State = this.m_LastState;
                // The result is ignored. On failure the shared state is unchanged, so this
                // instance may see no difference.
                this.GetData();
                // The last state is updated before the comparison, so each change is reported only
                // once.
                this.m_LastState = JoystickControl.m_State;
                // The event is raised only when a subscriber exists and some field differs. For
                // example, pressing button 0 between two ticks makes the button arrays differ and
                // reports the new state.
                if ((((((((JoystickControl.m_State.X != m_State.X) || (JoystickControl.m_State.Y != m_State.Y)) || ((JoystickControl.m_State.Z != m_State.Z) || (JoystickControl.m_State.Rx != m_State.Rx))) || (((JoystickControl.m_State.Ry != m_State.Ry) || (JoystickControl.m_State.Rz != m_State.Rz)) || !Ralranor.ArrayEx.Compare(JoystickControl.m_State.GetSlider(), m_State.GetSlider()))) || !Ralranor.ArrayEx.Compare(JoystickControl.m_State.GetButtons(), m_State.GetButtons())) && (this.OnJoystickStateChangedInternal != null))))
                {
                    this.OnJoystickStateChangedInternal(JoystickControl.m_State);
                    Thread.Sleep(1);
                }
            }
        }

        public Microsoft.DirectX.DirectInput.JoystickState State
        {
            get
            {
                // Returns the shared static state, which reflects whichever instance polled last.
                return m_State;
            }
        }

        public delegate void OnJoystickStateChangedInternalEvent(Microsoft.DirectX.DirectInput.JoystickState state);
    }
}
