/*
 * Shows up to five track-plan planes in one tool window, builds each plane's pieces from an INI
 * file, and lets the user switch accessories or pick a route between two pieces. Init loads a
 * plane into its panel and links each piece to the switching article, S88 contact, switch or
 * direct address found in CGControl's lists. It caches the result per plane and scale. Left clicks
 * on plain track choose a start and a target, and right clicks add waypoints. SucheFahrwege runs
 * the depth-first GetWayFromHere, filters and sorts the routes, Redraw_Way and ClearWay mark them
 * through shared route fields, and SetWay turns the selected route into article states.
 */
#region using

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Ralranor.Io;
using Ralranor.Log;

using ECoSObj;
using ECoSCom;
using ECoSControl;
using ECoSControlGui;

#endregion

namespace ElbeVel
{
      public class GleisplanForm : System.Windows.Forms.Form
      {
#region Attributes

            /// <summary>
            /// Handed to every GleisplanControl and used to record exceptions raised during the
            /// route search.
            /// </summary>
            private Ralranor.Log.ILogger m_Logger;

            /// <summary>
            /// Folder holding the gleisp_N.ini files that describe the planes; GetFilename combines
            /// it with the one-based file name.
            /// </summary>
            private string m_DataDirectoryGleisplan;
            /// <summary>
            /// Image folder passed to each GleisplanControl and to the state selection dialog.
            /// </summary>
            private string m_DataDirectoryGleisplanBilder;

            /// <summary>
            /// Zero-based number of this window. It is part of every configuration key, so several
            /// windows keep separate settings, and it appears one-based in the title.
            /// </summary>
            private int m_FormIndex;

            /// <summary>
            /// Designer container released in Dispose; it is only disposed when it is not null.
            /// </summary>
            private System.ComponentModel.Container components = null;

            /// <summary>
            /// Settings store read in the constructor and on plane changes, and written on move,
            /// resize, scale change and plane change.
            /// </summary>
            private Konfiguration m_KonfigWindows = null;

            /// <summary>
            /// Supplies the S88, switch and switching article lists that Init searches by ID, and
            /// the command channel used for pieces with a direct address.
            /// </summary>
            private CGControl m_ECoSControl;

            /// <summary>
            /// Vertical offset added to the form and piece location when the state selection dialog
            /// is placed.
            /// </summary>
            private int m_DeltaY;

            private System.Windows.Forms.ToolBar m_ToolBar;
            /// <summary>
            /// One panel per plane; Init shows only the selected one, and the hidden panels keep
            /// their pieces so switching back needs no reload.
            /// </summary>
            private System.Windows.Forms.Panel m_Panel1;
            /// <summary>
            /// Plane selector buttons; Init draws the selected one in standard style and the others
            /// flat.
            /// </summary>
            private System.Windows.Forms.Button m_Button_Plan1;
            private System.Windows.Forms.Button m_Button_Plan2;
            private System.Windows.Forms.Button m_Button_Plan3;
            private System.Windows.Forms.Button m_Button_Plan4;
            private System.Windows.Forms.Button m_Button_Plan5;
            /// <summary>
            /// One list of loaded pieces per plane, indexed 0 to 4 like the panels. A slot stays
            /// null until Init adds the first piece for that plane.
            /// </summary>
            private System.Collections.ArrayList[] m_Objects = new ArrayList[5];
            /// <summary>
            /// Plane currently shown (0 to 4); GetNextObject and the scale handler act on this
            /// plane only.
            /// </summary>
            private int m_PlanIndex;
            /// <summary>
            /// Zoom in percent for the current plane; at 100 the INI coordinates are used
            /// unchanged.
            /// </summary>
            private int m_Scale;
            /// <summary>
            /// Scale at which each plane's panel was last built; Init rebuilds a plane when this
            /// differs from m_Scale.
            /// </summary>
            private int[] m_ScaleAkt = new int[5];
            /// <summary>
            /// Whether each plane has been built at least once since the form was created.
            /// </summary>
            private bool[] m_Initialized = new bool[5];
            /// <summary>
            /// Holds the scale percentages as text; the change handler parses the chosen text as a
            /// whole number.
            /// </summary>
            private System.Windows.Forms.ComboBox m_ComboBox_Scale;
            private System.Windows.Forms.Panel m_Panel2;
            private System.Windows.Forms.Panel m_Panel3;
            private System.Windows.Forms.Panel m_Panel4;
            private System.Windows.Forms.Panel m_Panel5;

            /// <summary>
            /// Start piece set by the first left click on plain track; null while no route
            /// selection is in progress.
            /// </summary>
            private GleisplanControl m_FahrwegEx_Start = null;
            /// <summary>
            /// Target piece set by the second left click; once it is set, the next left click
            /// starts a new selection.
            /// </summary>
            private GleisplanControl m_FahrwegEx_Ziel = null;
            /// <summary>
            /// Pieces added by right clicks between choosing start and target; every route kept by
            /// SucheFahrwege contains all of them.
            /// </summary>
            private ArrayList m_FahrwegEx_WayPoints = new ArrayList();
            /// <summary>
            /// Shows the selected candidate as one-based position and count, for example "2/5".
            /// </summary>
            private System.Windows.Forms.Label m_Label_Way;
            private System.Windows.Forms.Button m_Button_Prev;
            private System.Windows.Forms.Button m_Button_Next;

            /// <summary>
            /// Candidate routes, each an ArrayList of GPWayObject running from start to target.
            /// SucheFahrwege stores them shortest first, and SetFahrwegEx puts a one-piece route
            /// here for a freshly chosen start.
            /// </summary>
            private ArrayList m_ObjectsInWay = null;

            /// <summary>
            /// Number of candidates that Prev and Next can step through.
            /// </summary>
            private int m_WayCount = 0;
            /// <summary>
            /// Selected candidate, or -1 when there is none.
            /// </summary>
            private int m_WayIndex = -1;

            private System.Windows.Forms.Button m_Button_SetWay;
            private System.Windows.Forms.Button m_Button_Clear;

            /// <summary>
            /// Candidate whose marks are currently on screen, or -1 when nothing is marked.
            /// Redraw_Way compares it with m_WayIndex to skip repainting, and callers set it to -1
            /// to force a redraw.
            /// </summary>
            private int m_WayIndex_Old = -1;
#endregion
#region P / E / M

            /// <summary>
            /// Gives the per-plane lists, recreating the five-slot array when the field has been
            /// set to null.
            /// </summary>
            private System.Collections.ArrayList[] Objects
            {
                  get
                  {
                        if (this.m_Objects == null)
                              this.m_Objects = new ArrayList[5];

                        return this.m_Objects;
                  }
            }

            public delegate void OnStatusBarInfoEvent(string infoText);

            /// <summary>
            /// Re-raises the status text of every loaded piece, so the owner only has to subscribe
            /// here rather than to each piece.
            /// </summary>
            public event OnStatusBarInfoEvent OnStatusBarInfo;

            /// <summary>
            /// Forwards a piece's text only when there is a subscriber, since invoking an event
            /// with no handlers would throw.
            /// </summary>
            private void con_OnStatusBarInfo(string infoText)
            {
                  if (this.OnStatusBarInfo != null)
                        this.OnStatusBarInfo(infoText);
            }
#endregion
#region Constructor / Dispose / InitializeComponent

            /// <summary>
            /// Stores the inputs, reads the stored plane and that plane's scale, and selects the
            /// matching scale entry. Changing the selection raises SelectedIndexChanged, whose
            /// handler stores the scale and calls Init, so the first plane is built during
            /// construction.
            /// </summary>
            public GleisplanForm(Ralranor.Log.ILogger logger, string dataDirectoryGleisplan, string dataDirectoryGleisplanBilder, Konfiguration konfigWindows, ECoSControl.CGControl ecosControl, int index, int deltaY)
            {
                  this.m_Logger = logger;

                  this.m_DataDirectoryGleisplan = dataDirectoryGleisplan;
                  this.m_DataDirectoryGleisplanBilder = dataDirectoryGleisplanBilder;

                  // Controls must exist before the combo box is used below and before any handler
                  // can run.
                  InitializeComponent();

                  this.m_KonfigWindows = konfigWindows;
                  this.m_ECoSControl = ecosControl;
                  this.m_DeltaY = deltaY;
                  this.m_PlanIndex = 0;
                  this.m_FormIndex = index;

                  // Last plane shown by this window, key "Gleisplan_{form}_Index", for example
                  // "Gleisplan_0_Index" for the first window; defaults to plane 0.
                  this.m_PlanIndex = this.m_KonfigWindows.GetValueInt(string.Format("Gleisplan_{0}_Index", this.m_FormIndex), this.m_PlanIndex);

                  // Each plane keeps its own scale under "Gleisplan_{form}_Scale_{plane}",
                  // defaulting to 100.
                  this.m_Scale = this.m_KonfigWindows.GetValueInt(string.Format("Gleisplan_{0}_Scale_{1}", this.m_FormIndex, this.m_PlanIndex), 100);
                  // The combo items are text, so the stored number is searched as a string. A
                  // value not in the list selects the first entry, and the change handler then
                  // replaces m_Scale with that entry's value.
                  int index1 = this.m_ComboBox_Scale.Items.IndexOf(this.m_Scale.ToString());
                  if (index1 == -1) 
                        index1 = 0;

                  // The combo starts with no selection, so assigning an index here is a change and
                  // triggers the handler.
                  this.m_ComboBox_Scale.SelectedIndex = index1;
            }

            /// <summary>
            /// Releases the designer components before the base form cleanup when called from
            /// Dispose rather than a finalizer.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                  if (disposing)
                  {
                        if (components != null) 
                        {
                              components.Dispose();
                        }
                  }
                  base.Dispose(disposing);
            }

            /// <summary>
            /// Designer-built layout: every control takes position, size and text from the form's
            /// resources. The scale combo box receives eighteen entries from resource strings, and
            /// the buttons, combo box and the form's Move and Resize events are wired to the
            /// handlers below.
            /// </summary>
            private void InitializeComponent()
            {
                  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GleisplanForm));
                  this.m_ToolBar = new System.Windows.Forms.ToolBar();
                  this.m_Panel1 = new System.Windows.Forms.Panel();
                  this.m_Button_Plan1 = new System.Windows.Forms.Button();
                  this.m_Button_Plan2 = new System.Windows.Forms.Button();
                  this.m_Button_Plan3 = new System.Windows.Forms.Button();
                  this.m_Button_Plan4 = new System.Windows.Forms.Button();
                  this.m_Button_Plan5 = new System.Windows.Forms.Button();
                  this.m_ComboBox_Scale = new System.Windows.Forms.ComboBox();
                  this.m_Panel2 = new System.Windows.Forms.Panel();
                  this.m_Panel3 = new System.Windows.Forms.Panel();
                  this.m_Panel4 = new System.Windows.Forms.Panel();
                  this.m_Panel5 = new System.Windows.Forms.Panel();
                  this.m_Label_Way = new System.Windows.Forms.Label();
                  this.m_Button_Prev = new System.Windows.Forms.Button();
                  this.m_Button_Next = new System.Windows.Forms.Button();
                  this.m_Button_SetWay = new System.Windows.Forms.Button();
                  this.m_Button_Clear = new System.Windows.Forms.Button();
                  this.SuspendLayout();
                  // 
                  // m_ToolBar
                  // 
                  resources.ApplyResources(this.m_ToolBar, "m_ToolBar");
                  this.m_ToolBar.Name = "m_ToolBar";
                  // 
                  // m_Panel1
                  // 
                  this.m_Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
                  resources.ApplyResources(this.m_Panel1, "m_Panel1");
                  this.m_Panel1.Name = "m_Panel1";
                  // 
                  // m_Button_Plan1
                  // 
                  this.m_Button_Plan1.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Plan1, "m_Button_Plan1");
                  this.m_Button_Plan1.Name = "m_Button_Plan1";
                  this.m_Button_Plan1.Click += new System.EventHandler(this.m_Button_Plan1_Click);
                  // 
                  // m_Button_Plan2
                  // 
                  this.m_Button_Plan2.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Plan2, "m_Button_Plan2");
                  this.m_Button_Plan2.Name = "m_Button_Plan2";
                  this.m_Button_Plan2.Click += new System.EventHandler(this.m_Button_Plan2_Click);
                  // 
                  // m_Button_Plan3
                  // 
                  this.m_Button_Plan3.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Plan3, "m_Button_Plan3");
                  this.m_Button_Plan3.Name = "m_Button_Plan3";
                  this.m_Button_Plan3.Click += new System.EventHandler(this.m_Button_Plan3_Click);
                  // 
                  // m_Button_Plan4
                  // 
                  this.m_Button_Plan4.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Plan4, "m_Button_Plan4");
                  this.m_Button_Plan4.Name = "m_Button_Plan4";
                  this.m_Button_Plan4.Click += new System.EventHandler(this.m_Button_Plan4_Click);
                  // 
                  // m_Button_Plan5
                  // 
                  this.m_Button_Plan5.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Plan5, "m_Button_Plan5");
                  this.m_Button_Plan5.Name = "m_Button_Plan5";
                  this.m_Button_Plan5.Click += new System.EventHandler(this.m_Button_Plan5_Click);
                  // 
                  // m_ComboBox_Scale
                  // 
                  resources.ApplyResources(this.m_ComboBox_Scale, "m_ComboBox_Scale");
                  this.m_ComboBox_Scale.Items.AddRange(new object[] {
                                                                          resources.GetString("m_ComboBox_Scale.Items"),
                                                                          resources.GetString("m_ComboBox_Scale.Items1"),
                                                                          resources.GetString("m_ComboBox_Scale.Items2"),
                                                                          resources.GetString("m_ComboBox_Scale.Items3"),
                                                                          resources.GetString("m_ComboBox_Scale.Items4"),
                                                                          resources.GetString("m_ComboBox_Scale.Items5"),
                                                                          resources.GetString("m_ComboBox_Scale.Items6"),
                                                                          resources.GetString("m_ComboBox_Scale.Items7"),
                                                                          resources.GetString("m_ComboBox_Scale.Items8"),
                                                                          resources.GetString("m_ComboBox_Scale.Items9"),
                                                                          resources.GetString("m_ComboBox_Scale.Items10"),
                                                                          resources.GetString("m_ComboBox_Scale.Items11"),
                                                                          resources.GetString("m_ComboBox_Scale.Items12"),
                                                                          resources.GetString("m_ComboBox_Scale.Items13"),
                                                                          resources.GetString("m_ComboBox_Scale.Items14"),
                                                                          resources.GetString("m_ComboBox_Scale.Items15"),
                                                                          resources.GetString("m_ComboBox_Scale.Items16"),
                                                                          resources.GetString("m_ComboBox_Scale.Items17")});
                  this.m_ComboBox_Scale.Name = "m_ComboBox_Scale";
                  this.m_ComboBox_Scale.SelectedIndexChanged += new System.EventHandler(this.m_ComboBox_Scale_SelectedIndexChanged);
                  // 
                  // m_Panel2
                  // 
                  this.m_Panel2.BackColor = System.Drawing.Color.WhiteSmoke;
                  resources.ApplyResources(this.m_Panel2, "m_Panel2");
                  this.m_Panel2.Name = "m_Panel2";
                  // 
                  // m_Panel3
                  // 
                  this.m_Panel3.BackColor = System.Drawing.Color.WhiteSmoke;
                  resources.ApplyResources(this.m_Panel3, "m_Panel3");
                  this.m_Panel3.Name = "m_Panel3";
                  // 
                  // m_Panel4
                  // 
                  this.m_Panel4.BackColor = System.Drawing.Color.WhiteSmoke;
                  resources.ApplyResources(this.m_Panel4, "m_Panel4");
                  this.m_Panel4.Name = "m_Panel4";
                  // 
                  // m_Panel5
                  // 
                  this.m_Panel5.BackColor = System.Drawing.Color.WhiteSmoke;
                  resources.ApplyResources(this.m_Panel5, "m_Panel5");
                  this.m_Panel5.Name = "m_Panel5";
                  // 
                  // m_Label_Way
                  // 
                  this.m_Label_Way.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Label_Way, "m_Label_Way");
                  this.m_Label_Way.Name = "m_Label_Way";
                  // 
                  // m_Button_Prev
                  // 
                  this.m_Button_Prev.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Prev, "m_Button_Prev");
                  this.m_Button_Prev.Name = "m_Button_Prev";
                  this.m_Button_Prev.Click += new System.EventHandler(this.m_Button_Prev_Click);
                  // 
                  // m_Button_Next
                  // 
                  this.m_Button_Next.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Next, "m_Button_Next");
                  this.m_Button_Next.Name = "m_Button_Next";
                  this.m_Button_Next.Click += new System.EventHandler(this.m_Button_Next_Click);
                  // 
                  // m_Button_SetWay
                  // 
                  this.m_Button_SetWay.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_SetWay, "m_Button_SetWay");
                  this.m_Button_SetWay.Name = "m_Button_SetWay";
                  this.m_Button_SetWay.Click += new System.EventHandler(this.m_Button_SetWay_Click);
                  // 
                  // m_Button_Clear
                  // 
                  this.m_Button_Clear.ForeColor = System.Drawing.Color.Black;
                  resources.ApplyResources(this.m_Button_Clear, "m_Button_Clear");
                  this.m_Button_Clear.Name = "m_Button_Clear";
                  this.m_Button_Clear.Click += new System.EventHandler(this.m_Button_Clear_Click);
                  // 
                  // GleisplanForm
                  // 
                  resources.ApplyResources(this, "$this");
                  this.BackColor = System.Drawing.SystemColors.Control;
                  this.ControlBox = false;
                  this.Controls.Add(this.m_Button_Clear);
                  this.Controls.Add(this.m_Button_SetWay);
                  this.Controls.Add(this.m_Button_Next);
                  this.Controls.Add(this.m_Button_Prev);
                  this.Controls.Add(this.m_Label_Way);
                  this.Controls.Add(this.m_Panel5);
                  this.Controls.Add(this.m_Panel4);
                  this.Controls.Add(this.m_Panel3);
                  this.Controls.Add(this.m_Panel2);
                  this.Controls.Add(this.m_ComboBox_Scale);
                  this.Controls.Add(this.m_Button_Plan5);
                  this.Controls.Add(this.m_Button_Plan4);
                  this.Controls.Add(this.m_Button_Plan3);
                  this.Controls.Add(this.m_Button_Plan2);
                  this.Controls.Add(this.m_Button_Plan1);
                  this.Controls.Add(this.m_Panel1);
                  this.Controls.Add(this.m_ToolBar);
                  this.ForeColor = System.Drawing.Color.Transparent;
                  this.MaximizeBox = false;
                  this.Name = "GleisplanForm";
                  this.ShowInTaskbar = false;
                  this.TopMost = true;
                  this.Move += new System.EventHandler(this.GleisplanForm_Move);
                  this.Resize += new System.EventHandler(this.GleisplanForm_Resize);
                  this.ResumeLayout(false);

            }
#endregion

            /// <summary>
            /// Computes a panel size for plane index from its pieces' X and Y values: each maximum
            /// is increased by 2, multiplied by 25 and raised to at least 300. For example, a
            /// largest X of 20 gives (20+2)*25 = 550, and a largest X of 8 gives 250, which becomes
            /// 300. The plane's list must already have been created by Init, because iterating a
            /// null slot throws.
            /// </summary>
            public System.Drawing.Size GetSize(int index)
            {
                  int maxX = 0;
                  int maxY = 0;

                  foreach (GleisplanControl con in this.Objects[index]) 
                  {
                        if (con.X > maxX)
                              maxX = con.X;

                        if (con.Y > maxY)
                              maxY = con.Y;
                  }
                  // The extra 2 units leave room beyond the furthest piece before the factor 25 is
                  // applied.
                  maxX += 2;
                  maxX *= 25;
                  maxY += 2;
                  maxY *= 25;

                  // Lower bound so that an empty or small plane still gets a 300 by 300 area.
                  if (maxX < 300)
                        maxX = 300;

                  if (maxY < 300)
                        maxY = 300;

                  return new System.Drawing.Size(maxX, maxY);
            }

            /// <summary>
            /// Builds one piece at the current scale, connects its status text to OnStatusBarInfo
            /// and adds it to the panel. Mouse presses and releases on its picture go to
            /// Item_MouseDown and Item_MouseUp, which cast the picture's Parent back to the piece.
            /// </summary>
            private GleisplanControl CreateObject(System.Windows.Forms.Panel panel, int id, int type, System.Drawing.RotateFlipType rotateFlip, int x, int y, ECoSSchaltartikel schaltartikel, bool schaltartikelInvers_01, bool schaltartikelInvers_23, ECoSS88 s88, int s88Port, ECoSSchalter schalter, string textLine, int textSize, System.Drawing.Color textColor, System.Drawing.Color textBackColor, string direktAdresse)
            {
                  GleisplanControl con = new GleisplanControl(this.m_Logger, panel.BackColor, this.m_DataDirectoryGleisplanBilder, id, type, rotateFlip, x, y, schaltartikel, schaltartikelInvers_01, schaltartikelInvers_23, s88, s88Port, schalter, textLine, textSize, textColor, textBackColor, direktAdresse, this.m_Scale, false);
                  con.OnStatusBarInfo += new GleisplanControl.OnStatusBarInfoEvent(this.con_OnStatusBarInfo);
                  panel.Controls.Add(con);

                  con.Picture.MouseDown += new MouseEventHandler(this.Item_MouseDown);
                  con.Picture.MouseUp += new MouseEventHandler(this.Item_MouseUp);

                  return con;
            }

            /// <summary>
            /// Plane indices are zero-based but file names are one-based, so index 0 maps to
            /// gleisp_1.ini in the plan folder.
            /// </summary>
            private string GetFilename(int index)
            {
                  return System.IO.Path.Combine(this.m_DataDirectoryGleisplan, string.Format("gleisp_{0}.ini", index + 1));
            }

            /// <summary>
            /// Shows plane index (0 to 4). When the plane was never built, or was built at another
            /// scale, it first rebuilds the plane's panel from its INI file. Any route selection is
            /// dropped before that, because its marks and pieces belong to the plane being left or
            /// rebuilt. Returns true whenever it completes; parse errors in the INI data propagate
            /// to the caller.
            /// </summary>
            private bool Init(int index)
            {
                  System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                  // Runs before the reset below so the marks of the candidate on screen are
                  // removed while m_WayIndex_Old still names it.
                  ClearWay(this.m_WayIndex_Old);

                  this.m_FahrwegEx_Start = null;
                  this.m_FahrwegEx_Ziel = null;
                  this.m_FahrwegEx_WayPoints = new ArrayList();

                  this.m_WayIndex_Old = -1;
                  this.m_WayCount = 0;
                  this.m_WayIndex = -1;
                  this.m_Label_Way.Text = "";

                  // Title shows window and plane one-based, so window 0 on plane 2 fills the
                  // localized pattern with 1 and 3.
                  this.Text = string.Format(ECosMisc.Localization.GetString("Gleisplan {0} Ebene {1}"), this.m_FormIndex + 1, index + 1);

                  // Remembered so that the constructor reopens this plane next time.
                  this.m_KonfigWindows.SetValue(string.Format("Gleisplan_{0}_Index", this.m_FormIndex), index);

                  System.Windows.Forms.Panel panel = null;

                  // Panels map one-to-one to planes 0 to 4; any other index leaves panel null and
                  // the background assignment below throws.
                  switch (index)
                  {
                        case 0:
                              panel = this.m_Panel1;
                              break;
                        case 1:
                              panel = this.m_Panel2;
                              break;
                        case 2:
                              panel = this.m_Panel3;
                              break;
                        case 3:
                              panel = this.m_Panel4;
                              break;
                        case 4:
                              panel = this.m_Panel5;
                              break;
                  }

                  // Background colour per plane is stored as an ARGB integer under
                  // "GP{n}BackColor" with n one-based, defaulting to 245,245,245. It is applied on
                  // every call, even when the panel is not rebuilt.
                  System.Drawing.Color color = System.Drawing.Color.FromArgb(this.m_KonfigWindows.GetValueInt(string.Format("GP{0}BackColor", index + 1), System.Drawing.Color.FromArgb(245, 245, 245).ToArgb()));
                  panel.BackColor = color;

                  // Rebuild only on first use or after a scale change; otherwise the existing
                  // pieces are shown again as they are.
                  if (!this.m_Initialized[index] || (this.m_Scale != this.m_ScaleAkt[index]))
                  {
                        // Removes the old piece controls so that a rebuild at a new scale does not
                        // leave the previous pieces on the panel.
                        panel.Controls.Clear();

                        string filename = this.GetFilename(index);
                        // Without the INI file the plane stays empty, but it is still recorded as
                        // built at the current scale.
                        if (System.IO.File.Exists(filename))
                        {
                              IniReader ini = new IniReader(filename, false);

                              // Section "Allgemein" key "Anzahl" gives the number of sections
                              // Object_0 to Object_{n-1}. Every numeric value is read with
                              // int.Parse, so a non-numeric entry throws out of Init.
                              int cnt = int.Parse(ini.GetKey("Allgemein", "Anzahl", "0"));
                              for (int i = 0; i < cnt; i++)
                              {
                                    int id = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "ID", "0"));
                                    int type = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "TYPE", "0"));
                                    int x = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "X", "0"));
                                    int y = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "Y", "0"));
                                    // Orientation is stored as the numeric RotateFlipType value
                                    // and cast without a range check; ConvertDirection reports
                                    // values it does not know.
                                    System.Drawing.RotateFlipType rotateFlip = (System.Drawing.RotateFlipType)int.Parse(ini.GetKey(string.Format("Object_{0}", i), "ROTATEFLIP", "0"));
                                    int schaltartikelID = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "SCHALTARTIKELID", "-1"));
                                    // INVERS is a bit set: bit 0 sets the _01 flag and bit 1 sets
                                    // the _23 flag, so 3 sets both and 2 sets only the second.
                                    // SetWay uses these flags to flip the same bits of a state.
                                    int schaltartikelInvers = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "INVERS", "0"));
                                    bool schaltartikelInvers_01 = ((schaltartikelInvers & 1) != 0);
                                    bool schaltartikelInvers_23 = ((schaltartikelInvers & 2) != 0);
                                    // IDs of -1 mean no link. Each ID is later matched against the
                                    // ID of entries in CGControl's lists, except the direct
                                    // address, which is an array index.
                                    int direktAdresseID = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "DIREKTADRESSEID", "-1"));
                                    int s88ID = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "S88ID", "-1"));
                                    int s88Port = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "S88PORT", "0"));
                                    int schalterID = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "SCHALTERID", "-1"));
                                    string text = ini.GetKey(string.Format("Object_{0}", i), "TEXT", "");
                                    int textSize = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "TEXTSIZE", "8"));

                                    // Colours are stored as ARGB integers; the defaults give black
                                    // text on a white background.
                                    int txtColI = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "TEXTCOLOR", System.Drawing.Color.Black.ToArgb().ToString()));
                                    System.Drawing.Color textColor = System.Drawing.Color.FromArgb(txtColI);
                                    int txtBckColI = int.Parse(ini.GetKey(string.Format("Object_{0}", i), "TEXTBACKCOLOR", System.Drawing.Color.White.ToArgb().ToString()));
                                    System.Drawing.Color textBackColor = System.Drawing.Color.FromArgb(txtBckColI);

                                    // INI coordinates are at 100 percent and are scaled with
                                    // decimal arithmetic and Math.Round, which rounds halves to
                                    // even. For example, x 40 at scale 150 gives 60, and x 5 at
                                    // scale 50 gives 2.5, which rounds to 2.
                                    if (this.m_Scale != 100)
                                    {
                                          x = (int)Math.Round(((decimal)x / 100) * this.m_Scale);
                                          y = (int)Math.Round(((decimal)y / 100) * this.m_Scale);
                                    }

                                    string direktAdresse = "";

                                    ECoSSchaltartikel schaltartikel = null;
                                    ECoSS88 s88 = null;
                                    ECoSSchalter schalter = null;

                                    // Looks up the description of the piece type. A type without
                                    // one is skipped entirely, so it appears neither on the panel
                                    // nor in the plane list.
                                    GPObject obj = ECoSSchaltartikel.GetObject(type);
                                    if (obj != null)
                                    {
                                          // Types without states can only be linked to an S88
                                          // contact and a switch; the article ID and the direct
                                          // address are ignored for them.
                                          if (obj.States == null)
                                          {
                                                if (s88ID != -1) 
                                                {
                                                      // Linear search by ID where the first match wins. If
                                                      // no entry has the ID, the reference stays null and
                                                      // the piece is created without that link.
                                                      foreach (ECoSS88 cand in this.m_ECoSControl.ECoSS88List)
                                                      {
                                                            if (cand.ID == s88ID) 
                                                            {
                                                                  s88 = cand;
                                                                  break;
                                                            }
                                                      }
                                                }
                                                if (schalterID != -1) 
                                                {
                                                      foreach (ECoSSchalter cand in this.m_ECoSControl.ECoSSchalterList)
                                                      {
                                                            if (cand.ID == schalterID) 
                                                            {
                                                                  schalter = cand;
                                                                  break;
                                                            }
                                                      }
                                                }
                                          }
                                          else
                                          {
                                                // Types with states get their article, switch, S88
                                                // contact and direct address. The S88 search is
                                                // repeated in several branches below, and every
                                                // repetition assigns the same first match, so the
                                                // outcome depends only on s88ID.
                                                if (schaltartikelID != -1) 
                                                {
                                                      foreach (ECoSSchaltartikel cand in this.m_ECoSControl.ECoSSchaltartikelList)
                                                      {
                                                            if (cand.ID == schaltartikelID) 
                                                            {
                                                                  schaltartikel = cand;
                                                                  break;
                                                            }
                                                      }

                                                      if (s88ID != -1) 
                                                      {
                                                            foreach (ECoSS88 cand in this.m_ECoSControl.ECoSS88List)
                                                            {
                                                                  if (cand.ID == s88ID) 
                                                                  {
                                                                        s88 = cand;
                                                                        break;
                                                                  }
                                                            }
                                                      }
                                                }
                                                if (schalterID != -1) 
                                                {
                                                      foreach (ECoSSchalter cand in this.m_ECoSControl.ECoSSchalterList)
                                                      {
                                                            if (cand.ID == schalterID) 
                                                            {
                                                                  schalter = cand;
                                                                  break;
                                                            }
                                                      }

                                                      if (s88ID != -1) 
                                                      {
                                                            foreach (ECoSS88 cand in this.m_ECoSControl.ECoSS88List)
                                                            {
                                                                  if (cand.ID == s88ID) 
                                                                  {
                                                                        s88 = cand;
                                                                        break;
                                                                  }
                                                            }
                                                      }
                                                }

                                                if (s88ID != -1) 
                                                {
                                                      foreach (ECoSS88 cand in this.m_ECoSControl.ECoSS88List)
                                                      {
                                                            if (cand.ID == s88ID) 
                                                            {
                                                                  s88 = cand;
                                                                  break;
                                                            }
                                                      }
                                                }

                                                // DIREKTADRESSEID indexes the ECoS_Direct_Adresses
                                                // table. A non-empty address makes a click send a
                                                // direct switch command instead of changing an
                                                // article.
                                                if (direktAdresseID != -1)
                                                      direktAdresse = ECoSCom.Const.ECoS_Direct_Adresses[direktAdresseID];
                                          }

                                          // Created only when the plane's first piece is added, so
                                          // a plane without pieces keeps a null slot.
                                          if (this.Objects[index] == null)
                                                this.Objects[index] = new ArrayList();

                                          this.Objects[index].Add(this.CreateObject(panel, id, type, rotateFlip, x, y, schaltartikel, schaltartikelInvers_01, schaltartikelInvers_23, s88, s88Port, schalter, text, textSize, textColor, textBackColor, direktAdresse));
                                    }
                              }
                        }

                        // Recording the scale here lets later calls at the same scale skip the
                        // reload.
                        this.m_Initialized[index] = true;
                        this.m_ScaleAkt[index] = this.m_Scale;
                  }

                  // Only the selected plane's panel is visible; the other panels keep their pieces
                  // for the next switch.
                  this.m_Panel1.Visible = (index == 0);
                  this.m_Panel2.Visible = (index == 1);
                  this.m_Panel3.Visible = (index == 2);
                  this.m_Panel4.Visible = (index == 3);
                  this.m_Panel5.Visible = (index == 4);

                  // The selected plane's button keeps the standard style and the others turn flat
                  // to show which plane is open.
                  this.m_Button_Plan1.FlatStyle = (index == 0 ? System.Windows.Forms.FlatStyle.Standard : System.Windows.Forms.FlatStyle.Flat) ;
                  this.m_Button_Plan2.FlatStyle = (index == 1 ? System.Windows.Forms.FlatStyle.Standard : System.Windows.Forms.FlatStyle.Flat);
                  this.m_Button_Plan3.FlatStyle = (index == 2 ? System.Windows.Forms.FlatStyle.Standard : System.Windows.Forms.FlatStyle.Flat);
                  this.m_Button_Plan4.FlatStyle = (index == 3 ? System.Windows.Forms.FlatStyle.Standard : System.Windows.Forms.FlatStyle.Flat);
                  this.m_Button_Plan5.FlatStyle = (index == 4 ? System.Windows.Forms.FlatStyle.Standard : System.Windows.Forms.FlatStyle.Flat);

                  System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                  return true;
            }

            /// <summary>
            /// Returns a free piece that touches control on side `to` in the current plane's panel.
            /// The sides are judged from the edge tests below: 1 left, 2 below, 3 right, 4 above.
            /// Pieces are scanned in panel order, and when controlFrom is given everything up to
            /// and including it is skipped. Passing the previous result therefore yields the next
            /// neighbour on the same side, and null means there are no more.
            /// </summary>
            private GleisplanControl GetNextObject(GleisplanControl control, GleisplanControl controlFrom, int to)
            {
                  System.Windows.Forms.Control.ControlCollection controls = null;

                  // The search only sees the panel of m_PlanIndex, so it matches the plane that
                  // Init showed last.
                  switch(this.m_PlanIndex)
                  {
                        case 0:
                              controls = this.m_Panel1.Controls;
                              break;
                        case 1:
                              controls = this.m_Panel2.Controls;
                              break;
                        case 2:
                              controls = this.m_Panel3.Controls;
                              break;
                        case 3:
                              controls = this.m_Panel4.Controls;
                              break;
                        case 4:
                              controls = this.m_Panel5.Controls;
                              break;
                  }

                  bool ok = false;
                  bool okPos = false;
                  bool findDirField = true;
                  bool findInLine;

                  while (true)
                  {
                        findInLine = false;
                        foreach (object obj in controls)
                        {
                              // Until controlFrom has been passed, entries are only compared with
                              // it and never tested as neighbours.
                              if (controlFrom != null && !findInLine)
                              {
                                    if (obj == controlFrom)
                                          findInLine = true;
                              }
                              else if (obj is GleisplanControl)
                              {
                                    GleisplanControl con = (GleisplanControl)obj;
                                    // The piece itself and pieces whose IsFree is false are never
                                    // returned.
                                    if ((con != control) && (con.IsFree))
                                    {
                                          // Edges must meet exactly in pixels. For side 1, con's
                                          // right edge must equal control's left edge; for 2,
                                          // con's top must equal control's bottom; for 3, con's
                                          // left must equal control's right; for 4, con's bottom
                                          // must equal control's top.
                                          if (to == 1)
                                                ok = (con.X + con.Width == control.X);
                                          else if (to == 2)
                                                ok = (con.Y == control.Y + control.Height);
                                          else if (to == 3)
                                                ok = (con.X == control.X + control.Width);
                                          else if (to == 4)
                                                ok = (con.Y + con.Height == control.Y);

                                          if (ok)
                                          {
                                                if (!findDirField)
                                                {
                                                      if ((to == 1) || (to == 3))
                                                            okPos = ((control.Y >= con.Y && control.Y + control.Height <= con.Y + con.Height)
                                                                  || (con.Y >= control.Y && !(con.Y + con.Height > control.Y + control.Height)));
                                                      else if ((to == 2) || (to == 4))
                                                            okPos = ((control.X >= con.X && control.X + control.Width <= con.X + con.Width)
                                                                  || (con.X >= control.X && !(con.X + con.Width > control.X + control.Width)));
                                                }
                                                else
                                                {
                                                      // Besides touching, the pieces must share a stretch
                                                      // of the other axis. For sides 1 and 3, found is the
                                                      // vertical overlap, and for sides 2 and 4 it is the
                                                      // horizontal overlap.
                                                      int found = 0;
                                                      if ((to == 1) || (to == 3))
                                                      {
                                                            if (control.Y >= con.Y && control.Y <= con.Y + con.Height)
                                                                  found = con.Y + con.Height - control.Y;
                                                            else if (con.Y >= control.Y && con.Y <= control.Y + control.Height)
                                                                  found = control.Y + control.Height - con.Y;

                                                            // The shared stretch must be at least 10 percent of
                                                            // the scale. At scale 100, a control at Y 50 with
                                                            // height 25 and a con at Y 60 share 75-60 = 15
                                                            // pixels, which passes the limit of 10; at scale 200
                                                            // the limit is 20 and they would not match.
                                                            okPos = ((decimal)found >= (decimal)0.1 * this.m_Scale);
                                                      }
                                                      else if ((to == 2) || (to == 4))
                                                      {
                                                            if (control.X >= con.X && control.X <= con.X + con.Width)
                                                                  found = con.X + con.Width - control.X;
                                                            else if (con.X >= control.X && con.X <= control.X + control.Width)
                                                                  found = control.X + control.Width - con.X;

                                                            okPos = ((decimal)found >= (decimal)0.1 * this.m_Scale);
                                                      }
                                                }

                                                // The first piece in panel order that passes both
                                                // tests is returned.
                                                if (ok && okPos)
                                                      return (GleisplanControl)con;
                                          }
                                    }
                              }
                        }
                        if (findDirField)
                              break;
                        else
                              findDirField = true;
                  }
                  return null;
            }

            /// <summary>
            /// Maps a side number from a piece type's unrotated description to the side it faces on
            /// screen after the piece's rotation and flip. For example, with Rotate90FlipNone the
            /// unrotated side 1 becomes 4 and side 2 becomes 1. Side numbers other than 1 to 4 come
            /// back unchanged.
            /// </summary>
            private int ConvertDirection(int original, System.Drawing.RotateFlipType rotateFlip)
            {
                  // The eight cases cover every distinct RotateFlipType value, because the
                  // remaining enum names share these values. The default branch is therefore only
                  // reached for an out-of-range number read from the INI, and it shows a message
                  // box and keeps the side as it is.
                  switch (rotateFlip)
                  {
                        case System.Drawing.RotateFlipType.Rotate90FlipNone:
                              if (original == 1)
                                    return 4;
                              else if (original == 2)
                                    return 1;
                              else if (original == 3)
                                    return 2;
                              else if (original == 4)
                                    return 3;
                              break;
                        case System.Drawing.RotateFlipType.Rotate90FlipX:
                              if (original == 1)
                                    return 4;
                              else if (original == 2)
                                    return 3;
                              else if (original == 3)
                                    return 2;
                              else if (original == 4)
                                    return 1;
                              break;

                        case System.Drawing.RotateFlipType.Rotate270FlipNone:
                              if (original == 1)
                                    return 2;
                              else if (original == 2)
                                    return 3;
                              else if (original == 3)
                                    return 4;
                              else if (original == 4)
                                    return 1;
                              break;
                        case System.Drawing.RotateFlipType.Rotate270FlipX:
                              if (original == 1)
                                    return 2;
                              else if (original == 2)
                                    return 1;
                              else if (original == 3)
                                    return 4;
                              else if (original == 4)
                                    return 3;
                              break;

                        // No rotation and no flip leaves every side where it is.
                        case System.Drawing.RotateFlipType.RotateNoneFlipNone:
                              if (original == 1)
                                    return 1;
                              else if (original == 2)
                                    return 2;
                              else if (original == 3)
                                    return 3;
                              else if (original == 4)
                                    return 4;
                              break;
                        // A horizontal mirror swaps left and right (1 and 3) and keeps below and
                        // above.
                        case System.Drawing.RotateFlipType.RotateNoneFlipX:
                              if (original == 1)
                                    return 3;
                              else if (original == 2)
                                    return 2;
                              else if (original == 3)
                                    return 1;
                              else if (original == 4)
                                    return 4;
                              break;

                        // A half turn swaps each side with its opposite: 1 with 3 and 2 with 4.
                        case System.Drawing.RotateFlipType.Rotate180FlipNone:
                              if (original == 1)
                                    return 3;
                              else if (original == 2)
                                    return 4;
                              else if (original == 3)
                                    return 1;
                              else if (original == 4)
                                    return 2;
                              break;
                        case System.Drawing.RotateFlipType.Rotate180FlipX:
                              if (original == 1)
                                    return 1;
                              else if (original == 2)
                                    return 4;
                              else if (original == 3)
                                    return 3;
                              else if (original == 4)
                                    return 2;
                              break;

                        default:
                              System.Windows.Forms.MessageBox.Show("Problem mit RotateFlip");
                              break;
                  }

                  return original;
            }

            /// <summary>
            /// Reports whether any collected route contains a piece with the target's ID, at any
            /// position in that route. A null or empty collection gives false.
            /// </summary>
            private bool AnyWayOk(ArrayList objectsInWay, GleisplanControl controlToFound)
            {
                  bool ok = true;

                  ok = ok && (objectsInWay != null);
                  ok = ok && (objectsInWay.Count > 0);
                  if (ok)
                  {
                        foreach (object obj in objectsInWay)
                              foreach (GPWayObject cand in (ArrayList)obj)
                                    if (cand.Control.ID == controlToFound.ID)
                                          return true;

                        ok = false;
                  }
                  return ok;
            }

            /// <summary>
            /// Depth-first search from control, entered through side `from`, where 0 marks the
            /// start piece and allows every way. The piece is appended to the newest route, and
            /// every exit allowed by the entry side is tried. On each exit, every touching free
            /// piece is entered from the facing side. Branches after the first copy the route
            /// prefix into a new list, and dead ends are trimmed back to that prefix. The result is
            /// AnyWayOk over all routes gathered so far.
            /// </summary>
            private bool GetWayFromHere(GleisplanControl control, int from, GleisplanControl controlToFound, ArrayList objectsInWay, int objectsInWayIndex)
            {
                  // The number of routes on entry is remembered because route objectsInWayCount-1
                  // is the one this call extends, and it is the source of every branch copy made
                  // below.
                  int objectsInWayCount = objectsInWay.Count;
                  int objectsInWayInCount = 0;

                  if (objectsInWay.Count > objectsInWayIndex)
                        objectsInWayInCount = ((ArrayList)objectsInWay[objectsInWayIndex]).Count;

                  GleisplanControl gpcPrior = null;

                  bool found = false;

                  GPObject gpObject = ECoSSchaltartikel.GetObject(control.Type);
                  // The very first call opens the first route. Later calls always extend the
                  // newest route, whatever index the caller passed.
                  if (objectsInWay.Count == 0)
                  {
                        objectsInWay.Add(new ArrayList());
                        objectsInWayIndex = 0;
                        objectsInWayCount = objectsInWay.Count;
                  }
                  else
                        objectsInWayIndex = objectsInWay.Count - 1;

                  ((ArrayList)objectsInWay[objectsInWayIndex]).Add(new GPWayObject(control, from));

                  // Prefix length including this piece, used for branch copies and for trimming.
                  // For example, in the third nested call the prefix holds the start piece and two
                  // more, so its length is 3.
                  objectsInWayInCount = ((ArrayList)objectsInWay[objectsInWayIndex]).Count;

                  GPWay[] gpWays = null;

                  // A type without a way table passes straight through, left to right and below to
                  // above, in both directions.
                  if (gpObject.Ways == null)
                  {
                        gpWays = new GPWay[]
                              {
                                    new GPWay(1, new int[]{3}),
                                    new GPWay(3, new int[]{1}),
    
                                    new GPWay(2, new int[]{4}),
                                    new GPWay(4, new int[]{2})
                              };
                  }
                  else if (gpObject.Ways != null && gpObject.Ways.Length > 0)
                  {
                        // Described ways are converted to screen sides with ConvertDirection, so a
                        // rotated or mirrored switch is searched along the branches as drawn.
                        gpWays = new GPWay[gpObject.Ways.Length];
                        for (int i = 0; i < gpWays.Length; i++)
                        {
                              gpWays[i] = new GPWay();
                              gpWays[i].From = ConvertDirection(gpObject.Ways[i].From, control.RotateFlip);
                              gpWays[i].To = new int[gpObject.Ways[i].To.Length];
                              for (int y = 0; y < gpWays[i].To.Length; y++)
                              {
                                    gpWays[i].To[y] = ConvertDirection(gpObject.Ways[i].To[y], control.RotateFlip);
                              }
                        }
                  }

                  if (gpWays.Length > 0)
                  {
                        foreach (GPWay gpw in gpWays)
                        {
                              // The start piece (from 0) may leave by any way; other pieces only
                              // by ways whose entry side equals the side through which they were
                              // entered.
                              if (from == 0 || from == gpw.From)
                              {
                                    if (gpw.To != null && gpw.To.Length > 0)
                                    {
                                          foreach (int to in gpw.To)
                                          {
                                                // Reset for each exit side so that neighbour
                                                // enumeration starts at the beginning of the panel.
                                                gpcPrior = null;
                                                while(true)
                                                {
                                                      GleisplanControl next = GetNextObject(control, gpcPrior, to);
                                                      if (next == null)
                                                            break;

                                                      // A second or later neighbour on the same side
                                                      // starts a new route by copying the prefix from the
                                                      // route this call extended, leaving the earlier
                                                      // branch intact.
                                                      if (gpcPrior != null)
                                                      {
                                                            objectsInWay.Add(new ArrayList());
                                                            for (int i = 0; i < objectsInWayInCount; i++)
                                                            {
                                                                  ((ArrayList)objectsInWay[objectsInWay.Count - 1]).Add(((ArrayList)objectsInWay[objectsInWayCount - 1])[i]);
                                                            }
                                                            objectsInWayIndex = objectsInWay.Count - 1;
                                                      }
                                                      gpcPrior = next;

                                                      // A piece already in the current route ends the
                                                      // search on this side, which keeps loops in the
                                                      // track plan from recursing forever.
                                                      if (((ArrayList)objectsInWay[objectsInWayIndex]).Count > 0)
                                                      {
                                                            bool foundInLast = false;
                                                            foreach (GPWayObject gpwo in (ArrayList)objectsInWay[objectsInWayIndex])
                                                                  if (gpwo.Control.ID == next.ID)
                                                                  {
                                                                        foundInLast = true;
                                                                        break;
                                                                  }
  
                                                            if (foundInLast)
                                                                  break;
                                                      }
                                                      
                                                      // The neighbour is entered through the side facing
                                                      // this piece, so leaving by side 3 (right) enters
                                                      // the next piece through side 1 (left), and so on.
                                                      int to2 = 0;
                                                      switch (to)
                                                      {
                                                            case 1:
                                                                  to2 = 3;
                                                                  break;
                                                            case 2:
                                                                  to2 = 4;
                                                                  break;
                                                            
                                                            case 3:
                                                                  to2 = 1;
                                                                  break;
                                                            case 4:
                                                                  to2 = 2;
                                                                  break;
                                                      }

                                                      // When the target is reached, it is appended with
                                                      // its entry side and the method returns at once, so
                                                      // the remaining exits of this piece are not explored
                                                      // in this call.
                                                      if (next == controlToFound)
                                                      {
                                                            ((ArrayList)objectsInWay[objectsInWayIndex]).Add(new GPWayObject(next, to2));
                                                            return true;
                                                      }
                                                      else
                                                      {
                                                            // The recursive call appends to the newest route,
                                                            // which at this point is the route holding this
                                                            // piece's prefix.
                                                            found = GetWayFromHere(next, to2, controlToFound, objectsInWay, objectsInWayIndex);
                                                            if (found)
                                                            {
                                                                  // After a success, the completed route stays in
                                                                  // place and a fresh copy of the prefix becomes the
                                                                  // newest route for the next alternative.
                                                                  objectsInWay.Add(new ArrayList());
                                                                  for (int i = 0; i < objectsInWayInCount; i++)
                                                                  {
                                                                        ((ArrayList)objectsInWay[objectsInWay.Count - 1]).Add(((ArrayList)objectsInWay[objectsInWayCount - 1])[i]);
                                                                  }

                                                                  objectsInWayIndex = objectsInWay.Count - 1;
                                                            }
                                                            else
                                                            {
                                                                  // After a dead end, the newest route is trimmed back
                                                                  // to the prefix so the next neighbour continues from
                                                                  // this piece.
                                                                  while (((ArrayList)objectsInWay[objectsInWay.Count - 1]).Count > objectsInWayInCount)
                                                                        ((ArrayList)objectsInWay[objectsInWay.Count - 1]).RemoveAt(objectsInWayInCount);

                                                                  objectsInWayIndex = objectsInWay.Count - 1;
                                                            }
                                                      }
                                                }
                                          }
                                    }
                              }
                        }
                  }

                  return AnyWayOk(objectsInWay, controlToFound);
            }

            /// <summary>
            /// Finds all routes from conStart to conZiel and keeps those that end at the target and
            /// contain every waypoint. They are stored in m_ObjectsInWay shortest first, and the
            /// first one is drawn. Returns false when either end is missing, both ends are the same
            /// piece, or no route remains. Exceptions are logged, not rethrown, and the wait cursor
            /// is reset in every case.
            /// </summary>
            private bool SucheFahrwege(GleisplanControl conStart, GleisplanControl conZiel, ArrayList wayPoints)
            {
                  bool ok = true;

                  try
                  {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        ok = ok && (conStart != null);
                        ok = ok && (conZiel != null);
                        ok = ok && (conStart != conZiel);

                        ArrayList objectsInWay = null;
                        int objectsInWayIndex = 0;

                        // Marks of whatever candidate is on screen are removed before the new
                        // search replaces the candidate list.
                        this.ClearWay(this.m_WayIndex_Old);
                        this.m_WayIndex_Old = -1;

                        if (ok)
                        {
                              objectsInWay = new ArrayList();
                              // The search starts at the start piece with entry side 0, so every
                              // way out of it is tried.
                              ok = ok && this.GetWayFromHere(conStart, 0, conZiel, objectsInWay, objectsInWayIndex);

                              if (ok)
                              {
                                    // Objekte löschen, die nicht am Ende enden
                                    bool foundex;
                                    // Drops routes that are empty or whose last piece is not the
                                    // target. After each removal the scan restarts, because
                                    // RemoveAt shifts the later indices; for example, [A,B,Z],
                                    // [A,C] and [A] leave only [A,B,Z] when Z is the target.
                                    do
                                    {
                                          foundex = false;
                                          for (int i = 0; i < objectsInWay.Count; i++)
                                          {
                                                if (objectsInWay[i] != null)
                                                {
                                                      if (((ArrayList)objectsInWay[i]).Count == 0)
                                                      {
                                                            objectsInWay.RemoveAt(i);
                                                            foundex = true;
                                                            break;
                                                      }
                                                      
                                                      if (((GPWayObject)((ArrayList)objectsInWay[i])[((ArrayList)objectsInWay[i]).Count - 1]).Control.ID != conZiel.ID)
                                                      {
                                                            objectsInWay.RemoveAt(i);
                                                            foundex = true;
                                                            break;
                                                      }
                                                }
                                          }
                                    }
                                    while (foundex);
                              }

                              ok = ok && (objectsInWay.Count > 0);
                        }
                        if (ok)
                        {
                              ArrayList objectsInWayWithWayPoints = new ArrayList();
                              // Wendepunkte beachten
                              if (wayPoints != null)
                              {
                                    // A route is kept only if, for each waypoint, some piece with
                                    // the same ID appears in it; the order in which the waypoints
                                    // appear is not checked.
                                    foreach (ArrayList owp1 in objectsInWay)
                                    {
                                          bool foundWayPoints = true;
                                          foreach (GleisplanControl wpCon in wayPoints)
                                          {
                                                bool foundWayPoint = false;
                                                foreach (GPWayObject owp2 in owp1)
                                                      if (owp2.Control.ID == wpCon.ID)
                                                      {
                                                            foundWayPoint = true;
                                                            break;
                                                      }
                                                if (!foundWayPoint)
                                                {
                                                      foundWayPoints = false;
                                                      break;
                                                }
                                          }
                                          if (foundWayPoints)
                                                objectsInWayWithWayPoints.Add(owp1);
                                    }
                              }
                              // From here on only the filtered routes count, so if none contain
                              // all waypoints the result becomes false through the checks below.
                              objectsInWay = objectsInWayWithWayPoints;

                              // Sortieren
                              if (ok)
                              {
                                    ArrayList objectsInWayForSorting = new ArrayList();
                                    int i = 0;
                                    foreach (ArrayList obj in objectsInWay)
                                    {
                                          // The sort key is the route length padded to three
                                          // digits, an underscore and the route's position, so
                                          // length 5 at position 12 gives "005_12". Text sorting
                                          // orders by length for lengths up to 999, and ties
                                          // follow the position compared as text, so "005_12"
                                          // comes before "005_2".
                                          objectsInWayForSorting.Add(string.Format("{0}_{1}", obj.Count.ToString().PadLeft(3, '0'), i));
                                          i++;
                                    }
                                    objectsInWayForSorting.Sort();

                                    this.m_ObjectsInWay = new ArrayList();
                                    foreach (string key in objectsInWayForSorting)
                                    {
                                          try
                                          {
                                                // The route's position is recovered from the text
                                                // after the underscore and used to copy the route
                                                // into the sorted list.
                                                int index = int.Parse(key.Substring(key.IndexOf("_") + 1));
                                                this.m_ObjectsInWay.Add(objectsInWay[index]);
                                          }
                                          catch
                                          {
                                          }
                                    }

                                    // Selects the shortest candidate; Redraw_Way draws it because
                                    // m_WayIndex_Old was reset to -1 above.
                                    this.m_WayIndex = 0;
                                    this.m_WayCount = this.m_ObjectsInWay.Count;

                                    this.Redraw_Way();
                              }
                              ok = ok && (this.m_ObjectsInWay != null);
                              ok = ok && (this.m_ObjectsInWay.Count > 0);
                        }
                  }
                  catch (Exception ex)
                  {
                        // The failure is only logged; the caller receives the result as far as it
                        // was computed.
                        this.m_Logger.AddException(Ralranor.Log.LogLevel.Error, ex);
                  }
                  finally
                  {
                        // Runs on success and on failure so that the wait cursor never stays on.
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                  }

                  return ok;
            }

            /// <summary>
            /// Removes the marks of candidate wayIndex and of all waypoints. With -1, meaning
            /// nothing is drawn, no marks change; an index past the candidate list leaves route
            /// marks alone but still clears the waypoints.
            /// </summary>
            private void ClearWay(int wayIndex)
            {
                  if (wayIndex != -1)
                  {
                        if (this.m_ObjectsInWay != null)
                        {
                              if (wayIndex < this.m_ObjectsInWay.Count)
                              {
                                    foreach (GPWayObject obj in (ArrayList)this.m_ObjectsInWay[wayIndex])
                                    {
                                          obj.Control.Marked = 0;
                                    }
                              }
                        }
                        if (this.m_FahrwegEx_WayPoints != null)
                        {
                              foreach (GleisplanControl gpc in this.m_FahrwegEx_WayPoints)
                              {
                                    gpc.Marked = 0;
                              }
                        }
                  }

                  // The drawn index is always forgotten, so the next Redraw_Way repaints even for
                  // the same candidate.
                  this.m_WayIndex_Old = -1;
            }

            /// <summary>
            /// Marks the selected candidate: its first piece gets 2, its last piece gets 3 and the
            /// others get 1, and then every waypoint gets 4, so a waypoint inside the route shows
            /// 4. A one-piece route, as after choosing only a start, gets 2 because the first test
            /// wins.
            /// </summary>
            private void Redraw_Way()
            {
                  // Nothing to do when this candidate is already on screen; callers set
                  // m_WayIndex_Old to -1 to force a repaint.
                  if (this.m_WayIndex == this.m_WayIndex_Old)
                        return;

                  this.ClearWay(this.m_WayIndex_Old);

                  // The label is one-based, so index 0 of 3 candidates shows "1/3".
                  this.m_Label_Way.Text = string.Format("{0}/{1}", this.m_WayIndex + 1, this.m_WayCount);

                  // Recorded before marking so that the next call clears exactly this candidate.
                  this.m_WayIndex_Old = this.m_WayIndex;

                  // With index -1, or with an index beyond the list, only the label changes.
                  if ((this.m_WayIndex != -1) && (this.m_WayIndex < this.m_ObjectsInWay.Count))
                  {
                        int i = 0;
                        foreach (GPWayObject obj in (ArrayList)this.m_ObjectsInWay[this.m_WayIndex])
                        {
                              obj.Control.Marked = (i == 0 ? 2 : (i == ((ArrayList)this.m_ObjectsInWay[this.m_WayIndex]).Count - 1 ? 3 : 1));
                              i++;
                        }

                        if (this.m_FahrwegEx_WayPoints != null)
                        {
                              foreach (GleisplanControl gpc in this.m_FahrwegEx_WayPoints)
                              {
                                    gpc.Marked = 4;
                              }
                        }
                  }
            }

            /// <summary>
            /// Switches the articles along the selected candidate. For each piece with states and
            /// an article, the exit side is the opposite of the side through which the next piece
            /// was entered. The type's way from this piece's entry side that lists that exit
            /// supplies the state at the same position in its State array. The last piece has no
            /// successor and is left unchanged. The result only tells whether the selected index
            /// was valid.
            /// </summary>
            private bool SetWay()
            {
                  bool ok = true;

                  ok = ok && (this.m_WayIndex >= 0 && this.m_WayIndex < this.m_WayCount);

                  if (ok)
                  {
                        int i = 0;
                        foreach (GPWayObject obj in (ArrayList)this.m_ObjectsInWay[this.m_WayIndex])
                        {
                              int from = obj.From;

                              GPObject gpo = ECoSSchaltartikel.GetObject(obj.Control.Type);
                              // Pieces without states, or without an article, are passed over;
                              // they only count toward the position i.
                              if (obj.Control.States != null)
                              {
                                    if (obj.Control.SchaltArtikel != null)
                                    {
                                          int to = 0;
                                          // Only a piece with a successor gets an exit side; for
                                          // the last piece `to` stays 0 and nothing is set.
                                          if (((ArrayList)this.m_ObjectsInWay[this.m_WayIndex]).Count > i + 1)
                                          {
                                                GPWayObject gpwoNext = (GPWayObject)((ArrayList)this.m_ObjectsInWay[this.m_WayIndex])[i + 1];
                                                // If the next piece was entered from its left (1),
                                                // this piece exits to the right (3), and likewise
                                                // for the other sides.
                                                switch (gpwoNext.From)
                                                {
                                                      case 1:
                                                            to = 3;
                                                            break;
                                                      case 2:
                                                            to = 4;
                                                            break;
                                                      case 3:
                                                            to = 1;
                                                            break;
                                                      case 4:
                                                            to = 2;
                                                            break;
                                                }
                                          }

                                          if (to != 0)
                                          {
                                                GPWay[] gpWays = null;

                                                // This uses the same way table as the search,
                                                // converted to screen sides, but the State array of
                                                // each way is copied along as well.
                                                if (gpo.Ways == null)
                                                {
                                                      gpWays = new GPWay[]
                                                            {
                                                                  new GPWay(1, new int[]{3}),
                                                                  new GPWay(3, new int[]{1}),
    
                                                                  new GPWay(2, new int[]{4}),
                                                                  new GPWay(4, new int[]{2})
                                                            };
                                                }
                                                else if (gpo.Ways != null && gpo.Ways.Length > 0)
                                                {
                                                      gpWays = new GPWay[gpo.Ways.Length];
                                                      for (int x = 0; x < gpWays.Length; x++)
                                                      {
                                                            gpWays[x] = new GPWay();
                                                            gpWays[x].State = gpo.Ways[x].State;
                                                            gpWays[x].From = ConvertDirection(gpo.Ways[x].From, obj.Control.RotateFlip);
                                                            gpWays[x].To = new int[gpo.Ways[x].To.Length];
                                                            for (int y = 0; y < gpWays[x].To.Length; y++)
                                                            {
                                                                  gpWays[x].To[y] = ConvertDirection(gpo.Ways[x].To[y], obj.Control.RotateFlip);
                                                            }
                                                      }
                                                }

                                                bool found = false;
                                                foreach (GPWay gpw in gpWays)
                                                {
                                                      // The start piece was stored with entry side 0, so
                                                      // any of its ways may match.
                                                      if (from == 0 || gpw.From == from)
                                                      {
                                                            if (gpw.To != null)
                                                            {
                                                                  int z = 0;
                                                                  foreach (int t in gpw.To)
                                                                  {
                                                                        if (t == to)
                                                                        {
                                                                              // State[z] belongs to To[z]. A way without a state
                                                                              // at that position sets nothing, and the search
                                                                              // moves on to the next way.
                                                                              if (gpw.State != null && gpw.State.Length > z)
                                                                              {
                                                                                    int state = gpw.State[z];
                                                                                    // Each flag toggles one bit: with Invers_01, 2
                                                                                    // becomes 3 and 3 becomes 2; with Invers_23, 1
                                                                                    // becomes 3. For example, a way state of 1 with both
                                                                                    // flags turns into 0, and then into 2.
                                                                                    if (obj.Control.SchaltArtikelInvers_01)
                                                                                    {
                                                                                          if ((state & 1) != 0)
                                                                                                state--;
                                                                                          else
                                                                                                state++;
                                                                                    }
                                                                                    if (obj.Control.SchaltArtikelInvers_23)
                                                                                    {
                                                                                          if ((state & 2) != 0)
                                                                                                state -= 2;
                                                                                          else
                                                                                                state += 2;
                                                                                    }

                                                                                    // The resulting state is assigned directly to the
                                                                                    // linked article.
                                                                                    obj.Control.SchaltArtikel.State = state;

                                                                                    found = true;
                                                                                    break;
                                                                              }
                                                                        }
                                                                        z++;
                                                                  }
                                                            }

                                                            // The first way that matches both sides decides, and
                                                            // the remaining ways are ignored.
                                                            if (found)
                                                                  break;
                                                      }
                                                }
                                          }
                                    }
                              }

                              i++;
                        }
                  }

                  return ok;
            }

            /// <summary>
            /// Runs the search once both start and target are chosen and shows a localized message
            /// when it fails. While either end is missing, it returns true without searching.
            /// </summary>
            private bool CalculateFahrwegEx()
            {
                  bool ok = true;

                  if (this.m_FahrwegEx_Start != null && this.m_FahrwegEx_Ziel != null)
                  {
                        ok = ok && this.SucheFahrwege(this.m_FahrwegEx_Start, this.m_FahrwegEx_Ziel, this.m_FahrwegEx_WayPoints);

                        if (!ok)
                              System.Windows.Forms.MessageBox.Show(ECosMisc.Localization.GetString("Es konnte kein Weg ermittelt werden!"));
                  }
                  return ok;
            }

            /// <summary>
            /// Handles clicks on plain track. Right clicks (wayPoint true) add waypoints, and left
            /// clicks choose the start, then the target, and then begin a new selection.
            /// </summary>
            private void SetFahrwegEx(GleisplanControl control, bool wayPoint)
            {
                  if (wayPoint)
                  {
                        // Waypoints are only taken between choosing the start and the target; at
                        // any other time a right click is ignored.
                        if (this.m_FahrwegEx_Start != null && this.m_FahrwegEx_Ziel == null)
                        {
                              this.m_FahrwegEx_WayPoints.Add(control);

                              // Redraws the one-piece start route together with the new waypoint
                              // mark, with m_WayIndex_Old reset to force the repaint.
                              this.m_WayCount = 1;
                              this.m_WayIndex = 0;

                              this.m_WayIndex_Old = -1;
                              this.Redraw_Way();
                        }
                  }
                  else
                  {
                        // A left click after a finished selection drops it. The waypoint marks are
                        // cleared here because the list is replaced before ClearWay below could
                        // reach them, and that click then becomes the new start.
                        if (this.m_FahrwegEx_Start != null && this.m_FahrwegEx_Ziel != null)
                        {
                              this.m_FahrwegEx_Start = null;
                              this.m_FahrwegEx_Ziel = null;

                              if (this.m_FahrwegEx_WayPoints != null)
                              {
                                    foreach (GleisplanControl gpc in this.m_FahrwegEx_WayPoints)
                                    {
                                          gpc.Marked = 0;
                                    }
                              }
                              this.m_FahrwegEx_WayPoints = new ArrayList();
                        }
                        if (this.m_FahrwegEx_Start == null)
                        {
                              // Removes the marks of the previously drawn candidate before the
                              // start is replaced.
                              this.ClearWay(this.m_WayIndex_Old);

                              this.m_FahrwegEx_Start = control;

                              // A one-piece candidate holding the start, so Redraw_Way can mark
                              // the start immediately.
                              this.m_ObjectsInWay = new ArrayList();
                              this.m_ObjectsInWay.Add(new ArrayList());
                              ((ArrayList)this.m_ObjectsInWay[0]).Add(new GPWayObject(control, 0));

                              this.m_WayCount = 1;
                              this.m_WayIndex = 0;

                              this.m_WayIndex_Old = -1;
                              this.Redraw_Way();
                        }
                        else if (this.m_FahrwegEx_Ziel == null)
                        {
                              // Choosing the target triggers the search at once.
                              this.m_FahrwegEx_Ziel = control;

                              this.CalculateFahrwegEx();
                        }
                  }
            }
#region Events

            /// <summary>
            /// Switches to plane 0: loads its stored scale, shows it in the combo box and calls
            /// Init. Setting SelectedItem can raise SelectedIndexChanged, which calls Init as well;
            /// the second call finds the plane built at this scale and only resets the route and
            /// the visibility.
            /// </summary>
            private void m_Button_Plan1_Click(object sender, System.EventArgs e)
            {
                  this.m_PlanIndex = 0;

                  this.m_Scale = this.m_KonfigWindows.GetValueInt(string.Format("Gleisplan_{0}_Scale_{1}", this.m_FormIndex, this.m_PlanIndex), 100);
                  this.m_ComboBox_Scale.SelectedItem = this.m_Scale.ToString();

                  this.Init(this.m_PlanIndex);
            }

            /// <summary>
            /// Same steps as the first plane button, for plane 1.
            /// </summary>
            private void m_Button_Plan2_Click(object sender, System.EventArgs e)
            {
                  this.m_PlanIndex = 1;

                  this.m_Scale = this.m_KonfigWindows.GetValueInt(string.Format("Gleisplan_{0}_Scale_{1}", this.m_FormIndex, this.m_PlanIndex), 100);
                  this.m_ComboBox_Scale.SelectedItem = this.m_Scale.ToString();

                  this.Init(this.m_PlanIndex);
            }

            /// <summary>
            /// Same steps as the first plane button, for plane 2.
            /// </summary>
            private void m_Button_Plan3_Click(object sender, System.EventArgs e)
            {
                  this.m_PlanIndex = 2;

                  this.m_Scale = this.m_KonfigWindows.GetValueInt(string.Format("Gleisplan_{0}_Scale_{1}", this.m_FormIndex, this.m_PlanIndex), 100);
                  this.m_ComboBox_Scale.SelectedItem = this.m_Scale.ToString();

                  this.Init(this.m_PlanIndex);
            }

            /// <summary>
            /// Same steps as the first plane button, for plane 3.
            /// </summary>
            private void m_Button_Plan4_Click(object sender, System.EventArgs e)
            {
                  this.m_PlanIndex = 3;

                  this.m_Scale = this.m_KonfigWindows.GetValueInt(string.Format("Gleisplan_{0}_Scale_{1}", this.m_FormIndex, this.m_PlanIndex), 100);
                  this.m_ComboBox_Scale.SelectedItem = this.m_Scale.ToString();

                  this.Init(this.m_PlanIndex);
            }

            /// <summary>
            /// Same steps as the first plane button, for plane 4.
            /// </summary>
            private void m_Button_Plan5_Click(object sender, System.EventArgs e)
            {
                  this.m_PlanIndex = 4;

                  this.m_Scale = this.m_KonfigWindows.GetValueInt(string.Format("Gleisplan_{0}_Scale_{1}", this.m_FormIndex, this.m_PlanIndex), 100);
                  this.m_ComboBox_Scale.SelectedItem = this.m_Scale.ToString();

                  this.Init(this.m_PlanIndex);
            }

            /// <summary>
            /// Decides what a press does on each piece. Plain track goes to route selection, a
            /// direct address sends a command, a switch is toggled, and an article moves to its
            /// next state or to a state chosen in a dialog.
            /// </summary>
            private void Item_MouseDown(object sender, MouseEventArgs e)
            {
                  if (sender is System.Windows.Forms.PictureBox)
                  {
                        GleisplanControl gpc = (GleisplanControl)((System.Windows.Forms.PictureBox)sender).Parent;

                        // A piece with no link at all takes part in route selection: the right
                        // button adds a waypoint and any other button chooses the start or the
                        // target.
                        if ((gpc.DirektAdresse == "") && (gpc.SchaltArtikel == null) && (gpc.Schalter == null))
                        {
                              this.SetFahrwegEx(gpc, (e.Button == MouseButtons.Right));
                              return;
                        }

                        if (gpc.DirektAdresse != "")
                        {
                              // The command goes through CGCom with the argument
                              // "switch[address]"; no local state changes.
                              this.m_ECoSControl.CGCom.AddRequest(11, "set", new string[] { string.Format("switch[{0}]", gpc.DirektAdresse) });
                              return;
                        }

                        if (gpc.Schalter != null)
                        {
                              // A switch in state 1 goes to 0, and any other state goes to 1.
                              int state = (gpc.Schalter.State == 1 ? 0 : 1);
                              gpc.Schalter.State = state;

                              return;
                        }

                        int akt = 0;
                        int dest = -1;

                        // With more than two states a dialog picks the state. It is placed at the
                        // form location plus the piece location, with m_DeltaY added to Y. Its
                        // Result indexes States, and cancelling leaves dest at -1, so the first
                        // state is used below.
                        if (gpc.States != null && gpc.States.Length > 2)
                        {
                              System.Drawing.Point loc = this.Location;
                              System.Drawing.Point p = new Point(loc.X + gpc.Location.X, this.Location.Y + gpc.Location.Y + this.m_DeltaY);
                              ControlGui.GleisControlAuswahlForm gcaf = new ControlGui.GleisControlAuswahlForm(this.m_DataDirectoryGleisplanBilder, gpc, p);
                              System.Windows.Forms.DialogResult dr = gcaf.ShowDialog();
                              if (dr == System.Windows.Forms.DialogResult.OK)
                                    dest = gpc.States[gcaf.Result];
                        }
                        else
                        {
                              // akt is the value searched for in States: 0 by default, and for an
                              // article whose first state has nonzero low four bits it is 1 in
                              // PULSE mode, otherwise the current State plus 1.
                              if (gpc.States != null && (gpc.States[0] & 15) > 0 && gpc.SchaltArtikel != null)
                              {
                                    if (gpc.SchaltArtikel.Mode == "PULSE")
                                          akt = 1;
                                    else
                                          akt = gpc.SchaltArtikel.State + 1;
                              }

                              // Cycles to the entry after akt, wrapping to the first. With States
                              // {1,2} and an article in State 0, akt 1 is found first, so dest is
                              // 2 and the article gets State 1; the next click finds 2 in the last
                              // place, so dest is 1 and the article gets State 0.
                              int ind = 0;
                              foreach (int x in gpc.States)
                              {
                                    if (x == akt)
                                    {
                                          if (ind < gpc.States.Length - 1)
                                                dest = gpc.States[ind + 1];
                                          else
                                                dest = gpc.States[0];

                                          break;
                                    }

                                    ind++;
                              }
                        }

                        // When akt is not found, or the dialog was cancelled, the first state is
                        // used.
                        if (dest == -1 && gpc.States != null)
                              dest = gpc.States[0];

                        // The article state is the low four bits of the chosen entry minus 1, so
                        // entry 2 gives state 1.
                        if (gpc.SchaltArtikel != null)
                              gpc.SchaltArtikel.State = (dest & 15) - 1;
                  }
            }

            /// <summary>
            /// Completes a pulse: on release, an article in PULSE mode with at most two states and
            /// a first state with nonzero low four bits is set back to 0. Pieces with a direct
            /// address, a selection dialog or no article are left unchanged.
            /// </summary>
            private void Item_MouseUp(object sender, MouseEventArgs e)
            {
                  if (sender is System.Windows.Forms.PictureBox)
                  {
                        GleisplanControl gpc = (GleisplanControl)((System.Windows.Forms.PictureBox)sender).Parent;
                        // Plain track and pieces linked only to a switch have nothing to do on
                        // release.
                        if (gpc.DirektAdresse == "" && gpc.SchaltArtikel == null)
                              return;

                        if (gpc.DirektAdresse == "")
                        {
                              // Pieces handled by the selection dialog keep the state chosen
                              // there.
                              if (gpc.States != null && gpc.States.Length > 2)
                                    return;

                              if (gpc.States != null && ((gpc.States[0] & 15) > 0) && (gpc.SchaltArtikel != null) && gpc.SchaltArtikel.Mode == "PULSE")
                                    gpc.SchaltArtikel.State = 0;
                        }
                  }
            }

            /// <summary>
            /// Stores the window size under "Gleisplan_{form}_W" and "_H"; size changes while the
            /// form is hidden are not written.
            /// </summary>
            private void GleisplanForm_Resize(object sender, System.EventArgs e)
            {
                  if (this.Visible)
                  {
                        this.m_KonfigWindows.SetValue(string.Format("Gleisplan_{0}_W", this.m_FormIndex), this.Size.Width);
                        this.m_KonfigWindows.SetValue(string.Format("Gleisplan_{0}_H", this.m_FormIndex), this.Size.Height);
                  }
            }

            /// <summary>
            /// Stores the window position under "Gleisplan_{form}_X" and "_Y"; moves while the form
            /// is hidden are not written.
            /// </summary>
            private void GleisplanForm_Move(object sender, System.EventArgs e)
            {
                  if (this.Visible)
                  {
                        this.m_KonfigWindows.SetValue(string.Format("Gleisplan_{0}_X", this.m_FormIndex), this.Location.X);
                        this.m_KonfigWindows.SetValue(string.Format("Gleisplan_{0}_Y", this.m_FormIndex), this.Location.Y);
                  }
            }

            /// <summary>
            /// Parses the selected text as the new percentage (int.Parse throws on non-numeric
            /// text), stores it for the current plane and calls Init. Init rebuilds the plane when
            /// the plane was last built at a different scale.
            /// </summary>
            private void m_ComboBox_Scale_SelectedIndexChanged(object sender, System.EventArgs e)
            {
                  this.m_Scale = int.Parse(this.m_ComboBox_Scale.Text);
                  this.m_KonfigWindows.SetValue(string.Format("Gleisplan_{0}_Scale_{1}", this.m_FormIndex, this.m_PlanIndex), this.m_Scale);

                  this.Init(this.m_PlanIndex);
            }

            /// <summary>
            /// Steps back one candidate; the index never goes below 0.
            /// </summary>
            private void m_Button_Prev_Click(object sender, System.EventArgs e)
            {
                  if (this.m_WayIndex > 0)
                  {
                        this.m_WayIndex--;
                        this.Redraw_Way();
                  }
            }

            /// <summary>
            /// Steps forward one candidate. With no candidates, m_WayCount - 1 is -1 and nothing
            /// happens.
            /// </summary>
            private void m_Button_Next_Click(object sender, System.EventArgs e)
            {
                  if (this.m_WayIndex < this.m_WayCount - 1)
                  {
                        this.m_WayIndex++;
                        this.Redraw_Way();
                  }
            }

            /// <summary>
            /// Applies the selected candidate only when an index within the candidate count is
            /// selected.
            /// </summary>
            private void m_Button_SetWay_Click(object sender, System.EventArgs e)
            {
                  if ((this.m_WayIndex >= 0) && (this.m_WayIndex < this.m_WayCount))
                  {
                        this.SetWay();
                  }
            }

            /// <summary>
            /// Drops the whole route selection when a candidate is selected. Both the drawn and the
            /// selected candidate are unmarked, and the start, target and waypoints are forgotten.
            /// </summary>
            private void m_Button_Clear_Click(object sender, System.EventArgs e)
            {
                  if ((this.m_WayIndex >= 0) && (this.m_WayIndex < this.m_WayCount))
                  {
                        this.ClearWay(this.m_WayIndex_Old);
                        this.ClearWay(this.m_WayIndex);

                        this.m_FahrwegEx_Start = null;
                        this.m_FahrwegEx_Ziel = null;
                        this.m_FahrwegEx_WayPoints.Clear();
                        this.m_WayCount = 0;
                        this.m_WayIndex = -1;

                        this.m_WayIndex_Old = -1;
                        // With both indices at -1, Redraw_Way returns at once, so the label is
                        // emptied directly on the next line.
                        this.Redraw_Way();
                        this.m_Label_Way.Text = "";
                  }
            }
#endregion
      }
}
