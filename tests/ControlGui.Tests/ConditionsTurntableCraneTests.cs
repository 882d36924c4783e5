/*
 * Drives the main window from the test thread through its menu items and form controls, then
 * checks what results: text in schaltbed.ini, requests the local server has recorded, control
 * values and message box texts. The class fixture builds one MainWindow that every test here
 * shares, so rules, open windows and control values left by one test are seen by the next; tests
 * close their forms, delete rules they add and undo the simulated joystick. Control access goes
 * through OnUi, or through OnUiLater where the click opens a message box that the test then finds
 * with WaitForForm and closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ECoSControlGui;
using ECoSObj;
using ElbeVel;
using Microsoft.DirectX.DirectInput;
using Xunit;

namespace ControlGui.Tests
{
	/// <summary>
	/// Built once for the class and disposed after its last test, so every test here works on the
	/// same MainWindow.
	/// </summary>
	public sealed class ConditionsTurntableCraneFixture : IDisposable
	{
		public ConditionsTurntableCraneFixture()
		{
			Main = new MainWindow();
		}

		public MainWindow Main { get; private set; }

		public void Dispose()
		{
			Main.Dispose();
		}
	}

	/// <summary>
	/// Switching conditions, turntable, crane, help and the TCP load test, each started from the
	/// main window's menu against CGServer's request handling.
	/// </summary>
	[Collection("ControlGui main window")]
	public class ConditionsTurntableCraneTests : IClassFixture<ConditionsTurntableCraneFixture>
	{
		private readonly MainWindow m_Main;

		public ConditionsTurntableCraneTests(ConditionsTurntableCraneFixture fixture)
		{
			m_Main = fixture.Main;
		}

		/// <summary>
		/// Polls until the server has recorded exactly this request text; the tests assert the
		/// result, so a request that never arrives fails once WaitFor gives up.
		/// </summary>
		private bool Received(string request)
		{
			return LocalServer.WaitFor(() => m_Main.Server.HasReceived(request));
		}

		[Fact]
		public void Schaltbedingung_SavedToSchaltbedIni_SwitchesTheActionWhenTheWatchedAccessoryChanges()
		{
			ECoSSchaltartikel weiche = m_Main.Control.ECoSSchaltartikelList[0];
			ECoSSchaltartikel signal = m_Main.Control.ECoSSchaltartikelList[1];
			SchaltbedingungenForm form = m_Main.ClickFor<SchaltbedingungenForm>("m_MenuItem_Konfiguration_Schaltbedingungen");
			m_Main.OnUi(() =>
			{
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Name").Text = "Weiche folgt Signal";
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Wenn_Objekt1").SelectedItem = signal;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Wenn_Zustand1").SelectedItem = 1;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Dann_Objekt1").SelectedItem = weiche;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Dann_Zustand1").SelectedItem = 1;
			});
			// OK saves and confirms in a message box.
			Button ok = MainWindow.Get<Button>(form, "m_Button_Ok");
			m_Main.OnUiLater(() => ok.PerformClick());
			Form confirmation = m_Main.WaitForForm<Form>(f => f.GetType().Name == "MessageBoxForm");
			Assert.NotNull(confirmation);
			m_Main.OnUi(() => confirmation.Close());
			m_Main.OnUi(() => form.Close());

			// The rule is stored by object ID: the watched signal (list index 1) as wenn1ID 20001,
			// the switched turnout (index 0) as dann1ID 20000.
			string ini = File.ReadAllText(Path.Combine(m_Main.DataDirectory, "Konfiguration", "schaltbed.ini"));
			Assert.Contains("wenn1ID=20001", ini);
			Assert.Contains("dann1ID=20000", ini);
			Assert.Contains("Anzahl=1", ini);

			// The user switches the signal; the condition switches the turnout.
			signal.State = 1;
			Assert.True(Received("set(20000,state[1])"));
		}

		[Fact]
		public void Schaltbedingung_EditedWithARowLackingItsState_StaysInTheList()
		{
			ECoSSchaltartikel weiche = m_Main.Control.ECoSSchaltartikelList[0];
			ECoSSchaltartikel signal = m_Main.Control.ECoSSchaltartikelList[1];
			SchaltbedingungenForm form = m_Main.ClickFor<SchaltbedingungenForm>("m_MenuItem_Konfiguration_Schaltbedingungen");
			// The form's private rule list is read so the test can check whether the edited rule
			// is still in it.
			System.Collections.ArrayList rules = MainWindow.Get<System.Collections.ArrayList>(form, "m_Schaltbedingungen");
			// Each of the buttons pressed here is expected to answer with a message box; press
			// fails if none appears and closes it otherwise.
			Action<string> press = button =>
			{
				m_Main.OnUiLater(() => MainWindow.Get<Button>(form, button).PerformClick());
				Form message = m_Main.WaitForForm<Form>(f => f.GetType().Name == "MessageBoxForm");
				Assert.NotNull(message);
				m_Main.OnUi(() => message.Close());
			};
			m_Main.OnUi(() =>
			{
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Name").Text = "Signal folgt Weiche";
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Wenn_Objekt1").SelectedItem = weiche;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Wenn_Zustand1").SelectedItem = 1;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Dann_Objekt1").SelectedItem = signal;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Dann_Zustand1").SelectedItem = 1;
			});
			press("m_Button_Ok");
			// Single throws unless exactly one rule has this name, which also catches a duplicate
			// left by an earlier run of the shared window.
			Schaltbedingung rule = (Schaltbedingung)m_Main.OnUi(() => rules.Cast<Schaltbedingung>().Single(r => r.Name == "Signal folgt Weiche"));

			// The rule is edited: a second condition gets an object but no state, so OK reports an error.
			m_Main.OnUi(() =>
			{
				// Choosing the rule by name loads it; the second condition then gets an object,
				// and SelectedIndex -1 leaves it without a state.
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Name").SelectedItem = rule;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Wenn_Objekt2").SelectedItem = signal;
				MainWindow.Get<ComboBox>(form, "m_ComboBox_Wenn_Zustand2").SelectedIndex = -1;
			});
			press("m_Button_Ok");
			// Membership is read before the delete and asserted only after cleanup, so a failing
			// check still leaves the list and the form as the other tests expect.
			bool kept = (bool)m_Main.OnUi(() => rules.Contains(rule));
			// The rule is deleted again, as the other tests expect only their own rules.
			press("m_Button_Delete");
			m_Main.OnUi(() => form.Close());
			Assert.True(kept);
		}

		[Fact]
		public void Drehscheibe_SettingsDialogAddresses_TurningToATrackSendsItsCommands()
		{
			DrehscheibeEinstellungForm settings = m_Main.ClickFor<DrehscheibeEinstellungForm>("m_MenuItem_Konfiguration_Drehscheibe");
			m_Main.OnUi(() =>
			{
				// The track boxes are zero-based, so index 11 holds the address of track 12.
				MainWindow.Get<TextBox>(settings, "m_TextBox_Turn").Text = "12";
				MainWindow.Get<TextBox[]>(settings, "m_TextBox_Gleis")[11].Text = "DCC22g";
				MainWindow.Get<Button>(settings, "m_Button_OK").PerformClick();
			});
			// OK only hides the dialog, so the test waits for Visible to turn false before opening
			// the turntable.
			Assert.True(LocalServer.WaitFor(() => !(bool)m_Main.OnUi(() => settings.Visible)));

			m_Main.Click("m_MenuItem_Anzeigen_Drehscheibe");
			DrehscheibeControlForm turntable = m_Main.Get<DrehscheibeControlForm>("m_DrehscheibeControlForm");
			m_Main.OnUi(() =>
			{
				// The mouse over track 12 (near the top of the ring), then a click, then "Drehen".
				MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, 82, 8, 0);
				MainWindow.Call(turntable, "m_PictureBox_MouseMove", null, mouse);
				MainWindow.Call(turntable, "m_PictureBox_MouseDown", null, mouse);
				MainWindow.Call(turntable, "m_Button_Turn_Click", null, EventArgs.Empty);
			});
			// The test expects two requests to object 11: the address DCC22g entered for track 12,
			// and DCC12r built from the Turn field's value 12.
			Assert.True(Received("set(11,switch[DCC22g])"));
			Assert.True(Received("set(11,switch[DCC12r])"));
		}

		[Fact]
		public void Kran_SettingsDialogLocomotives_MoveFromTheSlidersAndTheJoystick()
		{
			KranEinstellungForm settings = m_Main.ClickFor<KranEinstellungForm>("m_MenuItem_Konfiguration_KranEinstellung_Kran1");
			m_Main.OnUi(() =>
			{
				MainWindow.Get<ComboBox>(settings, "m_ComboBox_LokBruecke").SelectedIndex = 2;	// V 100 (1001)
				MainWindow.Get<ComboBox>(settings, "m_ComboBox_LokHaus").SelectedIndex = 1;		// BR 218 (1000), with F0 and F1
				MainWindow.Get<ComboBox[]>(settings, "m_ComboBox_Joystick")[0].SelectedIndex = 1;	// X axis moves the bridge
				MainWindow.Get<ComboBox[]>(settings, "m_ComboBox_Function")[1].SelectedItem = "F1";	// movement 2 switches F1
				MainWindow.Get<ComboBox>(settings, "m_ComboBox_F0Joystick").SelectedItem = "Button1";
				MainWindow.Get<Button>(settings, "m_Button_OK").PerformClick();
			});
			// Waits until OK has hidden the dialog, so the crane window opens with the new
			// locomotive choices.
			Assert.True(LocalServer.WaitFor(() => !(bool)m_Main.OnUi(() => settings.Visible)));

			m_Main.Click("m_MenuItem_Anzeigen_Kransteuerung_Kran1");
			KranControlForm crane = m_Main.Get<KranControlForm[]>("m_KranControlForm")[0];
			// Slider 2 drives locomotive 1000 at speed 30 and, by the F1 choice above, switches
			// its F1 on.
			m_Main.OnUi(() => MainWindow.Get<ScrollBar>(crane, "m_ScrollbarMove2").Value = 30);
			Assert.True(Received("set(1000,func[1,1])"));
			Assert.True(Received("set(1000,speed[30])"));

			// The joystick button hands the stick to the crane; X at 100 is 60 past the dead zone.
			m_Main.OnUi(() => MainWindow.Call(crane, "Button_Joystick_Click", null, EventArgs.Empty));
			try
			{
				// A dead zone of 40 leaves 100 − 40 = 60 as the speed of the bridge locomotive,
				// 1001.
				Manager.SetSimulatedState(100, 0, 0, 0, 0, 0, 0, 0, 0);
				Assert.True(Received("set(1001,speed[60])"));
				Assert.True(Received("set(1000,func[0,1])"));
			}
			finally
			{
				// The simulated stick is reset even after a failed assertion, so later tests
				// sharing the window don't see it.
				Manager.ResetSimulatedState();
			}
		}

		[Fact]
		public void Kran_MovingSlider2WhileSlider3IsSet_KeepsSlider2()
		{
			// The second crane window is index 1 in the form array; the finally clicks the same
			// menu item again so later tests find that window as before.
			m_Main.Click("m_MenuItem_Anzeigen_Kransteuerung_Kran2");
			KranControlForm crane = m_Main.Get<KranControlForm[]>("m_KranControlForm")[1];
			try
			{
				ScrollBar move2 = MainWindow.Get<ScrollBar>(crane, "m_ScrollbarMove2");
				ScrollBar move3 = MainWindow.Get<ScrollBar>(crane, "m_ScrollbarMove3");
				m_Main.OnUi(() => move3.Value = 20);
				m_Main.OnUi(() => move2.Value = 30);
				// Both values are read in one UI call; the test expects slider 3 back at 0 once
				// slider 2 is moved to 30.
				Assert.Equal(new[] { 30, 0 }, m_Main.OnUi(() => new[] { move2.Value, move3.Value }));
			}
			finally
			{
				m_Main.Click("m_MenuItem_Anzeigen_Kransteuerung_Kran2");
			}
		}

		[Fact]
		public void Hilfe_ShowsTheVersion()
		{
			HelpForm help = m_Main.ClickFor<HelpForm>("m_MenuItem_Hilfe");
			Assert.NotNull(help);
			Assert.StartsWith("Version ", (string)m_Main.OnUi(() => MainWindow.Get<Label>(help, "m_Label_Version").Text));
			m_Main.OnUi(() => MainWindow.Get<Button>(help, "m_Button_Close").PerformClick());
		}

		[Fact]
		public void Lasttest_QueriesEveryObjectTenTimesAndReportsTheAnswers()
		{
			m_Main.Click("menuItem3");
			// Ten rounds of: the station's status, two locomotives, two accessories, one S88 module.
			Form report = m_Main.WaitForForm<Form>(f => f.GetType().Name == "MessageBoxForm" && f.Text == "Lasttest");
			Assert.NotNull(report);
			// Ten rounds of six queries make 60 requests, and the report's text must start with 60
			// sent and 60 answered.
			Assert.StartsWith("60 Anfragen gesendet, 60 Antworten", MainWindow.Get<string>(report, "msgbox_text"));
			// The report is closed through its own Invoke, which runs the call on the thread that
			// owns the form.
			report.Invoke(new Action(() => report.Close()));
		}
	}
}
