// Stand-in for Managed DirectX's Microsoft.DirectX.DirectInput (Microsoft.DirectX.DirectInput.dll), which
// can't be had on this machine. It holds only the types and members that ControlGui calls (JoystickControl,
// LokControl, KranControlForm, the main form). It lists one attached game controller with six axes, two
// sliders and four buttons. Its state is centred in the range set for each axis and no button is pressed,
// unless Manager.SetSimulatedState (the stand-in's own static setter, for tests) changes it. As in DirectInput,
// Poll and CurrentJoystickState need the device to be acquired first (else NotAcquiredException).
namespace Microsoft.DirectX.DirectInput
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;

	public enum DeviceClass
	{
		GameControl = 4
	}

	[Flags]
	public enum EnumDevicesFlags
	{
		AttachedOnly = 1
	}

	public enum DeviceDataFormat
	{
		Joystick = 2
	}

	[Flags]
	public enum CooperativeLevelFlags
	{
		Exclusive = 1,
		Foreground = 4
	}

	public enum ParameterHow
	{
		ById = 2
	}

	public class InputException : Exception
	{
		public InputException(string message) : base(message)
		{
		}
	}

	public class NotAcquiredException : InputException
	{
		public NotAcquiredException() : base("The device is not acquired.")
		{
		}
	}

	public class InputLostException : InputException
	{
		public InputLostException() : base("Access to the device has been lost.")
		{
		}
	}

	/// <summary>Minimum and maximum value an axis reports.</summary>
	public struct InputRange
	{
		public int Min;
		public int Max;

		public InputRange(int min, int max)
		{
			Min = min;
			Max = max;
		}
	}

	/// <summary>One device found by Manager.GetDevices.</summary>
	public struct DeviceInstance
	{
		private readonly Guid m_InstanceGuid;

		internal DeviceInstance(Guid instanceGuid)
		{
			m_InstanceGuid = instanceGuid;
		}

		public Guid InstanceGuid
		{
			get { return m_InstanceGuid; }
		}
	}

	/// <summary>One object (axis or button) of a device.</summary>
	public struct DeviceObjectInstance
	{
		private readonly int m_ObjectId;

		internal DeviceObjectInstance(int objectId)
		{
			m_ObjectId = objectId;
		}

		/// <summary>Type bits as DirectInput has them (2 absolute axis, 4 push button) and the instance number from bit 8.</summary>
		public int ObjectId
		{
			get { return m_ObjectId; }
		}
	}

	/// <summary>State of a joystick at one poll.</summary>
	public struct JoystickState
	{
		private int m_X, m_Y, m_Z, m_Rx, m_Ry, m_Rz;
		private int[] m_Slider;
		private byte[] m_Buttons;

		internal JoystickState(int[] axes, int[] slider, byte[] buttons)
		{
			m_X = axes[0];
			m_Y = axes[1];
			m_Z = axes[2];
			m_Rx = axes[3];
			m_Ry = axes[4];
			m_Rz = axes[5];
			m_Slider = slider;
			m_Buttons = buttons;
		}

		public int X { get { return m_X; } }
		public int Y { get { return m_Y; } }
		public int Z { get { return m_Z; } }
		public int Rx { get { return m_Rx; } }
		public int Ry { get { return m_Ry; } }
		public int Rz { get { return m_Rz; } }

		public int[] GetSlider()
		{
			return m_Slider ?? new int[2];
		}

		/// <summary>128 entries; a pressed button is 0x80.</summary>
		public byte[] GetButtons()
		{
			return m_Buttons ?? new byte[128];
		}
	}

	/// <summary>Enumerates the attached devices.</summary>
	public static class Manager
	{
		internal static readonly Guid JoystickGuid = new Guid("6f1d2b60-d5a0-11cf-bfc7-444553540000");

		private static readonly object s_Lock = new object();
		private static int[] s_Axes;		// X, Y, Z, Rx, Ry, Rz, Slider1, Slider2; null = centred
		private static byte[] s_Buttons;

		public static IEnumerable GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
		{
			List<DeviceInstance> list = new List<DeviceInstance>();
			if (deviceClass == DeviceClass.GameControl)
			{
				list.Add(new DeviceInstance(JoystickGuid));
			}
			return list;
		}

		/// <summary>
		/// For tests: the state the controller reports from now on. Axis and slider values are taken in the
		/// range set with SetRange (and clamped to it); buttons lists the pressed buttons (0-based).
		/// </summary>
		public static void SetSimulatedState(int x, int y, int z, int rx, int ry, int rz, int slider1, int slider2, params int[] buttons)
		{
			lock (s_Lock)
			{
				s_Axes = new int[] { x, y, z, rx, ry, rz, slider1, slider2 };
				s_Buttons = new byte[128];
				foreach (int button in buttons)
				{
					s_Buttons[button] = 0x80;
				}
			}
		}

		/// <summary>For tests: back to centred axes and no button pressed.</summary>
		public static void ResetSimulatedState()
		{
			lock (s_Lock)
			{
				s_Axes = null;
				s_Buttons = null;
			}
		}

		internal static JoystickState ReadState(InputRange[] ranges)
		{
			lock (s_Lock)
			{
				int[] values = new int[ranges.Length];
				for (int i = 0; i < ranges.Length; i++)
				{
					InputRange r = ranges[i];
					int v = s_Axes == null ? r.Min + (r.Max - r.Min) / 2 : s_Axes[i];
					values[i] = Math.Max(r.Min, Math.Min(r.Max, v));
				}
				byte[] buttons = s_Buttons == null ? new byte[128] : (byte[])s_Buttons.Clone();
				return new JoystickState(values, new int[] { values[6], values[7] }, buttons);
			}
		}
	}

	/// <summary>Sets device properties.</summary>
	public class DeviceProperties
	{
		private readonly Device m_Device;

		internal DeviceProperties(Device device)
		{
			m_Device = device;
		}

		public void SetRange(ParameterHow how, int obj, InputRange range)
		{
			m_Device.SetRange(how, obj, range);
		}
	}

	/// <summary>An input device; here the one game controller that Manager lists.</summary>
	public class Device
	{
		internal const int AxisCount = 8;	// six axes, two sliders
		internal const int ButtonCount = 4;
		private const int TypeAbsoluteAxis = 2;
		private const int TypePushButton = 4;

		private readonly InputRange[] m_Ranges = new InputRange[AxisCount];
		private readonly DeviceProperties m_Properties;
		private bool m_DataFormatSet;
		private bool m_Acquired;

		public Device(Guid instanceGuid)
		{
			if (instanceGuid != Manager.JoystickGuid)
				throw new InputException("Device not registered.");
			for (int i = 0; i < AxisCount; i++)
			{
				m_Ranges[i] = new InputRange(0, 65535);
			}
			m_Properties = new DeviceProperties(this);
		}

		public void SetDataFormat(DeviceDataFormat format)
		{
			if (format != DeviceDataFormat.Joystick)
				throw new InputException("Data format does not fit the device.");
			m_DataFormatSet = true;
		}

		public void SetCooperativeLevel(Control control, CooperativeLevelFlags flags)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			m_Acquired = false;
		}

		public IEnumerable Objects
		{
			get
			{
				List<DeviceObjectInstance> list = new List<DeviceObjectInstance>();
				for (int i = 0; i < AxisCount; i++)
				{
					list.Add(new DeviceObjectInstance(TypeAbsoluteAxis | (i << 8)));
				}
				for (int i = 0; i < ButtonCount; i++)
				{
					list.Add(new DeviceObjectInstance(TypePushButton | (i << 8)));
				}
				return list;
			}
		}

		public DeviceProperties Properties
		{
			get { return m_Properties; }
		}

		internal void SetRange(ParameterHow how, int obj, InputRange range)
		{
			if (range.Min >= range.Max)
				throw new ArgumentException("Min must be below Max.");
			int instance = obj >> 8;
			if ((obj & TypeAbsoluteAxis) == 0 || instance >= AxisCount)
				throw new InputException("Object not found.");
			m_Ranges[instance] = range;
		}

		public void Acquire()
		{
			if (!m_DataFormatSet)
				throw new InputException("No data format set.");
			m_Acquired = true;
		}

		public void Poll()
		{
			if (!m_Acquired)
				throw new NotAcquiredException();
		}

		public JoystickState CurrentJoystickState
		{
			get
			{
				if (!m_Acquired)
					throw new NotAcquiredException();
				return Manager.ReadState(m_Ranges);
			}
		}
	}
}
