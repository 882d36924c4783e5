/*
 * Holds the state of the main window: the designer-built menus, toolbar, status bar and buttons,
 * the child forms and control arrays for the Lok, Gleisplan, Kran, S88, Schalter and Drehscheibe
 * views, and the data-folder paths. The constructor sets the thread culture before it builds any
 * control, so localized strings and the window title come out in one language. It then hooks the
 * internal status-bar event, which Dispose unhooks again. Most fields stay null or empty until
 * other code fills them.
 */
using ECoSControlGui;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ralranor.Io;
using Ralranor.Log;

namespace ECoSControlGui
{
	public partial class ECoSControlGui : System.Windows.Forms.Form
	{
		/// <summary>
		/// Designer container for components; Dispose disposes it only when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ElbeVel.JoystickControl m_JoystickControl;
		private System.Windows.Forms.MainMenu m_MainMenu;
		private System.Windows.Forms.ToolBar m_ToolBar;
		private System.Windows.Forms.StatusBar m_StatusBar;
		private System.Windows.Forms.Button m_Button_Init;
		private System.Windows.Forms.Button m_Button_Stop;
		private System.Windows.Forms.MenuItem m_PopupMenu_Konfiguration;
		private System.Windows.Forms.MenuItem m_PopupMenu_Anzeigen;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Verbindungslog;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_LokAuswahl;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Loks;
		private System.Windows.Forms.MenuItem m_PopupMenu_Aktion;
		private System.Windows.Forms.MenuItem m_MenuItem_Aktion_Init;
		private System.Windows.Forms.MenuItem m_MenuItem_Aktion_Stop;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Schaltartikel;
		private ECoSControl.CGControl m_ECoSControl;
		private Konfiguration m_Konfiguration;
		private SchaltartikelControl[] m_SchaltartikelControls;
		private S88Control[] m_S88Controls;
		private SchalterControl[] m_SchalterControls;
		private VerbindungslogForm m_VerbindungslogForm;
		private System.Windows.Forms.MenuItem m_MenuItem_Aktion_Beenden;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Status;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Status_Lokomotiven;
		private System.Windows.Forms.PictureBox m_PictureBox_Idle;
		private System.Windows.Forms.MenuItem m_MenuItem_Hilfe;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_Verbindungsoptionen;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_Einstellungen;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Gleisplan;
		private ControlGui.KeyboardInputForm m_KeyboardInputForm;
		private SchaltartikelControlForm m_SchaltartikelControlForm;
		private S88ControlForm m_S88ControlForm;
		private SchalterControlForm m_SchalterControlForm;
		private System.Windows.Forms.MenuItem m_MenuItem_Aktion_GleisplanEditor;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_SchaltartikelAuswahl;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Loks1;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Loks2;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Loks3;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Loks4;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Loks5;
		private System.Windows.Forms.MenuItem m_MenuItm_Hotkeys;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F1;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F2;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F3;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F4;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F5;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F6;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F7;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F8;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F9;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F10;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F11;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_F12;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_ECoSScreen;
		private ElbeVel.ECoSScreenForm m_ECoSScreenForm;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_Schaltbedingungen;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_CtrlS;
		private System.Windows.Forms.MenuItem m_MenuItemHotkey_CtrlR;
		private System.Windows.Forms.MenuItem m_MenuItem_GP_Editor_1;
		private System.Windows.Forms.MenuItem m_MenuItem_GP_Editor_2;
		private System.Windows.Forms.MenuItem m_MenuItem_GP_Editor_3;
		private System.Windows.Forms.MenuItem m_MenuItem_GP_Editor_4;
		private System.Windows.Forms.MenuItem m_MenuItem_GP_Editor_5;
		private System.Collections.ArrayList m_SchaltbedingungList;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_LoksAuswahl;
		private string m_CentralName;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Konfiguration;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Kransteuerung;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_KranEinstellung;
		private string m_ProgPath;
		private System.Windows.Forms.MenuItem m_MenuItem_Zentrale;
		private System.Windows.Forms.MenuItem m_MenuItem_Zentrale_Backup;
		private System.Windows.Forms.MenuItem m_MenuItem_Zentrale_Restore;
		private System.Windows.Forms.MenuItem m_MenuItem_Zentrale_Reset;
		private System.Windows.Forms.SaveFileDialog m_SaveFileDialog;
		private System.Windows.Forms.OpenFileDialog m_OpenFileDialog;
		private int m_OptionFlags;
		private ControlGui.SoundProfile[] m_SoundProfiles;
		private System.Windows.Forms.MenuItem m_MenuItem_Zentrale_Status;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_KranEinstellung_Kran1;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_KranEinstellung_Kran2;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_KranEinstellung_Kran3;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_KranEinstellung_Kran4;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_KranEinstellung_Kran5;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Kransteuerung_Kran1;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Kransteuerung_Kran2;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Kransteuerung_Kran3;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Kransteuerung_Kran4;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Kransteuerung_Kran5;
		private Microsoft.DirectX.DirectSound.Device m_SoundDevice;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Drehscheibe;
		private Ralranor.Io.IniReader m_INISchaltbedingungen;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_S88Auswahl;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration_Drehscheibe;
		private System.Windows.Forms.MenuItem m_MenuItem_Zentrale_DatenBereitstellen;
		private System.Windows.Forms.MenuItem m_MenuItem_Debug;
		private System.Windows.Forms.ProgressBar m_ProgressBar_NetworkBuffer;
		private System.Windows.Forms.MenuItem m_MenuItem_Zentrale_Update;
		private System.Windows.Forms.Label m_Label_LocalConnection;
		private System.Windows.Forms.Label m_Label_ActiveLocomotives;
		private System.Windows.Forms.Label m_Label_ActiveLocomotives_Count;
		private System.Windows.Forms.ComboBox m_ComboBox_ActiveLocomotives;
		private System.Windows.Forms.Button m_Button_ActiveLocStop;
		private ControlGui.DrehscheibeControlForm m_DrehscheibeControlForm;
		private System.Windows.Forms.MenuItem menuItem1;
		/// <summary>
		/// Copied from the constructor's autoStart argument and not changed in this file.
		/// </summary>
		private bool m_AutoStart;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Gleisplan1;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Gleisplan2;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Gleisplan3;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Gleisplan4;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Gleisplan5;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_S88;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Schalter;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_KeyboardInput;
		private System.Windows.Forms.MenuItem m_MenuItem_Anzeigen_Loks6;
		private Ralranor.Log.ILogger m_Logger;
		/// <summary>
		/// These folder paths all start as null, and nothing in the constructor assigns them.
		/// </summary>
		private string m_DataDirectoryApp = null;
		private string m_DataDirectoryKonfig = null;
		private string m_DataDirectoryLog = null;
		private string m_DataDirectoryGleisplan = null;
		private string m_DataDirectoryGleisplanBilder = null;
		private string m_DataDirectoryLok = null;
		private string m_DataDirectoryLokBilder = null;
		private string m_DataDirectoryLokFunktionBilder = null;
		/// <summary>
		/// The order of steps matters: logger, culture, localized name, controls, then anything
		/// that touches a control.
		/// </summary>
		public ECoSControlGui(bool autoStart)
		{
			// Gives m_Logger an instance at once, so it is not null while the rest of construction
			// runs.
			m_Logger = new Ralranor.Log.LogNull();
			m_AutoStart = autoStart;
			// Only "de" and "en" are told apart. "de" gives de-DE, while "en" and every other
			// value, for example "fr", end in en-GB, so the last two branches act the same.
			string cultureSymbol = GetCultureIdentifier();
			if( cultureSymbol == "de" )
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo( "de-DE" );
			}
			else if( cultureSymbol == "en" )
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo( "en-GB" );
			}
			else
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo( "en-GB" );
			}
			// The UI culture is set to the same CultureInfo object, so resource lookups and number
			// or date formatting follow one culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// Read after the culture is set, so the lookup runs under the chosen UI culture.
			// Moving it above the culture block would look it up under the thread's previous
			// culture.
			m_CentralName = ECosMisc.Localization.GetString("Zentrale");
			// Creates the controls. Every line below uses a control, such as m_Button_Stop or
			// m_PictureBox_Idle, that would still be null before this call.
			InitializeComponent();
			System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			this.Text = string.Format( "{0} Version {1}.{2}.{3} Rev. {4}", this.Text, version.Major, version.Minor, version.Build, version.Revision );
			m_Button_Stop.Image = ElbeVel.ResourceHelper.GetResourceImage("global_stop.png");
			m_PictureBox_Idle.Image = ElbeVel.ResourceHelper.GetResourceImage("flash.png");
			// The Alt+F4 shortcut is assigned in code after InitializeComponent, so it overrides
			// any shortcut the designer gave this item.
			m_MenuItem_Aktion_Beenden.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			// Subscribed once per form instance; Dispose removes the same handler when disposing
			// is true.
			OnStatusBarInfoInternal += new OnStatusBarInfoEventInternal(ECoSControlGui_OnStatusBarInfoInternal);
			m_Button_ActiveLocStop.Image = ElbeVel.ResourceHelper.GetResourceImage( "stop.png" );
		}
		/// <summary>
		/// With disposing true, managed parts are released here. With disposing false, only the
		/// base class cleanup runs.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
// A freshly created delegate removes the handler, because delegates compare equal by target object
// and method.
OnStatusBarInfoInternal -= new OnStatusBarInfoEventInternal( ECoSControlGui_OnStatusBarInfoInternal );
				if(components != null)
					components.Dispose();
			}
			// Runs in both branches, so the base Form always gets to release its own resources.
			base.Dispose( disposing );
		}
		/// <summary>
		/// The outer array has six slots, and each inner LokControl array stays null until
		/// something assigns it.
		/// </summary>
		private LokControl[][] m_LokControls = new LokControl[6][];
		/// <summary>
		/// Seven form slots, each null until a form is created and stored.
		/// </summary>
		private LokControlForm[] m_LokControlForm = new LokControlForm[7];
		/// <summary>
		/// Six slots; an entry stays null until its form is created.
		/// </summary>
		private ElbeVel.GleisplanForm[] m_GleisplanForm = new ElbeVel.GleisplanForm[6];
		/// <summary>
		/// A single instance, null until created.
		/// </summary>
		private ControlGui.GleisplanExForm gleisplanExForm;

		/// <summary>
		/// These four ArrayList fields are untyped, so items come back as object and must be cast
		/// to their element type when read.
		/// </summary>
		private ArrayList m_SingleLokControls = new ArrayList();
		private ArrayList m_SingleLoks = new System.Collections.ArrayList();
		private ArrayList m_SingleLokControlForms = new ArrayList();
		private ArrayList m_MenuSingleLokControl = new ArrayList();
		/// <summary>
		/// Five slots, the same count as the Kran1 to Kran5 menu items above.
		/// </summary>
		private ControlGui.KranControlForm[] m_KranControlForm = new ControlGui.KranControlForm[5];
		/// <summary>
		/// Starts as true; the constructor does not change it.
		/// </summary>
		private bool m_SingleCore = true;
		/// <summary>
		/// Delegate type that Image.GetThumbnailImage requires as its abort callback. The field
		/// stays null until assigned.
		/// </summary>
		private Image.GetThumbnailImageAbort onThumbnailCallback;
		/// <summary>
		/// These delegates are kept as fields, so each one is created once and the same instance
		/// can be passed again each time it is used. onKeyboardInputInternal and
		/// onJoystickChangedInternal hold the handlers of the events OnKeyboardInputEventInternalVoid
		/// and OnJoystickChangedEventInternalVoid.
		/// </summary>
		private OnStatusChangedInternalEvent onStatusChangedInternal;
		private OnIdleChangedInternalEvent onIdleChangedInternal;
		private OnButtonStateChangedInternalEvent onButtonStateChangedInternal;
		private OnCentralNameRefreshEventInternal onCentralNameRefreshInternal;
		private OnLokStartStopEventInternal onLokStartStopInternal;
		/// <summary>
		/// This field is separate from the event OnStatusBarInfoInternal that the constructor
		/// subscribes to. The two names differ only in the case of their first letter.
		/// </summary>
		private OnStatusBarInfoEventInternal onStatusBarInfoInternal;
		private OnKeyboardInputEventInternal onKeyboardInputInternal;
		private OnJoystickChangedEventInternal onJoystickChangedInternal;
	}
}
