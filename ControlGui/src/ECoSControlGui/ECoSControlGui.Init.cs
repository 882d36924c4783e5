/*
 * Starts the application and prepares the main form for work with a digital control centre: Main
 * reads the command line and runs the form, and a chain of lazily built properties creates and
 * caches the data folders and a Konfiguration object backed by an ini file and a registry key.
 * ECOS_Init is the central path: it opens the log, converts old binary track-plan files to ini
 * format, sets up the joystick, builds and initialises CGControl, wires its events, and waits
 * until the loco, switch-article and S88 lists have arrived. It then loads sound profiles and
 * reopens the windows the configuration marks as shown. SaveDataForLocalServer writes those same
 * lists to an ini file. State is shared through m_ fields, and code that reads m_Konfiguration
 * directly depends on the Konfiguration property having been read first.
 */
using System;
using System.CodeDom;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;
using Microsoft.Win32;
using Ralranor.Io;
using Ralranor.Log;

using ECoSCom;
using ECoSControl;
using ECoSControlGui;
using ElbeVel;
using ECosMisc;
using ECoSObj;

namespace ECoSControlGui
{
    #region ECoSControlGui
    //--------------------------------------------------------------------------------
    public partial class ECoSControlGui : Form
    {
        #region Main
        //................................................................................
        [STAThread]
        private static void Main(string[] args)
        {
            // Auto stays false unless some argument equals AUTO regardless of case, so "auto" or
            // "Auto" also set it; every other argument is ignored.
            bool Auto = false;

            if (args.Length > 0)
            {
                string A;

                foreach (string Param in args)
                {
                    A = Param.ToUpper();
                    if (A == "AUTO") Auto = true;
                }
            }
            // The form is disposed by the using block once Application.Run returns, that is, after
            // the main window has closed.
            using (ECoSControlGui MainForm = new ECoSControlGui(Auto))
            {
                Application.Run(MainForm);
            }
        }
        #endregion

        #region Properties
        //................................................................................
        private CGControl CGControl
        {
            // Returns the m_ECoSControl field as it stands: it is null until ECOS_Init builds the
            // control object, and null again after a failed Init, so callers such as
            // ECOS_Connected check for null.
            get
            {
                return m_ECoSControl;
            }
        }
        //................................................................................
        private string DataDirectoryApp
        {
            get
            {
                // Each DataDirectory property builds its path on first use, creates the folder if
                // it does not exist, and caches the string, so later reads touch the file system
                // no more.
                if (m_DataDirectoryApp == null)
                {
                    // The root of all application data is a ControlGui folder under the
                    // machine-wide common application data folder, so every user of the machine
                    // shares the same files.
                    m_DataDirectoryApp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ControlGui");
                    if (!Directory.Exists(m_DataDirectoryApp)) Directory.CreateDirectory(m_DataDirectoryApp);
                }
                return m_DataDirectoryApp;
            }
        }
        //................................................................................
        private string DataDirectoryKonfig
        {
            get
            {
                if (m_DataDirectoryKonfig == null)
                {
                    // The path is built on DataDirectoryApp, so reading this property first
                    // creates the root folder if it is missing.
                    m_DataDirectoryKonfig = Path.Combine(DataDirectoryApp, "Konfiguration");
                    if (!Directory.Exists(m_DataDirectoryKonfig)) Directory.CreateDirectory(m_DataDirectoryKonfig);
                }
                return m_DataDirectoryKonfig;
            }
        }
        //................................................................................
        private string DataDirectoryLog
        {
            get
            {
                if (m_DataDirectoryLog == null)
                {
                    // Log files go to a Logdateien subfolder of the root; ECOS_Init places the
                    // rolling log file here.
                    m_DataDirectoryLog = Path.Combine(DataDirectoryApp, "Logdateien");
                    if (!Directory.Exists(m_DataDirectoryLog)) Directory.CreateDirectory(m_DataDirectoryLog);
                }
                return m_DataDirectoryLog;
            }
        }
        //................................................................................
        private string DataDirectoryGleisplan
        {
            get
            {
                if (m_DataDirectoryGleisplan == null)
                {
                    // Track-plan data lives here; Convert writes its gleisp_N.ini files to this
                    // folder, and ECOS_Init reads Gleisobjekte.ini from it.
                    m_DataDirectoryGleisplan = Path.Combine(DataDirectoryApp, "Gleisplan");
                    if (!Directory.Exists(m_DataDirectoryGleisplan)) Directory.CreateDirectory(m_DataDirectoryGleisplan);
                }
                return m_DataDirectoryGleisplan;
            }
        }
        //................................................................................
        private string DataDirectoryGleisplanBilder
        {
            get
            {
                if (m_DataDirectoryGleisplanBilder == null)
                {
                    // Nested under the track-plan folder; reading it creates the track-plan folder
                    // and the root as well if they are missing.
                    m_DataDirectoryGleisplanBilder = Path.Combine(DataDirectoryGleisplan, "Bilder");
                    if (!Directory.Exists(m_DataDirectoryGleisplanBilder)) Directory.CreateDirectory(m_DataDirectoryGleisplanBilder);
                }
                return m_DataDirectoryGleisplanBilder;
            }
        }
        //................................................................................
        private string DataDirectoryLok
        {
            get
            {
                if (m_DataDirectoryLok == null)
                {
                    // Loco data folder; ECOS_Init hands it to CGControl and looks up each loco's
                    // sound profile file here.
                    m_DataDirectoryLok = Path.Combine(DataDirectoryApp, "Lokomotiven");
                    if (!Directory.Exists(m_DataDirectoryLok)) Directory.CreateDirectory(m_DataDirectoryLok);
                }
                return m_DataDirectoryLok;
            }
        }
        //................................................................................
        private string DataDirectoryLokBilder
        {
            get
            {
                if (m_DataDirectoryLokBilder == null)
                {
                    // Chained through DataDirectoryLok, so reading it creates ControlGui, then
                    // Lokomotiven, then Bilder as needed.
                    m_DataDirectoryLokBilder = Path.Combine(DataDirectoryLok, @"Bilder");
                    if (!Directory.Exists(m_DataDirectoryLokBilder)) Directory.CreateDirectory(m_DataDirectoryLokBilder);
                }
                return m_DataDirectoryLokBilder;
            }
        }
        //................................................................................
        private string DataDirectoryLokFunktionBilder
        {
            get
            {
                if (m_DataDirectoryLokFunktionBilder == null)
                {
                    // Three levels below the root: the first read of this property can create up
                    // to four folders, ControlGui\Lokomotiven\Bilder\Funktionen, each through its
                    // own cached getter.
                    m_DataDirectoryLokFunktionBilder = Path.Combine(DataDirectoryLokBilder, @"Funktionen");
                    if (!Directory.Exists(m_DataDirectoryLokFunktionBilder)) Directory.CreateDirectory(m_DataDirectoryLokFunktionBilder);
                }
                return m_DataDirectoryLokFunktionBilder;
            }
        }
        //................................................................................
        private Konfiguration Konfiguration
        {
            get
            {
                // Built once and cached; it combines config.ini in the configuration folder with a
                // key under HKEY_LOCAL_MACHINE, and all settings reads in this file go through
                // this object or the m_Konfiguration field it fills.
                if (m_Konfiguration == null)
                {
                    m_Konfiguration = new Konfiguration(
                        Path.Combine(DataDirectoryKonfig, "config.ini"),
                        Registry.LocalMachine,
                        @"Software\ECoSControl"
                        );
                }
                return m_Konfiguration;
            }
        }
        //................................................................................
        private string GetCultureIdentifier()
        {
            string A;
            // The Sprache setting is compared case-sensitively: only the exact values "deutsch"
            // and "english" map to a fixed language.
            A = Konfiguration.GetValueString("Sprache", "auto");
            switch (A)
            {
                case "deutsch":
                    return "de";

                case "english":
                    return "en";
            }
            // Any other value, including the default "auto", falls back to the two-letter language
            // code of the application's current culture, for example "fr" on a French system.
            return Application.CurrentCulture.TwoLetterISOLanguageName;
        }
        //................................................................................
        private LogLevel GetLogLevel()
        {
            string A;
            LogLevel R;

            // The setting is upper-cased before the comparisons, so "debug" becomes "DEBUG" and
            // yields LogLevel.Debug.
            A = Konfiguration.GetValueString("LogLevel", "WARNING").ToUpper();
            // Warning is preset, so an empty or unknown value such as "TRACE" passes all four
            // tests unchanged and the result stays Warning.
            R = LogLevel.Warning;
            if (A == "ERROR") R = LogLevel.Error;
            if (A == "WARNING") R = LogLevel.Warning;
            if (A == "INFO") R = LogLevel.Info;
            if (A == "DEBUG") R = LogLevel.Debug;
            return R;
        }
        //................................................................................
        private void LastTestTcp()
        {
            // Builds a Lasttest on the current control object and starts it; m_ECoSControl is
            // passed as it is, so this is meant for after ECOS_Init has built it.
            ControlGui.Lasttest LTE = new ControlGui.Lasttest(m_ECoSControl);
            LTE.Start();
        }
        #endregion

        #region GetThumbNailImageAbort
        //................................................................................
        private event Image.GetThumbnailImageAbort GetThumbNailImageAbortEvent;
        #endregion

        #region ShowBackgoundImage
        //................................................................................
        private bool ShowBackgoundImage()
        {
            // R collects every precondition through &=: the file must exist, then load into an
            // image, and a later false skips the following steps.
            bool R = true;
            Image BackImg = null;

            try
            {
                // The background picture is looked for only as background.jpg in the application
                // data root.
                string Filename = Path.Combine(this.DataDirectoryApp, "background.jpg");
                R &= File.Exists(Filename);
                if (R) BackImg = Image.FromFile(Filename);
                R &= BackImg != null;
                if (R)
                {
                    // The loaded image is replaced by a copy scaled to the current client area, so
                    // the picture is sized for the form's size at the time of the call.
                    BackImg = BackImg.GetThumbnailImage(this.ClientSize.Width, this.ClientSize.Height, GetThumbNailImageAbortEvent, IntPtr.Zero);
                    this.BackgroundImage = BackImg;
                }
            }
            catch (Exception Exc)
            {
                // Any failure while loading or scaling makes the method return false and leaves
                // the form's background as it was.
                R = false;
            }
            return R;
        }
        #endregion

        //................................................................................
        private void SaveDataForLocalServer()
        {
            try
            {
                IniReader IR;

                // Collects the loco, switch-article and S88 lists from the control object into
                // localServer.ini in the configuration folder, one section per item plus counts in
                // the Allgemein section.
                IR = new IniReader(Path.Combine(DataDirectoryKonfig, "localServer.ini"), true);
                if (IR != null)
                {
                    // Lok in IniReader Datei speichern
                    int LI;
                    int I;
                    LI = 0;
                    // A null list writes no sections, and its count in Allgemein becomes 0.
                    if (CGControl.ECoSLokList != null)
                    {
                        foreach (ECoSLok Lok in CGControl.ECoSLokList)
                        {
                            IR.SetKey(string.Format("Lok_{0}", LI), "Address", Lok.Address.ToString());
                            IR.SetKey(string.Format("Lok_{0}", LI), "Description", Lok.Description);
                            // The direction flag is stored as "1" for backwards and "0" otherwise.
                            IR.SetKey(string.Format("Lok_{0}", LI), "Backwards", Lok.DirectionBackwards ? "1" : "0");
                            IR.SetKey(string.Format("Lok_{0}", LI), "ID", Lok.ID.ToString());
                            IR.SetKey(string.Format("Lok_{0}", LI), "Protocol", Lok.Protocol);
                            IR.SetKey(string.Format("Lok_{0}", LI), "Speed", Lok.Speed.ToString());

                            // Funktionen der zugehörigen Lok in IniReader Datei speichern
                            I = 0;
                            foreach (ECoSLokFunction LokFunk in Lok.Functions)
                            {
                                IR.SetKey(string.Format("Lok_{0}", LI), string.Format("Funktion_{0}_ID", I), LokFunk.ID.ToString());
                                IR.SetKey(string.Format("Lok_{0}", LI), string.Format("Funktion_{0}_Setting", I), LokFunk.Setting ? "1" : "0");
                                IR.SetKey(string.Format("Lok_{0}", LI), string.Format("Funktion_{0}_Symbol", I), LokFunk.Symbol.ToString());
                                IR.SetKey(string.Format("Lok_{0}", LI), string.Format("Funktion_{0}_Type", I), LokFunk.Type.ToString());
                                I++;
                            }
                            // The function count is written after the loop, so a loco with three
                            // functions gets keys Funktion_0 to Funktion_2 and Funktion-Anzahl 3.
                            IR.SetKey(string.Format("Lok_{0}", LI), "Funktion-Anzahl", I.ToString());
                            LI++;
                        }
                    }
                    // After two locos this stores Lok_Anzahl 2, matching sections Lok_0 and Lok_1.
                    IR.SetKey("Allgemein", "Lok_Anzahl", LI.ToString());

                    // Schaltartikel in IniReader Datei speichern
                    LI = 0;
                    if (CGControl.ECoSSchaltartikelList != null)
                    {
                        foreach (ECoSSchaltartikel SmA in CGControl.ECoSSchaltartikelList)
                        {
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Address", SmA.Address.ToString());
                            IR.SetKey(string.Format("Artikel_{0}", LI), "AddressExt", SmA.AddressExt);
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Duration", SmA.Duration.ToString());
                            IR.SetKey(string.Format("Artikel_{0}", LI), "ID", SmA.ID.ToString());
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Mode", SmA.Mode);
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Name1", SmA.Name1);
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Name2", SmA.Name2);
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Name3", SmA.Name3);
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Protocol", SmA.Protocol);
                            IR.SetKey(string.Format("Artikel_{0}", LI), "State", SmA.State.ToString());
                            IR.SetKey(string.Format("Artikel_{0}", LI), "Symbol", SmA.Symbol.ToString());
                            LI++;
                        }
                    }
                    // The switch-article count, stored the same way as Lok_Anzahl.
                    IR.SetKey("Allgemein", "Schaltartikel_Anzahl", LI.ToString());

                    // S88 in IniReader Datei speichern
                    LI = 0;
                    if (CGControl.ECoSS88List != null)
                    {
                        foreach (ECoSS88 S88 in CGControl.ECoSS88List)
                        {
                            IR.SetKey(string.Format("S88_{0}", LI), "Description", S88.Description);
                            IR.SetKey(string.Format("S88_{0}", LI), "ID", S88.ID.ToString());
                            IR.SetKey(string.Format("S88_{0}", LI), "Ports", S88.Ports.ToString());
                            LI++;
                        }
                    }
                    // The S88 count, the last of the three counts in Allgemein.
                    IR.SetKey("Allgemein", "S88_Anzahl", LI.ToString());

                    // All keys are written to disk together here, after all three lists have been
                    // collected.
                    IR.Save();
                }

                // The success message follows the save; any exception from collecting or saving
                // goes to the catch instead and shows the error message.
                MessageBox.Show(Localization.GetString("Die Daten wurden erfolgreich gespeichert."));
            }
            catch
            {
                MessageBox.Show(Localization.GetString("Fehler beim Speichern der Daten."));
            }
        }
        //................................................................................
        private void Convert()
        {
            // Each record of the old binary format is 40 bytes: ten consecutive 32-bit integers
            // read with BitConverter in the machine's byte order.
            const int LeseBuffergroesse = 40;

            FileStream FS;
            string IniFilename;
            string ConfigFilename;
            byte[] Buffer;
            int ID;
            int Type;
            int X;
            int Y;
            RotateFlipType RotateFlip;
            int SchaltartikelID;
            int Invers;
            int DirektAdresseID;
            int S88ID;
            int S88Port;
            IniReader IR;

            // Checks up to five old files, gleisplan_1.ini to gleisplan_5.ini in the configuration
            // folder; Gleisplan is zero-based, so file numbers are Gleisplan + 1.
            for (int Gleisplan = 0; Gleisplan < 5; Gleisplan++)
            {
                IniFilename = Path.Combine(this.DataDirectoryKonfig, string.Format("gleisplan_{0}.ini", Gleisplan + 1));
                if (File.Exists(IniFilename))
                {
                    Buffer = new byte[LeseBuffergroesse];
                    // The converted data goes to gleisp_N.ini in the track-plan folder with the
                    // same number N as the source file.
                    ConfigFilename = Path.Combine(DataDirectoryGleisplan, string.Format("gleisp_{0}.ini", Gleisplan + 1));
                    IR = new IniReader(ConfigFilename);

                    int Lauf;

                    Lauf = 0;
                    using (FS = new FileStream(IniFilename, FileMode.Open, FileAccess.Read))
                    {
                        // Reads one record per pass until the stream position reaches the file
                        // length; Lauf counts the records and numbers the ini sections.
                        while (FS.Position < FS.Length)
                        {
                            FS.Read(Buffer, 0, Buffer.Length);
                            // Byte offsets inside the 40-byte buffer: ID at 0, Type at 4, X at 8,
                            // Y at 12, RotateFlip at 16, then the article ID, Invers, direct
                            // address ID, S88 ID and S88 port at 20 to 36.
                            ID = BitConverter.ToInt32(Buffer, 0);
                            Type = BitConverter.ToInt32(Buffer, 4);
                            X = BitConverter.ToInt32(Buffer, 8);
                            Y = BitConverter.ToInt32(Buffer, 12);
                            RotateFlip = (RotateFlipType)BitConverter.ToInt32(Buffer, 16);
                            SchaltartikelID = BitConverter.ToInt32(Buffer, 20);
                            Invers = BitConverter.ToInt32(Buffer, 24);
                            DirektAdresseID = BitConverter.ToInt32(Buffer, 28);
                            S88ID = BitConverter.ToInt32(Buffer, 32);
                            S88Port = BitConverter.ToInt32(Buffer, 36);

                            // Record number Lauf becomes section Object_Lauf, so the third record
                            // of a file fills Object_2.
                            IR.SetKey(string.Format("Object_{0}", Lauf), "ID", ID.ToString());
                            IR.SetKey(string.Format("Object_{0}", Lauf), "Type", Type.ToString());
                            IR.SetKey(string.Format("Object_{0}", Lauf), "X", X.ToString());
                            IR.SetKey(string.Format("Object_{0}", Lauf), "Y", Y.ToString());
                            IR.SetKey(string.Format("Object_{0}", Lauf), "RotateFlip", ((int)RotateFlip).ToString());

                            // The same stored value goes under a different key depending on size:
                            // for example 42 is written as SchaltartikelID, while 100000 or more
                            // is written as SchalterID.
                            if (SchaltartikelID < 100000)
                            {
                                IR.SetKey(string.Format("Object_{0}", Lauf), "SchaltartikelID", SchaltartikelID.ToString());
                            }
                            else
                            {
                                IR.SetKey(string.Format("Object_{0}", Lauf), "SchalterID", SchaltartikelID.ToString());
                            }

                            IR.SetKey(string.Format("Object_{0}", Lauf), "Invers", Invers.ToString());
                            IR.SetKey(string.Format("Object_{0}", Lauf), "DirektAdresseID", DirektAdresseID.ToString());
                            IR.SetKey(string.Format("Object_{0}", Lauf), "S88ID", S88ID.ToString());
                            IR.SetKey(string.Format("Object_{0}", Lauf), "S88Port", S88Port.ToString());

                            Lauf++;
                        }
                    }

                    // The number of records converted is stored as Anzahl in the Allgemein
                    // section.
                    IR.SetKey("Allgemein", "Anzahl", Lauf.ToString());

                    // The source file is deleted after conversion, so on the next start
                    // File.Exists fails and the file is not converted a second time.
                    File.Delete(IniFilename);
                }
            }
        }
        //................................................................................
        private bool ECOS_Connected()
        {
            // True only when the control object exists, its CGCom object exists and CGCom reports
            // Started; the && chain stops at the first null.
            return (CGControl != null) && (CGControl.CGCom != null) && (CGControl.CGCom.Started);
        }
        //................................................................................
        private void Reload_Menue_Names()
        {
            // Reads m_Konfiguration directly instead of the property, so the Konfiguration
            // property must have built it first; ECOS_Init does this through GetLogLevel before
            // calling here.
            m_MenuItem_Anzeigen_Loks1.Text = m_Konfiguration.GetValueString(string.Format("Lok_Gruppe_{0}_Name", 0), string.Format("Lok Gruppe {0}", 1));
            // Setting keys count from 0 and default labels from 1: group 1 reads Lok_Gruppe_1_Name
            // and shows "Lok Gruppe 2" when no name is set.
            m_MenuItem_Anzeigen_Loks2.Text = m_Konfiguration.GetValueString(string.Format("Lok_Gruppe_{0}_Name", 1), string.Format("Lok Gruppe {0}", 2));
            m_MenuItem_Anzeigen_Loks3.Text = m_Konfiguration.GetValueString(string.Format("Lok_Gruppe_{0}_Name", 2), string.Format("Lok Gruppe {0}", 3));
            m_MenuItem_Anzeigen_Loks4.Text = m_Konfiguration.GetValueString(string.Format("Lok_Gruppe_{0}_Name", 3), string.Format("Lok Gruppe {0}", 4));
            m_MenuItem_Anzeigen_Loks5.Text = m_Konfiguration.GetValueString(string.Format("Lok_Gruppe_{0}_Name", 4), string.Format("Lok Gruppe {0}", 5));
            m_MenuItem_Anzeigen_Loks6.Text = m_Konfiguration.GetValueString(string.Format("Lok_Gruppe_{0}_Name", 5), string.Format("Lok Gruppe {0}", 6));

            // Crane names use keys Kran_0_Name to Kran_4_Name with defaults "Kran 1" to "Kran 5".
            m_MenuItem_Anzeigen_Kransteuerung_Kran1.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 0), string.Format("Kran {0}", 1));
            m_MenuItem_Anzeigen_Kransteuerung_Kran2.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 1), string.Format("Kran {0}", 2));
            m_MenuItem_Anzeigen_Kransteuerung_Kran3.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 2), string.Format("Kran {0}", 3));
            m_MenuItem_Anzeigen_Kransteuerung_Kran4.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 3), string.Format("Kran {0}", 4));
            m_MenuItem_Anzeigen_Kransteuerung_Kran5.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 4), string.Format("Kran {0}", 5));

            // The same crane names also label the settings menu, so one configured name appears in
            // both menus.
            m_MenuItem_Konfiguration_KranEinstellung_Kran1.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 0), string.Format("Kran {0}", 1));
            m_MenuItem_Konfiguration_KranEinstellung_Kran2.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 1), string.Format("Kran {0}", 2));
            m_MenuItem_Konfiguration_KranEinstellung_Kran3.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 2), string.Format("Kran {0}", 3));
            m_MenuItem_Konfiguration_KranEinstellung_Kran4.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 3), string.Format("Kran {0}", 4));
            m_MenuItem_Konfiguration_KranEinstellung_Kran5.Text = m_Konfiguration.GetValueString(string.Format("Kran_{0}_Name", 4), string.Format("Kran {0}", 5));
        }
        //................................................................................
        private bool ECOS_Init()
        {
            try
            {
                // The logger is created first, with the level from GetLogLevel; that call also
                // builds the Konfiguration object that later code and Reload_Menue_Names read.
                m_Logger = new LogRollingFile(Path.Combine(this.DataDirectoryLog, "Controlgui.log"), this.GetLogLevel(), 10);
                m_Logger.AddFormat(LogLevel.Info, "Initialisierung wird gestartet", "ECOS_Init");

                // Disabling the init button keeps it from starting a second run while this one is
                // busy; the finally block turns it back on for every outcome.
                Cursor.Current = Cursors.WaitCursor;
                m_Button_Init.Enabled = false;

                // The old track-plan files are converted before any track-plan window can be
                // opened further down.
                Convert();

                // JoystickControllklasse holen und eventuell initialisieren
                m_JoystickControl = new JoystickControl(this, -166, 166);
                // The joystick event handlers are attached only when Initialize succeeds, so
                // without a usable joystick none of its events reach the form.
                if ((m_JoystickControl != null) && (m_JoystickControl.Initialize()))
                {
                    m_JoystickControl.OnJoystickStateChangedInternal += new JoystickControl.OnJoystickStateChangedInternalEvent(m_JoystickControl_OnJoystickStateChangedInternal);
                    this.OnJoystickChangedEventInternalVoid += new OnJoystickChangedEventInternal(ECoSControlGui_OnJoystickChangedEventInternalVoid);
                }

                // Connection setup runs only when no started connection exists, so calling
                // ECOS_Init again while connected skips it and only repeats the steps above.
                if (!ECOS_Connected())
                {
                    string IP;
                    int Port;
                    bool StopOnExit;
                    bool DeactivateFunctionsOnExit;
                    bool SingleCore;
                    int AnzahlSchalter;

                    // IP und Port von der Connectionklasse holen
                    IP = Konfiguration.KonfigVerbindung.GetValueString("IP", "192.168.0.102");

                    // The localConnection setting replaces the configured IP with the loopback
                    // address, so the centre is then reached on the same machine.
                    if (Konfiguration.KonfigVerbindung.GetValueBoolean("localConnection", false)) IP = "127.0.0.1";
                    // The local-connection label is shown exactly when the loopback address is in
                    // use, whether it was configured directly or chosen through localConnection.
                    m_Label_LocalConnection.Visible = IP == "127.0.0.1";
                    // Lets the form process pending messages so the label change is drawn before
                    // the setup work continues.
                    Application.DoEvents();

                    Port = Konfiguration.KonfigVerbindung.GetValueInt("Port", 15471);

                    StopOnExit = Konfiguration.KonfigVerbindung.GetValueBoolean("StopOnExit", true);
                    DeactivateFunctionsOnExit = Konfiguration.KonfigVerbindung.GetValueBoolean("DeactivateFunctionsOnExit", true);
                    // SingleCore picks the sleep time in the wait loop further down.
                    SingleCore = Konfiguration.KonfigVerbindung.GetValueBoolean("SingleCore", true);

                    // AnzahlSchalter defaults to 100 and is passed to CGControl.Init.
                    AnzahlSchalter = Konfiguration.GetValueInt("AnzahlSchalter", 100);

                    OnLokStartStopInternal += new OnLokStartStopEventInternal(ECoSControlGui_OnLokStartStopInternal);
                    OnCentralNameRefreshInternal += new OnCentralNameRefreshEventInternal(OnCentralNameRefreshInternalVoid);

                    // Menu captions are refreshed from the configuration before any window is
                    // opened.
                    Reload_Menue_Names();

                    // The internal objects are set up first, then the external ones from the
                    // track-plan images folder and Gleisobjekte.ini.
                    ECoSSchaltartikel.InitializeInternalObjects();
                    ECoSSchaltartikel.InitializeExternalObjects(DataDirectoryGleisplanBilder, Path.Combine(DataDirectoryGleisplan, "Gleisobjekte.ini"));

                    // DirektSound Buffer erzeugen
                    try
                    {
                        // The DirectSound device is optional: if creating it or setting its
                        // cooperative level fails, m_SoundDevice stays null and the sound profiles
                        // below receive null.
                        m_SoundDevice = new Device();
                        m_SoundDevice.SetCooperativeLevel(this, CooperativeLevel.Priority);
                    }
                    catch
                    {
                        m_SoundDevice = null;
                    }

                    // Controlklasse initialisieren
                    m_ECoSControl = new CGControl(this.DataDirectoryLok, m_Logger, IP, Port, StopOnExit, DeactivateFunctionsOnExit);

                    CGControl.OnStatusChanged += new CGControl.OnStatusChangedEvent(OnStatusChanged);
                    CGControl.OnLokStartStopInfo += new CGControl.OnLokStartStopInfoEvent(OnLokStartStopInfo);
                    CGControl.OnLokSpeedChangedInfo += new CGControl.OnLokSpeedChangedInfoEvent(OnLokSpeedChangedInfo);
                    CGControl.OnObjektStateChangedInfo += new CGControl.OnObjektStateChangedInfoEvent(OnObjektStateChangedInfo);
                    OnStatusChangedInternal += new OnStatusChangedInternalEvent(OnStatusChangedInternalVoid);
                    OnIdleChangedInternal += new OnIdleChangedInternalEvent(OnIdleChangedInternalVoid);
                    OnButtonStateChangedInternal += new OnButtonStateChangedInternalEvent(OnButtonStateChangedInternalVoid);

                    int S88Dauer;
                    int S88Blink;
                    bool S88Blinken;
                    bool SchaltBlinken;

                    string Errortext;

                    // Blink settings: the duration defaults to 3 and the frequency to 200.
                    S88Dauer = m_Konfiguration.GetValueInt("S88BlinkDauer", 3);
                    S88Blink = m_Konfiguration.GetValueInt("S88BlinkFrequenz", 200);
                    S88Blinken = m_Konfiguration.GetValueBoolean("S88Blink", false);
                    SchaltBlinken = m_Konfiguration.GetValueBoolean("SchaltartikelBlink", false);
                    // A blink duration of 0 is passed for each kind that is not enabled, and
                    // switch articles reuse the S88 duration: with S88Blink true and
                    // SchaltartikelBlink false the defaults pass 3 and 0, while the frequency 200
                    // is passed in both cases.
                    if (!CGControl.Init(out Errortext,
                        false, AnzahlSchalter, S88Blinken ? S88Dauer : 0, SchaltBlinken ? S88Dauer : 0, S88Blink
                        ))
                    {
                        // Init reports the reason for its failure through Errortext, which is
                        // shown to the user before the cleanup.
                        MessageBox.Show(Errortext, Localization.GetString("Fehler"));
                        // Clearing the control object makes ECOS_Connected return false, so a
                        // later attempt runs the full connection setup again; the handlers added
                        // above are removed, as that setup adds them anew.
                        OnLokStartStopInternal -= ECoSControlGui_OnLokStartStopInternal;
                        OnCentralNameRefreshInternal -= OnCentralNameRefreshInternalVoid;
                        OnStatusChangedInternal -= OnStatusChangedInternalVoid;
                        OnIdleChangedInternal -= OnIdleChangedInternalVoid;
                        OnButtonStateChangedInternal -= OnButtonStateChangedInternalVoid;
                        m_JoystickControl.OnJoystickStateChangedInternal -= m_JoystickControl_OnJoystickStateChangedInternal;
                        OnJoystickChangedEventInternalVoid -= ECoSControlGui_OnJoystickChangedEventInternalVoid;
                        m_ECoSControl = null;
                        return false;
                    }

                    // The CGCom handlers are attached only after Init returned true, and before
                    // the first requests are queued, so events raised for their replies find the
                    // handlers in place.
                    CGControl.CGCom.OnIdleChanged += new CGCom.OnIdleChangedEvent(OnIdleChanged);
                    CGControl.CGCom.OnErrorInfo += new CGCom.OnErrorInfoEvent(OnErrorInfo);
                    CGControl.CGCom.OnEachInfo += new CGCom.OnEachInfoEvent(OnEachInfo);
                    CGControl.CGCom.OnLokManagerInfo += new CGCom.OnLokManagerInfoEvent(OnLokManagerInfo);
                    CGControl.CGCom.OnSchaltartikelManagerInfo += new CGCom.OnSchaltartikelManagerInfoEvent(OnSchaltartikelManagerInfo);
                    CGControl.CGCom.OnS88ManagerInfo += new CGCom.OnS88ManagerInfoEvent(OnS88ManagerInfo);
                    CGControl.CGCom.OnBasisInfo += new CGCom.OnBasisInfoEvent(OnBasisInfo);
                    CGControl.CGCom.OnObjectInfo += new CGCom.OnObjectInfoEvent(OnObjectInfo);

                    // Status und Info der Zentrale holen
                    CGControl.CGCom.AddRequest(1, "get", "status");
                    CGControl.CGCom.AddRequest(1, "get", "info");
                    CGControl.CGCom.AddRequest(1, "request", "view");

                    // Schaltbedingungen initialisieren
                    InitSchaltbedingungen(Path.Combine(DataDirectoryKonfig, "schaltbed.ini"));

                    Cursor.Current = Cursors.WaitCursor;
                    // Blocks until the loco, switch-article and S88 lists all exist and CGCom.Idle
                    // is false; Application.DoEvents inside keeps the form handling messages while
                    // it waits.
                    while ((CGControl.ECoSLokList == null) || (CGControl.ECoSSchaltartikelList == null) || (CGControl.ECoSS88List == null) || (CGControl.CGCom.Idle))
                    {
                        // Sleep(1) gives the time slice away for at least one timer tick so any
                        // other thread can run, while Sleep(0) yields only to threads that are
                        // ready to run; the setting chooses between them.
                        if (SingleCore)
                        {
                            Thread.Sleep(1);
                        }
                        else
                        {
                            Thread.Sleep(0);
                        }
                        Application.DoEvents();
                    }

                    // warten, bis alle Loks der Liste vorhanden sind
                    bool Go;
                    // The lists may exist before all their entries are filled, so this loop checks
                    // the loco array again and again until no entry is null.
                    do
                    {
                        Go = true;
                        foreach (ECoSLok Lok in CGControl.ECoSLokList)
                        {
                            if (Lok == null)
                            {
                                // On a null entry the loop processes pending messages, yields the
                                // processor and starts the check again from the first loco.
                                Application.DoEvents();
                                Thread.Sleep(0);
                                Go = false;
                                break;
                            }
                        }
                    }
                    while (!Go);

                    #region Einzelnlokzeuch
                    // A loco gets its own window when Lok_<ID>_Single is set; the key uses the
                    // loco's ID, not its position in the list.
                    foreach (ECoSLok Lok in CGControl.ECoSLokList)
                    {
                        if (Konfiguration.KonfigWindows.GetValueBoolean(string.Format("Lok_{0}_Single", Lok.ID)))
                        {
                            // The new window's index is the current number of single-loco windows,
                            // so each one gets the next free index starting at 0.
                            Init_Single_Lokomotive(m_SingleLokControlForms.Count, Lok);

                            // Each single-loco window also gets a menu item under the loco menu,
                            // captioned with the loco's description; it is kept in
                            // m_MenuSingleLokControl and routes clicks to SingleLokClick.
                            MenuItem A = new MenuItem(Lok.Description);
                            A.Click += new EventHandler(SingleLokClick);
                            m_MenuItem_Anzeigen_Loks.MenuItems.Add(A);
                            m_MenuSingleLokControl.Add(A);
                        }
                    }
                    #endregion

                    #region Tonprofile
                    string Filename;

                    // The array has one slot more than there are locos: slot 0 holds the centre's
                    // profile and slot I + 1 the profile of loco I.
                    m_SoundProfiles = new ControlGui.SoundProfile[CGControl.ECoSLokList.Length + 1];
                    // Zentraleprofil
                    Filename = Path.Combine(DataDirectoryKonfig, "Sounds.ini");
                    if (File.Exists(Filename))
                    {
                        // The centre's profile is built from Sounds.ini and is given the switch
                        // list; when the file is missing, slot 0 stays null.
                        m_SoundProfiles[0] = new ControlGui.SoundProfile(m_Logger, m_SoundDevice, m_ECoSControl.ECoSSchalterList, Filename);
                    }

                    for (int I = 0; I < CGControl.ECoSLokList.Length; I++)
                    {
                        // A loco's profile file is named after its DescriptionNative value plus
                        // ".ini" in the loco folder; locos without such a file keep a null slot.
                        Filename = Path.Combine(DataDirectoryLok, CGControl.ECoSLokList[I].DescriptionNative + ".ini");
                        if (File.Exists(Filename))
                        {
                            m_SoundProfiles[I + 1] = new ControlGui.SoundProfile(m_Logger, m_SoundDevice, CGControl.ECoSLokList[I], Filename);
                        }
                    }
                    #endregion

                    // Every window whose Show flag is set in the window settings is opened again:
                    // six loco groups, keyboard input, switch articles, S88, switches, turntable,
                    // five cranes and five track plans.
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Lok_0_Show")) Init_Lokomotive(0);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Lok_1_Show")) Init_Lokomotive(1);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Lok_2_Show")) Init_Lokomotive(2);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Lok_3_Show")) Init_Lokomotive(3);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Lok_4_Show")) Init_Lokomotive(4);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Lok_5_Show")) Init_Lokomotive(5);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("KeyboardInput_Show")) Init_KeyboardInput();
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Schaltartikel_Show")) Init_Schaltartikel();
                    if (Konfiguration.KonfigWindows.GetValueBoolean("S88_Show")) Init_S88();
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Schalter_Show")) Init_Schalter();
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Drehscheibe_Show")) Init_Drehscheibe();
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Kran_0_Show")) Init_Kran(0);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Kran_1_Show")) Init_Kran(1);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Kran_2_Show")) Init_Kran(2);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Kran_3_Show")) Init_Kran(3);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Kran_4_Show")) Init_Kran(4);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Gleisplan_0_Show")) Init_Gleisplan(0);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Gleisplan_1_Show")) Init_Gleisplan(1);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Gleisplan_2_Show")) Init_Gleisplan(2);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Gleisplan_3_Show")) Init_Gleisplan(3);
                    if (Konfiguration.KonfigWindows.GetValueBoolean("Gleisplan_4_Show")) Init_Gleisplan(4);
                }

                // This log line and the true result are reached on both paths, whether or not
                // connection setup ran.
                m_Logger.AddFormat(LogLevel.Info, "Initialisierung erfolgreich", "ECOS_Init");
                return true;
            }
            catch (Exception Exc)
            {
                // Any exception from the steps above is logged, shown under the
                // communication-error title, and makes the method return false.
                m_Logger.AddException(LogLevel.Error, Exc);
                MessageBox.Show(Exc.Message, Localization.GetString("Kommunikationsfehler"));
                return false;
            }
            finally
            {
                // Runs on every exit, including the early return after a failed Init, so the init
                // button is usable again and the wait cursor is removed.
                m_Button_Init.Enabled = true;
                Cursor.Current = Cursors.Default;
            }
        }
    }
    #endregion
}
