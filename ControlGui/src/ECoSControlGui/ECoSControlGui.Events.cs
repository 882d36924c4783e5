/*
 * Event handlers for the main window, which connect the TCP connection layer to the Windows Forms
 * UI. Callbacks that may arrive off the UI thread (idle state, status text, locomotive start and
 * stop) are forwarded through internal delegates with Invoke, so the control updates run on the UI
 * thread. Start and speed callbacks also keep per-locomotive running statistics in the
 * configuration store, under a key named by the locomotive id. The rest restores and saves the
 * window's position, size and state, toggles the connection, and opens, closes or rebuilds child
 * windows from menu items. Most of those menu items refuse to act until ECOS_Connected() reports a
 * live connection. The central's name in m_CentralName is shared by the reply handlers, the menu
 * captions and the prompts shown to the user.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;

using System.Windows.Forms;   

using Microsoft.DirectX.DirectInput;   

using ControlGui;
using ControlGuiConst;

using ECosMisc;

using ECoSObj;
using ECoSCom.TCP;

using Ralranor;
using Ralranor.Log;

namespace ECoSControlGui
{
    /// <summary>
    /// Zusammenfassung für ECoSControlGui.
    /// </summary>
    public partial class ECoSControlGui : System.Windows.Forms.Form
    {
        #region Idle Event

        private void OnIdleChangedInternalVoid(bool idle)
        {
            // When called from a worker thread, the method re-enters itself through Invoke with
            // the same flag and then returns, so the progress bar and picture box are only touched
            // on the UI thread and the work is not done twice.
            if ( this.InvokeRequired )
            {
                Invoke( new OnIdleChangedInternalEvent(this.OnIdleChangedInternalVoid), new object[] { idle } );
                return;
            }
            
            // The send buffer length goes straight into the progress bar, so it has to lie within
            // the bar's Minimum and Maximum for the assignment to succeed.
            m_ProgressBar_NetworkBuffer.Value = this.CGControl.CGCom.SendBufferLength;

            m_PictureBox_Idle.Visible = idle;
            
            // Sleep(0) gives up the rest of this thread's time slice to any other ready thread
            // before the handler returns.
            Thread.Sleep(0);
        }

        /// <summary>
        /// Forwards the idle flag synchronously through the OnIdleChangedInternal delegate on the
        /// UI thread; if no handler is attached, the notification is dropped.
        /// </summary>
        private void OnIdleChanged(bool idle)
        {
            if ( OnIdleChangedInternal != null )
                this.Invoke(this.OnIdleChangedInternal, new object[] { idle } );
        }

        #endregion

        #region Common_Event

        private void OnErrorInfo(ITcpMessageObject obj)
        {
            // The exact runtime type is compared, so a subclass of TcpMessageReply, like a null
            // object, falls through to the generic error box.
            if ( obj != null && obj.GetType() == typeof(TcpMessageReply) )
            {
                TcpMessageReply reply = (TcpMessageReply)obj;

                // keine Message-Box anzeigen bei reservierten Messages
                if ( reply.ErrorNr == 22 || reply.ErrorNr == 25 )
                    return;

                // The whole concatenated text, including the reply's id, command, parameter and
                // error number, is passed to Localization.GetString as the lookup key.
                MessageBox.Show( Localization.GetString("Es ist ein Fehler aufgetreten!\r\nType: reponseID: "+reply.ID.ToString()+"\r\nCommand: "+reply.Command+"\r\nParameter: "+reply.Parameter+"\r\nError-Nr: "+reply.ErrorNr) );
            }
            else
                MessageBox.Show( "Es ist ein unbekannter Fehler aufgetreten" );
        }

        private void OnLokManagerInfo(object obj)
        {
        }

        private void OnSchaltartikelManagerInfo(object obj)
        {
        }

        private void OnS88ManagerInfo(object obj)
        {
        }

        #endregion Common_Event
        
        #region OnCentralNameRefreshEvent

        /// <summary>
        /// Raised from OnBasisInfo when an "info" reply delivers a central name, so that the menu
        /// captions can be rewritten.
        /// </summary>
        public event OnCentralNameRefreshEventInternal OnCentralNameRefreshInternal;

        /// <summary>
        /// Rewrites three menu captions from m_CentralName. It touches controls directly, so it
        /// needs to run on the UI thread. The two captions with format strings put the name at the
        /// {0} position of the localized text.
        /// </summary>
        private void OnCentralNameRefreshInternalVoid()
        {
            m_MenuItem_Anzeigen_ECoSScreen.Text = String.Format(Localization.GetString("{0} Bildschirm"), m_CentralName);
            m_MenuItem_Zentrale.Text = m_CentralName;
            m_MenuItem_Zentrale_Reset.Text = String.Format(Localization.GetString("{0} zurücksetzen"), m_CentralName);
        }

        #endregion

        #region OnBasisInfo

        /// <summary>
        /// Dispatches base-object messages by exact type. A reply whose Parameter is "info" sets
        /// the central name from its first response and raises the refresh event. Any other reply,
        /// and any event, is scanned for responses whose command contains "status", which refresh
        /// the buttons. Non-info replies can also change the name without raising the refresh.
        /// </summary>
        private void OnBasisInfo(ITcpMessageObject obj)
        {
            if ( obj == null )
                return;
            
            if (obj.GetType() == typeof(TcpMessageReply))
            {
                TcpMessageReply reply = (TcpMessageReply)obj;
                    
                if ( reply.Parameter == "info" )
                {
                    //get the name of the central
                    if ( reply.Responses != null && reply.Responses.Count > 0 && reply.Responses[0] is TcpMessageResponse )
                    {
                        // For an "info" reply, the name is taken from the response's Command
                        // field, not from its Data field.
                        m_CentralName = ((TcpMessageResponse)reply.Responses[0]).Command;

                        if ( OnCentralNameRefreshInternal != null )
                            Invoke(OnCentralNameRefreshInternal);
                    }
                }
                else
                {
                    // The foreach casts each element to TcpMessageResponse, so Responses is
                    // expected to be non-null and to hold only responses of that type.
                    foreach ( TcpMessageResponse response in reply.Responses )
                    {
                        // IndexOf is a substring match, so any command containing "status" counts.
                        // Because "status" is tested first, a command containing both words only
                        // refreshes the buttons.
                        if ( response.Command.IndexOf("status") > -1 )
                            SetButtonStats();

                        else if ( response.Command.IndexOf("info") > -1 && response.Data.Length > 0 )
                            m_CentralName = response.Data;
                    }
                }
            }
            else if (obj.GetType() == typeof(TcpMessageEvent))
            {
                TcpMessageEvent evnt = (TcpMessageEvent)obj;
                    
                foreach ( TcpMessageResponse response in evnt.Responses )
                {
                    if ( response.Command.IndexOf("status") > -1 )
                        SetButtonStats();
                }                                        
            }
        }

        #endregion
        
        #region OnLokStartStopInfo

        /// <summary>
        /// Keeps a per-locomotive total of running seconds. A start stores the current time under
        /// "Started"; a stop adds the seconds since then to "LifeTime". Example: a start at
        /// 10:00:00 and a stop at 10:02:30 add 150 to LifeTime.
        /// </summary>
        private void OnLokStartStopInfo(int id, bool started)
        {
            // The configuration node is a child of the locomotive root key, named by the decimal
            // id, so each locomotive keeps its own counters.
            Konfiguration konfigLok = new Konfiguration( m_Konfiguration.KonfigLok.RootKey, id.ToString() );

            if ( started )
            {
                konfigLok.SetValue("Started", DateTime.Now );
            }
            else
            {
                // "Started" is read back as a string and parsed with DateTime.Parse, so it must be
                // stored in a form that Parse accepts. With no stored start, the default is now,
                // and roughly zero seconds are added.
                DateTime dtStart = DateTime.Parse( konfigLok.GetValueString("Started", DateTime.Now.ToString() ) );
                                                
                TimeSpan tsDiffZeit = DateTime.Now.Subtract( dtStart );

                int lifeTimeInSeconds = konfigLok.GetValueInt("LifeTime",0);

                // The cast truncates the fractional seconds of each run, so a run of 2.9 s adds 2.
                lifeTimeInSeconds = lifeTimeInSeconds + (int)tsDiffZeit.TotalSeconds;

                konfigLok.SetValue("LifeTime", lifeTimeInSeconds );
            }

            // Once the statistics are written, the start or stop is passed on synchronously to the
            // UI thread through OnLokStartStopInternal.
            if ( OnLokStartStopInternal != null )
            {
                this.Invoke(this.OnLokStartStopInternal, new object[] { id, started } );
            }
        }

        #endregion
        
        #region OnLokSpeedChangedInfo

        /// <summary>
        /// Builds a time-weighted speed average per locomotive. When a speed above zero is left,
        /// SpeedSum grows by seconds × old speed and SpeedSteps by seconds, so SpeedSum /
        /// SpeedSteps is the mean speed while moving. Example: speed 40 held for 30 s adds 1200 to
        /// SpeedSum and 30 to SpeedSteps.
        /// </summary>
        private void OnLokSpeedChangedInfo(int id,  int speedOld, int speedNew)
        {
            Konfiguration konfigLok = new Konfiguration(  m_Konfiguration.KonfigLok.RootKey, id.ToString() );

            // Time spent at speed 0 or below is left out of both sums, so standing still does not
            // lower the average.
            if ( speedOld > 0 )
            {
                // Without an earlier timestamp the default is now, so the interval is about zero
                // and the sums stay the same.
                DateTime dtLastSpeedChange = konfigLok.GetValueDateTime("LastSpeedChanged", DateTime.Now);

                                        
                TimeSpan tsDiffZeit = DateTime.Now.Subtract( dtLastSpeedChange );

                int speedSum = konfigLok.GetValueInt("SpeedSum", 0);

                int speedStepCount = konfigLok.GetValueInt("SpeedSteps", 0);

                // Fractional seconds are dropped, so changes less than a second apart add nothing
                // to either sum.
                int seconds = (int)tsDiffZeit.TotalSeconds;

                speedSum = speedSum + ( seconds * speedOld );

                speedStepCount = speedStepCount + seconds;

                konfigLok.SetValue("SpeedSum", speedSum );

                konfigLok.SetValue("SpeedSteps", speedStepCount );
            }

            // The timestamp is written on every change, including from speed 0, so the next
            // interval is measured from this change. It is stored as a string and read back with
            // GetValueDateTime.
            konfigLok.SetValue("LastSpeedChanged", DateTime.Now.ToString() );
        }

        #endregion

        #region OnObjektStateChanged

        /// <summary>
        /// Hands every state change of an object id to each switching condition in list order; when
        /// no list exists the change is ignored.
        /// </summary>
        private void OnObjektStateChangedInfo(int id, int stateOld, int stateNew)
        {
            if (m_SchaltbedingungList != null)
            {
                foreach (ElbeVel.Schaltbedingung sb in m_SchaltbedingungList)
                {
                    sb.Check(id, stateOld, stateNew);
                }
            }
        }

        #endregion


        #region OnLokStartStopInternal

        /// <summary>
        /// Keeps the active-locomotive combo box in step with start and stop messages. It looks up
        /// the locomotive with the given id in the control's list, then adds it on start if it is
        /// not already there, or removes it on stop. The count label is refreshed even when no
        /// locomotive matches.
        /// </summary>
        private void ECoSControlGui_OnLokStartStopInternal(int id, bool started)
        {
            try
            {
                #region Lokliste füllen

                if (this.CGControl != null && this.CGControl.ECoSLokList != null)
                {
                    foreach (ECoSLok lok in this.CGControl.ECoSLokList)
                    {
                        if (lok.ID == id)
                        {
                            if (started == true)
                            {
                                if (m_ComboBox_ActiveLocomotives.Items.Contains(lok) == false)
                                {
                                    m_ComboBox_ActiveLocomotives.Items.Add(lok);

                                    // A selection is only forced when the list goes from empty to
                                    // one entry, so adding later locomotives keeps the user's
                                    // current choice.
                                    if (m_ComboBox_ActiveLocomotives.Items.Count == 1)
                                        m_ComboBox_ActiveLocomotives.SelectedIndex = 0;
                                }
                            }
                            else
                            {
                                m_ComboBox_ActiveLocomotives.Items.Remove(lok);

                                // After a removal, the selection jumps to the first remaining
                                // entry whatever was chosen before; an empty list gets no
                                // selection.
                                if (m_ComboBox_ActiveLocomotives.Items.Count > 0)
                                    m_ComboBox_ActiveLocomotives.SelectedIndex = 0;
                            }

                            // Only the first locomotive with a matching id is handled.
                            break;
                        }
                    }

                    m_Label_ActiveLocomotives_Count.Text = m_ComboBox_ActiveLocomotives.Items.Count.ToString();
                }

                #endregion 
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region OnLokStartStopInternal

        /// <summary>
        /// Raised synchronously on the UI thread from OnLokStartStopInfo with the locomotive id and
        /// the started flag.
        /// </summary>
        public event OnLokStartStopEventInternal OnLokStartStopInternal;
        
        #endregion
        
        #region OnStatusBarInfo

        public event OnStatusBarInfoEventInternal OnStatusBarInfoInternal;

        /// <summary>
        /// The string[] is passed where Invoke expects object[], which array covariance allows; it
        /// supplies the single text argument. Without a handler the text is dropped.
        /// </summary>
        private void OnStatusBarInfo(string infoText)
        {
            if ( OnStatusBarInfoInternal != null )
                this.Invoke(this.OnStatusBarInfoInternal, new string[] { infoText } );
        }

        private void ECoSControlGui_OnStatusBarInfoInternal(string infoText)
        {
            m_StatusBar.Text = infoText;
        }

        #endregion
        
        #region Events

        /// <summary>
        /// The size is stored only in the Normal state, so a maximized size never replaces the
        /// restore size. The state is stored for any state except Minimized, so a restart never
        /// reopens minimized. The background image is redrawn for every visible, non-minimized
        /// resize.
        /// </summary>
        private void ElbeVel_Resize(object sender, EventArgs e)
        {          
            if ( this.Visible && this.WindowState == FormWindowState.Normal )
            {
                this.Konfiguration.KonfigWindows.SetValue("Main_W", this.Size.Width);
                this.Konfiguration.KonfigWindows.SetValue("Main_H", this.Size.Height);                
            }
            if ( this.Visible && this.WindowState != FormWindowState.Minimized )
            {
                this.Konfiguration.KonfigWindows.SetValue("Main_State", (Int32)this.WindowState);                
                ShowBackgoundImage();
            }
        }

        private void ECoSControlGui_Move(object sender, EventArgs e)
        {
            // A minimized or hidden window is skipped, so its location is never saved as the place
            // to reopen.
            if ( !this.Visible || this.WindowState == FormWindowState.Minimized )
                return;

            this.Konfiguration.KonfigWindows.SetValue("Main_X", this.Location.X);                
            this.Konfiguration.KonfigWindows.SetValue("Main_Y", this.Location.Y);                            
        }
 
        /// <summary>
        /// Toggles the connection: it connects when disconnected and disconnects otherwise, then
        /// refreshes the buttons to match the new state. It ignores both arguments, so it can be
        /// called with nulls.
        /// </summary>
        private void m_Button_Init_Click(object sender, EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                ECOS_Init();
            }
            else
            {
                ECOS_Deinit();
            }

            SetButtonStats();         
        }

        #endregion

        #region Einmalige Events
        
        /// <summary>
        /// Runs once when the form loads. It works out the program directory, restores the saved
        /// window geometry, resets the idle indicator and debug menu, applies the stored option
        /// flags, and connects at once if m_AutoStart is set.
        /// </summary>
        private void ElbeVel_Load(object sender, System.EventArgs e)
        {
            //set program path
            m_ProgPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
            if (m_ProgPath.StartsWith("file:\\"))
                m_ProgPath = m_ProgPath.Substring("file:\\".Length);
            
            //set pos and size
            Int32 x    = this.Konfiguration.KonfigWindows.GetValueInt("Main_X", 0);
            Int32 y    = this.Konfiguration.KonfigWindows.GetValueInt("Main_Y", 0);
            Int32 w    = this.Konfiguration.KonfigWindows.GetValueInt("Main_W", 800);
            Int32 h    = this.Konfiguration.KonfigWindows.GetValueInt("Main_H", 600);
            Int32 state = this.Konfiguration.KonfigWindows.GetValueInt("Main_State", (Int32)FormWindowState.Normal);
            
            this.Location    = new Point( x, y );
            this.Size        = new Size( w, h );
            // The stored integer is cast back to FormWindowState, the inverse of the cast used
            // when the state was saved in the resize handler.
            this.WindowState = (FormWindowState)state;

            SetButtonStats();
          
            m_PictureBox_Idle.Visible = false;

            // The flags are read before Parse_Option_Flags, and m_AutoStart is checked after it.
            m_OptionFlags = this.Konfiguration.GetValueInt("OptionFlags", 0);

            Parse_Option_Flags();

            m_MenuItem_Debug.Visible = false;

            if ( m_AutoStart )
            {
                // The click handler ignores its arguments, so passing nulls connects exactly as a
                // button press does.
                this.m_Button_Init_Click(null,null);
            }
        }

        #endregion
        
        #region Init/DeInit

        /// <summary>
        /// Flips the control's Stopped flag on each press while connected; without a connection the
        /// press does nothing.
        /// </summary>
        private void m_Button_Stop_Click(object sender, System.EventArgs e)
        {
            if ( ECOS_Connected() )
            {
                CGControl.Stopped = !CGControl.Stopped;
            }
        }


        private void ElbeVel_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // No is the default button, so pressing Enter keeps the application open. Setting
            // Cancel stops the close before any disconnect happens.
            if (MessageBox.Show(Localization.GetString("Soll die Anwendung beendet werden?"), Localization.GetString("Frage"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                e.Cancel = true;
                return;
            }

            // The connection is shut down before the window closes.
            ECOS_Deinit();
        }
        
        #endregion

        #region Fenster

        /// <summary>
        /// Disposes the log window and clears the field when the window closes itself, so the next
        /// menu click creates a new one. The checkmark is then taken from the field.
        /// </summary>
        private void m_VerbindungslogForm_Closed(object sender, EventArgs e)
        {
            if (m_VerbindungslogForm != null)
            {
                m_VerbindungslogForm.Dispose();
                m_VerbindungslogForm = null;
            }

            m_MenuItem_Anzeigen_Verbindungslog.Checked = (m_VerbindungslogForm != null);
        }
               
        /// <summary>
        /// Same pattern for the central screen window: dispose, clear the field, and let the
        /// checkmark follow it.
        /// </summary>
        private void m_ECoSScreenForm_Closed(object sender, EventArgs e)
        { 
            if ( m_ECoSScreenForm != null )
            {
                m_ECoSScreenForm.Dispose();
                m_ECoSScreenForm = null;
            }

            m_MenuItem_Anzeigen_ECoSScreen.Checked = (m_ECoSScreenForm != null);
        }
              
        /// <summary>
        /// Finds the clicked item's position in the single-locomotive menu collection, uses that
        /// position as the index for DeInit_Single_Lokomotive, then removes and disposes the item.
        /// </summary>
        private void SingleLokClick(object sender, EventArgs e)
        {
            if ( m_MenuSingleLokControl != null )
            {
                int i = 0;
                foreach ( MenuItem item in m_MenuSingleLokControl )
                {
                    if ( (object)item == sender )
                    {
                        DeInit_Single_Lokomotive(i, false);
                        this.m_MenuSingleLokControl.Remove(item);
                        item.Dispose();
                        // The loop has to stop right after Remove, because changing the collection
                        // invalidates the foreach enumerator.
                        break;
                    }

                    i++;
                }
            }
        }

        #endregion

        #region Menü (Verbindungsoptionen,Anzeigen)

        /// <summary>
        /// Connection options can only be changed while disconnected. The modal dialog is disposed
        /// in finally whether it closed normally or its creation threw.
        /// </summary>
        private void m_MenuItem_Verbindungsoptionen_Click(object sender, System.EventArgs e)
        {
            if ( ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte beenden Sie die Verbindung zur {0}."),m_CentralName) );
                return;
            }

            VerbindungsoptionenForm form = null;
            
            try
            {
                form = new VerbindungsoptionenForm( this.Konfiguration);
                form.ShowDialog();
            }
            catch(Exception exp)
            {
                MessageBox.Show(String.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), exp.Message) );
            }
            finally
            {
                if ( form != null )
                {
                    form.Dispose();
                    form = null;
                }
            }
        }

        /// <summary>
        /// Toggles the central screen window: the first click creates it as an MDI child at the
        /// saved geometry, and the next click disposes it. Not available for a local connection.
        /// The IP address is read from the connection settings, with a built-in default.
        /// </summary>
        private void m_MenuItem_Anzeigen_ECoSScreen_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }           
           
            try
            {
                if ( m_ECoSScreenForm == null )
                {
                    if (this.Konfiguration.KonfigVerbindung.GetValueBoolean("LocalConnection", false))
                    {
                        MessageBox.Show( Localization.GetString("Bei lokaler Verbindung ist diese Funktion nicht verfügbar."));
                        // This return still runs the finally block, so the checkmark stays
                        // cleared.
                        return;
                    }
                    
                    //neue ECOSscreenForm erstellen.
                    m_ECoSScreenForm = new ElbeVel.ECoSScreenForm( m_CentralName, this.Konfiguration.KonfigWindows, this.Konfiguration.KonfigVerbindung.GetValueString("IP","192.168.0.102"));
                    
                    m_ECoSScreenForm.MdiParent = this;
                    // The Closed handler clears the field and the checkmark when the user closes
                    // the window itself instead of using the menu.
                    m_ECoSScreenForm.Closed += new EventHandler(m_ECoSScreenForm_Closed);

                    //position und größe des Fensters laden
                    Int32 x = m_Konfiguration.KonfigWindows.GetValueInt("ECoSScreen_X", 0);
                    Int32 y = m_Konfiguration.KonfigWindows.GetValueInt("ECoSScreen_Y", 0);
                    Int32 w = m_Konfiguration.KonfigWindows.GetValueInt("ECoSScreen_W", 200);
                    // Without saved values, the window opens at 0,0 with a size of 200×170.
                    Int32 h = m_Konfiguration.KonfigWindows.GetValueInt("ECoSScreen_H", 170);
            
                    m_ECoSScreenForm.Size = new Size( w, h);
                    m_ECoSScreenForm.Location = new Point( x, y );

                    m_ECoSScreenForm.Show();
                }
                else
                {
                    m_ECoSScreenForm.Dispose();
                    m_ECoSScreenForm = null;
                }
            }
            catch(Exception exp)
            {
                // If creation fails part way, the half-built window is disposed, so the field is
                // null and the next click tries again.
                if ( m_ECoSScreenForm != null )
                {
                    m_ECoSScreenForm.Dispose();
                    m_ECoSScreenForm = null;
                }

                MessageBox.Show(String.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), exp.Message ) );
            }
            finally
            {
                // Runs on every path, including the early return and the exception, so the
                // checkmark always mirrors whether the window exists.
                m_MenuItem_Anzeigen_ECoSScreen.Checked = (m_ECoSScreenForm != null);
            }
        }

        /// <summary>
        /// Toggles the connection log window, which is given the logger and the control's
        /// communication object. Its checkmark follows the field, as in the screen handler.
        /// </summary>
        private void m_MenuItem_Verbindungslog_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            try
            {
                if ( m_VerbindungslogForm == null )
                {                    
                    //neue Verbindungslogform erstellen.
                    m_VerbindungslogForm = new VerbindungslogForm( m_Logger, this.CGControl.CGCom );
                    
                    m_VerbindungslogForm.Closed += new EventHandler(m_VerbindungslogForm_Closed);

                    m_VerbindungslogForm.Show();
                }
                else
                {
                    m_VerbindungslogForm.Dispose();
                    m_VerbindungslogForm = null;
                }            
            }
            catch(Exception exp)
            {
                if ( m_VerbindungslogForm != null )
                {
                    m_VerbindungslogForm.Dispose();
                    m_VerbindungslogForm = null;
                }
                MessageBox.Show(String.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), exp.Message) );

            }
            finally
            {
                this.m_MenuItem_Anzeigen_Verbindungslog.Checked = (m_VerbindungslogForm != null);
            }
        }

        #endregion

        #region Menü (Auswahlfenster)

        /// <summary>
        /// Opens the locomotive selection dialog modally. After it closes, every one of the six
        /// locomotive windows that is open is torn down and rebuilt, so it shows the new selection.
        /// </summary>
        private void m_MenuItem_LokAuswahl_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show( String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            Konfiguration_LokAuswahlForm form = null;
            
            try
            {
                form = new Konfiguration_LokAuswahlForm( this.m_Logger, CGControl, this.Konfiguration );
                
                if ( form != null )
                    form.ShowDialog();

                // Indices 0 to 5 are read, so m_LokControlForm must hold at least six entries.
                for(int i=0;i<6;i++)
                {                    
                    if ( m_LokControlForm[i] != null )
                    {
                        DeInit_Lokomotive(i, true);
                        Init_Lokomotive(i);
                    }
                }
            }
            catch(Exception exp)
            {
                MessageBox.Show( String.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), exp.Message) );
            }
            finally
            {
                if ( form != null )
                {
                    form.Dispose();
                    form = null;
                }
            }
        }

        /// <summary>
        /// Same pattern for the turntable settings: modal dialog, then rebuild the turntable window
        /// if it is open. This dialog gets m_ECoSControl where the selection dialogs get CGControl.
        /// </summary>
        private void m_MenuItem_Konfiguration_Drehscheibe_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show( String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            DrehscheibeEinstellungForm form = null;
            
            try
            {
                form = new DrehscheibeEinstellungForm( this.m_Logger, this.Konfiguration, this.m_ECoSControl);
                
                if ( form != null )
                    form.ShowDialog();

                if ( this.m_DrehscheibeControlForm != null )
                {
                    DeInit_Drehscheibe(false);
                    Init_Drehscheibe();
                }
            }
            catch(Exception exp)
            {
                MessageBox.Show( String.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), exp.Message) );
            }
            finally
            {
                if ( form != null )
                {
                    form.Dispose();
                    form = null;
                }
            }
        }

        /// <summary>
        /// Opens the accessory selection dialog. After it closes, an open accessory window is
        /// rebuilt through DeInit_Schaltartikel(true) and Init_Schaltartikel.
        /// </summary>
        private void m_MenuItem_SchaltartikelAuswahl_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show( String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }

            Konfiguration_SchaltartikelAuswahlForm form = null;

            try
            {
                form = new Konfiguration_SchaltartikelAuswahlForm(this.m_Logger, this.CGControl, this.Konfiguration );
                
                if ( form != null )
                    form.ShowDialog();

                if ( this.m_SchaltartikelControlForm != null )
                {
                    DeInit_Schaltartikel(true);
                    
                    Init_Schaltartikel();
                }
            }
            catch(Exception exp)
            {
                MessageBox.Show( String.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), exp.Message) );
            }
            finally
            {
                if ( form != null )
                {
                    form.Dispose();
                    form = null;
                }
            }
        }

        /// <summary>
        /// Opens the S88 selection dialog. After it closes, an open S88 window is rebuilt through
        /// DeInit_S88(true) and Init_S88.
        /// </summary>
        private void m_MenuItem_Konfiguration_S88Auswahl_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show( String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
              
            Konfiguration_S88AuswahlForm form = null;
            
            try
            {
                form = new Konfiguration_S88AuswahlForm(this.m_Logger, this.CGControl, this.Konfiguration );
                
                if ( form != null )
                    form.ShowDialog();

                if ( this.m_S88ControlForm != null )
                {
                    DeInit_S88(true);
                    Init_S88();
                }
            }
            catch(Exception exp)
            {
                MessageBox.Show( String.Format(Localization.GetString("Das Fenster konnte nicht erstellt werden. {0}"), exp.Message) );
            }
            finally
            {
                if ( form != null )
                {
                    form.Dispose();
                    form = null;
                }
            }
        }

        #endregion

        #region Menü allgemein
        
        private void m_MenuItem_Aktion_Init_Click(object sender, EventArgs e)
        {
            // The menu entry reuses the button's toggle logic, so the menu and the button always
            // do the same thing.
            m_Button_Init_Click(sender, null);
        }

        private void m_MenuItem_Stop_Click(object sender, EventArgs e)
        {
            m_Button_Stop_Click(sender, null);
        }
       
        #endregion

        #region Menü speziell
        
        /// <summary>
        /// Toggles the keyboard input window. Errors go to the log instead of a message box, and
        /// finally sets the checkmark from whether the window exists.
        /// </summary>
        private void m_MenuItem_Anzeigen_KeyboardInput_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
                        
            try
            {
                if ( m_KeyboardInputForm != null )
                {
                    DeInit_KeyboardInput(false);
                }
                else
                {
                    Init_KeyboardInput();
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp);
            }
            finally
            {
                m_MenuItem_Anzeigen_KeyboardInput.Checked = (m_KeyboardInputForm != null);
            }
        }


        /// <summary>
        /// Toggles the accessory window with the same guard, error logging and checkmark pattern.
        /// </summary>
        private void m_MenuItem_Anzeigen_Schaltartikel_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            try
            {
                if ( m_SchaltartikelControlForm != null )
                {
                    DeInit_Schaltartikel(false);
                }
                else
                {
                    Init_Schaltartikel();
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp);
            }
            finally
            {
                m_MenuItem_Anzeigen_Schaltartikel.Checked = (m_SchaltartikelControlForm != null);
            }
        }

        /// <summary>
        /// Toggles the S88 window with the same guard, error logging and checkmark pattern.
        /// </summary>
        private void m_MenuItem_Anzeigen_S88_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            try
            {
                if ( m_S88ControlForm != null )
                {
                    DeInit_S88(false);
                }
                else
                {
                    Init_S88();
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp);
            }
            finally
            {
                m_MenuItem_Anzeigen_S88.Checked = (m_S88ControlForm != null);
            }
        }

        /// <summary>
        /// Toggles the switch window with the same guard, error logging and checkmark pattern.
        /// </summary>
        private void m_MenuItem_Anzeigen_Schalter_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            try
            {
                if ( m_SchalterControlForm != null )
                {
                    DeInit_Schalter(false);
                }
                else
                {
                    Init_Schalter();
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp);
            }
            finally
            {
                m_MenuItem_Anzeigen_Schalter.Checked = (m_SchalterControlForm != null);
            }
        }

        /// <summary>
        /// Toggles the turntable window with the same guard, error logging and checkmark pattern.
        /// </summary>
        private void m_MenuItem_Anzeigen_Drehscheibe_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            try
            {
                if ( m_DrehscheibeControlForm != null )
                {
                    DeInit_Drehscheibe(false);
                }
                else
                {
                    Init_Drehscheibe();
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp);
            }
            finally
            {
                m_MenuItem_Anzeigen_Drehscheibe.Checked = (m_DrehscheibeControlForm != null);
            }
        }
        
        /// <summary>
        /// Menu entries Loks1 to Loks5 map to slots 0 to 4 of m_LokControlForm. Each click creates
        /// the window in its slot if the slot is empty, and otherwise tears it down.
        /// </summary>
        private void m_MenuItem_Anzeigen_Loks1_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            int lokNr = 0;
            
            try
            {
                if ( m_LokControlForm[lokNr] != null )
                {
                    DeInit_Lokomotive(lokNr, false);
                }                
                else
                {
                    Init_Lokomotive(lokNr);
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp );
            }
        }
        
        /// <summary>
        /// Same toggle for slot 1.
        /// </summary>
        private void m_MenuItem_Anzeigen_Loks2_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            int lokNr = 1;
            
            try
            {
                if ( m_LokControlForm[lokNr] != null )
                {
                    DeInit_Lokomotive(lokNr, false);
                }                
                else
                {
                    Init_Lokomotive(lokNr);
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp );
            }
        }

        /// <summary>
        /// Same toggle for slot 2.
        /// </summary>
        private void m_MenuItem_Anzeigen_Loks3_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            int lokNr = 2;
            
            try
            {
                if ( m_LokControlForm[lokNr] != null )
                {
                    DeInit_Lokomotive(lokNr, false);
                }                
                else
                {
                    Init_Lokomotive(lokNr);
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp );
            }
        }

        /// <summary>
        /// Same toggle for slot 3.
        /// </summary>
        private void m_MenuItem_Anzeigen_Loks4_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            int lokNr = 3;
            
            try
            {
                if ( m_LokControlForm[lokNr] != null )
                {
                    DeInit_Lokomotive(lokNr, false);
                }                
                else
                {
                    Init_Lokomotive(lokNr);
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp );
            }
        }

        /// <summary>
        /// Same toggle for slot 4, the highest slot that has its own menu entry.
        /// </summary>
        private void m_MenuItem_Anzeigen_Loks5_Click(object sender, System.EventArgs e)
        {
            if ( !ECOS_Connected() )
            {
                MessageBox.Show(String.Format(Localization.GetString("Bitte starten Sie die Verbindung zur {0}."), m_CentralName));
                return;
            }
            
            int lokNr = 4;
            
            try
            {
                if ( m_LokControlForm[lokNr] != null )
                {
                    DeInit_Lokomotive(lokNr, false);
                }                
                else
                {
                    Init_Lokomotive(lokNr);
                }
            }
            catch(Exception exp)
            {
                m_Logger.AddException(LogLevel.Error, exp );
            }
        }

        #endregion
    }
}
