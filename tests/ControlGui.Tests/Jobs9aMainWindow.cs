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
	/// ControlGui's main window on its own UI thread, its data folder in a temporary folder that
	/// the caller filled, connected ("local connection") to CGServer's request handling
	/// (LocalServer) on a free port by the connect button, as a user starts it.
	/// </summary>
	public sealed class Jobs9aMainWindow : IDisposable
	{
		private readonly ManualResetEvent m_Shown = new ManualResetEvent(false);

		public Jobs9aMainWindow(string dataDirectory, string windowSettings)
		{
			DataDirectory = dataDirectory;
			Server = new LocalServer(StationFixture.Ini);
			string config = Path.Combine(DataDirectory, "Konfiguration", "config.ini");
			File.WriteAllText(config, "[Root.Verbindung]\r\nlocalConnection=true\r\nPort=" + Server.Port + "\r\n[Root.Windows]\r\n" + windowSettings);

			Thread ui = new Thread(() =>
			{
				// The constructor reads config.ini already: the window gets the temporary one first,
				// and its data folder (all folders derive from it) right after the constructor.
				Window = (ECoSControlGui.ECoSControlGui)FormatterServices.GetUninitializedObject(typeof(ECoSControlGui.ECoSControlGui));
				Set("m_Konfiguration", new Konfiguration(config, null, @"Software\ECoSControl"));
				typeof(ECoSControlGui.ECoSControlGui).GetConstructor(new[] { typeof(bool) }).Invoke(Window, new object[] { false });
				foreach (FieldInfo field in typeof(ECoSControlGui.ECoSControlGui).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.StartsWith("m_DataDirectory")))
					field.SetValue(Window, null);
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

		/// <summary>Runs the action on the UI thread without waiting (a modal dialog keeps it running).</summary>
		public void OnUiLater(Action action)
		{
			Window.BeginInvoke(action);
		}

		/// <summary>A field or property of the object, public or not.</summary>
		public static object Get(object target, string field)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (info != null)
					return info.GetValue(target);
				PropertyInfo property = type.GetProperty(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (property != null)
					return property.GetValue(target, null);
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		public static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		private void Set(string field, object value)
		{
			SetField(Window, field, value);
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		/// <summary>Clicks the menu item of the main window, as the user does, without waiting for it.</summary>
		public void Click(string menuItem)
		{
			MenuItem item = (MenuItem)Get(Window, menuItem);
			OnUiLater(() => item.PerformClick());
		}

		/// <summary>Waits for a visible open form of type T that matches (null after 10 s).</summary>
		public T WaitForForm<T>(Func<T, bool> match) where T : Form
		{
			T found = null;
			LocalServer.WaitFor(() => (found = (T)OnUi(() => Application.OpenForms.OfType<T>()
				.FirstOrDefault(f => f.Visible && (match == null || match(f))))) != null);
			return found;
		}

		/// <summary>Answers the open message box with the button of that text (Yes/Ja ...).</summary>
		public void AnswerMessageBox(params string[] buttonTexts)
		{
			Form box = WaitForForm<Form>(f => f.GetType().Name == "MessageBoxForm");
			OnUi(() =>
			{
				Button button = box.Controls.OfType<Button>().FirstOrDefault(b => buttonTexts.Contains(b.Text.Replace("&", "")));
				if (button == null)
					throw new InvalidOperationException("message box without " + string.Join("/", buttonTexts) + ": " + box.Text + " "
						+ string.Join(", ", box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
				button.PerformClick();
			});
		}

		/// <summary>Texts of the open message boxes, for failure messages.</summary>
		public string OpenMessages()
		{
			return (string)OnUi(() => string.Join(" | ", Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm")
				.Select(box => string.Join(" ", box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))))));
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
