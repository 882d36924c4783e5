/*
 * Shows the traffic of a shared CGCom connection in a window, with a list box per message category
 * plus one for raw send/receive text and one for requests still awaiting an answer. CGCom events
 * arrive at the m_ECoSCom_* handlers, which use Invoke to re-raise them through the form's own
 * public events. Those events are handled by the *InternalVoid methods, which format entries via
 * AddLogEntry, with the newest entry on top. Load attaches both layers of handlers and Closing
 * detaches them, so the form only listens while it is open.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ECoSCom.TCP;
using ECoSCom;
using Ralranor;
using Ralranor.Log;

namespace ECoSControlGui
{
	/// <summary>
	/// Topmost tool window without taskbar entry or minimize/maximize boxes, laid out entirely from
	/// the form's resource file.
	/// </summary>
	public class VerbindungslogForm : System.Windows.Forms.Form
	{
		#region Private members

		/// <summary>
		/// Receives a warning whenever forwarding a CGCom event to the UI thread throws.
		/// </summary>
		ILogger m_Logger;

		#endregion Private members

		#region Windows Form Designer generated code

		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label m_Label_Basis;
		private System.Windows.Forms.ListBox m_ListBox_Basis;
		private System.Windows.Forms.ListBox m_ListBox_LokManager;
		private System.Windows.Forms.Label m_Label_LokManager;
		private System.Windows.Forms.ListBox m_ListBox_SchaltartikelManager;
		private System.Windows.Forms.Label m_Label_SchaltartikelManager;
		private System.Windows.Forms.ListBox m_ListBox_Object;
		private System.Windows.Forms.Label m_Label_Object;
		private System.Windows.Forms.ListBox m_ListBox_Error;
		private System.Windows.Forms.Label m_Label_Error;
		private System.Windows.Forms.ListBox m_ListBox_S88Manager;
		private System.Windows.Forms.Label m_Label_S88Manager;
		private System.Windows.Forms.ListBox m_ListBox_Kommunication;
		private System.Windows.Forms.Label m_Label_Kommunication;
		private System.Windows.Forms.ListBox m_ListBox_NoResponse;
		private System.Windows.Forms.Label m_Label_NoResponse;
		/// <summary>
		/// Connection supplied by the caller and only subscribed to here; Load and Closing
		/// dereference it, so it must not be null.
		/// </summary>
		private CGCom m_ECoSCom = null;

		/// <summary>
		/// Only stores its arguments; no events are attached until Load, so nothing that happens on
		/// the connection before the form loads is logged.
		/// </summary>
		public VerbindungslogForm(ILogger logger, CGCom ecosCom)
		{
			//
			// Required for Windows Form Designer support
			//
			m_Logger = logger;
			InitializeComponent();

			m_ECoSCom = ecosCom;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so the null check is what keeps this
			// from throwing.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(VerbindungslogForm));
			this.m_Label_Basis = new System.Windows.Forms.Label();
			this.m_ListBox_Basis = new System.Windows.Forms.ListBox();
			this.m_ListBox_LokManager = new System.Windows.Forms.ListBox();
			this.m_Label_LokManager = new System.Windows.Forms.Label();
			this.m_ListBox_SchaltartikelManager = new System.Windows.Forms.ListBox();
			this.m_Label_SchaltartikelManager = new System.Windows.Forms.Label();
			this.m_ListBox_Object = new System.Windows.Forms.ListBox();
			this.m_Label_Object = new System.Windows.Forms.Label();
			this.m_ListBox_Error = new System.Windows.Forms.ListBox();
			this.m_Label_Error = new System.Windows.Forms.Label();
			this.m_ListBox_S88Manager = new System.Windows.Forms.ListBox();
			this.m_Label_S88Manager = new System.Windows.Forms.Label();
			this.m_ListBox_Kommunication = new System.Windows.Forms.ListBox();
			this.m_Label_Kommunication = new System.Windows.Forms.Label();
			this.m_ListBox_NoResponse = new System.Windows.Forms.ListBox();
			this.m_Label_NoResponse = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_Label_Basis
			// 
			this.m_Label_Basis.AccessibleDescription = resources.GetString("m_Label_Basis.AccessibleDescription");
			this.m_Label_Basis.AccessibleName = resources.GetString("m_Label_Basis.AccessibleName");
			this.m_Label_Basis.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_Basis.Anchor")));
			this.m_Label_Basis.AutoSize = ((bool)(resources.GetObject("m_Label_Basis.AutoSize")));
			this.m_Label_Basis.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_Basis.Dock")));
			this.m_Label_Basis.Enabled = ((bool)(resources.GetObject("m_Label_Basis.Enabled")));
			this.m_Label_Basis.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_Basis.Font")));
			this.m_Label_Basis.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_Basis.Image")));
			this.m_Label_Basis.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Basis.ImageAlign")));
			this.m_Label_Basis.ImageIndex = ((int)(resources.GetObject("m_Label_Basis.ImageIndex")));
			this.m_Label_Basis.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_Basis.ImeMode")));
			this.m_Label_Basis.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_Basis.Location")));
			this.m_Label_Basis.Name = "m_Label_Basis";
			this.m_Label_Basis.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_Basis.RightToLeft")));
			this.m_Label_Basis.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_Basis.Size")));
			this.m_Label_Basis.TabIndex = ((int)(resources.GetObject("m_Label_Basis.TabIndex")));
			this.m_Label_Basis.Text = resources.GetString("m_Label_Basis.Text");
			this.m_Label_Basis.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Basis.TextAlign")));
			this.m_Label_Basis.Visible = ((bool)(resources.GetObject("m_Label_Basis.Visible")));
			// 
			// m_ListBox_Basis
			// 
			this.m_ListBox_Basis.AccessibleDescription = resources.GetString("m_ListBox_Basis.AccessibleDescription");
			this.m_ListBox_Basis.AccessibleName = resources.GetString("m_ListBox_Basis.AccessibleName");
			this.m_ListBox_Basis.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_Basis.Anchor")));
			this.m_ListBox_Basis.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_Basis.BackgroundImage")));
			this.m_ListBox_Basis.ColumnWidth = ((int)(resources.GetObject("m_ListBox_Basis.ColumnWidth")));
			this.m_ListBox_Basis.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_Basis.Dock")));
			this.m_ListBox_Basis.Enabled = ((bool)(resources.GetObject("m_ListBox_Basis.Enabled")));
			this.m_ListBox_Basis.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_Basis.Font")));
			this.m_ListBox_Basis.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_Basis.HorizontalExtent")));
			this.m_ListBox_Basis.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_Basis.HorizontalScrollbar")));
			this.m_ListBox_Basis.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_Basis.ImeMode")));
			this.m_ListBox_Basis.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_Basis.IntegralHeight")));
			this.m_ListBox_Basis.ItemHeight = ((int)(resources.GetObject("m_ListBox_Basis.ItemHeight")));
			this.m_ListBox_Basis.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_Basis.Location")));
			this.m_ListBox_Basis.Name = "m_ListBox_Basis";
			this.m_ListBox_Basis.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_Basis.RightToLeft")));
			this.m_ListBox_Basis.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_Basis.ScrollAlwaysVisible")));
			this.m_ListBox_Basis.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_Basis.Size")));
			this.m_ListBox_Basis.TabIndex = ((int)(resources.GetObject("m_ListBox_Basis.TabIndex")));
			this.m_ListBox_Basis.Visible = ((bool)(resources.GetObject("m_ListBox_Basis.Visible")));
			// 
			// m_ListBox_LokManager
			// 
			this.m_ListBox_LokManager.AccessibleDescription = resources.GetString("m_ListBox_LokManager.AccessibleDescription");
			this.m_ListBox_LokManager.AccessibleName = resources.GetString("m_ListBox_LokManager.AccessibleName");
			this.m_ListBox_LokManager.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_LokManager.Anchor")));
			this.m_ListBox_LokManager.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_LokManager.BackgroundImage")));
			this.m_ListBox_LokManager.ColumnWidth = ((int)(resources.GetObject("m_ListBox_LokManager.ColumnWidth")));
			this.m_ListBox_LokManager.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_LokManager.Dock")));
			this.m_ListBox_LokManager.Enabled = ((bool)(resources.GetObject("m_ListBox_LokManager.Enabled")));
			this.m_ListBox_LokManager.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_LokManager.Font")));
			this.m_ListBox_LokManager.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_LokManager.HorizontalExtent")));
			this.m_ListBox_LokManager.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_LokManager.HorizontalScrollbar")));
			this.m_ListBox_LokManager.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_LokManager.ImeMode")));
			this.m_ListBox_LokManager.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_LokManager.IntegralHeight")));
			this.m_ListBox_LokManager.ItemHeight = ((int)(resources.GetObject("m_ListBox_LokManager.ItemHeight")));
			this.m_ListBox_LokManager.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_LokManager.Location")));
			this.m_ListBox_LokManager.Name = "m_ListBox_LokManager";
			this.m_ListBox_LokManager.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_LokManager.RightToLeft")));
			this.m_ListBox_LokManager.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_LokManager.ScrollAlwaysVisible")));
			this.m_ListBox_LokManager.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_LokManager.Size")));
			this.m_ListBox_LokManager.TabIndex = ((int)(resources.GetObject("m_ListBox_LokManager.TabIndex")));
			this.m_ListBox_LokManager.Visible = ((bool)(resources.GetObject("m_ListBox_LokManager.Visible")));
			// 
			// m_Label_LokManager
			// 
			this.m_Label_LokManager.AccessibleDescription = resources.GetString("m_Label_LokManager.AccessibleDescription");
			this.m_Label_LokManager.AccessibleName = resources.GetString("m_Label_LokManager.AccessibleName");
			this.m_Label_LokManager.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_LokManager.Anchor")));
			this.m_Label_LokManager.AutoSize = ((bool)(resources.GetObject("m_Label_LokManager.AutoSize")));
			this.m_Label_LokManager.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_LokManager.Dock")));
			this.m_Label_LokManager.Enabled = ((bool)(resources.GetObject("m_Label_LokManager.Enabled")));
			this.m_Label_LokManager.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_LokManager.Font")));
			this.m_Label_LokManager.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_LokManager.Image")));
			this.m_Label_LokManager.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_LokManager.ImageAlign")));
			this.m_Label_LokManager.ImageIndex = ((int)(resources.GetObject("m_Label_LokManager.ImageIndex")));
			this.m_Label_LokManager.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_LokManager.ImeMode")));
			this.m_Label_LokManager.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_LokManager.Location")));
			this.m_Label_LokManager.Name = "m_Label_LokManager";
			this.m_Label_LokManager.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_LokManager.RightToLeft")));
			this.m_Label_LokManager.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_LokManager.Size")));
			this.m_Label_LokManager.TabIndex = ((int)(resources.GetObject("m_Label_LokManager.TabIndex")));
			this.m_Label_LokManager.Text = resources.GetString("m_Label_LokManager.Text");
			this.m_Label_LokManager.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_LokManager.TextAlign")));
			this.m_Label_LokManager.Visible = ((bool)(resources.GetObject("m_Label_LokManager.Visible")));
			// 
			// m_ListBox_SchaltartikelManager
			// 
			this.m_ListBox_SchaltartikelManager.AccessibleDescription = resources.GetString("m_ListBox_SchaltartikelManager.AccessibleDescription");
			this.m_ListBox_SchaltartikelManager.AccessibleName = resources.GetString("m_ListBox_SchaltartikelManager.AccessibleName");
			this.m_ListBox_SchaltartikelManager.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_SchaltartikelManager.Anchor")));
			this.m_ListBox_SchaltartikelManager.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_SchaltartikelManager.BackgroundImage")));
			this.m_ListBox_SchaltartikelManager.ColumnWidth = ((int)(resources.GetObject("m_ListBox_SchaltartikelManager.ColumnWidth")));
			this.m_ListBox_SchaltartikelManager.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_SchaltartikelManager.Dock")));
			this.m_ListBox_SchaltartikelManager.Enabled = ((bool)(resources.GetObject("m_ListBox_SchaltartikelManager.Enabled")));
			this.m_ListBox_SchaltartikelManager.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_SchaltartikelManager.Font")));
			this.m_ListBox_SchaltartikelManager.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_SchaltartikelManager.HorizontalExtent")));
			this.m_ListBox_SchaltartikelManager.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_SchaltartikelManager.HorizontalScrollbar")));
			this.m_ListBox_SchaltartikelManager.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_SchaltartikelManager.ImeMode")));
			this.m_ListBox_SchaltartikelManager.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_SchaltartikelManager.IntegralHeight")));
			this.m_ListBox_SchaltartikelManager.ItemHeight = ((int)(resources.GetObject("m_ListBox_SchaltartikelManager.ItemHeight")));
			this.m_ListBox_SchaltartikelManager.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_SchaltartikelManager.Location")));
			this.m_ListBox_SchaltartikelManager.Name = "m_ListBox_SchaltartikelManager";
			this.m_ListBox_SchaltartikelManager.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_SchaltartikelManager.RightToLeft")));
			this.m_ListBox_SchaltartikelManager.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_SchaltartikelManager.ScrollAlwaysVisible")));
			this.m_ListBox_SchaltartikelManager.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_SchaltartikelManager.Size")));
			this.m_ListBox_SchaltartikelManager.TabIndex = ((int)(resources.GetObject("m_ListBox_SchaltartikelManager.TabIndex")));
			this.m_ListBox_SchaltartikelManager.Visible = ((bool)(resources.GetObject("m_ListBox_SchaltartikelManager.Visible")));
			// 
			// m_Label_SchaltartikelManager
			// 
			this.m_Label_SchaltartikelManager.AccessibleDescription = resources.GetString("m_Label_SchaltartikelManager.AccessibleDescription");
			this.m_Label_SchaltartikelManager.AccessibleName = resources.GetString("m_Label_SchaltartikelManager.AccessibleName");
			this.m_Label_SchaltartikelManager.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_SchaltartikelManager.Anchor")));
			this.m_Label_SchaltartikelManager.AutoSize = ((bool)(resources.GetObject("m_Label_SchaltartikelManager.AutoSize")));
			this.m_Label_SchaltartikelManager.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_SchaltartikelManager.Dock")));
			this.m_Label_SchaltartikelManager.Enabled = ((bool)(resources.GetObject("m_Label_SchaltartikelManager.Enabled")));
			this.m_Label_SchaltartikelManager.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_SchaltartikelManager.Font")));
			this.m_Label_SchaltartikelManager.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_SchaltartikelManager.Image")));
			this.m_Label_SchaltartikelManager.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_SchaltartikelManager.ImageAlign")));
			this.m_Label_SchaltartikelManager.ImageIndex = ((int)(resources.GetObject("m_Label_SchaltartikelManager.ImageIndex")));
			this.m_Label_SchaltartikelManager.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_SchaltartikelManager.ImeMode")));
			this.m_Label_SchaltartikelManager.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_SchaltartikelManager.Location")));
			this.m_Label_SchaltartikelManager.Name = "m_Label_SchaltartikelManager";
			this.m_Label_SchaltartikelManager.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_SchaltartikelManager.RightToLeft")));
			this.m_Label_SchaltartikelManager.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_SchaltartikelManager.Size")));
			this.m_Label_SchaltartikelManager.TabIndex = ((int)(resources.GetObject("m_Label_SchaltartikelManager.TabIndex")));
			this.m_Label_SchaltartikelManager.Text = resources.GetString("m_Label_SchaltartikelManager.Text");
			this.m_Label_SchaltartikelManager.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_SchaltartikelManager.TextAlign")));
			this.m_Label_SchaltartikelManager.Visible = ((bool)(resources.GetObject("m_Label_SchaltartikelManager.Visible")));
			// 
			// m_ListBox_Object
			// 
			this.m_ListBox_Object.AccessibleDescription = resources.GetString("m_ListBox_Object.AccessibleDescription");
			this.m_ListBox_Object.AccessibleName = resources.GetString("m_ListBox_Object.AccessibleName");
			this.m_ListBox_Object.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_Object.Anchor")));
			this.m_ListBox_Object.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_Object.BackgroundImage")));
			this.m_ListBox_Object.ColumnWidth = ((int)(resources.GetObject("m_ListBox_Object.ColumnWidth")));
			this.m_ListBox_Object.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_Object.Dock")));
			this.m_ListBox_Object.Enabled = ((bool)(resources.GetObject("m_ListBox_Object.Enabled")));
			this.m_ListBox_Object.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_Object.Font")));
			this.m_ListBox_Object.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_Object.HorizontalExtent")));
			this.m_ListBox_Object.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_Object.HorizontalScrollbar")));
			this.m_ListBox_Object.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_Object.ImeMode")));
			this.m_ListBox_Object.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_Object.IntegralHeight")));
			this.m_ListBox_Object.ItemHeight = ((int)(resources.GetObject("m_ListBox_Object.ItemHeight")));
			this.m_ListBox_Object.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_Object.Location")));
			this.m_ListBox_Object.Name = "m_ListBox_Object";
			this.m_ListBox_Object.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_Object.RightToLeft")));
			this.m_ListBox_Object.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_Object.ScrollAlwaysVisible")));
			this.m_ListBox_Object.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_Object.Size")));
			this.m_ListBox_Object.TabIndex = ((int)(resources.GetObject("m_ListBox_Object.TabIndex")));
			this.m_ListBox_Object.Visible = ((bool)(resources.GetObject("m_ListBox_Object.Visible")));
			// 
			// m_Label_Object
			// 
			this.m_Label_Object.AccessibleDescription = resources.GetString("m_Label_Object.AccessibleDescription");
			this.m_Label_Object.AccessibleName = resources.GetString("m_Label_Object.AccessibleName");
			this.m_Label_Object.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_Object.Anchor")));
			this.m_Label_Object.AutoSize = ((bool)(resources.GetObject("m_Label_Object.AutoSize")));
			this.m_Label_Object.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_Object.Dock")));
			this.m_Label_Object.Enabled = ((bool)(resources.GetObject("m_Label_Object.Enabled")));
			this.m_Label_Object.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_Object.Font")));
			this.m_Label_Object.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_Object.Image")));
			this.m_Label_Object.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Object.ImageAlign")));
			this.m_Label_Object.ImageIndex = ((int)(resources.GetObject("m_Label_Object.ImageIndex")));
			this.m_Label_Object.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_Object.ImeMode")));
			this.m_Label_Object.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_Object.Location")));
			this.m_Label_Object.Name = "m_Label_Object";
			this.m_Label_Object.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_Object.RightToLeft")));
			this.m_Label_Object.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_Object.Size")));
			this.m_Label_Object.TabIndex = ((int)(resources.GetObject("m_Label_Object.TabIndex")));
			this.m_Label_Object.Text = resources.GetString("m_Label_Object.Text");
			this.m_Label_Object.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Object.TextAlign")));
			this.m_Label_Object.Visible = ((bool)(resources.GetObject("m_Label_Object.Visible")));
			// 
			// m_ListBox_Error
			// 
			this.m_ListBox_Error.AccessibleDescription = resources.GetString("m_ListBox_Error.AccessibleDescription");
			this.m_ListBox_Error.AccessibleName = resources.GetString("m_ListBox_Error.AccessibleName");
			this.m_ListBox_Error.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_Error.Anchor")));
			this.m_ListBox_Error.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_Error.BackgroundImage")));
			this.m_ListBox_Error.ColumnWidth = ((int)(resources.GetObject("m_ListBox_Error.ColumnWidth")));
			this.m_ListBox_Error.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_Error.Dock")));
			this.m_ListBox_Error.Enabled = ((bool)(resources.GetObject("m_ListBox_Error.Enabled")));
			this.m_ListBox_Error.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_Error.Font")));
			this.m_ListBox_Error.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_Error.HorizontalExtent")));
			this.m_ListBox_Error.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_Error.HorizontalScrollbar")));
			this.m_ListBox_Error.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_Error.ImeMode")));
			this.m_ListBox_Error.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_Error.IntegralHeight")));
			this.m_ListBox_Error.ItemHeight = ((int)(resources.GetObject("m_ListBox_Error.ItemHeight")));
			this.m_ListBox_Error.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_Error.Location")));
			this.m_ListBox_Error.Name = "m_ListBox_Error";
			this.m_ListBox_Error.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_Error.RightToLeft")));
			this.m_ListBox_Error.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_Error.ScrollAlwaysVisible")));
			this.m_ListBox_Error.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_Error.Size")));
			this.m_ListBox_Error.TabIndex = ((int)(resources.GetObject("m_ListBox_Error.TabIndex")));
			this.m_ListBox_Error.Visible = ((bool)(resources.GetObject("m_ListBox_Error.Visible")));
			// 
			// m_Label_Error
			// 
			this.m_Label_Error.AccessibleDescription = resources.GetString("m_Label_Error.AccessibleDescription");
			this.m_Label_Error.AccessibleName = resources.GetString("m_Label_Error.AccessibleName");
			this.m_Label_Error.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_Error.Anchor")));
			this.m_Label_Error.AutoSize = ((bool)(resources.GetObject("m_Label_Error.AutoSize")));
			this.m_Label_Error.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_Error.Dock")));
			this.m_Label_Error.Enabled = ((bool)(resources.GetObject("m_Label_Error.Enabled")));
			this.m_Label_Error.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_Error.Font")));
			this.m_Label_Error.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_Error.Image")));
			this.m_Label_Error.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Error.ImageAlign")));
			this.m_Label_Error.ImageIndex = ((int)(resources.GetObject("m_Label_Error.ImageIndex")));
			this.m_Label_Error.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_Error.ImeMode")));
			this.m_Label_Error.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_Error.Location")));
			this.m_Label_Error.Name = "m_Label_Error";
			this.m_Label_Error.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_Error.RightToLeft")));
			this.m_Label_Error.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_Error.Size")));
			this.m_Label_Error.TabIndex = ((int)(resources.GetObject("m_Label_Error.TabIndex")));
			this.m_Label_Error.Text = resources.GetString("m_Label_Error.Text");
			this.m_Label_Error.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Error.TextAlign")));
			this.m_Label_Error.Visible = ((bool)(resources.GetObject("m_Label_Error.Visible")));
			// 
			// m_ListBox_S88Manager
			// 
			this.m_ListBox_S88Manager.AccessibleDescription = resources.GetString("m_ListBox_S88Manager.AccessibleDescription");
			this.m_ListBox_S88Manager.AccessibleName = resources.GetString("m_ListBox_S88Manager.AccessibleName");
			this.m_ListBox_S88Manager.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_S88Manager.Anchor")));
			this.m_ListBox_S88Manager.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_S88Manager.BackgroundImage")));
			this.m_ListBox_S88Manager.ColumnWidth = ((int)(resources.GetObject("m_ListBox_S88Manager.ColumnWidth")));
			this.m_ListBox_S88Manager.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_S88Manager.Dock")));
			this.m_ListBox_S88Manager.Enabled = ((bool)(resources.GetObject("m_ListBox_S88Manager.Enabled")));
			this.m_ListBox_S88Manager.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_S88Manager.Font")));
			this.m_ListBox_S88Manager.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_S88Manager.HorizontalExtent")));
			this.m_ListBox_S88Manager.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_S88Manager.HorizontalScrollbar")));
			this.m_ListBox_S88Manager.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_S88Manager.ImeMode")));
			this.m_ListBox_S88Manager.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_S88Manager.IntegralHeight")));
			this.m_ListBox_S88Manager.ItemHeight = ((int)(resources.GetObject("m_ListBox_S88Manager.ItemHeight")));
			this.m_ListBox_S88Manager.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_S88Manager.Location")));
			this.m_ListBox_S88Manager.Name = "m_ListBox_S88Manager";
			this.m_ListBox_S88Manager.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_S88Manager.RightToLeft")));
			this.m_ListBox_S88Manager.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_S88Manager.ScrollAlwaysVisible")));
			this.m_ListBox_S88Manager.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_S88Manager.Size")));
			this.m_ListBox_S88Manager.TabIndex = ((int)(resources.GetObject("m_ListBox_S88Manager.TabIndex")));
			this.m_ListBox_S88Manager.Visible = ((bool)(resources.GetObject("m_ListBox_S88Manager.Visible")));
			// 
			// m_Label_S88Manager
			// 
			this.m_Label_S88Manager.AccessibleDescription = resources.GetString("m_Label_S88Manager.AccessibleDescription");
			this.m_Label_S88Manager.AccessibleName = resources.GetString("m_Label_S88Manager.AccessibleName");
			this.m_Label_S88Manager.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_S88Manager.Anchor")));
			this.m_Label_S88Manager.AutoSize = ((bool)(resources.GetObject("m_Label_S88Manager.AutoSize")));
			this.m_Label_S88Manager.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_S88Manager.Dock")));
			this.m_Label_S88Manager.Enabled = ((bool)(resources.GetObject("m_Label_S88Manager.Enabled")));
			this.m_Label_S88Manager.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_S88Manager.Font")));
			this.m_Label_S88Manager.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_S88Manager.Image")));
			this.m_Label_S88Manager.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_S88Manager.ImageAlign")));
			this.m_Label_S88Manager.ImageIndex = ((int)(resources.GetObject("m_Label_S88Manager.ImageIndex")));
			this.m_Label_S88Manager.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_S88Manager.ImeMode")));
			this.m_Label_S88Manager.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_S88Manager.Location")));
			this.m_Label_S88Manager.Name = "m_Label_S88Manager";
			this.m_Label_S88Manager.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_S88Manager.RightToLeft")));
			this.m_Label_S88Manager.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_S88Manager.Size")));
			this.m_Label_S88Manager.TabIndex = ((int)(resources.GetObject("m_Label_S88Manager.TabIndex")));
			this.m_Label_S88Manager.Text = resources.GetString("m_Label_S88Manager.Text");
			this.m_Label_S88Manager.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_S88Manager.TextAlign")));
			this.m_Label_S88Manager.Visible = ((bool)(resources.GetObject("m_Label_S88Manager.Visible")));
			// 
			// m_ListBox_Kommunication
			// 
			this.m_ListBox_Kommunication.AccessibleDescription = resources.GetString("m_ListBox_Kommunication.AccessibleDescription");
			this.m_ListBox_Kommunication.AccessibleName = resources.GetString("m_ListBox_Kommunication.AccessibleName");
			this.m_ListBox_Kommunication.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_Kommunication.Anchor")));
			this.m_ListBox_Kommunication.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_Kommunication.BackgroundImage")));
			this.m_ListBox_Kommunication.ColumnWidth = ((int)(resources.GetObject("m_ListBox_Kommunication.ColumnWidth")));
			this.m_ListBox_Kommunication.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_Kommunication.Dock")));
			this.m_ListBox_Kommunication.Enabled = ((bool)(resources.GetObject("m_ListBox_Kommunication.Enabled")));
			this.m_ListBox_Kommunication.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_Kommunication.Font")));
			this.m_ListBox_Kommunication.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_Kommunication.HorizontalExtent")));
			this.m_ListBox_Kommunication.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_Kommunication.HorizontalScrollbar")));
			this.m_ListBox_Kommunication.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_Kommunication.ImeMode")));
			this.m_ListBox_Kommunication.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_Kommunication.IntegralHeight")));
			this.m_ListBox_Kommunication.ItemHeight = ((int)(resources.GetObject("m_ListBox_Kommunication.ItemHeight")));
			this.m_ListBox_Kommunication.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_Kommunication.Location")));
			this.m_ListBox_Kommunication.Name = "m_ListBox_Kommunication";
			this.m_ListBox_Kommunication.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_Kommunication.RightToLeft")));
			this.m_ListBox_Kommunication.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_Kommunication.ScrollAlwaysVisible")));
			this.m_ListBox_Kommunication.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_Kommunication.Size")));
			this.m_ListBox_Kommunication.TabIndex = ((int)(resources.GetObject("m_ListBox_Kommunication.TabIndex")));
			this.m_ListBox_Kommunication.Visible = ((bool)(resources.GetObject("m_ListBox_Kommunication.Visible")));
			// 
			// m_Label_Kommunication
			// 
			this.m_Label_Kommunication.AccessibleDescription = resources.GetString("m_Label_Kommunication.AccessibleDescription");
			this.m_Label_Kommunication.AccessibleName = resources.GetString("m_Label_Kommunication.AccessibleName");
			this.m_Label_Kommunication.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_Kommunication.Anchor")));
			this.m_Label_Kommunication.AutoSize = ((bool)(resources.GetObject("m_Label_Kommunication.AutoSize")));
			this.m_Label_Kommunication.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_Kommunication.Dock")));
			this.m_Label_Kommunication.Enabled = ((bool)(resources.GetObject("m_Label_Kommunication.Enabled")));
			this.m_Label_Kommunication.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_Kommunication.Font")));
			this.m_Label_Kommunication.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_Kommunication.Image")));
			this.m_Label_Kommunication.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Kommunication.ImageAlign")));
			this.m_Label_Kommunication.ImageIndex = ((int)(resources.GetObject("m_Label_Kommunication.ImageIndex")));
			this.m_Label_Kommunication.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_Kommunication.ImeMode")));
			this.m_Label_Kommunication.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_Kommunication.Location")));
			this.m_Label_Kommunication.Name = "m_Label_Kommunication";
			this.m_Label_Kommunication.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_Kommunication.RightToLeft")));
			this.m_Label_Kommunication.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_Kommunication.Size")));
			this.m_Label_Kommunication.TabIndex = ((int)(resources.GetObject("m_Label_Kommunication.TabIndex")));
			this.m_Label_Kommunication.Text = resources.GetString("m_Label_Kommunication.Text");
			this.m_Label_Kommunication.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_Kommunication.TextAlign")));
			this.m_Label_Kommunication.Visible = ((bool)(resources.GetObject("m_Label_Kommunication.Visible")));
			// 
			// m_ListBox_NoResponse
			// 
			this.m_ListBox_NoResponse.AccessibleDescription = resources.GetString("m_ListBox_NoResponse.AccessibleDescription");
			this.m_ListBox_NoResponse.AccessibleName = resources.GetString("m_ListBox_NoResponse.AccessibleName");
			this.m_ListBox_NoResponse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_ListBox_NoResponse.Anchor")));
			this.m_ListBox_NoResponse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ListBox_NoResponse.BackgroundImage")));
			this.m_ListBox_NoResponse.ColumnWidth = ((int)(resources.GetObject("m_ListBox_NoResponse.ColumnWidth")));
			this.m_ListBox_NoResponse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_ListBox_NoResponse.Dock")));
			this.m_ListBox_NoResponse.Enabled = ((bool)(resources.GetObject("m_ListBox_NoResponse.Enabled")));
			this.m_ListBox_NoResponse.Font = ((System.Drawing.Font)(resources.GetObject("m_ListBox_NoResponse.Font")));
			this.m_ListBox_NoResponse.HorizontalExtent = ((int)(resources.GetObject("m_ListBox_NoResponse.HorizontalExtent")));
			this.m_ListBox_NoResponse.HorizontalScrollbar = ((bool)(resources.GetObject("m_ListBox_NoResponse.HorizontalScrollbar")));
			this.m_ListBox_NoResponse.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_ListBox_NoResponse.ImeMode")));
			this.m_ListBox_NoResponse.IntegralHeight = ((bool)(resources.GetObject("m_ListBox_NoResponse.IntegralHeight")));
			this.m_ListBox_NoResponse.ItemHeight = ((int)(resources.GetObject("m_ListBox_NoResponse.ItemHeight")));
			this.m_ListBox_NoResponse.Location = ((System.Drawing.Point)(resources.GetObject("m_ListBox_NoResponse.Location")));
			this.m_ListBox_NoResponse.Name = "m_ListBox_NoResponse";
			this.m_ListBox_NoResponse.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_ListBox_NoResponse.RightToLeft")));
			this.m_ListBox_NoResponse.ScrollAlwaysVisible = ((bool)(resources.GetObject("m_ListBox_NoResponse.ScrollAlwaysVisible")));
			this.m_ListBox_NoResponse.Size = ((System.Drawing.Size)(resources.GetObject("m_ListBox_NoResponse.Size")));
			this.m_ListBox_NoResponse.TabIndex = ((int)(resources.GetObject("m_ListBox_NoResponse.TabIndex")));
			this.m_ListBox_NoResponse.Visible = ((bool)(resources.GetObject("m_ListBox_NoResponse.Visible")));
			// 
			// m_Label_NoResponse
			// 
			this.m_Label_NoResponse.AccessibleDescription = resources.GetString("m_Label_NoResponse.AccessibleDescription");
			this.m_Label_NoResponse.AccessibleName = resources.GetString("m_Label_NoResponse.AccessibleName");
			this.m_Label_NoResponse.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Label_NoResponse.Anchor")));
			this.m_Label_NoResponse.AutoSize = ((bool)(resources.GetObject("m_Label_NoResponse.AutoSize")));
			this.m_Label_NoResponse.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Label_NoResponse.Dock")));
			this.m_Label_NoResponse.Enabled = ((bool)(resources.GetObject("m_Label_NoResponse.Enabled")));
			this.m_Label_NoResponse.Font = ((System.Drawing.Font)(resources.GetObject("m_Label_NoResponse.Font")));
			this.m_Label_NoResponse.Image = ((System.Drawing.Image)(resources.GetObject("m_Label_NoResponse.Image")));
			this.m_Label_NoResponse.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_NoResponse.ImageAlign")));
			this.m_Label_NoResponse.ImageIndex = ((int)(resources.GetObject("m_Label_NoResponse.ImageIndex")));
			this.m_Label_NoResponse.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Label_NoResponse.ImeMode")));
			this.m_Label_NoResponse.Location = ((System.Drawing.Point)(resources.GetObject("m_Label_NoResponse.Location")));
			this.m_Label_NoResponse.Name = "m_Label_NoResponse";
			this.m_Label_NoResponse.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Label_NoResponse.RightToLeft")));
			this.m_Label_NoResponse.Size = ((System.Drawing.Size)(resources.GetObject("m_Label_NoResponse.Size")));
			this.m_Label_NoResponse.TabIndex = ((int)(resources.GetObject("m_Label_NoResponse.TabIndex")));
			this.m_Label_NoResponse.Text = resources.GetString("m_Label_NoResponse.Text");
			this.m_Label_NoResponse.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Label_NoResponse.TextAlign")));
			this.m_Label_NoResponse.Visible = ((bool)(resources.GetObject("m_Label_NoResponse.Visible")));
			// 
			// VerbindungslogForm
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.m_ListBox_NoResponse);
			this.Controls.Add(this.m_Label_NoResponse);
			this.Controls.Add(this.m_ListBox_Kommunication);
			this.Controls.Add(this.m_Label_Kommunication);
			this.Controls.Add(this.m_ListBox_S88Manager);
			this.Controls.Add(this.m_Label_S88Manager);
			this.Controls.Add(this.m_ListBox_Error);
			this.Controls.Add(this.m_Label_Error);
			this.Controls.Add(this.m_ListBox_Object);
			this.Controls.Add(this.m_Label_Object);
			this.Controls.Add(this.m_ListBox_SchaltartikelManager);
			this.Controls.Add(this.m_Label_SchaltartikelManager);
			this.Controls.Add(this.m_ListBox_LokManager);
			this.Controls.Add(this.m_Label_LokManager);
			this.Controls.Add(this.m_ListBox_Basis);
			this.Controls.Add(this.m_Label_Basis);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "VerbindungslogForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.VerbindungslogForm_Closing);
			this.Load += new System.EventHandler(this.VerbindungslogForm_Load);
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code
		#endregion Windows Form Designer generated code

		#region Private methods

		/// <summary>
		/// Internal events are wired before the CGCom events so that the first forwarded CGCom
		/// event already finds a subscriber in the null checks of the m_ECoSCom_* handlers.
		/// </summary>
		private void VerbindungslogForm_Load(object sender, System.EventArgs e)
		{
			// attach events
			this.OnBasisInfoInternal += new OnBasisInfoInternalEvent(OnBasisInfoInternalVoid);
			this.OnLokManagerInfoInternal += new OnLokManagerInfoInternalEvent(OnLokManagerInfoInternalVoid);
			this.OnSchaltartikelManagerInfoInternal += new OnSchaltartikelManagerInfoInternalEvent(OnSchaltartikelManagerInfoInternalVoid);
			this.OnS88ManagerInfoInternal += new OnS88ManagerInfoInternalEvent(OnS88ManagerInfoInternalVoid);
			this.OnObjectInfoInternal += new OnObjectInfoInternalEvent(OnObjectInfoInternalVoid);
			this.OnErrorInfoInternal += new OnErrorInfoInternalEvent(OnErrorInfoInternalVoid);
			this.OnDataSendInternal += new OnDataSendInternalEvent(OnDataSendInternalVoid);
			this.OnDataReceiveInternal += new OnDataReceiveInternalEvent(OnDataReceiveInternalVoid);
			this.OnIdleChangedInternal += new OnIdleChangedInternalEvent(OnIdleChangedInternalVoid);

			// From here on CGCom calls into this form; each handler only forwards to the matching
			// internal event.
			m_ECoSCom.OnBasisInfo += new CGCom.OnBasisInfoEvent(m_ECoSCom_OnBasisInfo);
			m_ECoSCom.OnLokManagerInfo += new CGCom.OnLokManagerInfoEvent(m_ECoSCom_OnLokManagerInfo);
			m_ECoSCom.OnSchaltartikelManagerInfo += new CGCom.OnSchaltartikelManagerInfoEvent(m_ECoSCom_OnSchaltartikelManagerInfo);
			m_ECoSCom.OnS88ManagerInfo += new CGCom.OnS88ManagerInfoEvent(m_ECoSCom_OnS88ManagerInfo);
			m_ECoSCom.OnObjectInfo += new CGCom.OnObjectInfoEvent(m_ECoSCom_OnObjectInfo);
			m_ECoSCom.OnErrorInfo += new CGCom.OnErrorInfoEvent(m_ECoSCom_OnErrorInfo);
			m_ECoSCom.OnDataSend += new CGCom.OnDataSendEvent(m_ECoSCom_OnDataSend);
			m_ECoSCom.OnDataReceive += new CGCom.OnDataReceiveEvent(m_ECoSCom_OnDataReceive);
			m_ECoSCom.OnIdleChanged += new CGCom.OnIdleChangedEvent(m_ECoSCom_OnIdleChanged);
		}

		/// <summary>
		/// Unsubscribes from CGCom first so no new forwarding starts, then clears the internal
		/// events so late forwards hit the null check and do nothing.
		/// </summary>
		private void VerbindungslogForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// detach events
			m_ECoSCom.OnBasisInfo -= new CGCom.OnBasisInfoEvent(m_ECoSCom_OnBasisInfo);
			// A fresh delegate instance removes the earlier one because delegate equality compares
			// target and method.
			m_ECoSCom.OnLokManagerInfo -= new CGCom.OnLokManagerInfoEvent(m_ECoSCom_OnLokManagerInfo);
			m_ECoSCom.OnSchaltartikelManagerInfo -= new CGCom.OnSchaltartikelManagerInfoEvent(m_ECoSCom_OnSchaltartikelManagerInfo);
			m_ECoSCom.OnS88ManagerInfo -= new CGCom.OnS88ManagerInfoEvent(m_ECoSCom_OnS88ManagerInfo);
			m_ECoSCom.OnObjectInfo -= new CGCom.OnObjectInfoEvent(m_ECoSCom_OnObjectInfo);
			m_ECoSCom.OnErrorInfo -= new CGCom.OnErrorInfoEvent(m_ECoSCom_OnErrorInfo);
			m_ECoSCom.OnDataSend -= new CGCom.OnDataSendEvent(m_ECoSCom_OnDataSend);
			m_ECoSCom.OnDataReceive -= new CGCom.OnDataReceiveEvent(m_ECoSCom_OnDataReceive);
			m_ECoSCom.OnIdleChanged -= new CGCom.OnIdleChangedEvent(m_ECoSCom_OnIdleChanged);

			this.OnBasisInfoInternal -= new OnBasisInfoInternalEvent(OnBasisInfoInternalVoid);
			this.OnLokManagerInfoInternal -= new OnLokManagerInfoInternalEvent(OnLokManagerInfoInternalVoid);
			this.OnSchaltartikelManagerInfoInternal -= new OnSchaltartikelManagerInfoInternalEvent(OnSchaltartikelManagerInfoInternalVoid);
			this.OnS88ManagerInfoInternal -= new OnS88ManagerInfoInternalEvent(OnS88ManagerInfoInternalVoid);
			this.OnObjectInfoInternal -= new OnObjectInfoInternalEvent(OnObjectInfoInternalVoid);
			this.OnErrorInfoInternal -= new OnErrorInfoInternalEvent(OnErrorInfoInternalVoid);
			this.OnDataSendInternal -= new OnDataSendInternalEvent(OnDataSendInternalVoid);
			this.OnDataReceiveInternal -= new OnDataReceiveInternalEvent(OnDataReceiveInternalVoid);
			this.OnIdleChangedInternal -= new OnIdleChangedInternalEvent(OnIdleChangedInternalVoid);
		}

		/// <summary>
		/// Rebuilds the pending-request list from scratch from CGCom's RequestsRunning, listing
		/// only requests whose Send flag is set and showing their RequestData decoded as UTF-8.
		/// </summary>
		private void Refresh_NoResponse()
		{

			// Any exception while reading or decoding requests is swallowed without logging.
			try
			{
				// Cleared first, so if RequestsRunning is null or an exception occurs below, the
				// list ends up empty or partly filled.
				m_ListBox_NoResponse.Items.Clear();

				if (m_ECoSCom.RequestsRunning != null)
				{
					foreach (TcpRequest r in m_ECoSCom.RequestsRunning)
					{
						if (r.Send)
						{
							m_ListBox_NoResponse.Items.Add(Encoding.UTF8.GetString(r.RequestData));
						}
					}
				}
			}
			catch (System.Exception)
			{

			}
		}

		/// <summary>
		/// Formats a message object into one or more lines of lb. It matches the exact runtime
		/// type, so a subclass of the three handled types, or any other type, adds nothing. Null
		/// adds nothing either.
		/// </summary>
		private void AddLogEntry(System.Windows.Forms.ListBox lb, object obj, bool error)
		{
			if (obj == null)
			{
				return;
			}

			if (obj.GetType() == typeof(TcpMessageReply))
			{
				TcpMessageReply r = (TcpMessageReply)obj;

				// One line per response. Each line is inserted at index 0, so for responses A then
				// B, B ends up above A and the newest entries stay on top.
				foreach (TcpMessageResponse resp in r.Responses)
				{
					if (error)
					{
						// With error set the line gets the reply's ErrorNr appended, e.g. "reply 5
						// cmd data Error: 12"; ID, Command and Data come straight from the
						// objects.
						lb.Items.Insert(0, string.Format("reply {0} {1} {2} Error: {3}",
							r.ID, resp.Command, resp.Data, r.ErrorNr));
					}
					else
					{
						lb.Items.Insert(0, string.Format("reply {0} {1} {2}", r.ID,
							resp.Command, resp.Data));
					}
				}
			}
			else if (obj.GetType() == typeof(TcpMessageEvent))
			{
				TcpMessageEvent e = (TcpMessageEvent)obj;

				foreach (TcpMessageResponse resp in e.Responses)
				{
					lb.Items.Insert(0, string.Format("event {0} {1} {2}", e.ID, resp.Command,
						resp.Data));
				}
			}
			else if (obj.GetType() == typeof(string))
			{
				// Strings are used for the send/recv text built by the data handlers.
				lb.Items.Insert(0, obj.ToString());
			}
		}

		/// <summary>
		/// Normal entry, without the error number.
		/// </summary>
		private void AddLogEntry(System.Windows.Forms.ListBox lb, object obj)
		{
			AddLogEntry(lb, obj, false);
		}

		/// <summary>
		/// Only the error category uses this, so only its reply lines carry ErrorNr; event messages
		/// are written the same way either way.
		/// </summary>
		private void AddLogEntryError(System.Windows.Forms.ListBox lb, object obj)
		{
			AddLogEntry(lb, obj, true);
		}

		#endregion Private methods

		#region Delegatons

		/// <summary>
		/// These events exist as marshaling targets: Invoke needs a delegate, and its signature
		/// decides the argument array passed along. The form both raises and handles them.
		/// </summary>
		public delegate void OnBasisInfoInternalEvent(ITcpMessageObject response);
		public event OnBasisInfoInternalEvent OnBasisInfoInternal;
		public delegate void OnLokManagerInfoInternalEvent(ITcpMessageObject response);
		public event OnLokManagerInfoInternalEvent OnLokManagerInfoInternal;
		public delegate void OnSchaltartikelManagerInfoInternalEvent(ITcpMessageObject response);
		public event OnSchaltartikelManagerInfoInternalEvent OnSchaltartikelManagerInfoInternal;
		public delegate void OnS88ManagerInfoInternalEvent(ITcpMessageObject response);
		public event OnS88ManagerInfoInternalEvent OnS88ManagerInfoInternal;
		public delegate void OnObjectInfoInternalEvent(ITcpMessageObject response);
		public event OnObjectInfoInternalEvent OnObjectInfoInternal;
		public delegate void OnErrorInfoInternalEvent(ITcpMessageObject response);
		public event OnErrorInfoInternalEvent OnErrorInfoInternal;
		public delegate void OnDataSendInternalEvent(string data);
		public event OnDataSendInternalEvent OnDataSendInternal;
		public delegate void OnDataReceiveInternalEvent(string data);
		public event OnDataReceiveInternalEvent OnDataReceiveInternal;
		public delegate void OnIdleChangedInternalEvent(bool idle);
		public event OnIdleChangedInternalEvent OnIdleChangedInternal;

		#endregion Delegatons

		#region Event handlers

		/// <summary>
		/// Like the other *InternalVoid handlers, runs on the form's UI thread because it is
		/// reached through Invoke.
		/// </summary>
		private void OnBasisInfoInternalVoid(ITcpMessageObject response)
		{
			AddLogEntry(m_ListBox_Basis, response);
		}

		private void OnLokManagerInfoInternalVoid(ITcpMessageObject response)
		{
			AddLogEntry(m_ListBox_LokManager, response);
		}

		private void OnSchaltartikelManagerInfoInternalVoid(ITcpMessageObject response)
		{
			AddLogEntry(m_ListBox_SchaltartikelManager, response);
		}

		private void OnS88ManagerInfoInternalVoid(ITcpMessageObject response)
		{
			AddLogEntry(m_ListBox_S88Manager, response);			
		}

		private void OnObjectInfoInternalVoid(ITcpMessageObject response)
		{
			AddLogEntry(m_ListBox_Object, response);
		}

		private void OnErrorInfoInternalVoid(ITcpMessageObject response)
		{
			AddLogEntryError(m_ListBox_Error, response);
		}

		/// <summary>
		/// Logs the outgoing text with a "send:" prefix, then rebuilds the pending list so it
		/// matches RequestsRunning after this send.
		/// </summary>
		private void OnDataSendInternalVoid(string data)
		{
			AddLogEntry(m_ListBox_Kommunication, string.Format("send: {0}", data));
			Refresh_NoResponse();
		}

		/// <summary>
		/// Same as the send handler but with a "recv:" prefix.
		/// </summary>
		private void OnDataReceiveInternalVoid(string data)
		{
			AddLogEntry(m_ListBox_Kommunication, string.Format("recv: {0}", data));
			Refresh_NoResponse();
		}

		/// <summary>
		/// The idle value is ignored; a change only triggers a refresh of the pending list.
		/// </summary>
		private void OnIdleChangedInternalVoid(bool idle)
		{
			Refresh_NoResponse();
		}
		
		#endregion Event handlers

		#region ECoSCom Event handlers

		/// <summary>
		/// Forwards a CGCom event onto the form's thread. Invoke blocks until the UI handler
		/// finishes. Exceptions from the handler, or from Invoke itself (for example, when the form
		/// has no window handle), are logged as warnings and not passed back to CGCom.
		/// </summary>
		private void m_ECoSCom_OnBasisInfo(ITcpMessageObject response)
		{
			try
			{
				// Null whenever no handler is attached, i.e. before Load or after Closing, and
				// then the event is dropped.
				if (this.OnBasisInfoInternal != null)
				{
					// Array covariance lets this ITcpMessageObject[] serve directly as Invoke's
					// object[] argument list, so the handler receives response as its single
					// argument.
					this.Invoke(this.OnBasisInfoInternal, new ITcpMessageObject[] { response });
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		/// <summary>
		/// Same forwarding pattern for the loco-manager category.
		/// </summary>
		private void m_ECoSCom_OnLokManagerInfo(ITcpMessageObject response)
		{
			try
			{
				if (this.OnLokManagerInfoInternal != null)
				{
					this.Invoke(this.OnLokManagerInfoInternal, new ITcpMessageObject[] { response });
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		/// <summary>
		/// Same forwarding pattern for the switching-article category.
		/// </summary>
		private void m_ECoSCom_OnSchaltartikelManagerInfo(ITcpMessageObject response)
		{
			try
			{
				if (this.OnSchaltartikelManagerInfoInternal != null)
				{
					this.Invoke(this.OnSchaltartikelManagerInfoInternal, new ITcpMessageObject[] { response });
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		/// <summary>
		/// Same forwarding pattern for the S88 category.
		/// </summary>
		private void m_ECoSCom_OnS88ManagerInfo(ITcpMessageObject response)
		{
			try
			{
				if (this.OnS88ManagerInfoInternal != null)
				{
					this.Invoke(this.OnS88ManagerInfoInternal, new ITcpMessageObject[] { response });
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		/// <summary>
		/// Same forwarding pattern for the object category.
		/// </summary>
		private void m_ECoSCom_OnObjectInfo(ITcpMessageObject response)
		{
			try
			{
				if (this.OnObjectInfoInternal != null)
				{
					this.Invoke(this.OnObjectInfoInternal, new ITcpMessageObject[] { response });
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		/// <summary>
		/// Same forwarding pattern; the receiving handler logs with the error flag set.
		/// </summary>
		private void m_ECoSCom_OnErrorInfo(ITcpMessageObject response)
		{
			try
			{
				if (this.OnErrorInfoInternal != null)
				{
					this.Invoke(this.OnErrorInfoInternal, new ITcpMessageObject[] { response });
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		private void m_ECoSCom_OnDataSend(string data)
		{
			try
			{
				if (this.OnDataSendInternal != null)
				{
					// The single string goes through Invoke's params array and arrives as the
					// handler's data argument.
					this.Invoke(this.OnDataSendInternal, data);
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		private void m_ECoSCom_OnDataReceive(string data)
		{
			try
			{
				if (this.OnDataReceiveInternal != null)
				{
					this.Invoke(this.OnDataReceiveInternal, data);
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}

		private void m_ECoSCom_OnIdleChanged(bool idle)
		{
			try
			{
				if (this.OnIdleChangedInternal != null)
				{
					// The bool is boxed into Invoke's params array; the receiving handler ignores
					// its value.
					this.Invoke(this.OnIdleChangedInternal, idle);
				}
			}
			catch (System.Exception ex)
			{
				m_Logger.AddException(LogLevel.Warning, ex);
			}
		}
		
		#endregion ECoSCom Event handlers
	}
}
