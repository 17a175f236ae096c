using System;
using System.Windows.Forms;
using QuaviTo;

public sealed partial class MainForm {
	private FormDesigner formDesigner;

	protected override void OnCreateControl() {
		if (formDesigner == null) {
			InitializeDesigner();
		}
		base.OnCreateControl();
	}

	/// <summary>
	/// The plain program hosts the designer on its designer tab, and is in Design mode while that
	/// tab is shown. A generated program shows only its saved pages, below the connection bar.
	/// </summary>
	private void InitializeDesigner() {
		if (mode == RunMode.Generated) {
			DTOApp design = CSer.LoadAppSettingsFromResource();
			// The saved commands are found again in the document text the design carries.
			if (design != null && !string.IsNullOrEmpty(design.PdfTextOrig)) {
				if (!string.IsNullOrEmpty(design.PdfFileName))
					FiscalPrinter.TextEncoding = documentParser.DetectEncoding(new System.IO.FileInfo(design.PdfFileName));
				documentParser.RawText = design.PdfTextOrig;
				documentParser.CleanExtractedText();
				documentParser.ParseEntries();
			}
			formDesigner = new FormDesigner { Dock = DockStyle.Fill };
			designTimeOnlyControl.Controls.Add(formDesigner);
			formDesigner.LoadDesign(design);
			return;
		}
		Mode = RunMode.Design;
		formDesigner = new FormDesigner { Dock = DockStyle.Fill };
		// The command tree moves to the designer tab while it is shown, so commands can be
		// dragged from it onto a page.
		var split = new SplitContainer { Dock = DockStyle.Fill };
		split.Panel2.Controls.Add(formDesigner);
		tabPage_designer.Controls.Add(split);
		treeview_modules.ItemDrag += (s, e) => {
			var editor = ((TreeNode)e.Item).Tag as ParameterEditor;
			if (Mode == RunMode.Design && editor != null)
				DoDragDrop(editor, DragDropEffects.Copy);
		};
		EventHandler tabChanged = (s, e) => {
			Mode = IsEditing() ? RunMode.Design : RunMode.Normal;
			(IsEditing() ? split.Panel1 : splitContainer_main.Panel1).Controls.Add(treeview_modules);
			if (IsEditing() && split.Width > 600)
				split.SplitterDistance = 220;
		};
		outterTabControl.SelectedIndexChanged += tabChanged;
		tabChanged(null, null);
	}

	/// <summary>
	/// Design mode ends with the window, so the connection settings are saved as in Normal mode.
	/// </summary>
	protected override void OnFormClosing(FormClosingEventArgs e) {
		if (Mode == RunMode.Design) {
			Mode = RunMode.Normal;
		}
		base.OnFormClosing(e);
	}

	internal bool IsEditing() {
		return outterTabControl.SelectedTab == tabPage_designer;
	}

	/// <summary>
	/// Runs a designer job on the UI thread with the wait cursor; an error is shown.
	/// </summary>
	internal void collectAndExecute(Action action) {
		try {
			Cursor = Cursors.WaitCursor;
			action();
		} catch (Exception ex) {
			MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
		} finally {
			Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Shows the text of the document the commands were read from.
	/// </summary>
	internal void collectAndExecute(object sender, EventArgs e) {
		collectAndExecute(() => new TextViewerForm(DocumentParser.LastText, QuaviTo.Properties.Settings.Default.pdf_curr).Show());
	}
}
