/*
 * A track-plan editor form with a palette of object icons above a panel where objects are placed
 * on a 10-pixel grid, selected, dragged, rotated, mirrored, configured and deleted. The
 * constructor stores its arguments and strips a file prefix, builds the designer controls, then
 * calls Init, which fills the palette and loads any saved objects from an INI file. CreateObject
 * is the shared path for loading, palette clicks and the add menu. The mouse handlers and menu
 * actions share the selection in m_ActiveControls. Closing asks whether to write all objects back
 * with Save.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElbeVel
{
	public class GleisplanEditorForm : System.Windows.Forms.Form
	{
		private Ralranor.Log.ILogger m_Logger;
		private string m_DataDirectoryGleisobjekteBilder;
		private Panel m_Toolbar_Panel;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ECoSControl.CGControl m_SelroLiaControl;
		private string m_Filename;
		private System.Drawing.Color m_BackColor;
		private System.Collections.ArrayList m_Objects;
		/// <summary>
		/// Created on first use. It holds every object placed on the plan and is the source for
		/// Save and for rubber-band selection; palette entries are not in it.
		/// </summary>
		private ArrayList Objects
		{
			get
			{
				if(m_Objects == null)
				{
					m_Objects = new ArrayList();
				}
				return m_Objects;
			}
		}
		private System.Windows.Forms.ToolBar m_Toolbar_Objekte;


		/// <summary>
		/// Builds a plan object, adds it to m_Panel, snaps it to the grid and wires its picture box
		/// to the drag and selection handlers. The caller must add the result to Objects.
		/// </summary>
		private GleisplanControl CreateObject(int id, int type, System.Drawing.RotateFlipType rotateFlip, int x, int y, ECoSObj.ECoSSchaltartikel schaltartikel, bool schaltartikelInvers_01, bool schaltartikelInvers_23, ECoSObj.ECoSS88 s88, int s88Port, ECoSObj.ECoSSchalter schalter, string textLine, int textSize, Color textColor, Color textBackColor, string direktAdresse)
		{
			// An id of -1 asks for a new id: the largest existing ID plus one, or 0 when the list
			// is empty, since the search starts at -1.
			if(id == -1)
			{
				foreach(GleisplanControl con in Objects)
				{
					if(con.ID > id)
					{
						id = con.ID;
					}
				}
				id ++;
			}
			GleisplanControl control = new GleisplanControl(m_Logger, m_BackColor, m_DataDirectoryGleisobjekteBilder, id, type, rotateFlip, x, y, schaltartikel, schaltartikelInvers_01, schaltartikelInvers_23, s88, s88Port, schalter, textLine, textSize, textColor, textBackColor, direktAdresse, 100, true);
			control.OnStatusBarInfo += new GleisplanControl.OnStatusBarInfoEvent(con_OnStatusBarInfo);
			this.m_Panel.Controls.Add(control);
			m_Panel.Refresh();
			m_Panel.Hide();
			m_Panel.Show();
			Refresh();
			int countX, stepX;
			// Rounds to the nearest multiple of 10, with a remainder of exactly 5 rounding down: x
			// = 47 gives 4 rem 7, so 50; x = 45 gives 40. For x = -1, from a palette click, DivRem
			// gives 0 rem -1, so 0.
			stepX = Math.DivRem(x, 10, out countX);
			if(countX > 5)
			{
				stepX ++;
			}
			int countY, stepY;
			stepY = Math.DivRem(y, 10, out countY);
			if(countY > 5)
			{
				stepY ++;
			}
			// Location is relative to the visible panel area. When the panel is scrolled,
			// DisplayRectangle.Left is negative, so negating it adds the scroll offset, and X and
			// Y hold a scroll-independent position, which Save writes.
			control.X = (stepX * 10) + (m_Panel.DisplayRectangle.Left * -1);
			control.Y = (stepY * 10) + (m_Panel.DisplayRectangle.Top * -1);
			control.Location = new Point(stepX * 10, stepY * 10);

			// The handlers cast the sender's Parent to GleisplanControl, so Picture must be a
			// direct child of the control.
			control.Picture.MouseDown += new MouseEventHandler(Item_MouseDown);
			control.Picture.MouseUp += new MouseEventHandler(Item_MouseUp);
			control.Picture.MouseMove += new MouseEventHandler(Item_MouseMove);

			return control;
		}

		/// <summary>
		/// Palette entry with no switching article, S88 or switch attached. Pressing its picture
		/// creates a new plan object of the same Type.
		/// </summary>
		private GleisplanControl CreateToolbarObject(Color backColor, int id, int type, int x, int y)
		{
			GleisplanControl control = new GleisplanControl(m_Logger, backColor, m_DataDirectoryGleisobjekteBilder, id, type, System.Drawing.RotateFlipType.RotateNoneFlipNone, x, y, null, false, false, null, 0, null, "", 8, Color.Black, Color.White, "", 100, true);
			m_Toolbar_Panel.Controls.Add(control);
			control.Picture.MouseDown += new MouseEventHandler(ToolBarItem_MouseDown);
			return control;
		}

		/// <summary>
		/// Lays the palette out in two rows. Index 0 of width and height tracks the internal types,
		/// and index 1 the types renumbered from 10000. The widths are running x offsets and the
		/// heights are each row's tallest entry.
		/// </summary>
		private void CreateToolbarButtons(Color backColor)
		{
			int[] width = new int[2];
			int[] height = new int[2];
			width[0] = 0;
			height[0] = 0;
			width[1] = 0;
			height[1] = 0;
			for(int i = 0; i < ECoSObj.ECoSSchaltartikel.MaxItems; i ++)
			{
				int type = i;
				// Indices from MaxItemsIntern upward are renumbered, so MaxItemsIntern becomes
				// type 10000 and the next becomes 10001. These go in the second row, whose y uses
				// height[0]. That value is already final here because every internal index is
				// lower and has been placed.
				if(type >= ECoSObj.ECoSSchaltartikel.MaxItemsIntern)
				{
					type += 10000 - ECoSObj.ECoSSchaltartikel.MaxItemsIntern;
					GleisplanControl con = CreateToolbarObject(backColor, i, type, width[1], height[0] + 5);
					width[1] += con.Size.Width + 2;
					if(con.Height > height[1])
					{
						height[1] = con.Height;
					}
				}
				else
				{
					GleisplanControl con = CreateToolbarObject(backColor, i, type, width[0], 0);
					width[0] += con.Size.Width + 2;
					if(con.Height > height[0])
					{
						height[0] = con.Height;
					}
				}
			}
			// Two rows, a 5-pixel gap after each, plus 25 pixels.
			m_Toolbar_Objekte.Height = height[0] + 5 + height[1] + 5 + 25;
		}

		/// <summary>
		/// Writes every object whose ID is not -1 to its own section, Object_0, Object_1 and so on.
		/// The sections are numbered without gaps and Allgemein/Anzahl records how many, which is
		/// what Init reads back.
		/// </summary>
		private void Save()
		{
			Ralranor.Io.IniReader in_Gleisbild = new Ralranor.Io.IniReader(m_Filename, true);
			int idx = 0;
			foreach(GleisplanControl con in Objects)
			{
				if(con.ID != -1)
				{
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "ID", con.ID.ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "Type", con.Type.ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "X", con.X.ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "Y", con.Y.ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "RotateFlip", ((int)con.RotateFlip).ToString());
					// Missing references are written as -1, the default that Init treats as
					// "none".
					int schalterID = -1;
					int schaltartikelID = -1;
					if(con.Schalter != null)
					{
						schalterID = con.Schalter.ID;
					}
					if(con.SchaltArtikel != null)
					{
						schaltartikelID = con.SchaltArtikel.ID;
					}
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "SchaltartikelID", schaltartikelID.ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "SchalterID", schalterID.ToString());
					// Bit 0 holds SchaltArtikelInvers_01 and bit 1 holds SchaltArtikelInvers_23,
					// so both set gives 3. Init splits it with the same masks.
					int schaltartikelInvers = (con.SchaltArtikelInvers_01?1:0) + (con.SchaltArtikelInvers_23?2:0);
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "Invers", schaltartikelInvers.ToString());
					// Stored as an index into ECoS_Direct_Adresses. It stays -1 when the
					// address is empty or not in that list.
					int direktAdresseID = -1;
					if(con.DirektAdresse != null && con.DirektAdresse != "")
					{
						int j = 0;
						foreach(string da in ECoSCom.Const.ECoS_Direct_Adresses)
						{
							if(da == con.DirektAdresse)
							{
								direktAdresseID = j;
								break;
							}
							j ++;
						}
					}
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "DirektAdresseID", direktAdresseID.ToString());
					int s88ID = -1;
					if(con.S88 != null)
					{
						s88ID = con.S88.ID;
					}
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "S88ID", s88ID.ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "S88Port", con.S88Port.ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "Text", con.TextLine);
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "TextSize", con.TextSize.ToString());
					// Colours are stored as signed ARGB integers and are restored with
					// Color.FromArgb.
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "TextColor", con.TextColor.ToArgb().ToString());
					in_Gleisbild.SetKey(string.Format("Object_{0}", idx), "TextBackColor", con.TextBackColor.ToArgb().ToString());
					idx ++;
				}
			}
			in_Gleisbild.SetKey("Allgemein", "Anzahl", idx.ToString());
			in_Gleisbild.Save();
		}

		/// <summary>
		/// Returns true only when the file exists; the constructor ignores the result. Both
		/// m_Toolbar_Objekte and m_Panel must already exist, so InitializeComponent has to run
		/// first.
		/// </summary>
		private bool Init()
		{
			m_Toolbar_Panel = new Panel();
			m_Toolbar_Panel.Location = new Point(0, 0);
			m_Toolbar_Objekte.Controls.Add(m_Toolbar_Panel);
			m_Toolbar_Panel.Dock = DockStyle.Fill;
			m_Toolbar_Panel.AutoScroll = true;

			m_Panel.BackColor = m_BackColor;

			// Palette icons use the palette panel's own background, while plan objects use
			// m_BackColor.
			CreateToolbarButtons(m_Toolbar_Panel.BackColor);

			if(System.IO.File.Exists(m_Filename) == true)
			{
				Ralranor.Io.IniReader in_Gleisbild = new Ralranor.Io.IniReader(m_Filename);
				// Each missing key falls back to the default given here. A value that is present
				// but not an integer makes int.Parse throw.
				int count = int.Parse(in_Gleisbild.GetKey("Allgemein", "Anzahl", "0"));
				for(int idx = 0; idx < count; idx ++)
				{
					int objID = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "ID", "0"));
					int objType = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "TYPE", "0"));
					int objX = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "X", "0"));
					int objY = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "Y", "0"));
					System.Drawing.RotateFlipType rotateFlip = (System.Drawing.RotateFlipType)int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "ROTATEFLIP", "0"));
					int schaltartikelID = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "SCHALTARTIKELID", "-1"));
					int schalterInvers = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "INVERS", "0"));
					bool schaltartikelInvers_01 = ((schalterInvers & 1) != 0);
					bool schaltartikelInvers_23 = ((schalterInvers & 2) != 0);
					int schalterDirektAdresseID = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "DIREKTADRESSEID", "-1"));
					int schalterS88ID = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "S88ID", "-1"));
					int schalterS88Port = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "S88PORT", "0"));
					int schalterID = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "SCHALTERID", "-1"));
					int clrIntValue = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "TEXTCOLOR", Color.Black.ToArgb().ToString()));
					Color textColor = Color.FromArgb(clrIntValue);
					clrIntValue = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "TEXTBACKCOLOR", Color.White.ToArgb().ToString()));
					Color textBackColor = Color.FromArgb(clrIntValue);
					string text = in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "TEXT", "");
					int textSize = int.Parse(in_Gleisbild.GetKey(string.Format("Object_{0}", idx), "TEXTSIZE", "8"));
					// Objekt-DirektAdresse:
					string direktAdresse = "";

					// Objekt-Schaltartikel:
					ECoSObj.ECoSSchaltartikel schaltartikel = null;

					// Objekt-S88:
					ECoSObj.ECoSS88 s88 = null;

					// Objekt-Schalter:
					ECoSObj.ECoSSchalter schalter = null;

					// Haben wir nur ein einfaches Objekt?
					ECoSObj.GPObject gpObj = ECoSObj.ECoSSchaltartikel.GetObject(objType);
					// Entries whose type GetObject does not recognise are skipped and not added to
					// Objects.
					if(gpObj != null)
					{
						if(gpObj.States == null)
						{
							// For an object without States, only the S88 and the switch are looked
							// up. IDs not found in the controller lists leave the reference null.
							if(schalterS88ID != -1)
							{
								foreach(ECoSObj.ECoSS88 tmpS88 in m_SelroLiaControl.ECoSS88List)
								{
									if(tmpS88.ID == schalterS88ID)
									{
										s88 = tmpS88;
										break;
									}
								}
							}
							if(schalterID != -1)
							{
								foreach(ECoSObj.ECoSSchalter tmpSchalter in m_SelroLiaControl.ECoSSchalterList)
								{
									if(tmpSchalter.ID == schalterID)
									{
										schalter = tmpSchalter;
										break;
									}
								}
							}
						}
						else
						{
							if(schaltartikelID != -1)
							{
								foreach(ECoSObj.ECoSSchaltartikel tmpSchaltartikel in m_SelroLiaControl.ECoSSchaltartikelList)
								{
									if(tmpSchaltartikel.ID == schaltartikelID)
									{
										schaltartikel = tmpSchaltartikel;
										break;
									}
								}
							}
							if(schalterID != -1)
							{
								foreach(ECoSObj.ECoSSchalter tmpSchalter in m_SelroLiaControl.ECoSSchalterList)
								{
									if(tmpSchalter.ID == schalterID)
									{
										schalter = tmpSchalter;
										break;
									}
								}
							}
							if(schalterDirektAdresseID != -1)
							{
								// The stored index must lie within ECoS_Direct_Adresses, or
								// this throws.
								direktAdresse = ECoSCom.Const.ECoS_Direct_Adresses[schalterDirektAdresseID];
							}
							if(schalterS88ID != -1)
							{
								foreach(ECoSObj.ECoSS88 tmpS88 in m_SelroLiaControl.ECoSS88List)
								{
									if(tmpS88.ID == schalterS88ID)
									{
										s88 = tmpS88;
										break;
									}
								}
							}
						}

						// IDs are kept from the file, so later new objects are numbered above the
						// highest loaded ID.
						Objects.Add(
							CreateObject(objID, objType, rotateFlip, objX, objY, schaltartikel, schaltartikelInvers_01, schaltartikelInvers_23, s88, schalterS88Port, schalter, text, textSize, textColor, textBackColor, direktAdresse));
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// The current selection, shared by the mouse handlers and the menu actions. Item_MouseDown
		/// puts the clicked control last, and the object menu is shown on the last entry.
		/// </summary>
		private System.Collections.ArrayList m_ActiveControls = new ArrayList();

		/// <summary>
		/// The fields must be set before Init, which reads m_BackColor, m_Filename,
		/// m_DataDirectoryGleisobjekteBilder and m_SelroLiaControl.
		/// </summary>
		public GleisplanEditorForm(Ralranor.Log.ILogger logger, Color backColor, string dataDirectoryGleisobjekteBilder, ECoSControl.CGControl selroliaControl, string filename)
		{
			m_Logger = logger;
			m_DataDirectoryGleisobjekteBilder = dataDirectoryGleisobjekteBilder;
			m_SelroLiaControl = selroliaControl;
			m_Filename = filename;
			// Falls wir eine URL haben, den Prefix "file:\" entfernen
			if(m_Filename.StartsWith("file:\\") == true)
			{
				m_Filename = m_Filename.Substring("file:\\".Length);
			}
			m_BackColor = backColor;
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			Init();
		}

		public delegate void OnStatusBarInfoEvent(string infoText);
		public event OnStatusBarInfoEvent OnStatusBarInfo;
		/// <summary>
		/// Passes status text from every plan object on to this form's subscribers. Nothing is
		/// raised when no handler is attached.
		/// </summary>
		private void con_OnStatusBarInfo(string infoText)
		{
			if(OnStatusBarInfo != null)
			{
				OnStatusBarInfo(infoText);
			}
		}
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GleisplanEditorForm));
			this.m_Toolbar_Objekte = new System.Windows.Forms.ToolBar();
			this.m_ObjectMenu = new System.Windows.Forms.ContextMenu();
			this.m_MenuItem_Konfiguration = new System.Windows.Forms.MenuItem();
			this.m_MenuItem_Rotate = new System.Windows.Forms.MenuItem();
			this.m_MenuItem_FlipX = new System.Windows.Forms.MenuItem();
			this.m_MenuItem_Spiegeln_Y = new System.Windows.Forms.MenuItem();
			this.m_MenuItem_Loeschen = new System.Windows.Forms.MenuItem();
			this.m_Panel = new System.Windows.Forms.Panel();
			this.m_ObjectAdd_Menu = new System.Windows.Forms.ContextMenu();
			this.SuspendLayout();
			// 
			// m_Toolbar_Objekte
			// 
			resources.ApplyResources(this.m_Toolbar_Objekte, "m_Toolbar_Objekte");
			this.m_Toolbar_Objekte.Name = "m_Toolbar_Objekte";
			// 
			// m_ObjectMenu
			// 
			this.m_ObjectMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.m_MenuItem_Konfiguration,
																						 this.m_MenuItem_Rotate,
																						 this.m_MenuItem_FlipX,
																						 this.m_MenuItem_Spiegeln_Y,
																						 this.m_MenuItem_Loeschen});
			// 
			// m_MenuItem_Konfiguration
			// 
			this.m_MenuItem_Konfiguration.Index = 0;
			resources.ApplyResources(this.m_MenuItem_Konfiguration, "m_MenuItem_Konfiguration");
			this.m_MenuItem_Konfiguration.Click += new System.EventHandler(this.m_MenuItem_Konfiguration_Click);
			// 
			// m_MenuItem_Rotate
			// 
			this.m_MenuItem_Rotate.Index = 1;
			resources.ApplyResources(this.m_MenuItem_Rotate, "m_MenuItem_Rotate");
			this.m_MenuItem_Rotate.Click += new System.EventHandler(this.m_MenuItem_Rotate_Click);
			// 
			// m_MenuItem_FlipX
			// 
			this.m_MenuItem_FlipX.Index = 2;
			resources.ApplyResources(this.m_MenuItem_FlipX, "m_MenuItem_FlipX");
			this.m_MenuItem_FlipX.Click += new System.EventHandler(this.m_MenuItem_FlipX_Click);
			// 
			// m_MenuItem_Spiegeln_Y
			// 
			this.m_MenuItem_Spiegeln_Y.Index = 3;
			resources.ApplyResources(this.m_MenuItem_Spiegeln_Y, "m_MenuItem_Spiegeln_Y");
			this.m_MenuItem_Spiegeln_Y.Click += new System.EventHandler(this.m_MenuItem_Spiegeln_Y_Click);
			// 
			// m_MenuItem_Loeschen
			// 
			this.m_MenuItem_Loeschen.Index = 4;
			resources.ApplyResources(this.m_MenuItem_Loeschen, "m_MenuItem_Loeschen");
			this.m_MenuItem_Loeschen.Click += new System.EventHandler(this.m_MenuItem_Loeschen_Click);
			// 
			// m_Panel
			// 
			this.m_Panel.AllowDrop = true;
			resources.ApplyResources(this.m_Panel, "m_Panel");
			this.m_Panel.Name = "m_Panel";
			this.m_Panel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_Panel_MouseDown);
			this.m_Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_Panel_MouseUp);
			// 
			// GleisplanEditorForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_Panel);
			this.Controls.Add(this.m_Toolbar_Objekte);
			this.MinimizeBox = false;
			this.Name = "GleisplanEditorForm";
			this.ShowInTaskbar = false;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.GleisplanEditorForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion
		#region ToolBar

		/// <summary>
		/// Any mouse button adds a new object of the pressed entry's Type. Passing (-1, -1) makes
		/// CreateObject snap it to grid position (0, 0) of the visible area.
		/// </summary>
		private void ToolBarItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(sender is System.Windows.Forms.PictureBox)
			{
				Objects.Add(CreateObject(-1, ((GleisplanControl)((PictureBox)sender).Parent).Type, System.Drawing.RotateFlipType.RotateNoneFlipNone, -1, -1, null, false, false, null, 0, null, "", 8, Color.Black, Color.White, "")); 
			}
		}

		#endregion
		#region SelectControl
		/// <summary>
		/// Adds the clicked object to the current selection without clearing it; only a left
		/// release on the empty panel clears the selection. Removing it first keeps a single entry
		/// and puts it last, which the right-click menu relies on.
		/// </summary>
		private void Item_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(sender is System.Windows.Forms.PictureBox)
			{
				if(m_ActiveControls.Contains(((PictureBox)sender).Parent))
				{
					m_ActiveControls.Remove(((PictureBox)sender).Parent);
				}
				((GleisplanControl)((PictureBox)sender).Parent).Marked = 4;
				m_ActiveControls.Add(((PictureBox)sender).Parent);
				// The press position in picture-box coordinates is the drag anchor used by
				// Item_MouseMove and Item_MouseUp.
				m_ActiveLocation = new System.Drawing.Point(e.X,e.Y);
				if (e.Button == MouseButtons.Left)
				{
					return;
				}

				if (e.Button == MouseButtons.Right)
				{
					m_ObjectMenu.Show((Control)m_ActiveControls[m_ActiveControls.Count - 1], new Point(e.X, e.Y));
				}
			}
		}
		/// <summary>
		/// Applies the final offset to each selected object, snaps it to the grid like CreateObject
		/// does (newLeft = 123 gives 120, 126 gives 130) and updates the scroll-independent X and
		/// Y.
		/// </summary>
		private void Item_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				foreach(GleisplanControl control in m_ActiveControls)
				{
					int newLeft = control.Location.X + (e.X - m_ActiveLocation.X);
					int newTop = control.Location.Y + (e.Y - m_ActiveLocation.Y);

					int stepX, stepY;
					int count;
					stepX = Math.DivRem(newLeft, 10, out count);
					if(count > 5)
					{
						stepX ++;
					}
					stepY = Math.DivRem(newTop, 10, out count);
					if(count > 5)
					{
						stepY ++;
					}

					control.Location = new Point(stepX * 10, stepY * 10);
					control.X = (m_Panel.DisplayRectangle.Left * -1) + (stepX * 10);
					control.Y = (m_Panel.DisplayRectangle.Top * -1) + (stepY * 10);
				}
			}
		}
		/// <summary>
		/// Mouse coordinates are relative to the picture box, which moves with the control. So
		/// after each move, e minus the fixed anchor is only the distance not yet applied. Every
		/// selected object moves by the same amount.
		/// </summary>
		private void Item_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				int xMove = e.X - m_ActiveLocation.X;
				int yMove = e.Y - m_ActiveLocation.Y;
				foreach(GleisplanControl control in m_ActiveControls)
				{
					control.Location = new Point(control.Location.X + xMove, control.Location.Y + yMove);
				}
			}
		}
		#endregion
		#region Object-Methoden
		/// <summary>
		/// Yes saves and closes, No closes without saving, and Cancel keeps the form open.
		/// </summary>
		private void GleisplanEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			DialogResult dlgRes = MessageBox.Show(ECosMisc.Localization.GetString("Änderungen speichern?"), ECosMisc.Localization.GetString("Frage"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if(dlgRes == DialogResult.Cancel)
			{
				e.Cancel = true;
				return;
			}
			if(dlgRes == DialogResult.Yes)
			{
				Save();
			}
		}
		#endregion

		#region ObjektAktion

		/// <summary>
		/// Turns each selected object a further 90 degrees, cycling None, 90, 180, 270, and keeps
		/// its X flip. A value that matches no case is left unchanged.
		/// </summary>
		private void m_MenuItem_Rotate_Click(object sender, System.EventArgs e)
		{
			foreach(GleisplanControl control in m_ActiveControls)
			{
				switch(control.RotateFlip)
				{
					case RotateFlipType.Rotate180FlipNone:
						control.RotateFlip = RotateFlipType.Rotate270FlipNone;
						break;
					case RotateFlipType.Rotate180FlipX:
						control.RotateFlip = RotateFlipType.Rotate270FlipX;
						break;
					case RotateFlipType.RotateNoneFlipNone:
						control.RotateFlip = RotateFlipType.Rotate90FlipNone;
						break;
					case RotateFlipType.RotateNoneFlipX:
						control.RotateFlip = RotateFlipType.Rotate90FlipX;
						break;
					case RotateFlipType.Rotate270FlipNone:
						control.RotateFlip = RotateFlipType.RotateNoneFlipNone;
						break;
					case RotateFlipType.Rotate270FlipX:
						control.RotateFlip = RotateFlipType.RotateNoneFlipX;
						break;
					case RotateFlipType.Rotate90FlipNone:
						control.RotateFlip = RotateFlipType.Rotate180FlipNone;
						break;
					case RotateFlipType.Rotate90FlipX:
						control.RotateFlip = RotateFlipType.Rotate180FlipX;
						break;
				}
			}
		}

		/// <summary>
		/// Toggles the X flip of each selected object and keeps its rotation.
		/// </summary>
		private void m_MenuItem_FlipX_Click(object sender, System.EventArgs e)
		{
			foreach(GleisplanControl control in m_ActiveControls)
			{
				switch(control.RotateFlip)
				{
					case RotateFlipType.Rotate180FlipNone:
						control.RotateFlip = RotateFlipType.Rotate180FlipX;
						break;
					case RotateFlipType.Rotate180FlipX:
						control.RotateFlip = RotateFlipType.Rotate180FlipNone;
						break;
					case RotateFlipType.RotateNoneFlipNone:
						control.RotateFlip = RotateFlipType.RotateNoneFlipX;
						break;
					case RotateFlipType.RotateNoneFlipX:
						control.RotateFlip = RotateFlipType.RotateNoneFlipNone;
						break;
					case RotateFlipType.Rotate270FlipNone:
						control.RotateFlip = RotateFlipType.Rotate270FlipX;
						break;
					case RotateFlipType.Rotate270FlipX:
						control.RotateFlip = RotateFlipType.Rotate270FlipNone;
						break;
					case RotateFlipType.Rotate90FlipNone:
						control.RotateFlip = RotateFlipType.Rotate90FlipX;
						break;
					case RotateFlipType.Rotate90FlipX:
						control.RotateFlip = RotateFlipType.Rotate90FlipNone;
						break;
				}
			}
		}

		/// <summary>
		/// Adds 180 degrees of rotation and toggles the X flip. For example, Rotate270FlipNone
		/// becomes Rotate90FlipX.
		/// </summary>
		private void m_MenuItem_Spiegeln_Y_Click(object sender, System.EventArgs e)
		{
			foreach(GleisplanControl control in m_ActiveControls)
			{
				switch(control.RotateFlip)
				{
					case RotateFlipType.Rotate180FlipNone:
						control.RotateFlip = RotateFlipType.RotateNoneFlipX;
						break;
					case RotateFlipType.Rotate180FlipX:
						control.RotateFlip = RotateFlipType.RotateNoneFlipNone;
						break;
					case RotateFlipType.RotateNoneFlipNone:
						control.RotateFlip = RotateFlipType.Rotate180FlipX;
						break;
					case RotateFlipType.RotateNoneFlipX:
						control.RotateFlip = RotateFlipType.Rotate180FlipNone;
						break;
					case RotateFlipType.Rotate270FlipNone:
						control.RotateFlip = RotateFlipType.Rotate90FlipX;
						break;
					case RotateFlipType.Rotate270FlipX:
						control.RotateFlip = RotateFlipType.Rotate90FlipNone;
						break;
					case RotateFlipType.Rotate90FlipNone:
						control.RotateFlip = RotateFlipType.Rotate270FlipX;
						break;
					case RotateFlipType.Rotate90FlipX:
						control.RotateFlip = RotateFlipType.Rotate270FlipNone;
						break;
				}
			}
		}
		#endregion
		/// <summary>
		/// A menu item's index is its palette index, because m_Panel_MouseDown builds the items in
		/// that order. The index is renumbered to a type the same way as in CreateToolbarButtons.
		/// </summary>
		private void OnObjectAddClick(object sender, System.EventArgs e)
		{
			int i = 0;
			foreach(System.Windows.Forms.MenuItem mi in m_ObjectAdd_Menu.MenuItems)
			{
				if(mi == sender)
				{
					int type = i;
					if(type >= ECoSObj.ECoSSchaltartikel.MaxItemsIntern)
					{
						type += 10000 - ECoSObj.ECoSSchaltartikel.MaxItemsIntern;
					}
					Objects.Add(CreateObject(-1, type, System.Drawing.RotateFlipType.RotateNoneFlipNone, m_ObjectAddPosition.X, m_ObjectAddPosition.Y, null, false, false, null, 0, null, "", 8, Color.Black, Color.White, ""));
					break;
				}
				i ++;
			}
		}

		#region MouseDownAndUp
		/// <summary>
		/// Panel position of the last right press, where the add menu opens and new objects are
		/// placed.
		/// </summary>
		private System.Drawing.Point m_ObjectAddPosition;
		/// <summary>
		/// m_RectStart and m_RectEnd are the corners of the rubber-band selection, in panel
		/// coordinates.
		/// </summary>
		private System.Drawing.Point m_RectStart;
		private System.Drawing.Point m_RectEnd;
		#endregion
		#region Menu
		/// <summary>
		/// A left press starts a rubber band. A right press opens the add menu, which is filled
		/// only the first time it is empty and is reused afterwards.
		/// </summary>
		private void m_Panel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				m_RectStart = e.Location;
				return;
			}
			if(e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				m_ObjectAddPosition = new Point(e.X, e.Y);
				if(m_ObjectAdd_Menu.MenuItems.Count == 0)
				{
					for(int idx = 0; idx < ECoSObj.ECoSSchaltartikel.MaxItems; idx ++)
					{
						int type = idx;
						if(type >= ECoSObj.ECoSSchaltartikel.MaxItemsIntern)
						{
							type += 10000 - ECoSObj.ECoSSchaltartikel.MaxItemsIntern;
						}
						ECoSObj.GPObject gpObj = ECoSObj.ECoSSchaltartikel.GetObject(type);
						string str = gpObj.FilenameMask;
						m_ObjectAdd_Menu.MenuItems.Add(ECosMisc.Localization.GetString(str), new EventHandler(OnObjectAddClick));
					}
				}
				m_ObjectAdd_Menu.Show(m_Panel, m_ObjectAddPosition);
			}
		}

		/// <summary>
		/// Replaces the selection with the objects lying wholly inside the dragged rectangle. The
		/// right and bottom edges must lie strictly inside it: with corners (10,10) and (100,60), a
		/// 40x30 object at (20,20) ends at 60 and 50 and is selected.
		/// </summary>
		private void m_Panel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				foreach(GleisplanControl control in m_ActiveControls)
				{
					control.Marked = 0;
				}
				m_ActiveControls.Clear();

				m_RectEnd = e.Location;
				
				int minX = Math.Min(m_RectStart.X, m_RectEnd.X);
				int maxX = Math.Max(m_RectStart.X, m_RectEnd.X);
				int minY = Math.Min(m_RectStart.Y, m_RectEnd.Y);
				int maxY = Math.Max(m_RectStart.Y, m_RectEnd.Y);
				foreach(GleisplanControl control in Objects)
				{
					if(control.Location.X >= minX)
					{
						if(control.Location.X + control.Size.Width < maxX)
						{
							if(control.Location.Y >= minY)
							{
								if(control.Location.Y + control.Size.Height < maxY)
								{
									control.Marked = 4;
									m_ActiveControls.Add(control);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the configuration dialog for exactly one selected object. The dialog is disposed
		/// in the finally block whether or not it failed.
		/// </summary>
		private void m_MenuItem_Konfiguration_Click(object sender, System.EventArgs e)
		{
			if(m_ActiveControls.Count != 1)
			{
				System.Windows.Forms.MessageBox.Show("Nur möglich bei einem markierten Object");
				return;
			}
			GleisplanControlKonfigurationForm con_Kfg = null;
			try
			{
				try
				{
					con_Kfg = new GleisplanControlKonfigurationForm(m_SelroLiaControl, (GleisplanControl)m_ActiveControls[0]);
					con_Kfg.ShowDialog();
					((GleisplanControl)m_ActiveControls[0]).RotateFlip = ((GleisplanControl)m_ActiveControls[0]).RotateFlip;
				}
				catch(Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Das Konfigurationsfenster konnte nicht erstellt werden! {0}", ex.Message));
				}
			}
			finally
			{
				if(con_Kfg != null)
				{
					con_Kfg.Dispose();
				}
			}
		}
		#endregion

		/// <summary>
		/// Objects removed from Objects are no longer saved. The selection is replaced rather than
		/// cleared in place because it is being enumerated.
		/// </summary>
		private void m_MenuItem_Loeschen_Click(object sender, System.EventArgs e)
		{
			foreach(GleisplanControl control in m_ActiveControls)
			{
				Objects.Remove(control);
				this.Controls.Remove(control);
				control.Dispose();
			}
			m_ActiveControls = new ArrayList();
		}

		private System.Windows.Forms.MenuItem m_MenuItem_Loeschen;
		private System.Windows.Forms.ContextMenu m_ObjectMenu;
		private System.Windows.Forms.MenuItem m_MenuItem_Konfiguration;
		/// <summary>
		/// Drag anchor from the last press on a plan object, in picture-box coordinates.
		/// </summary>
		private System.Drawing.Point m_ActiveLocation;
		private System.Windows.Forms.MenuItem m_MenuItem_Rotate;
		private System.Windows.Forms.MenuItem m_MenuItem_FlipX;
		private System.Windows.Forms.MenuItem m_MenuItem_Spiegeln_Y;
		private System.Windows.Forms.Panel m_Panel;
		private System.Windows.Forms.ContextMenu m_ObjectAdd_Menu;
	}
}
