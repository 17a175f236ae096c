/*
 * Implements the form designer as a UserControl with one tab page per ControlHostPanel. Each panel
 * is listed in `panels` and hosts the controls placed on it. In design mode, dragging a toolbar
 * button drops a new label, image or frame panel onto the selected panel. Clicks highlight items,
 * arrow keys move the highlighted ones, and a context menu rebuilt on each opening offers removal,
 * JSON copy/paste and a grid that edits every control of the clicked type. LoadDesign rebuilds the
 * tabs and controls from a DTOApp without the toolbar, and the Grid menu's "Collapse all" entry
 * builds a DTOApp from the tabs and exports it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using Newtonsoft.Json;

using QuaviTo;
using QuaviTo.Properties;

public sealed partial class FormDesigner : UserControl
{
    /// <summary>
    /// Panels of all current tabs: addPanelTab adds, removeSelectedTab removes and LoadDesign
    /// clears them, so grid toggling and resizing reach every page.
    /// </summary>
    List<ControlHostPanel> panels = new List<ControlHostPanel>();
    /// <summary>
    /// Incremented on each arrow key, so the starting column of the two-column layout alternates
    /// between presses.
    /// </summary>
    int count = 1;
    /// <summary>
    /// Shared by the type label of every context menu, so no font is created per opening.
    /// </summary>
    static readonly Font typeLabelFont = new Font("Microsoft Sans Serif", 12F);

    public FormDesigner()
    {
        InitializeComponent();
        DoubleBuffered = true;
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        // Removes the designer's tabPage0, so every page present afterwards holds a
        // ControlHostPanel as its first control, which panelOf relies on.
        tabControl1.TabPages.Clear();

        if (MainForm.Instance.Mode == RunMode.Design)
        {
            addPanelTab("ObviDex.Properties.Resources.WUUUU.Panel");

            toolStripButtonLabel.MouseDown += toolStripButtonLabel_MouseDown;
            toolStripButtonImage.MouseDown += toolStripButtonImage_MouseDown;
            toolStripButtonPanel.MouseDown += toolStripButtonPanel_MouseDown;
            // With KeyPreview the main form sees key presses before the focused control, so arrow
            // keys reach ctrl_MyMenuHandle wherever focus is.
            MainForm.Instance.KeyPreview = true;
            MainForm.Instance.KeyDown += ctrl_MyMenuHandle;
        }

        if (!Debugger.IsAttached)
        {
            propsToolStripMenuItem.Visible = false;
        }

    }

    #region keyEvents
    ControlHostPanel currentActivePanel()
    {
        // Null when no tab is selected or the selected tab holds no ControlHostPanel; callers
        // check for this before using the result.
        return tabControl1.SelectedTab == null ? null : tabControl1.SelectedTab.Controls.OfType<ControlHostPanel>().FirstOrDefault();
    }

    private void clearActiveControl()
    {
        try
        {
            // Clears focus so the arrow key is not also handled by a focused child; any exception
            // from the assignment is swallowed.
            MainForm.Instance.ActiveControl = null;
        }
        catch { }
    }

    private void ctrl_MyMenuHandle(object sender, KeyEventArgs e)
    {
        if (MainForm.IsKeyDown && MainForm.Instance.Mode == RunMode.Design)
        {
            // Keys are ignored unless a panel is selected and the main form reports editing.
            if (currentActivePanel()==null || !MainForm.Instance.IsEditing())
            {
                return;
            }
            // count starts at 1, so the first press gives i = 1 (first item at Left 53) and the
            // second gives i = 2 (first item at (3,19)).
            int i = (count=count+1)%2 + 1;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    clearActiveControl();
                    ControlHelper.ForEach(currentActivePanel().GetAllItems().Where(item => item.Highlighted()).Cast<Control>(), ccb =>
                    {
                        // Two-column layout of the highlighted items: odd i puts the item at Left
                        // 53, even i at Left 3.
                        // Rows are 15 px apart from Top 4, so with i starting at 1 the items land
                        // at (53,4), (3,19), (53,19), (3,34).
                        ccb.Left = 3 + ((i++) % 2) * 50;
                        ccb.Top = (((i-1) / 2)) * 15 + 4;
                    });
                    break;
                case Keys.Right:
                    clearActiveControl();
                    ControlHelper.ForEach(currentActivePanel().GetAllItems().Where(item => item.Highlighted()).Cast<Control>(), ccb =>
                    {
                        // Right applies the same two-column arithmetic as Left.
                        ccb.Left = 3 + ((i++) % 2) * 50;
                        ccb.Top = (((i - 1) / 2)) * 15 + 4;
                    });
                    break;
                case Keys.Down:
                    clearActiveControl();
                    // Down and Up shift the highlighted items on the active page by 40 px
                    // vertically. There is no clamping, so items can move past the panel edge.
                    ControlHelper.ForEach(currentActivePanel().GetAllItems().Where(item => item.Highlighted()).Cast<Control>(), ccb => ccb.Top += 40);
                    break;
                case Keys.Up:
                    clearActiveControl();
                    ControlHelper.ForEach(currentActivePanel().GetAllItems().Where(item => item.Highlighted()).Cast<Control>(), ccb => ccb.Top -= 40);
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    #region addControls
    ControlHostPanel addPanelTab(string header)
    {
        // Example: "Main" becomes " Main" padded with 20 spaces to 25 characters, used as tab
        // text, panel text and in the panel name.
        header = " " + header;
        header = header.PadRight(25);
        ControlHostPanel tabPanel = new ControlHostPanel
        {
            Text = header,
            Name = "panel" + header,
            BackColor = Color.FromArgb(167, 185, 185),
            Dock = DockStyle.Fill,
            Padding = new Padding(0),
            Margin = new Padding(0)
        };
        var tp = new TabPage
        {
            BackColor = Color.White,
            Padding = new Padding(0),
            Margin = new Padding(0)
        };
        tp.Text = header;
        tp.Controls.Add(tabPanel);
        tabControl1.TabPages.Add(tp);

        if (MainForm.Instance.Mode == RunMode.Design)
        {
            tabControl1.SelectedTab = tp;
            // A control has one parent, so this moves the single dropHere label from the previous
            // page onto the new panel.
            tabPanel.Controls.Add(dropHere);
            wirePanel(tabPanel);
        }

        tabPanel.Dock = DockStyle.Fill;
        panels.Add(tabPanel);
        // LoadDesign fills the returned panel with restored controls.
        return tabPanel; //for Json
    }

    private void removeSelectedTab()
    {
        if (tabControl1.SelectedTab != null)
        {
            if (currentActivePanel() != null)
            {
                // Must run before the tab is removed, since currentActivePanel reads the selected
                // tab, which changes once it is gone.
                panels.Remove(currentActivePanel());
            }
            tabControl1.TabPages.Remove(tabControl1.SelectedTab);
        }
    }

    private void toolStripMenuItem1_Click(object sender, EventArgs e)
    {
        removeSelectedTab();
    }

    void wirePanel(ControlHostPanel panel)
    {
        panel.ContextMenuStrip = contextMenuStrip;
        panel.AllowDrop = true;
        panel.DragEnter += dtoDragEnterHandler;
        // The lambdas capture this panel, so drops and selection changes are handled for the panel
        // that raised them.
        panel.DragDrop += (s, e) => dropOnPanel(panel, e);
        panel.MouseDown += control_MouseDown;
        panel.AddSelectionChangedHandler((s, e) => onPanelSelectionChanged(panel));
    }

    internal void WireControl(Control o)
    {
        // Gives a placed control the same click-to-highlight handling and shared context menu as
        // its panel.
        o.MouseDown += control_MouseDown;
        o.ContextMenuStrip = contextMenuStrip;
        ControlLayout.Register(o);
    }

    private void control_MouseDown(object sender, MouseEventArgs e)
    {
        if (currentActivePanel() == null)
        {
            return;
        }
        IEnumerable<ISelectable> items = currentActivePanel().GetAllItems();
        var clicked = sender as ISelectable;
        if (clicked == null)
        {
            return;
        }
        // With Ctrl+left or right click the clicked item is left out of the reset, so its current
        // highlight can still be read below; every other item is un-highlighted either way.
        if ((e.Button == MouseButtons.Left && isCtrlKeyPressed()) || e.Button == MouseButtons.Right)
        {
            items = items.Where(item => (object)item != sender);
        }
        ControlHelper.ForEach(items, resetControl);
        // Ctrl+click on an already highlighted item un-highlights it; any other click highlights
        // it.
        if (isCtrlKeyPressed() && clicked.Highlighted())
        {
            clicked.Highlighted(false);
        }
        else
        {
            clicked.Highlighted(true);
        }
        // The menu has AutoClose off, so it is closed explicitly on every click in the design
        // area.
        contextMenuStrip.Close();
    }

    void contextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
        var cms = sender as ContextMenuStrip;
        var sc = cms.SourceControl;

        if (cms==null)
        {
            return;
        }

        // The menu is rebuilt on every opening so that its entries and the type label match the
        // control that was right-clicked. The last opening's items are disposed, all but the
        // grid's host, since disposing a host disposes its grid.
        foreach (var item in cms.Items.Cast<ToolStripItem>().Where(x => !(x is ToolStripControlHost)).ToArray())
            item.Dispose();
        cms.Items.Clear();
        // Needed because AutoClose is off and the menu would otherwise stay open.
        cms.Items.Add("Close", null, (s,ev)=>cms.Close());
        cms.Items.Add(new ToolStripLabel("Type=" + sc.GetType().Name, null) { Font = typeLabelFont });
        cms.Items.Add(new ToolStripSeparator());
        // A panel itself offers no Remove entry; for other controls Remove disposes the control,
        // which also takes it off its parent.
        if (!(sc is ControlHostPanel))
        {
            cms.Items.Add("Remove",Resources.DeleteHS,(s, ev) => sc.Dispose());
            cms.Items.Add(new ToolStripSeparator());
        }
        cms.Items.Add("Paste-Json", null, (s, ev) => ClipControlUtl.PasteFromClipboard(currentActivePanel()));            
        cms.Items.Add("Copy-Json", null, (s, ev) => currentActivePanel().CopyToClipboard());

        var propTypes= new string[]
            {
                "DTOLabel","DTOPanel","DTOImage","DTOCtrlCmdBase","DTOImage","DTOCtrlCmdBatch","DTOCtrlPanel","Image","DTOCtrlPanelEx","DTOCtrlPanelNCs","DTOCtrlPanelCCs","DTOCtrlCombo",
            };
        // Every item on the active panel of the right-clicked control's type is put into the grid,
        // so one edit changes all of them together.
        var propControls = currentActivePanel().GetItemsOfType(sc.GetType());
        multipropsGrid.SelectedObjects = propControls.Select(pnl => (object)pnl).ToArray();
        // Keeps the hosted grid large enough to use inside the auto-sized menu.
        multipropsGrid.MinimumSize = new Size(250, 250);
        multipropsGrid.Refresh();
        cms.AutoSize = true;
        // Items.Clear drops the grid's host from the menu, and under Mono a host added again shows
        // a blank grid, so each opening wraps the same grid in a new host.
        cth = new ToolStripControlHost(multipropsGrid);
        cms.Items.Add(cth);
        
    }
    #endregion

    void addForm_Click(object sender, EventArgs e)
    {
        string header = new InputDialog("Choose base directory").GetText();
        if (!string.IsNullOrEmpty(header))
            addPanelTab(header);
    }

    void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Logger.ShowWarning("PDF");
        // Relies on each page's first control being its ControlHostPanel; any other first control
        // makes the cast throw.
        ControlHostPanel[] pages = tabControl1.TabPages.Cast<TabPage>().Select(panelOf).ToArray();
        var dto = new QuaviTo.DTOApp(MainForm.Instance, pages)
            {
                PdfTextOrig = DocumentParser.LastText,
                PdfFileName = QuaviTo.Properties.Settings.Default.pdf_curr
            };
        // The export runs through collectAndExecute, receiving a DTOApp that holds all tab panels,
        // the last parsed document text and the current PDF setting.
        MainForm.Instance.collectAndExecute(() => exportProject(dto));
    }

    void toolStripMenuItem4_Click(object sender, EventArgs e)
    {
        // showGrid has CheckOnClick, so Checked already holds the new state when Click runs; it is
        // applied to every tracked panel.
        panels.ForEach(changeGridState);
    }

    void propsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MainForm.Instance.collectAndExecute(null, null);
    }

    void toolStripButtonLabel_MouseDown(object sender, MouseEventArgs e)
    {
        // DoDragDrop wraps a new control in a ControlHolder; a panel's DragDrop handler receives
        // it when the drag ends over that panel.
        DoDragDrop(new ControlHolder(new HighlightLabel()), DragDropEffects.Copy);
    }

    void toolStripButtonImage_MouseDown(object sender, MouseEventArgs e)
    {
        DoDragDrop(new ControlHolder(new IconPictureBox()), DragDropEffects.Copy);
    }

    void toolStripButtonPanel_MouseDown(object sender, MouseEventArgs e)
    {
        DoDragDrop(new ControlHolder(new FrameBorderPanel()), DragDropEffects.Copy);
    }

    static void dtoDragEnterHandler(object sender, DragEventArgs e)
    {
        // Only ParameterEditor or ControlHolder data get the Copy effect; other data leave Effect
        // unchanged, so the panel does not accept them.
        if (e.Data.GetDataPresent(typeof(ParameterEditor)) || e.Data.GetDataPresent(typeof(ControlHolder)))
        {
            e.Effect = DragDropEffects.Copy;
        }
    }

    static void resetControl(ISelectable o)
    {
        o.Highlighted(false);
    }

    void changeGridState(ControlHostPanel panel)
    {
        panel.GridSettings.DrawGrid = showGrid.Checked;
    }

    static ControlHostPanel panelOf(TabPage page)
    {
        return (ControlHostPanel)page.Controls[0];
    }

    public void LoadDesign(QuaviTo.DTOApp dto)
    {
        if (dto == null)
        {
            return;
        }
        // Loading replaces the tracked panel list and the existing tab pages.
        panels.Clear();
        tabControl1.TabPages.Clear();

        // Toolbar is removed, so a loaded design shows only its pages and no editing buttons.
        this.AutoScaleMode = AutoScaleMode.Font;
        Controls.Remove(toolStrip1);

        foreach (var p in dto.DTODPanels)
        {
            ControlHostPanel panel = addPanelTab(p.Text);
            panel.BackColor = p.BackColor;
            panel.SuspendLayout();
            panel.SuppressSelectionDrawing = true;
            // Clears the freshly created panel, including dropHere when it was added in design
            // mode, before restored controls go in.
            panel.Controls.Clear();
            panel.GridSettings.DrawGrid = false;
            
            // Command bases go in first, then batches, then the generic controls.
            foreach (var db in p.DTOCtrlCmdBases)
            {
                var ctrl = db.Ressurect(null);
                panel.Controls.Add(ctrl);
            }

            foreach(var ca in p.DTOCtrlCmdBathes)
            {
                panel.Controls.Add(ca.Ressurect(null));
            }

            foreach (var dtoctrl in p.DTOControls)
            {
                Control ctrl = null;
                switch (dtoctrl.Type)
                {
                    case nameof(HighlightLabel):
                        ctrl = new HighlightLabel();
                        break;
                    case nameof(FrameBorderPanel):
                        ctrl = new FrameBorderPanel();
                        break;
                    case nameof(IconPictureBox):
                        ctrl = new IconPictureBox();
                        break;
                } 
                // A failure while restoring or ordering one control is swallowed, so the remaining
                // controls still load.
                try
                {
                    panel.Controls.Add(dtoctrl.Ressurect(ctrl));
                    // Labels are raised and other controls lowered, so labels stay visible above
                    // frames and images.
                    if (ctrl is HighlightLabel)
                        ctrl.BringToFront();
                    else ctrl.SendToBack();
                }
                catch { }
            }
        }

        // With exactly one page, ControlHelper.ResizeParent is called for that panel and the tab
        // control.
        if (panels.Count()==1)
        {
            ControlHelper.ResizeParent(panels[0], tabControl1);
        }

        foreach (var panel in panels)
        {
            // Balances the SuspendLayout of every panel created in the loop, since the panel list
            // was cleared at the start.
            panel.ResumeLayout();
        }
    }
}
