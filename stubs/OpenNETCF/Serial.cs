// Stand-in for OpenNETCF.IO.Serial (the Compact Framework serial port of the OpenNETCF Smart Device
// Framework, which can't be had here). Only the members that Ralranor's SerialConnection calls.
// The port is the POSIX serial device itself, set up and driven through libc (termios, read, write,
// ioctl): Mono's System.IO.Ports can't be used for it (its SerialPort throws NotImplementedException
// for DiscardNull and ParityReplace, and fails to open a device without modem lines, such as a
// pseudo-terminal, because it always sets DTR). Enum settings are taken by their names.
using System;
using System.Runtime.InteropServices;
using System.Threading;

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

	/// <summary>
	/// A serial port with its events. "COM1:" or "\\.\COM1" is /dev/ttyS0 (COMn is /dev/ttyS(n-1));
	/// any other name is taken as the device path. A watcher thread raises DataReceived when new
	/// bytes have come in (with UseCommEvents), and the change events when a modem line changes
	/// (on devices that have modem lines).
	/// </summary>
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

		#region libc
		private const int O_RDWR = 2, O_NOCTTY = 0x100, O_CLOEXEC = 0x80000;
		private const int TCSANOW = 0;
		private const int FIONREAD = 0x541B, TIOCOUTQ = 0x5411, TIOCMGET = 0x5415, TIOCMBIS = 0x5416, TIOCMBIC = 0x5417;
		private const int TIOCM_DTR = 0x002, TIOCM_RTS = 0x004, TIOCM_CTS = 0x020, TIOCM_CAR = 0x040, TIOCM_RNG = 0x080, TIOCM_DSR = 0x100;
		// struct termios (glibc, Linux): c_iflag at 0, c_cflag at 8; 60 bytes.
		private const int TermiosSize = 64, IFlagOffset = 0, CFlagOffset = 8;
		private const uint IXON = 0x400, IXOFF = 0x1000;
		private const uint CSIZE = 0x30, CSTOPB = 0x40, CREAD = 0x80, PARENB = 0x100, PARODD = 0x200, CLOCAL = 0x800, CMSPAR = 0x40000000, CRTSCTS = 0x80000000;
		private const short POLLIN = 1;

		[StructLayout(LayoutKind.Sequential)]
		private struct PollFd { public int fd; public short events; public short revents; }

		[DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
		[DllImport("libc", SetLastError = true)] private static extern int close(int fd);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc", SetLastError = true)] private static extern int ioctl(int fd, int request, ref int value);
		[DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int action, byte[] termios);
		[DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
		[DllImport("libc", SetLastError = true)] private static extern int cfsetspeed(byte[] termios, uint speed);
		[DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, uint count, int timeout);
		#endregion

		private readonly string m_Device;
		private readonly DetailedPortSettings m_Settings;
		private readonly object m_Lock = new object();
		private int m_Fd = -1;
		private Thread m_Watcher;
		private volatile bool m_Stopping;
		private bool m_Dtr;
		private bool m_Rts;

		public Port(string portName, DetailedPortSettings settings, int rxBufferSize, int txBufferSize)
		{
			string name = (portName.StartsWith(@"\\.\") ? portName.Substring(4) : portName).TrimEnd(':');
			int number;
			if (name.StartsWith("COM", StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(3), out number) && number > 0)
				name = "/dev/ttyS" + (number - 1);
			m_Device = name;
			m_Settings = settings;
		}

		public bool UseCommEvents { get; set; }

		public int ReadIntervalTimeout { get; set; }

		public bool IsOpen
		{
			get { return m_Fd >= 0; }
		}

		/// <summary>The file descriptor of the open device, zero while closed.</summary>
		public IntPtr Handle
		{
			get { return m_Fd >= 0 ? new IntPtr(m_Fd) : IntPtr.Zero; }
		}

		public BasicPortSettings Settings
		{
			get { return m_Settings.BasicSettings; }
			set
			{
				m_Settings.BasicSettings = value;
				if (IsOpen)
					ApplySettings();
			}
		}

		public bool Open()
		{
			if (IsOpen)
				return false;
			int fd = open(m_Device, O_RDWR | O_NOCTTY | O_CLOEXEC);
			if (fd < 0)
				return Fail("open " + m_Device);
			m_Fd = fd;
			if (!ApplySettings())
			{
				close(fd);
				m_Fd = -1;
				return false;
			}
			DTREnable = IsName(m_Settings.DTRControl, "Enable");
			RTSEnable = IsName(m_Settings.RTSControl, "Enable");
			m_Stopping = false;
			m_Watcher = new Thread(Watch) { IsBackground = true, Name = "OpenNETCF.IO.Serial.Port " + m_Device };
			m_Watcher.Start();
			return true;
		}

		public bool Close()
		{
			if (!IsOpen)
				return false;
			m_Stopping = true;
			if (m_Watcher != null && m_Watcher != Thread.CurrentThread)
				m_Watcher.Join();
			m_Watcher = null;
			lock (m_Lock)
			{
				close(m_Fd);
				m_Fd = -1;
			}
			return true;
		}

		public bool SetBaudRate(Enum baudRate)
		{
			m_Settings.BasicSettings.BaudRate = baudRate;
			return !IsOpen || ApplySettings();
		}

		public byte[] Input
		{
			get
			{
				lock (m_Lock)
				{
					int count = InBufferCount;
					byte[] buffer = new byte[count];
					long got = count > 0 ? read(m_Fd, buffer, new IntPtr(count)).ToInt64() : 0;
					if (got < count)
						Array.Resize(ref buffer, (int)Math.Max(got, 0));
					return buffer;
				}
			}
		}

		public byte[] Output
		{
			set
			{
				int done = 0;
				while (done < value.Length)
				{
					byte[] rest = new byte[value.Length - done];
					Array.Copy(value, done, rest, 0, rest.Length);
					long n = write(m_Fd, rest, new IntPtr(rest.Length)).ToInt64();
					if (n <= 0)
					{
						Fail("write " + m_Device);
						return;
					}
					done += (int)n;
				}
				if (TxDone != null)
					TxDone();
			}
		}

		public int InBufferCount
		{
			get { return QueueCount(FIONREAD); }
		}

		public int OutBufferCount
		{
			get { return QueueCount(TIOCOUTQ); }
		}

		/// <summary>Sets or clears the line; a device without modem lines (a pseudo-terminal) has none to set.</summary>
		public bool DTREnable
		{
			get { return m_Dtr; }
			set { m_Dtr = value; SetModemLine(TIOCM_DTR, value); }
		}

		public bool RTSEnable
		{
			get { return m_Rts; }
			set { m_Rts = value; SetModemLine(TIOCM_RTS, value); }
		}

		public void Dispose()
		{
			Close();
		}

		private bool ApplySettings()
		{
			BasicPortSettings basic = m_Settings.BasicSettings;
			byte[] termios = new byte[TermiosSize];
			if (tcgetattr(m_Fd, termios) != 0)
				return Fail("tcgetattr " + m_Device);
			cfmakeraw(termios);
			uint iflag = BitConverter.ToUInt32(termios, IFlagOffset) & ~(IXON | IXOFF);
			if (m_Settings.OutX) iflag |= IXON;
			if (m_Settings.InX) iflag |= IXOFF;
			uint cflag = BitConverter.ToUInt32(termios, CFlagOffset) & ~(CSIZE | CSTOPB | PARENB | PARODD | CMSPAR | CRTSCTS);
			cflag |= CREAD | CLOCAL;
			cflag |= basic.ByteSize <= 5 ? 0x00u : basic.ByteSize == 6 ? 0x10u : basic.ByteSize == 7 ? 0x20u : 0x30u;
			string parity = basic.Parity == null ? "None" : basic.Parity.ToString();
			if (parity == "Odd") cflag |= PARENB | PARODD;
			else if (parity == "Even") cflag |= PARENB;
			else if (parity == "Mark") cflag |= PARENB | PARODD | CMSPAR;
			else if (parity == "Space") cflag |= PARENB | CMSPAR;
			if (basic.StopBits != null && basic.StopBits.ToString() != "One") cflag |= CSTOPB;
			if (IsName(m_Settings.RTSControl, "Handshake") || m_Settings.OutCTS) cflag |= CRTSCTS;
			BitConverter.GetBytes(iflag).CopyTo(termios, IFlagOffset);
			BitConverter.GetBytes(cflag).CopyTo(termios, CFlagOffset);
			if (basic.BaudRate != null && cfsetspeed(termios, Convert.ToUInt32(basic.BaudRate)) != 0)
				return Fail("baud rate " + basic.BaudRate);
			if (tcsetattr(m_Fd, TCSANOW, termios) != 0)
				return Fail("tcsetattr " + m_Device);
			return true;
		}

		private int QueueCount(int request)
		{
			int count = 0;
			return ioctl(m_Fd, request, ref count) == 0 ? count : 0;
		}

		private void SetModemLine(int line, bool on)
		{
			if (IsOpen)
				ioctl(m_Fd, on ? TIOCMBIS : TIOCMBIC, ref line);
		}

		/// <summary>Every 20 ms: new input raises DataReceived, a changed modem line its change event.</summary>
		private void Watch()
		{
			int seen = 0;
			int lines = 0;
			bool hasLines = ioctl(m_Fd, TIOCMGET, ref lines) == 0;
			while (!m_Stopping)
			{
				var pfd = new PollFd { fd = m_Fd, events = POLLIN };
				poll(ref pfd, 1, 20);
				int pending = InBufferCount;
				if (pending > seen && UseCommEvents && DataReceived != null)
					DataReceived();
				seen = pending;
				if (pending > 0)
					Thread.Sleep(20);
				int now = 0;
				if (hasLines && ioctl(m_Fd, TIOCMGET, ref now) == 0 && now != lines)
				{
					RaiseChange(CTSChange, lines, now, TIOCM_CTS);
					RaiseChange(DSRChange, lines, now, TIOCM_DSR);
					RaiseChange(RingChange, lines, now, TIOCM_RNG);
					RaiseChange(RLSDChange, lines, now, TIOCM_CAR);
					lines = now;
				}
			}
		}

		private static void RaiseChange(CommChangeEvent handler, int before, int now, int line)
		{
			if (((before ^ now) & line) != 0 && handler != null)
				handler((now & line) != 0);
		}

		private bool Fail(string what)
		{
			if (OnError != null)
				OnError(what + ": errno " + Marshal.GetLastWin32Error());
			return false;
		}

		private static bool IsName(Enum value, string name)
		{
			return value != null && value.ToString() == name;
		}
	}
}
