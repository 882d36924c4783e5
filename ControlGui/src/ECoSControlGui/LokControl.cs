/*
 * Shows one ECoSLok in a WinForms user control and turns mouse, keyboard, joystick and hotkey
 * input into writes on that lok's speed, direction, sound and function properties. The constructor
 * reads layout and behaviour flags from Konfiguration and lays out either a compact bar view or a
 * round speed gauge view. It then builds the function slots and draws the current state. The lok's
 * change events are passed on through internal events with Control.Invoke, so RefreshDisplay and
 * RefreshSpeed run on the control's UI thread. Function slots map to lok function IDs through
 * m_FunctionId, which RefreshFuncButtons rebuilds and which RefreshDisplay and the mouse handlers
 * read.
 */
#pragma warning disable 0067
#pragma warning disable 1591
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Ralranor.Log;
using ECoSControl;
using ECoSObj;
using ECoSCom;

namespace ECoSControlGui
{
    /// <summary>
    /// ECoSControlGui
    /// </summary>
    public class LokControl: System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Three rows of eight 20-pixel slots. Both m_FunctionId and m_FuncButtons are sized from
        /// this value.
        /// </summary>
        private const int Max_Lok_Function_Buttons = 24;
        private ILogger m_Logger;
        private string m_DataDirectoryLokBilder;
        private string m_DataDirectoryLokFunktionBilder;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The constructor subscribes its matching private *Void handlers to these three internal
        /// events. The lok callbacks raise them through Invoke so that the redraw runs on the UI
        /// thread.
        /// </summary>
        public delegate void OnValueChangedInternalEvent();
        public delegate void OnLokSpeedRealChangedInternalEvent(int id, double speedOld, double speedNew);
        public delegate void OnFunctionAddInternalEvent();
        /// <summary>
        /// Raised outward to the owner: the joystick event passes this control when the joystick
        /// button is clicked, and the focus event passes true on mouse enter and false on mouse
        /// leave.
        /// </summary>
        public delegate void OnJoystickFocusChangedEvent(object con);
        public delegate void OnFocusChangedEvent(bool gotFocus);
        private System.Windows.Forms.Button m_Button_Dir;
        private System.Windows.Forms.TextBox m_TextBox_Name;
        private System.Windows.Forms.Button m_Button_Stop;
        private System.Windows.Forms.TextBox m_TextBox_Speed;
        private System.Windows.Forms.TextBox m_TextBox_Kmh;
        private System.Windows.Forms.Button m_Button_Joystick;
        /// <summary>
        /// Holds one entry per slot, either a PictureBox (when an image exists for the symbol) or a
        /// Button. The mouse handlers find their slot by searching this array for the sender.
        /// </summary>
        private object[] m_FuncButtons;
        private CGControl m_ECoSControl;
        private ECoSLok m_ECoSLok;
        private Konfiguration m_Konfiguration;
        /// <summary>
        /// Maps each slot index to a lok function ID, with -1 for an empty slot. The stored ID is
        /// also used directly as an index into Lok.Functions.
        /// </summary>
        private int[] m_FunctionId;
        /// <summary>
        /// Changed only through the HasJoystickControl setter, which also repaints the joystick
        /// button.
        /// </summary>
        private bool m_HasJoystickControl;
        private System.Windows.Forms.PictureBox m_PictureBoxLok;
        private System.Windows.Forms.Button m_Button_Sound;
        private System.Windows.Forms.PictureBox m_PictureBox_Gauge;
        private System.Windows.Forms.HScrollBar m_ScrollBar_Speed;
        private System.Windows.Forms.Panel m_Panel_Background;
        private System.Windows.Forms.Panel m_Panel_Speed;
        private System.Windows.Forms.Button m_Button_DirLeft;
        private System.Windows.Forms.Button m_Button_DirRight;
        private System.Windows.Forms.Button m_Button_SpeedMax;
        private System.Windows.Forms.Button m_Button_SpeedUp;
        private System.Windows.Forms.Button m_Button_SpeedDown;

        /// <summary>
        /// Set from "LokRealeFahrstufen". When true, the speed text, scroll bar, wheel and buttons
        /// work on SpeedStep in 0..SpeedStepMax; otherwise they work on Speed in 0..126.
        /// </summary>
        private bool m_RealeFahrstufen;
        private bool m_SpeedMausrad;
        /// <summary>
        /// Set from "LokStopPause". When on, Stop saves the current speed in m_SpeedLastStop and
        /// the stop button stays enabled at standstill, so a second click resumes.
        /// </summary>
        private bool m_StopPausiert;
        /// <summary>
        /// Set from "RichtungswechselStoppt". When true, the direction buttons also set Speed to 0.
        /// </summary>
        private bool m_RichtungswechselStoppt;
        /// <summary>
        /// Set from "LokCompactMode". It selects the bar-and-scroll-bar layout instead of the gauge
        /// picture, and it moves the first function row.
        /// </summary>
        private bool m_CompactMode;
        /// <summary>
        /// Set from "LokTachoLinks". The gauge then shows only the speed magnitude, sweeping from
        /// left (0) to right (126). Otherwise 0 is straight up, forwards runs to the right and
        /// backwards to the left.
        /// </summary>
        private bool m_TachoLinks;

        /// <summary>
        /// Set on the first RefreshDisplay that sees a non-empty description, so the lok image file
        /// is looked up only once per control.
        /// </summary>
        private bool m_PictureChecked;
        /// <summary>
        /// Number of visible function slots from the last RefreshFuncButtons.
        /// RefreshScreenPositions uses it to decide how many rows of space to leave.
        /// </summary>
        private int m_RealFunctionCount;
        /// <summary>
        /// Speed saved by Stop in pause mode. A value of 0 means there is nothing to resume.
        /// </summary>
        private int m_SpeedLastStop;

        private ECoSLok Lok {
            get { return m_ECoSLok; }
        }

        /// <summary>
        /// Rebuilds the function slots from Lok.Functions in three steps. It records the IDs of
        /// functions with a non-zero symbol, disposes the previous controls after detaching their
        /// handlers, then creates, places and adds one PictureBox or Button per slot. It must run
        /// before the state loop in RefreshDisplay and before RefreshScreenPositions, because both
        /// read these arrays and m_RealFunctionCount.
        /// </summary>
        private void RefreshFuncButtons()
        {
            m_RealFunctionCount = 0;

            // Array Initialisieten falls noch nicht der fall
            if(m_FunctionId == null) {
                // Allocated on the first call only, with every slot marked -1 (no function).
                m_FunctionId = new int[Max_Lok_Function_Buttons];
                int i=0;
                for(i=0; i<m_FunctionId.Length; i++) {
                    m_FunctionId[i] = -1; // -1 = unbekannt
                }
            }

            // Funktionen, erstmal alle aufgelisteten zuweisen
            int index=0;
            // Only functions with a non-zero symbol get a slot. Only the first
            // Max_Lok_Function_Buttons such functions are shown.
            foreach (ECoSLokFunction funktion in Lok.Functions) {
                // Slots are filled in list order and skip symbol-0 functions, so a slot number can
                // differ from the function ID it holds.
                if(funktion.Symbol != 0) {
                    // Functions past the 24th that have a symbol get no slot.
                    if(index >= m_FunctionId.Length) {
                        break;
                    }
                    m_FunctionId[index] = funktion.ID;
                    index++;
                }
            }

            // Buttons/Pictureboxen löschen
            if(m_FuncButtons != null) {
                // Each old control has its four mouse handlers detached before it is disposed,
                // because a completely new set is built below.
                foreach (object button in m_FuncButtons) {
                    if (button != null) {
                        if(button is PictureBox) {
                            ((PictureBox)button).MouseDown -= OnFuncButtonMouseDown;
                            ((PictureBox)button).MouseUp -= OnFuncButtonMouseUp; 
                            ((PictureBox)button).MouseEnter -= OnFuncButtonMouseEnter;
                            ((PictureBox)button).MouseLeave -= OnFuncButtonMouseLeave;
                            ((PictureBox)button).Dispose();
                        }
                        else {
                            ((Button)button).MouseDown -= OnFuncButtonMouseDown;
                            ((Button)button).MouseUp -= OnFuncButtonMouseUp;
                            ((Button)button).MouseEnter -= OnFuncButtonMouseEnter;
                            ((Button)button).MouseLeave -= OnFuncButtonMouseLeave;
                            ((Button)button).Dispose();
                        }
                    }
                }
            }

            // Top of the first function row: under the bar panel in compact mode, otherwise under
            // the gauge picture.
            int LokFunktionenY = m_CompactMode ? m_Panel_Background.Top + m_Panel_Background.Height : m_PictureBox_Gauge.Top + m_PictureBox_Gauge.Height;
            
                // Lok-Funktionen erstellen
            bool nichtStandard = m_FunctionId != null && m_FunctionId.Length > 0 && m_FunctionId[0] == 0 && m_FunctionId[0] > -1;
            // A new array is made on each call, since the controls of the old one were just
            // disposed.
            m_FuncButtons = new object[Max_Lok_Function_Buttons];

            // A slot gets a PictureBox when it has a function and the function image directory
            // holds either both func_<symbol>_On.png and func_<symbol>_Off.png, or
            // func_<symbol>.png. Otherwise it falls through to a Button.
            for(index=0; index<m_FuncButtons.Length; index++) {

                    // Funktionsbild?
                if(m_FunctionId[index] > -1 && 
                   ((File.Exists(Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}_On.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol))) &&
                     File.Exists(Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}_Off.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol)))) ||
                    File.Exists(Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol))))) {

                    m_FuncButtons[index] = new PictureBox();
                    ((PictureBox)m_FuncButtons[index]).Size = new Size(20, 20);
    
                    // When slot 0 holds function ID 0, that slot is placed on its own, at (0,60)
                    // or at (120,0) in compact mode. Slots 1..8, 9..16 and 17..23 then form the
                    // three rows, so slot 9 lands at x 0 at LokFunktionenY + 20.
                    if(nichtStandard) {
                        if(index == 0) {
                            ((PictureBox)m_FuncButtons[index]).Location = m_CompactMode? new Point(120, 0) : new Point(0, 60);
                        }
                        else if(index > 16) {
                            ((PictureBox)m_FuncButtons[index]).Location = new Point((index-17)*20, LokFunktionenY + 40);
                        }
                        else if(index > 8) {
                            ((PictureBox)m_FuncButtons[index]).Location = new Point((index-9)*20, LokFunktionenY + 20);
                        }
                        else {
                            ((PictureBox)m_FuncButtons[index]).Location = new Point((index-1)*20, LokFunktionenY);
                        }
                    }
                    else {
                        // In the standard layout rows are 0..7, 8..15 and 16..23 with x = (index
                        // mod 8)·20. For example, slot 9 is at (20, LokFunktionenY + 20) and slot
                        // 17 at (20, LokFunktionenY + 40).
                        if(index >= 16) {
                            ((PictureBox)m_FuncButtons[index]).Location = new Point((index-16)*20, LokFunktionenY + 40);
                        }
                        else if(index >= 8) {
                            ((PictureBox)m_FuncButtons[index]).Location = new Point((index-8)*20, LokFunktionenY + 20);
                        }
                        else {
                            ((PictureBox)m_FuncButtons[index]).Location = new Point(index*20, LokFunktionenY);
                        }
                    }
    
                    ((PictureBox)m_FuncButtons[index]).MouseDown += new MouseEventHandler(OnFuncButtonMouseDown);
                    ((PictureBox)m_FuncButtons[index]).MouseUp += new MouseEventHandler(OnFuncButtonMouseUp); 
                    ((PictureBox)m_FuncButtons[index]).MouseEnter += new EventHandler(OnFuncButtonMouseEnter);
                    ((PictureBox)m_FuncButtons[index]).MouseLeave += new EventHandler(OnFuncButtonMouseLeave);
                    ((PictureBox)m_FuncButtons[index]).Font = new Font("Arial", 5.0F);
                    ((PictureBox)m_FuncButtons[index]).BackColor = Color.LightGray;
                    // This slot is complete, so the Button creation below is skipped.
                    continue;
                }

                m_FuncButtons[index] = new Button();
                ((Button)m_FuncButtons[index]).Size = new Size(20, 20);

                // Same placement rules as for the PictureBox branch above.
                if(nichtStandard) {
                    if(index == 0) {
                        ((Button)m_FuncButtons[index]).Location = m_CompactMode? new Point(120, 0) : new Point(0, 60);
                    }
                    else if(index > 16) {
                        ((Button)m_FuncButtons[index]).Location = new Point((index-17)*20, LokFunktionenY + 40);
                    }
                    else if(index > 8) {
                        ((Button)m_FuncButtons[index]).Location = new Point((index-9)*20, LokFunktionenY + 20);
                    }
                    else {
                        ((Button)m_FuncButtons[index]).Location = new Point((index-1)*20, LokFunktionenY);
                    }
                }
                else {
                    if(index >= 16) {
                        ((Button)m_FuncButtons[index]).Location = new Point((index-16)*20, LokFunktionenY + 40);
                    }
                    else if(index >= 8) {
                        ((Button)m_FuncButtons[index]).Location = new Point((index-8)*20, LokFunktionenY + 20);
                    }
                    else {
                        ((Button)m_FuncButtons[index]).Location = new Point(index*20, LokFunktionenY);
                    }
                }

                ((Button)m_FuncButtons[index]).MouseDown += new MouseEventHandler(OnFuncButtonMouseDown);
                ((Button)m_FuncButtons[index]).MouseUp += new MouseEventHandler(OnFuncButtonMouseUp); 
                ((Button)m_FuncButtons[index]).MouseEnter += new EventHandler(OnFuncButtonMouseEnter);
                ((Button)m_FuncButtons[index]).MouseLeave += new EventHandler(OnFuncButtonMouseLeave);
                ((Button)m_FuncButtons[index]).Font = new Font("Arial", 5.0F);
            }

                // Permantente Funktionen-Knöpfe anlegen
            for(index=0; index<m_FuncButtons.Length; index++) {
                // This second pass sets content and visibility. Every slot's control is added to
                // Controls, even when it is hidden because its slot is -1.
                if(m_FuncButtons[index] is PictureBox) {
                    // When both state images exist, the one matching the function's current
                    // Setting is loaded; otherwise the single image is loaded.
                    if(m_FunctionId[index] != -1) {
                        ((PictureBox)m_FuncButtons[index]).Text = "";

                            // Neue Funktionsbild-Symbole aktiv?
                        if(File.Exists(Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}_On.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol))) &&
                           File.Exists(Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}_Off.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol))))
                            ((PictureBox)m_FuncButtons[index]).Image = Image.FromFile(Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}_{1}.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol, Lok.Functions[m_FunctionId[index]].Setting ? "On" : "Off")));
                        else
                            ((PictureBox)m_FuncButtons[index]).Image = Image.FromFile(Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol)));

                        ((PictureBox)m_FuncButtons[index]).SizeMode = PictureBoxSizeMode.StretchImage;
                        ((PictureBox)m_FuncButtons[index]).Visible = true;

                        // Counts only slots that are made visible. RefreshScreenPositions reads
                        // this count.
                        m_RealFunctionCount++;
                    }
                    else {
                        ((PictureBox)m_FuncButtons[index]).Visible = false;
                    }
                    Controls.Add((PictureBox)m_FuncButtons[index]);
                }
                else {
                    // Buttons show the symbol number as text, except symbol 99, which is shown as
                    // "?".
                    if(m_FunctionId[index] != -1) {
                        if(m_ECoSLok.Functions[m_FunctionId[index]].Symbol == 99) {
                            ((Button)m_FuncButtons[index]).Text = "?";
                            ((Button)m_FuncButtons[index]).Visible = true;
                            m_RealFunctionCount++;
                        }
                        else {
                            ((Button)m_FuncButtons[index]).Text = m_ECoSLok.Functions[m_FunctionId[index]].Symbol.ToString();
                            ((Button)m_FuncButtons[index]).Visible = true;
                            m_RealFunctionCount++;
                        }
                    }
                    else {
                        ((Button)m_FuncButtons[index]).Visible = false;
                    }
                    Controls.Add((Button)m_FuncButtons[index]);
                }
            }
        }

        /// <summary>
        /// Maps a speed magnitude to a colour band: below 60 green, 60–94 yellow, 95–104 orange,
        /// 105–114 orange-red, and 115 or more red. Later tests overwrite earlier ones. For 100,
        /// only the &lt;115 and &lt;105 tests pass, so the result is Orange.
        /// </summary>
        private Color GetColorFromSpeedvalue(int speed)
        {
            Color color = Color.Red;

            if(speed < 115) {
                color = Color.OrangeRed;
            }
            if(speed < 105) {
                color = Color.Orange;
            }
            if(speed < 95) {
                color = Color.Yellow;
            }
            if(speed < 60) {
                color = Color.Green;
            }

            return color;
        }

        /// <summary>
        /// Draws the gauge on a fresh copy of the background image. A thick arc and a centre line
        /// show the actual speed (SpeedReal), a short tick shows the set speed, and the text shows
        /// the step number or "STOP" plus km/h. Any exception is logged instead of thrown.
        /// </summary>
        private void Redraw_Gauge()
        {
            try {
                Color colorTownLinie;
                if((int)Lok.SpeedReal == 0) {
                    colorTownLinie = DirectionBackwards ? Color.Yellow : Color.Blue;
                }
                else {
                    colorTownLinie = (Lok.SpeedReal < 0) ? Color.Yellow : Color.Blue;
                }

                colorTownLinie = Color.White;

                double speedR;
                double p;
                double rr, rw;
                // Left mode maps the angle to |speed|/126·π radians, so 0 points left and 126
                // points right. For example, SpeedReal 63 gives π/2 and the line points straight
                // up.
                if(m_TachoLinks) {
                    speedR = Math.Abs(Lok.SpeedReal);
                    p = (double)Speed / 126;
                    rr = Math.PI * speedR / 126;
                    rw = Math.PI * p;
                }
                else {
                    // Signed mode maps -126..126 onto 0..π through (v + 126)/252·π. So 0 gives π/2
                    // (up), +126 gives π (right) and -126 gives 0 (left). The set speed is negated
                    // when backwards so it uses the same scale.
                    speedR = Lok.SpeedReal;
                    p = ((double)(DirectionBackwards ? Speed * -1 : Speed) + 126) / 252;
                    rr = Math.PI * (speedR + 126) / 252;
                    rw = Math.PI * p;
                }
                // Gauge centre in bitmap pixels. The click handler uses the same point 59/67 to
                // turn a click back into a speed.
                int x0 = 59;
                int y0 = 67;
                // lr is the outer radius, used by the centre line and the tick end. lw is the
                // inner start of the tick, so the tick spans radius 30 to 50.
                const int lr = 50;
                const int lw = 30;
                double colorSpeedX, colorSpeedY;
                double colorGaugeX, colorGaugeY;
                double colorTownLinieX, colorTownLinieY;
                string sp_kmh = "";

                // These offsets are subtracted from the centre below. So cos 0 = 1 gives x0 - 50
                // (left edge), cos π = -1 gives x0 + 50 (right edge), and the positive sine always
                // moves the point upward.
                colorSpeedX = Math.Cos(rr) * lr;
                colorSpeedY = Math.Sin(rr) * lr;
                colorGaugeX = Math.Cos(rw) * lw;
                colorGaugeY = Math.Sin(rw) * lw;
                colorTownLinieX = Math.Cos(rw) * lr;
                colorTownLinieY = Math.Sin(rw) * lr;

                if(Lok.SpeedIndicator > 0) {
                    if(Lok.Speed == 0) {
                        sp_kmh = "0";
                    }
                    else {
                        // Km/h is SpeedStep / SpeedStepMax · SpeedIndicator, rounded up. For 5 of
                        // 28 steps at 120 the exact value is 21.43, Math.Round gives 21, which is
                        // below it, so the result becomes 22. Format "#" writes nothing for 0, and
                        // then no km/h line is drawn.
                        decimal dSp_kmh = (Lok.SpeedStep / (Decimal)Lok.SpeedStepMax) * Lok.SpeedIndicator;
                        int iSp_kmh = (int)Math.Round(dSp_kmh);
                        if(dSp_kmh > iSp_kmh) iSp_kmh++;
                        sp_kmh =  iSp_kmh.ToString("#");
                    }
                }

                // Bitmap des Tachos holen (wegen x-mal wiederholtem Zeichnen auf Control)
                Bitmap bSpeedo = new Bitmap(m_PictureBox_Gauge.BackgroundImage);

                // Anzeige Farbe ermitteln

                Graphics g = Graphics.FromImage(bSpeedo);
    
                // The arc and centre line take their colour from the actual speed; the tick takes
                // its colour from the set step.
                Color colorSpeed = GetColorFromSpeedvalue((int)Math.Abs(Lok.SpeedReal));
                Color colorGauge = GetColorFromSpeedvalue(Lok.SpeedStep);

                // Beschleunigungszeiger
        
                using(Pen PengGaugeLine = new Pen(colorGauge, (float)2.0)) {
                    // The tick runs from radius lw to lr at the set-speed angle rw.
                    g.DrawLine(PengGaugeLine, x0 - (int)colorGaugeX, y0 - (int)colorGaugeY, x0 - (int)colorTownLinieX,
                    y0  - (int)colorTownLinieY);
                }

                // Geschwindigkeitsbogen
                if(m_TachoLinks) {
                    using(Pen PengSpeedLine1 = new Pen(colorSpeed, (float)5.0)) {
                        // GDI+ measures angles clockwise from the positive x-axis. Starting at
                        // 180° (left) with a sweep of rr in degrees traces over the top toward the
                        // right, and speed 126 sweeps the full 180°.
                        g.DrawArc(PengSpeedLine1, x0 - 39, y0 - 39, 78, 78, 180, (int)((rr/Math.PI)*180));
                    }
                }
                else {
                    using(Pen PengSpeedLine1 = new Pen(colorSpeed, 5)) {
                        // Starting at 270° (straight up), the sweep is rr in degrees minus 90.
                        // Forwards 126 sweeps +90° to the right, backwards 126 sweeps -90° to the
                        // left, and 0 draws no arc.
                        g.DrawArc(PengSpeedLine1, x0 - 39, y0 - 39, 78, 78, 270, (int)((rr/Math.PI)*180)-90);
                    }
                }
                // Central orientation line
                using(Pen PengSpeedLine = new Pen(colorTownLinie, 2)) {
                    g.DrawLine(PengSpeedLine, x0, y0, x0 - (int)colorSpeedX, y0 - (int)colorSpeedY);
                }

                // Informationen über die aktuelle Geschwindigkeit
        
                using(Brush BrushFont = new SolidBrush(Color.Black)) {
                    using(Font FontMainSpeed = new Font("Arial", 9, FontStyle.Bold)) {
                        if(Lok.SpeedStep == 0) {
                            g.DrawString("STOP", FontMainSpeed, BrushFont, 40, 40);
                        }
                        else {
                            g.DrawString(Lok.SpeedStep.ToString("0"), FontMainSpeed, BrushFont, 40, 40);
                        }

                        if(sp_kmh != "") {
                            g.DrawString(String.Format("{0} km/h", sp_kmh), FontMainSpeed, BrushFont, 40, 52);
                        }
                    }
                }

                // The Graphics object is released before the bitmap is handed to the PictureBox.
                g.Flush();
                g.Dispose();

                m_PictureBox_Gauge.Image = bSpeedo;

                // Processes pending window messages so the new image can be painted before control
                // returns to the caller.
                Application.DoEvents();
            }
            catch (System.Exception exception) {
                m_Logger.AddException(Ralranor.Log.LogLevel.Error, exception);
            }
        }

        /// <summary>
        /// Updates only the speed display. In compact mode it resizes the bar; otherwise it redraws
        /// the whole gauge. It runs on actual-speed change notifications from the lok.
        /// </summary>
        private void RefreshSpeed()
        {
            try
            {
                if(m_CompactMode) {
                    // The bar is yellow for backwards (negative SpeedReal) and blue otherwise. Its
                    // width is the background width times |SpeedReal|/126, so with the compact
                    // width of 120 a SpeedReal of -63 gives a 60-pixel yellow bar.
                    m_Panel_Speed.BackColor = (Lok.SpeedReal < 0) ? Color.Yellow : Color.Blue;
                    double sp = Math.Abs(Lok.SpeedReal);
                    double p = sp / 126;
                    m_Panel_Speed.Size = new Size((int)Math.Round(m_Panel_Background.Size.Width * p), m_Panel_Background.Size.Height);
                }
                else {
                    Redraw_Gauge();
                }
            }
            catch (Exception exception)
            {
                m_Logger.AddException(Ralranor.Log.LogLevel.Error, exception);
            }
        }

        /// <summary>
        /// Stacks the name box and the lok picture below the controls above them and sets the
        /// control Height to fit. It depends on m_RealFunctionCount from the last
        /// RefreshFuncButtons.
        /// </summary>
        private void RefreshScreenPositions() {
            int index;
            for(index=0; index<m_FuncButtons.Length; index++) {
                if(m_FuncButtons[index] == null) {
                    break;
                }
            }

            int aktuell = 0;
            if(m_CompactMode) {
                aktuell = m_Panel_Background.Top + m_Panel_Background.Height;
            }
            else {
                aktuell = m_PictureBox_Gauge.Top + m_PictureBox_Gauge.Height;
                // Leaves room for the function rows. For example, 10 visible functions add 40
                // pixels (two rows), 16 or more add 60, and 2–7 add 20; with 0 or 1 nothing is
                // added. Compact mode adds no function rows here.
                if(m_RealFunctionCount > 1) {
                    if(m_RealFunctionCount >= 16) {
                        aktuell += 60;
                    }
                    else if(m_RealFunctionCount >= 8) {
                        aktuell += 40;
                    }
                    else if(m_RealFunctionCount > 1) {
                        aktuell += 20;
                    }
                }
            }

            // In compact mode the name box stays in the top row where the constructor put it.
            if(!m_CompactMode) {
                m_TextBox_Name.Top = aktuell;
                aktuell += m_TextBox_Name.Height;
            }

            // With a visible lok picture, the control ends at the picture's bottom edge; otherwise
            // it ends right after the name box.
            if(m_PictureBoxLok != null && m_PictureBoxLok.Visible) {
                m_PictureBoxLok.Top = aktuell;
                Height = m_PictureBoxLok.Top + m_PictureBoxLok.Height;
            }
            else {
                Height = aktuell;
            }
        }

        /// <summary>
        /// Pushes the lok's state into all child controls. With refreshFunctionButtons true
        /// (constructor and function-add events) the slots are rebuilt first; with false only their
        /// states are updated. Exceptions are logged.
        /// </summary>
        private void RefreshDisplay(bool refreshFunctionButtons)
        {
            try
            {
                // Lok-Bild von neuer Lok einmalig laden, wenn vorhanden
                if(Description != "" && !m_PictureChecked) {
                    // The check is marked done before the file lookup, so a missing or unreadable
                    // image is not tried again on later refreshes.
                    m_PictureChecked = true;

                    // The image file is named after DescriptionNative with a .jpg extension, in
                    // the lok image directory.
                    string bild = Path.Combine(m_DataDirectoryLokBilder, String.Format("{0}.jpg", Lok.DescriptionNative));

                    if(File.Exists(bild)) {
                        Image image;

                        // An image that fails to load is treated like a missing one.
                        try {
                            image = Image.FromFile(bild);
                        }
                        catch {
                            image = null;
                        }

                        if(image != null) {
                            // Replaces a previously created lok picture, detaching its handler and
                            // removing it from Controls first.
                            if(m_PictureBoxLok != null) {
                                m_PictureBoxLok.MouseEnter -= new EventHandler(m_PictureBoxLok_MouseEnter);
                                Controls.Remove(m_PictureBoxLok);
                                m_PictureBoxLok.Dispose();
                            }

                            // Scales the height to a width of 160 while keeping the aspect ratio;
                            // for example, a 320×200 image gets height 100.
                            int pictureHeight = (int)(160/((decimal)image.Size.Width) * image.Size.Height);

                            m_PictureBoxLok = new PictureBox();
                            m_PictureBoxLok.Image = image;
                            m_PictureBoxLok.Location = new Point(0, 110);
                            m_PictureBoxLok.Size = new Size(160, pictureHeight);
                            m_PictureBoxLok.Visible = true;
                            m_PictureBoxLok.SizeMode = PictureBoxSizeMode.StretchImage;
                            m_PictureBoxLok.MouseEnter += new EventHandler(m_PictureBoxLok_MouseEnter);

                            Controls.Add(m_PictureBoxLok);

                            // Grows the control for the picture. RefreshScreenPositions at the end
                            // of this method sets Height again from the picture's position.
                            Size = new Size(Size.Width, Size.Height + m_PictureBoxLok.Size.Height);
                        }
                    }
                }

                m_TextBox_Name.Text = String.Format("{0} [{1}]", Description, Address);
                // The background shows whether the lok reports HasControl: light for true, grey
                // for false.
                m_TextBox_Name.BackColor = Lok.HasControl ? Color.GhostWhite : Color.LightGray;

                if (m_RealeFahrstufen)
                {
                    m_TextBox_Speed.Text = SpeedStep.ToString();
                }
                else
                {
                    m_TextBox_Speed.Text = Speed.ToString();
                }

                Redraw_Gauge();

                m_Button_Joystick.FlatStyle = (HasJoystickControl) ? FlatStyle.Standard : FlatStyle.Flat;
                m_Button_Joystick.BackColor = (HasJoystickControl) ? Color.LightGreen : Color.Red;

                // Uses the same rounded-up km/h value as the gauge. The field is left empty when
                // the lok's SpeedIndicator is not above 0.
                if(Lok.SpeedIndicator > 0) {
                    if(Lok.Speed == 0) {
                        m_TextBox_Kmh.Text = "0";
                    }
                    else {
                        decimal dSp_kmh = (Lok.SpeedStep / (Decimal)Lok.SpeedStepMax) * Lok.SpeedIndicator;
                        int iSp_kmh = (int)Math.Round(dSp_kmh);
                        if(dSp_kmh > iSp_kmh) {
                            iSp_kmh++;
                        }
                        m_TextBox_Kmh.Text =  iSp_kmh.ToString("#");
                    }
                }
                else {
                    m_TextBox_Kmh.Text = "";
                }


                // These direction colours match the gauge and the bar: yellow for backwards, blue
                // for forwards.
                m_Button_Dir.Text = DirectionBackwards ? "<" : ">";
                m_Button_Dir.BackColor = DirectionBackwards ? Color.Yellow : Color.Blue;

                m_Button_DirLeft.BackColor = (DirectionBackwards ? Color.Yellow : Color.LightGray);
                m_Button_DirRight.BackColor = (DirectionBackwards ? Color.LightGray : Color.Blue);

                m_ScrollBar_Speed.Minimum = 0;
                // Maximum is first set to the bare range so that the LargeChange set and read back
                // next is based on the new range.
                m_ScrollBar_Speed.Maximum = m_RealeFahrstufen ? SpeedStepMax : 126;
                m_ScrollBar_Speed.LargeChange = (m_RealeFahrstufen ? SpeedStepMax : 126) / 5;
                // A WinForms scroll bar lets the user reach only Maximum - LargeChange + 1, so
                // Maximum is raised by LargeChange - 1. For 126: LargeChange is 25, Maximum is
                // 150, and the highest reachable value is 126.
                m_ScrollBar_Speed.Maximum = m_ScrollBar_Speed.LargeChange - 1 + (m_RealeFahrstufen ? SpeedStepMax : 126);

                m_Button_Sound.BackColor = Lok.SoundEnabled ? Color.LightGreen : Color.Red;
                // In pause mode the stop button stays enabled at standstill so it can resume the
                // saved speed.
                if(!m_StopPausiert) {
                    m_Button_Stop.Enabled = Speed == 0 ? false : true;
                }
                m_TextBox_Speed.BackColor = Speed != 0 ? Color.White : Color.Red;

                if(Lok.InMultiTraktion) {
                    // While in multi-traction the control is enabled only if the configuration
                    // allows it. Once the traction ends it is enabled again.
                    Enabled = m_Konfiguration.GetValueBoolean("LokInMultitractionEnabled");
                }
                else {
                    Enabled = true;
                }

                // This must come before the loop below and before RefreshScreenPositions, which
                // read the rebuilt slots and the visible count.
                if(refreshFunctionButtons) {
                    RefreshFuncButtons();
                }

                int index;
                // For each slot, shows the function's on/off state, but only when the protocol
                // allows that ID. IDs below 9 are shown for protocols starting with "MM", below 19
                // for "MFX", and any ID for other protocols. Empty slots and slots that fail the
                // test are hidden.
                for(index=0; index<m_FuncButtons.Length; index++) {
                    if(m_FuncButtons[index] != null && m_FunctionId != null && m_FunctionId[index] != -1 
                       && m_ECoSLok != null && m_ECoSLok.Protocol != null &&
                       ((!m_ECoSLok.Protocol.StartsWith("MM") && !m_ECoSLok.Protocol.StartsWith("MFX")) ||
                        (m_ECoSLok.Protocol.StartsWith("MM") && m_FunctionId[index] < 9) ||
                        (m_ECoSLok.Protocol.StartsWith("MFX") && m_FunctionId[index] < 19))) {
                        if(Lok.Functions[m_FunctionId[index]] == null) {
                            continue;
                        }

                        if(m_FuncButtons[index] is PictureBox) {
                            // Neue Funktionsbild-Symbole aktiv?
                            var file = Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}_{1}.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol, Lok.Functions[m_FunctionId[index]].Setting ? "On" : "Off"));
                            // If the state-specific image exists it is shown. Otherwise the single
                            // image is shown and the background colour (green on, grey off)
                            // carries the state.
                            if(File.Exists(file)) {
                                ((PictureBox)m_FuncButtons[index]).Image = Image.FromFile(file);
                            }
                            else {
                                file = Path.Combine(m_DataDirectoryLokFunktionBilder, String.Format("func_{0}.png", m_ECoSLok.Functions[m_FunctionId[index]].Symbol));

                                ((PictureBox)m_FuncButtons[index]).Image = Image.FromFile(file);
                                ((PictureBox)m_FuncButtons[index]).BackColor = Lok.Functions[m_FunctionId[index]].Setting ? Color.LightGreen : Color.LightGray;
                            }
                        }
                        else {
                            ((Button)m_FuncButtons[index]).FlatStyle = (Lok.Functions[m_FunctionId[index]].Setting ? FlatStyle.Standard : FlatStyle.Flat);
                            ((Button)m_FuncButtons[index]).BackColor = (Lok.Functions[m_FunctionId[index]].Setting ? Color.LightGreen : Color.LightGray);
                        }
                    }
                    else {
                        if(m_FuncButtons[index] is PictureBox) {
                            ((PictureBox)m_FuncButtons[index]).Visible = false;
                        }
                        else {
                            ((Button)m_FuncButtons[index]).Visible = false;
                        }
                    }
                }

                // Layout is done last, after slot visibility and the lok picture are settled.
                RefreshScreenPositions();
            }
            catch (Exception exception)
            {
                m_Logger.AddException(Ralranor.Log.LogLevel.Error, exception);
            }
        }

        /// <summary>
        /// In pause mode, stores the current speed first so that m_Button_Stop_Click can restore
        /// it.
        /// </summary>
        private void Stop() {
            if(m_StopPausiert) {
                m_SpeedLastStop = Speed;
            }
            m_ECoSLok.Stop();
        }

        public string Description {
            get { return Lok.Description; }
        }

        public int Speed {
            get { return Lok.Speed; }
            set { Lok.Speed = value; }
        }

        public int SpeedStep {
            get { return Lok.SpeedStep; }
            set { Lok.SpeedStep = value; }
        }

        public int SpeedStepMax {
            get { return Lok.SpeedStepMax; }
        }

        public int Address {
            get { return Lok.Address; }
        }

        public string Protocol {
            get { return Lok.Protocol; }
        }

        public int DirectionSpeed {
            // Returns a signed speed: backwards with Speed 40 returns -40.
            get { return !DirectionBackwards ? Speed : -1*Speed; }
        }

        public bool DirectionBackwards {
            get { return Lok.DirectionBackwards; }
            set { Lok.DirectionBackwards = value; }
        }

        public bool HasJoystickControl {
            get { return m_HasJoystickControl; }
            set  {
                // Repaints only on an actual change, which updates the joystick button's style and
                // colour.
                if(m_HasJoystickControl != value) {
                    m_HasJoystickControl = value;
                    RefreshDisplay(false);
                }
            }
        }
        /// <summary>
        /// Methode um neue Joystick-Daten in der Lok zu setzen.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public int UpdateJoystickValue(Microsoft.DirectX.DirectInput.JoystickState state)
        {
            // With "JoystickNurVorwaerts", only Y below 40 drives, with Speed = -Y - 40, so Y =
            // -100 gives 60, and the direction is left unchanged. Otherwise |Y| up to 40 is a dead
            // zone giving Speed 0. Beyond it the sign picks the direction (positive Y is
            // backwards) and Speed = |Y| - 40, so Y = 100 gives backwards 60. The method always
            // returns 0.
            if(m_Konfiguration.GetValueBoolean("JoystickNurVorwaerts", false)) {
                if(state.Y < 40) {
                    Lok.Speed = state.Y * -1 - 40;
                }
                else {
                    Lok.Speed = 0;
                }
            }
            else {
                if(System.Math.Abs(state.Y) > 40) {
                    Lok.DirectionBackwards = state.Y > 0;
                    Lok.Speed = System.Math.Abs(state.Y) - 40;
                }
                else {
                    Lok.Speed = 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Toggles by position in Lok.Functions, not by slot. It ignores positions past the end and
        /// entries whose ID is -1.
        /// </summary>
        private void SwitchLokFunctionState(int index) {
            if(Lok.Functions.Length > index && Lok.Functions[index].ID != -1) {
                Lok.Functions[index].Setting = !Lok.Functions[index].Setting;
            }
        }

        /// <summary>
        /// Maps keys to lok actions. Home, P and L toggle function 0, and F1–F12 toggle functions
        /// 1–12. S and End call Lok.Stop directly, so pause mode does not save a resume speed.
        /// PageUp/PageDown change Speed by 10 and Up/Down by 1, and Left/Right set the direction
        /// without applying the direction-stop option.
        /// </summary>
        public void UpdateKeyboardInput(KeyEventArgs args)
        {
            if(args.KeyValue == 0x24) {  // "Pos1"
                SwitchLokFunctionState(0);
            }
            else if(args.KeyValue == 0x23) {  // "Ende"
                Lok.Stop();
            }
            else {
                switch(args.KeyCode) {
                    case Keys.S:
                        Lok.Stop();
                        break;

                    case Keys.P:
                    case Keys.L:
                        SwitchLokFunctionState(0);
                        break;

                    case Keys.PageUp:
                        Lok.Speed +=  10;
                        break;

                    case Keys.PageDown:
                        Lok.Speed -=  10;
                        break;

                    case Keys.F1:
                        SwitchLokFunctionState(1);
                        break;

                    case Keys.F2:
                        SwitchLokFunctionState(2);
                        break;
                        
                    case Keys.F3:
                        SwitchLokFunctionState(3);
                        break;
                        
                    case Keys.F4:
                        SwitchLokFunctionState(4);
                        break;
                        
                    case Keys.F5:
                        SwitchLokFunctionState(5);
                        break;

                    case Keys.F6:
                        SwitchLokFunctionState(6);
                        break;

                    case Keys.F7:
                        SwitchLokFunctionState(7);
                        break;

                    case Keys.F8:
                        SwitchLokFunctionState(8);
                        break;

                    case Keys.F9:
                        SwitchLokFunctionState(9);
                        break;

                    case Keys.F10:
                        SwitchLokFunctionState(10);
                        break;

                    case Keys.F11:
                        SwitchLokFunctionState(11);
                        break;

                    case Keys.F12:
                        SwitchLokFunctionState(12);
                        break;

                    case Keys.Up: // +1
                        Lok.Speed += 1;
                        break;

                    case Keys.Down: // -1
                        Lok.Speed -= 1;
                        break;

                    case Keys.Left: // Direction
                        Lok.DirectionBackwards = true;
                        break;

                    case Keys.Right:
                        Lok.DirectionBackwards = false;
                        break;

                    case Keys.End:
                    case Keys.Home:
                        break;
                }
            }
        }

        /// <summary>
        /// Negative IDs are commands: -1 stops through Stop, so pause mode applies, and -2 toggles
        /// direction. IDs 0 to 11 act like a mouse press on that function slot, which toggles its
        /// function. Other values do nothing.
        /// </summary>
        public void TriggerHotkey(int id)
        {
            if(id < 0) {
                switch(id) {
                    case -1:
                        Stop();
                        break;
                    case -2:
                        DirectionBackwards = !DirectionBackwards;
                        break;
                }
            }
            else if(id >= 0 && id <= 11) {
                if(m_FuncButtons != null && m_FuncButtons.Length > id && m_FuncButtons[id] != null) {
                    // Passes null event args; OnFuncButtonMouseDown reads only the sender.
                    OnFuncButtonMouseDown(m_FuncButtons[id], null);
                }
            }
        }

        /// <summary>
        /// The order of steps matters. InitializeComponent must create the child controls before
        /// images and layout touch them. The configuration flags must be read before the layout
        /// branch and before RefreshDisplay(true), which places function slots using m_CompactMode.
        /// </summary>
        public LokControl(ILogger logger, string dataDirectoryLokBilder, string dataDirectoryLokFunktionBilder, CGControl ecosControl, ECoSLok ecosLok, Konfiguration konfig)
        {

            m_Logger = logger;
            m_DataDirectoryLokBilder = dataDirectoryLokBilder;
            m_DataDirectoryLokFunktionBilder = dataDirectoryLokFunktionBilder;

            m_ECoSControl = ecosControl;
            m_ECoSLok = ecosLok;
            m_Konfiguration = konfig;

            InitializeComponent();

            m_HasJoystickControl = false;

            MouseWheel += new MouseEventHandler(LokControl_MouseWheel);
            MouseDown += new MouseEventHandler(LokControl_MouseDown);

            m_Button_Sound.Image = ElbeVel.ResourceHelper.GetResourceImage("record.png");
            m_Button_Stop.Image = ElbeVel.ResourceHelper.GetResourceImage("stop.png");
            m_Button_Joystick.Image = ElbeVel.ResourceHelper.GetResourceImage("global_joystick.png");

            // Events anhängen
            m_ECoSLok.OnValueChanged += OnValueChanged;
            m_ECoSLok.OnLokSpeedRealChanged += OnLokSpeedRealChanged;
            m_ECoSLok.OnFunctionAdd += OnFunctionAdd;

            // Gives the internal events their handlers, so the lok callbacks hooked above have
            // something to Invoke.
            OnValueChangedInternal += new OnValueChangedInternalEvent(OnValueChangedInternalVoid);
            OnLokSpeedRealChangedInternal += new OnLokSpeedRealChangedInternalEvent(OnLokSpeedRealChangedInternalVoid);
            OnFunctionAddInternal += new OnFunctionAddInternalEvent(OnFunctionAddInternalVoid);

            m_RichtungswechselStoppt = m_Konfiguration.GetValueBoolean("RichtungswechselStoppt", false);
            m_StopPausiert = m_Konfiguration.GetValueBoolean("LokStopPause", false);
            m_RealeFahrstufen = m_Konfiguration.GetValueBoolean("LokRealeFahrstufen", false);
            m_SpeedMausrad = m_Konfiguration.GetValueBoolean("LokSpeedMausrad", false);
            m_CompactMode = m_Konfiguration.GetValueBoolean("LokCompactMode", false);
            m_TachoLinks = m_Konfiguration.GetValueBoolean("LokTachoLinks", false);

            // Compact layout: a name row with the joystick and sound buttons, the bar panel with
            // the scroll bar over it, and no gauge, km/h box or extra speed buttons.
            if(m_CompactMode) {
                m_PictureBox_Gauge.Visible = false;

                m_TextBox_Name.Location = new Point(20, 0);
                m_TextBox_Name.Size = new Size(60, 20);

                m_Button_Joystick.Location = new Point(80, 0);
                m_Button_Sound.Location = new Point(100, 0);
                m_TextBox_Speed.Location = new Point(120, 20);
                m_TextBox_Kmh.Visible = false;

                m_Panel_Background.Location = new Point(0, 20);
                m_Panel_Background.Size = new Size(120, 30);
                m_Panel_Speed.Location = new Point(0, m_Panel_Background.Top);
                m_Panel_Speed.Height = m_Panel_Background.Size.Height;

                m_ScrollBar_Speed.Location = new Point(5, m_Panel_Background.Top + 5);
                m_ScrollBar_Speed.Size = new Size(m_Panel_Background.Width - 10,20);

                m_Button_DirLeft.Visible = false;
                m_Button_DirRight.Visible = false;
                m_Button_SpeedMax.Visible = false;
                m_Button_SpeedUp.Visible = false;
                m_Button_SpeedDown.Visible = false;

            }
            else {
                // Gauge layout: bar and scroll bar are hidden, and the left/right direction
                // buttons and the max/up/down buttons sit around the gauge instead of the single
                // direction button.
                m_ScrollBar_Speed.Visible = false;
                m_Panel_Background.Visible = false;
                m_Panel_Speed.Visible = false;

                m_Button_Joystick.Location = new Point(0, 0);
                m_Button_Sound.Location = new Point(0, 20);

                m_Button_Dir.Location = new Point(140, 0);
                m_PictureBox_Gauge.Location = new Point(20, 0);

                m_Button_Stop.Location = new Point(140, 60);

                m_Button_DirLeft.Location = new Point(20, 0);
                m_Button_DirRight.Location = new Point(120, 0);
                m_Button_Dir.Visible = false;

                m_Button_SpeedMax.Location = new Point(140,0);
                m_Button_SpeedUp.Location = new Point(140, 20);
                m_Button_SpeedDown.Location = new Point(140, 40);

                m_TextBox_Name.Size = new Size(160, 20);

                m_TextBox_Speed.Visible= false;
                m_TextBox_Kmh.Visible = false;
            }

            // Builds the function slots, fills the controls and sets Height; RefreshSpeed then
            // draws the bar or the gauge once.
            RefreshDisplay(true);
            RefreshSpeed();
        }

        public event OnValueChangedInternalEvent OnValueChangedInternal;
        public event OnLokSpeedRealChangedInternalEvent OnLokSpeedRealChangedInternal;
        public event OnFunctionAddInternalEvent OnFunctionAddInternal;
        public event OnJoystickFocusChangedEvent OnJoystickFocusChanged;
        public event OnFocusChangedEvent OnFocusChanged;

        private void OnValueChangedInternalVoid() {
            RefreshDisplay(false);
        }

        private void OnLokSpeedRealChangedInternalVoid(int id, double speedOld, double speedNew) {
            RefreshSpeed();
        }

        private void OnFunctionAddInternalVoid() {
            RefreshDisplay(true);
        }
              
        /// <summary>
        /// Each lok callback passes its notification to the internal event with Control.Invoke,
        /// which runs it on the thread that owns the control's handle and waits until it finishes.
        /// Failures, for example when no handle exists yet, are logged rather than thrown.
        /// </summary>
        private void OnValueChanged() { 
            try { 
                if (OnValueChangedInternal != null) { 
                    Invoke(OnValueChangedInternal); 
                } 
            } 
            catch (Exception exception) { 
                m_Logger.AddException(Ralranor.Log.LogLevel.Error, exception); 
            } 
        } 
       
        private void OnLokSpeedRealChanged(int id, double speedOld, double speedNew) { 
            try { 
                if (OnLokSpeedRealChangedInternal != null) { 
                    Invoke(OnLokSpeedRealChangedInternal, new object[] { id, speedOld, speedNew}); 
                } 
            } 
            catch (Exception exception) { 
                m_Logger.AddException(Ralranor.Log.LogLevel.Error, exception); 
            } 
        } 
       
        private void OnFunctionAdd() { 
            try { 
                if (OnFunctionAddInternal != null) { 
                    Invoke(OnFunctionAddInternal); 
                } 
            } 
            catch (Exception exception) { 
                m_Logger.AddException(Ralranor.Log.LogLevel.Error, exception); 
            } 
        } 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Unsubscribes from the lok first, so the lok no longer calls into this control, then
            // disposes the controls created at run time.
            if(disposing) {
                MouseWheel -= new MouseEventHandler(LokControl_MouseWheel);
                MouseDown -= new MouseEventHandler(LokControl_MouseDown);

                m_ECoSLok.OnValueChanged -= OnValueChanged;
                m_ECoSLok.OnLokSpeedRealChanged -= OnLokSpeedRealChanged;
                m_ECoSLok.OnFunctionAdd -= OnFunctionAdd;

                OnValueChangedInternal -= new OnValueChangedInternalEvent(OnValueChangedInternalVoid);
                OnLokSpeedRealChangedInternal -= new OnLokSpeedRealChangedInternalEvent(OnLokSpeedRealChangedInternalVoid);
                OnFunctionAddInternal -= new OnFunctionAddInternalEvent(OnFunctionAddInternalVoid);

                if(m_PictureBoxLok != null) {
                    m_PictureBoxLok.MouseEnter -= new EventHandler(m_PictureBoxLok_MouseEnter);
                    m_PictureBoxLok.Dispose();
                }

                foreach (object button in m_FuncButtons) {
                    if (button != null) {
                        if(button is PictureBox) {
                            ((PictureBox)button).Dispose();
                        }
                        else {
                            ((Button)button).Dispose();
                        }
                    }
                }

                if(components != null) {
                    components.Dispose();
                }

            }
            base.Dispose( disposing );
        }
        
        #region Vom Designer generierter Code
        /// <summary>
        /// Designer code. It creates the child controls at default positions; the constructor then
        /// moves and hides many of them depending on compact mode.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LokControl));
            this.m_Button_Dir = new System.Windows.Forms.Button();
            this.m_TextBox_Name = new System.Windows.Forms.TextBox();
            this.m_Button_Stop = new System.Windows.Forms.Button();
            this.m_TextBox_Speed = new System.Windows.Forms.TextBox();
            this.m_TextBox_Kmh = new System.Windows.Forms.TextBox();
            this.m_Button_Joystick = new System.Windows.Forms.Button();
            this.m_Button_Sound = new System.Windows.Forms.Button();
            this.m_PictureBox_Gauge = new System.Windows.Forms.PictureBox();
            this.m_ScrollBar_Speed = new System.Windows.Forms.HScrollBar();
            this.m_Panel_Background = new System.Windows.Forms.Panel();
            this.m_Panel_Speed = new System.Windows.Forms.Panel();
            this.m_Button_DirLeft = new System.Windows.Forms.Button();
            this.m_Button_DirRight = new System.Windows.Forms.Button();
            this.m_Button_SpeedMax = new System.Windows.Forms.Button();
            this.m_Button_SpeedUp = new System.Windows.Forms.Button();
            this.m_Button_SpeedDown = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Gauge)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Button_Dir
            // 
            this.m_Button_Dir.Location = new System.Drawing.Point(0, 0);
            this.m_Button_Dir.Name = "m_Button_Dir";
            this.m_Button_Dir.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Dir.TabIndex = 11;
            this.m_Button_Dir.Text = ">";
            this.m_Button_Dir.Click += new System.EventHandler(this.m_Button_Dir_Click);
            this.m_Button_Dir.MouseEnter += new System.EventHandler(this.LokControl_MouseEnter);
            // 
            // m_TextBox_Name
            // 
            this.m_TextBox_Name.Location = new System.Drawing.Point(0, 66);
            this.m_TextBox_Name.Name = "m_TextBox_Name";
            this.m_TextBox_Name.ReadOnly = true;
            this.m_TextBox_Name.Size = new System.Drawing.Size(120, 20);
            this.m_TextBox_Name.TabIndex = 15;
            this.m_TextBox_Name.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_TextBox_Name.MouseLeave += new System.EventHandler(this.m_TextBox_Name_MouseLeave);
            this.m_TextBox_Name.MouseEnter += new System.EventHandler(this.m_TextBox_Name_MouseEnter);
            // 
            // m_Button_Stop
            // 
            this.m_Button_Stop.Location = new System.Drawing.Point(140, -1);
            this.m_Button_Stop.Name = "m_Button_Stop";
            this.m_Button_Stop.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Stop.TabIndex = 16;
            this.m_Button_Stop.Click += new System.EventHandler(this.m_Button_Stop_Click);
            this.m_Button_Stop.MouseEnter += new System.EventHandler(this.LokControl_MouseEnter);
            // 
            // m_TextBox_Speed
            // 
            this.m_TextBox_Speed.Location = new System.Drawing.Point(120, 48);
            this.m_TextBox_Speed.Name = "m_TextBox_Speed";
            this.m_TextBox_Speed.Size = new System.Drawing.Size(40, 20);
            this.m_TextBox_Speed.TabIndex = 17;
            this.m_TextBox_Speed.DoubleClick += new System.EventHandler(this.m_TextBox_Speed_DoubleClick);
            this.m_TextBox_Speed.Validating += new System.ComponentModel.CancelEventHandler(this.m_TextBox_Speed_Validating);
            this.m_TextBox_Speed.MouseEnter += new System.EventHandler(this.LokControl_MouseEnter);
            // 
            // m_TextBox_Kmh
            // 
            this.m_TextBox_Kmh.Location = new System.Drawing.Point(120, 66);
            this.m_TextBox_Kmh.Name = "m_TextBox_Kmh";
            this.m_TextBox_Kmh.ReadOnly = true;
            this.m_TextBox_Kmh.Size = new System.Drawing.Size(40, 20);
            this.m_TextBox_Kmh.TabIndex = 18;
            this.m_TextBox_Kmh.MouseEnter += new System.EventHandler(this.LokControl_MouseEnter);
            // 
            // m_Button_Joystick
            // 
            this.m_Button_Joystick.Location = new System.Drawing.Point(120, 22);
            this.m_Button_Joystick.Name = "m_Button_Joystick";
            this.m_Button_Joystick.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Joystick.TabIndex = 19;
            this.m_Button_Joystick.Click += new System.EventHandler(this.m_Button_Joystick_Click);
            this.m_Button_Joystick.MouseEnter += new System.EventHandler(this.LokControl_MouseEnter);
            // 
            // m_Button_Sound
            // 
            this.m_Button_Sound.Location = new System.Drawing.Point(140, 22);
            this.m_Button_Sound.Name = "m_Button_Sound";
            this.m_Button_Sound.Size = new System.Drawing.Size(20, 20);
            this.m_Button_Sound.TabIndex = 24;
            this.m_Button_Sound.Click += new System.EventHandler(this.m_Button_Sound_Click);
            this.m_Button_Sound.MouseEnter += new System.EventHandler(this.LokControl_MouseEnter);
            // 
            // m_PictureBox_Gauge
            // 
            this.m_PictureBox_Gauge.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_PictureBox_Gauge.BackgroundImage")));
            this.m_PictureBox_Gauge.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_PictureBox_Gauge.Location = new System.Drawing.Point(0, 0);
            this.m_PictureBox_Gauge.Name = "m_PictureBox_Gauge";
            this.m_PictureBox_Gauge.Size = new System.Drawing.Size(120, 80);
            this.m_PictureBox_Gauge.TabIndex = 25;
            this.m_PictureBox_Gauge.TabStop = false;
            this.m_PictureBox_Gauge.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_PictureBox_Gauge_MouseClick);
            this.m_PictureBox_Gauge.MouseEnter += new System.EventHandler(this.m_PictureBox_Gauge_MouseEnter);
            // 
            // m_ScrollBar_Speed
            // 
            this.m_ScrollBar_Speed.Location = new System.Drawing.Point(0, 26);
            this.m_ScrollBar_Speed.Name = "m_ScrollBar_Speed";
            this.m_ScrollBar_Speed.Size = new System.Drawing.Size(120, 20);
            this.m_ScrollBar_Speed.TabIndex = 26;
            this.m_ScrollBar_Speed.ValueChanged += new System.EventHandler(this.m_ScrollBar_Speed_ValueChanged);
            this.m_ScrollBar_Speed.Validated += new System.EventHandler(this.m_ScrollBar_Speed_Validated);
            this.m_ScrollBar_Speed.Validating += new System.ComponentModel.CancelEventHandler(this.m_ScrollBar_Speed_Validating);
            this.m_ScrollBar_Speed.Scroll += new System.Windows.Forms.ScrollEventHandler(this.m_ScrollBar_Speed_Scroll);
            // 
            // m_Panel_Background
            // 
            this.m_Panel_Background.BackColor = System.Drawing.Color.Gray;
            this.m_Panel_Background.Location = new System.Drawing.Point(16, 30);
            this.m_Panel_Background.Name = "m_Panel_Background";
            this.m_Panel_Background.Size = new System.Drawing.Size(77, 30);
            this.m_Panel_Background.TabIndex = 27;
            // 
            // m_Panel_Speed
            // 
            this.m_Panel_Speed.BackColor = System.Drawing.Color.Blue;
            this.m_Panel_Speed.Location = new System.Drawing.Point(37, 22);
            this.m_Panel_Speed.Name = "m_Panel_Speed";
            this.m_Panel_Speed.Size = new System.Drawing.Size(77, 30);
            this.m_Panel_Speed.TabIndex = 28;
            // 
            // m_Button_DirLeft
            // 
            this.m_Button_DirLeft.BackColor = System.Drawing.Color.Yellow;
            this.m_Button_DirLeft.Location = new System.Drawing.Point(24, 3);
            this.m_Button_DirLeft.Name = "m_Button_DirLeft";
            this.m_Button_DirLeft.Size = new System.Drawing.Size(20, 20);
            this.m_Button_DirLeft.TabIndex = 29;
            this.m_Button_DirLeft.Text = "<";
            this.m_Button_DirLeft.UseVisualStyleBackColor = false;
            this.m_Button_DirLeft.Click += new System.EventHandler(this.m_Button_DirLeft_Click);
            // 
            // m_Button_DirRight
            // 
            this.m_Button_DirRight.BackColor = System.Drawing.Color.Blue;
            this.m_Button_DirRight.Location = new System.Drawing.Point(85, 3);
            this.m_Button_DirRight.Name = "m_Button_DirRight";
            this.m_Button_DirRight.Size = new System.Drawing.Size(20, 20);
            this.m_Button_DirRight.TabIndex = 30;
            this.m_Button_DirRight.Text = ">";
            this.m_Button_DirRight.UseVisualStyleBackColor = false;
            this.m_Button_DirRight.Click += new System.EventHandler(this.m_Button_DirRight_Click);
            // 
            // m_Button_SpeedMax
            // 
            this.m_Button_SpeedMax.BackColor = System.Drawing.SystemColors.Control;
            this.m_Button_SpeedMax.Location = new System.Drawing.Point(116, 0);
            this.m_Button_SpeedMax.Name = "m_Button_SpeedMax";
            this.m_Button_SpeedMax.Size = new System.Drawing.Size(20, 20);
            this.m_Button_SpeedMax.TabIndex = 31;
            this.m_Button_SpeedMax.Text = "M";
            this.m_Button_SpeedMax.UseVisualStyleBackColor = false;
            this.m_Button_SpeedMax.Click += new System.EventHandler(this.m_Button_SpeedMax_Click);
            // 
            // m_Button_SpeedUp
            // 
            this.m_Button_SpeedUp.BackColor = System.Drawing.SystemColors.Control;
            this.m_Button_SpeedUp.Location = new System.Drawing.Point(100, 98);
            this.m_Button_SpeedUp.Name = "m_Button_SpeedUp";
            this.m_Button_SpeedUp.Size = new System.Drawing.Size(20, 20);
            this.m_Button_SpeedUp.TabIndex = 32;
            this.m_Button_SpeedUp.Text = "+";
            this.m_Button_SpeedUp.UseVisualStyleBackColor = false;
            this.m_Button_SpeedUp.Click += new System.EventHandler(this.m_Button_SpeedUp_Click);
            // 
            // m_Button_SpeedDown
            // 
            this.m_Button_SpeedDown.BackColor = System.Drawing.SystemColors.Control;
            this.m_Button_SpeedDown.Location = new System.Drawing.Point(100, 124);
            this.m_Button_SpeedDown.Name = "m_Button_SpeedDown";
            this.m_Button_SpeedDown.Size = new System.Drawing.Size(20, 20);
            this.m_Button_SpeedDown.TabIndex = 33;
            this.m_Button_SpeedDown.Text = "-";
            this.m_Button_SpeedDown.UseVisualStyleBackColor = false;
            this.m_Button_SpeedDown.Click += new System.EventHandler(this.m_Button_SpeedDown_Click);
            // 
            // LokControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_Button_SpeedDown);
            this.Controls.Add(this.m_Button_SpeedUp);
            this.Controls.Add(this.m_Button_SpeedMax);
            this.Controls.Add(this.m_Button_DirRight);
            this.Controls.Add(this.m_Button_DirLeft);
            this.Controls.Add(this.m_ScrollBar_Speed);
            this.Controls.Add(this.m_Panel_Speed);
            this.Controls.Add(this.m_Button_Sound);
            this.Controls.Add(this.m_Button_Joystick);
            this.Controls.Add(this.m_TextBox_Kmh);
            this.Controls.Add(this.m_TextBox_Speed);
            this.Controls.Add(this.m_Button_Stop);
            this.Controls.Add(this.m_TextBox_Name);
            this.Controls.Add(this.m_Button_Dir);
            this.Controls.Add(this.m_Panel_Background);
            this.Controls.Add(this.m_PictureBox_Gauge);
            this.Name = "LokControl";
            this.Size = new System.Drawing.Size(160, 173);
            this.MouseLeave += new System.EventHandler(this.LokControl_MouseLeave);
            this.MouseEnter += new System.EventHandler(this.LokControl_MouseEnter);
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Gauge)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Eventhandler

        private void m_Button_Sound_Click(object sender, System.EventArgs e)
        {
            Lok.SoundEnabled = !Lok.SoundEnabled;
        }

        /// <summary>
        /// Acts as stop and resume. A nonzero speed stops; at standstill the speed saved in pause
        /// mode is restored. Without pause mode m_SpeedLastStop stays 0, so a click at standstill
        /// does nothing.
        /// </summary>
        private void m_Button_Stop_Click(object sender, System.EventArgs e)
        {
            if(Speed != 0) {
                Stop();
            }
            else {
                if(m_SpeedLastStop != 0) {
                    Speed = m_SpeedLastStop;
                }
            }
        }

        /// <summary>
        /// Finds the slot by reference search in m_FuncButtons and ignores senders not in the
        /// current array. It then toggles Setting for functions with a non-zero symbol.
        /// </summary>
        private void OnFuncButtonMouseDown (object sender, MouseEventArgs e)
        {
            int nr = Array.IndexOf(m_FuncButtons, sender);
            if(nr == -1) {
                return;
            }

            if((m_FunctionId != null && m_FunctionId.Length > nr && m_FunctionId[nr] != -1 && 
                 Lok.Functions[m_FunctionId[nr]] != null && Lok.Functions[m_FunctionId[nr]].Symbol != 0)) {
                 Lok.Functions[m_FunctionId[nr]].Setting = !Lok.Functions[m_FunctionId[nr]].Setting;
            }
        }

        /// <summary>
        /// For functions whose Type is "moment", releasing the mouse switches them off, so they
        /// stay on only while pressed. Other functions keep the state set on press.
        /// </summary>
        private void OnFuncButtonMouseUp(object sender, MouseEventArgs e)
        {
            int nr = Array.IndexOf(m_FuncButtons, sender);
            if(nr == -1) {
                return;
            }

            if((m_FunctionId != null && m_FunctionId.Length > nr && m_FunctionId[nr] != -1 && 
                 Lok.Functions[m_FunctionId[nr]] != null && Lok.Functions[m_FunctionId[nr]].Symbol != 0 && 
                 Lok.Functions[m_FunctionId[nr]].Type == "moment")) {
                    Lok.Functions[m_FunctionId[nr]].Setting = false;
            }
        }

        /// <summary>
        /// Raises focus first, then shows the function ID in the name box until the mouse leaves.
        /// </summary>
        private void OnFuncButtonMouseEnter(object sender, System.EventArgs e)
        {
            OnMouseEnter();
            int nr = Array.IndexOf(m_FuncButtons, sender);
            if(nr == -1) {
                return;
            }

            m_TextBox_Name.Text = String.Format("Func {0}", Lok.Functions[m_FunctionId[nr]].ID);
        }

        private void OnFuncButtonMouseLeave(object sender, System.EventArgs e)
        {
            int nr = Array.IndexOf(m_FuncButtons, sender);
            if(nr == -1) {
                return;
            }

           if (Description != null)
            {
                m_TextBox_Name.Text = String.Format("{0} [{1}]", Description, Address);
            }
        }

        /// <summary>
        /// The single direction button always flips the direction and stops too when
        /// RichtungswechselStoppt is set.
        /// </summary>
        private void m_Button_Dir_Click(object sender, System.EventArgs e)
        {
            DirectionBackwards = !DirectionBackwards;
            if(m_RichtungswechselStoppt) {
                Speed = 0;
            }
        }

        /// <summary>
        /// Acts only on an actual change, so clicking the already active direction never stops the
        /// lok.
        /// </summary>
        private void m_Button_DirLeft_Click(object sender, System.EventArgs e)
        {
            if(!DirectionBackwards) {
                DirectionBackwards = true;
                if(m_RichtungswechselStoppt) {
                    Speed = 0;
                }
            }
        }

        private void m_Button_DirRight_Click(object sender, System.EventArgs e)
        {
            if(DirectionBackwards) {
                DirectionBackwards = false;
                if(m_RichtungswechselStoppt) {
                    Speed = 0;
                }
            }
        }

        /// <summary>
        /// Sets full speed on the scale of the active mode.
        /// </summary>
        private void m_Button_SpeedMax_Click(object sender, System.EventArgs e) 
        {
            if(m_RealeFahrstufen) {
                SpeedStep = SpeedStepMax;
            }
            else {
                Speed = 126;
            }
        }

        /// <summary>
        /// Parses and clamps the typed value; for example, 200 in 0..126 mode becomes Speed 126.
        /// Non-numeric text cancels validation, which keeps focus in the box. Only step mode writes
        /// the clamped value back into the box.
        /// </summary>
        private void m_TextBox_Speed_Validating(object sender, CancelEventArgs e)
        {
            try {
                int val = int.Parse(m_TextBox_Speed.Text);
                if(m_RealeFahrstufen) {
                    if(val > SpeedStepMax) {
                        val = SpeedStepMax;
                    }
                    else if(val < 0) {
                        val = 0;
                    }
                    SpeedStep = val;
                    m_TextBox_Speed.Text = val.ToString();
                }
                else {
                    if(val > 126) {
                        val = 126;
                    }
                    else if(val < 0) {
                        val = 0;
                    }
                    Speed = val;
                }
            }
            catch {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Only requests joystick control from the owner. The flag itself changes through the
        /// HasJoystickControl setter.
        /// </summary>
        private void m_Button_Joystick_Click(object sender, System.EventArgs e)
        {
            if(!HasJoystickControl) {
                OnJoystickFocusChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Double-click switches between stop and full speed. The test uses Speed even in step
        /// mode.
        /// </summary>
        private void m_TextBox_Speed_DoubleClick(object sender, EventArgs e)
        {
            if(Speed != 0) {
                if(m_RealeFahrstufen) {
                    SpeedStep = 0;
                }
                else {
                    Speed = 0;
                }
            }
            else {
                if(m_RealeFahrstufen) {
                    SpeedStep = SpeedStepMax;
                }
                else {
                    Speed = 126;
                }
            }
        }

        /// <summary>
        /// Shows DescriptionNative while the mouse is over the name; MouseLeave restores
        /// "Description [Address]".
        /// </summary>
        private void m_TextBox_Name_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter();

            if (Description != null)
            {
                m_TextBox_Name.Text = Lok.DescriptionNative;
            }
        }

        private void m_TextBox_Name_MouseLeave(object sender, EventArgs e)
        {
            if (Description != null)
            {
                m_TextBox_Name.Text = String.Format("{0} [{1}]", Description, Address);
            }
        }

        private void m_PictureBoxLok_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter();
        }

        /// <summary>
        /// Raises OnFocusChanged(true) on the UI thread and then takes keyboard focus. Mouse-enter
        /// handlers of several child controls route here.
        /// </summary>
        private void OnMouseEnter() {
            if(OnFocusChanged != null) {
                Invoke(OnFocusChanged, new object[] { true });
            }
            Focus();
        }

        /// <summary>
        /// Reports the mouse leaving without changing keyboard focus.
        /// </summary>
        private void OnMouseLeave() {
            if(OnFocusChanged != null) {
                Invoke(OnFocusChanged, new object[] { false });
            }
        }

        /// <summary>
        /// Works only with "LokSpeedMausrad". It treats speed as one signed axis and moves along it
        /// by one wheel step per event.
        /// </summary>
        private void LokControl_MouseWheel(object sender, MouseEventArgs e)
        {
            if(m_SpeedMausrad) {
                int oldSpeed = m_RealeFahrstufen ? SpeedStep : Speed;

                // Backwards speeds are negative here, so wheel up always moves toward forwards.
                int newSpeed = DirectionBackwards ? oldSpeed * -1 : oldSpeed;
                int increment = 1;
                // The step is 6 on the 0..126 scale or for 126-step locos, and 1 otherwise.
                if(!m_RealeFahrstufen || SpeedStepMax == 126) {
                    increment = 6;
                }

                if(e.Delta > 0) {
                    newSpeed += increment;
                }
                else if (e.Delta < 0) {
                    newSpeed -= increment;
                }

                // Crossing zero while moving stops first. For example, forwards at 3 with step 6
                // and wheel down gives -3, so speed becomes 0 and the direction is kept.
                if(DirectionBackwards != (newSpeed < 0) && Speed != 0) {
                    newSpeed = 0;
                }

                // Richtung
                if(newSpeed > 0 && DirectionBackwards) {
                    DirectionBackwards = false;
                    newSpeed = 0;
                }
                else if(newSpeed < 0 && !DirectionBackwards) {
                    DirectionBackwards = true;
                    newSpeed = 0;
                }

                // Writes the magnitude, capped at the mode's maximum.
                int realSpeed = System.Math.Abs(newSpeed); 
                if(m_RealeFahrstufen) {
                    if(realSpeed < 0) {
                        realSpeed = 0;
                    }
                    else if(realSpeed > SpeedStepMax) {
                        realSpeed = SpeedStepMax;
                    }
                    SpeedStep = realSpeed;
                }
                else {
                    if(realSpeed < 0) {
                        realSpeed = 0;
                    }
                    else if(realSpeed > 126) {
                        realSpeed = 126;
                    }
                    Speed = realSpeed;
                }
            }
        }

        private void LokControl_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter();
        }

        /// <summary>
        /// A middle click anywhere on the control's own surface stops through Stop, so pause mode
        /// applies.
        /// </summary>
        private void LokControl_MouseDown(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Middle) {
                Stop();
            }
        }

        private void LokControl_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave();
        }

        /// <summary>
        /// Turns a left click on the gauge back into a speed, inverting the drawing geometry around
        /// centre (59, 67).
        /// </summary>
        private void m_PictureBox_Gauge_MouseClick(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left) {
                // Koordinate nach 0,0 holen:
                int x = e.X;
                int y = e.Y;

                // Above the centre row, acos(Ax / distance) gives 0 at the far left and π at the
                // far right. Left mode multiplies by 126/π, so a click straight above the centre
                // gives 63. Signed mode multiplies by 252/π and subtracts 126, so straight above
                // gives 0 and the far left gives backwards 126.
                if(y < 67) { // Tacho
                    int Ax = 59 - x;
                    int Ay = 67 - y;
                    double fScreenToolSpeed = Math.Sqrt((Ax * Ax) + (Ay * Ay));
                    double fScreenToolSpeedKorr = Math.Acos(Ax / fScreenToolSpeed);
                    double fScreenToolSpeedKorrDegree;

                    if(m_TachoLinks) {
                        fScreenToolSpeedKorrDegree = 40.10704565915763 * fScreenToolSpeedKorr;
                    }
                    else {
                        fScreenToolSpeedKorrDegree = 80.21409131831525 * fScreenToolSpeedKorr;
                        fScreenToolSpeedKorrDegree -= 126;
                        DirectionBackwards = fScreenToolSpeedKorrDegree < 0;
                    }
                    Speed = System.Math.Abs((int)fScreenToolSpeedKorrDegree);
                }
                else { // Gerade rechts/links
                    // At or below the centre row, left mode gives 0 on the left half and 126 on
                    // the right. Signed mode picks the direction by side and sets full speed.
                    if(m_TachoLinks) {
                        if(x < 59) {
                            Speed = 0;
                        }
                        else {
                            Speed = 126;
                        }
                    }
                    else {
                        DirectionBackwards = x < 59;
                        Speed = 126;
                    }
                }
            }
        } 

        private void m_PictureBox_Gauge_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter();
        }

        /// <summary>
        /// Only EndScroll writes the speed, so a drag sends one value when it is released.
        /// </summary>
        private void m_ScrollBar_Speed_Scroll(object sender, ScrollEventArgs e)
        {
            if(e.Type == ScrollEventType.EndScroll) {
                if(m_RealeFahrstufen) {
                    SpeedStep = m_ScrollBar_Speed.Value;
                }
                else {
                    Speed = m_ScrollBar_Speed.Value;
                }
            }
        }

        /// <summary>
        /// Steps by one on SpeedStep or Speed depending on the mode; m_Button_SpeedUp_Click below
        /// does the same upward.
        /// </summary>
        private void m_Button_SpeedDown_Click(object sender, EventArgs e)
        {
            if(m_RealeFahrstufen) {
                SpeedStep--;
            }
            else {
                Speed--;
            }
        }

        private void m_Button_SpeedUp_Click(object sender, EventArgs e)
        {
            if(m_RealeFahrstufen) {
                SpeedStep++;
            }
            else {
                Speed++;
            }
        }


        private void m_ScrollBar_Speed_ValueChanged(object sender, EventArgs e)
        {

        }

        private void m_ScrollBar_Speed_Validated(object sender, EventArgs e)
        {

        }

        private void m_ScrollBar_Speed_Validating(object sender, CancelEventArgs e)
        {

        }
        #endregion
    }
}
#pragma warning restore 1591
#pragma warning restore 0067
