using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaviTo;
using QuaviTo.Properties;

/// <summary>
/// The command tree: groups and commands of the current protocol PDF, back/forward through the
/// selected nodes, the PDF library tab and the data folder watcher.
/// </summary>
public sealed partial class MainForm {
	private ImageList treeImageList = new ImageList();
	private PdfFileBrowser pdfFileBrowser;
	private bool navigating;

	/// <summary>
	/// Makes the data folder that holds the PDF library and the local data folder, and hosts the
	/// library on its tab.
	/// </summary>
	private void InitializeProgramConfig() {
		Directory.CreateDirectory(Palette.AssemblyDataPath);
		Directory.CreateDirectory(Palette.LocalDataDirectory);
		pdfFileBrowser = new PdfFileBrowser { Dock = DockStyle.Fill };
		tabPage_pdf.Controls.Add(pdfFileBrowser);
	}

	/// <summary>
	/// Images of the tree: 0 closed group, 1 open group, 2 command. Back and forward buttons go on
	/// the main tool strip.
	/// </summary>
	private void InitializeTreeview() {
		treeImageList.Images.Add(Resources.arrow_epmty_right_big);
		treeImageList.Images.Add(Resources.arrow_emty_down_big);
		treeImageList.Images.Add(Resources.list_16xMD);
		treeview_modules.ImageList = treeImageList;
		treeview_modules.ShowNodeToolTips = true;
		toolStrip_main.Items.Add(new ToolStripButton("Back", Resources.Arrow_Back, (s, e) => NavigateBack()) { DisplayStyle = ToolStripItemDisplayStyle.Image });
		toolStrip_main.Items.Add(new ToolStripButton("Forward", Resources.Arrow_Forward, (s, e) => NavigateForward()) { DisplayStyle = ToolStripItemDisplayStyle.Image });
	}

	/// <summary>
	/// A PDF added, changed or removed in the data folder reloads the tree and the library.
	/// </summary>
	private void InitializeMaincfgWatcher() {
		maincfgWatcher.Path = Palette.AssemblyDataPath;
		maincfgWatcher.Filter = "*" + ResourceStrings.bgf(-408504878);
		maincfgWatcher.SynchronizingObject = this;
		FileSystemEventHandler reload = (s, e) => {
			lock (syncRoot) {
				InitializeModules();
				pdfFileBrowser.LoadEntries();
			}
		};
		maincfgWatcher.Changed += reload;
		maincfgWatcher.Created += reload;
		maincfgWatcher.Deleted += reload;
		maincfgWatcher.Renamed += (s, e) => reload(s, e);
		maincfgWatcher.EnableRaisingEvents = true;
	}

	/// <summary>
	/// Parses the current PDF (Settings.pdf_curr, else the first PDF of the data folder) into
	/// ItemRegistry.Registry and fills the tree from it: groups, then their commands.
	/// </summary>
	private void InitializeModules() {
		treeview_modules.Nodes.Clear();
		panel_command.Controls.Clear();
		previousNodes.Clear();
		nextNodes.Clear();
		string path = formSettings.pdf_curr;
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			path = Directory.GetFiles(Palette.AssemblyDataPath).OrderBy(f => f).FirstOrDefault(f => f.EndsWith(ResourceStrings.bgf(-408504878)));
		if (path != null) {
			ItemRegistry.Registry.Clear();
			try {
				FiscalPrinter.TextEncoding = documentParser.DetectEncoding(new FileInfo(path));
				documentParser.ExtractPdfText(path);
				documentParser.CleanExtractedText();
				documentParser.ParseEntries();
			} catch (Exception ex) {
				try {
					Logger.Log(path + ": " + ex.Message);
				} catch {
				}
			}
		}
		treeview_modules.BeginUpdate();
		foreach (ItemRegistry group in ItemRegistry.Registry) {
			TreeNode groupNode = new TreeNode(group.Name().Trim('*', ' '), 0, 0) { Tag = group, ToolTipText = group.Title() };
			foreach (ParameterEditor editor in group.Items) {
				groupNode.Nodes.Add(new TreeNode((editor.Title() ?? string.Empty).Trim(), 2, 2) { Tag = editor });
			}
			treeview_modules.Nodes.Add(groupNode);
		}
		treeview_modules.EndUpdate();
	}

	/// <summary>
	/// Opens a PDF from the library: it becomes the current one and the tree is read from it.
	/// </summary>
	internal void OpenPdf(string path) {
		formSettings.pdf_curr = path;
		formSettings.Save();
		InitializeModules();
	}

	internal void ShowCommandTree() {
		outterTabControl.SelectedTab = tabPage_commands;
	}

	private void Treeview_AfterCollapse(object sender, TreeViewEventArgs e) {
		e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
	}

	private void Treeview_AfterExpand(object sender, TreeViewEventArgs e) {
		e.Node.ImageIndex = e.Node.SelectedImageIndex = 1;
	}

	/// <summary>
	/// A command node shows its panel. The node left behind goes on the back stack, and a new
	/// choice (not a back/forward step) empties the forward stack.
	/// </summary>
	private void Treeview_AfterSelect(object sender, TreeViewEventArgs e) {
		ParameterEditor editor = e.Node.Tag as ParameterEditor;
		if (editor != null)
			ShowCommandPanel(editor);
		if (!navigating) {
			if (lastSelectedNode != null && lastSelectedNode != e.Node)
				previousNodes.Push(lastSelectedNode);
			nextNodes.Clear();
		}
		lastSelectedNode = e.Node;
	}

	private TreeNode lastSelectedNode;

	/// <summary>
	/// The mouse's back and forward buttons step through the selected nodes.
	/// </summary>
	private void Treeview_MouseDown(object sender, MouseEventArgs e) {
		if (e.Button == MouseButtons.XButton1)
			NavigateBack();
		else if (e.Button == MouseButtons.XButton2)
			NavigateForward();
	}

	/// <summary>
	/// A click on a node's text selects it, also with the right button, and opens or closes a group.
	/// </summary>
	private void Treeview_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e) {
		if (!e.Node.Bounds.Contains(e.Location))
			return;
		treeview_modules.SelectedNode = e.Node;
		if (e.Button == MouseButtons.Left && e.Node.Nodes.Count > 0)
			e.Node.Toggle();
	}

	internal void NavigateBack() {
		Navigate(previousNodes, nextNodes);
	}

	internal void NavigateForward() {
		Navigate(nextNodes, previousNodes);
	}

	private void Navigate(System.Collections.Generic.Stack<TreeNode> from, System.Collections.Generic.Stack<TreeNode> to) {
		if (from.Count == 0)
			return;
		if (lastSelectedNode != null)
			to.Push(lastSelectedNode);
		navigating = true;
		try {
			treeview_modules.SelectedNode = from.Pop();
		} finally {
			navigating = false;
		}
	}
}
