using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using ECoSControlGui;

namespace ControlGui.Tests
{
	/// <summary>
	/// ControlGui's main window, its data folder a temporary folder whose config.ini sets a local
	/// connection to CGServer's request handling (LocalServer) on a free port, connected by the
	/// connect button as a user starts it. Fields and handlers are reached by reflection. All main
	/// windows, one after the other, run on one UI thread: main windows on two UI threads crashed
	/// Mono's test host.
	/// </summary>
	public sealed class MainWindow : IDisposable
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		/// <summary>A control of the UI thread, to run the windows' start there.</summary>
		private static readonly Control Ui = StartUiThread();
		private System.Windows.Forms.Timer m_Answer;
		private volatile bool m_ClickDone;

		/// <param name="config">config.ini after the connection keys: further keys of [Root.Verbindung], then further sections</param>
		/// <param name="prepare">fills the data folder before the window starts</param>
		/// <param name="connect">false: neither a local connection in config.ini nor a press of the connect button</param>
		public MainWindow(string config = "", Action<string> prepare = null, bool connect = true)
		{
			DataDirectory = Path.Combine(Path.GetTempPath(), "ControlGui-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(DataDirectory, "Konfiguration"));
			Server = new LocalServer(StationFixture.Ini);
			File.WriteAllText(ConfigFile, "[Root.Verbindung]\r\n" + (connect ? "localConnection=true\r\n" : "") + "Port=" + Server.Port + "\r\n" + config);
			if (prepare != null)
				prepare(DataDirectory);

			Ui.Invoke(new Action(() =>
			{
				// The constructor reads config.ini already: the window gets the temporary one first,
				// and its data folder (all folders derive from it) right after the constructor.
				Window = (ECoSControlGui.ECoSControlGui)FormatterServices.GetUninitializedObject(typeof(ECoSControlGui.ECoSControlGui));
				Set(Window, "m_Konfiguration", new Konfiguration(ConfigFile, null, @"Software\ECoSControl"));
				typeof(ECoSControlGui.ECoSControlGui).GetConstructor(new[] { typeof(bool) }).Invoke(Window, new object[] { false });
				Set(Window, "m_DataDirectoryApp", DataDirectory);
				Window.Show();
			}));
			if (connect)
				Click("m_Button_Init");
		}

		private static Control StartUiThread()
		{
			Control ui = null;
			ManualResetEvent ready = new ManualResetEvent(false);
			Thread thread = new Thread(() =>
			{
				ui = new Control();
				IntPtr handle = ui.Handle;	// Invoke needs it
				ready.Set();
				Application.Run();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			ready.WaitOne();
			return ui;
		}

		public string DataDirectory { get; private set; }
		public string ConfigFile { get { return Path.Combine(DataDirectory, "Konfiguration", "config.ini"); } }
		internal LocalServer Server { get; private set; }
		public ECoSControlGui.ECoSControlGui Window { get; private set; }
		public ECoSControl.CGControl Control { get { return Get<ECoSControl.CGControl>("m_ECoSControl"); } }
		public bool Connected { get { return (bool)OnUi(() => Call(Window, "ECOS_Connected")); } }

		/// <summary>"caption|text" of each message box answered so far.</summary>
		public readonly List<string> Messages = new List<string>();

		/// <summary>What file dialogs are answered with.</summary>
		public string FileName;

		public object OnUi(Func<object> action)
		{
			return Window.Invoke(action);
		}

		public void OnUi(Action action)
		{
			Window.Invoke(action);
		}

		/// <summary>Runs the action on the UI thread without waiting (a modal dialog keeps it running).</summary>
		public void OnUiLater(Action action)
		{
			Window.BeginInvoke(action);
		}

		/// <summary>A field or property of the object, public or not, also of its base types.</summary>
		public static T Get<T>(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, Members);
				if (field != null)
					return (T)field.GetValue(target);
				PropertyInfo property = type.GetProperty(name, Members);
				if (property != null)
					return (T)property.GetValue(target, null);
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		/// <summary>A field or property of the main window.</summary>
		public T Get<T>(string name)
		{
			return Get<T>(Window, name);
		}

		private static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, Members).SetValue(target, value);
		}

		/// <summary>Calls the object's method of that name (public or not) that takes that many arguments.</summary>
		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethods(Members).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
		}

		/// <summary>Clicks the main window's menu item or button, as the user does; returns when its handler has.</summary>
		public void Click(string name)
		{
			Component item = Get<Component>(name);
			OnUi(() => Call(item, "OnClick", EventArgs.Empty));
		}

		/// <summary>Clicks the menu item without waiting (a modal window keeps the click running) and returns the visible form it leads to.</summary>
		public T ClickFor<T>(string menuItem, Func<T, bool> match = null) where T : Form
		{
			Component item = Get<Component>(menuItem);
			Settle();
			m_ClickDone = false;
			OnUiLater(() => { Call(item, "OnClick", EventArgs.Empty); m_ClickDone = true; });
			return WaitForForm(match);
		}

		/// <summary>Closes the form and waits until the click of ClickFor has finished.</summary>
		public void Close(Form form)
		{
			OnUi(() => form.Close());
			LocalServer.WaitFor(() => m_ClickDone);
		}

		/// <summary>Waits for a visible open form of type T that matches (null after 10 s).</summary>
		public T WaitForForm<T>(Func<T, bool> match = null) where T : Form
		{
			T found = null;
			LocalServer.WaitFor(() => (found = (T)OnUi(() => Application.OpenForms.OfType<T>()
				.FirstOrDefault(f => f.Visible && (match == null || match(f))))) != null);
			return found;
		}

		/// <summary>
		/// Answers from now on each message box (Yes, else its first button; "caption|text" kept in
		/// Messages), each file dialog (FileName typed into its name box, then Open/Save) and, with
		/// other, each other modal form.
		/// </summary>
		public void AnswerDialogs(Action<Form> other = null)
		{
			OnUi(() =>
			{
				m_Answer = new System.Windows.Forms.Timer { Interval = 100 };
				m_Answer.Tick += (s, e) =>
				{
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
					{
						FileDialog file = dialog.GetType().Name == "DialogForm" ? Get<object>(dialog, "owner") as FileDialog : null;
						if (dialog.GetType().Name == "MessageBoxForm")
						{
							lock (Messages)
								Messages.Add(dialog.Text + "|" + Get<string>(dialog, "msgbox_text"));
							Button[] buttons = Get<Button[]>(dialog, "buttons").Where(b => b != null).ToArray();
							(buttons.FirstOrDefault(b => b.DialogResult == DialogResult.Yes) ?? buttons[0]).PerformClick();
						}
						else if (file != null)
						{
							Get<ComboBox>(file, "fileNameComboBox").Text = FileName;
							Get<Button>(file, "openSaveButton").PerformClick();
						}
						else if (other != null && dialog.Modal)
							other(dialog);
					}
				};
				m_Answer.Start();
			});
		}

		/// <summary>The locomotive control of a group window (default 0) that shows locomotive id.</summary>
		public LokControl LokControl(int id, int group = 0)
		{
			return (LokControl)OnUi(() => Get<LokControl[][]>("m_LokControls")[group].First(c => Get<ECoSObj.ECoSLok>(c, "m_ECoSLok").ID == id));
		}

		/// <summary>Hands the joystick and keyboard to the control, as its joystick button does.</summary>
		public void GiveJoystick(LokControl control)
		{
			OnUi(() => Call(control, "m_Button_Joystick_Click", control, EventArgs.Empty));
		}

		/// <summary>
		/// Waits until the station has answered everything and the window has taken it in, as a user
		/// does before closing the window or opening a dialog: the connection's thread hands the
		/// answers to the window and waits, and some of the window's handlers let other messages run
		/// meanwhile, so a dialog that opens or a window that closes right then holds that thread up.
		/// </summary>
		private void Settle()
		{
			LocalServer.WaitFor(() => !Connected || (Control.CGCom.RequestQueue.Count == 0 && !Control.CGCom.Idle));
			Thread.Sleep(300);
		}

		public void Dispose()
		{
			try
			{
				Settle();
				OnUi(() =>
				{
					if (m_Answer != null)
						m_Answer.Dispose();
					Call(Window, "ECOS_Deinit");
				});
				OnUi(() => Window.Dispose());
			}
			catch (Exception)
			{
				// window already gone
			}
			Server.Dispose();
			try { Directory.Delete(DataDirectory, true); } catch (IOException) { }
		}
	}
}
