/*
 * Shows a settings dialog that reads a Konfiguration object into checkboxes, text boxes, number
 * fields and combo boxes, and writes the user's changes back into that same object. Load calls
 * Initialize, which fills every control from stored keys. Because the change handlers are already
 * wired at that point, some of those assignments write values straight back. After that, each
 * checkbox or log-level change is stored at once. Closing stores the group and crane names, the
 * language, the counts and the five background colours. Colours go through
 * m_Konfiguration.KonfigWindows; every other key goes to m_Konfiguration directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ECoSControlGui
{
	/// <summary>
	/// Zusammenfassung für Konfiguration_EinstellungenForm.
	/// </summary>
	public class Konfiguration_EinstellungenForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only the catch block in Initialize writes to this logger, adding any exception raised
		/// while the controls are loaded.
		/// </summary>
		private Ralranor.Log.ILogger m_Logger;
		private ECoSControl.CGControl m_ECoSControl;
		/// <summary>
		/// The settings store that this dialog edits in place. Every handler and the Closing method
		/// dereference it, so it has to be non-null before Load fires or any control changes.
		/// </summary>
		private Konfiguration m_Konfiguration;
		private System.Windows.Forms.CheckBox m_CheckBox_LokInMulti_Enabled;
		private System.Windows.Forms.CheckBox m_CheckBox_SchaltartikelUntereinander;
		private System.Windows.Forms.CheckBox m_CheckBox_S88Untereinander;
		/// <summary>
		/// The six LoksUntereinander checkboxes, numbered 1 to 6, map to the keys LokUntereinander0
		/// to LokUntereinander5.
		/// </summary>
		private System.Windows.Forms.CheckBox m_CheckBox_LoksUntereinander1;
		private System.Windows.Forms.CheckBox m_CheckBox_LoksUntereinander2;
		private System.Windows.Forms.CheckBox m_CheckBox_LoksUntereinander3;
		private System.Windows.Forms.CheckBox m_CheckBox_LoksUntereinander4;
		private System.Windows.Forms.CheckBox m_CheckBox_LoksUntereinander5;
		private System.Windows.Forms.Label m_LabelLokGruppe1;
		private System.Windows.Forms.Label m_LabelLokGruppe2;
		private System.Windows.Forms.Label m_LabelLokGruppe3;
		private System.Windows.Forms.Label m_LabelLokGruppe4;
		private System.Windows.Forms.Label m_LabelLokGruppe5;
		/// <summary>
		/// Group name boxes 1 to 6 map to the keys Lok_Gruppe_0_Name to Lok_Gruppe_5_Name, both on
		/// load and on close.
		/// </summary>
		private System.Windows.Forms.TextBox m_TextBox_LokGruppe1;
		private System.Windows.Forms.TextBox m_TextBox_LokGruppe2;
		private System.Windows.Forms.TextBox m_TextBox_LokGruppe3;
		private System.Windows.Forms.TextBox m_TextBox_LokGruppe4;
		private System.Windows.Forms.TextBox m_TextBox_LokGruppe5;
		private System.Windows.Forms.CheckBox m_CheckBox_JoystickNurVorwaerts;
		private System.Windows.Forms.CheckBox m_CheckBox_RichtungswechselStoppt;
		private System.Windows.Forms.CheckBox m_CheckBox_LokSortierung;
		private System.Windows.Forms.CheckBox m_CheckBox_LokStopPause;
		private System.Windows.Forms.CheckBox m_CheckBox_LokRealeFahrstufen;
		/// <summary>
		/// The crane name boxes are declared out of order, but box N still maps to the key
		/// Kran_{N-1}_Name in both Initialize and Closing.
		/// </summary>
		private System.Windows.Forms.TextBox m_TextBox_Kran3;
		private System.Windows.Forms.TextBox m_TextBox_Kran2;
		private System.Windows.Forms.TextBox m_TextBox_Kran1;
		/// <summary>
		/// label1 to label5 are laid out only from resources; no code in this class reads them or
		/// sets their text.
		/// </summary>
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox m_TextBox_Kran5;
		private System.Windows.Forms.TextBox m_TextBox_Kran4;
		private System.Windows.Forms.CheckBox m_CheckBox_LokSpeedMausrad;
		private System.Windows.Forms.Label m_Label_Sprache;
		private System.Windows.Forms.ComboBox m_ComboBox_Sprache;
		private System.Windows.Forms.Label m_Label_AnzahlSchalter;
		/// <summary>
		/// Range 0 to 1000: the designer sets only Maximum, so Minimum keeps its default of 0.
		/// Initialize clamps the stored count into this range.
		/// </summary>
		private System.Windows.Forms.NumericUpDown m_NumericUpDown_AnzahlSchalter;
		private System.Windows.Forms.Label m_Label_S88BlinkDauer;
		private System.Windows.Forms.Label m_Label_S88BlinkFreq;
		/// <summary>
		/// Range 0 to 15 with the default minimum of 0.
		/// </summary>
		private System.Windows.Forms.NumericUpDown m_NumericUpDown_S88BlinkDauer;
		/// <summary>
		/// Range 50 to 2000 with arrow steps of 50. Clamping in Initialize does not round to the
		/// step, so a stored 75 is shown as 75.
		/// </summary>
		private System.Windows.Forms.NumericUpDown m_NumericUpDown_S88BlinkFrequenz;
		private System.Windows.Forms.CheckBox m_CheckBox_BlinkS88;
		private System.Windows.Forms.CheckBox m_CheckBox_BlinkSchaltArtikel;
		private System.Windows.Forms.CheckBox m_CheckBox_SchaltartikelSortierung;
		private System.Windows.Forms.CheckBox m_CheckBox_LokCompactMode;
		private System.Windows.Forms.CheckBox m_CheckBox_LokTachoLinks;
        /// <summary>
        /// Each group 1 to 5 has one R, G, B triple of controls, each limited to 0..255. A triple
        /// is loaded from and saved to the key GPnBackColor in KonfigWindows.
        /// </summary>
        private NumericUpDown m_NUD_GP1BackColor_B;
        private NumericUpDown m_NUD_GP1BackColor_G;
        private NumericUpDown m_NUD_GP1BackColor_R;
        private Label m_Label_GP1_BackColor;
        private NumericUpDown m_NUD_GP2BackColor_B;
        private NumericUpDown m_NUD_GP2BackColor_G;
        private NumericUpDown m_NUD_GP2BackColor_R;
        private Label m_Label_GP2_BackColor;
        private NumericUpDown m_NUD_GP3BackColor_B;
        private NumericUpDown m_NUD_GP3BackColor_G;
        private NumericUpDown m_NUD_GP3BackColor_R;
        private Label m_Label_GP3_BackColor;
        private NumericUpDown m_NUD_GP4BackColor_B;
        private NumericUpDown m_NUD_GP4BackColor_G;
        private NumericUpDown m_NUD_GP4BackColor_R;
        private Label m_Label_GP4_BackColor;
        private NumericUpDown m_NUD_GP5BackColor_B;
        private NumericUpDown m_NUD_GP5BackColor_G;
        private NumericUpDown m_NUD_GP5BackColor_R;
        private Label m_Label_GP5_BackColor;
        private TextBox m_TextBox_LokGruppe6;
        private Label m_LabelLokGruppe6;
        private CheckBox m_CheckBox_LoksUntereinander6;
        /// <summary>
        /// A DropDownList with four resource texts. Initialize treats index 0 to 3 as ERROR,
        /// WARNING, INFO and DEBUG, so the resource items must keep that order.
        /// </summary>
        private ComboBox m_ComboBox_LogLevel;
        private Label m_Label_LogLevel;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Dialog that edits the given Konfiguration in place. Checkboxes and the log level are
		/// written as they change; texts, numbers, language and colours are written when the form
		/// closes.
		/// </summary>
		public Konfiguration_EinstellungenForm( Ralranor.Log.ILogger logger, 
												ECoSControl.CGControl ecosControl,
                                                Konfiguration konfiguration )
		{
			// The logger is stored before InitializeComponent, so it is already available to any
			// later failure in Initialize.
			m_Logger = logger;
			InitializeComponent( );
            // m_Konfiguration is still null while InitializeComponent runs. A designer-set Checked
            // or SelectedIndex that raised a handler there would reach it with null.
            m_ECoSControl = ecosControl;
			m_Konfiguration = konfiguration;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // components is never assigned in InitializeComponent, so it stays null unless the
                // designer adds non-control components. The child controls are disposed by
                // base.Dispose through the Controls collection.
                if (components != null)
                {
                    components.Dispose();
                }
			}
			// Runs whether or not disposing is true, so the base Form always releases its window
			// handle and child controls.
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor bearbeitet werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Konfiguration_EinstellungenForm));
            this.m_CheckBox_LokInMulti_Enabled = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LoksUntereinander1 = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_SchaltartikelUntereinander = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_S88Untereinander = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LoksUntereinander2 = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LoksUntereinander3 = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LoksUntereinander4 = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LoksUntereinander5 = new System.Windows.Forms.CheckBox();
            this.m_LabelLokGruppe1 = new System.Windows.Forms.Label();
            this.m_LabelLokGruppe2 = new System.Windows.Forms.Label();
            this.m_LabelLokGruppe3 = new System.Windows.Forms.Label();
            this.m_LabelLokGruppe4 = new System.Windows.Forms.Label();
            this.m_LabelLokGruppe5 = new System.Windows.Forms.Label();
            this.m_TextBox_LokGruppe1 = new System.Windows.Forms.TextBox();
            this.m_TextBox_LokGruppe2 = new System.Windows.Forms.TextBox();
            this.m_TextBox_LokGruppe3 = new System.Windows.Forms.TextBox();
            this.m_TextBox_LokGruppe4 = new System.Windows.Forms.TextBox();
            this.m_TextBox_LokGruppe5 = new System.Windows.Forms.TextBox();
            this.m_CheckBox_JoystickNurVorwaerts = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_RichtungswechselStoppt = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LokSortierung = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LokStopPause = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LokRealeFahrstufen = new System.Windows.Forms.CheckBox();
            this.m_TextBox_Kran5 = new System.Windows.Forms.TextBox();
            this.m_TextBox_Kran4 = new System.Windows.Forms.TextBox();
            this.m_TextBox_Kran3 = new System.Windows.Forms.TextBox();
            this.m_TextBox_Kran2 = new System.Windows.Forms.TextBox();
            this.m_TextBox_Kran1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_CheckBox_LokSpeedMausrad = new System.Windows.Forms.CheckBox();
            this.m_Label_Sprache = new System.Windows.Forms.Label();
            this.m_ComboBox_Sprache = new System.Windows.Forms.ComboBox();
            this.m_Label_AnzahlSchalter = new System.Windows.Forms.Label();
            this.m_NumericUpDown_AnzahlSchalter = new System.Windows.Forms.NumericUpDown();
            this.m_Label_S88BlinkDauer = new System.Windows.Forms.Label();
            this.m_Label_S88BlinkFreq = new System.Windows.Forms.Label();
            this.m_NumericUpDown_S88BlinkDauer = new System.Windows.Forms.NumericUpDown();
            this.m_NumericUpDown_S88BlinkFrequenz = new System.Windows.Forms.NumericUpDown();
            this.m_CheckBox_BlinkS88 = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_BlinkSchaltArtikel = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_SchaltartikelSortierung = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LokCompactMode = new System.Windows.Forms.CheckBox();
            this.m_CheckBox_LokTachoLinks = new System.Windows.Forms.CheckBox();
            this.m_NUD_GP1BackColor_B = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP1BackColor_G = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP1BackColor_R = new System.Windows.Forms.NumericUpDown();
            this.m_Label_GP1_BackColor = new System.Windows.Forms.Label();
            this.m_NUD_GP2BackColor_B = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP2BackColor_G = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP2BackColor_R = new System.Windows.Forms.NumericUpDown();
            this.m_Label_GP2_BackColor = new System.Windows.Forms.Label();
            this.m_NUD_GP3BackColor_B = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP3BackColor_G = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP3BackColor_R = new System.Windows.Forms.NumericUpDown();
            this.m_Label_GP3_BackColor = new System.Windows.Forms.Label();
            this.m_NUD_GP4BackColor_B = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP4BackColor_G = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP4BackColor_R = new System.Windows.Forms.NumericUpDown();
            this.m_Label_GP4_BackColor = new System.Windows.Forms.Label();
            this.m_NUD_GP5BackColor_B = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP5BackColor_G = new System.Windows.Forms.NumericUpDown();
            this.m_NUD_GP5BackColor_R = new System.Windows.Forms.NumericUpDown();
            this.m_Label_GP5_BackColor = new System.Windows.Forms.Label();
            this.m_TextBox_LokGruppe6 = new System.Windows.Forms.TextBox();
            this.m_LabelLokGruppe6 = new System.Windows.Forms.Label();
            this.m_CheckBox_LoksUntereinander6 = new System.Windows.Forms.CheckBox();
            this.m_ComboBox_LogLevel = new System.Windows.Forms.ComboBox();
            this.m_Label_LogLevel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_AnzahlSchalter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88BlinkDauer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88BlinkFrequenz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP1BackColor_B)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP1BackColor_G)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP1BackColor_R)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP2BackColor_B)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP2BackColor_G)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP2BackColor_R)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP3BackColor_B)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP3BackColor_G)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP3BackColor_R)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP4BackColor_B)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP4BackColor_G)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP4BackColor_R)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP5BackColor_B)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP5BackColor_G)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP5BackColor_R)).BeginInit();
            this.SuspendLayout();
            // 
            // m_CheckBox_LokInMulti_Enabled
            // 
            resources.ApplyResources(this.m_CheckBox_LokInMulti_Enabled, "m_CheckBox_LokInMulti_Enabled");
            this.m_CheckBox_LokInMulti_Enabled.Name = "m_CheckBox_LokInMulti_Enabled";
            this.m_CheckBox_LokInMulti_Enabled.CheckedChanged += new System.EventHandler(this.m_CheckBox_LokInMulti_Enabled_CheckedChanged);
            // 
            // m_CheckBox_LoksUntereinander1
            // 
            resources.ApplyResources(this.m_CheckBox_LoksUntereinander1, "m_CheckBox_LoksUntereinander1");
            this.m_CheckBox_LoksUntereinander1.Name = "m_CheckBox_LoksUntereinander1";
            this.m_CheckBox_LoksUntereinander1.CheckedChanged += new System.EventHandler(this.m_CheckBox_LoksUntereinander1_CheckedChanged);
            // 
            // m_CheckBox_SchaltartikelUntereinander
            // 
            resources.ApplyResources(this.m_CheckBox_SchaltartikelUntereinander, "m_CheckBox_SchaltartikelUntereinander");
            this.m_CheckBox_SchaltartikelUntereinander.Name = "m_CheckBox_SchaltartikelUntereinander";
            this.m_CheckBox_SchaltartikelUntereinander.CheckedChanged += new System.EventHandler(this.m_CheckBox_SchaltartikelUntereinander_CheckedChanged);
            // 
            // m_CheckBox_S88Untereinander
            // 
            resources.ApplyResources(this.m_CheckBox_S88Untereinander, "m_CheckBox_S88Untereinander");
            this.m_CheckBox_S88Untereinander.Name = "m_CheckBox_S88Untereinander";
            this.m_CheckBox_S88Untereinander.CheckedChanged += new System.EventHandler(this.m_CheckBox_S88Untereinander_CheckedChanged);
            // 
            // m_CheckBox_LoksUntereinander2
            // 
            resources.ApplyResources(this.m_CheckBox_LoksUntereinander2, "m_CheckBox_LoksUntereinander2");
            this.m_CheckBox_LoksUntereinander2.Name = "m_CheckBox_LoksUntereinander2";
            this.m_CheckBox_LoksUntereinander2.CheckedChanged += new System.EventHandler(this.m_CheckBox_LoksUntereinander2_CheckedChanged);
            // 
            // m_CheckBox_LoksUntereinander3
            // 
            resources.ApplyResources(this.m_CheckBox_LoksUntereinander3, "m_CheckBox_LoksUntereinander3");
            this.m_CheckBox_LoksUntereinander3.Name = "m_CheckBox_LoksUntereinander3";
            this.m_CheckBox_LoksUntereinander3.CheckedChanged += new System.EventHandler(this.m_CheckBox_LoksUntereinander3_CheckedChanged);
            // 
            // m_CheckBox_LoksUntereinander4
            // 
            resources.ApplyResources(this.m_CheckBox_LoksUntereinander4, "m_CheckBox_LoksUntereinander4");
            this.m_CheckBox_LoksUntereinander4.Name = "m_CheckBox_LoksUntereinander4";
            this.m_CheckBox_LoksUntereinander4.CheckedChanged += new System.EventHandler(this.m_CheckBox_LoksUntereinander4_CheckedChanged);
            // 
            // m_CheckBox_LoksUntereinander5
            // 
            resources.ApplyResources(this.m_CheckBox_LoksUntereinander5, "m_CheckBox_LoksUntereinander5");
            this.m_CheckBox_LoksUntereinander5.Name = "m_CheckBox_LoksUntereinander5";
            this.m_CheckBox_LoksUntereinander5.CheckedChanged += new System.EventHandler(this.m_CheckBox_LoksUntereinander5_CheckedChanged);
            // 
            // m_LabelLokGruppe1
            // 
            resources.ApplyResources(this.m_LabelLokGruppe1, "m_LabelLokGruppe1");
            this.m_LabelLokGruppe1.Name = "m_LabelLokGruppe1";
            // 
            // m_LabelLokGruppe2
            // 
            resources.ApplyResources(this.m_LabelLokGruppe2, "m_LabelLokGruppe2");
            this.m_LabelLokGruppe2.Name = "m_LabelLokGruppe2";
            // 
            // m_LabelLokGruppe3
            // 
            resources.ApplyResources(this.m_LabelLokGruppe3, "m_LabelLokGruppe3");
            this.m_LabelLokGruppe3.Name = "m_LabelLokGruppe3";
            // 
            // m_LabelLokGruppe4
            // 
            resources.ApplyResources(this.m_LabelLokGruppe4, "m_LabelLokGruppe4");
            this.m_LabelLokGruppe4.Name = "m_LabelLokGruppe4";
            // 
            // m_LabelLokGruppe5
            // 
            resources.ApplyResources(this.m_LabelLokGruppe5, "m_LabelLokGruppe5");
            this.m_LabelLokGruppe5.Name = "m_LabelLokGruppe5";
            // 
            // m_TextBox_LokGruppe1
            // 
            resources.ApplyResources(this.m_TextBox_LokGruppe1, "m_TextBox_LokGruppe1");
            this.m_TextBox_LokGruppe1.Name = "m_TextBox_LokGruppe1";
            // 
            // m_TextBox_LokGruppe2
            // 
            resources.ApplyResources(this.m_TextBox_LokGruppe2, "m_TextBox_LokGruppe2");
            this.m_TextBox_LokGruppe2.Name = "m_TextBox_LokGruppe2";
            // 
            // m_TextBox_LokGruppe3
            // 
            resources.ApplyResources(this.m_TextBox_LokGruppe3, "m_TextBox_LokGruppe3");
            this.m_TextBox_LokGruppe3.Name = "m_TextBox_LokGruppe3";
            // 
            // m_TextBox_LokGruppe4
            // 
            resources.ApplyResources(this.m_TextBox_LokGruppe4, "m_TextBox_LokGruppe4");
            this.m_TextBox_LokGruppe4.Name = "m_TextBox_LokGruppe4";
            // 
            // m_TextBox_LokGruppe5
            // 
            resources.ApplyResources(this.m_TextBox_LokGruppe5, "m_TextBox_LokGruppe5");
            this.m_TextBox_LokGruppe5.Name = "m_TextBox_LokGruppe5";
            // 
            // m_CheckBox_JoystickNurVorwaerts
            // 
            resources.ApplyResources(this.m_CheckBox_JoystickNurVorwaerts, "m_CheckBox_JoystickNurVorwaerts");
            this.m_CheckBox_JoystickNurVorwaerts.Name = "m_CheckBox_JoystickNurVorwaerts";
            this.m_CheckBox_JoystickNurVorwaerts.CheckedChanged += new System.EventHandler(this.m_CheckBox_JoystickNurVorwaerts_CheckedChanged);
            // 
            // m_CheckBox_RichtungswechselStoppt
            // 
            resources.ApplyResources(this.m_CheckBox_RichtungswechselStoppt, "m_CheckBox_RichtungswechselStoppt");
            this.m_CheckBox_RichtungswechselStoppt.Name = "m_CheckBox_RichtungswechselStoppt";
            this.m_CheckBox_RichtungswechselStoppt.CheckedChanged += new System.EventHandler(this.m_CheckBox_RichtungswechselStoppt_CheckedChanged);
            // 
            // m_CheckBox_LokSortierung
            // 
            resources.ApplyResources(this.m_CheckBox_LokSortierung, "m_CheckBox_LokSortierung");
            this.m_CheckBox_LokSortierung.Name = "m_CheckBox_LokSortierung";
            this.m_CheckBox_LokSortierung.CheckedChanged += new System.EventHandler(this.m_CheckBox_LokSortierung_CheckedChanged);
            // 
            // m_CheckBox_LokStopPause
            // 
            resources.ApplyResources(this.m_CheckBox_LokStopPause, "m_CheckBox_LokStopPause");
            this.m_CheckBox_LokStopPause.Name = "m_CheckBox_LokStopPause";
            this.m_CheckBox_LokStopPause.CheckedChanged += new System.EventHandler(this.m_CheckBox_LokStopPause_CheckedChanged);
            // 
            // m_CheckBox_LokRealeFahrstufen
            // 
            resources.ApplyResources(this.m_CheckBox_LokRealeFahrstufen, "m_CheckBox_LokRealeFahrstufen");
            this.m_CheckBox_LokRealeFahrstufen.Name = "m_CheckBox_LokRealeFahrstufen";
            this.m_CheckBox_LokRealeFahrstufen.CheckedChanged += new System.EventHandler(this.m_CheckBox_LokRealeFahrstufen_CheckedChanged);
            // 
            // m_TextBox_Kran5
            // 
            resources.ApplyResources(this.m_TextBox_Kran5, "m_TextBox_Kran5");
            this.m_TextBox_Kran5.Name = "m_TextBox_Kran5";
            // 
            // m_TextBox_Kran4
            // 
            resources.ApplyResources(this.m_TextBox_Kran4, "m_TextBox_Kran4");
            this.m_TextBox_Kran4.Name = "m_TextBox_Kran4";
            // 
            // m_TextBox_Kran3
            // 
            resources.ApplyResources(this.m_TextBox_Kran3, "m_TextBox_Kran3");
            this.m_TextBox_Kran3.Name = "m_TextBox_Kran3";
            // 
            // m_TextBox_Kran2
            // 
            resources.ApplyResources(this.m_TextBox_Kran2, "m_TextBox_Kran2");
            this.m_TextBox_Kran2.Name = "m_TextBox_Kran2";
            // 
            // m_TextBox_Kran1
            // 
            resources.ApplyResources(this.m_TextBox_Kran1, "m_TextBox_Kran1");
            this.m_TextBox_Kran1.Name = "m_TextBox_Kran1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_CheckBox_LokSpeedMausrad
            // 
            resources.ApplyResources(this.m_CheckBox_LokSpeedMausrad, "m_CheckBox_LokSpeedMausrad");
            this.m_CheckBox_LokSpeedMausrad.Name = "m_CheckBox_LokSpeedMausrad";
            this.m_CheckBox_LokSpeedMausrad.CheckedChanged += new System.EventHandler(this.m_CheckBox_LokSpeedMausrad_CheckedChanged);
            // 
            // m_Label_Sprache
            // 
            resources.ApplyResources(this.m_Label_Sprache, "m_Label_Sprache");
            this.m_Label_Sprache.Name = "m_Label_Sprache";
            // 
            // m_ComboBox_Sprache
            // 
            this.m_ComboBox_Sprache.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_ComboBox_Sprache, "m_ComboBox_Sprache");
            this.m_ComboBox_Sprache.Name = "m_ComboBox_Sprache";
            // 
            // m_Label_AnzahlSchalter
            // 
            resources.ApplyResources(this.m_Label_AnzahlSchalter, "m_Label_AnzahlSchalter");
            this.m_Label_AnzahlSchalter.Name = "m_Label_AnzahlSchalter";
            // 
            // m_NumericUpDown_AnzahlSchalter
            // 
            resources.ApplyResources(this.m_NumericUpDown_AnzahlSchalter, "m_NumericUpDown_AnzahlSchalter");
            this.m_NumericUpDown_AnzahlSchalter.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_NumericUpDown_AnzahlSchalter.Name = "m_NumericUpDown_AnzahlSchalter";
            // 
            // m_Label_S88BlinkDauer
            // 
            resources.ApplyResources(this.m_Label_S88BlinkDauer, "m_Label_S88BlinkDauer");
            this.m_Label_S88BlinkDauer.Name = "m_Label_S88BlinkDauer";
            // 
            // m_Label_S88BlinkFreq
            // 
            resources.ApplyResources(this.m_Label_S88BlinkFreq, "m_Label_S88BlinkFreq");
            this.m_Label_S88BlinkFreq.Name = "m_Label_S88BlinkFreq";
            // 
            // m_NumericUpDown_S88BlinkDauer
            // 
            resources.ApplyResources(this.m_NumericUpDown_S88BlinkDauer, "m_NumericUpDown_S88BlinkDauer");
            this.m_NumericUpDown_S88BlinkDauer.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.m_NumericUpDown_S88BlinkDauer.Name = "m_NumericUpDown_S88BlinkDauer";
            // 
            // m_NumericUpDown_S88BlinkFrequenz
            // 
            this.m_NumericUpDown_S88BlinkFrequenz.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            resources.ApplyResources(this.m_NumericUpDown_S88BlinkFrequenz, "m_NumericUpDown_S88BlinkFrequenz");
            this.m_NumericUpDown_S88BlinkFrequenz.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_NumericUpDown_S88BlinkFrequenz.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.m_NumericUpDown_S88BlinkFrequenz.Name = "m_NumericUpDown_S88BlinkFrequenz";
            this.m_NumericUpDown_S88BlinkFrequenz.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // m_CheckBox_BlinkS88
            // 
            resources.ApplyResources(this.m_CheckBox_BlinkS88, "m_CheckBox_BlinkS88");
            this.m_CheckBox_BlinkS88.Name = "m_CheckBox_BlinkS88";
            this.m_CheckBox_BlinkS88.CheckedChanged += new System.EventHandler(this.m_CheckBox_BlinkS88_CheckedChanged);
            // 
            // m_CheckBox_BlinkSchaltArtikel
            // 
            resources.ApplyResources(this.m_CheckBox_BlinkSchaltArtikel, "m_CheckBox_BlinkSchaltArtikel");
            this.m_CheckBox_BlinkSchaltArtikel.Name = "m_CheckBox_BlinkSchaltArtikel";
            this.m_CheckBox_BlinkSchaltArtikel.CheckedChanged += new System.EventHandler(this.m_CheckBox_BlinkSchaltArtikel_CheckedChanged);
            // 
            // m_CheckBox_SchaltartikelSortierung
            // 
            resources.ApplyResources(this.m_CheckBox_SchaltartikelSortierung, "m_CheckBox_SchaltartikelSortierung");
            this.m_CheckBox_SchaltartikelSortierung.Name = "m_CheckBox_SchaltartikelSortierung";
            this.m_CheckBox_SchaltartikelSortierung.CheckedChanged += new System.EventHandler(this.m_CheckBox_SchaltartikelSortierung_CheckedChanged);
            // 
            // m_CheckBox_LokCompactMode
            // 
            resources.ApplyResources(this.m_CheckBox_LokCompactMode, "m_CheckBox_LokCompactMode");
            this.m_CheckBox_LokCompactMode.Name = "m_CheckBox_LokCompactMode";
            this.m_CheckBox_LokCompactMode.CheckedChanged += new System.EventHandler(this.m_CheckBox_LokCompactMode_CheckedChanged);
            // 
            // m_CheckBox_LokTachoLinks
            // 
            resources.ApplyResources(this.m_CheckBox_LokTachoLinks, "m_CheckBox_LokTachoLinks");
            this.m_CheckBox_LokTachoLinks.Name = "m_CheckBox_LokTachoLinks";
            this.m_CheckBox_LokTachoLinks.CheckedChanged += new System.EventHandler(this.m_CheckBox_LokTachoLinks_CheckedChanged);
            // 
            // m_NUD_GP1BackColor_B
            // 
            resources.ApplyResources(this.m_NUD_GP1BackColor_B, "m_NUD_GP1BackColor_B");
            this.m_NUD_GP1BackColor_B.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP1BackColor_B.Name = "m_NUD_GP1BackColor_B";
            // 
            // m_NUD_GP1BackColor_G
            // 
            resources.ApplyResources(this.m_NUD_GP1BackColor_G, "m_NUD_GP1BackColor_G");
            this.m_NUD_GP1BackColor_G.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP1BackColor_G.Name = "m_NUD_GP1BackColor_G";
            // 
            // m_NUD_GP1BackColor_R
            // 
            resources.ApplyResources(this.m_NUD_GP1BackColor_R, "m_NUD_GP1BackColor_R");
            this.m_NUD_GP1BackColor_R.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP1BackColor_R.Name = "m_NUD_GP1BackColor_R";
            // 
            // m_Label_GP1_BackColor
            // 
            resources.ApplyResources(this.m_Label_GP1_BackColor, "m_Label_GP1_BackColor");
            this.m_Label_GP1_BackColor.Name = "m_Label_GP1_BackColor";
            // 
            // m_NUD_GP2BackColor_B
            // 
            resources.ApplyResources(this.m_NUD_GP2BackColor_B, "m_NUD_GP2BackColor_B");
            this.m_NUD_GP2BackColor_B.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP2BackColor_B.Name = "m_NUD_GP2BackColor_B";
            // 
            // m_NUD_GP2BackColor_G
            // 
            resources.ApplyResources(this.m_NUD_GP2BackColor_G, "m_NUD_GP2BackColor_G");
            this.m_NUD_GP2BackColor_G.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP2BackColor_G.Name = "m_NUD_GP2BackColor_G";
            // 
            // m_NUD_GP2BackColor_R
            // 
            resources.ApplyResources(this.m_NUD_GP2BackColor_R, "m_NUD_GP2BackColor_R");
            this.m_NUD_GP2BackColor_R.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP2BackColor_R.Name = "m_NUD_GP2BackColor_R";
            // 
            // m_Label_GP2_BackColor
            // 
            resources.ApplyResources(this.m_Label_GP2_BackColor, "m_Label_GP2_BackColor");
            this.m_Label_GP2_BackColor.Name = "m_Label_GP2_BackColor";
            // 
            // m_NUD_GP3BackColor_B
            // 
            resources.ApplyResources(this.m_NUD_GP3BackColor_B, "m_NUD_GP3BackColor_B");
            this.m_NUD_GP3BackColor_B.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP3BackColor_B.Name = "m_NUD_GP3BackColor_B";
            // 
            // m_NUD_GP3BackColor_G
            // 
            resources.ApplyResources(this.m_NUD_GP3BackColor_G, "m_NUD_GP3BackColor_G");
            this.m_NUD_GP3BackColor_G.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP3BackColor_G.Name = "m_NUD_GP3BackColor_G";
            // 
            // m_NUD_GP3BackColor_R
            // 
            resources.ApplyResources(this.m_NUD_GP3BackColor_R, "m_NUD_GP3BackColor_R");
            this.m_NUD_GP3BackColor_R.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP3BackColor_R.Name = "m_NUD_GP3BackColor_R";
            // 
            // m_Label_GP3_BackColor
            // 
            resources.ApplyResources(this.m_Label_GP3_BackColor, "m_Label_GP3_BackColor");
            this.m_Label_GP3_BackColor.Name = "m_Label_GP3_BackColor";
            // 
            // m_NUD_GP4BackColor_B
            // 
            resources.ApplyResources(this.m_NUD_GP4BackColor_B, "m_NUD_GP4BackColor_B");
            this.m_NUD_GP4BackColor_B.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP4BackColor_B.Name = "m_NUD_GP4BackColor_B";
            // 
            // m_NUD_GP4BackColor_G
            // 
            resources.ApplyResources(this.m_NUD_GP4BackColor_G, "m_NUD_GP4BackColor_G");
            this.m_NUD_GP4BackColor_G.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP4BackColor_G.Name = "m_NUD_GP4BackColor_G";
            // 
            // m_NUD_GP4BackColor_R
            // 
            resources.ApplyResources(this.m_NUD_GP4BackColor_R, "m_NUD_GP4BackColor_R");
            this.m_NUD_GP4BackColor_R.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP4BackColor_R.Name = "m_NUD_GP4BackColor_R";
            // 
            // m_Label_GP4_BackColor
            // 
            resources.ApplyResources(this.m_Label_GP4_BackColor, "m_Label_GP4_BackColor");
            this.m_Label_GP4_BackColor.Name = "m_Label_GP4_BackColor";
            // 
            // m_NUD_GP5BackColor_B
            // 
            resources.ApplyResources(this.m_NUD_GP5BackColor_B, "m_NUD_GP5BackColor_B");
            this.m_NUD_GP5BackColor_B.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP5BackColor_B.Name = "m_NUD_GP5BackColor_B";
            // 
            // m_NUD_GP5BackColor_G
            // 
            resources.ApplyResources(this.m_NUD_GP5BackColor_G, "m_NUD_GP5BackColor_G");
            this.m_NUD_GP5BackColor_G.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP5BackColor_G.Name = "m_NUD_GP5BackColor_G";
            // 
            // m_NUD_GP5BackColor_R
            // 
            resources.ApplyResources(this.m_NUD_GP5BackColor_R, "m_NUD_GP5BackColor_R");
            this.m_NUD_GP5BackColor_R.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_NUD_GP5BackColor_R.Name = "m_NUD_GP5BackColor_R";
            // 
            // m_Label_GP5_BackColor
            // 
            resources.ApplyResources(this.m_Label_GP5_BackColor, "m_Label_GP5_BackColor");
            this.m_Label_GP5_BackColor.Name = "m_Label_GP5_BackColor";
            // 
            // m_TextBox_LokGruppe6
            // 
            resources.ApplyResources(this.m_TextBox_LokGruppe6, "m_TextBox_LokGruppe6");
            this.m_TextBox_LokGruppe6.Name = "m_TextBox_LokGruppe6";
            // 
            // m_LabelLokGruppe6
            // 
            resources.ApplyResources(this.m_LabelLokGruppe6, "m_LabelLokGruppe6");
            this.m_LabelLokGruppe6.Name = "m_LabelLokGruppe6";
            // 
            // m_CheckBox_LoksUntereinander6
            // 
            resources.ApplyResources(this.m_CheckBox_LoksUntereinander6, "m_CheckBox_LoksUntereinander6");
            this.m_CheckBox_LoksUntereinander6.Name = "m_CheckBox_LoksUntereinander6";
            this.m_CheckBox_LoksUntereinander6.CheckedChanged += new System.EventHandler(this.m_CheckBox_LoksUntereinander6_CheckedChanged);
            // 
            // m_ComboBox_LogLevel
            // 
            this.m_ComboBox_LogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_ComboBox_LogLevel, "m_ComboBox_LogLevel");
            this.m_ComboBox_LogLevel.Items.AddRange(new object[] {
            resources.GetString("m_ComboBox_LogLevel.Items"),
            resources.GetString("m_ComboBox_LogLevel.Items1"),
            resources.GetString("m_ComboBox_LogLevel.Items2"),
            resources.GetString("m_ComboBox_LogLevel.Items3")});
            this.m_ComboBox_LogLevel.Name = "m_ComboBox_LogLevel";
            this.m_ComboBox_LogLevel.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_LogLevel_SelectedIndexChanged);
            // 
            // m_Label_LogLevel
            // 
            resources.ApplyResources(this.m_Label_LogLevel, "m_Label_LogLevel");
            this.m_Label_LogLevel.Name = "m_Label_LogLevel";
            // 
            // Konfiguration_EinstellungenForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_ComboBox_LogLevel);
            this.Controls.Add(this.m_Label_LogLevel);
            this.Controls.Add(this.m_CheckBox_LoksUntereinander6);
            this.Controls.Add(this.m_TextBox_LokGruppe6);
            this.Controls.Add(this.m_LabelLokGruppe6);
            this.Controls.Add(this.m_NUD_GP5BackColor_B);
            this.Controls.Add(this.m_NUD_GP5BackColor_G);
            this.Controls.Add(this.m_NUD_GP5BackColor_R);
            this.Controls.Add(this.m_Label_GP5_BackColor);
            this.Controls.Add(this.m_NUD_GP4BackColor_B);
            this.Controls.Add(this.m_NUD_GP4BackColor_G);
            this.Controls.Add(this.m_NUD_GP4BackColor_R);
            this.Controls.Add(this.m_Label_GP4_BackColor);
            this.Controls.Add(this.m_NUD_GP3BackColor_B);
            this.Controls.Add(this.m_NUD_GP3BackColor_G);
            this.Controls.Add(this.m_NUD_GP3BackColor_R);
            this.Controls.Add(this.m_Label_GP3_BackColor);
            this.Controls.Add(this.m_NUD_GP2BackColor_B);
            this.Controls.Add(this.m_NUD_GP2BackColor_G);
            this.Controls.Add(this.m_NUD_GP2BackColor_R);
            this.Controls.Add(this.m_Label_GP2_BackColor);
            this.Controls.Add(this.m_NUD_GP1BackColor_B);
            this.Controls.Add(this.m_NUD_GP1BackColor_G);
            this.Controls.Add(this.m_NUD_GP1BackColor_R);
            this.Controls.Add(this.m_Label_GP1_BackColor);
            this.Controls.Add(this.m_CheckBox_LokTachoLinks);
            this.Controls.Add(this.m_CheckBox_LokCompactMode);
            this.Controls.Add(this.m_CheckBox_SchaltartikelSortierung);
            this.Controls.Add(this.m_CheckBox_BlinkSchaltArtikel);
            this.Controls.Add(this.m_CheckBox_BlinkS88);
            this.Controls.Add(this.m_NumericUpDown_S88BlinkFrequenz);
            this.Controls.Add(this.m_NumericUpDown_S88BlinkDauer);
            this.Controls.Add(this.m_Label_S88BlinkFreq);
            this.Controls.Add(this.m_Label_S88BlinkDauer);
            this.Controls.Add(this.m_NumericUpDown_AnzahlSchalter);
            this.Controls.Add(this.m_Label_AnzahlSchalter);
            this.Controls.Add(this.m_ComboBox_Sprache);
            this.Controls.Add(this.m_Label_Sprache);
            this.Controls.Add(this.m_CheckBox_LokSpeedMausrad);
            this.Controls.Add(this.m_TextBox_Kran5);
            this.Controls.Add(this.m_TextBox_Kran4);
            this.Controls.Add(this.m_TextBox_Kran3);
            this.Controls.Add(this.m_TextBox_Kran2);
            this.Controls.Add(this.m_TextBox_Kran1);
            this.Controls.Add(this.m_TextBox_LokGruppe5);
            this.Controls.Add(this.m_TextBox_LokGruppe4);
            this.Controls.Add(this.m_TextBox_LokGruppe3);
            this.Controls.Add(this.m_TextBox_LokGruppe2);
            this.Controls.Add(this.m_TextBox_LokGruppe1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_CheckBox_LokRealeFahrstufen);
            this.Controls.Add(this.m_CheckBox_LokStopPause);
            this.Controls.Add(this.m_CheckBox_LokSortierung);
            this.Controls.Add(this.m_CheckBox_RichtungswechselStoppt);
            this.Controls.Add(this.m_CheckBox_JoystickNurVorwaerts);
            this.Controls.Add(this.m_LabelLokGruppe5);
            this.Controls.Add(this.m_LabelLokGruppe4);
            this.Controls.Add(this.m_LabelLokGruppe3);
            this.Controls.Add(this.m_LabelLokGruppe2);
            this.Controls.Add(this.m_LabelLokGruppe1);
            this.Controls.Add(this.m_CheckBox_LoksUntereinander5);
            this.Controls.Add(this.m_CheckBox_LoksUntereinander4);
            this.Controls.Add(this.m_CheckBox_LoksUntereinander3);
            this.Controls.Add(this.m_CheckBox_LoksUntereinander2);
            this.Controls.Add(this.m_CheckBox_S88Untereinander);
            this.Controls.Add(this.m_CheckBox_SchaltartikelUntereinander);
            this.Controls.Add(this.m_CheckBox_LoksUntereinander1);
            this.Controls.Add(this.m_CheckBox_LokInMulti_Enabled);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Konfiguration_EinstellungenForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.Konfiguration_EinstellungenForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Konfiguration_EinstellungenForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_AnzahlSchalter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88BlinkDauer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDown_S88BlinkFrequenz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP1BackColor_B)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP1BackColor_G)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP1BackColor_R)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP2BackColor_B)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP2BackColor_G)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP2BackColor_R)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP3BackColor_B)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP3BackColor_G)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP3BackColor_R)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP4BackColor_B)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP4BackColor_G)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP4BackColor_R)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP5BackColor_B)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP5BackColor_G)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NUD_GP5BackColor_R)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Runs once from Load. Each step reads one key, with a default where one is given, and
		/// puts it into its control. The method returns true even when a step throws, so the caller
		/// cannot tell a partial load from a full one.
		/// </summary>
		private bool Initialize()
		{
			try
			{
				// Cursor.Current is reset in the finally block. It therefore shows the wait cursor
				// only while this method runs.
				Cursor.Current = Cursors.WaitCursor;
				
				// Its handler writes back "True" or "False" under the same key, and that key is
				// read here with GetValueBoolean.
				m_CheckBox_LokInMulti_Enabled.Checked = m_Konfiguration.GetValueBoolean("LokInMultiTractionEnabled");

				// The handlers are already wired, so each assignment that changes Checked from
				// false to true raises CheckedChanged. That writes the value straight back to
				// m_Konfiguration while the form loads. Assigning false to a fresh checkbox raises
				// nothing.
				m_CheckBox_LoksUntereinander1.Checked = m_Konfiguration.GetValueBoolean("LokUntereinander0");
				// Checkbox 2 reads key suffix 1. Keys count from 0 while the controls count from
				// 1, and the handlers below use the same offset.
				m_CheckBox_LoksUntereinander2.Checked = m_Konfiguration.GetValueBoolean("LokUntereinander1");
				m_CheckBox_LoksUntereinander3.Checked = m_Konfiguration.GetValueBoolean("LokUntereinander2");
				m_CheckBox_LoksUntereinander4.Checked = m_Konfiguration.GetValueBoolean("LokUntereinander3");
				m_CheckBox_LoksUntereinander5.Checked = m_Konfiguration.GetValueBoolean("LokUntereinander4");
				m_CheckBox_LoksUntereinander6.Checked = m_Konfiguration.GetValueBoolean("LokUntereinander5");

				m_CheckBox_SchaltartikelUntereinander.Checked = m_Konfiguration.GetValueBoolean("SchaltartikelUntereinander");
				// Stored as "1"/"0" by its handler and read back through GetValueInt, so any
				// number other than 1 shows as unchecked. Reading and writing have to change
				// together if the format changes.
				m_CheckBox_SchaltartikelSortierung.Checked = (m_Konfiguration.GetValueInt("SchaltartikelSortierung", 0) == 1);
				m_CheckBox_S88Untereinander.Checked = m_Konfiguration.GetValueBoolean("S88Untereinander");

				// The defaults match the fallback texts that Closing stores for an empty box, so
				// an unset name shows and saves the same text. The text boxes have no TextChanged
				// handlers, so these assignments write nothing back.
				m_TextBox_LokGruppe1.Text = m_Konfiguration.GetValueString("Lok_Gruppe_0_Name", "Gruppe 1");
				m_TextBox_LokGruppe2.Text = m_Konfiguration.GetValueString("Lok_Gruppe_1_Name", "Gruppe 2");
				m_TextBox_LokGruppe3.Text = m_Konfiguration.GetValueString("Lok_Gruppe_2_Name", "Gruppe 3");
				m_TextBox_LokGruppe4.Text = m_Konfiguration.GetValueString("Lok_Gruppe_3_Name", "Gruppe 4");
				m_TextBox_LokGruppe5.Text = m_Konfiguration.GetValueString("Lok_Gruppe_4_Name", "Gruppe 5");
                m_TextBox_LokGruppe6.Text = m_Konfiguration.GetValueString("Lok_Gruppe_5_Name", "Gruppe 6");

                // Crane names follow the same pattern, with "Kran N" as the default for box N.
                m_TextBox_Kran1.Text = m_Konfiguration.GetValueString("Kran_0_Name", "Kran 1");
				m_TextBox_Kran2.Text = m_Konfiguration.GetValueString("Kran_1_Name", "Kran 2");
				m_TextBox_Kran3.Text = m_Konfiguration.GetValueString("Kran_2_Name", "Kran 3");
				m_TextBox_Kran4.Text = m_Konfiguration.GetValueString("Kran_3_Name", "Kran 4");
				m_TextBox_Kran5.Text = m_Konfiguration.GetValueString("Kran_4_Name", "Kran 5");

				// This and RichtungswechselStoppt use the overload without a default argument,
				// unlike the Lok settings below, which pass false explicitly.
				m_CheckBox_JoystickNurVorwaerts.Checked = m_Konfiguration.GetValueBoolean("JoystickNurVorwaerts");
				
				m_CheckBox_RichtungswechselStoppt.Checked = m_Konfiguration.GetValueBoolean("RichtungswechselStoppt");
				// Same "1"/"0" encoding as SchaltartikelSortierung, with 0 when the key is
				// missing.
				m_CheckBox_LokSortierung.Checked = (m_Konfiguration.GetValueInt("LokSortierung", 0) == 1);
				// Its handler stores 1 or 0, and the value is read back here as a boolean.
				m_CheckBox_LokStopPause.Checked = m_Konfiguration.GetValueBoolean("LokStopPause", false);
				m_CheckBox_LokRealeFahrstufen.Checked = m_Konfiguration.GetValueBoolean("LokRealeFahrstufen", false);
				m_CheckBox_LokSpeedMausrad.Checked = m_Konfiguration.GetValueBoolean("LokSpeedMausrad", false);

				// NumericUpDown.Value throws ArgumentOutOfRangeException for a value outside
				// Minimum..Maximum. Examples are a stored AnzahlSchalter of 1200 against the
				// maximum of 1000, an S88BlinkDauer above 15, or an S88BlinkFrequenz below 50 or
				// above 2000. Each stored value is therefore clamped into its control's range
				// before it is assigned.
				m_NumericUpDown_AnzahlSchalter.Value = Begrenzen(m_NumericUpDown_AnzahlSchalter, m_Konfiguration.GetValueInt("AnzahlSchalter", 100));
				// A missing S88BlinkDauer gives 3, which already lies inside 0..15. Clamping only
				// changes values that were stored out of range.
				m_NumericUpDown_S88BlinkDauer.Value = Begrenzen(m_NumericUpDown_S88BlinkDauer, m_Konfiguration.GetValueInt("S88BlinkDauer", 3));
				// The default of 200 lies within 50..2000 and is a multiple of the 50 increment.
				m_NumericUpDown_S88BlinkFrequenz.Value = Begrenzen(m_NumericUpDown_S88BlinkFrequenz, m_Konfiguration.GetValueInt("S88BlinkFrequenz", 200));
				// The two blink checkboxes are stored as int 1 or 0 by their handlers.
				m_CheckBox_BlinkS88.Checked = m_Konfiguration.GetValueBoolean("S88Blink", false);
                m_CheckBox_BlinkSchaltArtikel.Checked = m_Konfiguration.GetValueBoolean("SchaltartikelBlink", false);

				// LokCompactMode and LokTachoLinks use the same int 1 or 0 encoding as the blink
				// settings.
				m_CheckBox_LokCompactMode.Checked = m_Konfiguration.GetValueBoolean("LokCompactMode", false);
				m_CheckBox_LokTachoLinks.Checked = m_Konfiguration.GetValueBoolean("LokTachoLinks", false);

                // Colours are kept in KonfigWindows, not in m_Konfiguration itself, as a signed
                // ARGB integer. The default 245,245,245 with alpha 255 is 0xFFF5F5F5, stored as
                // -657931. Only R, G and B reach the controls, so any alpha byte is dropped here.
                Color farbe = Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt("GP1BackColor", Color.FromArgb(245, 245, 245).ToArgb()));
                // Color.R, G and B are bytes, so each value already lies in 0..255 and fits these
                // controls without clamping.
                m_NUD_GP1BackColor_R.Value = farbe.R;
                m_NUD_GP1BackColor_G.Value = farbe.G;
                m_NUD_GP1BackColor_B.Value = farbe.B;

                // The same decoding as for group 1, with the same 245,245,245 default.
                farbe = Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt("GP2BackColor", Color.FromArgb(245, 245, 245).ToArgb()));
                m_NUD_GP2BackColor_R.Value = farbe.R;
                m_NUD_GP2BackColor_G.Value = farbe.G;
                m_NUD_GP2BackColor_B.Value = farbe.B;

                farbe = Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt("GP3BackColor", Color.FromArgb(245, 245, 245).ToArgb()));
                m_NUD_GP3BackColor_R.Value = farbe.R;
                m_NUD_GP3BackColor_G.Value = farbe.G;
                m_NUD_GP3BackColor_B.Value = farbe.B;

                farbe = Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt("GP4BackColor", Color.FromArgb(245, 245, 245).ToArgb()));
                m_NUD_GP4BackColor_R.Value = farbe.R;
                m_NUD_GP4BackColor_G.Value = farbe.G;
                m_NUD_GP4BackColor_B.Value = farbe.B;

                farbe = Color.FromArgb(m_Konfiguration.KonfigWindows.GetValueInt("GP5BackColor", Color.FromArgb(245, 245, 245).ToArgb()));
                m_NUD_GP5BackColor_R.Value = farbe.R;
                m_NUD_GP5BackColor_G.Value = farbe.G;
                m_NUD_GP5BackColor_B.Value = farbe.B;

				// Initialize runs only from Load, so these three items are added once. Their order
				// matches the indices chosen below.
				m_ComboBox_Sprache.Items.Add("auto");
				// Index 1 is "deutsch" and index 2 is "english". The comparisons below depend on
				// this order.
				m_ComboBox_Sprache.Items.Add("deutsch");
				m_ComboBox_Sprache.Items.Add("english");
				// This comparison uses string equality, which is case sensitive, unlike the log
				// level. A stored "Deutsch" therefore selects index 0, "auto", and Closing then
				// overwrites it with "auto".
				string sprache = m_Konfiguration.GetValueString("Sprache", "auto");
				// Any stored value other than "deutsch" or "english", including a missing one,
				// selects "auto". This combo has no change handler, so nothing is written until
				// the form closes.
				if( sprache == "deutsch" )
				{
					// The language combo has no SelectedIndexChanged handler, so this assignment
					// stores nothing.
					m_ComboBox_Sprache.SelectedIndex = 1;
				}
                else if (sprache == "english")
                {
                    m_ComboBox_Sprache.SelectedIndex = 2;
                }
                else
				{
					m_ComboBox_Sprache.SelectedIndex = 0;
				}
                // The comparison is done in upper case, so "debug" and "Debug" both select index
                // 3. A missing or unknown value stays at index 1.
                string logLevel = m_Konfiguration.GetValueString("LogLevel", "WARNING").ToUpper();
                // Index 1 is the fallback for any text that none of the four branches below
                // matches. For example, "VERBOSE" ends up at index 1.
                int logLevelIndex = 1;
                if (logLevel == "ERROR")
                {
                    logLevelIndex = 0;
                }
                else if (logLevel == "WARNING")
                {
                    logLevelIndex = 1;
                }
                else if (logLevel == "INFO")
                {
                    logLevelIndex = 2;
                }
                else if (logLevel == "DEBUG")
                {
                    logLevelIndex = 3;
                }
                // Assigning SelectedIndex from its initial -1 raises SelectedIndexChanged, which
                // stores the item's resource text under "LogLevel". A missing or unrecognised
                // stored level is therefore replaced by the text of item 1 as soon as the dialog
                // opens.
                m_ComboBox_LogLevel.SelectedIndex = logLevelIndex;
            }
            catch( Exception exc )
            {
                // The exception is logged at DEBUG level and swallowed. The dialog still opens
                // with whatever was loaded before the failure, and Initialize returns true either
                // way.
                m_Logger.AddException(Ralranor.Log.LogLevel.Debug, exc);
            }
			finally
			{
				// Resets the wait cursor even when a load step throws.
				Cursor.Current = Cursors.Default;
			}

			// This is reached after the catch as well, so the result is always true.
			return true;
		}

		/// <summary>
		/// Clamps wert into the control's Minimum..Maximum range. For example, wert 1200 on the
		/// switch count gives Min(1000, 1200) = 1000, then Max(0, 1000) = 1000. Wert 30 on the
		/// frequency gives Min(2000, 30) = 30, then Max(50, 30) = 50. The int values passed in are
		/// converted to decimal implicitly.
		/// </summary>
		private static decimal Begrenzen(NumericUpDown nud, decimal wert)
		{
			return Math.Max(nud.Minimum, Math.Min(nud.Maximum, wert));
		}

		/// <summary>
		/// Fires on the first show of the form, after the constructor has set m_Konfiguration.
		/// Initialize therefore never runs against a null store from here.
		/// </summary>
		private void Konfiguration_EinstellungenForm_Load(object sender, System.EventArgs e)
		{
			// The bool result is discarded.
			Initialize();
		}

		/// <summary>
		/// bool.ToString gives "True" or "False". That string is what this key holds after any
		/// toggle.
		/// </summary>
		private void m_CheckBox_LokInMulti_Enabled_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("LokInMultiTractionEnabled", m_CheckBox_LokInMulti_Enabled.Checked.ToString());
		}

		/// <summary>
		/// Checkbox 1 writes key suffix 0, following the index offset described in Initialize.
		/// </summary>
		private void m_CheckBox_LoksUntereinander1_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("LokUntereinander0", m_CheckBox_LoksUntereinander1.Checked.ToString());
		}

		/// <summary>
		/// Checkbox 2 writes suffix 1, and the same shift by one applies to the handlers that
		/// follow.
		/// </summary>
		private void m_CheckBox_LoksUntereinander2_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("LokUntereinander1", m_CheckBox_LoksUntereinander2.Checked.ToString());
		}

		private void m_CheckBox_LoksUntereinander3_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("LokUntereinander2", m_CheckBox_LoksUntereinander3.Checked.ToString());
		}

		private void m_CheckBox_LoksUntereinander4_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("LokUntereinander3", m_CheckBox_LoksUntereinander4.Checked.ToString());
		}

		private void m_CheckBox_LoksUntereinander5_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("LokUntereinander4", m_CheckBox_LoksUntereinander5.Checked.ToString());
		}

        /// <summary>
        /// This handler covers the sixth group, added alongside m_TextBox_LokGruppe6, and writes
        /// key suffix 5.
        /// </summary>
        private void m_CheckBox_LoksUntereinander6_CheckedChanged(object sender, EventArgs e)
        {
            m_Konfiguration.SetValue("LokUntereinander5", m_CheckBox_LoksUntereinander6.Checked.ToString());
        }

        /// <summary>
        /// Stores "True" or "False", the same format as the other Untereinander keys.
        /// </summary>
        private void m_CheckBox_SchaltartikelUntereinander_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("SchaltartikelUntereinander", m_CheckBox_SchaltartikelUntereinander.Checked.ToString());
		}

		/// <summary>
		/// The string "1" or "0" is read back in Initialize with GetValueInt(…) == 1.
		/// </summary>
		private void m_CheckBox_SchaltartikelSortierung_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("SchaltartikelSortierung", (m_CheckBox_SchaltartikelSortierung.Checked ? "1" : "0"));
		}

		/// <summary>
		/// Stored as "True" or "False" and read back with GetValueBoolean.
		/// </summary>
		private void m_CheckBox_S88Untereinander_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("S88Untereinander", m_CheckBox_S88Untereinander.Checked.ToString());
		}

		/// <summary>
		/// Runs on every close without looking at DialogResult or e.Cancel, so names, language,
		/// counts and colours are saved however the dialog is closed. Checkbox and log-level
		/// settings are not saved here; their handlers store them the moment they change.
		/// </summary>
		private void Konfiguration_EinstellungenForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			#region Name der Lokgruppen

			// Only an exactly empty name falls back to the default; a name made of spaces is
			// stored as typed. The keys count from 0, while the controls and default texts count
			// from 1.
			if( m_TextBox_LokGruppe1.Text == "" )
			{
				m_Konfiguration.SetValue("Lok_Gruppe_0_Name", "Gruppe 1");
			}
			else
			{
				m_Konfiguration.SetValue("Lok_Gruppe_0_Name", m_TextBox_LokGruppe1.Text);
			}

			// Group 2 follows the same empty-text fallback as group 1.
			if( m_TextBox_LokGruppe2.Text == "" )
			{
				m_Konfiguration.SetValue("Lok_Gruppe_1_Name", "Gruppe 2");
			}
			else
			{
				m_Konfiguration.SetValue("Lok_Gruppe_1_Name", m_TextBox_LokGruppe2.Text);
			}

			if( m_TextBox_LokGruppe3.Text == "" )
			{
				m_Konfiguration.SetValue("Lok_Gruppe_2_Name", "Gruppe 3");
			}
			else
			{
				m_Konfiguration.SetValue("Lok_Gruppe_2_Name", m_TextBox_LokGruppe3.Text);
			}

			if( m_TextBox_LokGruppe4.Text == "" )
			{
				m_Konfiguration.SetValue("Lok_Gruppe_3_Name", "Gruppe 4");
			}
			else
			{
				m_Konfiguration.SetValue("Lok_Gruppe_3_Name", m_TextBox_LokGruppe4.Text);
			}

			if( m_TextBox_LokGruppe5.Text == "" )
			{
				m_Konfiguration.SetValue("Lok_Gruppe_4_Name", "Gruppe 5");
			}
			else
			{
				m_Konfiguration.SetValue("Lok_Gruppe_4_Name", m_TextBox_LokGruppe5.Text);
			}

            // The sixth group follows the same rule, with "Gruppe 6" as its fallback.
            if (m_TextBox_LokGruppe6.Text == "")
            {
                m_Konfiguration.SetValue("Lok_Gruppe_5_Name", "Gruppe 6");
            }
            else
            {
                m_Konfiguration.SetValue("Lok_Gruppe_5_Name", m_TextBox_LokGruppe6.Text);
            }
            #endregion

            #region Name der Krananzeige
            // Same rule as for the group names: an empty field stores "Kran N", and key index N-1
            // belongs to textbox N.
            if ( m_TextBox_Kran1.Text == "" )
			{
				m_Konfiguration.SetValue("Kran_0_Name", "Kran 1");
			}
			else
			{
				m_Konfiguration.SetValue("Kran_0_Name", m_TextBox_Kran1.Text);
			}

			// Each crane box N below stores "Kran N" when it is empty.
			if( m_TextBox_Kran2.Text == "" )
			{
				m_Konfiguration.SetValue("Kran_1_Name", "Kran 2");
			}
			else
			{
				m_Konfiguration.SetValue("Kran_1_Name", m_TextBox_Kran2.Text);
			}

			if( m_TextBox_Kran3.Text == "" )
			{
				m_Konfiguration.SetValue("Kran_2_Name", "Kran 3");
			}
			else
			{
				m_Konfiguration.SetValue("Kran_2_Name", m_TextBox_Kran3.Text);
			}

			if( m_TextBox_Kran4.Text == "" )
			{
				m_Konfiguration.SetValue("Kran_3_Name", "Kran 4");
			}
			else
			{
				m_Konfiguration.SetValue("Kran_3_Name", m_TextBox_Kran4.Text);
			}

			if( m_TextBox_Kran5.Text == "" )
			{
				m_Konfiguration.SetValue("Kran_4_Name", "Kran 5");
			}
			else
			{
				m_Konfiguration.SetValue("Kran_4_Name", m_TextBox_Kran5.Text);
			}
			#endregion

			#region diverse Werte
			// Stored as the item text, always "auto", "deutsch" or "english", because the list is
			// a DropDownList filled in Initialize.
			m_Konfiguration.SetValue("Sprache", m_ComboBox_Sprache.Text);
			// The decimal Value is passed as it is, and Initialize reads it back through
			// GetValueInt with the defaults 100, 3 and 200.
			m_Konfiguration.SetValue("AnzahlSchalter", m_NumericUpDown_AnzahlSchalter.Value);
			m_Konfiguration.SetValue("S88BlinkDauer", m_NumericUpDown_S88BlinkDauer.Value);
			// The value stored here was clamped on load and is constrained by the control, so it
			// lies within 50..2000.
			m_Konfiguration.SetValue("S88BlinkFrequenz", m_NumericUpDown_S88BlinkFrequenz.Value);
            #endregion
            #region Hintergrundfarben
            // Color.FromArgb with three arguments sets alpha to 255, so the saved value is always
            // opaque. The casts stay within 0..255 because each control has a maximum of 255 and
            // the default minimum of 0.
            m_Konfiguration.KonfigWindows.SetValue("GP1BackColor", Color.FromArgb((int)m_NUD_GP1BackColor_R.Value, (int)m_NUD_GP1BackColor_G.Value, (int)m_NUD_GP1BackColor_B.Value).ToArgb().ToString());
            // Groups 2 to 5 encode their colours exactly as group 1 does. For example, R 255, G 0,
            // B 0 gives ARGB 0xFFFF0000, which is stored as "-65536".
            m_Konfiguration.KonfigWindows.SetValue("GP2BackColor", Color.FromArgb((int)m_NUD_GP2BackColor_R.Value, (int)m_NUD_GP2BackColor_G.Value, (int)m_NUD_GP2BackColor_B.Value).ToArgb().ToString());
            m_Konfiguration.KonfigWindows.SetValue("GP3BackColor", Color.FromArgb((int)m_NUD_GP3BackColor_R.Value, (int)m_NUD_GP3BackColor_G.Value, (int)m_NUD_GP3BackColor_B.Value).ToArgb().ToString());
            m_Konfiguration.KonfigWindows.SetValue("GP4BackColor", Color.FromArgb((int)m_NUD_GP4BackColor_R.Value, (int)m_NUD_GP4BackColor_G.Value, (int)m_NUD_GP4BackColor_B.Value).ToArgb().ToString());
            m_Konfiguration.KonfigWindows.SetValue("GP5BackColor", Color.FromArgb((int)m_NUD_GP5BackColor_R.Value, (int)m_NUD_GP5BackColor_G.Value, (int)m_NUD_GP5BackColor_B.Value).ToArgb().ToString());
            #endregion
        }

		/// <summary>
		/// Stored as "True" or "False" and read with the one-argument GetValueBoolean.
		/// </summary>
		private void m_CheckBox_JoystickNurVorwaerts_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Konfiguration.SetValue("JoystickNurVorwaerts", m_CheckBox_JoystickNurVorwaerts.Checked.ToString());
		}

		private void m_CheckBox_RichtungswechselStoppt_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same string format as JoystickNurVorwaerts.
			m_Konfiguration.SetValue("RichtungswechselStoppt", m_CheckBox_RichtungswechselStoppt.Checked.ToString());
		}

		private void m_CheckBox_LokSortierung_CheckedChanged(object sender, System.EventArgs e)
		{
			// Stored as the string "1" or "0" and read back with GetValueInt(…) == 1, the same
			// pairing as SchaltartikelSortierung.
			m_Konfiguration.SetValue("LokSortierung", (m_CheckBox_LokSortierung.Checked ? "1" : "0"));
		}

		private void m_CheckBox_LokStopPause_CheckedChanged(object sender, System.EventArgs e)
		{
			// Written as the int 1 or 0, unlike the "True"/"False" strings of the Untereinander
			// handlers, and read back in Initialize through GetValueBoolean.
			m_Konfiguration.SetValue("LokStopPause", (m_CheckBox_LokStopPause.Checked ? 1 : 0));
		}

		private void m_CheckBox_LokRealeFahrstufen_CheckedChanged(object sender, System.EventArgs e)
		{
			// The int 1 or 0, the same encoding as LokStopPause.
			m_Konfiguration.SetValue("LokRealeFahrstufen", (m_CheckBox_LokRealeFahrstufen.Checked ? 1 : 0));
		}

		private void m_CheckBox_LokSpeedMausrad_CheckedChanged(object sender, System.EventArgs e)
		{
			// The int 1 or 0, read back in Initialize with a default of false.
			m_Konfiguration.SetValue("LokSpeedMausrad", (m_CheckBox_LokSpeedMausrad.Checked ? 1 : 0));
		}

		private void m_CheckBox_BlinkS88_CheckedChanged(object sender, System.EventArgs e)
		{
			// Writes the S88Blink key that Initialize reads. The blink duration and frequency are
			// saved separately in Closing.
			m_Konfiguration.SetValue("S88Blink", (m_CheckBox_BlinkS88.Checked ? 1 : 0));
		}

		private void m_CheckBox_BlinkSchaltArtikel_CheckedChanged(object sender, System.EventArgs e)
		{
			// The int 1 or 0 under SchaltartikelBlink.
			m_Konfiguration.SetValue("SchaltartikelBlink", (m_CheckBox_BlinkSchaltArtikel.Checked ? 1 : 0));
		}

		private void m_CheckBox_LokCompactMode_CheckedChanged(object sender, System.EventArgs e)
		{
			// The int 1 or 0, the same encoding as LokTachoLinks.
			m_Konfiguration.SetValue("LokCompactMode", (m_CheckBox_LokCompactMode.Checked ? 1 : 0));
		}

		private void m_CheckBox_LokTachoLinks_CheckedChanged(object sender, System.EventArgs e)
		{
			// The int 1 or 0 under LokTachoLinks.
			m_Konfiguration.SetValue("LokTachoLinks", (m_CheckBox_LokTachoLinks.Checked ? 1 : 0));
		}

        private void m_ComboBox_LogLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the item's resource text. Initialize uppercases that text on the next load,
            // so a stored "Info" returns to index 2. A text that does not uppercase to ERROR,
            // WARNING, INFO or DEBUG returns to index 1.
            m_Konfiguration.SetValue("LogLevel", m_ComboBox_LogLevel.Text);
        }
	}
}
