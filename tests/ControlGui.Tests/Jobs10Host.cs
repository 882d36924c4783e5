using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using CommandStationWeb;

namespace ControlGui.Tests
{
	/// <summary>
	/// Runs ControlGui's main window on its own UI thread against the command station's web stand-in
	/// on a free port: the code builds its URLs as http://{IP}/cgi-bin/..., so the IP setting
	/// "127.0.0.1:port" carries the port. The settings come from a config.ini in a temp folder, handed
	/// to the window before its constructor reads them (the program data folder is shared by the
	/// machine). Message boxes and file dialogs are answered by a timer on the UI thread: each box's
	/// "caption|text" is recorded and Yes (else its first button) clicked; a file dialog gets FileName
	/// typed into its name box and its Open/Save button clicked.
	/// </summary>
	internal sealed class Jobs10Host : IDisposable
	{
		private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

		public Jobs10Host(bool stationRunning)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			if (stationRunning)
			{
				Station = new CommandStationWebServer(Port);
				Station.Start();
			}
			Folder = Path.Combine(Path.GetTempPath(), "jobs10-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Path.Combine(Folder, "config.ini"), "[Root.Verbindung]\r\nIP=127.0.0.1:" + Port + "\r\n");
		}

		/// <summary>Null when the station is stopped: nothing listens on Port.</summary>
		public CommandStationWebServer Station { get; private set; }
		public int Port { get; private set; }
		public string Folder { get; private set; }
		public readonly List<string> Messages = new List<string>();
		/// <summary>What the file dialogs are answered with.</summary>
		public string FileName;

		/// <summary>Creates the window on a new UI thread, runs the job there and disposes the window.</summary>
		public void Run(Action<ECoSControlGui.ECoSControlGui> job)
		{
			Exception error = null;
			var thread = new Thread(() =>
			{
				try
				{
					var form = (ECoSControlGui.ECoSControlGui)FormatterServices.GetUninitializedObject(typeof(ECoSControlGui.ECoSControlGui));
					typeof(ECoSControlGui.ECoSControlGui).GetField("m_Konfiguration", Private).SetValue(form,
						new ECoSControlGui.Konfiguration(Path.Combine(Folder, "config.ini"), null, "unused"));
					typeof(ECoSControlGui.ECoSControlGui).GetConstructor(new[] { typeof(bool) }).Invoke(form, new object[] { false });
					using (form)
					using (var answer = new System.Windows.Forms.Timer { Interval = 100 })
					{
						answer.Tick += (s, e) => Answer();
						answer.Start();
						job(form);
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			if (!thread.Join(TimeSpan.FromSeconds(60)))
				throw new TimeoutException("the job still runs after 60 s");
			if (error != null)
				throw new TargetInvocationException(error);
		}

		public static void Click(ECoSControlGui.ECoSControlGui form, string menuItem)
		{
			((MenuItem)Field(form, menuItem)).PerformClick();
		}

		public static object Field(object o, string name, Type declaringType = null)
		{
			return (declaringType ?? o.GetType()).GetField(name, Private).GetValue(o);
		}

		private void Answer()
		{
			foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && !f.InvokeRequired).ToArray())
			{
				lock (Messages)
					Messages.Add(box.Text + "|" + Field(box, "msgbox_text"));
				Button[] buttons = ((Button[])Field(box, "buttons")).Where(b => b != null).ToArray();
				(buttons.FirstOrDefault(b => b.DialogResult == DialogResult.Yes) ?? buttons[0]).PerformClick();
				return;
			}
			foreach (Form shown in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "DialogForm" && f.Visible && !f.InvokeRequired).ToArray())
			{
				var dialog = Field(shown, "owner") as FileDialog;
				if (dialog == null)
					continue;
				((ComboBox)Field(dialog, "fileNameComboBox", typeof(FileDialog))).Text = FileName;
				((Button)Field(dialog, "openSaveButton", typeof(FileDialog))).PerformClick();
				return;
			}
		}

		public void Dispose()
		{
			if (Station != null)
				Station.Dispose();
			Directory.Delete(Folder, true);
		}
	}
}
