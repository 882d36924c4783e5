/*
 * Tears down the main window's link to the central station and the windows built on it, and drives
 * the station's web interface over HTTP for reset, configuration backup, restore and firmware
 * upload. ECOS_Deinit unhooks event handlers, disposes sound objects, child windows and
 * single-locomotive windows, and, only while a connection exists, releases the view and shuts down
 * CGControl. Init_Lokomotive builds one of six locomotive group windows from a sorted locomotive
 * list and per-locomotive visibility settings, and DeInit_Lokomotive removes it; both keep the six
 * menu check marks in step with m_LokControlForm. Single-locomotive windows live in three parallel
 * lists that are filled and emptied at the same index. Each of the four HTTP helpers takes the
 * station address from the connection settings, switches to the local host when LocalConnection is
 * set, and shows the result or the exception text in a message box.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ControlGui;
using ECoSControl;
using ECoSObj;
using ECosMisc;
using Ralranor.Log;
using System.IO;
using System.Text;
using System.Net;

namespace ECoSControlGui
	{
	public partial class ECoSControlGui : Form
		{
		/// <summary>
		/// Returns true when the teardown ran to the end and false when any step threw; the
		/// exception is logged. The init button is disabled while the work runs and is enabled
		/// again in finally on both paths.
		/// </summary>
		private bool ECOS_Deinit()
			{
			try
				{
				m_Logger.AddFormat(LogLevel.Info, "Deinitialisierung wird gestartet", "ECOS_Deinit", new object[0]);
				Cursor.Current = Cursors.WaitCursor;
				m_Button_Init.Enabled = false;
				// Internal handlers are detached first, so that no event fired during teardown
				// reaches controls that are about to be disposed.
				OnCentralNameRefreshInternal -= OnCentralNameRefreshInternalVoid;
				OnLokStartStopInternal -= ECoSControlGui_OnLokStartStopInternal;
				m_Label_LocalConnection.Visible = false;
				if (m_JoystickControl != null)
					{
					m_JoystickControl.OnJoystickStateChangedInternal -= m_JoystickControl_OnJoystickStateChangedInternal;
					OnJoystickChangedEventInternalVoid -= ECoSControlGui_OnJoystickChangedEventInternalVoid;
					}
				// The active-locomotive list and its counter are reset here, so they start empty
				// on the next initialisation.
				m_ComboBox_ActiveLocomotives.Items.Clear();
				m_Label_ActiveLocomotives_Count.Text = "0";
				// Each sound profile is disposed, but the list itself is kept; null entries are
				// skipped.
				if (m_SoundProfiles != null)
					{
					foreach (SoundProfile soundProfile in m_SoundProfiles)
						{
						if (soundProfile != null) soundProfile.Dispose();
						}
					}
				if (m_SoundDevice != null)
					{
					m_SoundDevice.Dispose();
					m_SoundDevice = null;
					}
				// Switch data goes before the windows that show it; the loops then close all six
				// locomotive groups, five crane windows and five track-plan windows, with
				// shutdown=true.
				DeInitSchalter();
				DeInitSchaltbedingungen();
				for (int n = 0; n < 6; n++)
					{
					if (m_LokControlForm[n] != null) DeInit_Lokomotive(n, true);
					}
				if (m_KeyboardInputForm != null) DeInit_KeyboardInput(true);
				if (m_SchaltartikelControlForm != null) DeInit_Schaltartikel(true);
				if (m_S88ControlForm != null) DeInit_S88(true);
				if (m_SchalterControlForm != null) DeInit_Schalter(true);
				if (m_DrehscheibeControlForm != null) DeInit_Drehscheibe(true);
				for (int n = 0; n < 5; n++)
					{
					if (m_KranControlForm[n] != null) DeInit_Kran(n, true);
					}
				for (int n = 0; n < 5; n++)
					{
					if (m_GleisplanForm[n] != null) DeInit_Gleisplan(n, true);
					}
				if (m_VerbindungslogForm != null)
					{
					m_VerbindungslogForm.Dispose();
					m_VerbindungslogForm = null;
					// The menu check mark is read from the field just set to null, so it always
					// ends up unchecked here.
					m_MenuItem_Anzeigen_Verbindungslog.Checked = m_VerbindungslogForm != null;
					}
				if (m_ECoSScreenForm != null)
					{
					m_ECoSScreenForm.Dispose();
					m_ECoSScreenForm = null;
					m_MenuItem_Anzeigen_ECoSScreen.Checked = m_ECoSScreenForm != null;
					}
				// DeInit_Single_Lokomotive(0, ...) removes entry 0 from m_SingleLoks, so each pass
				// shortens the list and the loop ends once it is empty. The menu entry at position
				// 0 is removed and disposed in the same pass, so the menu stays aligned with the
				// list.
				if (m_SingleLoks != null)
					{
					while (m_SingleLoks.Count > 0)
						{
						DeInit_Single_Lokomotive(0, true);
						var menuItem = (MenuItem) m_MenuSingleLokControl[0];
						m_MenuSingleLokControl.Remove(menuItem);
						menuItem.Dispose();
						}
					}
				if (ECOS_Connected() == true) // nur aktiv corden wenn auch eine Connection besteht
					{
					// Station events are detached before the release request and DeInit, so that
					// callbacks arriving during shutdown are no longer handled.
					OnStatusChangedInternal -= OnStatusChangedInternalVoid;
					OnIdleChangedInternal -= OnIdleChangedInternalVoid;
					OnButtonStateChangedInternal -= OnButtonStateChangedInternalVoid;
	
					CGControl.OnStatusChanged -= OnStatusChanged;
					CGControl.OnLokStartStopInfo -= OnLokStartStopInfo;
					CGControl.OnObjektStateChangedInfo -= OnObjektStateChangedInfo;

					// The view release is queued on the connection before CGControl.DeInit(false)
					// closes it.
					CGControl.CGCom.AddRequest(1, "release", new[] {"view"});
					if (CGControl != null)
						{
						CGControl.CGCom.OnErrorInfo -= OnErrorInfo;
						CGControl.CGCom.OnBasisInfo -= OnBasisInfo;
						CGControl.CGCom.OnEachInfo -= OnEachInfo;
						CGControl.CGCom.OnLokManagerInfo -= OnLokManagerInfo;
						CGControl.CGCom.OnSchaltartikelManagerInfo -= OnSchaltartikelManagerInfo;
						CGControl.CGCom.OnS88ManagerInfo -= OnS88ManagerInfo;
						CGControl.CGCom.OnObjectInfo -= OnObjectInfo;
						CGControl.CGCom.OnIdleChanged -= OnIdleChanged;
						// The idle indicator is hidden only on this path; without a connection it
						// keeps its current visibility.
						CGControl.DeInit(false);
						m_PictureBox_Idle.Visible = false;
						}
					}
				m_Logger.AddFormat(LogLevel.Info, "Deinitialisierung erfolgreich", "ECOS_Deinit", new object[0]);
				return true;
				}
			catch (Exception ex)
				{
				m_Logger.AddException(LogLevel.Error, ex);
				return false;
				}
			finally
				{
				m_Button_Init.Enabled = true;
				Cursor.Current = Cursors.Default;
				}
			}

		/// <summary>
		/// Accepts m_OptionFlags only when its last byte matches a checksum built from the other
		/// three, and otherwise resets it to 0. The checksum is 23 XOR (b0+14) XOR (b1+139) XOR
		/// (b2+7) on the bytes in BitConverter's machine byte order. With b0, b1 and b2 all 0 this
		/// gives 23^14 = 25, 25^139 = 146 and 146^7 = 149, so b3 must be 149. The sums can exceed
		/// 255 (b1+139 reaches 394), and then no byte can match, so the flags are reset.
		/// </summary>
		private void Parse_Option_Flags()
			{
			byte[] aktBytes = System.BitConverter.GetBytes(m_OptionFlags);
			// A conversion that does not yield exactly four bytes resets the flags as well.
			if (aktBytes.Length == 4)
				{
				int chkSum = 23;
				chkSum ^= aktBytes[0] + 14;
				chkSum ^= aktBytes[1] + 139;
				chkSum ^= aktBytes[2] + 7;
				if (chkSum == aktBytes[3])		// gültiger fFlag
					{}							// nichts zu tun
				else
					{
					m_OptionFlags = 0;
					}
				}
			else
				{
				m_OptionFlags = 0;
				}

			if (m_OptionFlags == 0)
				{
				aktBytes = new byte[4];

				aktBytes[0] = (byte) 0x0;	// default wert
				aktBytes[1] = (byte) 0x0;
				aktBytes[2] = (byte) 0x0;
				aktBytes[3] = (byte) 0x0;
				}
			}

		/// <summary>
		/// The init button shows the plug image in flat style while connected and the unplug image
		/// in standard style otherwise. The stop button is enabled only while connected, and
		/// CGControl.Stopped is read only on that path. When stopped the button is flat and shows
		/// the stop image; otherwise it is standard and shows the go image.
		/// </summary>
		private void OnButtonStateChangedInternalVoid()
			{
			m_Button_Init.Image = ((ECOS_Connected()) ?
                ElbeVel.ResourceHelper.GetResourceImage("global_plug.png") : 
                ElbeVel.ResourceHelper.GetResourceImage("global_unplug.png"));
			m_Button_Init.FlatStyle = ((ECOS_Connected()) ? FlatStyle.Flat : FlatStyle.Standard);
			if (ECOS_Connected())
				{
                m_Button_Stop.FlatStyle = (CGControl.Stopped ? FlatStyle.Flat : FlatStyle.Standard);
                m_Button_Stop.Image = CGControl.Stopped ? 
                    ElbeVel.ResourceHelper.GetResourceImage("global_stop.png") : 
                    ElbeVel.ResourceHelper.GetResourceImage("global_go.png");
				m_Button_Stop.Enabled = true;
				}
			else
				{
				m_Button_Stop.FlatStyle = FlatStyle.Standard;
				m_Button_Stop.Enabled = false;
				}
			}

		private void SetButtonStats()
			{
			// While OnButtonStateChangedInternal holds its handler (from ECOS_Init until ECOS_Deinit),
			// the update is marshalled onto the UI thread with Invoke; otherwise it runs directly on
			// the calling thread.
			if (OnButtonStateChangedInternal != null)
				{
				Invoke(OnButtonStateChangedInternal, null);
				}
			else OnButtonStateChangedInternalVoid();
			}

		/// <summary>
		/// Sends a GET to the station's reset page. Success is reported as soon as GetResponse
		/// returns; the body is not read. An HTTP error status or a network failure arrives as an
		/// exception and is shown as a communication error.
		/// </summary>
		private void Zentrale_Reset()
			{
			WebRequest webRequest;
			WebResponse webResponse = null;
			// The wait cursor is restored in finally, whatever the outcome, and the response is
			// closed there so its connection is freed.
			Cursor.Current = Cursors.WaitCursor;
			try
				{
				string url = $"http://{Konfiguration.KonfigVerbindung.GetValueString("IP", "192.168.0.102")}/cgi-bin/reset";
				if (Konfiguration.KonfigVerbindung.GetValueBoolean("LocalConnection"))
					{
					url = $"http://{"127.0.0.1"}/cgi-bin/reset";
					}
				webRequest = WebRequest.Create(url);
				webResponse = webRequest.GetResponse();
				MessageBox.Show(string.Format(Localization.GetString("Reset wurde erfolgreich an die {0} gesendet."), m_CentralName));
				}
			catch (Exception ex)
				{
				MessageBox.Show(ex.Message, Localization.GetString("Kommunikationsfehler"));
				}
			finally
				{
				if (webResponse != null)
					{
					webResponse.Close();
					}
				Cursor.Current = Cursors.Default;
				}
			}

		/// <summary>
		/// Downloads the station configuration and writes it to a file the user picks. The response
		/// stays open while the save dialog is shown, and cancelling the dialog writes nothing.
		/// </summary>
		private void Zentrale_Backup()
			{
			WebRequest webRequest;
			WebResponse webResponse = null;
			Stream stream = null;
			Cursor.Current = Cursors.WaitCursor;
			try
				{
				string url = $"http://{Konfiguration.KonfigVerbindung.GetValueString("IP", "192.168.0.102")}/cgi-bin/stconfig?lang=de";
				if (Konfiguration.KonfigVerbindung.GetValueBoolean("LocalConnection"))
					{
					url = $"http://{"127.0.0.1"}/cgi-bin/stconfig?lang=de";
					}
				webRequest = WebRequest.Create(url);
				webResponse = webRequest.GetResponse();
				stream = webResponse.GetResponseStream();
				if (stream != null)
					{
					m_SaveFileDialog = new SaveFileDialog();
					m_SaveFileDialog.InitialDirectory = m_ProgPath;
					m_SaveFileDialog.Title = Localization.GetString("Backup-Datei");
					m_SaveFileDialog.Filter = Localization.GetString("Backup-Datei") + "|*.*";
					if (m_SaveFileDialog.ShowDialog() == DialogResult.OK)
						{
						int size = 0;
						using (var stream1 = new FileStream(m_SaveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
							{
							byte[] buffer;
							int n;
							// Copies in chunks of up to 1024 bytes until Read returns 0, adding
							// each count to size. For a 2500-byte reply a typical run reads 1024,
							// 1024, 452 and then 0, giving size 2500; a short read only adds a
							// pass.
							do
								{
								buffer = new byte[1024];
								n = stream.Read(buffer, 0, buffer.Length);
								size += n;
								if (n > 0) stream1.Write(buffer, 0, n);
								} while (n != 0);

							MessageBox.Show(string.Format
							                	(
							                		Localization.GetString("Die Konfiguration der {0} wurde in Datei {1} mit {2} Bytes gespeichert."),
							                		m_CentralName,
							                		m_SaveFileDialog.FileName,
							                		size));
							}
						}
					}
				else
					{
					MessageBox.Show(string.Format(Localization.GetString("Es wurden keine Daten von der {0} empfangen."), m_CentralName));
					}
				}
			catch (Exception ex)
				{
				MessageBox.Show(ex.Message, Localization.GetString("Kommunikationsfehler"));
				}
			finally
				{
				if (webResponse != null)
					{
					webResponse.Close();
					}
				// The dialog field is disposed and set to null on every path, so no later call
				// finds a stale dialog.
				if (m_SaveFileDialog != null)
					{
					m_SaveFileDialog.Dispose();
					m_SaveFileDialog = null;
					}
				Cursor.Current = Cursors.Default;
				}
			}

		/// <summary>
		/// Uploads a saved configuration file to the station as a multipart/form-data POST. Nothing
		/// is sent when the user cancels or the file no longer exists.
		/// </summary>
		private void Zentrale_Restore()
			{
			WebRequest webRequest;
			WebResponse webResponse = null;
			Cursor.Current = Cursors.WaitCursor;
			try
				{
				m_OpenFileDialog = new OpenFileDialog();
				m_OpenFileDialog.InitialDirectory = m_ProgPath;
				m_OpenFileDialog.Title = Localization.GetString("Backup-Datei");
				m_OpenFileDialog.Filter = Localization.GetString("Backup-Datei") + "|*.*";
				if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
					{
					if (File.Exists(m_OpenFileDialog.FileName))
						{
						using (var fileStream = new FileStream(m_OpenFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
							{
							// The whole file is loaded into memory, because its length has to go
							// into ContentLength before the request stream is opened.
							var buffer = new byte[fileStream.Length];
							fileStream.Read(buffer, 0, buffer.Length);

							string url = $"http://{Konfiguration.KonfigVerbindung.GetValueString("IP", "192.168.0.102")}/cgi-bin/rsconfig";
							if (Konfiguration.KonfigVerbindung.GetValueBoolean("LocalConnection"))
								{
								url = $"http://{"127.0.0.1"}/cgi-bin/rsconfig";
								}
							webRequest = WebRequest.Create(url);
							webRequest.Method = "POST";
							((HttpWebRequest) webRequest).Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/xaml+xml, application/vnd.ms-xpsdocument, application/x-ms-xbap, application/x-ms-application, */*";
							((HttpWebRequest) webRequest).Referer = "http://192.168.0.20/de/page5.shtml";
							((HttpWebRequest) webRequest).KeepAlive = true;
							((HttpWebRequest) webRequest).ServicePoint.Expect100Continue = false;
							// These headers and the ones above make the request look like a
							// browser form post.
							webRequest.Headers.Add("Accept_Language", "de");
							webRequest.Headers.Add("Accept-Encoding", "gzip, deflate");
							webRequest.Headers.Add("Cache-Control", "no-cache");
							webRequest.Headers.Add("UA-CPU", "x86");
							((HttpWebRequest) webRequest).UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727; .NET CLR 3.0.04506.30)";

							// The boundary marks the start and the end of the single file part in
							// the body.
							string boundary = "---------------------------7d722225300f4";
							webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);

							// The form field name and the full local path of the file go into the
							// part header.
							string contentDisposition = string.Format("form-data; name=\"{0}\"; ", "uploaded_file") + "filename=\"" + m_OpenFileDialog.FileName + "\"";
							string contentType = "application/octet-stream";
							string strHeader = string.Format("--{0}\r\nContent-Disposition: {1}\r\nContent-Type: {2}\r\n\r\n", boundary, contentDisposition, contentType);
							string endBoundary = string.Format("\r\n--{0}--\r\n", boundary);
							// The header is counted in characters, and Encoding.ASCII later writes
							// exactly one byte per character, so the count matches the bytes
							// written. The closing boundary is 4 + 40 + 4 = 48 characters, so a
							// 1000-byte file plus a 200-character header gives 1248.
							webRequest.ContentLength = strHeader.Length + buffer.Length + endBoundary.Length;

							// The body is written as header part, raw file bytes and closing
							// boundary; any other order or a missing piece would not match
							// ContentLength or the multipart format.
							Stream stream = webRequest.GetRequestStream();
							if (stream != null)
								{
								byte[] aTempArray = Encoding.ASCII.GetBytes(strHeader);
								stream.Write(aTempArray, 0, aTempArray.Length);
								stream.Write(buffer, 0, buffer.Length);
								aTempArray = Encoding.ASCII.GetBytes(endBoundary);
								stream.Write(aTempArray, 0, aTempArray.Length);
								stream.Close();
								}

							// Reading the response is what actually waits for the station to
							// accept the upload; only then is success reported.
							webResponse = webRequest.GetResponse();
							MessageBox.Show(string.Format("Die Konfiguration aus {0} wurde an die {1} übertragen.",
							                              m_OpenFileDialog.FileName,
							                              m_CentralName));
							}
						}
					}
				}
			catch (Exception ex)
				{
				MessageBox.Show(ex.Message, Localization.GetString("Kommunikationsfehler"));
				}
			finally
				{
				if (webResponse != null)
					{
					webResponse.Close();
					}
				if (m_OpenFileDialog != null)
					{
					m_OpenFileDialog.Dispose();
					m_OpenFileDialog = null;
					}
				Cursor.Current = Cursors.Default;
				}
			}

		/// <summary>
		/// Same multipart POST as the restore, but it sends the chosen firmware file to the
		/// station's upload page. The closing message tells the user to wait for the update to
		/// start on the station.
		/// </summary>
		private void Zentrale_Update()
			{
            WebRequest webRequest;
			WebResponse webResponse = null;
			Cursor.Current = Cursors.WaitCursor;
			try
				{
				m_OpenFileDialog = new OpenFileDialog();
				m_OpenFileDialog.InitialDirectory = m_ProgPath;
				m_OpenFileDialog.Title = Localization.GetString("Firmware-Datei");
				m_OpenFileDialog.Filter = Localization.GetString("Firmware-Datei") + "|*.*";
				if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
					{
					if (File.Exists(m_OpenFileDialog.FileName))
						{
						using (var fileStream = new FileStream(m_OpenFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
							{
							var buffer = new byte[fileStream.Length];
							fileStream.Read(buffer, 0, buffer.Length);

							// The address is resolved only after the file has been read, so a
							// cancelled dialog or a missing file makes no network call.
							string url = $"http://{Konfiguration.KonfigVerbindung.GetValueString("IP", "192.168.0.102")}/cgi-bin/upload";
							if (Konfiguration.KonfigVerbindung.GetValueBoolean("LocalConnection"))
								{
								url = $"http://{"127.0.0.1"}/cgi-bin/upload";
								}
							webRequest = WebRequest.Create(url);
							webRequest.Method = "POST";
							((HttpWebRequest) webRequest).Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/xaml+xml, application/vnd.ms-xpsdocument, application/x-ms-xbap, application/x-ms-application, */*";
							((HttpWebRequest) webRequest).Referer = "http://192.168.0.20/de/page5.shtml";
							((HttpWebRequest) webRequest).KeepAlive = true;
							((HttpWebRequest) webRequest).ServicePoint.Expect100Continue = false;
							webRequest.Headers.Add("Accept_Language", "de");
							webRequest.Headers.Add("Accept-Encoding", "gzip, deflate");
							webRequest.Headers.Add("Cache-Control", "no-cache");
							webRequest.Headers.Add("UA-CPU", "x86");
							((HttpWebRequest) webRequest).UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727; .NET CLR 3.0.04506.30)";

							string boundary = "---------------------------7d722225300f4";
							webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);

							string contentDisposition = string.Format("form-data; name=\"{0}\"; ", "uploaded_file") + "filename=\"" + m_OpenFileDialog.FileName + "\"";
							string contentType = "application/octet-stream";
							string strHeader = string.Format("--{0}\r\nContent-Disposition: {1}\r\nContent-Type: {2}\r\n\r\n", boundary, contentDisposition, contentType);
							string endBoundary = string.Format("\r\n--{0}--\r\n", boundary);
							// Same length rule as the restore: header and closing boundary
							// characters each become one ASCII byte.
							webRequest.ContentLength = strHeader.Length + buffer.Length + endBoundary.Length;

							Stream stream = webRequest.GetRequestStream();
							if (stream != null)
								{
								byte[] aTempArray = Encoding.ASCII.GetBytes(strHeader);
								stream.Write(aTempArray, 0, aTempArray.Length);
								stream.Write(buffer, 0, buffer.Length);
								aTempArray = Encoding.ASCII.GetBytes(endBoundary);
								stream.Write(aTempArray, 0, aTempArray.Length);
								stream.Close();
								}

							// As in restore, the response is read and closed in finally; an unclosed one
							// keeps its connection, and later requests to the station wait for it.
							webResponse = webRequest.GetResponse();
							MessageBox.Show(string.Format("Die Firmware aus {0} wurde an die {1} übertragen.\r\nBitte warten Sie einen Momont ab, bis das Update startet.\r\nBitte folgen Sie den Anweisungen auf dem Bildschirm.",
							                              m_OpenFileDialog.FileName,
							                              m_CentralName));
							}
						}
					}
				}
			catch (Exception ex)
				{
				MessageBox.Show(ex.Message, Localization.GetString("Kommunikationsfehler"));
				}
			finally
				{
				if (webResponse != null)
					{
					webResponse.Close();
					}
				if (m_OpenFileDialog != null)
					{
					m_OpenFileDialog.Dispose();
					m_OpenFileDialog = null;
					}
				Cursor.Current = Cursors.Default;
				}
			}

		private void DeInitSchalter()
			{
			}

		/// <summary>
		/// Builds the locomotive group window with index index (0 to 5). It returns true without
		/// doing anything when the station lists no locomotives or the window is already open. It
		/// returns false only when an exception is thrown, and returns true even when no locomotive
		/// is marked visible and no window is made.
		/// </summary>
		private bool Init_Lokomotive(int index)
			{
			if (CGControl.ECoSLokList.Length == 0) return true;
			if (m_LokControlForm[index] != null) return true;
			try
				{
				var sorted_Loks = new ECoSLok[CGControl.ECoSLokList.Length];
				// The group is recorded as shown before it is built, so the setting stays true
				// even if building fails or nothing is visible.
				Konfiguration.KonfigWindows.SetValue($"Lok_{index}_Show", "true");
				// The sort mode is 0 for sorting by description; any other value sorts by address.
				// Each entry is a sort key followed by a space and the locomotive ID, so the ID
				// can be recovered after sorting.
				int sortoder = Konfiguration.GetValueInt("LokSortierung");
				var sortList = new ArrayList();
				if (sortoder == 0) // nach Bezeichnung
					{
					foreach (ECoSLok lok in m_ECoSControl.ECoSLokList)
						{
						sortList.Add($"{lok.Description} {lok.ID}");
						}
					}
				else // nach Adresse
					{
					foreach (ECoSLok lok in m_ECoSControl.ECoSLokList)
						{
						// The address is scaled by 100 and a multi-traction entry gets one less,
						// so it sorts just before a single locomotive with the same address.
						// Address 3 gives 0000000300, and a multi-traction at 3 gives 0000000299.
						// Padding to ten digits makes string order follow numeric order.
						int addr = lok.IsMultiTraktion ? lok.Address * 100 - 1 : lok.Address * 100;
						sortList.Add($"{addr.ToString().PadLeft(10, '0')} {lok.ID}");
						}
					}
				sortList.Sort();
				int index2 = 0;
				foreach (string val in sortList)
					{
					try
						{
						int aktID = -1;
						if (val.LastIndexOf(" ") > -1)
							{
							// The substring starts at the last space, which Int32.Parse ignores as
							// leading whitespace, so a key such as "0000000300 1005" yields 1005.
							aktID = Int32.Parse(val.Substring(val.LastIndexOf(" ")));
							}
						foreach (ECoSLok lok in m_ECoSControl.ECoSLokList)
							{
							if (lok.ID == aktID)
								{
								// index2 only moves on a match, so sorted_Loks is filled from the
								// front in sorted order.
								sorted_Loks[index2] = lok;
								index2++;
								break;
								}
							}
						}
					catch (Exception) { }
					}

				// The first pass only counts locomotives with Visible_{index} set, so the control
				// array can be given its exact size. The second pass fills it, and both passes
				// must use the same test.
				int aktCount = 0;

				foreach (ECoSLok aktLok in sorted_Loks)
					{
					var cfgLoks = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, aktLok.ID.ToString());
					if (cfgLoks.GetValueBoolean($"Visible_{index}"))
						{
						aktCount++;
						}
					}

				if (aktCount > 0)
					{
					m_LokControlForm[index] = new LokControlForm(m_Konfiguration.KonfigWindows, index);
					m_LokControlForm[index].MdiParent = this;
					m_LokControlForm[index].Text = m_Konfiguration.GetValueString($"Lok_Gruppe_{index}_Name", $"Lok Gruppe {index + 1}");
					m_LokControls[index] = new LokControl[aktCount];

					bool bUntereinander = m_Konfiguration.GetValueBoolean($"LokUntereinander{index}");
					aktCount = 0;
					int wert = 0;
					foreach (ECoSLok aktLok in sorted_Loks)
						{
						var cfgLoks = new Konfiguration(m_Konfiguration.KonfigLok.RootKey, aktLok.ID.ToString());
						if (cfgLoks.GetValueBoolean($"Visible_{index}"))
							{
							m_LokControls[index][aktCount] = new LokControl(m_Logger, DataDirectoryLokBilder,
							                                                DataDirectoryLokFunktionBilder, m_ECoSControl,
							                                                aktLok, Konfiguration);
							m_LokControls[index][aktCount].OnJoystickFocusChanged += ECoSControlGui_OnJoystickFocusChangedEvent;
							// With LokUntereinander set, the controls are stacked downward;
							// otherwise they are placed side by side, each with a 15-pixel gap.
							// Three controls 200 pixels high sit at y = 0, 215 and 430.
							if (bUntereinander)
								{
								m_LokControls[index][aktCount].Location = new Point(0, wert);
								wert += m_LokControls[index][aktCount].Size.Height + 15;
								}
							else
								{
								m_LokControls[index][aktCount].Location = new Point(wert, 0);
								wert += m_LokControls[index][aktCount].Size.Width + 15;
								}
							m_LokControlForm[index].Controls.Add(m_LokControls[index][aktCount]);
							aktCount++;
							}
						}

					// The window position defaults to 0,0 and the size to 100 by 100 when nothing
					// is stored.
					int posX = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{index}_X");
					int posY = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{index}_Y");
					int sizeW = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{index}_W", 100);
					int sizeH = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{index}_H", 100);

					m_LokControlForm[index].Size = new Size(sizeW, sizeH);
					m_LokControlForm[index].Location = new Point(posX, posY);
					m_LokControlForm[index].Show();
					// The stored size is applied again after Show, so it is the size that remains
					// once the MDI child is displayed.
					m_LokControlForm[index].Size = new Size(sizeW, sizeH);
					}
				}
			catch (Exception)
				{
				return false;
				}
			finally
				{
				// The six check marks are set in finally from the array, so they match the open
				// windows even when building failed.
				m_MenuItem_Anzeigen_Loks1.Checked = m_LokControlForm[0] != null;
				m_MenuItem_Anzeigen_Loks2.Checked = m_LokControlForm[1] != null;
				m_MenuItem_Anzeigen_Loks3.Checked = m_LokControlForm[2] != null;
				m_MenuItem_Anzeigen_Loks4.Checked = m_LokControlForm[3] != null;
				m_MenuItem_Anzeigen_Loks5.Checked = m_LokControlForm[4] != null;
				m_MenuItem_Anzeigen_Loks6.Checked = m_LokControlForm[5] != null;
				}
			return true;
			}

		/// <summary>
		/// Closes locomotive group index and disposes its controls. With shutdown=false the group
		/// is recorded as hidden; with shutdown=true the Show setting is left as it was.
		/// </summary>
		private void DeInit_Lokomotive(int index, bool shutdown)
			{
			if (m_LokControlForm[index] == null) return;
			try
				{
				if (!shutdown) Konfiguration.KonfigWindows.SetValue($"Lok_{index}_Show", "false");
				foreach (LokControl lokControl in m_LokControls[index])
					{
					if (lokControl != null)
						{
						lokControl.OnJoystickFocusChanged -= ECoSControlGui_OnJoystickFocusChangedEvent;
						lokControl.Dispose();
						}
					}
				}
			catch (Exception ex)
				{
				m_Logger.AddException(LogLevel.Error, ex);
				}
			finally
				{
				// The window is disposed and cleared in finally, so a failure while disposing
				// controls still removes it and updates the menu.
				m_LokControlForm[index].Dispose();
				m_LokControlForm[index] = null;

				m_MenuItem_Anzeigen_Loks1.Checked = m_LokControlForm[0] != null;
				m_MenuItem_Anzeigen_Loks2.Checked = m_LokControlForm[1] != null;
				m_MenuItem_Anzeigen_Loks3.Checked = m_LokControlForm[2] != null;
				m_MenuItem_Anzeigen_Loks4.Checked = m_LokControlForm[3] != null;
				m_MenuItem_Anzeigen_Loks5.Checked = m_LokControlForm[4] != null;
				m_MenuItem_Anzeigen_Loks6.Checked = m_LokControlForm[5] != null;
				}
			}

		/// <summary>
		/// Opens a window for a single locomotive. It adds one entry to each of the three parallel
		/// lists in the same call, so they share an index. Window settings are keyed by the
		/// locomotive ID, and the size falls back to the form's own size. It returns false only
		/// when an exception is thrown.
		/// </summary>
		private bool Init_Single_Lokomotive(int index, ECoSLok lok)
			{
			if (CGControl.ECoSLokList.Length == 0) return true;
			try
				{
				Konfiguration.KonfigWindows.SetValue($"Lok_{lok.ID}_Single", "true");
				LokControlForm lokControlForm = new LokControlForm(Konfiguration.KonfigWindows, index + 5, lok.ID);
				LokControl lokControl = new LokControl(m_Logger, DataDirectoryLokBilder,
				                                       DataDirectoryLokFunktionBilder, m_ECoSControl, lok, Konfiguration);
				lokControl.OnJoystickFocusChanged += ECoSControlGui_OnJoystickFocusChangedEvent;
				m_SingleLokControls.Add(lokControl);
				lokControlForm.Controls.Add(lokControl);
				lokControlForm.MdiParent = this;
				lokControlForm.Text = lok.Description;
				m_SingleLokControlForms.Add(lokControlForm);
				m_SingleLoks.Add(lok);

				int posX = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{lok.ID}_X");
				int posY = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{lok.ID}_Y");
				int sizeW = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{lok.ID}_W", lokControlForm.Width);
				int sizeH = m_Konfiguration.KonfigWindows.GetValueInt($"Lok_{lok.ID}_H", lokControlForm.Height);

				lokControlForm.Size = new Size(sizeW, sizeH);
				lokControlForm.Location = new Point(posX, posY);
				lokControlForm.Show();
				}
			catch (Exception)
				{
				return false;
				}
			return true;
			}

		/// <summary>
		/// Removes the entry at index from all three parallel lists, so later entries move down by
		/// one; ECOS_Deinit relies on this when it always removes index 0. With shutdown=false the
		/// window is recorded as closed in the settings.
		/// </summary>
		private void DeInit_Single_Lokomotive(int index, bool shutdown)
			{
			if (m_SingleLokControlForms[index] == null) return;
			try
				{
				var ecosLok = (ECoSLok) m_SingleLoks[index];
				var lokControlForm = (LokControlForm) m_SingleLokControlForms[index];

				if (!shutdown) Konfiguration.KonfigWindows.SetValue($"Lok_{ecosLok.ID}_Single", "false");
				m_SingleLoks.RemoveAt(index);
				((LokControl) m_SingleLokControls[index]).OnJoystickFocusChanged -= ECoSControlGui_OnJoystickFocusChangedEvent;
				m_SingleLokControls.RemoveAt(index);
				lokControlForm.Dispose();
				m_SingleLokControlForms.RemoveAt(index);
				}
			catch (Exception ex)
				{
				m_Logger.AddException(LogLevel.Error, ex);
				}
			}
		}
	}
