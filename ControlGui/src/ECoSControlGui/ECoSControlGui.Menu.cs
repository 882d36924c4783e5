/*
 * Handles the main form's menu commands: each handler checks the connection state, then either
 * toggles a tool window kept in a per-index slot array or opens a modal dialog and disposes it
 * afterwards. Most handlers need ECOS_Connected() to be true and otherwise show a localized prompt
 * with m_CentralName in its placeholder. Backup, restore, reset and update need the connection
 * closed instead. Dialogs that change settings, track plans or cranes are followed by a
 * DeInit/Init pair on the affected windows that are open, so those windows are rebuilt in place.
 * Closed windows stay closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Ralranor.Log;

using ECosMisc;
using ElbeVel;
using ControlGui;
using ECoSControl;



namespace ECoSControlGui
{
	public partial class ECoSControlGui : System.Windows.Forms.Form
	{
		// Events
		public event OnKeyboardInputEventInternal OnKeyboardInputEventInternalVoid
		{
			// Subscriptions are forwarded to onKeyboardInputInternal rather than to an implicit event field, so handlers
			// added here are only reached through that field.
			add { onKeyboardInputInternal += value; }
			remove { onKeyboardInputInternal -= value; }
		}

		#region Lokomotiven
		// Lokomotiven
		private void m_MenuItem_Anzeigen_Loks6_Click(object sender, System.EventArgs e)
		{			
			// The connection check comes before any window work. When it fails, the handler only
			// shows the localized prompt, with m_CentralName filling the {0} placeholder, and
			// returns.
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
        
			// Index 5 is the sixth slot of m_LokControlForm, matching the 6 in the menu item's
			// name. The array must have at least six entries, as the settings handler's loop over
			// indices 0 to 5 also assumes.
			int index = 5;
			try
			{
				// A non-null slot means the window is currently present, so the same menu item
				// toggles: a click on a filled slot tears the window down, a click on an empty
				// slot creates it. DeInit gets false here, whereas the settings handler passes
				// true when it rebuilds a window.
				if (m_LokControlForm[index] != null)
				{
					// Lok-Fenster ausblenden
					DeInit_Lokomotive(index, false);
				}
				else
				{
					Init_Lokomotive(index);
				}
			}
			catch (Exception ex)
			{
				// Failures while toggling are only written to the log, so the user sees no message
				// if the window does not appear.
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}
		#endregion
      

		#region ECoS Status
		private void m_MenuItem_Anzeigen_Status_Lokomotiven_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			// Declared outside the try so the finally block can still dispose it when the
			// constructor succeeded but ShowDialog throws.
			Status_LokForm frm = null;
			try
			{
				// The dialog receives the logger, CGControl and the current configuration. It runs
				// modally, so this handler does not continue until the dialog closes.
				frm = new Status_LokForm(m_Logger, CGControl, this.Konfiguration);
				if (frm != null)
					frm.ShowDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
				{
					// A form shown with ShowDialog is only hidden when it closes, not disposed, so
					// it is disposed here explicitly.
					frm.Dispose();
					frm = null;
				}
			}
		}
		#endregion


		#region Zentrale Allgemeines
		
		private void m_MenuItem_Zentrale_Status_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			Status_ECoSForm frm = null;
			try
			{
				// Unlike the locomotive status dialog, this one also receives m_CentralName.
				frm = new Status_ECoSForm(m_Logger, m_CentralName, CGControl, this.Konfiguration);
				if (frm != null)
					frm.ShowDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
				{
					frm.Dispose();
					frm = null;
				}
			}
		}


		// Anwendung beenden
		private void m_MenuItem_Aktion_Beenden_Click(object sender, System.EventArgs e)
		{
			// Close raises the form's closing events rather than ending the process directly.
			Close();
		}

		// Hilfe
		private void m_MenuItem_Hilfe_Click(object sender, System.EventArgs e)
		{
			// Help needs no connection, and a failure to create or show it is logged rather than
			// shown.
			HelpForm frm = null;
			try
			{
				frm = new HelpForm();
				frm.ShowDialog();
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}
		#endregion

		#region Einstellungen
		// Einstellungen
		private void m_MenuItem_Konfiguration_Einstellungen_Click(object sender, System.EventArgs e)
		{
			Konfiguration_EinstellungenForm frm = null;
			try
			{
				frm = new Konfiguration_EinstellungenForm(m_Logger, CGControl, this.Konfiguration);
				if (frm != null)
					frm.ShowDialog();

				// After the settings dialog closes, the menu texts are refreshed first and then
				// every open window is rebuilt. This runs however the dialog was closed, because
				// its result is not checked.
				Reload_Menue_Names();

				// Lok
				for (int index = 0; index < 6; index++)
				{
					// Only slots that hold a window are rebuilt: DeInit with true, then Init on
					// the same index. This handler walks six locomotive slots here, then five
					// crane slots and five track plan slots below.
					if (m_LokControlForm[index] != null)
					{
						DeInit_Lokomotive(index, true);
						Init_Lokomotive(index);
					}
				}
                

				// Kraneinrichtung
				for (int index = 0; index < 5; index++)
				{
					// Each open crane window is torn down and re-created in place, with the same
					// true flag as the locomotive windows.
					if (m_KranControlForm[index] != null)
					{
						DeInit_Kran(index, true);
						Init_Kran(index);
					}
				}

				// Tastatur-Steuertafel
				if (m_KeyboardInputForm != null)
				{
					// The single control panels follow the same pattern, each guarded by its own
					// field being non-null.
					DeInit_KeyboardInput(true);
					Init_KeyboardInput();
				}

				// Schaltartikel-Steuertafel
				if (m_SchaltartikelControlForm != null)
				{
					DeInit_Schaltartikel(true);
					Init_Schaltartikel();
				}

				// S88-Steuertafel
				if (m_S88ControlForm != null)
				{
					DeInit_S88(true);
					Init_S88();
				}

				// Schalter-Steuertafel
				if (m_SchalterControlForm != null)
				{
					DeInit_Schalter(true);
					Init_Schalter();
				}

				// Gleisplan
				for (int index = 0; index < 5; index++)
				{
					// Track plan windows are rebuilt last. With plans open in slots 0 and 3, only
					// those two are recreated.
					if (m_GleisplanForm[index] != null)
					{
						DeInit_Gleisplan(index, true);
						Init_Gleisplan(index);
					}
				}
			}
			catch (Exception ex)
			{
				// An exception anywhere, including partway through the rebuild loops, stops the
				// remaining rebuilds and shows the creation-failed message with the exception
				// text.
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}
		#endregion


		#region Schaltbedingungen
		// Schaltbedingungen
		private void m_MenuItem_Konfiguration_Schaltbedingungen_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			SchaltbedingungenForm frm = null;
			try
			{
				// The dialog works on the current m_SchaltbedingungList together with the
				// configuration, the control object and m_INISchaltbedingungen.
				frm = new SchaltbedingungenForm(m_Konfiguration, m_ECoSControl, m_SchaltbedingungList, m_INISchaltbedingungen);
				frm.ShowDialog();
				// The list is read back after ShowDialog whatever button closed the dialog, so the
				// dialog's Schaltbedingungen property always replaces the field when no exception
				// occurs.
				m_SchaltbedingungList = frm.Schaltbedingungen;
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}
		#endregion


		#region Gleisplan
		// diverse Gleisplan-Editoren starten

		private void m_MenuItem_GP_Editor_1_Click(object sender, System.EventArgs e)
		{
			// frm is declared before the connection check here. The early return happens before
			// the try, so the finally block never runs in that case.
			ElbeVel.GleisplanEditorForm frm = null;
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
			try
			{
				// Editor Gleisplan 1
				frm = new ElbeVel.GleisplanEditorForm(m_Logger, Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt(string.Format("GP{0}BackColor", 1), Color.FromArgb(245, 245, 245).ToArgb())), this.DataDirectoryGleisplanBilder, m_ECoSControl, Path.Combine(this.DataDirectoryGleisplan, string.Format("gleisp_{0}.ini", 1)));
				// While the modal editor is open, its status messages go to this form's
				// OnStatusBarInfo. The finally block detaches the handler again.
				frm.OnStatusBarInfo += new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
				frm.ShowDialog();
			
				// bei allen Gleispläne, die gerade geöffnet sind, anhalten und neu starten
				if (m_GleisplanForm != null)
				{
					// After editing, every open track plan window is torn down and re-created so
					// the display matches the edited files. Empty slots are skipped.
					for (int i = 0; i < 5; i++)
					{
						if (m_GleisplanForm[i] != null)
						{
							DeInit_Gleisplan(i, true);
							Init_Gleisplan(i);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
				{
					// Removing through a new delegate instance works because delegate equality
					// compares target and method, so this detaches the handler added above.
					frm.OnStatusBarInfo -= new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
					frm.Dispose();
				}
			}
		}

		private void m_MenuItem_GP_Editor_2_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			GleisplanEditorForm frm = null;
			try
			{
				// Editor Gleisplan 2
				frm = new ElbeVel.GleisplanEditorForm(m_Logger, Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt(string.Format("GP{0}BackColor", 2), Color.FromArgb(245, 245, 245).ToArgb())), this.DataDirectoryGleisplanBilder, m_ECoSControl, Path.Combine(this.DataDirectoryGleisplan, string.Format("gleisp_{0}.ini", 2)));
				frm.OnStatusBarInfo += new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
				frm.ShowDialog();
			
				// bei allen Gleispläne, die gerade geöffnet sind, anhalten und neu starten
				for (int i = 0; i < 5; i++)
				{
					if (m_GleisplanForm[i] != null)
					{
						DeInit_Gleisplan(i, true);
						Init_Gleisplan(i);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
				{
					frm.OnStatusBarInfo -= new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
					frm.Dispose();
				}
			}
		}

		private void m_MenuItem_GP_Editor_3_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			GleisplanEditorForm frm = null;
			try
			{
				// Editor Gleisplan 3
				frm = new ElbeVel.GleisplanEditorForm(m_Logger, Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt(string.Format("GP{0}BackColor", 3), Color.FromArgb(245, 245, 245).ToArgb())), this.DataDirectoryGleisplanBilder, m_ECoSControl, Path.Combine(this.DataDirectoryGleisplan, string.Format("gleisp_{0}.ini", 3)));
				frm.OnStatusBarInfo += new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
				frm.ShowDialog();
			
				// bei allen Gleispläne, die gerade geöffnet sind, anhalten und neu starten
				for (int i = 0; i < 5; i++)
				{
					if (m_GleisplanForm[i] != null)
					{
						DeInit_Gleisplan(i, true);
						Init_Gleisplan(i);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
				{
					frm.OnStatusBarInfo -= new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
					frm.Dispose();
				}
			}
		}
		
		private void m_MenuItem_GP_Editor_4_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			GleisplanEditorForm frm = null;
			try
			{
				// Editor Gleisplan 4
				frm = new GleisplanEditorForm(m_Logger, Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt(string.Format("GP{0}BackColor", 4), Color.FromArgb(245, 245, 245).ToArgb())), this.DataDirectoryGleisplanBilder, m_ECoSControl, Path.Combine(this.DataDirectoryGleisplan, string.Format("gleisp_{0}.ini", 4)));
				frm.OnStatusBarInfo += new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
				frm.ShowDialog();
			
				// bei allen Gleispläne, die gerade geöffnet sind, anhalten und neu starten
				for (int i = 0; i < 5; i++)
				{
					if (m_GleisplanForm[i] != null)
					{
						DeInit_Gleisplan(i, true);
						Init_Gleisplan(i);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
				{
					frm.OnStatusBarInfo -= new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
					frm.Dispose();
				}
			}
		}

		private void m_MenuItem_GP_Editor_5_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			GleisplanEditorForm frm = null;
			try
			{
				// Editor Gleisplan 5
				frm = new ElbeVel.GleisplanEditorForm(m_Logger, Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt(string.Format("GP{0}BackColor", 5), Color.FromArgb(245, 245, 245).ToArgb())), this.DataDirectoryGleisplanBilder, m_ECoSControl, Path.Combine(this.DataDirectoryGleisplan, string.Format("gleisp_{0}.ini", 5)));
				frm.OnStatusBarInfo += new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
				frm.ShowDialog();
			
				// bei allen Gleispläne, die gerade geöffnet sind, anhalten und neu starten
				for (int i = 0; i < 5; i++)
				{
					if (m_GleisplanForm[i] != null)
					{
						DeInit_Gleisplan(i, true);
						Init_Gleisplan(i);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
				{
					frm.OnStatusBarInfo -= new GleisplanEditorForm.OnStatusBarInfoEvent(OnStatusBarInfo);
					frm.Dispose();
				}
			}
		}
		#endregion


		#region Lokomotiven
		// bei Klick auf "Anzeigen|Lokomotiven|Auswahl"
		private void m_MenuItem_Anzeigen_LoksAuswahl_Click(object sender, System.EventArgs e)
		{
			// No connection check is made before the selection dialog opens. The handler acts only
			// when the dialog returns OK.
			LokAuswahlForm frm = null;
			try
			{
				frm = new LokAuswahlForm(m_Logger, CGControl, this.Konfiguration);
				if (frm != null)
				{
					DialogResult result = frm.ShowDialog();
					if (result == DialogResult.OK)
					{
						// The chosen ID is first looked up in m_SingleLoks, so a locomotive
						// already present there gets no second window or menu entry.
						int ID = frm.SelectedLok_ID;

						ECoSObj.ECoSLok tmpLok = null;
						// When m_SingleLoks is null, the whole lookup is skipped and nothing is
						// created.
						if (m_SingleLoks != null)
						{
							bool lokAvailable = false;
							foreach (ECoSObj.ECoSLok lok in m_SingleLoks)
							{
								if(lok.ID==ID)
								{
									lokAvailable = true;
									break;
								}
							}

							// Only an ID missing from m_SingleLoks goes on to the full list from
							// m_ECoSControl. An ID found in neither list leaves everything
							// unchanged.
							if (!lokAvailable)
							{
								// Lok in der vorhandenen Liste nicht enthalten, 
								foreach (ECoSObj.ECoSLok lok in m_ECoSControl.ECoSLokList)
								{
									if(lok.ID==ID)
									{
										// The new window's index is m_SingleLokControlForms.Count,
										// the next position. With two single windows already
										// present, the new one gets index 2.
										tmpLok = lok;
										// Single-Lok-Fenster einrichten
										Init_Single_Lokomotive(m_SingleLokControlForms.Count, tmpLok);
										// Menü-Eintrag für Single-Lok-Fenster
										MenuItem mi = new MenuItem(tmpLok.Description);
										// The entry is labelled with the locomotive's Description
										// and opens through SingleLokClick. It is added both to
										// the visible submenu and to m_MenuSingleLokControl.
										mi.Click += new EventHandler(SingleLokClick);
										m_MenuItem_Anzeigen_Loks.MenuItems.Add(mi);
										m_MenuSingleLokControl.Add(mi);
										// The loop stops at the first matching ID, so duplicate
										// IDs in the list still produce only one window.
										break;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}

		#endregion


		#region Zentrale Status
		private void m_MenuItem_Anzeigen_Konfiguration_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			ControlGui.ShowKonfigurationForm frm = null;
			try
			{
				// This view is built from CGControl alone and needs no logger or configuration.
				frm = new ShowKonfigurationForm(CGControl);
				frm.ShowDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}
		#endregion


		private void m_MenuItem_Zentrale_Backup_Click(object sender, System.EventArgs e)
		{
			// The check is inverted for backup, restore, reset and update: an open connection
			// triggers the request to end it, and the action runs only while disconnected.
			if(ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte beenden Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			Zentrale_Backup();
		}


		private void m_MenuItem_Zentrale_Restore_Click(object sender, System.EventArgs e)
		{
			// Restore follows the same disconnected-only rule as backup.
			if(ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte beenden Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			Zentrale_Restore();
		}

		private void m_MenuItem_Zentrale_Reset_Click(object sender, System.EventArgs e)
		{
			if(ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte beenden Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			// The confirmation uses No as the default button, so pressing Enter declines. Only an
			// explicit Yes calls Zentrale_Reset.
			if(MessageBox.Show(string.Format(Localization.GetString("Soll die {0} wirklich zurückgesetzt werden? Alle enthaltenen Einstellungen gehen dabei verloren!"), m_CentralName), Localization.GetString("Frage"), MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				Zentrale_Reset();
			}
		}

		private void m_MenuItem_Zentrale_Update_Click(object sender, System.EventArgs e)
		{
			// Firmware update also requires the connection to be closed first.
			if(ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte beenden Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
	
			Zentrale_Update();
		}

		#region Kräne
		private void m_MenuItem_Konfiguration_KranEinstellung_Kran1_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			KranEinstellungForm frm = null;
			try
			{
				// The last argument is the zero-based crane index, so the Kran1 menu item
				// configures index 0.
				frm = new KranEinstellungForm(m_Logger, this.Konfiguration, CGControl, 0);
				frm.ShowDialog();

				// If that crane's window is open, it is rebuilt with DeInit false and then Init,
				// while the settings handler passes true. A closed window stays closed.
				if (m_KranControlForm != null && m_KranControlForm[0] != null)
				{
					DeInit_Kran(0, false);
					Init_Kran(0);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}

		private void m_MenuItem_Konfiguration_KranEinstellung_Kran2_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			KranEinstellungForm frm = null;
			try
			{
				// Kran2 maps to index 1, and the rest follows the Kran1 handler.
				frm = new KranEinstellungForm(m_Logger, this.Konfiguration, CGControl, 1);
				frm.ShowDialog();

				if(m_KranControlForm!=null && m_KranControlForm[1] != null)
				{
					DeInit_Kran(1, false);
					Init_Kran(1);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}

		private void m_MenuItem_Konfiguration_KranEinstellung_Kran3_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			KranEinstellungForm frm = null;
			try
			{
				// Kran3 maps to index 2.
				frm = new KranEinstellungForm(m_Logger, this.Konfiguration, CGControl, 2);
				frm.ShowDialog();

				if(m_KranControlForm!=null && m_KranControlForm[2] != null)
				{
					DeInit_Kran(2, false);
					Init_Kran(2);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}

		private void m_MenuItem_Konfiguration_KranEinstellung_Kran4_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			KranEinstellungForm frm = null;
			try
			{
				// Kran4 maps to index 3.
				frm = new KranEinstellungForm(m_Logger, this.Konfiguration, CGControl, 3);
				frm.ShowDialog();

				if(m_KranControlForm!=null && m_KranControlForm[3] != null)
				{
					DeInit_Kran(3, false);
					Init_Kran(3);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}

		private void m_MenuItem_Konfiguration_KranEinstellung_Kran5_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			KranEinstellungForm frm = null;
			try
			{
				// Kran5 maps to index 4, the last of the five crane slots.
				frm = new KranEinstellungForm(m_Logger, this.Konfiguration, CGControl, 4);
				frm.ShowDialog();

				if(m_KranControlForm!=null && m_KranControlForm[4] != null)
				{
					DeInit_Kran(4, false);
					Init_Kran(4);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), ex.Message));
			}
			finally
			{
				if (frm != null)
					frm.Dispose();
			}
		}

		private void m_MenuItem_Anzeigen_Kransteuerung_Kran1_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			try
			{
				// Both the array and the slot are checked before the toggle decides. A filled slot
				// is torn down with false, and an empty one is created.
				if (m_KranControlForm != null && m_KranControlForm[0] != null)
				{
					DeInit_Kran(0, false);
				}
				else
				{
					Init_Kran(0);
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}

		private void m_MenuItem_Anzeigen_Kransteuerung_Kran2_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			try
			{
				// Toggles crane index 1 the same way.
				if (m_KranControlForm != null && m_KranControlForm[1] != null)
				{
					DeInit_Kran(1, false);
				}
				else
				{
					Init_Kran(1);
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}

		private void m_MenuItem_Anzeigen_Kransteuerung_Kran3_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			try
			{
				// Toggles crane index 2.
				if (m_KranControlForm != null && m_KranControlForm[2] != null)
				{
					DeInit_Kran(2, false);
				}
				else
				{
					Init_Kran(2);
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}

		private void m_MenuItem_Anzeigen_Kransteuerung_Kran4_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			try
			{
				// Toggles crane index 3.
				if (m_KranControlForm != null && m_KranControlForm[3] != null)
				{
					DeInit_Kran(3, false);
				}
				else
				{
					Init_Kran(3);
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}

		private void m_MenuItem_Anzeigen_Kransteuerung_Kran5_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			try
			{
				// Toggles crane index 4.
				if (m_KranControlForm != null && m_KranControlForm[4] != null)
				{
					DeInit_Kran(4, false);
				}
				else
				{
					Init_Kran(4);
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}
		#endregion


		#region Zentrale Allgemeines
		// bei Klick auf "Zentrale|Daten bereitstellen"
		private void m_MenuItem_Zentrale_DatenBereitstellen_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}

			try
			{
				// SaveDataForLocalServer runs synchronously on the UI thread from this click, and
				// its exceptions are only logged.
				SaveDataForLocalServer();
			}
			catch(Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}
		#endregion

		#region Gleisplan
		// diverse Gleispläne starten

		private void m_MenuItem_Anzeigen_Gleisplan1_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
        
			// Track plan menu items 1 to 5 map to slots 0 to 4 of m_GleisplanForm.
			int index = 0;
			try
			{
				// Same toggle as the locomotive window: a filled slot is torn down with false, and
				// an empty slot is created.
				if (m_GleisplanForm[index] != null)
				{
					// Gleisplan-Fenster ausblenden
					DeInit_Gleisplan(index, false);
				}
				else
				{
					Init_Gleisplan(index);   
				}
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}

		}

		private void m_MenuItem_Anzeigen_Gleisplan2_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
        
			// Track plan 2 uses slot 1.
			int index = 1;
			try
			{
				if (m_GleisplanForm[index] != null)
				{
					// Gleisplan-Fenster ausblenden
					DeInit_Gleisplan(index, false);
				}
				else
				{
					Init_Gleisplan(index);
				}   
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}

		private void m_MenuItem_Anzeigen_Gleisplan3_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
        
			// Track plan 3 uses slot 2.
			int index = 2;
			try
			{
				if (m_GleisplanForm[index] != null)
				{
					// Gleisplan-Fenster ausblenden
					DeInit_Gleisplan(index, false);
				}
				else
				{
					Init_Gleisplan(index);
				}   
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}
		
		private void m_MenuItem_Anzeigen_Gleisplan4_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
        
			// Track plan 4 uses slot 3.
			int index = 3;
			try
			{
				if (m_GleisplanForm[index] != null)
				{
					// Gleisplan-Fenster ausblenden
					DeInit_Gleisplan(index, false);
				}
				else
				{
					Init_Gleisplan(index);
				}   
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}

		private void m_MenuItem_Anzeigen_Gleisplan5_Click(object sender, System.EventArgs e)
		{
			if(!ECOS_Connected())
			{
				MessageBox.Show(string.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
				return;
			}
        
			// Track plan 5 uses slot 4, the last index the rebuild loops elsewhere in this class
			// visit.
			int index = 4;
			try
			{
				if (m_GleisplanForm[index] != null)
				{
					// Gleisplan-Fenster ausblenden
					DeInit_Gleisplan(index, false);
				}
				else
				{
					Init_Gleisplan(index);
				}   
			}
			catch (Exception ex)
			{
				m_Logger.AddException(LogLevel.Error, ex);
			}
		}
		#endregion

	}
}
