// Stand-in for OpenNETCF.IO.Serial (the Compact Framework serial port of the OpenNETCF Smart Device
// Framework, which can't be had here). Only the members that Ralranor's SerialConnection calls;
// System.IO.Ports.SerialPort does the real work. Enum settings are taken by their names.
using System;
using System.IO.Ports;

namespace OpenNETCF.IO.Serial
{
	/// <summary>Basic settings of a port: baud rate, data bits, parity and stop bits.</summary>
	public class BasicPortSettings
	{
		public Enum BaudRate;
		public byte ByteSize = 8;
		public Enum Parity;
		public Enum StopBits;
	}

	/// <summary>All settings of a port.</summary>
	public class DetailedPortSettings
	{
		public BasicPortSettings BasicSettings = new BasicPortSettings();
		public bool AbortOnError;
		public bool DiscardNulls;
		public bool DSRSensitive;
		public Enum DTRControl;
		public char EOFChar;
		public char ErrorChar;
		public char EVTChar;
		public bool InX;
		public bool OutCTS;
		public bool OutDSR;
		public bool OutX;
		public bool ReplaceErrorChar;
		public Enum RTSControl;
		public bool TxContinueOnXOff;
		public char XoffChar;
		public char XonChar;
	}

	/// <summary>A serial port with its events.</summary>
	public class Port : IDisposable
	{
		public delegate void CommEvent();
		public delegate void CommChangeEvent(bool newState);
		public delegate void CommErrorEvent(string description);

		public event CommChangeEvent CTSChange;
		public event CommChangeEvent DSRChange;
		public event CommChangeEvent RingChange;
		public event CommChangeEvent RLSDChange;
		public event CommEvent DataReceived;
		public event CommEvent FlagCharReceived;
		public event CommEvent HighWater;
		public event CommErrorEvent OnError;
		public event CommEvent PowerEvent;
		public event CommEvent TxDone;

		private readonly SerialPort m_Port;
		private readonly DetailedPortSettings m_Settings;

		public Port(string portName, DetailedPortSettings settings, int rxBufferSize, int txBufferSize)
		{
			// "\\.\COM1" and "COM1:" name the same port; the framework's port takes "COM1" (or a device path).
			m_Port = new SerialPort((portName.StartsWith(@"\\.\") ? portName.Substring(4) : portName).TrimEnd(':'));
			m_Port.ReadBufferSize = Math.Max(rxBufferSize, 4096);
			m_Port.WriteBufferSize = Math.Max(txBufferSize, 2048);
			m_Settings = settings;
			m_Port.DataReceived += delegate { if (UseCommEvents && DataReceived != null) DataReceived(); };
			m_Port.ErrorReceived += delegate(object sender, SerialErrorReceivedEventArgs e) { if (OnError != null) OnError(e.EventType.ToString()); };
			m_Port.PinChanged += OnPinChanged;
		}

		public bool UseCommEvents { get; set; }

		public int ReadIntervalTimeout { get; set; }

		public bool IsOpen
		{
			get { return m_Port.IsOpen; }
		}

		/// <summary>
		/// SerialPort exposes no OS handle; a value other than zero marks an open port.
		/// </summary>
		public IntPtr Handle
		{
			get { return m_Port.IsOpen ? new IntPtr(1) : IntPtr.Zero; }
		}

		public BasicPortSettings Settings
		{
			get { return m_Settings.BasicSettings; }
			set
			{
				m_Settings.BasicSettings = value;
				if (m_Port.IsOpen)
					ApplyBasicSettings();
			}
		}

		public bool Open()
		{
			try
			{
				ApplyBasicSettings();
				m_Port.DiscardNull = m_Settings.DiscardNulls;
				m_Port.DtrEnable = IsName(m_Settings.DTRControl, "Enable");
				m_Port.RtsEnable = IsName(m_Settings.RTSControl, "Enable");
				m_Port.Handshake = IsName(m_Settings.RTSControl, "Handshake") || m_Settings.OutCTS
					? (m_Settings.InX || m_Settings.OutX ? Handshake.RequestToSendXOnXOff : Handshake.RequestToSend)
					: (m_Settings.InX || m_Settings.OutX ? Handshake.XOnXOff : Handshake.None);
				if (ReadIntervalTimeout > 0)
					m_Port.ReadTimeout = ReadIntervalTimeout;
				m_Port.Open();
				return true;
			}
			catch (Exception ex)
			{
				if (OnError != null)
					OnError(ex.Message);
				return false;
			}
		}

		public bool Close()
		{
			if (!m_Port.IsOpen)
				return false;
			m_Port.Close();
			return true;
		}

		public bool SetBaudRate(Enum baudRate)
		{
			m_Settings.BasicSettings.BaudRate = baudRate;
			if (m_Port.IsOpen)
				m_Port.BaudRate = Convert.ToInt32(baudRate);
			return true;
		}

		public byte[] Input
		{
			get
			{
				int count = m_Port.BytesToRead;
				byte[] buffer = new byte[count];
				int read = count > 0 ? m_Port.Read(buffer, 0, count) : 0;
				if (read < count)
					Array.Resize(ref buffer, read);
				return buffer;
			}
		}

		public byte[] Output
		{
			set
			{
				m_Port.Write(value, 0, value.Length);
				if (TxDone != null)
					TxDone();
			}
		}

		public int InBufferCount
		{
			get { return m_Port.BytesToRead; }
		}

		public int OutBufferCount
		{
			get { return m_Port.BytesToWrite; }
		}

		public bool DTREnable
		{
			get { return m_Port.DtrEnable; }
			set { m_Port.DtrEnable = value; }
		}

		public bool RTSEnable
		{
			get { return m_Port.RtsEnable; }
			set { m_Port.RtsEnable = value; }
		}

		public void Dispose()
		{
			m_Port.Dispose();
		}

		private void ApplyBasicSettings()
		{
			BasicPortSettings basic = m_Settings.BasicSettings;
			if (basic.BaudRate != null)
				m_Port.BaudRate = Convert.ToInt32(basic.BaudRate);
			m_Port.DataBits = basic.ByteSize;
			if (basic.Parity != null)
				m_Port.Parity = (Parity)Enum.Parse(typeof(Parity), basic.Parity.ToString());
			if (basic.StopBits != null)
				m_Port.StopBits = (StopBits)Enum.Parse(typeof(StopBits), basic.StopBits.ToString());
		}

		private static bool IsName(Enum value, string name)
		{
			return value != null && value.ToString() == name;
		}

		private void OnPinChanged(object sender, SerialPinChangedEventArgs e)
		{
			switch (e.EventType)
			{
				case SerialPinChange.CtsChanged:
					if (CTSChange != null) CTSChange(m_Port.CtsHolding);
					break;
				case SerialPinChange.DsrChanged:
					if (DSRChange != null) DSRChange(m_Port.DsrHolding);
					break;
				case SerialPinChange.Ring:
					if (RingChange != null) RingChange(true);
					break;
				case SerialPinChange.CDChanged:
					if (RLSDChange != null) RLSDChange(m_Port.CDHolding);
					break;
			}
		}
	}
}
