/*
 * Tests CGControl against a LocalServer that answers like a station built from INI text.
 * StationFixture connects one control that all tests of CGControlTests share. As a result, state
 * such as a changed speed carries from one test to the next, and handlers are removed again in
 * finally. CGControlConnectionTests build their own server and control for cases that end the
 * connection or leave it empty.
 */
using System;
using System.IO;
using System.Linq;
using ECoSControl;
using ECoSObj;
using Ralranor.Log;
using Xunit;

namespace ControlGui.Tests
{
	/// <summary>
	/// CGControl connected to CGServer's request handling, serving a localServer.ini of two
	/// locomotives, two accessories and one S88 module.
	/// </summary>
	public sealed class StationFixture : IDisposable
	{
		/// <summary>
		/// The sections list two locos (IDs 1000 and 1001), two accessories (20000 and 20001, both
		/// in state 0) and one S88 module (ID 100 with 16 ports). The tests expect these IDs, names
		/// and states.
		/// </summary>
		internal const string Ini =
			"[Allgemein]\r\nLok_Anzahl=2\r\nSchaltartikel_Anzahl=2\r\nS88_Anzahl=1\r\n" +
			"[Lok_0]\r\nAddress=3\r\nDescription=BR 218\r\nBackwards=0\r\nID=1000\r\nProtocol=DCC128\r\nSpeed=0\r\n" +
			"Funktion-Anzahl=2\r\nFunktion_0_ID=0\r\nFunktion_0_Setting=0\r\nFunktion_0_Symbol=3\r\nFunktion_0_Type=SWITCH\r\n" +
			"Funktion_1_ID=1\r\nFunktion_1_Setting=0\r\nFunktion_1_Symbol=4\r\nFunktion_1_Type=PULSE\r\n" +
			"[Lok_1]\r\nAddress=4\r\nDescription=V 100\r\nBackwards=0\r\nID=1001\r\nProtocol=MM28\r\nSpeed=0\r\nFunktion-Anzahl=0\r\n" +
			"[Artikel_0]\r\nAddress=1\r\nAddressExt=\r\nDuration=250\r\nID=20000\r\nMode=SWITCH\r\nName1=Weiche 1\r\nName2=\r\nName3=\r\nProtocol=DCC\r\nState=0\r\nSymbol=0\r\n" +
			"[Artikel_1]\r\nAddress=2\r\nAddressExt=\r\nDuration=250\r\nID=20001\r\nMode=SWITCH\r\nName1=Signal 2\r\nName2=\r\nName3=\r\nProtocol=DCC\r\nState=0\r\nSymbol=0\r\n" +
			"[S88_0]\r\nDescription=Modul 1\r\nID=100\r\nPorts=16\r\n";

		public StationFixture()
		{
			Server = new LocalServer(Ini);
			LokDirectory = Path.Combine(Path.GetTempPath(), "ControlGuiTestsLok");
			// CreateDirectory does nothing if the folder already exists, so repeated runs reuse
			// it.
			Directory.CreateDirectory(LokDirectory);
			Control = new CGControl(LokDirectory, new LogNull(), "127.0.0.1", Server.Port, false, false);
			string errorText;
			// The result and error text are kept for Init_ListsTheStationsObjectsWithTheirNames to
			// assert, instead of failing the fixture here.
			InitResult = Control.Init(out errorText, false, 3, 0, 0, 200);
			ErrorText = errorText;
			// The window waits the same way for the lists and the idle connection.
			LocalServer.WaitFor(() => Control.ECoSLokList != null && Control.ECoSSchaltartikelList != null
				&& Control.ECoSS88List != null && !Control.CGCom.Idle
				&& Control.ECoSLokList.All(l => l.Description != null)
				&& Control.ECoSSchaltartikelList.All(s => s.Name1 != null));
		}

		internal LocalServer Server { get; private set; }
		internal string LokDirectory { get; private set; }
		public CGControl Control { get; private set; }
		public bool InitResult { get; private set; }
		public string ErrorText { get; private set; }

		/// <summary>
		/// The control is deinitialised before the server it talks to is disposed.
		/// </summary>
		public void Dispose()
		{
			Control.DeInit(false);
			Server.Dispose();
		}
	}

	public class CGControlTests : IClassFixture<StationFixture>
	{
		private readonly StationFixture m_Station;

		public CGControlTests(StationFixture station)
		{
			m_Station = station;
		}

		[Fact]
		public void Init_ListsTheStationsObjectsWithTheirNames()
		{
			CGControl control = m_Station.Control;
			Assert.True(m_Station.InitResult, m_Station.ErrorText);
			// The sequences are compared in order, so the lists must follow the order of the INI
			// sections.
			Assert.Equal(new[] { 1000, 1001 }, control.ECoSLokList.Select(l => l.ID));
			Assert.Equal(new[] { "BR 218", "V 100" }, control.ECoSLokList.Select(l => l.Description));
			Assert.Equal(new[] { 20000, 20001 }, control.ECoSSchaltartikelList.Select(s => s.ID));
			Assert.Equal(new[] { "Weiche 1", "Signal 2" }, control.ECoSSchaltartikelList.Select(s => s.Name1));
			Assert.Equal(new[] { 100 }, control.ECoSS88List.Select(s => s.ID));
			// Ports is waited for because it may be set later than the list itself.
			Assert.True(LocalServer.WaitFor(() => control.ECoSS88List[0].Ports == 16));
			// Three virtual switches with these IDs are expected, although the INI lists none.
			Assert.Equal(new[] { 100000, 100001, 100002 }, control.ECoSSchalterList.Select(s => s.ID));
		}

		[Fact]
		public void LokSpeedChange_RaisesOnLokSpeedChangedInfo()
		{
			CGControl control = m_Station.Control;
			ECoSLok lok = control.ECoSLokList[0];
			int[] seen = null;
			// The handler captures the loco ID and the new speed, and ignores the old speed.
			CGControl.OnLokSpeedChangedInfoEvent handler = (id, speedOld, speedNew) => seen = new[] { id, speedNew };
			control.OnLokSpeedChangedInfo += handler;
			try
			{
				// Loco 0 is ID 1000 from the INI. Because the fixture is shared, its speed stays
				// 20 for later tests.
				lok.Speed = 20;
				Assert.True(LocalServer.WaitFor(() => seen != null && seen[1] == 20));
				Assert.Equal(1000, seen[0]);
			}
			finally
			{
				control.OnLokSpeedChangedInfo -= handler;
			}
		}

		[Fact]
		public void AccessorySwitch_RaisesOnObjektStateChangedInfo()
		{
			CGControl control = m_Station.Control;
			ECoSSchaltartikel schaltartikel = control.ECoSSchaltartikelList[1];
			int[] seen = null;
			// Only the first event is kept, so a later one cannot overwrite the old and new state
			// checked below.
			CGControl.OnObjektStateChangedInfoEvent handler = (id, stateOld, stateNew) => { if (seen == null) seen = new[] { id, stateOld, stateNew }; };
			control.OnObjektStateChangedInfo += handler;
			try
			{
				// The second accessory, ID 20001, starts in state 0, which is the old state
				// expected.
				schaltartikel.State = 1;
				Assert.True(LocalServer.WaitFor(() => seen != null));
				Assert.Equal(new[] { 20001, 0, 1 }, seen);
			}
			finally
			{
				control.OnObjektStateChangedInfo -= handler;
			}
		}
	}

	public class CGControlConnectionTests
	{
		[Fact]
		public void DeInit_StopOnExit_StopsTheLoksThenClosesTheConnection()
		{
			using (LocalServer server = new LocalServer(StationFixture.Ini))
			{
				// The first bool is true here, where the fixture passes false, and the test
				// expects DeInit to stop the locos because of it.
				CGControl control = new CGControl(Path.GetTempPath(), new LogNull(), "127.0.0.1", server.Port, true, false);
				string errorText;
				Assert.True(control.Init(out errorText, false, 0, 0, 0, 200), errorText);
				Assert.True(LocalServer.WaitFor(() => control.ECoSLokList != null && control.ECoSLokList[0].Description != null));
				ECoSLok lok = control.ECoSLokList[0];
				// A nonzero speed is set and confirmed first, so the stop sent on DeInit has
				// something to stop.
				lok.Speed = 30;
				Assert.True(LocalServer.WaitFor(() => lok.Speed == 30));

				control.DeInit(false);

				// stopOnExit: the lok is stopped (under control, released again) before CGCom stops
				Assert.False(control.CGCom.Started);
				// The expected text has the speed command for loco 1000 directly followed by its
				// release.
				Assert.True(LocalServer.WaitFor(() => server.HasReceived("set(1000,speed[0])release(1000,control)")), string.Concat(server.Received));
			}
		}

		[Fact]
		public void Init_StationWithoutObjects_GivesEmptyListsNotNull()
		{
			// The window waits until all three lists are set, so an empty answer must give an
			// empty list (and no object for the empty reply line).
			using (LocalServer server = new LocalServer("[Allgemein]\r\nLok_Anzahl=0\r\nSchaltartikel_Anzahl=0\r\nS88_Anzahl=0\r\n"))
			{
				CGControl control = new CGControl(Path.GetTempPath(), new LogNull(), "127.0.0.1", server.Port, false, false);
				string errorText;
				Assert.True(control.Init(out errorText, false, 0, 0, 0, 200), errorText);
				// DeInit runs in finally, so a failed assertion still closes the connection before
				// the server is disposed.
				try
				{
					Assert.True(LocalServer.WaitFor(() => control.ECoSLokList != null && control.ECoSSchaltartikelList != null && control.ECoSS88List != null));
					Assert.Empty(control.ECoSLokList);
					Assert.Empty(control.ECoSSchaltartikelList);
					Assert.Empty(control.ECoSS88List);
				}
				finally
				{
					control.DeInit(false);
				}
			}
		}
	}
}
