/*
 * Shares one connected main window, built once by the fixture, across all tests of the class. Two
 * group windows and two sound profiles are prepared in the data folder before the window starts.
 * Because the station and window state carry over from test to test, server requests are searched
 * only after a Mark taken just before acting. Expected values are derived from the locomotive's
 * current state, and every window or form a test opens is closed again in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using ControlGui;
using ECoSControlGui;
using ECoSObj;
using Microsoft.DirectX.DirectInput;
using Xunit;

namespace ControlGui.Tests
{
	/// <summary>
	/// The main window connected to the station: locomotive 1000 ("BR 218") in group window 0, 1001 in
	/// group window 5 (the sixth), a sound
	/// profile for it and one for the central (Sounds.ini), both on a 2 s sample.
	/// </summary>
	public sealed class InputSoundAndSettingsFixture : IDisposable
	{
		/// <summary>
		/// Lok_0_Show and Lok_5_Show open the two group windows; the Visible keys place 1000 in
		/// window 0 and 1001 in window 5.
		/// </summary>
		private const string Config =
			"[Root.Windows]\r\nLok_0_Show=true\r\nLok_5_Show=true\r\n[Root.Lok.1000]\r\nVisible_0=true\r\n[Root.Lok.1001]\r\nVisible_5=true\r\n";

		public InputSoundAndSettingsFixture()
		{
			// The prepare action runs after MainWindow has created the Konfiguration folder and
			// before the window starts, so the window finds the profiles at start-up.
			Main = new MainWindow(Config, dir =>
			{
				Directory.CreateDirectory(Path.Combine(dir, "Lokomotiven"));
				WriteWav(Path.Combine(dir, "horn.wav"));
				// Verzeichnis points each profile's sample names at the data folder where horn.wav
				// lies.
				string general = "[Allgemein]\r\nVerzeichnis=" + dir + "\r\n";
				File.WriteAllText(Path.Combine(dir, "Konfiguration", "Sounds.ini"), general +
					"[SCHALTER]\r\nSample_Anzahl=1\r\nSample_1=3;100;1;horn.wav;Once\r\n");
				// The locomotive profile's file name is the locomotive's description, "BR 218".
				File.WriteAllText(Path.Combine(dir, "Lokomotiven", "BR 218.ini"), general +
					"[MOTOR1_VORWAERTS]\r\nSample_Anzahl=1\r\nSample_1=0;Speed;1;horn.wav;Loop\r\nVolume_Anzahl=0\r\nFrequency_Anzahl=0\r\n" +
					"[FUNKTIONEN]\r\nSample_Anzahl=2\r\nSample_1=2;100;1;horn.wav;Once\r\nSample_2=2;100;-1;horn.wav;Once\r\n");
			});
		}

		public MainWindow Main { get; private set; }

		/// <summary>A 2 s PCM WAV file (8 kHz, mono, 8 bit).</summary>
		private static void WriteWav(string file)
		{
			using (BinaryWriter w = new BinaryWriter(File.Create(file)))
			{
				// The RIFF size is 36 bytes of header after that field plus 16000 data bytes.
				w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 16000); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				// The fmt chunk is 16 bytes: PCM, 1 channel, 8000 samples/s, 8000 bytes/s (8000 ×
				// 1 byte), 1-byte blocks, 8 bits.
				w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
				// 16000 data bytes at 8000 bytes/s give the 2 s sample.
				w.Write(Encoding.ASCII.GetBytes("data")); w.Write(16000); w.Write(new byte[16000]);
			}
		}

		public void Dispose()
		{
			// Disposing the shared window also stops its server and deletes its data folder.
			Main.Dispose();
		}
	}

	[Collection("ControlGui main window")]
	public class InputSoundAndSettingsTests : IClassFixture<InputSoundAndSettingsFixture>
	{
		private readonly MainWindow m_Main;

		public InputSoundAndSettingsTests(InputSoundAndSettingsFixture fixture)
		{
			m_Main = fixture.Main;
		}

		private ECoSLok Lok
		{
			// The locomotive is looked up on each read, so the property always reflects the
			// current list.
			get { return m_Main.Control.ECoSLokList.First(l => l.ID == 1000); }
		}

		/// <summary>How much the station has received so far.</summary>
		private int Mark()
		{
			// Marks a position in the server's text; for example, 120 means everything received so
			// far ends before index 120.
			return string.Concat(m_Main.Server.Received).Length;
		}

		/// <summary>Waits until the station receives the request after the mark.</summary>
		private bool Sent(string request, int mark)
		{
			// Searching from the mark ignores matching requests left by earlier tests on the
			// shared connection.
			return LocalServer.WaitFor(() => string.Concat(m_Main.Server.Received).IndexOf(request, mark, StringComparison.Ordinal) >= 0);
		}

		[Fact]
		public void KeyboardInputWindow_DrivesTheLocomotiveHoldingTheJoystick()
		{
			// The menu item toggles the keyboard input window; the second click in finally closes
			// it, which the last assert checks.
			m_Main.Click("m_MenuItem_Anzeigen_KeyboardInput");
			try
			{
				KeyboardInputForm keyboard = m_Main.Get<KeyboardInputForm>("m_KeyboardInputForm");
				// Keyboard input acts on whichever locomotive holds the joystick.
				m_Main.GiveJoystick(m_Main.LokControl(1000));
				// The expected speed is derived from the current one, because earlier tests may
				// have left it nonzero; from 0, PageUp should send speed[10].
				int expected = Lok.Speed + 10, mark = Mark();
				m_Main.OnUi(() => MainWindow.Call(keyboard, "m_TextBox_Input_KeyDown", keyboard, new KeyEventArgs(Keys.PageUp)));
				Assert.True(Sent(string.Format("set(1000,speed[{0}])", expected), mark), string.Concat(m_Main.Server.Received));
			}
			finally
			{
				m_Main.Click("m_MenuItem_Anzeigen_KeyboardInput");
			}
			Assert.Null(m_Main.Get<KeyboardInputForm>("m_KeyboardInputForm"));
		}

		[Fact]
		public void Hotkeys_SwitchAFunctionAndStopTheLocomotiveHoldingTheJoystick()
		{
			m_Main.GiveJoystick(m_Main.LokControl(1000));
			// Hotkey F2 toggles function 1, so the expected value is the opposite of its current
			// setting: on gives 0, off gives 1.
			string func = string.Format("set(1000,func[1,{0}])", Lok.Functions[1].Setting ? 0 : 1);
			int mark = Mark();
			m_Main.Click("m_MenuItemHotkey_F2");
			Assert.True(Sent(func, mark), string.Concat(m_Main.Server.Received));
			mark = Mark();
			// Ctrl+S stops the locomotive holding the joystick.
			m_Main.Click("m_MenuItemHotkey_CtrlS");
			Assert.True(Sent("set(1000,stop)", mark));
		}

		[Fact]
		public void Hotkeys_ReachALocomotiveInTheSixthGroupWindow()
		{
			// Group index 5 is the sixth group window, where locomotive 1001 sits.
			m_Main.GiveJoystick(m_Main.LokControl(1001, 5));
			ECoSLok lok = m_Main.Control.ECoSLokList.First(l => l.ID == 1001);
			// Ctrl+R reverses, so the expected direction is the opposite of the current one.
			string dir = string.Format("set(1001,dir[{0}])", lok.DirectionBackwards ? 0 : 1);
			int mark = Mark();
			m_Main.Click("m_MenuItemHotkey_CtrlR");
			Assert.True(Sent(dir, mark), string.Concat(m_Main.Server.Received));
		}

		[Fact]
		public void Joystick_DrivesTheLocomotiveHoldingIt()
		{
			m_Main.GiveJoystick(m_Main.LokControl(1000));
			try
			{
				// Stick pushed forward to -100 of -166..166: beyond the dead zone of 40, forwards.
				int mark = Mark();
				Manager.SetSimulatedState(0, -100, 0, 0, 0, 0, 0, 0);
				// The server must receive this speed, and the locomotive must then show it once
				// the station has confirmed it.
				Assert.True(Sent("set(1000,speed[60])", mark), string.Concat(m_Main.Server.Received));
				Assert.True(LocalServer.WaitFor(() => Lok.Speed == 60));
			}
			finally
			{
				// Centring the stick again in finally keeps a failed assert from leaving the
				// simulated stick pushed for later tests.
				Manager.ResetSimulatedState();
			}
			// After the stick is centred, the speed falls back to 0.
			Assert.True(LocalServer.WaitFor(() => Lok.Speed == 0));
		}

		[Fact]
		public void Joystick_UnmovedStick_LeavesASpeedSetElsewhere()
		{
			m_Main.GiveJoystick(m_Main.LokControl(1000));
			// This speed is set directly, not by the stick.
			Lok.Speed = 30;
			// The stick stays centred over several polls of 500 ms.
			System.Threading.Thread.Sleep(1500);
			Assert.Equal(30, Lok.Speed);
			// Restores the speed so later tests start from 0.
			Lok.Speed = 0;
			Assert.True(LocalServer.WaitFor(() => Lok.Speed == 0));
		}

		[Fact]
		public void SoundProfiles_PlayOnSpeedFunctionAndSwitchChanges()
		{
			// Index 0 is the station's profile from Sounds.ini; index 1 is locomotive 1000's
			// profile.
			ControlGui.SoundProfile[] profiles = m_Main.Get<ControlGui.SoundProfile[]>("m_SoundProfiles");
			// A stream counts as playing once its buffer exists, is not disposed and reports
			// Playing; the helper polls until then.
			Func<int, int, bool> playing = (profile, stream) => LocalServer.WaitFor(() =>
			{
				Microsoft.DirectX.DirectSound.SecondaryBuffer buffer = MainWindow.Get<Microsoft.DirectX.DirectSound.SecondaryBuffer[]>(profiles[profile], "m_SecondaryBuffer")[stream];
				return buffer != null && !buffer.Disposed && buffer.Status.Playing;
			});
			// The locomotive's sound button, then a speed and a function change reported by the station.
			LokControl control = m_Main.LokControl(1000);
			m_Main.GiveJoystick(m_Main.LokControl(1001, 5));	// no joystick acts on 1000 here
			// The sound button switches locomotive 1000's profile on.
			m_Main.OnUi(() => MainWindow.Call(control, "m_Button_Sound_Click", control, EventArgs.Empty));
			Lok.Speed = 30;
			Assert.True(playing(1, 0), "motor sample");
			// Toggling function 1 either way counts as a function change for the profile.
			Lok.Functions[1].Setting = !Lok.Functions[1].Setting;
			Assert.True(playing(1, 2), "function sample");
			// Resets the speed so later tests find the locomotive standing.
			Lok.Speed = 0;
			// Sounds.ini: the central's profile follows the virtual switches.
			m_Main.Control.ECoSSchalterList[0].State = 1;
			// The station profile's buffer 3 should start after the switch change.
			Assert.True(playing(0, 3), "switch sample");
		}

		[Fact]
		public void ConnectionLog_ListsWhatWasSentAndReceived()
		{
			m_Main.Click("m_MenuItem_Anzeigen_Verbindungslog");
			try
			{
				VerbindungslogForm log = m_Main.Get<VerbindungslogForm>("m_VerbindungslogForm");
				// The first press stops the station and the second sends go, so the log gets both
				// the sent stop and the go reply.
				m_Main.Click("m_Button_Stop");
				Assert.True(LocalServer.WaitFor(() => m_Main.Control.Stopped));
				m_Main.Click("m_Button_Stop");
				// The log's items are read on the UI thread and turned into strings.
				Func<string[]> lines = () => (string[])m_Main.OnUi(() => MainWindow.Get<ListBox>(log, "m_ListBox_Kommunication").Items.Cast<object>().Select(o => o.ToString()).ToArray());
				Assert.True(LocalServer.WaitFor(() => lines().Contains("send: set(1,stop)") && lines().Any(l => l.StartsWith("recv: <REPLY set(1,go)>"))), string.Join("|", lines()));
			}
			finally
			{
				m_Main.Click("m_MenuItem_Anzeigen_Verbindungslog");
			}
		}

		[Fact]
		public void CentralStatus_ShowsTheInfoReply()
		{
			// ClickFor returns while the click is still running, because the status window keeps
			// it busy until it closes.
			Status_ECoSForm status = m_Main.ClickFor<Status_ECoSForm>("m_MenuItem_Zentrale_Status");
			try
			{
				Func<string> text = () => (string)m_Main.OnUi(() => MainWindow.Get<TextBox>(status, "m_TextBox_Status").Text);
				// The text box fills from the station's info reply, so the test polls for it.
				Assert.True(LocalServer.WaitFor(() => text().Contains("ProtocolVersion = 0.1")), text());
			}
			finally
			{
				m_Main.Close(status);
			}
		}

		[Fact]
		public void LocomotiveStatistics_ShowTheAverageSpeedCollectedWhileDriving()
		{
			// The window keeps speed x seconds and seconds per locomotive in config.ini while it drives.
			Konfiguration stats = new Konfiguration("Root.Lok", "1000");
			m_Main.GiveJoystick(m_Main.LokControl(1001, 5));	// no joystick acts on 1000 here
			Lok.Speed = 20;
			Assert.True(LocalServer.WaitFor(() => Lok.Speed == 20));
			// Baselines are read first, because earlier driving in this fixture has already added
			// to both counters.
			int sum = stats.GetValueInt("SpeedSum", 0), steps = stats.GetValueInt("SpeedSteps", 0);
			// Driving for just over a second gives the window time to record at least one step at
			// speed 20.
			System.Threading.Thread.Sleep(1100);
			Lok.Speed = 0;
			Assert.True(LocalServer.WaitFor(() => stats.GetValueInt("SpeedSteps", 0) > steps));
			// Each new step adds the speed 20 to the sum; from sum 100 and 5 steps, 2 more steps
			// give 140.
			Assert.Equal(sum + 20 * (stats.GetValueInt("SpeedSteps", 0) - steps), stats.GetValueInt("SpeedSum", 0));

			Status_LokForm form = m_Main.ClickFor<Status_LokForm>("m_MenuItem_Anzeigen_Status_Lokomotiven");
			try
			{
				string speed = (string)m_Main.OnUi(() => MainWindow.Get<TextBox>(form, "m_TextBox_Speed").Text);
				// The average is integer division, and padding both sides with spaces matches it
				// only as a whole number, so 20 does not match inside 120.
				Assert.Contains(" " + stats.GetValueInt("SpeedSum", 0) / stats.GetValueInt("SpeedSteps", 0) + " ", " " + speed + " ");
			}
			finally
			{
				m_Main.Close(form);
			}
		}

		[Fact]
		public void ShowConfiguration_ListsLocomotivesAccessoriesAndS88()
		{
			// The text should name the locomotive, accessory 20001 and the S88 module's 16 ports.
			ShowKonfigurationForm form = m_Main.ClickFor<ShowKonfigurationForm>("m_MenuItem_Anzeigen_Konfiguration");
			try
			{
				string text = (string)m_Main.OnUi(() => MainWindow.Get<TextBox>(form, "m_TextBox").Text);
				Assert.Contains("BR 218", text);
				Assert.Contains("ID: 20001", text);
				Assert.Contains("Ports: 16", text);
			}
			finally
			{
				m_Main.Close(form);
			}
		}

		[Fact]
		public void SettingsDialog_SavesToConfigIniAndReadsItBack()
		{
			Konfiguration_EinstellungenForm form = m_Main.ClickFor<Konfiguration_EinstellungenForm>("m_MenuItem_Konfiguration_Einstellungen");
			m_Main.OnUi(() =>
			{
				MainWindow.Get<CheckBox>(form, "m_CheckBox_LokSpeedMausrad").Checked = true;
				MainWindow.Get<TextBox>(form, "m_TextBox_LokGruppe1").Text = "Dampf";
			});
			// Closing the dialog saves its values to config.ini.
			m_Main.Close(form);
			string ini = File.ReadAllText(m_Main.ConfigFile);
			// The check box is stored as 1, and the first group box's text is saved under index 0.
			Assert.Contains("LokSpeedMausrad=1", ini);
			Assert.Contains("Lok_Gruppe_0_Name=Dampf", ini);
			// The group window's menu item takes the new group name.
			Assert.Equal("Dampf", m_Main.OnUi(() => m_Main.Get<MenuItem>("m_MenuItem_Anzeigen_Loks1").Text));

			// Reopening shows that the dialog reads back what it saved.
			form = m_Main.ClickFor<Konfiguration_EinstellungenForm>("m_MenuItem_Konfiguration_Einstellungen");
			try
			{
				Assert.True((bool)m_Main.OnUi(() => MainWindow.Get<CheckBox>(form, "m_CheckBox_LokSpeedMausrad").Checked));
				Assert.Equal("Dampf", m_Main.OnUi(() => MainWindow.Get<TextBox>(form, "m_TextBox_LokGruppe1").Text));
			}
			finally
			{
				m_Main.Close(form);
			}
		}

		[Fact]
		public void SettingsDialog_WithAStoredValueOutOfRange_KeepsTheOtherSettings()
		{
			Konfiguration konfiguration = m_Main.Get<Konfiguration>("m_Konfiguration");
			konfiguration.SetValue("S88BlinkDauer", 20);	// the dialog's maximum is 15
			Konfiguration_EinstellungenForm form = m_Main.ClickFor<Konfiguration_EinstellungenForm>("m_MenuItem_Konfiguration_Einstellungen");
			// Closing saves all settings even though one stored value was out of range.
			m_Main.Close(form);
			Assert.Equal("auto", konfiguration.GetValueString("Sprache", ""));
			// The stored 20 comes back clamped to the dialog's maximum, 15, and Sprache keeps its
			// value.
			Assert.Equal(15, konfiguration.GetValueInt("S88BlinkDauer", 0));
		}

		[Fact]
		public void AccessorySelection_SavesTheChoiceThatTheAccessoryWindowShows()
		{
			Konfiguration_SchaltartikelAuswahlForm form = m_Main.ClickFor<Konfiguration_SchaltartikelAuswahlForm>("m_MenuItem_Konfiguration_SchaltartikelAuswahl");
			Func<CheckedListBox> list = () => MainWindow.Get<CheckedListBox>(form, "m_CheckedListBox_Schaltartikel");
			// The index is looked up by ID, because the list's order is not part of the check.
			m_Main.OnUi(() => list().SetItemChecked(list().Items.Cast<ECoSSchaltartikel>().ToList().FindIndex(s => s.ID == 20001), true));
			m_Main.Close(form);
			// Removing \r lets the match hold whatever line endings the file uses.
			Assert.Contains("[Root.Schaltartikel.20001]\nVisible=true", File.ReadAllText(m_Main.ConfigFile).Replace("\r", ""));

			// The menu item toggles the accessory window, and the click in finally closes it
			// again.
			m_Main.Click("m_MenuItem_Anzeigen_Schaltartikel");
			try
			{
				SchaltartikelControl[] controls = m_Main.Get<SchaltartikelControl[]>("m_SchaltartikelControls");
				Assert.Equal(new[] { 20001 }, controls.Select(c => MainWindow.Get<ECoSSchaltartikel>(c, "m_ECoSSchaltartikel").ID));
			}
			finally
			{
				m_Main.Click("m_MenuItem_Anzeigen_Schaltartikel");
			}

			form = m_Main.ClickFor<Konfiguration_SchaltartikelAuswahlForm>("m_MenuItem_Konfiguration_SchaltartikelAuswahl");
			try
			{
				// Reopening shows only 20001 checked, read back from config.ini.
				Assert.Equal(new[] { 20001 }, m_Main.OnUi(() => list().CheckedItems.Cast<ECoSSchaltartikel>().Select(s => s.ID).ToArray()));
			}
			finally
			{
				m_Main.Close(form);
			}
		}

		[Fact]
		public void S88Selection_SavesTheChoiceThatTheS88WindowShows()
		{
			Konfiguration_S88AuswahlForm form = m_Main.ClickFor<Konfiguration_S88AuswahlForm>("m_MenuItem_Konfiguration_S88Auswahl");
			// Item 0 is the only S88 module, 100.
			m_Main.OnUi(() => MainWindow.Get<CheckedListBox>(form, "m_CheckedListBox_S88").SetItemChecked(0, true));
			m_Main.Close(form);
			Assert.Contains("[Root.S88.100]\nVisible=true", File.ReadAllText(m_Main.ConfigFile).Replace("\r", ""));

			m_Main.Click("m_MenuItem_Anzeigen_S88");
			try
			{
				// The S88 window shows exactly the chosen module.
				Assert.Single(m_Main.Get<S88Control[]>("m_S88Controls"));
			}
			finally
			{
				m_Main.Click("m_MenuItem_Anzeigen_S88");
			}
		}

		[Fact]
		public void ProvideDataForTheLocalServer_WritesLocalServerIniThatCGServerServes()
		{
			// The menu item ends with a message box, found by its form type's name; closing it
			// lets the click finish.
			Form message = m_Main.ClickFor<Form>("m_MenuItem_Zentrale_DatenBereitstellen", f => f.GetType().Name == "MessageBoxForm");
			m_Main.Close(message);

			// Starting a second LocalServer from the written file proves that CGServer can load
			// it; its constructor throws otherwise.
			using (LocalServer server = new LocalServer(File.ReadAllText(Path.Combine(m_Main.DataDirectory, "Konfiguration", "localServer.ini"))))
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, server.Port);
				// Three requests are sent in one write, and each gets its own END line.
				byte[] request = Encoding.ASCII.GetBytes("queryObjects(10)get(1000,name)get(20001,name1)");
				client.GetStream().Write(request, 0, request.Length);
				string reply = "";
				byte[] buffer = new byte[4096];
				client.ReceiveTimeout = 10000;
				// Reads until an OK end has arrived and the text holds at least three END markers,
				// since splitting on "<END" gives one more piece than there are markers.
				while (!reply.Contains("<END 0 (OK)>") || reply.Split(new[] { "<END" }, StringSplitOptions.None).Length < 4)
					reply += Encoding.UTF8.GetString(buffer, 0, client.GetStream().Read(buffer, 0, buffer.Length));
				Assert.Contains("1000", reply);
				Assert.Contains("1001", reply);
				Assert.Contains("BR 218", reply);
				// Both locomotives and the names of the locomotive and the accessory must come
				// from the file.
				Assert.Contains("Signal 2", reply);
			}
		}
	}
}
