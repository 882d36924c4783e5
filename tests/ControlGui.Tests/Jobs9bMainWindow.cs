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
	/// ControlGui's main window on its own UI thread with its data folder in a temporary folder,
	/// connected ("local connection") to CGServer's request handling (LocalServer) on a free port,
	/// as a user starts it and presses the connect button.
	/// </summary>
	public sealed class Jobs9bMainWindow : IDisposable
	{
		private readonly ManualResetEvent m_Shown = new ManualResetEvent(false);

		public Jobs9bMainWindow()
		{
			DataDirectory = Path.Combine(Path.GetTempPath(), "j9b-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(DataDirectory, "Konfiguration"));
			Server = new LocalServer(StationFixture.Ini);
			string config = Path.Combine(DataDirectory, "Konfiguration", "config.ini");
			File.WriteAllText(config, "[Root.Verbindung]\r\nlocalConnection=true\r\nPort=" + Server.Port + "\r\n");

			Thread ui = new Thread(() =>
			{
				// The constructor already reads config.ini: the window gets the temporary one first,
				// and its data folder right after the constructor.
				Window = (ECoSControlGui.ECoSControlGui)FormatterServices.GetUninitializedObject(typeof(ECoSControlGui.ECoSControlGui));
				Set("m_Konfiguration", new Konfiguration(config, null, @"Software\ECoSControl"));
				typeof(ECoSControlGui.ECoSControlGui).GetConstructor(new[] { typeof(bool) }).Invoke(Window, new object[] { false });
				Set("m_DataDirectoryApp", DataDirectory);
				Window.Shown += (s, e) => m_Shown.Set();
				Application.Run(Window);
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			if (!m_Shown.WaitOne(TimeSpan.FromSeconds(30)))
				throw new InvalidOperationException("main window not shown");
			OnUi(() => Call(Window, "m_Button_Init_Click", null, EventArgs.Empty));
		}

		public string DataDirectory { get; private set; }
		internal LocalServer Server { get; private set; }
		public ECoSControlGui.ECoSControlGui Window { get; private set; }
		public ECoSControl.CGControl Control { get { return (ECoSControl.CGControl)Get(Window, "m_ECoSControl"); } }

		public object OnUi(Func<object> action)
		{
			return Window.Invoke(action);
		}

		public void OnUi(Action action)
		{
			Window.Invoke(action);
		}

		public static object Get(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		private void Set(string field, object value)
		{
			Window.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Window, value);
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		/// <summary>Clicks the menu item of the main window, as the user does.</summary>
		public void Click(string menuItem)
		{
			MenuItem item = (MenuItem)Get(Window, menuItem);
			OnUi(() => item.PerformClick());
		}

		/// <summary>Clicks the menu item and returns the open form it leads to (a modal one keeps the click running).</summary>
		public T ClickFor<T>(string menuItem) where T : Form
		{
			MenuItem item = (MenuItem)Get(Window, menuItem);
			Window.BeginInvoke(new Action(() => item.PerformClick()));
			return WaitForForm<T>(null);
		}

		/// <summary>Waits for a visible open form of type T that matches (null after 10 s).</summary>
		public T WaitForForm<T>(Func<Form, bool> match) where T : Form
		{
			T found = null;
			LocalServer.WaitFor(() => (found = (T)OnUi(() => Application.OpenForms.Cast<Form>()
				.FirstOrDefault(f => f is T && f.Visible && (match == null || match(f))))) != null);
			return found;
		}

		public void Dispose()
		{
			try
			{
				OnUi(() => Call(Window, "ECOS_Deinit"));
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
