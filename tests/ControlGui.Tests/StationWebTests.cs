using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using CommandStationWeb;
using ECosMisc;
using Xunit;

namespace ControlGui.Tests
{
	/// <summary>
	/// The command station's web jobs as the menus run them (Zentrale_* behind the Zentrale menu
	/// items, ECoSScreenForm as the Anzeigen menu opens it), against the web stand-in on a free port,
	/// started by the tests that need it running. The main window is not connected (the jobs refuse
	/// to run then); its station address is "127.0.0.1:port", as the code builds its URLs as
	/// http://{IP}/cgi-bin/..., and it answers the message boxes and file dialogs.
	/// </summary>
	public sealed class StationWebTests : IDisposable
	{
		private readonly CommandStationWebServer m_Station;
		private readonly MainWindow m_Window;

		public StationWebTests()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			m_Station = new CommandStationWebServer(port);
			m_Window = new MainWindow("IP=127.0.0.1:" + port + "\r\n", connect: false);
			m_Window.AnswerDialogs();
		}

		public void Dispose()
		{
			m_Window.Dispose();
			m_Station.Dispose();
		}

		/// <summary>Shows the screen window as the Anzeigen menu does (on the UI thread).</summary>
		private ElbeVel.ECoSScreenForm ShowScreen()
		{
			ECoSControlGui.Konfiguration konfig = m_Window.Get<ECoSControlGui.Konfiguration>("Konfiguration");
			ElbeVel.ECoSScreenForm screen = new ElbeVel.ECoSScreenForm("Zentrale", konfig.KonfigWindows, konfig.KonfigVerbindung.GetValueString("IP", "192.168.0.102"));
			screen.Show();
			return screen;
		}

		[Fact]
		public void Screen_ShowsTheStationsPicture()
		{
			m_Station.Start();
			Color pixel = (Color)m_Window.OnUi(() =>
			{
				using (ElbeVel.ECoSScreenForm screen = ShowScreen())
				{
					Bitmap picture = (Bitmap)MainWindow.Get<PictureBox>(screen, "m_PictureBox").Image;
					return picture == null ? Color.Empty : picture.GetPixel(100, 150);
				}
			});
			Assert.Empty(m_Window.Messages);
			Assert.Equal(Color.DarkSlateGray.ToArgb(), pixel.ToArgb());
		}

		[Fact]
		public void Screen_StationStopped_ShowsTheErrorAndDoesNotRefresh()
		{
			object refreshTimer = m_Window.OnUi(() =>
			{
				using (ElbeVel.ECoSScreenForm screen = ShowScreen())
					return MainWindow.Get<object>(screen, "m_RefreshTimer");
			});
			Assert.StartsWith(m_Window.OnUi(() => Localization.GetString("Kommunikationsfehler")) + "|", Assert.Single(m_Window.Messages));
			Assert.Null(refreshTimer);
		}

		[Fact]
		public void Backup_WritesTheStationsConfigurationToTheChosenFile()
		{
			m_Station.Start();
			m_Window.FileName = Path.Combine(m_Window.DataDirectory, "backup.cfg");
			m_Window.Click("m_MenuItem_Zentrale_Backup");
			Assert.Equal(m_Station.Configuration, File.ReadAllBytes(m_Window.FileName));
			Assert.Contains(m_Window.FileName, Assert.Single(m_Window.Messages));
		}

		[Fact]
		public void Backup_StationStopped_ShowsTheErrorBeforeAnyDialog()
		{
			m_Window.FileName = Path.Combine(m_Window.DataDirectory, "backup.cfg");
			m_Window.Click("m_MenuItem_Zentrale_Backup");
			Assert.StartsWith(m_Window.OnUi(() => Localization.GetString("Kommunikationsfehler")) + "|", Assert.Single(m_Window.Messages));
			Assert.False(File.Exists(m_Window.FileName));
		}

		[Fact]
		public void Restore_SendsTheChosenFileToTheStation()
		{
			m_Station.Start();
			m_Window.FileName = Path.Combine(m_Window.DataDirectory, "backup.cfg");
			byte[] backup = new byte[] { (byte)'[', (byte)'A', (byte)']', 13, 10, 0, 255, 128, 45, 45 };
			File.WriteAllBytes(m_Window.FileName, backup);
			m_Window.Click("m_MenuItem_Zentrale_Restore");
			Assert.Equal(backup, m_Station.Configuration);
			Assert.Contains(m_Window.FileName, Assert.Single(m_Window.Messages));
		}

		[Fact]
		public void Reset_AnsweredYes_IsSentAndReported()
		{
			m_Station.Start();
			m_Window.Click("m_MenuItem_Zentrale_Reset");
			Assert.Equal(1, m_Station.Resets);
			Assert.Equal(2, m_Window.Messages.Count); // the question, then the report
			Assert.False(m_Window.Messages[1].StartsWith(m_Window.OnUi(() => Localization.GetString("Kommunikationsfehler")) + "|"), m_Window.Messages[1]);
		}

		[Fact]
		public void Update_UploadsTheFirmwareWhole_AndLeavesNoConnectionBusy()
		{
			m_Station.Start();
			m_Window.FileName = Path.Combine(m_Window.DataDirectory, "firmware.bin");
			File.WriteAllBytes(m_Window.FileName, Enumerable.Range(0, 100000).Select(i => (byte)(i * 7)).ToArray());
			// Each upload whose response stays open holds one of the two connections to the station.
			for (int i = 0; i < 3; i++)
				m_Window.Click("m_MenuItem_Zentrale_Update");
			Assert.Equal(3, m_Station.FirmwareUploads);
			Assert.All(m_Window.Messages, m => Assert.Contains(m_Window.FileName, m));
		}
	}
}
