/*
 * Provides a grid editor for a track plan: the picture box is covered with 25-pixel cells, and
 * each placed object is a child control whose pixel position is the origin of its cell. Init draws
 * the grid, loads the objects from FileName and selects block 1. After that the toolbar buttons
 * set EditorMode, which decides what a click does. A click on empty grid in Add mode offers only
 * catalog types whose sides match the neighbouring cells, through a context menu (right button) or
 * a catalog dialog. In the other modes, clicks on placed objects delete them, open their
 * properties or assign the selected block, and closing the form asks whether to save.
 */
using ECoSControl;
using Ralranor.Log;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ControlGui
{
    public partial class GleisplanExEditorForm : Form
    {
        /// <summary>
        /// Edge length of one grid cell in pixels; cell (col,row) starts at pixel (col*25, row*25),
        /// and the designer also uses this value as the toolbar height.
        /// </summary>
        private const int m_ObjectSize = 25;

        private ILogger m_Logger;

        /// <summary>
        /// Last mouse position over the picture box, recorded by MouseMove; AddGPObjectExControl
        /// turns it into the target cell.
        /// </summary>
        private int m_Mouse_X;

        private int m_Mouse_Y;

        /// <summary>
        /// Decides what clicks do; the enum default is Add, and Init also sets Add explicitly
        /// through the Add button handler.
        /// </summary>
        private EditorModes EditorMode;

        public GleisplanExEditorForm(ILogger logger, CGControl cgControl, string fileName)
        {
            m_Logger = logger;

            CGControl = cgControl;
            FileName = fileName;

            // InitializeComponent has to run before Init, because Init uses the picture box, combo
            // box and buttons that it creates.
            InitializeComponent();

            Init();
        }

        private enum EditorModes
        {
            Add,
            Delete,
            Properties,
            SetBlock,
        }

        private CGControl CGControl { get; set; }

        private string FileName { get; set; }

        /// <summary>
        /// Number of whole cells vertically; with the designer size of 2000 pixels this is 80 rows
        /// (0 to 79), and MaxCol works the same way on the width.
        /// </summary>
        private int MaxRow { get { return m_PictureBox_Plan.Height / m_ObjectSize; } }

        private int MaxCol { get { return m_PictureBox_Plan.Width / m_ObjectSize; } }

        /// <summary>
        /// Every object currently on the plan; Save writes this list and neighbour lookups search
        /// it, so each add and remove has to update it.
        /// </summary>
        private List<GPObjectExControl> GPObjectExControls { get; set; }

        /// <summary>
        /// Items of the context menu, filled in step with ListGPObjExTypes, so an item's index in
        /// one list picks the type at the same index in the other.
        /// </summary>
        private List<ToolStripItem> ListToolStripItem { get; set; }

        private List<GPObjectExTypes> ListGPObjExTypes { get; set; }

        /// <summary>
        /// Cell chosen by the last Add-mode click; kept after the context menu opens so
        /// OnToolStripItem_Click places the object there even though the mouse has since moved onto
        /// the menu.
        /// </summary>
        private int Column { get; set; }

        private int Row { get; set; }

        private void Init()
        {
            ListToolStripItem = new List<ToolStripItem>();
            ListGPObjExTypes = new List<GPObjectExTypes>();

            // Passing the Add button as sender checks it and unchecks the others; the null event
            // args are never read.
            m_ToolStripButton_Add_Click(m_ToolStripButton_Add, null);

            // Block numbers 1 to 99, so index 0 selects block 1.
            for (int i = 1; i < 100; i++)
            {
                m_ToolStripComboBox_Block.Items.Add(i);
            }

            using (Pen grayPen = new Pen(Color.Black))
            {
                try
                {
                    // The old grid image is disposed before it is replaced, so repeated drawing
                    // does not hold on to earlier bitmaps.
                    if (m_PictureBox_Plan.Image != null)
                    {
                        m_PictureBox_Plan.Image.Dispose();
                    }

                    Bitmap bmp = new Bitmap(m_PictureBox_Plan.Width, m_PictureBox_Plan.Height);

                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // Lines run every 25 pixels from 25 up to just below the edge; with a
                        // width of 2000 the last vertical line is at 1975, and the borders at 0
                        // come from the picture edge.
                        for (int i = m_ObjectSize; i < m_PictureBox_Plan.Width; i += m_ObjectSize)
                        {
                            g.DrawLine(grayPen, i, 0, i, bmp.Height);
                        }

                        for (int i = m_ObjectSize; i < m_PictureBox_Plan.Height; i += m_ObjectSize)
                        {
                            g.DrawLine(grayPen, 0, i, bmp.Width, i);
                        }

                        g.Flush();
                    }

                    m_PictureBox_Plan.Image = bmp;

                    // Each loaded control is placed at its stored pixel Left/Top and subscribed,
                    // so mode-dependent clicks reach gpObjectExControl_OnClickEvent.
                    GPObjectExControls = GPExHelper.Load(m_Logger, CGControl, FileName);

                    foreach (GPObjectExControl gpObjectExControl in GPObjectExControls)
                    {
                        m_PictureBox_Plan.Controls.Add(gpObjectExControl);
                        gpObjectExControl.Location = new Point(gpObjectExControl.GPObject.Left, gpObjectExControl.GPObject.Top);
                        gpObjectExControl.OnClickEvent += new GPObjectExControl.OnClick(gpObjectExControl_OnClickEvent);
                        gpObjectExControl.Show();
                    }

                    // Selecting an item raises SelectedIndexChanged, which marks the objects of
                    // block 1 as Inner and all others as Outer; this has to come after loading so
                    // the marks reach the loaded controls.
                    m_ToolStripComboBox_Block.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    // Errors are logged, not rethrown, so the form stays open with whatever was
                    // set up before the failure, for example with no block selected if loading
                    // threw.
                    m_Logger.AddException(LogLevel.Error, ex);
                }
            }
        }

        /// <summary>
        /// Maps a side number to the side of the neighbouring cell that faces back: 1 and 3 swap, 2
        /// and 4 swap, and any other input yields 2.
        /// </summary>
        private int GetWayTurned(int way)
        {
            if (way == 1)
            {
                return 3;
            }
            if (way == 2)
            {
                return 4;
            }
            if (way == 3)
            {
                return 1;
            }

            return 2;
        }

        /// <summary>
        /// Matches Left and Top (pixels) against the cell col/row and returns the first hit, or null
        /// when nothing matches.
        /// </summary>
        private GPObjectEx GetObjectFromPosition(int col, int row)
        {
            GPObjectEx resultObject = null;

            foreach (GPObjectExControl gpObjectExControl in GPObjectExControls)
            {
                if (gpObjectExControl.GPObject.Left == col * m_ObjectSize && gpObjectExControl.GPObject.Top == row * m_ObjectSize)
                {
                    resultObject = gpObjectExControl.GPObject;
                    break;
                }
            }

            return resultObject;
        }

        /// <summary>
        /// Returns what the neighbour at (col,row) offers on the side facing the cell being filled,
        /// or -1 for no constraint. Example: when filling cell (5,2), the left neighbour (4,2) is
        /// asked with way 1, so its side 3, the one touching (5,2), is read.
        /// </summary>
        private int GetOptionFromPosition(int col, int row, int way)
        {
            if (col < 0 || row < 0)
            {
                return -1;
            }

            // Testing only for equality with MaxCol and MaxRow is enough here because the callers
            // step just one cell beyond a clicked cell that lies inside the grid.
            if (col == MaxCol || row == MaxRow)
            {
                return -1;
            }

            GPObjectEx gpObject = GetObjectFromPosition(col, row);

            // An empty cell imposes no constraint.
            if (gpObject == null)
            {
                return -1;
            }

            return gpObject.WayOption(GetWayTurned(way));
        }

        /// <summary>
        /// Narrows the full type catalog to the types whose connection on each side equals what the
        /// neighbour offers there; a side with -1 accepts anything, so in an empty area every type
        /// is returned. Sides are numbered 1 left, 2 row+1, 3 right, 4 row-1.
        /// </summary>
        private List<GPObjectExTypes> SearchPossibleObjects(int col, int row)
        {
            int connection1 = GetOptionFromPosition(col - 1, row, 1);
            int connection2 = GetOptionFromPosition(col, row + 1, 2);
            int connection3 = GetOptionFromPosition(col + 1, row, 3);
            int connection4 = GetOptionFromPosition(col, row - 1, 4);

            List<GPObjectExTypes> gpObjects = new List<GPObjectExTypes>();

            foreach (GPObjectExTypes gpObject in GPObjectExTypes.GPObjects)
            {
                // Each side is compared after applying the type's own RotateFlip to its
                // connections, so the type's orientation is part of the match.
                if (connection1 == -1 || connection1 == gpObject.Connections.RotateFlipConnections(gpObject.RotateFlip).Connection1)
                {
                    if (connection2 == -1 || connection2 == gpObject.Connections.RotateFlipConnections(gpObject.RotateFlip).Connection2)
                    {
                        if (connection3 == -1 || connection3 == gpObject.Connections.RotateFlipConnections(gpObject.RotateFlip).Connection3)
                        {
                            if (connection4 == -1 || connection4 == gpObject.Connections.RotateFlipConnections(gpObject.RotateFlip).Connection4)
                            {
                                gpObjects.Add(gpObject);
                            }
                        }
                    }
                }
            }

            return gpObjects;
        }

        /// <summary>
        /// Unsubscribes and disposes the context menu items and empties ListToolStripItem;
        /// ListGPObjExTypes is left as it is until the next menu is built.
        /// </summary>
        private void ClearToolStripMenu()
        {
            foreach (ToolStripItem item in ListToolStripItem)
            {
                item.Click -= OnToolStripItem_Click;
                item.Dispose();
            }

            ListToolStripItem.Clear();
        }

        /// <summary>
        /// Builds the German orientation label for menu items. RotateFlipType has only eight
        /// distinct values, its other names being aliases of them, so each defined value hits a
        /// case and the empty result only occurs for values outside the enum.
        /// </summary>
        private String GetRotateFlipText(RotateFlipType rotateFlip)
        {
            String result = "";

            switch (rotateFlip)
            {
                case RotateFlipType.RotateNoneFlipNone:
                    result = "normal";
                    break;
                case RotateFlipType.Rotate90FlipNone:
                    result = "Drehung 90°";
                    break;
                case RotateFlipType.Rotate180FlipNone:
                    result = "Drehung 180°";
                    break;
                case RotateFlipType.Rotate270FlipNone:
                    result = "Drehung 270°";
                    break;
                case RotateFlipType.RotateNoneFlipX:
                    result = "X-Spiegelung, normal";
                    break;
                case RotateFlipType.Rotate90FlipX:
                    result = "X-Spiegelung, Drehung 90°";
                    break;
                case RotateFlipType.Rotate180FlipX:
                    result = "X-Spiegelung, Drehung 180°";
                    break;
                case RotateFlipType.Rotate270FlipX:
                    result = "X-Spiegelung, Drehung 270°";
                    break;
                default:
                    break;
            }

            return result;
        }

        private void AddGPObjectExControl(bool menuStrip)
        {
            int row;
            // DivRem's quotient is the cell index, and both remainders go into the local row
            // without being used. Example: the mouse at (130, 62) gives Column 5 and Row 2, so the
            // object's origin becomes (125, 50).
            Column = Math.DivRem(m_Mouse_X, m_ObjectSize, out row);
            Row = Math.DivRem(m_Mouse_Y, m_ObjectSize, out row);

            List<GPObjectExTypes> gpObjExTypes = SearchPossibleObjects(Column, Row);

            if (menuStrip)
            {
                // The old menu entries are removed and both parallel lists are refilled in the
                // same order; the object itself is created later in OnToolStripItem_Click.
                m_ContextMenuStrip.Items.Clear();
                ListToolStripItem.Clear();
                ListGPObjExTypes.Clear();

                foreach (GPObjectExTypes item in gpObjExTypes)
                {
                    var toolStripItem = m_ContextMenuStrip.Items.Add(item.GetImage());
                    toolStripItem.Text = string.Format("{0} {1}", item.Identifier, GetRotateFlipText(item.RotateFlip));
                    toolStripItem.Click += OnToolStripItem_Click;
                    ListToolStripItem.Add(toolStripItem);
                    ListGPObjExTypes.Add(item);
                }

                m_ContextMenuStrip.Show(m_PictureBox_Plan, m_Mouse_X, m_Mouse_Y);
            }
            else
            {
                // A modal catalog limited to the matching types; only OK creates an object, placed
                // at the cell origin and given the block selected in the combo box.
                using (GPObjectExCatalogForm frm = new GPObjectExCatalogForm(gpObjExTypes))
                {
                    try
                    {
                        DialogResult result = frm.ShowDialog();

                        if (result == DialogResult.OK)
                        {
                            // The cast needs an int to be selected in the combo box, which Init
                            // sets.
                            GPObjectEx gpObject = new GPObjectEx(frm.SelectedObject, Column * m_ObjectSize, Row * m_ObjectSize, (int)m_ToolStripComboBox_Block.SelectedItem);

                            GPObjectExControl gpObjectExControl = new GPObjectExControl(gpObject)
                            {
                                Location = new Point(gpObject.Left, gpObject.Top),
                                Parent = m_PictureBox_Plan,
                                MarkType = gpObject.Block == (int)m_ToolStripComboBox_Block.SelectedItem ? MarkTypes.Inner : MarkTypes.Outer
                            };
                            gpObjectExControl.OnClickEvent += new GPObjectExControl.OnClick(gpObjectExControl_OnClickEvent);

                            // Adding to GPObjectExControls makes the new object part of the saved
                            // plan and visible to later neighbour searches.
                            GPObjectExControls.Add(gpObjectExControl);
                            gpObjectExControl.Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        m_Logger.AddException(LogLevel.Error, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current object list to FileName; false means failure, which FormClosing
        /// handles by keeping the form open.
        /// </summary>
        private bool Save()
        {
            return GPExHelper.Save(m_Logger, FileName, GPObjectExControls);
        }

        private void m_PictureBox_Plan_MouseMove(object sender, MouseEventArgs e)
        {
            // The click handlers rely on this, since AddGPObjectExControl reads these stored
            // coordinates and not the click's event args.
            m_Mouse_X = e.X;
            m_Mouse_Y = e.Y;
        }

        private void OnToolStripItem_Click(object sender, EventArgs e)
        {
            if (!(sender is ToolStripItem))
            {
                return;
            }

            // An item that is not in ListToolStripItem gives -1 and creates nothing.
            int index = ListToolStripItem.IndexOf((ToolStripItem)sender);

            if (index > -1)
            {
                GPObjectExTypes type = ListGPObjExTypes[index];
                GPObjectEx gpObject = new GPObjectEx(type, Column * m_ObjectSize, Row * m_ObjectSize, (int)m_ToolStripComboBox_Block.SelectedItem);

                GPObjectExControl gpObjectExControl = new GPObjectExControl(gpObject)
                {
                    Location = new Point(gpObject.Left, gpObject.Top),
                    Parent = m_PictureBox_Plan,
                    MarkType = MarkTypes.Outer,
                };
                gpObjectExControl.OnClickEvent += new GPObjectExControl.OnClick(gpObjectExControl_OnClickEvent);

                GPObjectExControls.Add(gpObjectExControl);
                gpObjectExControl.Show();
            }

            // The menu items are disposed after every item click, whether or not an object was
            // created.
            ClearToolStripMenu();
        }

        /// <summary>
        /// Called from the control's own click event; the control is detached from the handler, the
        /// picture box and the plan list before disposal, so it is neither saved nor found by later
        /// neighbour searches.
        /// </summary>
        private void RemoveGPObjectExControl(GPObjectExControl con)
        {
            con.OnClickEvent -= new GPObjectExControl.OnClick(gpObjectExControl_OnClickEvent);
            m_PictureBox_Plan.Controls.Remove(con);
            GPObjectExControls.Remove(con);
            con.Dispose();
        }

        /// <summary>
        /// Gives the object the combo box's block and marks it Inner, since it now belongs to the
        /// block being shown.
        /// </summary>
        private void SetBlockGPObjectExControl(GPObjectExControl con)
        {
            con.GPObject.Block = (int)m_ToolStripComboBox_Block.SelectedItem;
            con.MarkType = con.GPObject.Block == (int)m_ToolStripComboBox_Block.SelectedItem ? MarkTypes.Inner : MarkTypes.Outer;
        }

        private void PropertiesGPObjectExControl(GPObjectExControl con)
        {
            using (GPObjectExConfigurationForm frm = new GPObjectExConfigurationForm(CGControl, con))
            {
                try
                {
                    // The dialog result is not evaluated; only exceptions are handled, by logging.
                    DialogResult result = frm.ShowDialog();
                }
                catch (Exception ex)
                {
                    m_Logger.AddException(LogLevel.Error, ex);
                }
            }
        }

        /// <summary>
        /// Highlights the members of one block: Inner where Block matches, Outer for all others.
        /// </summary>
        private void ShowBlock(int block)
        {
            foreach (GPObjectExControl con in GPObjectExControls)
            {
                con.MarkType = con.GPObject.Block == block ? MarkTypes.Inner : MarkTypes.Outer;
            }
        }

        private void gpObjectExControl_OnClickEvent(object sender, EventArgs e)
        {
            // In Add mode this handler does nothing, so new objects come only from clicks on the
            // grid itself.
            if (sender is GPObjectExControl)
            {
                if (EditorMode == EditorModes.Delete)
                {
                    RemoveGPObjectExControl((GPObjectExControl)sender);
                }
                if (EditorMode == EditorModes.Properties)
                {
                    PropertiesGPObjectExControl((GPObjectExControl)sender);
                }
                if (EditorMode == EditorModes.SetBlock)
                {
                    SetBlockGPObjectExControl((GPObjectExControl)sender);
                }
            }
        }

        /// <summary>
        /// Makes the four mode buttons act as a radio group: only the passed button stays checked,
        /// which also overrides the toggle that CheckOnClick applies to Add and Delete.
        /// </summary>
        private void ResetToolStripButtonStates(ToolStripButton button)
        {
            m_ToolStripButton_Add.Checked = m_ToolStripButton_Add == button;
            m_ToolStripButton_Delete.Checked = m_ToolStripButton_Delete == button;
            m_ToolStripButton_Properties.Checked = m_ToolStripButton_Properties == button;
            m_ToolStripButton_SetBlock.Checked = m_ToolStripButton_SetBlock == button;
        }

        private void m_ToolStripButton_Add_Click(object sender, EventArgs e)
        {
            ResetToolStripButtonStates((ToolStripButton)sender);
            EditorMode = EditorModes.Add;
        }

        private void m_ToolStripButton_Delete_Click(object sender, EventArgs e)
        {
            ResetToolStripButtonStates((ToolStripButton)sender);
            EditorMode = EditorModes.Delete;
        }

        private void m_ToolStripButton_Properties_Click(object sender, EventArgs e)
        {
            ResetToolStripButtonStates((ToolStripButton)sender);
            EditorMode = EditorModes.Properties;
        }

        private void m_ToolStripButton_SetBlock_Click(object sender, EventArgs e)
        {
            ResetToolStripButtonStates((ToolStripButton)sender);
            EditorMode = EditorModes.SetBlock;
        }

        private void m_ToolStripComboBox_Block_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The type check skips a cleared selection, where SelectedItem is null.
            if (m_ToolStripComboBox_Block.SelectedItem is int)
            {
                ShowBlock((int)m_ToolStripComboBox_Block.SelectedItem);
            }
        }

        private void m_PictureBox_Plan_MouseClick(object sender, MouseEventArgs e)
        {
            if (EditorMode == EditorModes.Add)
            {
                // Right button opens the candidate context menu, any other button the catalog
                // dialog.
                AddGPObjectExControl(e.Button == MouseButtons.Right);
            }
        }

        /// <summary>
        /// Yes saves and closes only if saving succeeds; No closes without saving; Cancel or a
        /// failed save keeps the form open. Both closing paths set DialogResult to OK.
        /// </summary>
        private void GleisplanExEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult result = MessageBox.Show("Änderungen speichern?", "Frage", MessageBoxButtons.YesNoCancel);

            if (result == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            if (result == DialogResult.Yes)
            {
                if (!Save())
                {
                    MessageBox.Show("Speichern fehlgeschlagen", "Fehler");
                    e.Cancel = true;
                    return;
                }
            }

            DialogResult = DialogResult.OK;
        }
    }
}
