/*
 * Opens and closes the child windows of the main MDI form (switch articles, keyboard input, S88
 * modules, switches, turntable, crane and track-plan windows by index) and loads and disposes the
 * switching conditions read from an INI file. Each Init_ method returns early when its window
 * already exists, writes a _Show flag of true to the window settings, builds the child form and
 * its controls, makes it an MDI child, restores its stored position and in most cases its size,
 * and shows it. A finally block then sets the matching menu item's check to whether the form field
 * is non-null. Each DeInit_ method is the counterpart: it writes the flag as false unless shutdown
 * is true, unhooks the events its Init hooked, and in a finally block disposes the form, clears
 * the field and unchecks the menu. The rest of the file raises the status-change event, routes
 * hotkeys to locomotive controls that have joystick control, and holds two empty handlers.
 */
using System;
using Ralranor.Log;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using ECoSObj;

namespace ECoSControlGui
{
	public partial class ECoSControlGui : System.Windows.Forms.Form
	{

		#region Schaltartikelcontrols
		/// <summary>
		/// Returns true without showing anything when there are no articles or the window is
		/// already open. The articles are first put in order, and only those whose stored Visible
		/// flag is set get a control. If none is visible, no form is made and the menu stays
		/// unchecked, but the Show flag has already been written as true and the result is still
		/// true.
		/// </summary>
		private bool Init_Schaltartikel()
		{
			if (CGControl.ECoSSchaltartikelList.Length == 0) return true;
			if (this.m_SchaltartikelControlForm != null) return true;
			try
			{
				Konfiguration.KonfigWindows.SetValue("Schaltartikel_Show","true");
				// tmplist receives the articles in sorted order; cnt counts the slots filled so
				// far.
				ECoSObj.ECoSSchaltartikel[] tmplist = new ECoSObj.ECoSSchaltartikel[CGControl.ECoSSchaltartikelList.Length];
				// SchaltartikelSortierung 0 sorts by description; any other value sorts by
				// address, using an integer key per article.
				int sortierung = this.Konfiguration.GetValueInt("SchaltartikelSortierung",0);
				ArrayList list = new ArrayList();
				foreach (ECoSObj.ECoSSchaltartikel schaltartikel in CGControl.ECoSSchaltartikelList)
				{
					if (sortierung == 0)
						list.Add(schaltartikel.Description);
					else if (schaltartikel.IsMultiTraktion)
						list.Add((schaltartikel.Address*100)-1);
					else
						list.Add(schaltartikel.Address*100);
				}
				// ArrayList.Sort uses the default comparer, which works here because all keys in
				// one run have the same type, either all strings or all ints.
				list.Sort();
				int cnt = 0;
				foreach (object obj in list)
				{
					foreach (ECoSObj.ECoSSchaltartikel schaltartikel in CGControl.ECoSSchaltartikelList)
					{
						// When two articles share a description, an article already placed is
						// skipped, so each of the equal string keys takes a different article.
						if (obj is string)
						{
							// IndexOf is limited to slots 0 to cnt-1, the ones already filled.
							if (schaltartikel.Description == (string)obj && Array.IndexOf(tmplist, schaltartikel, 0, cnt) < 0)
							{
								tmplist[cnt] = schaltartikel;
								cnt++;
								break;
							}
						}
						else if (obj is int)
						{
							// The key is decoded back. Remainder 0 means a plain article at
							// key/100; any other remainder means a multi-traction key, so 1 is
							// added back before dividing. Example: 499 has remainder 99 and gives
							// (499+1)/100 = 5 with multi-traction set, while 500 has remainder 0
							// and gives 5 without it.
							int rem;
							Math.DivRem((int)obj,100,out rem);
							int address;
							bool multitraktion;
							if (rem == 0)
							{
								address = ((int)obj)/100;
								multitraktion = false;
							}
							else
							{
								address = (((int)obj)+1)/100;
								multitraktion = true;
							}
							// Both address and multi-traction flag must match, so a plain and a
							// multi-traction article at the same address are told apart.
							if (schaltartikel.Address == address && schaltartikel.IsMultiTraktion == multitraktion)
							{
								tmplist[cnt] = schaltartikel;
								cnt++;
								break;
							}
						}
					}
				}
				
				// This first pass counts the visible articles so the control array can be sized
				// exactly. Each article's settings live under a key named by its ID below the
				// switch-article root key.
				int anzahl = 0;
				foreach (ECoSObj.ECoSSchaltartikel schaltartikel in tmplist)
				{
					Konfiguration konfigschaltartikel = new Konfiguration(this.m_Konfiguration.KonfigSchaltartikel.RootKey,schaltartikel.ID.ToString());
					if (konfigschaltartikel.GetValueBoolean("Visible")) anzahl++;
				}
				if (anzahl > 0)
				{
					m_SchaltartikelControlForm = new SchaltartikelControlForm(this.m_Konfiguration.KonfigWindows);
					this.m_SchaltartikelControlForm.MdiParent = this;
					this.m_SchaltartikelControls = new SchaltartikelControl[anzahl];
					// SchaltartikelUntereinander selects vertical stacking; otherwise the controls
					// are placed in a row.
					bool untereinander = this.m_Konfiguration.GetValueBoolean("SchaltartikelUntereinander");
					anzahl = 0;
					foreach (ECoSObj.ECoSSchaltartikel schaltartikel in tmplist)
					{
						Konfiguration konfigschaltartikel = new Konfiguration(this.m_Konfiguration.KonfigSchaltartikel.RootKey,schaltartikel.ID.ToString());
						if (konfigschaltartikel.GetValueBoolean("Visible"))
						{
							this.m_SchaltartikelControls[anzahl] = new SchaltartikelControl(schaltartikel);
							// Each control is offset by its index times its own size plus a
							// 2-pixel gap: with a height of 30, the controls sit at y = 0, 32 and
							// 64.
							if (untereinander)
								this.m_SchaltartikelControls[anzahl].Location = new System.Drawing.Point(0,(anzahl)*(this.m_SchaltartikelControls[anzahl].Size.Height+2));
							else
								this.m_SchaltartikelControls[anzahl].Location = new System.Drawing.Point((anzahl)*(this.m_SchaltartikelControls[anzahl].Size.Width+2),0);
							this.m_SchaltartikelControlForm.Controls.Add(this.m_SchaltartikelControls[anzahl]);
							anzahl++;
						}
					}
					// Stored window geometry, with defaults of 0,0 and 100 by 100 when no value is
					// stored.
					int pos_x = this.m_Konfiguration.KonfigWindows.GetValueInt("Schaltartikel_X",0);
					int pos_y = this.m_Konfiguration.KonfigWindows.GetValueInt("Schaltartikel_Y",0);
					int width = this.m_Konfiguration.KonfigWindows.GetValueInt("Schaltartikel_W",100);
					int height = this.m_Konfiguration.KonfigWindows.GetValueInt("Schaltartikel_H",100);
					this.m_SchaltartikelControlForm.Size = new System.Drawing.Size(width,height);
					this.m_SchaltartikelControlForm.Location = new System.Drawing.Point(pos_x,pos_y);
					this.m_SchaltartikelControlForm.Show();
					// Size is assigned again after Show so that the stored size is the one in
					// effect once the form is displayed.
					this.m_SchaltartikelControlForm.Size = new System.Drawing.Size(width,height);
				}
				return true;
			}
			catch (Exception ex)
			{
				// The exception is logged and false returned; the form field may already hold a
				// form at this point.
				this.m_Logger.AddException(LogLevel.Error, ex);
				return false;
			}
			finally
			{
				// Runs on every path out of the try block, but not on the two early returns above
				// it, which leave the menu check as it was.
				this.m_MenuItem_Anzeigen_Schaltartikel.Checked = (this.m_SchaltartikelControlForm != null);
			}
		}

		/// <summary>
		/// When shutdown is true, the stored Show flag is left as it is; when it is false, the flag
		/// is written as false.
		/// </summary>
		private void DeInit_Schaltartikel(bool shutdown)
		{
			if (this.m_SchaltartikelControlForm == null) return;
			try
			{
				if (!shutdown) 
					Konfiguration.KonfigWindows.SetValue("Schaltartikel_Show","false");
            
				// Controls are disposed before the form. An exception here is logged, and the
				// finally block still disposes the form and clears the field.
				foreach (SchaltartikelControl control in m_SchaltartikelControls)
					if (control != null)
						control.Dispose();
			}
			catch (Exception ex)
			{
				this.m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				this.m_SchaltartikelControlForm.Dispose();
				this.m_SchaltartikelControlForm = null;
				this.m_MenuItem_Anzeigen_Schaltartikel.Checked = (this.m_SchaltartikelControlForm != null);
			}
		}
		#endregion

		#region KeyboardInput

		private bool Init_KeyboardInput()
		{
			// There is no list to check, so the window opens whenever it is not already open.
			if (this.m_KeyboardInputForm != null) return true;
			try
			{
				Konfiguration.KonfigWindows.SetValue("KeyboardInput_Show","true");
				m_KeyboardInputForm = new ControlGui.KeyboardInputForm(this.m_Konfiguration.KonfigWindows);
				if (this.m_KeyboardInputForm != null)
				{
					// Two handlers are hooked here and unhooked in DeInit_KeyboardInput. The
					// removal there builds new delegates, which C# matches to these by target and
					// method.
					m_KeyboardInputForm.OnKeyboardInputInternal += new ControlGui.KeyboardInputForm.OnKeyboardInputInternalEvent(m_KeyboardInputForm_OnKeyboardInputEventInternal);
					this.OnKeyboardInputEventInternalVoid += new ECoSControlGui.OnKeyboardInputEventInternal(ECoSControlGui_OnKeyboardInputEventInternalVoid);
				}
				this.m_KeyboardInputForm.MdiParent = this;
				int pos_x = this.m_Konfiguration.KonfigWindows.GetValueInt("KeyboardInput_X",0);
				int pos_y = this.m_Konfiguration.KonfigWindows.GetValueInt("KeyboardInput_Y",0);
				int width = this.m_Konfiguration.KonfigWindows.GetValueInt("KeyboardInput_W",100);
				int height = this.m_Konfiguration.KonfigWindows.GetValueInt("KeyboardInput_H",100);
				this.m_KeyboardInputForm.Size =  new System.Drawing.Size(width,height);
				this.m_KeyboardInputForm.Location = new System.Drawing.Point(pos_x,pos_y);
				this.m_KeyboardInputForm.Show();
				// Size is set again after Show, as for the other windows.
				this.m_KeyboardInputForm.Size =  new System.Drawing.Size(width,height);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				this.m_MenuItem_Anzeigen_KeyboardInput.Checked = (this.m_KeyboardInputForm != null);
			}
		}


		/// <summary>
		/// Unhooks both handlers and, outside shutdown, writes the Show flag as false; the form is
		/// disposed in the finally block whatever happens.
		/// </summary>
		private void DeInit_KeyboardInput(bool shutdown)
		{
			if (this.m_KeyboardInputForm == null) return;
			try
			{
				if (m_KeyboardInputForm != null)
				{
					m_KeyboardInputForm.OnKeyboardInputInternal -= new ControlGui.KeyboardInputForm.OnKeyboardInputInternalEvent(m_KeyboardInputForm_OnKeyboardInputEventInternal);
					this.OnKeyboardInputEventInternalVoid -= new ECoSControlGui.OnKeyboardInputEventInternal(ECoSControlGui_OnKeyboardInputEventInternalVoid);
				}
				if (!shutdown) 
					Konfiguration.KonfigWindows.SetValue("KeyboardInput_Show","false");

			}
			catch (Exception ex)
			{
				this.m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				this.m_KeyboardInputForm.Dispose();
				this.m_KeyboardInputForm = null;
				this.m_MenuItem_Anzeigen_KeyboardInput.Checked = (this.m_KeyboardInputForm != null);
			}
		}
		#endregion

		#region S88
		/// <summary>
		/// Same shape as Init_Schaltartikel but without sorting: S88 modules appear in list order,
		/// filtered by each module's Visible setting under the S88 root key.
		/// </summary>
		private bool Init_S88()
		{
			if (CGControl.ECoSS88List.Length == 0) return true;
			if (this.m_S88ControlForm != null) return true;
			try
			{
				Konfiguration.KonfigWindows.SetValue("S88_Show","true");
				int anzahl = 0;
				foreach (ECoSObj.ECoSS88 s88 in CGControl.ECoSS88List)
				{
					Konfiguration konfigs88 = new Konfiguration(this.m_Konfiguration.KonfigS88.RootKey,s88.ID.ToString());
					if (konfigs88.GetValueBoolean("Visible"))
						anzahl++;
				}
				if (anzahl > 0)
				{
					this.m_S88ControlForm = new S88ControlForm(this.m_Konfiguration.KonfigWindows);
					this.m_S88ControlForm.MdiParent = this;
					this.m_S88Controls = new S88Control[anzahl];
					bool untereinander = this.m_Konfiguration.GetValueBoolean("S88Untereinander");
					anzahl = 0;
					foreach (ECoSObj.ECoSS88 s88 in CGControl.ECoSS88List)
					{
						Konfiguration konfigs88 = new Konfiguration(this.m_Konfiguration.KonfigS88.RootKey,s88.ID.ToString());
						if (konfigs88.GetValueBoolean("Visible"))
						{
							// The second argument is true only when the central's name is exactly
							// "CGServer".
							this.m_S88Controls[anzahl] = new S88Control(s88,(this.m_CentralName == "CGServer"));
							// S88 controls touch without a gap: with a width of 80, they sit at x
							// = 0, 80 and 160.
							if (untereinander)
								this.m_S88Controls[anzahl].Location = new System.Drawing.Point(0,anzahl*this.m_S88Controls[anzahl].Size.Height);
							else
								this.m_S88Controls[anzahl].Location = new System.Drawing.Point(anzahl*this.m_S88Controls[anzahl].Size.Width,0);
							this.m_S88ControlForm.Controls.Add(this.m_S88Controls[anzahl]);
							anzahl++;
						}
					}
					int pos_x = this.m_Konfiguration.KonfigWindows.GetValueInt("S88_X",0);
					int pos_y = this.m_Konfiguration.KonfigWindows.GetValueInt("S88_Y",0);
					int width = this.m_Konfiguration.KonfigWindows.GetValueInt("S88_W",100);
					int height = this.m_Konfiguration.KonfigWindows.GetValueInt("S88_H",100);
					this.m_S88ControlForm.Size = new System.Drawing.Size(width,height);
					this.m_S88ControlForm.Location = new System.Drawing.Point(pos_x,pos_y);
					this.m_S88ControlForm.Show();
					this.m_S88ControlForm.Size = new System.Drawing.Size(width,height);
				}
				return true;
			}
			catch (Exception)
			{
				// Errors here are swallowed without logging, and the result is false.
				return false;
			}
			finally
			{
				this.m_MenuItem_Anzeigen_S88.Checked = (this.m_S88ControlForm != null);
			}
		}

		private void DeInit_S88(bool shutdown)
		{
			if (this.m_S88ControlForm == null) return;
			try
			{
				if (!shutdown) 
					Konfiguration.KonfigWindows.SetValue("S88_Show","false");
            
				foreach (S88Control control in m_S88Controls)
					if (control != null)
						control.Dispose();
			}
			catch (Exception ex)
			{
				this.m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				this.m_S88ControlForm.Dispose();
				this.m_S88ControlForm = null;
				this.m_MenuItem_Anzeigen_S88.Checked = (this.m_S88ControlForm != null);
			}
		}
		#endregion

		#region Schalter
		/// <summary>
		/// Switches have no Visible filter; every switch is shown, grouped ten to a control and
		/// stacked vertically.
		/// </summary>
		private bool Init_Schalter()
		{
			if (CGControl.ECoSSchalterList.Length == 0) return true;
			if (this.m_SchalterControlForm != null) return true;
			try
			{
				Konfiguration.KonfigWindows.SetValue("Schalter_Show","true");
				int anzahl = 0;
				// The count is the list length divided by ten, rounded up: 25 switches give start
				// indexes 0, 10 and 20, so three controls. The list is non-empty by this point, so
				// at least one control is made.
				for (int i=0;i<CGControl.ECoSSchalterList.Length;i+=10)
				{
					anzahl++;
				}
				if (anzahl > 0)
				{
					this.m_SchalterControlForm = new SchalterControlForm(this.m_Konfiguration.KonfigWindows);
					this.m_SchalterControlForm.MdiParent = this;
					this.m_SchalterControls = new SchalterControl[anzahl];
					anzahl = 0;
					for (int i=0;i<CGControl.ECoSSchalterList.Length;i+=10)
					{
						// Each control receives the whole list and its start index i, and is
						// placed below the previous one with no gap.
						this.m_SchalterControls[anzahl] = new SchalterControl(CGControl.ECoSSchalterList,i,(this.m_CentralName == "CGServer"));
						this.m_SchalterControls[anzahl].Location = new System.Drawing.Point(0,anzahl*this.m_SchalterControls[anzahl].Size.Height);
						this.m_SchalterControlForm.Controls.Add(this.m_SchalterControls[anzahl]);
						anzahl++;
					}
					int pos_x = this.m_Konfiguration.KonfigWindows.GetValueInt("Schalter_X",0);
					int pos_y = this.m_Konfiguration.KonfigWindows.GetValueInt("Schalter_Y",0);
					int width = this.m_Konfiguration.KonfigWindows.GetValueInt("Schalter_W",100);
					int height = this.m_Konfiguration.KonfigWindows.GetValueInt("Schalter_H",100);
					this.m_SchalterControlForm.Size = new System.Drawing.Size(width,height);
					this.m_SchalterControlForm.Location = new System.Drawing.Point(pos_x,pos_y);
					this.m_SchalterControlForm.Show();
					this.m_SchalterControlForm.Size = new System.Drawing.Size(width,height);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				this.m_MenuItem_Anzeigen_Schalter.Checked = (this.m_SchalterControlForm != null);
			}
		}

		private void DeInit_Schalter(bool shutdown)
		{
			if (this.m_SchalterControlForm == null) return;
			try
			{
				if (!shutdown) 
					Konfiguration.KonfigWindows.SetValue("Schalter_Show","false");
            
				foreach (SchalterControl control in m_SchalterControls)
					if (control != null)
						control.Dispose();
			}
			catch (Exception ex)
			{
				this.m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				this.m_SchalterControlForm.Dispose();
				this.m_SchalterControlForm = null;
				this.m_MenuItem_Anzeigen_Schalter.Checked = (this.m_SchalterControlForm != null);
			}
		}
		#endregion

		#region Drehscheibe
		/// <summary>
		/// Only the position is restored; no stored width or height is read or applied for this
		/// window.
		/// </summary>
		private bool Init_Drehscheibe()
		{
			if (this.m_DrehscheibeControlForm != null) return true;
			try
			{
				Konfiguration.KonfigWindows.SetValue("Drehscheibe_Show","true");
				// The turntable form receives the logger, m_ECoSControl and the full
				// configuration, as well as the window settings.
				m_DrehscheibeControlForm = new ControlGui.DrehscheibeControlForm(this.m_Logger,this.m_ECoSControl,this.m_Konfiguration,this.m_Konfiguration.KonfigWindows);
				this.m_DrehscheibeControlForm.MdiParent = this;
				int pos_x = this.m_Konfiguration.KonfigWindows.GetValueInt("Drehscheibe_X",0);
				int pos_y = this.m_Konfiguration.KonfigWindows.GetValueInt("Drehscheibe_Y",0);
				this.m_DrehscheibeControlForm.Location = new System.Drawing.Point(pos_x,pos_y);
				this.m_DrehscheibeControlForm.Show();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				this.m_MenuItem_Anzeigen_Drehscheibe.Checked = (this.m_DrehscheibeControlForm != null);
			}
		}

		private void DeInit_Drehscheibe(bool shutdown)
		{
			if (this.m_DrehscheibeControlForm == null) return;
			try
			{
				if (!shutdown) 
					Konfiguration.KonfigWindows.SetValue("Drehscheibe_Show","false");
			}
			catch (Exception ex)
			{
				this.m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				this.m_DrehscheibeControlForm.Dispose();
				this.m_DrehscheibeControlForm = null;
				this.m_MenuItem_Anzeigen_Drehscheibe.Checked = (this.m_DrehscheibeControlForm != null);
			}
		}
		#endregion

		#region Kran
		/// <summary>
		/// index selects a crane slot. The finally block reads slots 0 to 4, so m_KranControlForm
		/// must exist and hold at least five entries for it to complete.
		/// </summary>
		private bool Init_Kran(int index)
		{
			// Returns true at once when there are no locomotives, with no window opened.
			if (CGControl.ECoSLokList.Length == 0) return true;
			if (this.m_KranControlForm != null && this.m_KranControlForm[index] != null) return true;
			try
			{
				Konfiguration.KonfigWindows.SetValue(String.Format("Kran_{0}_Show",index),"true");
				ECoSObj.ECoSLok krabr = null;
				ECoSObj.ECoSLok krhs = null;
				// Scans every locomotive's settings for the KranBruecke_{index} and
				// KranHaus_{index} flags. There is no break, so when several locomotives carry a
				// flag, the last one in list order is used; when none does, the form receives null
				// for that part.
				foreach (ECoSObj.ECoSLok lok in CGControl.ECoSLokList)
				{
					Konfiguration konfiglok = new Konfiguration(this.m_Konfiguration.KonfigLok.RootKey,lok.ID.ToString());
					if (konfiglok.GetValueBoolean(String.Format("KranBruecke_{0}",index),false))
						krabr = lok;
					
					if (konfiglok.GetValueBoolean(String.Format("KranHaus_{0}",index),false))
						krhs = lok;
				}
				this.m_KranControlForm[index] = new ControlGui.KranControlForm(this.m_Konfiguration,krabr,krhs,index);
				this.m_KranControlForm[index].MdiParent = this;
				// The joystick-focus handler hooked here is unhooked in DeInit_Kran.
				this.m_KranControlForm[index].OnJoystickFocusChanged += new ControlGui.KranControlForm.OnJoystickFocusChangedEvent(this.ECoSControlGui_OnJoystickFocusChangedEvent);
				int pos_x = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Kran_X_{0}",index),0);
				int pos_y = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Kran_Y_{0}",index),0);
				// Width and height default to the size the new form already has, so a window with
				// no stored geometry keeps that size.
				int width = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Kran_W_{0}",index),m_KranControlForm[index].Size.Width);
				int height = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Kran_H_{0}",index),m_KranControlForm[index].Size.Height);
				this.m_KranControlForm[index].Size = new System.Drawing.Size(width,height);
				this.m_KranControlForm[index].Location = new System.Drawing.Point(pos_x,pos_y);
				this.m_KranControlForm[index].Show();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran1.Checked = (this.m_KranControlForm[0] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran2.Checked = (this.m_KranControlForm[1] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran3.Checked = (this.m_KranControlForm[2] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran4.Checked = (this.m_KranControlForm[3] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran5.Checked = (this.m_KranControlForm[4] != null);
			}
		}

		/// <summary>
		/// Does nothing when the array or the slot is empty.
		/// </summary>
		private void DeInit_Kran(int index, bool shutdown)
		{
			if (this.m_KranControlForm == null || this.m_KranControlForm[index] == null) return;
			try
			{
				if (!shutdown) 
					Konfiguration.KonfigWindows.SetValue(String.Format("Kran_{0}_Show",index),"false");
				this.m_KranControlForm[index].OnJoystickFocusChanged -= new ControlGui.KranControlForm.OnJoystickFocusChangedEvent(this.ECoSControlGui_OnJoystickFocusChangedEvent);
			}
			catch (Exception ex)
			{
				this.m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				this.m_KranControlForm[index].Dispose();
				this.m_KranControlForm[index] = null;
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran1.Checked = (this.m_KranControlForm[0] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran2.Checked = (this.m_KranControlForm[1] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran3.Checked = (this.m_KranControlForm[2] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran4.Checked = (this.m_KranControlForm[3] != null);
				this.m_MenuItem_Anzeigen_Kransteuerung_Kran5.Checked = (this.m_KranControlForm[4] != null);
			}
		}
		#endregion

		#region Gleisplan
		/// <summary>
		/// index selects a track-plan slot; as for the cranes, the finally block reads slots 0 to
		/// 4.
		/// </summary>
		private bool Init_Gleisplan(int index)
		{
			if (this.m_GleisplanForm[index] != null) return true;
			try
			{
				Konfiguration.KonfigWindows.SetValue(String.Format("Gleisplan_{0}_Show",index),"true");
				// The last argument is the toolbar height plus 35 pixels: a 28-pixel toolbar
				// passes 63.
				m_GleisplanForm[index] = new ElbeVel.GleisplanForm(this.m_Logger,this.DataDirectoryGleisplan,this.DataDirectoryGleisplanBilder,this.Konfiguration.KonfigWindows,this.m_ECoSControl,index,this.m_ToolBar.Size.Height+35);
				// Status-bar messages from the plan go to this form's OnStatusBarInfo;
				// DeInit_Gleisplan unhooks this.
				this.m_GleisplanForm[index].OnStatusBarInfo += new ElbeVel.GleisplanForm.OnStatusBarInfoEvent(this.OnStatusBarInfo);
				// The form is refreshed once before it becomes an MDI child and once after it is
				// shown.
				this.m_GleisplanForm[index].Refresh();
				this.m_GleisplanForm[index].MdiParent = this;
				int pos_x = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Gleisplan_{0}_X",index),0);
				int pos_y = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Gleisplan_{0}_Y",index),0);
				// A plan with no stored geometry opens at 400 by 300.
				int width = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Gleisplan_{0}_W",index),400);
				int height = this.m_Konfiguration.KonfigWindows.GetValueInt(String.Format("Gleisplan_{0}_H",index),300);
				this.m_GleisplanForm[index].Size = new System.Drawing.Size(width,height);
				this.m_GleisplanForm[index].Location = new System.Drawing.Point(pos_x,pos_y);
				this.m_GleisplanForm[index].Show();
				this.m_GleisplanForm[index].Refresh();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				this.m_MenuItem_Anzeigen_Gleisplan1.Checked = (this.m_GleisplanForm[0] != null);
				this.m_MenuItem_Anzeigen_Gleisplan2.Checked = (this.m_GleisplanForm[1] != null);
				this.m_MenuItem_Anzeigen_Gleisplan3.Checked = (this.m_GleisplanForm[2] != null);
				this.m_MenuItem_Anzeigen_Gleisplan4.Checked = (this.m_GleisplanForm[3] != null);
				this.m_MenuItem_Anzeigen_Gleisplan5.Checked = (this.m_GleisplanForm[4] != null);
			}
		}

		/// <summary>
		/// Unhooks the status-bar handler first, then, outside shutdown, writes the Show flag as
		/// false.
		/// </summary>
		private void DeInit_Gleisplan(int index, bool shutdown)
		{
			if (this.m_GleisplanForm[index] == null) return;
			try
			{
				this.m_GleisplanForm[index].OnStatusBarInfo -= new ElbeVel.GleisplanForm.OnStatusBarInfoEvent(this.OnStatusBarInfo);
				if (!shutdown) 
					Konfiguration.KonfigWindows.SetValue(String.Format("Gleisplan_{0}_Show",index),"false");
			}
			catch (Exception ex)
			{
				this.m_Logger.AddException(LogLevel.Error, ex);
			}
			finally
			{
				this.m_GleisplanForm[index].Dispose();
				this.m_GleisplanForm[index] = null;
				this.m_MenuItem_Anzeigen_Gleisplan1.Checked = (this.m_GleisplanForm[0] != null);
				this.m_MenuItem_Anzeigen_Gleisplan2.Checked = (this.m_GleisplanForm[1] != null);
				this.m_MenuItem_Anzeigen_Gleisplan3.Checked = (this.m_GleisplanForm[2] != null);
				this.m_MenuItem_Anzeigen_Gleisplan4.Checked = (this.m_GleisplanForm[3] != null);
				this.m_MenuItem_Anzeigen_Gleisplan5.Checked = (this.m_GleisplanForm[4] != null);
			}
		}
		#endregion

		#region Schaltbedingungen
		/// <summary>
		/// Returns false when the file does not exist. The list is reset to empty and the reader is
		/// created before that check, so a missing file still replaces any earlier list with an
		/// empty one.
		/// </summary>
		private bool InitSchaltbedingungen(string filename)
		{
			m_SchaltbedingungList = new ArrayList();
			m_INISchaltbedingungen = new Ralranor.Io.IniReader(filename, true);

			if (File.Exists(filename))
			{
				// Allgemein/Anzahl gives the number of Schaltbedingung_N sections to read,
				// numbered from 0; 0 is used when the key is absent.
				int anzahl = int.Parse(m_INISchaltbedingungen.GetKey("Allgemein","Anzahl","0"));
				for (int i=0;i<anzahl;i++)
				{
					string name = this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),"name","");
					// Each condition has 30 slots per array. Keys inside a section are numbered
					// from 1, so slot j reads wenn{j+1}ID and slot 0 comes from wenn1ID. Absent
					// IDs and states default to -1, absent delays to 0.
					int[] IDs = new int[30];
					int[] Zustaende = new int[30];
					int[] IDDanns = new int[30];
					int[] ZustaendeDanns = new int[30];
					uint[] Verzoegerungen = new uint[30];
					// int.Parse and uint.Parse throw on text that is not a number of their type,
					// such as a negative delay. Nothing here catches that, so the exception
					// reaches the caller and the list keeps only the conditions added before the
					// failing one.
					for (int j=0;j<IDs.Length;j++)
						IDs[j] = int.Parse(this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),String.Format("wenn{0}ID",j+1),"-1"));
					for (int j=0;j<Zustaende.Length;j++)
						Zustaende[j] = int.Parse(this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),String.Format("wenn{0}Zustand",j+1),"-1"));
					for (int j=0;j<IDDanns.Length;j++)
						IDDanns[j] = int.Parse(this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),String.Format("dann{0}ID",j+1),"-1"));
					for (int j=0;j<ZustaendeDanns.Length;j++)
						ZustaendeDanns[j] = int.Parse(this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),String.Format("dann{0}Zustand",j+1),"-1"));
					for (int j=0;j<Verzoegerungen.Length;j++)
						Verzoegerungen[j] = uint.Parse(this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),String.Format("dann{0}Verzoegerung",j+1),"0"));
					// Only the exact text "1" counts as true; active defaults to on and oder
					// defaults to off.
					bool active = (this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),"active","1") == "1");
					bool oder = (this.m_INISchaltbedingungen.GetKey(String.Format("Schaltbedingung_{0}",i),"oder","0") == "1");
					// Each condition is built with the configuration and CGControl, and is
					// disposed later by DeInitSchaltbedingungen.
					m_SchaltbedingungList.Add(new ElbeVel.Schaltbedingung(this.m_Konfiguration,this.CGControl,name,IDs,Zustaende,IDDanns,ZustaendeDanns,Verzoegerungen,active,oder));
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Disposes every condition, skipping null entries, then clears the list field, so a second
		/// call does nothing.
		/// </summary>
		private void DeInitSchaltbedingungen()
		{
			if (m_SchaltbedingungList != null)
			{
				foreach (ElbeVel.Schaltbedingung schaltbedingung in m_SchaltbedingungList)
					if (schaltbedingung != null)
						schaltbedingung.Dispose();
				m_SchaltbedingungList = null;
			}
		}
		#endregion

		/// <summary>
		/// OnStatusChangedInternal is raised by OnStatusChanged below.
		/// </summary>
		public event OnStatusChangedInternalEvent OnStatusChangedInternal;
		public event OnIdleChangedInternalEvent OnIdleChangedInternal;
		public event OnButtonStateChangedInternalEvent OnButtonStateChangedInternal;

		/// <summary>
		/// Empty body: calling it has no effect.
		/// </summary>
		private void OnStatusChangedInternalVoid(int status)
		{
		}

		/// <summary>
		/// Control.Invoke runs the event's handlers on the thread that owns this form's window
		/// handle and blocks until they finish; with no subscriber, nothing is invoked.
		/// </summary>
		private void OnStatusChanged(int status)
		{
			if (OnStatusChangedInternal != null)
				this.Invoke(OnStatusChangedInternal,new object[]{status});
		}

		/// <summary>
		/// Sends the hotkey to the first locomotive control that has joystick control, and only
		/// while connected to the central. Grouped controls are searched first, in slots 0 to 5.
		/// Inside each slot the search stops at the first match, but the outer loop goes on, so a
		/// match in each slot receives the hotkey. Single controls are searched only when no
		/// grouped control matched.
		/// </summary>
		private void HotkeyClick(int id)
		{
			if (this.ECOS_Connected())
			{
				bool foundlok = false;
				// m_LokControls is read at slots 0 to 5, so it needs at least six entries; null
				// slots are skipped.
				for (int i=0;i<6;i++)
				{
					if (this.m_LokControls[i] != null)
					{
						int cnt = 0;
						foreach (LokControl lokcontrol in this.m_LokControls[i])
						{
							if (lokcontrol.HasJoystickControl)
							{
								lokcontrol.TriggerHotkey(id);
								foundlok = true;
								break;
							}
							cnt++;
						}
					}
				}
				if (!foundlok)
				{
					foreach (LokControl lokcontrol in this.m_SingleLokControls)
					{
						if (lokcontrol.HasJoystickControl)
						{
							lokcontrol.TriggerHotkey(id);
							break;
						}
					}
				}
			}
		}

		#region EVENTS
		/// <summary>
		/// Empty handler: receiving an object has no effect.
		/// </summary>
		private void OnEachInfo(object obj)
		{
		}

		
		/// <summary>
		/// Empty handler, like OnEachInfo: calls to it have no effect.
		/// </summary>
		private void OnObjectInfo(object obj)
		{
			
		}

		#endregion
	}
}
