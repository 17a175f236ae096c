using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Drawing;
using System.ComponentModel;

using QuaviTo;
using QuaviTo.Properties;

partial class FormDesigner
{
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private IContainer components = null;
    private ToolStrip toolStrip1;
    private TabControl tabControl1;
    private TabPage tabPage0;
    private Panel panel1;
    private ToolStripSeparator toolStripSeparator1;
    private ContextMenuStrip contextMenuStrip;
    private ToolStripMenuItem ctxMenuItemProps;
    private ToolStripDropDownButton toolStripDropDownButtons;
    private ToolStripMenuItem addForm;
    private ToolStripMenuItem removeForm;
    private ToolStripDropDownButton toolStripDropDownButtonGrid;
    private ToolStripMenuItem showGrid;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem ctxMenuItemRemove;
    private ToolStripMenuItem propsToolStripMenuItem;
    private ToolStripTextBox labelTextBox;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripButton toolStripButtonLabel;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripButton toolStripButtonImage;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripButton toolStripButtonPanel;
    private ToolStripSeparator toolStripSeparator6;
    private ToolStripMenuItem MenuSend;
    private ToolStripMenuItem collapseAllToolStripMenuItem;
    private PropertyGrid multipropsGrid;
    private ObjectBrowser objectBrowser;

    private Label dropHere;
    DTOApp dtoApp;
    ToolStripControlHost cth = null;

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

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDesigner));
        this.toolStrip1 = new System.Windows.Forms.ToolStrip();
        this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripDropDownButtonGrid = new System.Windows.Forms.ToolStripDropDownButton();
        this.showGrid = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.propsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripDropDownButtons = new System.Windows.Forms.ToolStripDropDownButton();
        this.addForm = new System.Windows.Forms.ToolStripMenuItem();
        this.removeForm = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripButtonLabel = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripButtonImage = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripButtonPanel = new System.Windows.Forms.ToolStripButton();
        this.tabControl1 = new System.Windows.Forms.TabControl();
        this.tabPage0 = new System.Windows.Forms.TabPage();
        this.panel1 = new System.Windows.Forms.Panel();
        this.objectBrowser = new ObjectBrowser();
        this.multipropsGrid = new System.Windows.Forms.PropertyGrid();
        this.dropHere = new System.Windows.Forms.Label();
        this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.ctxMenuItemProps = new System.Windows.Forms.ToolStripMenuItem();
        this.MenuSend = new System.Windows.Forms.ToolStripMenuItem();
        this.ctxMenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
        this.labelTextBox = new System.Windows.Forms.ToolStripTextBox();
        this.toolStrip1.SuspendLayout();
        this.tabControl1.SuspendLayout();
        this.tabPage0.SuspendLayout();
        this.panel1.SuspendLayout();
        this.contextMenuStrip.SuspendLayout();
        this.SuspendLayout();
        // 
        // toolStrip1
        // 
        this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripSeparator1,
        this.toolStripDropDownButtonGrid,
        this.toolStripSeparator3,
        this.toolStripDropDownButtons,
        this.toolStripSeparator4,
        this.toolStripButtonLabel,
        this.toolStripSeparator5,
        this.toolStripButtonImage,
        this.toolStripSeparator6,
        this.toolStripButtonPanel});
        this.toolStrip1.Location = new System.Drawing.Point(0, 0);
        this.toolStrip1.Name = "toolStrip1";
        this.toolStrip1.Size = new System.Drawing.Size(838, 31);
        this.toolStrip1.TabIndex = 1;
        this.toolStrip1.Text = "toolStrip1";
        // 
        // toolStripSeparator1
        // 
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
        // 
        // toolStripDropDownButtonGrid
        // 
        this.toolStripDropDownButtonGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        this.toolStripDropDownButtonGrid.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.showGrid,
        this.toolStripSeparator2,
        this.collapseAllToolStripMenuItem,
        this.propsToolStripMenuItem});
        this.toolStripDropDownButtonGrid.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
        this.toolStripDropDownButtonGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripDropDownButtonGrid.Name = "toolStripDropDownButtonGrid";
        this.toolStripDropDownButtonGrid.Size = new System.Drawing.Size(62, 28);
        this.toolStripDropDownButtonGrid.Text = "Grid";
        // 
        // showGrid
        // 
        this.showGrid.Checked = true;
        this.showGrid.CheckOnClick = true;
        this.showGrid.CheckState = System.Windows.Forms.CheckState.Checked;
        this.showGrid.Name = "showGrid";
        this.showGrid.Size = new System.Drawing.Size(128, 22);
        this.showGrid.Text = "Raster anzeigen";
        this.showGrid.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
        // 
        // toolStripSeparator2
        // 
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        this.toolStripSeparator2.Size = new System.Drawing.Size(125, 6);
        // 
        // collapseAllToolStripMenuItem
        // 
        this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
        this.collapseAllToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
        this.collapseAllToolStripMenuItem.Text = "Collapse all";
        this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
        // 
        // propsToolStripMenuItem
        // 
        this.propsToolStripMenuItem.Name = "propsToolStripMenuItem";
        this.propsToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
        this.propsToolStripMenuItem.Text = "Properties";
        this.propsToolStripMenuItem.Click += new System.EventHandler(this.propsToolStripMenuItem_Click);
        // 
        // toolStripSeparator3
        // 
        this.toolStripSeparator3.Name = "toolStripSeparator3";
        this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
        // 
        // toolStripDropDownButtons
        // 
        this.toolStripDropDownButtons.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        this.toolStripDropDownButtons.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.addForm,
        this.removeForm});
        this.toolStripDropDownButtons.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripDropDownButtons.Name = "toolStripDropDownButtons";
        this.toolStripDropDownButtons.Size = new System.Drawing.Size(45, 28);
        this.toolStripDropDownButtons.Text = "Tabs";
        // 
        // addForm
        // 
        this.addForm.Image = global::QuaviTo.Properties.Resources.AddForm_369;
        this.addForm.Name = "addForm";
        this.addForm.Size = new System.Drawing.Size(140, 22);
        this.addForm.Text = "Neues Formular";
        this.addForm.Click += new System.EventHandler(this.addForm_Click);
        // 
        // removeForm
        // 
        this.removeForm.Image = global::QuaviTo.Properties.Resources.remove_form;
        this.removeForm.Name = "removeForm";
        this.removeForm.Size = new System.Drawing.Size(140, 22);
        this.removeForm.Text = "Formular löschen";
        this.removeForm.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
        // 
        // toolStripSeparator4
        // 
        this.toolStripSeparator4.Name = "toolStripSeparator4";
        this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
        // 
        // toolStripButtonLabel
        // 
        this.toolStripButtonLabel.Image = global::QuaviTo.Properties.Resources.Label_684;
        this.toolStripButtonLabel.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripButtonLabel.Margin = new System.Windows.Forms.Padding(120, 1, 0, 2);
        this.toolStripButtonLabel.Name = "toolStripButtonLabel";
        this.toolStripButtonLabel.Size = new System.Drawing.Size(55, 28);
        this.toolStripButtonLabel.Text = "Label";
        // 
        // toolStripSeparator5
        // 
        this.toolStripSeparator5.Name = "toolStripSeparator5";
        this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
        // 
        // toolStripButtonImage
        // 
        this.toolStripButtonImage.Image = global::QuaviTo.Properties.Resources.Image_24x;
        this.toolStripButtonImage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
        this.toolStripButtonImage.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripButtonImage.Name = "toolStripButtonImage";
        this.toolStripButtonImage.Size = new System.Drawing.Size(68, 28);
        this.toolStripButtonImage.Text = "Image";
        // 
        // toolStripSeparator6
        // 
        this.toolStripSeparator6.Name = "toolStripSeparator6";
        this.toolStripSeparator6.Size = new System.Drawing.Size(6, 31);
        // 
        // toolStripButtonPanel
        // 
        this.toolStripButtonPanel.Image = global::QuaviTo.Properties.Resources.Panel;
        this.toolStripButtonPanel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
        this.toolStripButtonPanel.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripButtonPanel.Name = "toolStripButtonPanel";
        this.toolStripButtonPanel.Size = new System.Drawing.Size(56, 28);
        this.toolStripButtonPanel.Text = "Panel";
        // 
        // tabControl1
        // 
        this.tabControl1.Controls.Add(this.tabPage0);
        this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabControl1.Location = new System.Drawing.Point(0, 31);
        this.tabControl1.Name = "tabControl1";
        this.tabControl1.SelectedIndex = 0;
        this.tabControl1.Size = new System.Drawing.Size(838, 521);
        this.tabControl1.TabIndex = 2;
        // 
        // tabPage0
        // 
        this.tabPage0.Controls.Add(this.panel1);
        this.tabPage0.Location = new System.Drawing.Point(4, 22);
        this.tabPage0.Name = "tabPage0";
        this.tabPage0.Padding = new System.Windows.Forms.Padding(3);
        this.tabPage0.Size = new System.Drawing.Size(830, 495);
        this.tabPage0.TabIndex = 0;
        this.tabPage0.Text = "tabPage0";
        this.tabPage0.UseVisualStyleBackColor = true;
        // 
        // panel1
        // 
        this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(185)))), ((int)(((byte)(185)))));
        this.panel1.Controls.Add(this.multipropsGrid);
        this.panel1.Controls.Add(this.objectBrowser);
        this.panel1.Controls.Add(this.dropHere);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
        this.panel1.Location = new System.Drawing.Point(3, 3);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(824, 489);
        this.panel1.TabIndex = 1;
        // 
        // objectBrowser
        // 
        this.objectBrowser.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
        | AnchorStyles.Left)
        | AnchorStyles.Right)));
        this.objectBrowser.BackColor = System.Drawing.Color.White;
        this.objectBrowser.SetBrowsable(new string[] {
        "Yippiehhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhh"});
        this.objectBrowser.HelpVisible = false;
        this.objectBrowser.SetHidden((System.ComponentModel.AttributeCollection)null);
        this.objectBrowser.SetHidden((string[])null);
        this.objectBrowser.Location = new System.Drawing.Point(712, 269);
        this.objectBrowser.Margin = new System.Windows.Forms.Padding(7);
        this.objectBrowser.Name = "panelListBox_MPEnx";
        this.objectBrowser.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
        this.objectBrowser.Size = new System.Drawing.Size(105, 112);
        this.objectBrowser.TabIndex = 3;
        this.objectBrowser.ToolbarVisible = false;
        // 
        // multipropsGrid
        // 
        this.multipropsGrid.HelpVisible = false;
        this.multipropsGrid.Location = new System.Drawing.Point(696, 13);
        this.multipropsGrid.Name = "multipropsGrid";
        this.multipropsGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
        this.multipropsGrid.Size = new System.Drawing.Size(109, 89);
        this.multipropsGrid.TabIndex = 5;
        this.multipropsGrid.ToolbarVisible = false;
        // 
        // dropHere
        // 
        this.dropHere.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
        | AnchorStyles.Left)
        | AnchorStyles.Right)));
        this.dropHere.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.dropHere.Location = new System.Drawing.Point(251, 235);
        this.dropHere.MinimumSize = new System.Drawing.Size(171, 20);
        this.dropHere.Name = "dropHere";
        this.dropHere.Size = new System.Drawing.Size(171, 20);
        this.dropHere.TabIndex = 0;
        this.dropHere.Text = "DropHere";
        this.dropHere.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // contextMenuStrip
        // 
        this.contextMenuStrip.AutoClose = false;
        this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.ctxMenuItemProps,
        this.MenuSend,
        this.ctxMenuItemRemove,
        this.labelTextBox});
        this.contextMenuStrip.Name = "contextMenuStrip";
        this.contextMenuStrip.Size = new System.Drawing.Size(181, 95);
        this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
        // 
        // ctxMenuItemProps
        // 
        this.ctxMenuItemProps.Name = "ctxMenuItemProps";
        this.ctxMenuItemProps.Size = new System.Drawing.Size(180, 22);
        this.ctxMenuItemProps.Text = "Properties";
        // 
        // MenuSend
        // 
        this.MenuSend.Name = "MenuSend";
        this.MenuSend.Size = new System.Drawing.Size(180, 22);
        this.MenuSend.Text = "send";
        // 
        // ctxMenuItemRemove
        // 
        this.ctxMenuItemRemove.Name = "ctxMenuItemRemove";
        this.ctxMenuItemRemove.Size = new System.Drawing.Size(180, 22);
        this.ctxMenuItemRemove.Text = "ctxMenuItemRemove";
        // 
        // labelTextBox
        // 
        this.labelTextBox.Name = "labelTextBox";
        this.labelTextBox.Size = new System.Drawing.Size(100, 23);
        // 
        // FormDesigner
        // 
        this.AllowDrop = true;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tabControl1);
        this.Controls.Add(this.toolStrip1);
        this.Name = "ctrl";
        this.Size = new System.Drawing.Size(838, 552);
        this.toolStrip1.ResumeLayout(false);
        this.toolStrip1.PerformLayout();
        this.tabControl1.ResumeLayout(false);
        this.tabPage0.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.contextMenuStrip.ResumeLayout(false);
        this.contextMenuStrip.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }


    private bool isCtrlKeyPressed()
    {
        return (Control.ModifierKeys & Keys.Control) == Keys.Control;
    }

    #endregion
}
