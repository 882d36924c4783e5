/*
 * Drives ControlGui's main window and its dialogs against a LocalServer that runs CGServer's
 * request handling, then checks both the window's state and the request text the server received.
 * Each test builds its own MainWindow, which makes a temporary data folder and a config.ini with a
 * free port and presses the connect button unless connect is false, then disposes it at the end.
 * Handlers are called by name through reflection. Effects that arrive later are checked by polling
 * with LocalServer.WaitFor for up to 10 s. Station-side changes are injected by writing raw EVENT
 * blocks onto CGServer's own communication socket.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using ECoSControlGui;
using ECoSObj;
using ECosMisc;
using Xunit;

namespace ControlGui.Tests
{
	/// <summary>
	/// The main window's settings (Konfiguration) share one static INI reader, so these tests do
	/// not run beside others.
	/// </summary>
	[CollectionDefinition("ConnectionAndWindows main window", DisableParallelization = true)]
	public class ConnectionAndWindowsCollection
	{
	}

	/// <summary>
	/// The first half of the ControlGui jobs, each from the main window against CGServer's request
	/// handling: connection options, connect/disconnect, emergency stop, locomotives, accessories,
	/// S88, virtual switches and exit.
	/// </summary>
	[Collection("ConnectionAndWindows main window")]
	public class ConnectionAndWindowsTests
	{
		[Fact]
		public void ConnectionOptions_OkSavesTheDialogToConfigIni()
		{
			// The temporary ini holds only the port, so the Load handler has one known value to
			// show.
			string ini = Path.GetTempFileName();
			File.WriteAllText(ini, "[Root.Verbindung]\r\nPort=15471\r\n");
			using (VerbindungsoptionenForm form = new VerbindungsoptionenForm(new Konfiguration(ini, null, "Software")))
			{
				// The Load handler has to run first: it fills the text boxes and check boxes from
				// the ini, and the OK handler saves whatever they then hold.
				MainWindow.Call(form, "Verbindungsoptionen_Load", null, EventArgs.Empty);
				Assert.Equal("15471", MainWindow.Get<TextBox>(form, "m_TextBox_Port").Text);
				MainWindow.Get<TextBox>(form, "m_TextBox_IP").Text = "127.0.0.1";
				MainWindow.Get<TextBox>(form, "m_TextBox_Port").Text = "15999";
				MainWindow.Get<CheckBox>(form, "m_CheckBox_Local").Checked = true;
				MainWindow.Get<CheckBox>(form, "m_CheckBox_StopOnExit").Checked = false;
				// Disposing the form after OK makes sure the values are on disk before the file is
				// read back.
				MainWindow.Call(form, "m_Button_OK_Click", null, EventArgs.Empty);
			}

			// A fresh IniReader reads what is on disk rather than values held in memory by the
			// dialog's Konfiguration.
			Ralranor.Io.IniReader saved = new Ralranor.Io.IniReader(ini, false);
			// DeactivateFunctionsOnExit is expected as "true" although the test never sets it, so
			// saving writes that key as well.
			Assert.Equal(new[] { "127.0.0.1", "15999", "true", "false", "true" },
				new[] { "IP", "Port", "LocalConnection", "StopOnExit", "DeactivateFunctionsOnExit" }.Select(k => saved.GetKey("Root.Verbindung", k, null)));
			File.Delete(ini);
		}

		[Fact]
		public void InitButton_ConnectsAndTheMenuItemDisconnects()
		{
			using (MainWindow window = new MainWindow())	// connects by the init button
			{
				Assert.True(window.Connected);
				Assert.True(window.Get<Button>("m_Button_Stop").Enabled);
				Assert.True(window.Get<Label>("m_Label_LocalConnection").Visible);
				// The Zentrale menu item takes its text from the station's reply, which arrives
				// after connecting, so the test polls for it.
				Assert.True(LocalServer.WaitFor(() => window.Get<MenuItem>("m_MenuItem_Zentrale").Text == "CGServer"));

				// While connected, this menu item disconnects; it is the same action as the init
				// button.
				window.Click("m_MenuItem_Aktion_Init");

				Assert.False(window.Connected);
				Assert.False(window.Get<Button>("m_Button_Stop").Enabled);
				Assert.False(window.Get<Label>("m_Label_LocalConnection").Visible);
				// Disconnecting sends this release, which the server records before the connection
				// closes.
				Assert.True(window.Server.HasReceived("release(1,view)"));
			}
		}

		[Fact]
		public void InitButton_ToAPortWhereNothingListens_ShowsTheErrorAndKeepsNoHandler()
		{
			// connect: false keeps the constructor from pressing the button, and the
			// localConnection key is passed in config so the button below still targets the
			// server's port.
			using (MainWindow window = new MainWindow("localConnection=true\r\n", connect: false))
			{
				// Disposing the server stops its listener, so the connect attempt is refused.
				window.Server.Dispose();
				// The error box is modal and would block the click; the answerer presses it and
				// records "caption|text".
				window.AnswerDialogs();

				window.Click("m_Button_Init");

				// Exactly one message box is expected for the failed connect.
				string message = Assert.Single(window.Messages);
				// The caption is the localized "Fehler" string, read on the UI thread.
				Assert.StartsWith(window.OnUi(() => Localization.GetString("Fehler")) + "|", message);
				Assert.Contains(window.Server.Port.ToString(), message);
				Assert.False(window.Connected);
				// A later connect adds these again; a leftover one would still be called after
				// disconnecting and block the closing connection.
				Assert.Null(window.Get<Delegate>("OnIdleChangedInternal"));
				Assert.Null(window.Get<Delegate>("OnButtonStateChangedInternal"));
			}
		}

		[Fact]
		public void StopButtonAndMenu_StopAndGoTheStationAndTheButtonFollows()
		{
			using (MainWindow window = new MainWindow())
			{
				Button stop = window.Get<Button>("m_Button_Stop");

				// The first press stops: CGServer goes offline, the control reports Stopped and
				// the button turns flat.
				window.Click("m_Button_Stop");
				Assert.True(LocalServer.WaitFor(() => !window.Server.Online && window.Control.Stopped && stop.FlatStyle == FlatStyle.Flat));

				// The menu item toggles back to go, and the button returns to its standard look.
				window.Click("m_MenuItem_Aktion_Stop");
				Assert.True(LocalServer.WaitFor(() => window.Server.Online && !window.Control.Stopped && stop.FlatStyle == FlatStyle.Standard));
			}
		}

		[Fact]
		public void LokGroupWindow_WheelDirectionFunctionAndStopReachTheStation_ActiveListStops()
		{
			// Mouse-wheel speed is enabled and locomotive 1000 is placed in group window 0.
			using (MainWindow window = new MainWindow("[Root]\r\nLokSpeedMausrad=true\r\n[Root.Lok.1000]\r\nVisible_0=true\r\n"))
			{
				window.Click("m_MenuItem_Anzeigen_Loks1");
				// Single() also asserts that the group window shows only this one locomotive.
				LokControl lok = window.Get<LokControl[][]>("m_LokControls")[0].Single();

				// One wheel notch (delta 120) starts the locomotive; the wait below expects the
				// speed to become 6.
				window.OnUi(() => MainWindow.Call(lok, "LokControl_MouseWheel", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120)));
				// The started lok enters the active list. The direction change after it sends the lok's
				// speed again, as the station has confirmed it (before that, 0 would stop the lok).
				ComboBox active = window.Get<ComboBox>("m_ComboBox_ActiveLocomotives");
				Assert.True(LocalServer.WaitFor(() => active.SelectedItem is ECoSLok && ((ECoSLok)active.SelectedItem).ID == 1000 && window.Control.ECoSLokList[0].Speed == 6));
				window.OnUi(() =>
				{
					MainWindow.Call(lok, "m_Button_DirLeft_Click", null, EventArgs.Empty);
					// Mouse down on the first function button, with that button as the sender,
					// switches function 0 on.
					MainWindow.Call(lok, "OnFuncButtonMouseDown", MainWindow.Get<object[]>(lok, "m_FuncButtons")[0], null);
				});
				// On failure, the message shows everything the server received.
				Assert.True(LocalServer.WaitFor(() => window.Server.HasReceived("set(1000,speed[6])")
					&& window.Server.HasReceived("set(1000,dir[1])") && window.Server.HasReceived("set(1000,func[0,1])")), string.Concat(window.Server.Received));

				// The active list's button stops it; so does the lok's own.
				window.Click("m_Button_ActiveLocStop");
				window.OnUi(() => MainWindow.Call(lok, "m_Button_Stop_Click", null, EventArgs.Empty));
				// Splitting on the request gives one more piece than there are matches, so 3
				// pieces means exactly two stops, one from each button.
				Assert.True(LocalServer.WaitFor(() => string.Concat(window.Server.Received).Split(new[] { "set(1000,stop)" }, StringSplitOptions.None).Length == 3));
			}
		}

		[Fact]
		public void LokSelectionDialog_OpensASingleWindowWhoseGaugeSetsTheSpeed()
		{
			using (MainWindow window = new MainWindow())
			{
				// The selection dialog is answered by choosing the list's second entry, locomotive
				// 1001.
				window.AnswerDialogs(dialog => MainWindow.Get<ListBox>(dialog, "m_ListBox").SelectedIndex = 1);

				window.Click("m_MenuItem_Anzeigen_LoksAuswahl");

				// Only the chosen locomotive enters the single-locomotive list.
				Assert.Equal(1001, window.Get<ArrayList>("m_SingleLoks").Cast<ECoSLok>().Single().ID);
				LokControl lok = (LokControl)window.Get<ArrayList>("m_SingleLokControls")[0];
				// A click right of the needle's pivot (59,67), up at y 30: forwards at speed 67.
				window.OnUi(() => MainWindow.Call(lok, "m_PictureBox_Gauge_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 100, 30, 0)));
				Assert.True(LocalServer.WaitFor(() => window.Server.HasReceived("set(1001,speed[67])")));
			}
		}

		[Fact]
		public void LokSelectionDialog_ListsBothLocomotivesThatShareAName()
		{
			using (MainWindow window = new MainWindow())
			{
				Socket station = MainWindow.Get<Socket>(MainWindow.Get<object>(window.Server, "m_Form"), "m_CommunicationSocket");
				// Renames 1001 to "BR 218", the name locomotive 1000 already has, so both entries
				// carry the same text.
				station.Send(Encoding.UTF8.GetBytes("<EVENT 1001>\r\nname[\"BR 218\"]\r\n<END 0 (OK)>\r\n"));
				Assert.True(LocalServer.WaitFor(() => window.Control.ECoSLokList.All(l => l.Description == "BR 218")));
				window.AnswerDialogs(dialog => MainWindow.Get<ListBox>(dialog, "m_ListBox").SelectedIndex = 1);

				window.Click("m_MenuItem_Anzeigen_LoksAuswahl");

				// Index 1 still yields 1001, so the dialog keeps two separate entries instead of
				// merging them by name.
				Assert.Equal(1001, window.Get<ArrayList>("m_SingleLoks").Cast<ECoSLok>().Single().ID);
			}
		}

		[Fact]
		public void AccessoryWindow_ShowsBothAccessoriesThatShareADescription()
		{
			// Both accessories are marked visible for the accessory window.
			using (MainWindow window = new MainWindow("[Root.Schaltartikel.20000]\r\nVisible=true\r\n[Root.Schaltartikel.20001]\r\nVisible=true\r\n"))
			{
				Socket station = MainWindow.Get<Socket>(MainWindow.Get<object>(window.Server, "m_Form"), "m_CommunicationSocket");
				// Gives 20001 the description that 20000 already has.
				station.Send(Encoding.UTF8.GetBytes("<EVENT 20001>\r\nname1[\"Weiche 1\"]\r\n<END 0 (OK)>\r\n"));
				Assert.True(LocalServer.WaitFor(() => window.Control.ECoSSchaltartikelList.All(s => s.Description == "Weiche 1")));

				window.Click("m_MenuItem_Anzeigen_Schaltartikel");

				SchaltartikelControl[] controls = window.Get<SchaltartikelControl[]>("m_SchaltartikelControls");
				// The IDs are sorted before comparing, because the window's order is not part of
				// the check.
				Assert.Equal(new[] { 20000, 20001 }, controls.Select(c => MainWindow.Get<ECoSSchaltartikel>(c, "m_ECoSSchaltartikel").ID).OrderBy(id => id));
			}
		}

		[Fact]
		public void AccessoryWindow_SwitchesTheAccessoryAndShowsItsState()
		{
			using (MainWindow window = new MainWindow("[Root.Schaltartikel.20001]\r\nVisible=true\r\n"))
			{
				window.Click("m_MenuItem_Anzeigen_Schaltartikel");
				SchaltartikelControl control = window.Get<SchaltartikelControl[]>("m_SchaltartikelControls").Single();

				// Mouse down on the second button asks the station for state 1.
				window.OnUi(() => MainWindow.Call(control, "m_Button_Func1_MouseDown", null, null));

				// The button turns red only once the station's state reaches the control, so the
				// test polls for it.
				Assert.True(LocalServer.WaitFor(() => MainWindow.Get<Button>(control, "m_Button_Func1").BackColor == Color.Red));
				Assert.True(window.Server.HasReceived("set(20001,state[1])"));
				// The other button stays in the neutral colour.
				Assert.Equal(Color.LightGray, MainWindow.Get<Button>(control, "m_Button_Func0").BackColor);
			}
		}

		[Fact]
		public void AccessoryWindow_ButtonOfARouteActivatesIt()
		{
			using (MainWindow window = new MainWindow("[Root.Schaltartikel.20001]\r\nVisible=true\r\n"))
			{
				Socket station = MainWindow.Get<Socket>(MainWindow.Get<object>(window.Server, "m_Form"), "m_CommunicationSocket");
				// Turns 20001 into a route by an event from the station.
				station.Send(Encoding.UTF8.GetBytes("<EVENT 20001>\r\ntype[ROUTE]\r\n<END 0 (OK)>\r\n"));
				Assert.True(LocalServer.WaitFor(() => window.Control.ECoSSchaltartikelList[1].Type == "ROUTE"));
				window.Click("m_MenuItem_Anzeigen_Schaltartikel");
				SchaltartikelControl control = window.Get<SchaltartikelControl[]>("m_SchaltartikelControls").Single();

				// For a route, the first button is the one that activates it and sends state 1.
				window.OnUi(() => MainWindow.Call(control, "m_Button_Func0_MouseDown", null, null));

				Assert.True(LocalServer.WaitFor(() => window.Server.HasReceived("set(20001,state[1])")));
			}
		}

		[Fact]
		public void S88Window_ShowsTheModulesPortsAndFollowsAStateEvent()
		{
			using (MainWindow window = new MainWindow("[Root.S88.100]\r\nVisible=true\r\n"))
			{
				window.Click("m_MenuItem_Anzeigen_S88");
				S88Control control = window.Get<S88Control[]>("m_S88Controls").Single();

				// The station reports ports 1 and 3 occupied.
				Socket station = MainWindow.Get<Socket>(MainWindow.Get<object>(window.Server, "m_Form"), "m_CommunicationSocket");
				// 0x0005 sets bits 0 and 2, which the window shows on its 1-based port buttons 1
				// and 3.
				station.Send(Encoding.UTF8.GetBytes("<EVENT 100>\r\nstate[0x0005]\r\n<END 0 (OK)>\r\n"));

				Func<int, Color> port = n => MainWindow.Get<Button>(control, "m_Button_Func" + n).BackColor;
				Assert.True(LocalServer.WaitFor(() => port(1) == Color.LightGreen && port(3) == Color.LightGreen));
				Assert.Equal(Color.LightGray, port(2));
				// The module reports 16 ports.
				Assert.Equal(16, window.Control.ECoSS88List.Single().Ports);
			}
		}

		[Fact]
		public void SwitchesWindow_ShowsTheVirtualSwitchStates()
		{
			using (MainWindow window = new MainWindow())
			{
				window.Click("m_MenuItem_Anzeigen_Schalter");
				SchalterControl control = window.Get<SchalterControl[]>("m_SchalterControls")[0];

				// Setting the state on the UI thread updates the control at once, so the asserts
				// below need no wait.
				window.OnUi(() => window.Control.ECoSSchalterList[1].State = 1);

				// Switch index 1 is shown on button 2; button 1, for switch 0, stays grey.
				Assert.Equal(Color.LightGray, MainWindow.Get<Button>(control, "m_Button_Func1").BackColor);
				Assert.Equal(Color.LightGreen, MainWindow.Get<Button>(control, "m_Button_Func2").BackColor);
			}
		}

		[Fact]
		public void Exit_SwitchesTheFunctionsOffButLeavesTheSpeedAsConfigured()
		{
			// With these keys, closing switches functions off but sends no stop.
			using (MainWindow window = new MainWindow("StopOnExit=false\r\nDeactivateFunctionsOnExit=true\r\n"))
			{
				ECoSLok lok = window.Control.ECoSLokList[0];
				window.OnUi(() =>
				{
					lok.Speed = 30;
					lok.Functions[0].Setting = true;
				});
				// Waiting until the station has confirmed both changes means the speed is 30 on
				// both sides before closing.
				Assert.True(LocalServer.WaitFor(() => window.Server.HasReceived("set(1000,func[0,1])") && lok.Speed == 30));
				// Closing asks for confirmation; the answerer presses Yes.
				window.AnswerDialogs();

				CancelEventArgs closing = new CancelEventArgs();
				// Calling the Closing handler with our own event args lets the test read whether
				// the close was cancelled.
				window.OnUi(() => MainWindow.Call(window.Window, "ElbeVel_Closing", null, closing));

				Assert.False(closing.Cancel);
				Assert.False(window.Connected);
				// The station has answered everything sent before the connection closed.
				Assert.Equal(0, window.Control.CGCom.SendBufferLength);
				// Function 0 is switched off immediately before the locomotive is released.
				Assert.True(window.Server.HasReceived("set(1000,func[0,0])release(1000,control)"), string.Concat(window.Server.Received));
				// StopOnExit=false means no zero speed is ever sent.
				Assert.False(window.Server.HasReceived("speed[0]"));
			}
		}
	}
}
