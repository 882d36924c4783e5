/*
 * Shows a dialog listing the given object types as clickable controls, grouped in rows by
 * identifier. Clicking one stores its type in SelectedObject and sets DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ControlGui
{
    public partial class GPObjectExCatalogForm : Form
    {
        public GPObjectExTypes SelectedObject { get; private set; }
        private List<GPObjectExTypes> ListGPObjectEx { get; set; }

        /// <summary>
        /// A new row starts only when the identifier differs from the previous entry, so an
        /// identifier that reappears after another one gets a row of its own. Example: A, A, B
        /// gives a label at (10,0) and controls at (200,0) and (230,0), then a label at (10,35) and
        /// a control at (200,35).
        /// </summary>
        private void Init()
        {
            string lastIdentifier = "";
            int left = 0, top = 0;
            foreach (GPObjectExTypes gpObj in ListGPObjectEx)
            {
                if (lastIdentifier != "")
                {
                    if (gpObj.Identifier != lastIdentifier)
                    {
                        top += 35;
                        left = 0;
                        lastIdentifier = gpObj.Identifier;
                    }
                    else
                    {
                        left += 30;
                    }
                }
                else
                {
                    lastIdentifier = gpObj.Identifier;
                }
                
                if (left == 0)
                {
                    Label label = new Label() { Text = gpObj.Identifier, Location = new Point(10, top), Parent = m_Panel, Width = 180, };
                    label.Show();
                    left += 200;
                }

                GPObjectExControl con = new GPObjectExControl(new GPObjectEx(gpObj, 0, 0, 0)) { Location = new Point(left, top), };
                con.OnClickEvent += new GPObjectExControl.OnClick(con_OnClickEvent);
                m_Panel.Controls.Add(con);
                con.Show();
            }
        }

        void con_OnClickEvent(object sender, EventArgs e)
        {
            SelectedObject = ((GPObjectExControl)sender).GPObject.Type;
            DialogResult = DialogResult.OK;
        }

        public GPObjectExCatalogForm(List<GPObjectExTypes> objects)
        {
            ListGPObjectEx = objects;
            // InitializeComponent must run before Init, because Init adds controls to m_Panel.
            InitializeComponent();
            Init();
        }
    }
}
