using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ECoSControl;
using MainForm = ECoSControlGui.ECoSControlGui;

namespace ControlGui.Tests
{
	/// <summary>
	/// ControlGui's main window as a user runs it, on the test thread as its UI thread, with its
	/// data folder in a temp folder (config.ini: local connection to a LocalServer on a free port)
	/// instead of the machine's program data folder.
	/// </summary>
	internal sealed class Jobs8aMainWindow : IDisposable
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		private readonly string m_Dir;
		private readonly List<string> m_Dialogs = new List<string>();
		private System.Windows.Forms.Timer m_DialogTimer;

		/// <param name="configIni">further config.ini sections</param>
		/// <param name="settings">further keys of [Root.Verbindung]</param>
		/// <param name="serverRunning">false: the port is one where nothing listens</param>
		public Jobs8aMainWindow(string configIni, string settings = "", bool serverRunning = true)
		{
			int port;
			if (serverRunning)
			{
				Server = new LocalServer(StationFixture.Ini);
				port = Server.Port;
			}
			else
			{
				TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
			}
			m_Dir = Path.Combine(Path.GetTempPath(), "Jobs8a" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(m_Dir, "Konfiguration"));
			File.WriteAllText(Path.Combine(m_Dir, "Konfiguration", "config.ini"),
				"[Root.Verbindung]\r\nIP=192.168.0.102\r\nPort=" + port + "\r\nLocalConnection=true\r\n" + settings + configIni);

			Form = new MainForm(false);
			// The constructor has read the settings; from here on they come from the temp folder.
			foreach (FieldInfo field in typeof(MainForm).GetFields(Flags))
			{
				if (field.Name.StartsWith("m_DataDirectory") || field.Name == "m_Konfiguration")
					field.SetValue(Form, null);
			}
			typeof(MainForm).GetField("m_DataDirectoryApp", Flags).SetValue(Form, m_Dir);
			Form.Show();
			Application.DoEvents();
		}

		public MainForm Form { get; private set; }
		public LocalServer Server { get; private set; }

		public CGControl Control
		{
			get { return Get<CGControl>("m_ECoSControl"); }
		}

		public bool Connected
		{
			get { return (bool)Call("ECOS_Connected"); }
		}

		/// <summary>Captions of the dialogs answered so far.</summary>
		public IList<string> Dialogs
		{
			get { return m_Dialogs; }
		}

		public T Get<T>(string field)
		{
			return Get<T>(Form, field);
		}

		public static T Get<T>(object obj, string field)
		{
			return (T)obj.GetType().GetField(field, Flags).GetValue(obj);
		}

		/// <summary>A click on a menu item or button: its handler with (null, EventArgs.Empty).</summary>
		public void Click(string handler)
		{
			Call(handler, null, EventArgs.Empty);
		}

		public object Call(string method, params object[] args)
		{
			return Run(Form, method, args);
		}

		public static object Run(object obj, string method, params object[] args)
		{
			return obj.GetType().GetMethod(method, Flags).Invoke(obj, args);
		}

		/// <summary>Answers each modal dialog that opens from now on (message boxes, selections).</summary>
		public void AnswerDialogs(Action<Form> answer)
		{
			m_DialogTimer = new System.Windows.Forms.Timer();
			m_DialogTimer.Interval = 100;
			m_DialogTimer.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
				{
					m_Dialogs.Add(dialog.Text);
					answer(dialog);
				}
			};
			m_DialogTimer.Start();
		}

		/// <summary>Waits for the condition while the window handles its messages.</summary>
		public bool WaitFor(Func<bool> condition)
		{
			DateTime until = DateTime.Now.AddSeconds(10);
			while (!condition())
			{
				if (DateTime.Now > until)
					return false;
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return true;
		}

		public void Dispose()
		{
			if (m_DialogTimer != null)
				m_DialogTimer.Dispose();
			// A user closes the window after the station has answered; a window refresh still
			// pending while the windows close would hold up the connection's threads.
			WaitFor(() => !Connected || (Control.CGCom.RequestQueue.Count == 0 && !Control.CGCom.Idle));
			DateTime settled = DateTime.Now.AddMilliseconds(300);
			WaitFor(() => DateTime.Now > settled);
			// as closing the window does
			Call("ECOS_Deinit");
			Form.Dispose();
			if (Server != null)
				Server.Dispose();
			try
			{
				Directory.Delete(m_Dir, true);
			}
			catch (IOException)
			{
				// the log file may still be open
			}
		}
	}
}
