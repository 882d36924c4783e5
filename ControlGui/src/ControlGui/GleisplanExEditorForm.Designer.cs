using System;
using System.Windows.Forms;

namespace ControlGui
{
    partial class GleisplanExEditorForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GleisplanExEditorForm));
            this.m_Panel_Plan = new System.Windows.Forms.Panel();
            this.m_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_ToolStripComboBox_Block = new System.Windows.Forms.ToolStripComboBox();
            this.m_ToolStripButton_Add = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButton_Delete = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButton_Properties = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButton_SetBlock = new System.Windows.Forms.ToolStripButton();
            this.m_PictureBox_Plan = new System.Windows.Forms.PictureBox();
            this.m_Panel_Plan.SuspendLayout();
            this.m_ToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Plan)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Panel_Plan
            // 
            this.m_Panel_Plan.AutoScroll = true;
            this.m_Panel_Plan.Controls.Add(this.m_PictureBox_Plan);
            this.m_Panel_Plan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Panel_Plan.Location = new System.Drawing.Point(0, 0);
            this.m_Panel_Plan.Name = "m_Panel_Plan";
            this.m_Panel_Plan.Size = new System.Drawing.Size(878, 492);
            this.m_Panel_Plan.TabIndex = 0;
            // 
            // m_ContextMenuStrip
            // 
            this.m_ContextMenuStrip.Name = "m_ContextMenuStrip";
            this.m_ContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.m_ContextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_ToolStripButton_Add,
            this.m_ToolStripButton_Delete,
            this.m_ToolStripButton_Properties,
            this.toolStripSeparator1,
            this.m_ToolStripButton_SetBlock,
            this.m_ToolStripComboBox_Block});
            this.m_ToolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.Size = new System.Drawing.Size(878, m_ObjectSize);
            this.m_ToolStrip.TabIndex = 1;
            this.m_ToolStrip.Text = "toolStrip1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // m_ToolStripComboBox_Block
            // 
            this.m_ToolStripComboBox_Block.AutoToolTip = true;
            this.m_ToolStripComboBox_Block.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ToolStripComboBox_Block.Name = "m_ToolStripComboBox_Block";
            this.m_ToolStripComboBox_Block.Size = new System.Drawing.Size(75, 25);
            this.m_ToolStripComboBox_Block.ToolTipText = "Block Auswahl";
            this.m_ToolStripComboBox_Block.SelectedIndexChanged += new System.EventHandler(this.m_ToolStripComboBox_Block_SelectedIndexChanged);
            // 
            // m_ToolStripButton_Add
            // 
            this.m_ToolStripButton_Add.CheckOnClick = true;
            this.m_ToolStripButton_Add.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToolStripButton_Add.Image = ((System.Drawing.Image)(resources.GetObject("m_ToolStripButton_Add.Image")));
            this.m_ToolStripButton_Add.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ToolStripButton_Add.Name = "m_ToolStripButton_Add";
            this.m_ToolStripButton_Add.Size = new System.Drawing.Size(23, 22);
            this.m_ToolStripButton_Add.Text = "Hinzufügen";
            this.m_ToolStripButton_Add.Click += new System.EventHandler(this.m_ToolStripButton_Add_Click);
            // 
            // m_ToolStripButton_Delete
            // 
            this.m_ToolStripButton_Delete.CheckOnClick = true;
            this.m_ToolStripButton_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToolStripButton_Delete.Image = ((System.Drawing.Image)(resources.GetObject("m_ToolStripButton_Delete.Image")));
            this.m_ToolStripButton_Delete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ToolStripButton_Delete.Name = "m_ToolStripButton_Delete";
            this.m_ToolStripButton_Delete.Size = new System.Drawing.Size(23, 22);
            this.m_ToolStripButton_Delete.Text = "Löschen";
            this.m_ToolStripButton_Delete.Click += new System.EventHandler(this.m_ToolStripButton_Delete_Click);
            // 
            // m_ToolStripButton_Properties
            // 
            this.m_ToolStripButton_Properties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToolStripButton_Properties.Image = ((System.Drawing.Image)(resources.GetObject("m_ToolStripButton_Properties.Image")));
            this.m_ToolStripButton_Properties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ToolStripButton_Properties.Name = "m_ToolStripButton_Properties";
            this.m_ToolStripButton_Properties.Size = new System.Drawing.Size(23, 22);
            this.m_ToolStripButton_Properties.Text = "Eigenschaften";
            this.m_ToolStripButton_Properties.Click += new System.EventHandler(this.m_ToolStripButton_Properties_Click);
            // 
            // m_ToolStripButton_SetBlock
            // 
            this.m_ToolStripButton_SetBlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToolStripButton_SetBlock.Image = ((System.Drawing.Image)(resources.GetObject("m_ToolStripButton_SetBlock.Image")));
            this.m_ToolStripButton_SetBlock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ToolStripButton_SetBlock.Name = "m_ToolStripButton_SetBlock";
            this.m_ToolStripButton_SetBlock.Size = new System.Drawing.Size(23, 22);
            this.m_ToolStripButton_SetBlock.Text = "Block setzen";
            this.m_ToolStripButton_SetBlock.Click += new System.EventHandler(this.m_ToolStripButton_SetBlock_Click);
            // 
            // m_PictureBox_Plan
            // 
            this.m_PictureBox_Plan.Location = new System.Drawing.Point(0, 0);
            this.m_PictureBox_Plan.Name = "m_PictureBox_Plan";
            this.m_PictureBox_Plan.Size = new System.Drawing.Size(2000, 2000);
            this.m_PictureBox_Plan.TabIndex = 0;
            this.m_PictureBox_Plan.TabStop = false;
            this.m_PictureBox_Plan.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_PictureBox_Plan_MouseMove);
            this.m_PictureBox_Plan.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_PictureBox_Plan_MouseClick);
            // 
            // GleisplanExEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(878, 492);
            this.Controls.Add(this.m_ToolStrip);
            this.Controls.Add(this.m_Panel_Plan);
            this.MinimumSize = new System.Drawing.Size(400, 200);
            this.Name = "GleisplanExEditorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "GleisplanExEditorForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GleisplanExEditorForm_FormClosing);
            this.m_Panel_Plan.ResumeLayout(false);
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox_Plan)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Panel m_Panel_Plan;

        private PictureBox m_PictureBox_Plan;

        private ContextMenuStrip m_ContextMenuStrip;

        private ToolStrip m_ToolStrip;

        private ToolStripButton m_ToolStripButton_Delete;

        private ToolStripButton m_ToolStripButton_Add;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripButton m_ToolStripButton_SetBlock;

        private ToolStripComboBox m_ToolStripComboBox_Block;

        private ToolStripButton m_ToolStripButton_Properties;
    }
}
