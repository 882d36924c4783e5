/*
 * Tests the track plan windows through one shared main window, built by TrackPlanFixture from a
 * seeded data folder and kept for every test in the class. Each test opens a form from a menu
 * item, then reaches its private controls and handlers by name through MainWindow's Get, Call,
 * OnUi and OnUiLater. It checks the results in three places: the requests the server received,
 * pixels of the drawn symbols, and the plan files written to the data folder. State reported back
 * by the station arrives later, so checks poll with LocalServer.WaitFor instead of asserting at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ControlGui;
using ECoSObj;
using ElbeVel;
using Ralranor.Io;
using Xunit;

namespace ControlGui.Tests
{
	/// <summary>
	/// The main window connected to CGServer's request handling, its data folder holding a track
	/// plan (level 1: a turnout on accessory 20000 and S88 port 1, a straight on S88 port 2), an old
	/// binary plan for level 4, and the background colour of level 1.
	/// </summary>
	public sealed class TrackPlanFixture : IDisposable
	{
		/// <summary>
		/// A colour that no default is likely to match, so the panel check in the first test shows
		/// the configured value was applied; tests compare it by ToArgb because Color equality also
		/// compares whether a colour is named.
		/// </summary>
		internal static readonly Color Background = Color.FromArgb(200, 220, 240);

		public TrackPlanFixture()
		{
			// The configuration stores the colour as its signed ToArgb integer. The lambda is
			// given the data folder path and seeds it with the plan files.
			Main = new MainWindow("[Root.Windows]\r\nGP1BackColor=" + Background.ToArgb() + "\r\n", data =>
			{
				Directory.CreateDirectory(Path.Combine(data, "Gleisplan"));
				// Object_0 is the turnout (Type 3) at 50/50 on accessory 20000 and port 1 of
				// module 100; Object_1 is a straight at 18/50 on port 2. The binary records below
				// are a turnout at 20/40 with accessory 20000, module 100, port 1, and a type 7
				// piece at 52/40 with switch 100000 and S88 ID -1.
				File.WriteAllText(Path.Combine(data, "Gleisplan", "gleisp_1.ini"),
					"[Allgemein]\r\nAnzahl=2\r\n" +
					"[Object_0]\r\nID=0\r\nType=3\r\nX=50\r\nY=50\r\nSchaltartikelID=20000\r\nS88ID=100\r\nS88Port=1\r\n" +
					"[Object_1]\r\nID=1\r\nType=0\r\nX=18\r\nY=50\r\nS88ID=100\r\nS88Port=2\r\n");
				// Records of ten ints: ID, Type, X, Y, RotateFlip, accessory (or switch) ID, Invers, direct address, S88 ID, S88 port.
				using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(data, "Konfiguration", "gleisplan_4.ini"))))
					foreach (int value in new[] { 0, 3, 20, 40, 0, 20000, 0, -1, 100, 1, 1, 7, 52, 40, 0, 100000, 0, -1, -1, 0 })
						writer.Write(value);
			});
			// Waits until the server has filled both lists and every entry carries its details (a
			// Name1 on each accessory, 16 ports on each module), so no test sees a half-loaded
			// list; the result is not checked here.
			LocalServer.WaitFor(() => Main.Control != null && Main.Control.ECoSSchaltartikelList != null && Main.Control.ECoSS88List != null
				&& Main.Control.ECoSSchaltartikelList.All(s => s.Name1 != null) && Main.Control.ECoSS88List.All(s => s.Ports == 16));
			// The track plan editors ask whether to save on closing.
			Main.AnswerDialogs();
		}

		public MainWindow Main { get; private set; }

		public void Dispose()
		{
			Main.Dispose();
		}
	}

	/// <summary>
	/// Sharing the collection name with the other main-window tests keeps xUnit from running them
	/// in parallel with these.
	/// </summary>
	[Collection("ControlGui main window")]
	public class TrackPlanTests : IClassFixture<TrackPlanFixture>
	{
		private readonly MainWindow m_Main;

		public TrackPlanTests(TrackPlanFixture fixture)
		{
			m_Main = fixture.Main;
		}

		/// <summary>
		/// Reads from the symbol's BackgroundImage on the UI thread and casts it to Bitmap.
		/// </summary>
		private Color Pixel(GleisplanControl con, int x, int y)
		{
			return (Color)m_Main.OnUi(() => ((Bitmap)con.Picture.BackgroundImage).GetPixel(x, y));
		}

		private void Press(Control picture)
		{
			// Calls OnMouseDown directly with a left press at 5/5, so the window needs neither
			// focus nor a real screen position.
			m_Main.OnUi(() => MainWindow.Call(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
		}

		[Fact]
		public void TrackPlan_ClickSwitchesTheAccessoryAndTheSymbolFollows_S88Shows()
		{
			// Menu item Gleisplan1 opens the form with m_FormIndex 0, and Gleisplan2 the one with
			// index 1; the predicate picks the right window.
			GleisplanForm form = m_Main.ClickFor<GleisplanForm>("m_MenuItem_Anzeigen_Gleisplan1", f => MainWindow.Get<int>(f, "m_FormIndex") == 0);
			Panel panel = MainWindow.Get<Panel>(form, "m_Panel1");
			GleisplanControl turnout = (GleisplanControl)m_Main.OnUi(() => panel.Controls.OfType<GleisplanControl>().Single(c => c.Type == 3));
			Assert.Equal(TrackPlanFixture.Background.ToArgb(), panel.BackColor.ToArgb());
			// The turnout at 50/50 must fall inside the panel's visible area, not be clipped.
			Assert.True(panel.DisplayRectangle.Contains(turnout.Bounds));
			// Placeholder symbols are filled green in accessory state 0 and red in state 1.
			Color[] fill = { Color.FromArgb(176, 224, 176), Color.FromArgb(224, 176, 176) };
			// The current state is read from the model so that the test holds whichever state the
			// server starts with.
			int state = turnout.SchaltArtikel.State;
			Assert.Equal(fill[state], Pixel(turnout, 16, 16));

			Press(turnout.Picture);
			// A press asks for the opposite state: from state 0 the request is
			// "set(20000,state[1])". The symbol changes colour only once the new state comes back.
			Assert.True(LocalServer.WaitFor(() => m_Main.Server.HasReceived("set(20000,state[" + (1 - state) + "])")));
			Assert.True(LocalServer.WaitFor(() => Pixel(turnout, 16, 16) == fill[1 - state]));

			// The S88 window sets the module's ports so; the station reports them back.
			m_Main.Control.ECoSS88List[0].State = 1;
			// The module State is a port bitmask: 1 sets only the lowest bit, port 1, which is the
			// turnout's contact, so its corner pixel turns dark red.
			Assert.True(LocalServer.WaitFor(() => Pixel(turnout, 0, 0) == Color.FromArgb(160, 32, 32)));
		}

		[Fact]
		public void TrackPlan_KeepsTheScaleChosenForTheLevel()
		{
			GleisplanForm form = m_Main.ClickFor<GleisplanForm>("m_MenuItem_Anzeigen_Gleisplan2", f => MainWindow.Get<int>(f, "m_FormIndex") == 1);
			m_Main.OnUi(() => MainWindow.Get<ComboBox>(form, "m_ComboBox_Scale").SelectedItem = "150");
			m_Main.Click("m_MenuItem_Anzeigen_Gleisplan2");
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => form.IsDisposed)));

			form = m_Main.ClickFor<GleisplanForm>("m_MenuItem_Anzeigen_Gleisplan2", f => MainWindow.Get<int>(f, "m_FormIndex") == 1);
			Panel panel = MainWindow.Get<Panel>(form, "m_Panel1");
			Assert.Equal("150", m_Main.OnUi(() => MainWindow.Get<ComboBox>(form, "m_ComboBox_Scale").Text));
			// At scale 150 the turnout stored at X 50 is shown at 50 × 150 / 100 = 75.
			Assert.Equal(75, m_Main.OnUi(() => panel.Controls.OfType<GleisplanControl>().Single(c => c.Type == 3).X));
		}

		[Fact]
		public void TrackPlanEditor_PlacesConfiguresRemovesAndSavesWhatTheViewShows()
		{
			GleisplanEditorForm editor = m_Main.ClickFor<GleisplanEditorForm>("m_MenuItem_GP_Editor_3");
			Panel toolbar = MainWindow.Get<Panel>(editor, "m_Toolbar_Panel");
			GleisplanControl tool = (GleisplanControl)m_Main.OnUi(() => toolbar.Controls.OfType<GleisplanControl>().Single(c => c.Type == 3));
			// Each press on the toolbar turnout places one new object, so m_Objects then holds two
			// turnouts in order of placement.
			Press(tool.Picture);
			Press(tool.Picture);
			ArrayList objects = MainWindow.Get<ArrayList>(editor, "m_Objects");
			GleisplanControl kept = (GleisplanControl)objects[0], removed = (GleisplanControl)objects[1];

			Press(kept.Picture);
			// Queued rather than awaited, so that the test thread is not held while the
			// configuration dialog is open; WaitForForm then finds the dialog.
			m_Main.OnUiLater(() => MainWindow.Get<MenuItem>(editor, "m_MenuItem_Konfiguration").PerformClick());
			GleisplanControlKonfigurationForm dialog = m_Main.WaitForForm<GleisplanControlKonfigurationForm>();
			m_Main.OnUi(() =>
			{
				ComboBox accessories = MainWindow.Get<ComboBox>(dialog, "m_ComboBox_Schaltartikel");
				accessories.SelectedItem = accessories.Items.Cast<ECoSSchaltartikel>().Single(s => s.ID == 20001);
				// Index 0 is the only module, ID 100, which the saved file is expected to name.
				MainWindow.Get<ComboBox>(dialog, "m_ComboBox_S88").SelectedIndex = 0;
				dialog.Close();
			});
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => dialog.IsDisposed)));
			// Completes the mouse gesture begun by the press before the next object is pressed.
			m_Main.OnUi(() => MainWindow.Call(editor, "m_Panel_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
			Press(removed.Picture);
			m_Main.OnUi(() => MainWindow.Get<MenuItem>(editor, "m_MenuItem_Loeschen").PerformClick());
			// Closing is queued because the editor asks whether to save; the fixture's
			// AnswerDialogs replies, and the failure text lists any messages shown.
			m_Main.OnUiLater(() => editor.Close());
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => editor.IsDisposed)), string.Join(" | ", m_Main.Messages));

			IniReader plan = new IniReader(Path.Combine(m_Main.DataDirectory, "Gleisplan", "gleisp_3.ini"), false);
			// Of the two placed turnouts only the configured one is left, with the accessory and
			// module chosen in the dialog.
			Assert.Equal("1", plan.GetKey("Allgemein", "Anzahl", ""));
			Assert.Equal(new[] { "3", "20001", "100" }, new[] { "Type", "SchaltartikelID", "S88ID" }.Select(k => plan.GetKey("Object_0", k, "")));

			GleisplanForm form = m_Main.ClickFor<GleisplanForm>("m_MenuItem_Anzeigen_Gleisplan3", f => MainWindow.Get<int>(f, "m_FormIndex") == 2);
			// The plan button shows the level on m_Panel3, which then holds only the object linked
			// to 20001.
			m_Main.OnUi(() => MainWindow.Get<Button>(form, "m_Button_Plan3").PerformClick());
			Panel panel = MainWindow.Get<Panel>(form, "m_Panel3");
			Assert.Equal(new[] { 20001 }, m_Main.OnUi(() => panel.Controls.OfType<GleisplanControl>().Select(c => c.SchaltArtikel.ID).ToArray()));
		}

		[Fact]
		public void TrackPlanEditor_SwitchChosenAfterAnAccessory_IsKept()
		{
			GleisplanEditorForm editor = m_Main.ClickFor<GleisplanEditorForm>("m_MenuItem_GP_Editor_5");
			Panel toolbar = MainWindow.Get<Panel>(editor, "m_Toolbar_Panel");
			GleisplanControl tool = (GleisplanControl)m_Main.OnUi(() => toolbar.Controls.OfType<GleisplanControl>().Single(c => c.Type == 3));
			Press(tool.Picture);
			GleisplanControl turnout = (GleisplanControl)MainWindow.Get<ArrayList>(editor, "m_Objects")[0];
			Press(turnout.Picture);
			m_Main.OnUiLater(() => MainWindow.Get<MenuItem>(editor, "m_MenuItem_Konfiguration").PerformClick());
			GleisplanControlKonfigurationForm dialog = m_Main.WaitForForm<GleisplanControlKonfigurationForm>();
			m_Main.OnUi(() =>
			{
				ComboBox accessories = MainWindow.Get<ComboBox>(dialog, "m_ComboBox_Schaltartikel");
				accessories.SelectedItem = accessories.Items.Cast<ECoSSchaltartikel>().Single(s => s.ID == 20001);
				// The switch is chosen after the accessory; the test checks that this later choice
				// survives the dialog closing.
				MainWindow.Get<ComboBox>(dialog, "m_ComboBox_Schalter").SelectedIndex = 0;
				dialog.Close();
			});
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => dialog.IsDisposed)));
			// Read before the editor closes, but asserted only after it has closed, so that a
			// failure leaves no editor open.
			object chosen = m_Main.OnUi(() => turnout.Schalter);
			m_Main.OnUi(() => MainWindow.Call(editor, "m_Panel_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
			m_Main.OnUiLater(() => editor.Close());
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => editor.IsDisposed)), string.Join(" | ", m_Main.Messages));
			Assert.NotNull(chosen);
		}

		[Fact]
		public void OldBinaryTrackPlan_IsConvertedIntoTheGleisplanFolderOnConnect()
		{
			// Connecting has removed the binary file from Konfiguration and written its two
			// records as gleisp_4.ini, as the fixture's record layout shows.
			Assert.False(File.Exists(Path.Combine(m_Main.DataDirectory, "Konfiguration", "gleisplan_4.ini")));
			IniReader plan = new IniReader(Path.Combine(m_Main.DataDirectory, "Gleisplan", "gleisp_4.ini"), false);
			Assert.Equal("2", plan.GetKey("Allgemein", "Anzahl", ""));
			Assert.Equal(new[] { "20000", "100", "1" }, new[] { "SchaltartikelID", "S88ID", "S88Port" }.Select(k => plan.GetKey("Object_0", k, "")));
			Assert.Equal(new[] { "7", "52", "100000" }, new[] { "Type", "X", "SchalterID" }.Select(k => plan.GetKey("Object_1", k, "")));
		}

		[Fact]
		public void NewTrackPlanView_OpenedTwice_EachWindowCloses()
		{
			// Each click creates a new window held in the field gleisplanExForm; closing the first
			// must not take the second with it.
			m_Main.Click("menuItem2");
			GleisplanExForm first = m_Main.Get<GleisplanExForm>("gleisplanExForm");
			m_Main.Click("menuItem2");
			GleisplanExForm second = m_Main.Get<GleisplanExForm>("gleisplanExForm");
			m_Main.OnUi(() => first.Close());
			Assert.False((bool)m_Main.OnUi(() => second.IsDisposed));
			m_Main.OnUi(() => second.Close());
			Assert.True((bool)m_Main.OnUi(() => second.IsDisposed));
		}

		[Fact]
		public void NewTrackPlan_ObjectsAddedConnectedConfiguredSavedLoadedAndSwitched()
		{
			GleisplanExEditorForm editor = m_Main.ClickFor<GleisplanExEditorForm>("menuItem1");
			PictureBox plan = MainWindow.Get<PictureBox>(editor, "m_PictureBox_Plan");
			// Turns a grid cell into a point 5 pixels inside a 25-pixel cell, so cell 2/2 is at
			// 55/55. It moves the pointer there before clicking, and both are queued because a
			// click can open a form that holds the UI thread.
			Action<int, int, MouseButtons> click = (col, row, button) => m_Main.OnUiLater(() =>
			{
				MouseEventArgs at = new MouseEventArgs(button, 1, col * 25 + 5, row * 25 + 5, 0);
				MainWindow.Call(editor, "m_PictureBox_Plan_MouseMove", plan, at);
				MainWindow.Call(editor, "m_PictureBox_Plan_MouseClick", plan, at);
			});

			// A turnout from the catalogue at cell 2/2, then a piece that connects to its right side.
			click(2, 2, MouseButtons.Left);
			// A left click on an empty cell opens the catalogue, and picking the unrotated weiche2
			// closes it.
			GPObjectExCatalogForm catalog = m_Main.WaitForForm<GPObjectExCatalogForm>();
			m_Main.OnUi(() => MainWindow.Call(catalog, "con_OnClickEvent", catalog.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<GPObjectExControl>())
				.First(c => c.GPObject.Type.Identifier == "weiche2" && c.GPObject.Type.RotateFlip == RotateFlipType.RotateNoneFlipNone), EventArgs.Empty));
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => catalog.IsDisposed)));
			Assert.NotNull(m_Main.OnUi(() => catalog.SelectedObject.GetImage()));
			// A right click on the cell to the turnout's right builds the context menu of pieces
			// that can join it.
			click(3, 2, MouseButtons.Right);
			// Runs after the queued click: the context menu offers only pieces whose left side fits.
			var offered = (List<GPObjectExTypes>)m_Main.OnUi(() => new List<GPObjectExTypes>(MainWindow.Get<List<GPObjectExTypes>>(editor, "ListGPObjExTypes")));
			// At least one piece is offered, but not every type, so the offer is filtered.
			Assert.InRange(offered.Count, 1, GPObjectExTypes.GPObjects.Count - 1);
			// Every offered piece has Connection1 equal to 1 once its own rotation is applied.
			Assert.All(offered, t => Assert.Equal(1, t.Connections.RotateFlipConnections(t.RotateFlip).Connection1));
			m_Main.OnUi(() => MainWindow.Get<List<ToolStripItem>>(editor, "ListToolStripItem").First(i => i.Text == "gerade normal").PerformClick());

			// Properties: the turnout gets accessory 20000 and S88 port 1.
			List<GPObjectExControl> controls = MainWindow.Get<List<GPObjectExControl>>(editor, "GPObjectExControls");
			Assert.Equal(2, controls.Count);
			// In properties mode a click on a placed object opens its configuration form instead
			// of selecting it.
			m_Main.OnUi(() => MainWindow.Get<ToolStripButton>(editor, "m_ToolStripButton_Properties").PerformClick());
			m_Main.OnUiLater(() => MainWindow.Call(editor, "gpObjectExControl_OnClickEvent", controls[0], EventArgs.Empty));
			GPObjectExConfigurationForm properties = m_Main.WaitForForm<GPObjectExConfigurationForm>();
			m_Main.OnUi(() =>
			{
				ComboBox switching = MainWindow.Get<ComboBox>(properties, "m_ComboBox_Schaltung");
				switching.SelectedItem = switching.Items.OfType<ECoSSchaltartikel>().Single(s => s.ID == 20000);
				ComboBox s88 = MainWindow.Get<ComboBox>(properties, "m_ComboBox_S88_A");
				s88.SelectedItem = s88.Items.OfType<ECoSS88>().Single();
				MainWindow.Get<Button>(properties, "m_Button_OK").PerformClick();
			});
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => properties.IsDisposed)));
			m_Main.OnUiLater(() => editor.Close());
			Assert.True(LocalServer.WaitFor(() => (bool)m_Main.OnUi(() => editor.IsDisposed)), string.Join(" | ", m_Main.Messages));

			GleisplanExForm view = m_Main.ClickFor<GleisplanExForm>("menuItem2");
			GPObjectExControl turnout = (GPObjectExControl)m_Main.OnUi(() => MainWindow.Get<Panel>(view, "m_Panel").Controls.OfType<GPObjectExControl>().Single(c => c.GPObject.Schaltartikel != null));
			// Cell 2/2 of the 25-pixel grid gives the position 50/50.
			Assert.Equal(new[] { 50, 50, 100 }, new[] { turnout.GPObject.Left, turnout.GPObject.Top, turnout.GPObject.S88_A.S88.ID });
			ECoSSchaltartikel accessory = turnout.GPObject.Schaltartikel;
			int before = accessory.State;
			// SwitchState is the accessory state plus one: from state 0 it becomes 2, from state 1
			// it becomes 1, that is 2 - before.
			accessory.State = 1 - before;
			Assert.True(LocalServer.WaitFor(() => turnout.SwitchState == 2 - before));

			// Port 2 of the module is not the turnout's contact, port 1 is.
			ECoSS88 module = turnout.GPObject.S88_A.S88;
			bool port2Reported = false;
			// The event numbers ports from zero, so port 2 arrives as 1.
			module.OnStateChangedEx += (id, port, on) => port2Reported |= port == 1;
			// Mask 2 occupies only port 2, so the turnout's S88State stays 0; mask 3 adds port 1
			// and sets it to 1.
			module.State = 2;
			Assert.True(LocalServer.WaitFor(() => port2Reported));
			Assert.Equal(0, turnout.S88State);
			module.State = 3;
			Assert.True(LocalServer.WaitFor(() => turnout.S88State == 1));

			// A new mark keeps the symbol of the turnout's state and occupancy (from the symbol folder).
			string symbols = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ControlGui", "GPObjectEx");
			// The symbol file is named after the type identifier and the switch state, followed by
			// _1.
			string symbol = Path.Combine(symbols, string.Format("{0}_{1}_1.bmp", turnout.GPObject.Type.Identifier, turnout.SwitchState));
			Directory.CreateDirectory(symbols);
			using (Bitmap red = new Bitmap(25, 25))
			{
				using (Graphics g = Graphics.FromImage(red))
					g.Clear(Color.Red);
				red.Save(symbol, System.Drawing.Imaging.ImageFormat.Bmp);
			}
			try
			{
				// Setting MarkType makes the control load its symbol again, so the centre pixel
				// comes from the red file.
				Color shown = (Color)m_Main.OnUi(() => { turnout.MarkType = MarkTypes.Outer; return ((Bitmap)MainWindow.Get<PictureBox>(turnout, "m_PictureBox").Image).GetPixel(12, 12); });
				Assert.Equal(Color.Red.ToArgb(), shown.ToArgb());
			}
			finally
			{
				// The symbol folder lies in the machine-wide application data, so the file is
				// deleted even when the assertion fails.
				File.Delete(symbol);
			}
			m_Main.OnUi(() => view.Close());
		}
	}
}
