using System;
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
	/// ControlGui's main window on its own UI thread, its data folder in a temporary folder, connected
	/// with "local connection" to CGServer's request handling (LocalServer) on a free port. The window
	/// reads its config.ini from the data folder before it connects, as at a program start.
	/// </summary>
	public sealed class Jobs8bMainWindow : IDisposable
	{
		private readonly Thread m_UiThread;
		private readonly ManualResetEvent m_Shown = new ManualResetEvent(false);
		private volatile bool m_ModalClickDone;

		public Jobs8bMainWindow(string config, Action<string> prepare)
		{
			DataDirectory = Path.Combine(Path.GetTempPath(), "j8b-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(DataDirectory, "Konfiguration"));
			Directory.CreateDirectory(Path.Combine(DataDirectory, "Lokomotiven"));
			Server = new LocalServer(StationFixture.Ini);
			File.WriteAllText(ConfigFile, "[Root.Verbindung]\r\nlocalConnection=true\r\nPort=" + Server.Port + "\r\n" + config);
			if (prepare != null)
				prepare(DataDirectory);

			m_UiThread = new Thread(() =>
			{
				// The constructor reads config.ini already; the window gets the temporary folder's
				// configuration first, and its data folder right after the constructor.
				Window = (ECoSControlGui.ECoSControlGui)FormatterServices.GetUninitializedObject(typeof(ECoSControlGui.ECoSControlGui));
				Set("m_Konfiguration", new Konfiguration(ConfigFile, null, @"Software\ECoSControl"));
				typeof(ECoSControlGui.ECoSControlGui).GetConstructor(new[] { typeof(bool) }).Invoke(Window, new object[] { false });
				Set("m_DataDirectoryApp", DataDirectory);
				Window.Shown += (s, e) => m_Shown.Set();
				Application.Run(Window);
			});
			m_UiThread.SetApartmentState(ApartmentState.STA);
			m_UiThread.IsBackground = true;
			m_UiThread.Start();
			if (!m_Shown.WaitOne(TimeSpan.FromSeconds(30)))
				throw new InvalidOperationException("main window not shown");
			// The connect button, as the user presses it.
			OnUi(() => Call("m_Button_Init_Click", null, EventArgs.Empty));
		}


		public string DataDirectory { get; private set; }
		public string ConfigFile { get { return Path.Combine(DataDirectory, "Konfiguration", "config.ini"); } }
		internal LocalServer Server { get; private set; }
		public ECoSControlGui.ECoSControlGui Window { get; private set; }
		public ECoSControl.CGControl Control { get { return (ECoSControl.CGControl)Get("m_ECoSControl"); } }

		public object OnUi(Func<object> action)
		{
			return Window.Invoke(action);
		}

		public void OnUi(Action action)
		{
			Window.Invoke(action);
		}

		public object Get(string field)
		{
			return Field(Window.GetType(), field).GetValue(Window);
		}

		public void Set(string field, object value)
		{
			Field(Window.GetType(), field).SetValue(Window, value);
		}

		public object Call(string method, params object[] args)
		{
			return CallOn(Window, method, args);
		}

		public static object GetOf(object target, string field)
		{
			return Field(target.GetType(), field).GetValue(target);
		}

		public static object CallOn(object target, string method, params object[] args)
		{
			return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
				.First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
		}

		private static FieldInfo Field(Type type, string name)
		{
			return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		}

		/// <summary>Clicks the menu item and returns the modal window it opens (the click returns when it closes).</summary>
		public T ClickModal<T>(string menuItem, Func<Form, bool> match = null) where T : Form
		{
			MenuItem item = (MenuItem)Get(menuItem);
			m_ModalClickDone = false;
			Window.BeginInvoke(new Action(() => { item.PerformClick(); m_ModalClickDone = true; }));
			T found = null;
			LocalServer.WaitFor(() => (found = (T)OnUi(() => Application.OpenForms.Cast<Form>()
				.FirstOrDefault(f => f is T && f.Visible && (match == null || match(f))))) != null);
			return found;
		}

		public void Click(string menuItem)
		{
			MenuItem item = (MenuItem)Get(menuItem);
			OnUi(() => item.PerformClick());
		}

		/// <summary>Closes the modal window and waits until the menu item's click handler has finished.</summary>
		public void Close(Form form)
		{
			OnUi(() => form.Close());
			LocalServer.WaitFor(() => m_ModalClickDone);
		}

		/// <summary>The locomotive control of a group window (default 0) that shows locomotive id.</summary>
		public LokControl LokControl(int id, int group = 0)
		{
			return (LokControl)OnUi(() => ((LokControl[][])Get("m_LokControls"))[group].First(c => ((ECoSObj.ECoSLok)GetOf(c, "m_ECoSLok")).ID == id));
		}

		/// <summary>Hands the joystick and keyboard to the control, as its joystick button does.</summary>
		public void GiveJoystick(LokControl control)
		{
			OnUi(() => CallOn(control, "m_Button_Joystick_Click", control, EventArgs.Empty));
		}

		public void Dispose()
		{
			try
			{
				OnUi(() => Call("ECOS_Deinit"));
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
