/*
 * Shows a saved track plan without editing: the objects loaded from FileName are placed at their
 * stored pixel positions in a scrolling panel, shown and started.
 */
using ECoSControl;
using Ralranor.Log;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ControlGui
{
    public partial class GleisplanExForm : Form
    {
        private ILogger m_Logger;

        private CGControl CGControl { get; set; }

        private String FileName { get; set; }

        private void Init()
        {
            List<GPObjectExControl> gpObjectExControls = GPExHelper.Load(m_Logger, CGControl, FileName);

            foreach (GPObjectExControl gpObjectExControl in gpObjectExControls)
            {
                m_Panel.Controls.Add(gpObjectExControl);
                gpObjectExControl.Location = new System.Drawing.Point(gpObjectExControl.GPObject.Left, gpObjectExControl.GPObject.Top);
                gpObjectExControl.Show();
                // Start is called only once the control is in the panel, positioned and shown.
                gpObjectExControl.Start();
            }
        }

        public GleisplanExForm(ILogger logger, CGControl cgControl, String fileName)
        {
            m_Logger = logger;

            CGControl = cgControl;
            FileName = fileName;
            
            // InitializeComponent has to run first, because Init adds the controls to the panel it
            // creates.
            InitializeComponent();

            Init();
        }
    }
}
