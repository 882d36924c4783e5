using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ECosMisc;
using Xunit;

namespace ControlGui.Tests
{
	/// <summary>
	/// The command station's web jobs as the menus run them (Zentrale_* behind the Zentrale menu
	/// items, ECoSScreenForm as the Anzeigen menu opens it), against the web stand-in.
	/// </summary>
	public class Jobs10WebJobsTests
	{
		private static ElbeVel.ECoSScreenForm ShowScreen(ECoSControlGui.ECoSControlGui form)
		{
			var konfig = (ECoSControlGui.Konfiguration)typeof(ECoSControlGui.ECoSControlGui)
				.GetProperty("Konfiguration", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
			var screen = new ElbeVel.ECoSScreenForm("Zentrale", konfig.KonfigWindows, konfig.KonfigVerbindung.GetValueString("IP", "192.168.0.102"));
			screen.Show();
			return screen;
		}

		[Fact]
		public void Screen_ShowsTheStationsPicture()
		{
			using (var host = new Jobs10Host(true))
			{
				Color pixel = Color.Empty;
				host.Run(form =>
				{
					using (var screen = ShowScreen(form))
					{
						var picture = (Bitmap)((PictureBox)Jobs10Host.Field(screen, "m_PictureBox")).Image;
						pixel = picture == null ? Color.Empty : picture.GetPixel(100, 150);
					}
				});
				Assert.Empty(host.Messages);
				Assert.Equal(Color.DarkSlateGray.ToArgb(), pixel.ToArgb());
			}
		}

		[Fact]
		public void Screen_StationStopped_ShowsTheErrorAndDoesNotRefresh()
		{
			using (var host = new Jobs10Host(false))
			{
				string caption = null;
				object refreshTimer = null;
				host.Run(form =>
				{
					caption = Localization.GetString("Kommunikationsfehler");
					using (var screen = ShowScreen(form))
						refreshTimer = Jobs10Host.Field(screen, "m_RefreshTimer");
				});
				Assert.StartsWith(caption + "|", Assert.Single(host.Messages));
				Assert.Null(refreshTimer);
			}
		}

		[Fact]
		public void Backup_WritesTheStationsConfigurationToTheChosenFile()
		{
			using (var host = new Jobs10Host(true))
			{
				host.FileName = Path.Combine(host.Folder, "backup.cfg");
				host.Run(form => Jobs10Host.Click(form, "m_MenuItem_Zentrale_Backup"));
				Assert.Equal(host.Station.Configuration, File.ReadAllBytes(host.FileName));
				Assert.Contains(host.FileName, Assert.Single(host.Messages));
			}
		}

		[Fact]
		public void Backup_StationStopped_ShowsTheErrorBeforeAnyDialog()
		{
			using (var host = new Jobs10Host(false))
			{
				string caption = null;
				host.FileName = Path.Combine(host.Folder, "backup.cfg");
				host.Run(form =>
				{
					caption = Localization.GetString("Kommunikationsfehler");
					Jobs10Host.Click(form, "m_MenuItem_Zentrale_Backup");
				});
				Assert.StartsWith(caption + "|", Assert.Single(host.Messages));
				Assert.False(File.Exists(host.FileName));
			}
		}

		[Fact]
		public void Restore_SendsTheChosenFileToTheStation()
		{
			using (var host = new Jobs10Host(true))
			{
				host.FileName = Path.Combine(host.Folder, "backup.cfg");
				byte[] backup = new byte[] { (byte)'[', (byte)'A', (byte)']', 13, 10, 0, 255, 128, 45, 45 };
				File.WriteAllBytes(host.FileName, backup);
				host.Run(form => Jobs10Host.Click(form, "m_MenuItem_Zentrale_Restore"));
				Assert.Equal(backup, host.Station.Configuration);
				Assert.Contains(host.FileName, Assert.Single(host.Messages));
			}
		}

		[Fact]
		public void Reset_AnsweredYes_IsSentAndReported()
		{
			using (var host = new Jobs10Host(true))
			{
				string caption = null;
				host.Run(form =>
				{
					caption = Localization.GetString("Kommunikationsfehler");
					Jobs10Host.Click(form, "m_MenuItem_Zentrale_Reset");
				});
				Assert.Equal(1, host.Station.Resets);
				Assert.Equal(2, host.Messages.Count); // the question, then the report
				Assert.False(host.Messages[1].StartsWith(caption + "|"), host.Messages[1]);
			}
		}

		[Fact]
		public void Update_UploadsTheFirmwareWhole_AndLeavesNoConnectionBusy()
		{
			using (var host = new Jobs10Host(true))
			{
				host.FileName = Path.Combine(host.Folder, "firmware.bin");
				File.WriteAllBytes(host.FileName, Enumerable.Range(0, 100000).Select(i => (byte)(i * 7)).ToArray());
				// Each upload whose response stays open holds one of the two connections to the station.
				host.Run(form =>
				{
					for (int i = 0; i < 3; i++)
						Jobs10Host.Click(form, "m_MenuItem_Zentrale_Update");
				});
				Assert.Equal(3, host.Station.FirmwareUploads);
				Assert.All(host.Messages, m => Assert.Contains(host.FileName, m));
			}
		}
	}
}
