using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using CGServer;

namespace ControlGui.Tests
{
	/// <summary>
	/// CGServer's own request handling (ServerForm.InitializeData and ParsingRequest) behind a
	/// listener on a free port of 127.0.0.1, so tests neither need port 15471 nor the shared
	/// program data folder. The receive loop does what ServerForm's worker thread does.
	/// </summary>
	internal sealed class LocalServer : IDisposable
	{
		private readonly ServerForm m_Form;
		private readonly TcpListener m_Listener;
		private readonly Thread m_Thread;
		private readonly string m_IniFile;
		private volatile bool m_Stop;

		public LocalServer(string iniText)
		{
			m_IniFile = Path.GetTempFileName();
			File.WriteAllText(m_IniFile, iniText);

			m_Form = new ServerForm(false);
			if (!(bool)Call("InitializeData", m_IniFile))
				throw new InvalidOperationException("CGServer could not load " + m_IniFile);

			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;

			m_Thread = new Thread(Run);
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		public int Port { get; private set; }

		/// <summary>Everything the client sent, as received.</summary>
		public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();

		public bool HasReceived(string request)
		{
			return string.Concat(Received).Contains(request);
		}

		/// <summary>CGServer's station status: false after set(1,stop).</summary>
		public bool Online
		{
			get { return (bool)Field("m_MainStatus_Online").GetValue(m_Form); }
		}

		private void Run()
		{
			try
			{
				Socket socket = m_Listener.AcceptSocket();
				Field("m_CommunicationSocket").SetValue(m_Form, socket);
				byte[] buffer = new byte[4096];
				while (!m_Stop)
				{
					if (!socket.Poll(10000, SelectMode.SelectRead))
						continue;
					int received = socket.Receive(buffer, buffer.Length, SocketFlags.None);
					if (received == 0)
						break;
					Received.Enqueue(System.Text.Encoding.UTF8.GetString(buffer, 0, received));
					Call("ParsingRequest", buffer, received);
				}
			}
			catch (Exception)
			{
				// listener or socket closed by Dispose
			}
		}

		private object Call(string method, params object[] args)
		{
			return typeof(ServerForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_Form, args);
		}

		private static FieldInfo Field(string name)
		{
			return typeof(ServerForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
		}

		public void Dispose()
		{
			m_Stop = true;
			m_Listener.Stop();
			Socket socket = (Socket)Field("m_CommunicationSocket").GetValue(m_Form);
			if (socket != null)
				socket.Close();
			m_Thread.Join(2000);
			m_Form.Dispose();
			File.Delete(m_IniFile);
		}

		/// <summary>Polls until the condition holds or 10 s have passed.</summary>
		public static bool WaitFor(Func<bool> condition)
		{
			DateTime until = DateTime.Now.AddSeconds(10);
			while (!condition())
			{
				if (DateTime.Now > until)
					return false;
				Thread.Sleep(20);
			}
			return true;
		}
	}
}
