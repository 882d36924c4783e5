namespace ECoSControlGui
{
    using ControlGuiConst;
    using ECoSControl;
    using ECosMisc;
    using ECoSObj;
    using Microsoft.DirectX.DirectInput;
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public partial class ECoSControlGui : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer-built layout; menu Index values must match each item's position in its parent's
        /// AddRange array.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ECoSControlGui));
            this.m_MainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.m_PopupMenu_Aktion = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Aktion_Init = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Aktion_Stop = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Aktion_GleisplanEditor = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_GP_Editor_1 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_GP_Editor_2 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_GP_Editor_3 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_GP_Editor_4 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_GP_Editor_5 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Aktion_Beenden = new System.Windows.Forms.MenuItem();
            this.m_PopupMenu_Konfiguration = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_Verbindungsoptionen = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_LokAuswahl = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_SchaltartikelAuswahl = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_S88Auswahl = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_Drehscheibe = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_Schaltbedingungen = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_Einstellungen = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_KranEinstellung = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran1 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran2 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran3 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran4 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran5 = new System.Windows.Forms.MenuItem();
            this.m_PopupMenu_Anzeigen = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Verbindungslog = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Schaltartikel = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_S88 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Schalter = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Drehscheibe = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_ECoSScreen = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Status = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Status_Lokomotiven = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Konfiguration = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_KeyboardInput = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Zentrale = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Zentrale_Backup = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Zentrale_Restore = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Zentrale_Reset = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Zentrale_Update = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Zentrale_Status = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Zentrale_DatenBereitstellen = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Loks = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Loks1 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Loks2 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Loks3 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Loks4 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Loks5 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Loks6 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_LoksAuswahl = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Gleisplan = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Gleisplan1 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Gleisplan2 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Gleisplan3 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Gleisplan4 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Gleisplan5 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Kransteuerung = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran1 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran2 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran3 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran4 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran5 = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Hilfe = new System.Windows.Forms.MenuItem();
            this.m_MenuItem_Debug = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.m_MenuItm_Hotkeys = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F1 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F2 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F3 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F4 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F5 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F6 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F7 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F8 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F9 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F10 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F11 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_F12 = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_CtrlS = new System.Windows.Forms.MenuItem();
            this.m_MenuItemHotkey_CtrlR = new System.Windows.Forms.MenuItem();
            this.m_ToolBar = new System.Windows.Forms.ToolBar();
            this.m_StatusBar = new System.Windows.Forms.StatusBar();
            this.m_Button_Init = new System.Windows.Forms.Button();
            this.m_Button_Stop = new System.Windows.Forms.Button();
            this.m_SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_ProgressBar_NetworkBuffer = new System.Windows.Forms.ProgressBar();
            this.m_Label_LocalConnection = new System.Windows.Forms.Label();
            this.m_Label_ActiveLocomotives = new System.Windows.Forms.Label();
            this.m_ComboBox_ActiveLocomotives = new System.Windows.Forms.ComboBox();
            this.m_Label_ActiveLocomotives_Count = new System.Windows.Forms.Label();
            this.m_Button_ActiveLocStop = new System.Windows.Forms.Button();
            this.m_PictureBox_Idle = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Idle)).BeginInit();
            this.SuspendLayout();
            // 
            // m_MainMenu
            // 
            this.m_MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_PopupMenu_Aktion,
            this.m_PopupMenu_Konfiguration,
            this.m_PopupMenu_Anzeigen,
            this.m_MenuItem_Zentrale,
            this.m_MenuItem_Anzeigen_Loks,
            this.m_MenuItem_Anzeigen_Gleisplan,
            this.m_MenuItem_Anzeigen_Kransteuerung,
            this.m_MenuItem_Hilfe,
            this.m_MenuItem_Debug,
            this.m_MenuItm_Hotkeys});
            // 
            // m_PopupMenu_Aktion
            // 
            this.m_PopupMenu_Aktion.Index = 0;
            this.m_PopupMenu_Aktion.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Aktion_Init,
            this.m_MenuItem_Aktion_Stop,
            this.m_MenuItem_Aktion_GleisplanEditor,
            this.m_MenuItem_Aktion_Beenden});
            resources.ApplyResources(this.m_PopupMenu_Aktion, "m_PopupMenu_Aktion");
            // 
            // m_MenuItem_Aktion_Init
            // 
            this.m_MenuItem_Aktion_Init.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Aktion_Init, "m_MenuItem_Aktion_Init");
            this.m_MenuItem_Aktion_Init.Click += new System.EventHandler(this.m_MenuItem_Aktion_Init_Click);
            // 
            // m_MenuItem_Aktion_Stop
            // 
            this.m_MenuItem_Aktion_Stop.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Aktion_Stop, "m_MenuItem_Aktion_Stop");
            this.m_MenuItem_Aktion_Stop.Click += new System.EventHandler(this.m_MenuItem_Stop_Click);
            // 
            // m_MenuItem_Aktion_GleisplanEditor
            // 
            this.m_MenuItem_Aktion_GleisplanEditor.Index = 2;
            this.m_MenuItem_Aktion_GleisplanEditor.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_GP_Editor_1,
            this.m_MenuItem_GP_Editor_2,
            this.m_MenuItem_GP_Editor_3,
            this.m_MenuItem_GP_Editor_4,
            this.m_MenuItem_GP_Editor_5});
            resources.ApplyResources(this.m_MenuItem_Aktion_GleisplanEditor, "m_MenuItem_Aktion_GleisplanEditor");
            // 
            // m_MenuItem_GP_Editor_1
            // 
            this.m_MenuItem_GP_Editor_1.Index = 0;
            resources.ApplyResources(this.m_MenuItem_GP_Editor_1, "m_MenuItem_GP_Editor_1");
            this.m_MenuItem_GP_Editor_1.Click += new System.EventHandler(this.m_MenuItem_GP_Editor_1_Click);
            // 
            // m_MenuItem_GP_Editor_2
            // 
            this.m_MenuItem_GP_Editor_2.Index = 1;
            resources.ApplyResources(this.m_MenuItem_GP_Editor_2, "m_MenuItem_GP_Editor_2");
            this.m_MenuItem_GP_Editor_2.Click += new System.EventHandler(this.m_MenuItem_GP_Editor_2_Click);
            // 
            // m_MenuItem_GP_Editor_3
            // 
            this.m_MenuItem_GP_Editor_3.Index = 2;
            resources.ApplyResources(this.m_MenuItem_GP_Editor_3, "m_MenuItem_GP_Editor_3");
            this.m_MenuItem_GP_Editor_3.Click += new System.EventHandler(this.m_MenuItem_GP_Editor_3_Click);
            // 
            // m_MenuItem_GP_Editor_4
            // 
            this.m_MenuItem_GP_Editor_4.Index = 3;
            resources.ApplyResources(this.m_MenuItem_GP_Editor_4, "m_MenuItem_GP_Editor_4");
            this.m_MenuItem_GP_Editor_4.Click += new System.EventHandler(this.m_MenuItem_GP_Editor_4_Click);
            // 
            // m_MenuItem_GP_Editor_5
            // 
            this.m_MenuItem_GP_Editor_5.Index = 4;
            resources.ApplyResources(this.m_MenuItem_GP_Editor_5, "m_MenuItem_GP_Editor_5");
            this.m_MenuItem_GP_Editor_5.Click += new System.EventHandler(this.m_MenuItem_GP_Editor_5_Click);
            // 
            // m_MenuItem_Aktion_Beenden
            // 
            this.m_MenuItem_Aktion_Beenden.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Aktion_Beenden, "m_MenuItem_Aktion_Beenden");
            this.m_MenuItem_Aktion_Beenden.Click += new System.EventHandler(this.m_MenuItem_Aktion_Beenden_Click);
            // 
            // m_PopupMenu_Konfiguration
            // 
            this.m_PopupMenu_Konfiguration.Index = 1;
            this.m_PopupMenu_Konfiguration.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Konfiguration_Verbindungsoptionen,
            this.m_MenuItem_Konfiguration_LokAuswahl,
            this.m_MenuItem_Konfiguration_SchaltartikelAuswahl,
            this.m_MenuItem_Konfiguration_S88Auswahl,
            this.m_MenuItem_Konfiguration_Drehscheibe,
            this.m_MenuItem_Konfiguration_Schaltbedingungen,
            this.m_MenuItem_Konfiguration_Einstellungen,
            this.m_MenuItem_Konfiguration_KranEinstellung});
            resources.ApplyResources(this.m_PopupMenu_Konfiguration, "m_PopupMenu_Konfiguration");
            // 
            // m_MenuItem_Konfiguration_Verbindungsoptionen
            // 
            this.m_MenuItem_Konfiguration_Verbindungsoptionen.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_Verbindungsoptionen, "m_MenuItem_Konfiguration_Verbindungsoptionen");
            this.m_MenuItem_Konfiguration_Verbindungsoptionen.Click += new System.EventHandler(this.m_MenuItem_Verbindungsoptionen_Click);
            // 
            // m_MenuItem_Konfiguration_LokAuswahl
            // 
            this.m_MenuItem_Konfiguration_LokAuswahl.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_LokAuswahl, "m_MenuItem_Konfiguration_LokAuswahl");
            this.m_MenuItem_Konfiguration_LokAuswahl.Click += new System.EventHandler(this.m_MenuItem_LokAuswahl_Click);
            // 
            // m_MenuItem_Konfiguration_SchaltartikelAuswahl
            // 
            this.m_MenuItem_Konfiguration_SchaltartikelAuswahl.Index = 2;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_SchaltartikelAuswahl, "m_MenuItem_Konfiguration_SchaltartikelAuswahl");
            this.m_MenuItem_Konfiguration_SchaltartikelAuswahl.Click += new System.EventHandler(this.m_MenuItem_SchaltartikelAuswahl_Click);
            // 
            // m_MenuItem_Konfiguration_S88Auswahl
            // 
            this.m_MenuItem_Konfiguration_S88Auswahl.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_S88Auswahl, "m_MenuItem_Konfiguration_S88Auswahl");
            this.m_MenuItem_Konfiguration_S88Auswahl.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_S88Auswahl_Click);
            // 
            // m_MenuItem_Konfiguration_Drehscheibe
            // 
            this.m_MenuItem_Konfiguration_Drehscheibe.Index = 4;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_Drehscheibe, "m_MenuItem_Konfiguration_Drehscheibe");
            this.m_MenuItem_Konfiguration_Drehscheibe.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_Drehscheibe_Click);
            // 
            // m_MenuItem_Konfiguration_Schaltbedingungen
            // 
            this.m_MenuItem_Konfiguration_Schaltbedingungen.Index = 5;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_Schaltbedingungen, "m_MenuItem_Konfiguration_Schaltbedingungen");
            this.m_MenuItem_Konfiguration_Schaltbedingungen.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_Schaltbedingungen_Click);
            // 
            // m_MenuItem_Konfiguration_Einstellungen
            // 
            this.m_MenuItem_Konfiguration_Einstellungen.Index = 6;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_Einstellungen, "m_MenuItem_Konfiguration_Einstellungen");
            this.m_MenuItem_Konfiguration_Einstellungen.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_Einstellungen_Click);
            // 
            // m_MenuItem_Konfiguration_KranEinstellung
            // 
            this.m_MenuItem_Konfiguration_KranEinstellung.Index = 7;
            this.m_MenuItem_Konfiguration_KranEinstellung.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran1,
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran2,
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran3,
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran4,
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran5});
            resources.ApplyResources(this.m_MenuItem_Konfiguration_KranEinstellung, "m_MenuItem_Konfiguration_KranEinstellung");
            // 
            // m_MenuItem_Konfiguration_KranEinstellung_Kran1
            // 
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran1.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_KranEinstellung_Kran1, "m_MenuItem_Konfiguration_KranEinstellung_Kran1");
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran1.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_KranEinstellung_Kran1_Click);
            // 
            // m_MenuItem_Konfiguration_KranEinstellung_Kran2
            // 
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran2.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_KranEinstellung_Kran2, "m_MenuItem_Konfiguration_KranEinstellung_Kran2");
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran2.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_KranEinstellung_Kran2_Click);
            // 
            // m_MenuItem_Konfiguration_KranEinstellung_Kran3
            // 
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran3.Index = 2;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_KranEinstellung_Kran3, "m_MenuItem_Konfiguration_KranEinstellung_Kran3");
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran3.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_KranEinstellung_Kran3_Click);
            // 
            // m_MenuItem_Konfiguration_KranEinstellung_Kran4
            // 
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran4.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_KranEinstellung_Kran4, "m_MenuItem_Konfiguration_KranEinstellung_Kran4");
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran4.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_KranEinstellung_Kran4_Click);
            // 
            // m_MenuItem_Konfiguration_KranEinstellung_Kran5
            // 
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran5.Index = 4;
            resources.ApplyResources(this.m_MenuItem_Konfiguration_KranEinstellung_Kran5, "m_MenuItem_Konfiguration_KranEinstellung_Kran5");
            this.m_MenuItem_Konfiguration_KranEinstellung_Kran5.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_KranEinstellung_Kran5_Click);
            // 
            // m_PopupMenu_Anzeigen
            // 
            this.m_PopupMenu_Anzeigen.Index = 2;
            this.m_PopupMenu_Anzeigen.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Anzeigen_Verbindungslog,
            this.m_MenuItem_Anzeigen_Schaltartikel,
            this.m_MenuItem_Anzeigen_S88,
            this.m_MenuItem_Anzeigen_Schalter,
            this.m_MenuItem_Anzeigen_Drehscheibe,
            this.m_MenuItem_Anzeigen_ECoSScreen,
            this.m_MenuItem_Anzeigen_Status,
            this.m_MenuItem_Anzeigen_Konfiguration,
            this.m_MenuItem_Anzeigen_KeyboardInput});
            resources.ApplyResources(this.m_PopupMenu_Anzeigen, "m_PopupMenu_Anzeigen");
            // 
            // m_MenuItem_Anzeigen_Verbindungslog
            // 
            this.m_MenuItem_Anzeigen_Verbindungslog.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Verbindungslog, "m_MenuItem_Anzeigen_Verbindungslog");
            this.m_MenuItem_Anzeigen_Verbindungslog.Click += new System.EventHandler(this.m_MenuItem_Verbindungslog_Click);
            // 
            // m_MenuItem_Anzeigen_Schaltartikel
            // 
            this.m_MenuItem_Anzeigen_Schaltartikel.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Schaltartikel, "m_MenuItem_Anzeigen_Schaltartikel");
            this.m_MenuItem_Anzeigen_Schaltartikel.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Schaltartikel_Click);
            // 
            // m_MenuItem_Anzeigen_S88
            // 
            this.m_MenuItem_Anzeigen_S88.Index = 2;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_S88, "m_MenuItem_Anzeigen_S88");
            this.m_MenuItem_Anzeigen_S88.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_S88_Click);
            // 
            // m_MenuItem_Anzeigen_Schalter
            // 
            this.m_MenuItem_Anzeigen_Schalter.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Schalter, "m_MenuItem_Anzeigen_Schalter");
            this.m_MenuItem_Anzeigen_Schalter.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Schalter_Click);
            // 
            // m_MenuItem_Anzeigen_Drehscheibe
            // 
            this.m_MenuItem_Anzeigen_Drehscheibe.Index = 4;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Drehscheibe, "m_MenuItem_Anzeigen_Drehscheibe");
            this.m_MenuItem_Anzeigen_Drehscheibe.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Drehscheibe_Click);
            // 
            // m_MenuItem_Anzeigen_ECoSScreen
            // 
            this.m_MenuItem_Anzeigen_ECoSScreen.Index = 5;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_ECoSScreen, "m_MenuItem_Anzeigen_ECoSScreen");
            this.m_MenuItem_Anzeigen_ECoSScreen.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_ECoSScreen_Click);
            // 
            // m_MenuItem_Anzeigen_Status
            // 
            this.m_MenuItem_Anzeigen_Status.Index = 6;
            this.m_MenuItem_Anzeigen_Status.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Anzeigen_Status_Lokomotiven});
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Status, "m_MenuItem_Anzeigen_Status");
            // 
            // m_MenuItem_Anzeigen_Status_Lokomotiven
            // 
            this.m_MenuItem_Anzeigen_Status_Lokomotiven.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Status_Lokomotiven, "m_MenuItem_Anzeigen_Status_Lokomotiven");
            this.m_MenuItem_Anzeigen_Status_Lokomotiven.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Status_Lokomotiven_Click);
            // 
            // m_MenuItem_Anzeigen_Konfiguration
            // 
            this.m_MenuItem_Anzeigen_Konfiguration.Index = 7;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Konfiguration, "m_MenuItem_Anzeigen_Konfiguration");
            this.m_MenuItem_Anzeigen_Konfiguration.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Konfiguration_Click);
            // 
            // m_MenuItem_Anzeigen_KeyboardInput
            // 
            this.m_MenuItem_Anzeigen_KeyboardInput.Index = 8;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_KeyboardInput, "m_MenuItem_Anzeigen_KeyboardInput");
            this.m_MenuItem_Anzeigen_KeyboardInput.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_KeyboardInput_Click);
            // 
            // m_MenuItem_Zentrale
            // 
            this.m_MenuItem_Zentrale.Index = 3;
            this.m_MenuItem_Zentrale.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Zentrale_Backup,
            this.m_MenuItem_Zentrale_Restore,
            this.m_MenuItem_Zentrale_Reset,
            this.m_MenuItem_Zentrale_Update,
            this.m_MenuItem_Zentrale_Status,
            this.m_MenuItem_Zentrale_DatenBereitstellen});
            resources.ApplyResources(this.m_MenuItem_Zentrale, "m_MenuItem_Zentrale");
            // 
            // m_MenuItem_Zentrale_Backup
            // 
            this.m_MenuItem_Zentrale_Backup.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Zentrale_Backup, "m_MenuItem_Zentrale_Backup");
            this.m_MenuItem_Zentrale_Backup.Click += new System.EventHandler(this.m_MenuItem_Zentrale_Backup_Click);
            // 
            // m_MenuItem_Zentrale_Restore
            // 
            this.m_MenuItem_Zentrale_Restore.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Zentrale_Restore, "m_MenuItem_Zentrale_Restore");
            this.m_MenuItem_Zentrale_Restore.Click += new System.EventHandler(this.m_MenuItem_Zentrale_Restore_Click);
            // 
            // m_MenuItem_Zentrale_Reset
            // 
            this.m_MenuItem_Zentrale_Reset.Index = 2;
            resources.ApplyResources(this.m_MenuItem_Zentrale_Reset, "m_MenuItem_Zentrale_Reset");
            this.m_MenuItem_Zentrale_Reset.Click += new System.EventHandler(this.m_MenuItem_Zentrale_Reset_Click);
            // 
            // m_MenuItem_Zentrale_Update
            // 
            this.m_MenuItem_Zentrale_Update.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Zentrale_Update, "m_MenuItem_Zentrale_Update");
            this.m_MenuItem_Zentrale_Update.Click += new System.EventHandler(this.m_MenuItem_Zentrale_Update_Click);
            // 
            // m_MenuItem_Zentrale_Status
            // 
            this.m_MenuItem_Zentrale_Status.Index = 4;
            resources.ApplyResources(this.m_MenuItem_Zentrale_Status, "m_MenuItem_Zentrale_Status");
            this.m_MenuItem_Zentrale_Status.Click += new System.EventHandler(this.m_MenuItem_Zentrale_Status_Click);
            // 
            // m_MenuItem_Zentrale_DatenBereitstellen
            // 
            this.m_MenuItem_Zentrale_DatenBereitstellen.Index = 5;
            resources.ApplyResources(this.m_MenuItem_Zentrale_DatenBereitstellen, "m_MenuItem_Zentrale_DatenBereitstellen");
            this.m_MenuItem_Zentrale_DatenBereitstellen.Click += new System.EventHandler(this.m_MenuItem_Zentrale_DatenBereitstellen_Click);
            // 
            // m_MenuItem_Anzeigen_Loks
            // 
            this.m_MenuItem_Anzeigen_Loks.Index = 4;
            this.m_MenuItem_Anzeigen_Loks.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Anzeigen_Loks1,
            this.m_MenuItem_Anzeigen_Loks2,
            this.m_MenuItem_Anzeigen_Loks3,
            this.m_MenuItem_Anzeigen_Loks4,
            this.m_MenuItem_Anzeigen_Loks5,
            this.m_MenuItem_Anzeigen_Loks6,
            this.m_MenuItem_Anzeigen_LoksAuswahl});
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Loks, "m_MenuItem_Anzeigen_Loks");
            // 
            // m_MenuItem_Anzeigen_Loks1
            // 
            this.m_MenuItem_Anzeigen_Loks1.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Loks1, "m_MenuItem_Anzeigen_Loks1");
            this.m_MenuItem_Anzeigen_Loks1.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Loks1_Click);
            // 
            // m_MenuItem_Anzeigen_Loks2
            // 
            this.m_MenuItem_Anzeigen_Loks2.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Loks2, "m_MenuItem_Anzeigen_Loks2");
            this.m_MenuItem_Anzeigen_Loks2.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Loks2_Click);
            // 
            // m_MenuItem_Anzeigen_Loks3
            // 
            this.m_MenuItem_Anzeigen_Loks3.Index = 2;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Loks3, "m_MenuItem_Anzeigen_Loks3");
            this.m_MenuItem_Anzeigen_Loks3.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Loks3_Click);
            // 
            // m_MenuItem_Anzeigen_Loks4
            // 
            this.m_MenuItem_Anzeigen_Loks4.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Loks4, "m_MenuItem_Anzeigen_Loks4");
            this.m_MenuItem_Anzeigen_Loks4.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Loks4_Click);
            // 
            // m_MenuItem_Anzeigen_Loks5
            // 
            this.m_MenuItem_Anzeigen_Loks5.Index = 4;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Loks5, "m_MenuItem_Anzeigen_Loks5");
            this.m_MenuItem_Anzeigen_Loks5.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Loks5_Click);
            // 
            // m_MenuItem_Anzeigen_Loks6
            // 
            this.m_MenuItem_Anzeigen_Loks6.Index = 5;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Loks6, "m_MenuItem_Anzeigen_Loks6");
            this.m_MenuItem_Anzeigen_Loks6.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Loks6_Click);
            // 
            // m_MenuItem_Anzeigen_LoksAuswahl
            // 
            this.m_MenuItem_Anzeigen_LoksAuswahl.Index = 6;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_LoksAuswahl, "m_MenuItem_Anzeigen_LoksAuswahl");
            this.m_MenuItem_Anzeigen_LoksAuswahl.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_LoksAuswahl_Click);
            // 
            // m_MenuItem_Anzeigen_Gleisplan
            // 
            this.m_MenuItem_Anzeigen_Gleisplan.Index = 5;
            this.m_MenuItem_Anzeigen_Gleisplan.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Anzeigen_Gleisplan1,
            this.m_MenuItem_Anzeigen_Gleisplan2,
            this.m_MenuItem_Anzeigen_Gleisplan3,
            this.m_MenuItem_Anzeigen_Gleisplan4,
            this.m_MenuItem_Anzeigen_Gleisplan5});
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Gleisplan, "m_MenuItem_Anzeigen_Gleisplan");
            // 
            // m_MenuItem_Anzeigen_Gleisplan1
            // 
            this.m_MenuItem_Anzeigen_Gleisplan1.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Gleisplan1, "m_MenuItem_Anzeigen_Gleisplan1");
            this.m_MenuItem_Anzeigen_Gleisplan1.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Gleisplan1_Click);
            // 
            // m_MenuItem_Anzeigen_Gleisplan2
            // 
            this.m_MenuItem_Anzeigen_Gleisplan2.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Gleisplan2, "m_MenuItem_Anzeigen_Gleisplan2");
            this.m_MenuItem_Anzeigen_Gleisplan2.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Gleisplan2_Click);
            // 
            // m_MenuItem_Anzeigen_Gleisplan3
            // 
            this.m_MenuItem_Anzeigen_Gleisplan3.Index = 2;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Gleisplan3, "m_MenuItem_Anzeigen_Gleisplan3");
            this.m_MenuItem_Anzeigen_Gleisplan3.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Gleisplan3_Click);
            // 
            // m_MenuItem_Anzeigen_Gleisplan4
            // 
            this.m_MenuItem_Anzeigen_Gleisplan4.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Gleisplan4, "m_MenuItem_Anzeigen_Gleisplan4");
            this.m_MenuItem_Anzeigen_Gleisplan4.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Gleisplan4_Click);
            // 
            // m_MenuItem_Anzeigen_Gleisplan5
            // 
            this.m_MenuItem_Anzeigen_Gleisplan5.Index = 4;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Gleisplan5, "m_MenuItem_Anzeigen_Gleisplan5");
            this.m_MenuItem_Anzeigen_Gleisplan5.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Gleisplan5_Click);
            // 
            // m_MenuItem_Anzeigen_Kransteuerung
            // 
            this.m_MenuItem_Anzeigen_Kransteuerung.Index = 6;
            this.m_MenuItem_Anzeigen_Kransteuerung.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran1,
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran2,
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran3,
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran4,
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran5});
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Kransteuerung, "m_MenuItem_Anzeigen_Kransteuerung");
            // 
            // m_MenuItem_Anzeigen_Kransteuerung_Kran1
            // 
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran1.Index = 0;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Kransteuerung_Kran1, "m_MenuItem_Anzeigen_Kransteuerung_Kran1");
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran1.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Kransteuerung_Kran1_Click);
            // 
            // m_MenuItem_Anzeigen_Kransteuerung_Kran2
            // 
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran2.Index = 1;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Kransteuerung_Kran2, "m_MenuItem_Anzeigen_Kransteuerung_Kran2");
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran2.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Kransteuerung_Kran2_Click);
            // 
            // m_MenuItem_Anzeigen_Kransteuerung_Kran3
            // 
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran3.Index = 2;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Kransteuerung_Kran3, "m_MenuItem_Anzeigen_Kransteuerung_Kran3");
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran3.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Kransteuerung_Kran3_Click);
            // 
            // m_MenuItem_Anzeigen_Kransteuerung_Kran4
            // 
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran4.Index = 3;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Kransteuerung_Kran4, "m_MenuItem_Anzeigen_Kransteuerung_Kran4");
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran4.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Kransteuerung_Kran4_Click);
            // 
            // m_MenuItem_Anzeigen_Kransteuerung_Kran5
            // 
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran5.Index = 4;
            resources.ApplyResources(this.m_MenuItem_Anzeigen_Kransteuerung_Kran5, "m_MenuItem_Anzeigen_Kransteuerung_Kran5");
            this.m_MenuItem_Anzeigen_Kransteuerung_Kran5.Click += new System.EventHandler(this.m_MenuItem_Anzeigen_Kransteuerung_Kran5_Click);
            // 
            // m_MenuItem_Hilfe
            // 
            this.m_MenuItem_Hilfe.Index = 7;
            resources.ApplyResources(this.m_MenuItem_Hilfe, "m_MenuItem_Hilfe");
            this.m_MenuItem_Hilfe.Click += new System.EventHandler(this.m_MenuItem_Hilfe_Click);
            // 
            // m_MenuItem_Debug
            // 
            this.m_MenuItem_Debug.Index = 8;
            this.m_MenuItem_Debug.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3});
            resources.ApplyResources(this.m_MenuItem_Debug, "m_MenuItem_Debug");
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // m_MenuItm_Hotkeys
            // 
            this.m_MenuItm_Hotkeys.Index = 9;
            this.m_MenuItm_Hotkeys.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_MenuItemHotkey_F1,
            this.m_MenuItemHotkey_F2,
            this.m_MenuItemHotkey_F3,
            this.m_MenuItemHotkey_F4,
            this.m_MenuItemHotkey_F5,
            this.m_MenuItemHotkey_F6,
            this.m_MenuItemHotkey_F7,
            this.m_MenuItemHotkey_F8,
            this.m_MenuItemHotkey_F9,
            this.m_MenuItemHotkey_F10,
            this.m_MenuItemHotkey_F11,
            this.m_MenuItemHotkey_F12,
            this.m_MenuItemHotkey_CtrlS,
            this.m_MenuItemHotkey_CtrlR});
            resources.ApplyResources(this.m_MenuItm_Hotkeys, "m_MenuItm_Hotkeys");
            // 
            // m_MenuItemHotkey_F1
            // 
            this.m_MenuItemHotkey_F1.Index = 0;
            resources.ApplyResources(this.m_MenuItemHotkey_F1, "m_MenuItemHotkey_F1");
            this.m_MenuItemHotkey_F1.Click += new System.EventHandler(this.m_MenuItemHotkey_F1_Click);
            // 
            // m_MenuItemHotkey_F2
            // 
            this.m_MenuItemHotkey_F2.Index = 1;
            resources.ApplyResources(this.m_MenuItemHotkey_F2, "m_MenuItemHotkey_F2");
            this.m_MenuItemHotkey_F2.Click += new System.EventHandler(this.m_MenuItemHotkey_F2_Click);
            // 
            // m_MenuItemHotkey_F3
            // 
            this.m_MenuItemHotkey_F3.Index = 2;
            resources.ApplyResources(this.m_MenuItemHotkey_F3, "m_MenuItemHotkey_F3");
            this.m_MenuItemHotkey_F3.Click += new System.EventHandler(this.m_MenuItemHotkey_F3_Click);
            // 
            // m_MenuItemHotkey_F4
            // 
            this.m_MenuItemHotkey_F4.Index = 3;
            resources.ApplyResources(this.m_MenuItemHotkey_F4, "m_MenuItemHotkey_F4");
            this.m_MenuItemHotkey_F4.Click += new System.EventHandler(this.m_MenuItemHotkey_F4_Click);
            // 
            // m_MenuItemHotkey_F5
            // 
            this.m_MenuItemHotkey_F5.Index = 4;
            resources.ApplyResources(this.m_MenuItemHotkey_F5, "m_MenuItemHotkey_F5");
            this.m_MenuItemHotkey_F5.Click += new System.EventHandler(this.m_MenuItemHotkey_F5_Click);
            // 
            // m_MenuItemHotkey_F6
            // 
            this.m_MenuItemHotkey_F6.Index = 5;
            resources.ApplyResources(this.m_MenuItemHotkey_F6, "m_MenuItemHotkey_F6");
            this.m_MenuItemHotkey_F6.Click += new System.EventHandler(this.m_MenuItemHotkey_F6_Click);
            // 
            // m_MenuItemHotkey_F7
            // 
            this.m_MenuItemHotkey_F7.Index = 6;
            resources.ApplyResources(this.m_MenuItemHotkey_F7, "m_MenuItemHotkey_F7");
            this.m_MenuItemHotkey_F7.Click += new System.EventHandler(this.m_MenuItemHotkey_F7_Click);
            // 
            // m_MenuItemHotkey_F8
            // 
            this.m_MenuItemHotkey_F8.Index = 7;
            resources.ApplyResources(this.m_MenuItemHotkey_F8, "m_MenuItemHotkey_F8");
            this.m_MenuItemHotkey_F8.Click += new System.EventHandler(this.m_MenuItemHotkey_F8_Click);
            // 
            // m_MenuItemHotkey_F9
            // 
            this.m_MenuItemHotkey_F9.Index = 8;
            resources.ApplyResources(this.m_MenuItemHotkey_F9, "m_MenuItemHotkey_F9");
            this.m_MenuItemHotkey_F9.Click += new System.EventHandler(this.m_MenuItemHotkey_F9_Click);
            // 
            // m_MenuItemHotkey_F10
            // 
            this.m_MenuItemHotkey_F10.Index = 9;
            resources.ApplyResources(this.m_MenuItemHotkey_F10, "m_MenuItemHotkey_F10");
            this.m_MenuItemHotkey_F10.Click += new System.EventHandler(this.m_MenuItemHotkey_F10_Click);
            // 
            // m_MenuItemHotkey_F11
            // 
            this.m_MenuItemHotkey_F11.Index = 10;
            resources.ApplyResources(this.m_MenuItemHotkey_F11, "m_MenuItemHotkey_F11");
            this.m_MenuItemHotkey_F11.Click += new System.EventHandler(this.m_MenuItemHotkey_F11_Click);
            // 
            // m_MenuItemHotkey_F12
            // 
            this.m_MenuItemHotkey_F12.Index = 11;
            resources.ApplyResources(this.m_MenuItemHotkey_F12, "m_MenuItemHotkey_F12");
            this.m_MenuItemHotkey_F12.Click += new System.EventHandler(this.m_MenuItemHotkey_F12_Click);
            // 
            // m_MenuItemHotkey_CtrlS
            // 
            this.m_MenuItemHotkey_CtrlS.Index = 12;
            resources.ApplyResources(this.m_MenuItemHotkey_CtrlS, "m_MenuItemHotkey_CtrlS");
            this.m_MenuItemHotkey_CtrlS.Click += new System.EventHandler(this.m_MenuItemHotkey_CtrlS_Click);
            // 
            // m_MenuItemHotkey_CtrlR
            // 
            this.m_MenuItemHotkey_CtrlR.Index = 13;
            resources.ApplyResources(this.m_MenuItemHotkey_CtrlR, "m_MenuItemHotkey_CtrlR");
            this.m_MenuItemHotkey_CtrlR.Click += new System.EventHandler(this.m_MenuItemHotkey_CtrlR_Click);
            // 
            // m_ToolBar
            // 
            resources.ApplyResources(this.m_ToolBar, "m_ToolBar");
            this.m_ToolBar.Name = "m_ToolBar";
            // 
            // m_StatusBar
            // 
            resources.ApplyResources(this.m_StatusBar, "m_StatusBar");
            this.m_StatusBar.Name = "m_StatusBar";
            // 
            // m_Button_Init
            // 
            resources.ApplyResources(this.m_Button_Init, "m_Button_Init");
            this.m_Button_Init.Name = "m_Button_Init";
            this.m_Button_Init.Click += new System.EventHandler(this.m_Button_Init_Click);
            // 
            // m_Button_Stop
            // 
            resources.ApplyResources(this.m_Button_Stop, "m_Button_Stop");
            this.m_Button_Stop.Name = "m_Button_Stop";
            this.m_Button_Stop.Click += new System.EventHandler(this.m_Button_Stop_Click);
            // 
            // m_ProgressBar_NetworkBuffer
            // 
            resources.ApplyResources(this.m_ProgressBar_NetworkBuffer, "m_ProgressBar_NetworkBuffer");
            this.m_ProgressBar_NetworkBuffer.Maximum = 1024;
            this.m_ProgressBar_NetworkBuffer.Name = "m_ProgressBar_NetworkBuffer";
            // 
            // m_Label_LocalConnection
            // 
            resources.ApplyResources(this.m_Label_LocalConnection, "m_Label_LocalConnection");
            this.m_Label_LocalConnection.ForeColor = System.Drawing.Color.Red;
            this.m_Label_LocalConnection.Name = "m_Label_LocalConnection";
            // 
            // m_Label_ActiveLocomotives
            // 
            resources.ApplyResources(this.m_Label_ActiveLocomotives, "m_Label_ActiveLocomotives");
            this.m_Label_ActiveLocomotives.Name = "m_Label_ActiveLocomotives";
            // 
            // m_ComboBox_ActiveLocomotives
            // 
            this.m_ComboBox_ActiveLocomotives.DisplayMember = "ToStringName";
            this.m_ComboBox_ActiveLocomotives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_ComboBox_ActiveLocomotives, "m_ComboBox_ActiveLocomotives");
            this.m_ComboBox_ActiveLocomotives.Name = "m_ComboBox_ActiveLocomotives";
            this.m_ComboBox_ActiveLocomotives.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_ActiveLocomotives_SelectedIndexChanged);
            // 
            // m_Label_ActiveLocomotives_Count
            // 
            resources.ApplyResources(this.m_Label_ActiveLocomotives_Count, "m_Label_ActiveLocomotives_Count");
            this.m_Label_ActiveLocomotives_Count.Name = "m_Label_ActiveLocomotives_Count";
            // 
            // m_Button_ActiveLocStop
            // 
            resources.ApplyResources(this.m_Button_ActiveLocStop, "m_Button_ActiveLocStop");
            this.m_Button_ActiveLocStop.Name = "m_Button_ActiveLocStop";
            this.m_Button_ActiveLocStop.Click += new System.EventHandler(this.m_Button_ActiveLocStop_Click);
            // 
            // m_PictureBox_Idle
            // 
            this.m_PictureBox_Idle.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_PictureBox_Idle, "m_PictureBox_Idle");
            this.m_PictureBox_Idle.Name = "m_PictureBox_Idle";
            this.m_PictureBox_Idle.TabStop = false;
            // 
            // ECoSControlGui
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_Button_ActiveLocStop);
            this.Controls.Add(this.m_Label_ActiveLocomotives_Count);
            this.Controls.Add(this.m_ComboBox_ActiveLocomotives);
            this.Controls.Add(this.m_Label_ActiveLocomotives);
            this.Controls.Add(this.m_Label_LocalConnection);
            this.Controls.Add(this.m_ProgressBar_NetworkBuffer);
            this.Controls.Add(this.m_PictureBox_Idle);
            this.Controls.Add(this.m_Button_Stop);
            this.Controls.Add(this.m_Button_Init);
            this.Controls.Add(this.m_StatusBar);
            this.Controls.Add(this.m_ToolBar);
            this.IsMdiContainer = true;
            this.Menu = this.m_MainMenu;
            this.Name = "ECoSControlGui";
            this.Load += new System.EventHandler(this.ElbeVel_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ElbeVel_Closing);
            this.Move += new System.EventHandler(this.ECoSControlGui_Move);
            this.Resize += new System.EventHandler(this.ElbeVel_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Idle)).EndInit();
            this.ResumeLayout(false);
 
        }
    }
}
