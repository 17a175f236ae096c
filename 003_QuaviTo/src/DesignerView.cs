/*
 * Hosts a form designer in which each tab page holds one SelectablePanel, created by addTab and
 * tracked in mainPnls. Toolbar buttons start drag operations carrying a DragPayload, which wired
 * panels accept as a copy. Mouse-down handlers keep track of which ISelectable controls are
 * selected, and arrow keys shift the selected controls on the active tab. The shared context menu
 * is rebuilt every time it opens and embeds a property grid over all controls of the clicked
 * control's type. Export gathers each tab's panel into a DTOApp, and LoadDocument rebuilds tabs
 * and controls from one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaviTo;
using QuaviTo.Properties;

public sealed partial class DesignerView : UserControl
{
    private IContainer components;
    private ToolStrip toolStrip1;
    private TabPage tabPage1;
    private Panel panel1;
    private ContextMenuStrip contextMenuStrip1;
    private ToolStripMenuItem toolStripMenuItem1;
    private ToolStripDropDownButton btnPdf;
    private ToolStripMenuItem mnuGrid;
    private ToolStripMenuItem toolStripMenuItem2;
    private ToolStripMenuItem toolStripMenuItem3;
    private ToolStripTextBox toolStripTextBox1;
    private ToolStripButton btnLabel;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton btnTextControl;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripButton btnPanel;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripMenuItem mnuExport;
    private ToolStripMenuItem mnuShowPdf;
    private PropertyGrid propertyGrid2;
    private SelectionPropertyGrid selectionPropertyGrid1;
    private Label lbEmpty;
    private ReorderableTabControl tabControl1;
    private ToolStripButton btnExport;
    private ToolStripButton btnAddTab;
    private ToolStripButton btnRemoveTab;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripSeparator toolStripSeparator5;
    private DTOApp loadedDocument;
    /// <summary>
    /// Created once, on the first menu opening, and re-added each time the menu is rebuilt, so
    /// propertyGrid2 always sits in the same host.
    /// </summary>
    private ToolStripControlHost propertyGridHost;
    private static readonly Font menuLabelFont = new Font("Courier New", 12f);

    /// <summary>
    /// Background colour given to every panel that addTab creates.
    /// </summary>
    internal static Color PanelBackColor = Color.FromArgb(0xfd, 0xfd, 0xfe);
    /// <summary>
    /// Every panel created by addTab. The grid toggle applies to all of them, removeFormPanel drops
    /// the active one, and LoadDocument empties the list before adding the loaded panels.
    /// </summary>
    private List<SelectablePanel> mainPnls = new List<SelectablePanel>();
    /// <summary>
    /// Counter bumped on each arrow key press; its parity picks the step size in
    /// setArrowCaptureKey.
    /// </summary>
    private int arrowMoveCount = 1;

    public DesignerView()
    {
        InitializeComponent();

        DoubleBuffered = true;
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        // Drops the design-time tabPage1, so only tabs made by addTab remain; addTab moves its
        // lbEmpty label into each new panel.
        tabControl1.TabPages.Clear();
        if (tabControl1 != null)
        {
            var tabControl = tabControl1;
            tabControl.SetBackgroundColor(SystemColors.Control);
            tabControl.SetSelectedTextColor(Color.Black);
        }

        // Only design mode gets a starting tab and drag sources. KeyPreview lets the host form see
        // key presses before the focused control does.
        if (MainForm.Host.Mode == AppMode.Design)
        {
            addTab(ResourceStrings.Get(-408526658));

            // Each press drags a fresh control instance; onPanelDragEnter accepts it because the
            // data is a DragPayload.
            btnLabel.MouseDown += (o, e) => DoDragDrop(new DragPayload(new DesLabel()), DragDropEffects.Copy);
            btnTextControl.MouseDown += (o, e) => DoDragDrop(new DragPayload(new DesignTextControl()), DragDropEffects.Copy);
            btnPanel.MouseDown += (o, e) => DoDragDrop(new DragPayload(new DesPanel()), DragDropEffects.Copy);
            MainForm.Host.KeyPreview = true;
        }

        // The PDF button and menu entry stay hidden unless a debugger is attached.
        if (!Debugger.IsAttached)
        {
            mnuShowPdf.Visible = false;
            btnPdf.Visible = false;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the toolbar, the context menu and the design-time tab whose panel holds the property
    /// grids and the empty-state label.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        var resources = new ComponentResourceManager(typeof(DesignerView));
        toolStrip1 = new ToolStrip();
        btnExport = new ToolStripButton();
        btnPdf = new ToolStripDropDownButton();
        mnuGrid = new ToolStripMenuItem();
        toolStripSeparator3 = new ToolStripSeparator();
        mnuExport = new ToolStripMenuItem();
        mnuShowPdf = new ToolStripMenuItem();
        btnAddTab = new ToolStripButton();
        btnRemoveTab = new ToolStripButton();
        btnLabel = new ToolStripButton();
        toolStripSeparator1 = new ToolStripSeparator();
        btnTextControl = new ToolStripButton();
        toolStripSeparator2 = new ToolStripSeparator();
        btnPanel = new ToolStripButton();
        contextMenuStrip1 = new ContextMenuStrip(components);
        toolStripMenuItem1 = new ToolStripMenuItem();
        toolStripMenuItem2 = new ToolStripMenuItem();
        toolStripMenuItem3 = new ToolStripMenuItem();
        toolStripTextBox1 = new ToolStripTextBox();
        toolStripSeparator4 = new ToolStripSeparator();
        tabControl1 = new ReorderableTabControl();
        tabPage1 = new TabPage();
        panel1 = new Panel();
        propertyGrid2 = new PropertyGrid();
        selectionPropertyGrid1 = new SelectionPropertyGrid();
        lbEmpty = new Label();
        toolStripSeparator5 = new ToolStripSeparator();
        toolStrip1.SuspendLayout();
        contextMenuStrip1.SuspendLayout();
        tabControl1.SuspendLayout();
        tabPage1.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();

        toolStrip1.Items.AddRange(new ToolStripItem[]
        {
            btnPdf, btnExport, toolStripSeparator5, btnAddTab, toolStripSeparator4, btnRemoveTab,
            btnLabel, toolStripSeparator1, btnTextControl, toolStripSeparator2, btnPanel
        });
        toolStrip1.Location = new Point(0, 0);
        toolStrip1.Name = ResourceStrings.Get(-408514379);
        toolStrip1.Size = new Size(838, 31);
        toolStrip1.TabIndex = 1;
        toolStrip1.Text = ResourceStrings.Get(-408514379);

        btnExport.Image = Resources.Data_Export_WF;
        btnExport.ImageTransparentColor = Color.Magenta;
        btnExport.Name = ResourceStrings.Get(-408526676);
        btnExport.Size = new Size(85, 28);
        btnExport.Text = ResourceStrings.Get(-408526719);
        btnExport.Click += btnExport_Click;

        btnPdf.DisplayStyle = ToolStripItemDisplayStyle.Text;
        btnPdf.DropDownItems.AddRange(new ToolStripItem[] { mnuGrid, toolStripSeparator3, mnuExport, mnuShowPdf });
        btnPdf.Image = (Image)resources.GetObject(ResourceStrings.Get(-408524944));
        btnPdf.ImageTransparentColor = Color.Magenta;
        btnPdf.Name = ResourceStrings.Get(-408524948);
        btnPdf.Size = new Size(62, 28);
        btnPdf.Text = ResourceStrings.Get(-408524990);
        btnPdf.Visible = false;

        mnuGrid.Checked = true;
        mnuGrid.CheckOnClick = true;
        mnuGrid.CheckState = CheckState.Checked;
        mnuGrid.Name = ResourceStrings.Get(-408525005);
        mnuGrid.Size = new Size(152, 22);
        mnuGrid.Text = ResourceStrings.Get(-408525020);
        mnuGrid.Click += grid;

        toolStripSeparator3.Name = ResourceStrings.Get(-408512792);
        toolStripSeparator3.Size = new Size(149, 6);

        mnuExport.Name = ResourceStrings.Get(-408525036);
        mnuExport.Size = new Size(152, 22);
        mnuExport.Text = ResourceStrings.Get(-408525050);
        mnuExport.Click += mnuExport_Click;

        mnuShowPdf.Name = ResourceStrings.Get(-408524809);
        mnuShowPdf.Size = new Size(152, 22);
        mnuShowPdf.Text = ResourceStrings.Get(-408524845);
        mnuShowPdf.Click += showPdfFile;

        btnAddTab.Image = Resources.AddForm_369;
        btnAddTab.ImageTransparentColor = Color.Magenta;
        btnAddTab.Name = ResourceStrings.Get(-408524836);
        btnAddTab.Size = new Size(72, 28);
        btnAddTab.Text = ResourceStrings.Get(-408524850);
        btnAddTab.Click += btnAddTab_Click;

        btnRemoveTab.Image = Resources.remove_form;
        btnRemoveTab.ImageTransparentColor = Color.Magenta;
        btnRemoveTab.Name = ResourceStrings.Get(-408524868);
        btnRemoveTab.Size = new Size(93, 28);
        btnRemoveTab.Text = ResourceStrings.Get(-408524909);
        btnRemoveTab.Click += btnRemoveTab_Click;

        btnLabel.Image = Resources.Label_684;
        btnLabel.ImageTransparentColor = Color.Magenta;
        btnLabel.Margin = new Padding(290, 1, 0, 2);
        btnLabel.Name = ResourceStrings.Get(-408524926);
        btnLabel.Size = new Size(55, 28);
        btnLabel.Text = ResourceStrings.Get(-408525194);

        toolStripSeparator1.Name = ResourceStrings.Get(-408513395);
        toolStripSeparator1.Size = new Size(6, 31);

        btnTextControl.Image = Resources.Image_24x;
        btnTextControl.ImageScaling = ToolStripItemImageScaling.None;
        btnTextControl.ImageTransparentColor = Color.Magenta;
        btnTextControl.Name = ResourceStrings.Get(-408525214);
        btnTextControl.Size = new Size(68, 28);
        btnTextControl.Text = ResourceStrings.Get(-408525228);

        toolStripSeparator2.Name = ResourceStrings.Get(-408512433);
        toolStripSeparator2.Size = new Size(6, 31);

        btnPanel.Image = Resources.Panel;
        btnPanel.ImageScaling = ToolStripItemImageScaling.None;
        btnPanel.ImageTransparentColor = Color.Magenta;
        btnPanel.Name = ResourceStrings.Get(-408525248);
        btnPanel.Size = new Size(56, 28);
        btnPanel.Text = ResourceStrings.Get(-408521880);

        contextMenuStrip1.AutoClose = false;
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { toolStripMenuItem1, toolStripMenuItem2, toolStripMenuItem3, toolStripTextBox1 });
        contextMenuStrip1.Name = ResourceStrings.Get(-408525260);
        contextMenuStrip1.Size = new Size(181, 95);
        contextMenuStrip1.Opening += contextMenuStrip1_Opening;

        toolStripMenuItem1.Name = ResourceStrings.Get(-408525278);
        toolStripMenuItem1.Size = new Size(180, 22);
        toolStripMenuItem1.Text = ResourceStrings.Get(-408525312);

        toolStripMenuItem2.Name = ResourceStrings.Get(-408525297);
        toolStripMenuItem2.Size = new Size(180, 22);
        toolStripMenuItem2.Text = ResourceStrings.Get(-408501318);

        toolStripMenuItem3.Name = ResourceStrings.Get(-408525075);
        toolStripMenuItem3.Size = new Size(180, 22);
        toolStripMenuItem3.Text = ResourceStrings.Get(-408525075);

        toolStripTextBox1.Name = ResourceStrings.Get(-408525116);
        toolStripTextBox1.Size = new Size(100, 23);

        toolStripSeparator4.Name = ResourceStrings.Get(-408513036);
        toolStripSeparator4.Size = new Size(6, 31);

        tabControl1.SetLightColor(Color.Empty);
        tabControl1.SetTextColor(Color.FromArgb(255, 255, 255));
        tabControl1.SetTabHoverColor(Color.Empty);
        tabControl1.SetBackgroundColor(Color.FromArgb(0, 0, 0));
        tabControl1.SetPageColor(Color.Empty);
        tabControl1.Controls.Add(tabPage1);
        tabControl1.Dock = DockStyle.Fill;
        tabControl1.SetShadowColor(Color.Empty);
        tabControl1.SetTabNormalColor(Color.Empty);
        tabControl1.SetSelectedTextColor(Color.FromArgb(255, 255, 255));
        tabControl1.Location = new Point(0, 31);
        tabControl1.Margin = new Padding(0);
        tabControl1.Name = ResourceStrings.Get(-408506933);
        tabControl1.Padding = new Point(0, 0);
        tabControl1.SelectedIndex = 0;
        tabControl1.Size = new Size(838, 521);
        tabControl1.TabIndex = 2;

        tabPage1.Controls.Add(panel1);
        tabPage1.Location = new Point(4, 25);
        tabPage1.Name = ResourceStrings.Get(-408525124);
        tabPage1.Padding = new Padding(3);
        tabPage1.Size = new Size(830, 492);
        tabPage1.TabIndex = 0;
        tabPage1.Text = ResourceStrings.Get(-408525124);
        tabPage1.UseVisualStyleBackColor = true;

        panel1.BackColor = Color.FromArgb(167, 185, 185);
        panel1.Controls.Add(propertyGrid2);
        panel1.Controls.Add(selectionPropertyGrid1);
        panel1.Controls.Add(lbEmpty);
        panel1.Dock = DockStyle.Fill;
        panel1.Font = new Font(ResourceStrings.Get(-408494103), 7.5f);
        panel1.Location = new Point(3, 3);
        panel1.Name = ResourceStrings.Get(-408525139);
        panel1.Size = new Size(824, 486);
        panel1.TabIndex = 1;

        propertyGrid2.HelpVisible = false;
        propertyGrid2.Location = new Point(696, 13);
        propertyGrid2.Name = ResourceStrings.Get(-408525160);
        propertyGrid2.PropertySort = PropertySort.Alphabetical;
        propertyGrid2.Size = new Size(109, 89);
        propertyGrid2.TabIndex = 5;
        propertyGrid2.ToolbarVisible = false;

        selectionPropertyGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        selectionPropertyGrid1.BackColor = Color.White;
        selectionPropertyGrid1.SetBrowsableProperties(new string[] { ResourceStrings.Get(-408525182) });
        selectionPropertyGrid1.HelpVisible = false;
        selectionPropertyGrid1.SetHiddenAttributes((AttributeCollection)null);
        selectionPropertyGrid1.SetHiddenProperties((string[])null);
        selectionPropertyGrid1.Location = new Point(712, 269);
        selectionPropertyGrid1.Margin = new Padding(7);
        selectionPropertyGrid1.Name = ResourceStrings.Get(-408525169);
        selectionPropertyGrid1.PropertySort = PropertySort.Alphabetical;
        selectionPropertyGrid1.Size = new Size(105, 109);
        selectionPropertyGrid1.TabIndex = 3;
        selectionPropertyGrid1.ToolbarVisible = false;

        lbEmpty.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        lbEmpty.Font = new Font(ResourceStrings.Get(-408494103), 12.75f, FontStyle.Italic, GraphicsUnit.Point, 0);
        lbEmpty.Location = new Point(251, 235);
        lbEmpty.MinimumSize = new Size(171, 20);
        lbEmpty.Name = ResourceStrings.Get(-408525447);
        lbEmpty.Size = new Size(171, 20);
        lbEmpty.TabIndex = 0;
        lbEmpty.Text = ResourceStrings.Get(-408525457);
        lbEmpty.TextAlign = ContentAlignment.MiddleCenter;

        toolStripSeparator5.Name = ResourceStrings.Get(-408512922);
        toolStripSeparator5.Size = new Size(6, 31);

        AllowDrop = true;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(tabControl1);
        Controls.Add(toolStrip1);
        Name = ResourceStrings.Get(-408525498);
        Size = new Size(838, 552);
        toolStrip1.ResumeLayout(false);
        toolStrip1.PerformLayout();
        contextMenuStrip1.ResumeLayout(false);
        contextMenuStrip1.PerformLayout();
        tabControl1.ResumeLayout(false);
        tabPage1.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Returns the first SelectablePanel on the selected page, or null when no tab is selected or
    /// the page has no such panel.
    /// </summary>
    private SelectablePanel getActiveFormPanel()
    {
        if (tabControl1.SelectedTab == null) return null;
        var has = tabControl1.SelectedTab.Controls.OfType<SelectablePanel>().FirstOrDefault();
        return has;
    }

    /// <summary>
    /// Clears the host's active control before a move; any exception from that is swallowed so the
    /// move still happens.
    /// </summary>
    private void unfocus()
    {
        try
        {
            MainForm.Host.ActiveControl = null;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Moves only when the arrow-key option is on, the host is in design mode, a panel is active
    /// and the host reports a selection; other keys are ignored.
    /// </summary>
    private void setArrowCaptureKey(object obj, KeyEventArgs e)
    {
        if (!MainForm.MoveWithArrowKeys) return;
        if (MainForm.Host.Mode != AppMode.Design) return;
        if (getActiveFormPanel() == null) return;
        if (!MainForm.Host.SelectingSomeControls()) return;

        arrowMoveCount = arrowMoveCount + 1;
        // The counter starts at 1, so the first press gives 2 % 2 + 1 = 1 pixel and the next gives
        // 3 % 2 + 1 = 2, alternating 1 and 2.
        var step = arrowMoveCount % 2 + 1;
        switch (e.KeyCode)
        {
            case Keys.Left:
                unfocus();
                // Shifts the selected controls among the active panel's Selectables(); Left and Up
                // subtract the step, Right and Down add it.
                CollectionHelpers.Foreach(getActiveFormPanel().Selectables().Where(c => c.IsSelected).Cast<Control>(), ctrl => ctrl.Left -= step);
                return;
            case Keys.Right:
                unfocus();
                CollectionHelpers.Foreach(getActiveFormPanel().Selectables().Where(c => c.IsSelected).Cast<Control>(), ctrl => ctrl.Left += step);
                return;
            case Keys.Down:
                unfocus();
                CollectionHelpers.Foreach(getActiveFormPanel().Selectables().Where(c => c.IsSelected).Cast<Control>(), ctrl => ctrl.Top += step);
                return;
            case Keys.Up:
                unfocus();
                CollectionHelpers.Foreach(getActiveFormPanel().Selectables().Where(c => c.IsSelected).Cast<Control>(), ctrl => ctrl.Top -= step);
                return;
        }
    }

    /// <summary>
    /// Gives a tab panel the shared menu, drop handling, click selection and a change handler. The
    /// drop lambda captures the panel so onPanelDragDrop knows its target.
    /// </summary>
    private void wirePanel(SelectablePanel panel)
    {
        panel.ContextMenuStrip = contextMenuStrip1;
        panel.AllowDrop = true;
        panel.DragEnter += onPanelDragEnter;
        panel.DragDrop += (o, e) => onPanelDragDrop(panel, e);
        panel.MouseDown += onMyMouseDown;
        panel.AddChangeHandler((o, e) => onPanelChanged(panel));
    }

    /// <summary>
    /// Gives a placed control the same click selection and context menu as the panels, and
    /// registers it with ControlRegistry.
    /// </summary>
    internal void RegisterControl(Control ctrl)
    {
        ctrl.MouseDown += onMyMouseDown;
        ctrl.ContextMenuStrip = contextMenuStrip1;
        ControlRegistry.Register(ctrl);
    }

    /// <summary>
    /// A plain left click clears every control, including the clicked one, and then selects it.
    /// Ctrl+left or a right click clears all the others; then Ctrl toggles the clicked control,
    /// while a right click leaves it selected. A sender that is not ISelectable changes nothing.
    /// </summary>
    private void onMyMouseDown(object obj, MouseEventArgs e)
    {
        var fmPanel = getActiveFormPanel();
        if (fmPanel == null) return;
        IEnumerable<ISelectable> formControls = getActiveFormPanel().Selectables();
        var ctrl = obj as ISelectable;
        if (ctrl == null)
        {
            return;
        }

        if ((e.Button == MouseButtons.Left && isCtrlKeyPressing()) || e.Button == MouseButtons.Right)
        {
            formControls = formControls.Where(c => c != obj);
        }

        CollectionHelpers.Foreach(formControls, control => control.IsSelected = false);
        ctrl.IsSelected = isCtrlKeyPressing() && ctrl.IsSelected ? false : true;
        // The menu has AutoClose turned off, so clicking a control has to close it explicitly.
        contextMenuStrip1.Close();
    }

    private bool isCtrlKeyPressing()
    {
        return ((Control.ModifierKeys & Keys.Control) == Keys.Control);
    }

    /// <summary>
    /// Outside design mode the panel is added but never wired, so it takes no drops, clicks or
    /// menu. In every mode it is added to mainPnls.
    /// </summary>
    private SelectablePanel addTab(string text)
    {
        var pnBase = new SelectablePanel
        {
            Text = text,
            Name = "pn" + text,
            BackColor = PanelBackColor,
            Dock = DockStyle.Fill,
            Padding = new Padding(0),
            Margin = new Padding(0)
        };

        var rasTabPage = new TabPage
        {
            BackColor = Color.White,
            Padding = new Padding(0),
            Margin = new Padding(0)
        };

        rasTabPage.Text = text;
        rasTabPage.Controls.Add(pnBase);
        tabControl1.TabPages.Add(rasTabPage);

        if (MainForm.Host.Mode == AppMode.Design)
        {
            tabControl1.SelectedTab = rasTabPage;
            // A control has only one parent, so lbEmpty leaves whichever tab held it before.
            pnBase.Controls.Add(lbEmpty);
            wirePanel(pnBase);
        }

        pnBase.Dock = DockStyle.Fill;
        mainPnls.Add(pnBase);
        return pnBase;
    }

    /// <summary>
    /// Does nothing when no tab is selected; otherwise drops the active panel from mainPnls and
    /// removes its page.
    /// </summary>
    private void removeFormPanel()
    {
        if ((tabControl1.SelectedTab != null))
        {
            if (getActiveFormPanel() != null)
            {
                mainPnls.Remove(getActiveFormPanel());
            }
            tabControl1.TabPages.Remove(tabControl1.SelectedTab);
        }
    }

    /// <summary>
    /// Set up ContextMenu off the control and put property values at the bottom
    /// </summary>
    private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
    {
        var menu = sender as ContextMenuStrip;
        var owningControl = menu.SourceControl;
        if (menu == null)
        {
            return;
        }

        // Items are rebuilt on every opening so they match the control the menu was opened on; the
        // last opening's items are disposed, all but the grid's host, which is kept.
        foreach (var item in menu.Items.Cast<ToolStripItem>().Where(x => x != propertyGridHost).ToArray())
            item.Dispose();
        menu.Items.Clear();

        var toolStrip = new ToolStripLabel(ResourceStrings.Get(-408525536) + owningControl.Name, null);
        toolStrip.Font = menuLabelFont;
        menu.Items.Add(toolStrip);
        menu.Items.Add(new ToolStripSeparator());
        // Needed because AutoClose is off; without it the menu stays open until another mouse-down
        // closes it.
        menu.Items.Add("Close Menu", Resources._305_Close_16x16_72, (a, b) => menu.Close());

        if (owningControl is SelectablePanel)
        {
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(ResourceStrings.Get(-408525554), Resources.Addacomment_8818,
                           (a, b) => addCommentToPanel(owningControl));
        }

        if (owningControl is ComboBox)
        {
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(ResourceStrings.Get(-408525343), Resources.Addacomment_8818,
                           (a, b) => addCommentToComboBox(owningControl));
        }

        // Only placed controls, not tab panels, get the remove and tab-order entries.
        if (!(owningControl is SelectablePanel))
        {
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Remove", Resources.DeleteHS,
                           (a, b) => getActiveFormPanel().Controls.Remove(owningControl));

            #region Rearrange Tab Order
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Go to Next Tab", Resources.arrow_Next_16xLG,
                           (a, b) => goToNextTab(owningControl));
            menu.Items.Add("Go to Prev. Tab", Resources.arrow_previous_16xLG,
                           (a, b) => goToPrevTab(owningControl));
            #endregion
        }

        // Names of the properties the embedded grid shows for each object.
        var selectedProps = new string[]
        {
            ResourceStrings.Get(-408525424),
            ResourceStrings.Get(-408525182),
            ResourceStrings.Get(-408525409),
            ResourceStrings.Get(-408525425),
            ResourceStrings.Get(-408525704),
            ResourceStrings.Get(-408525720),
            ResourceStrings.Get(-408525734),
            ResourceStrings.Get(-408525228),
            ResourceStrings.Get(-408525753),
            ResourceStrings.Get(-408525772),
            ResourceStrings.Get(-408525788),
            ResourceStrings.Get(-408525801)
        };

        // Gives the grid one view per control of the clicked control's type; PropertyGrid with
        // several SelectedObjects writes an edit to all of them at once.
        IEnumerable<ISelectable> sameKind = getActiveFormPanel().OfSameType(owningControl.GetType());
        propertyGrid2.SelectedObjects = sameKind.Select(s => createPropertyView(s, selectedProps)).ToArray();
        propertyGrid2.MinimumSize = new Size(250, 250);
        propertyGrid2.Refresh();
        menu.AutoSize = true;

        if (propertyGridHost == null)
        {
            propertyGridHost = new ToolStripControlHost(propertyGrid2);
        }
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add(new ToolStripLabel("PropertyGrid::", null));
        menu.Items.Add(propertyGridHost);
    }

    private void btnAddTab_Click(object sender, EventArgs e)
    {
        // An empty or cancelled answer adds no tab.
        var text = new InputDialog(ResourceStrings.Get(-408525574)).ask();
        if (!string.IsNullOrEmpty(text)) addTab(text);
    }

    private void btnRemoveTab_Click(object sender, EventArgs e)
    {
        removeFormPanel();
    }

    void grid(object sender, EventArgs e)
    {
        // CheckOnClick has already flipped mnuGrid.Checked when Click fires, so every panel
        // follows the new state.
        mainPnls.ForEach(pn => { pn.GridSettings.DrawGrid = mnuGrid.Checked; });
    }

    private void mnuExport_Click(object sender, EventArgs e)
    {
        // Walks the tabs in their current display order; panelOfTab copies each tab's title onto
        // its panel.
        var panels = tabControl1.TabPages.Cast<TabPage>().Select(panelOfTab).ToArray();
        var document = new DTOApp(MainForm.Host, panels);
        document.PdfTextOrig = PdfTextParser.LastExtractedText;
        document.PdfFileName = Settings.Default.pdf_curr;
        // The export runs through the host's RunTask with the filled document.
        MainForm.Host.RunTask(() => exportDocument(document));
    }

    private void btnExport_Click(object sender, EventArgs e)
    {
        // The toolbar button shares the menu handler.
        mnuExport_Click(null, null);
    }

    public void LoadDocument(DTOApp app)
    {
        // A null document changes nothing.
        if (app == null)
        {
            return;
        }

        mainPnls.Clear();
        tabControl1.TabPages.Clear();
        AutoScaleMode = AutoScaleMode.Font;
        // Removing the toolbar leaves a loaded layout without drag, add-tab or export buttons.
        Controls.Remove(toolStrip1);

        foreach (DTODPanel dtoPanel in app.DTODPanels)
        {
            var panel = addTab(dtoPanel.Text);
            panel.BackColor = dtoPanel.BackColor;
            // Layout stays suspended while the panel is filled; the loop at the end resumes every
            // panel in mainPnls, which after the Clear above holds only these panels.
            panel.SuspendLayout();
            panel.IsRestoring = true;
            // Clears the panel, including lbEmpty if addTab placed it there, before the saved
            // controls are added.
            panel.Controls.Clear();
            panel.GridSettings.DrawGrid = false;

            foreach (DTOCtrlCmdBase cmd in dtoPanel.DTOCtrlCmdBases)
            {
                // Saved commands and command batches recreate their own controls from null.
                var restored = cmd.Ressurect(null);
                panel.Controls.Add(restored);
            }

            foreach (DTOCtrlCmdBatch batch in dtoPanel.DTOCtrlCmdBathes)
            {
                panel.Controls.Add(batch.Ressurect(null));
            }

            // Compares the saved type string with each designer type's full name; an unmatched
            // type leaves control null.
            foreach (DTOControl dtoControl in dtoPanel.DTOControls)
            {
                Control control = null;
                if (dtoControl.Type == typeof(DesLabel).ToString())
                {
                    control = new DesLabel();
                }
                else if (dtoControl.Type == typeof(DesPanel).ToString())
                {
                    control = new DesPanel();
                }
                else if (dtoControl.Type == typeof(DesignTextControl).ToString())
                {
                    control = new DesignTextControl();
                }

                // A control that fails to load is skipped so the rest of the panel still loads.
                try
                {
                    panel.Controls.Add(dtoControl.Ressurect(control));
                    // Labels go to the top of the z-order and other controls to the bottom, so
                    // labels draw over panels and text controls.
                    if (control is DesLabel)
                    {
                        control.BringToFront();
                    }
                    else
                    {
                        control.SendToBack();
                    }
                }
                catch
                {
                }
            }
        }

        foreach (var panel in mainPnls)
        {
            panel.ResumeLayout();
        }
    }

    private void showPdfFile(object sender, EventArgs e)
    {
        MainForm.Host.ShowPdf(null, null);
    }

    private static void onPanelDragEnter(object sender, DragEventArgs e)
    {
        // Only CommandContext or DragPayload data is accepted, as a copy; for anything else the
        // effect stays None and the drop is refused.
        if (e.Data.GetDataPresent(typeof(CommandContext)) || e.Data.GetDataPresent(typeof(DragPayload)))
        {
            e.Effect = DragDropEffects.Copy;
        }
    }

    private static SelectablePanel panelOfTab(TabPage tabPage)
    {
        // Relies on addTab having put the panel first among the page's controls. Copying the tab
        // text keeps the panel's Text in step with the tab title.
        var panel = (SelectablePanel)tabPage.Controls[0];
        panel.Text = tabPage.Text;
        return panel;
    }
}
