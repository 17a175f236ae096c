using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviTo {

  public sealed class PdfFileBrowser : UserControl {
    private System.ComponentModel.IContainer components;
    private BindingSource bindingSource;
    private BindingNavigator bindingNavigator;
    private DataGridView dataGridView;
    private ToolStripSeparator separator2;
    private ToolStripSeparator separator1;
    private ToolStripButton tsbDelete;
    private ToolStripButton tsbRefresh;
    private ToolStripSeparator separator3;
    private ToolStripButton tsbDownload;
    private DataGridViewTextBoxColumn columnPath;
    private DataGridViewCheckBoxColumn columnSelected;
    private System.Collections.Generic.List<PdfEntry> entries = new System.Collections.Generic.List<PdfEntry>();
    
    public PdfFileBrowser() {
      InitializeComponent();
    }

    private PdfEntry GetCurrentEntry() {
      return (bindingSource.Current as PdfEntry);
    }

    public void LoadEntries() {
      entries.Clear();
      bindingSource.DataSource = null;
      
      string[] files = System.IO.Directory.GetFiles(Palette.AssemblyDataPath);
      
      foreach (string file in files) {
        System.IO.FileInfo fi = new System.IO.FileInfo(file);
        // The PDF ending is a hidden string, its token here; a file name ending with it is a PDF.
        if (fi.Name.EndsWith(ResourceStrings.bgf(-408504878))) {
          entries.Add(new PdfEntry {FilePath = fi.Name, path_full = fi.FullName});
        }
      }
      
      bindingSource.DataSource = entries;
    }

    void EditTab_AfterLoad(object sender, EventArgs e) {
      LoadEntries();
    }

    void TsbRefresh_Click(object sender, EventArgs e) {
      LoadEntries();
    }

    void ToolStripBtDownload_Click(object sender, EventArgs e) {
      if (GetCurrentEntry() == null)
        return;
      
      MainForm.Instance.OpenPdf(GetCurrentEntry().path_full);
      MainForm.Instance.ShowCommandTree();
    }

    void DataGridView1_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e) {
      if (GetCurrentEntry() == null)
        return;
      
      MainForm.Instance.OpenPdf(GetCurrentEntry().path_full);
      MainForm.Instance.ShowCommandTree();
    }
    
    void TsbDel_Click(object sender, EventArgs e) {
      if (GetCurrentEntry() == null)
        return;
      
      MainForm.Instance.collectAndExecute(DeleteCurrentFile);
      LoadEntries();
    }
    
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfFileBrowser));
      DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
      bindingNavigator = new BindingNavigator(components);
      tsbDownload = new ToolStripButton();
      separator1 = new ToolStripSeparator();
      tsbRefresh = new ToolStripButton();
      separator2 = new ToolStripSeparator();
      tsbDelete = new ToolStripButton();
      separator3 = new ToolStripSeparator();
      dataGridView = new DataGridView();
      columnPath = new DataGridViewTextBoxColumn();
      columnSelected = new DataGridViewCheckBoxColumn();
      bindingSource = new BindingSource(components);
      ((System.ComponentModel.ISupportInitialize)bindingNavigator).BeginInit();
      bindingNavigator.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
      ((System.ComponentModel.ISupportInitialize)bindingSource).BeginInit();
      SuspendLayout();
      
      bindingNavigator.AddNewItem = null;
      bindingNavigator.BindingSource = bindingSource;
      bindingNavigator.CountItem = null;
      bindingNavigator.DeleteItem = null;
      bindingNavigator.Items.AddRange(new ToolStripItem[] {tsbDownload, separator1, tsbRefresh, separator2, tsbDelete, separator3});
      bindingNavigator.Location = new Point(0, 0);
      bindingNavigator.MoveFirstItem = null;
      bindingNavigator.MoveLastItem = null;
      bindingNavigator.MoveNextItem = null;
      bindingNavigator.MovePreviousItem = null;
      bindingNavigator.Name = ResourceStrings.bgf(-408519092);
      bindingNavigator.PositionItem = null;
      bindingNavigator.Size = new Size(775, 25);
      bindingNavigator.TabIndex = 0;
      bindingNavigator.Text = ResourceStrings.bgf(-408519123);
      
      tsbDownload.DisplayStyle = ToolStripItemDisplayStyle.Image;
      tsbDownload.Image = (Image)resources.GetObject(ResourceStrings.bgf(-408525587));
      tsbDownload.ImageTransparentColor = Color.Magenta;
      tsbDownload.Name = ResourceStrings.bgf(-408525629);
      tsbDownload.Size = new Size(23, 22);
      tsbDownload.Text = ResourceStrings.bgf(-408525645);
      tsbDownload.Visible = false;
      tsbDownload.Click += new EventHandler(ToolStripBtDownload_Click);
      
      separator1.Name = ResourceStrings.bgf(-408512922);
      separator1.Size = new Size(6, 25);
      separator1.Visible = false;
      
      tsbRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
      tsbRefresh.Image = QuaviTo.Properties.Resources.refresh;
      tsbRefresh.ImageTransparentColor = Color.Magenta;
      tsbRefresh.Name = ResourceStrings.bgf(-408519163);
      tsbRefresh.Size = new Size(23, 22);
      tsbRefresh.Text = ResourceStrings.bgf(-408518922);
      tsbRefresh.Click += new EventHandler(TsbRefresh_Click);
      
      separator2.Name = ResourceStrings.bgf(-408518940);
      separator2.Size = new Size(6, 25);
      
      tsbDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
      tsbDelete.Image = QuaviTo.Properties.Resources.DeleteHS;
      tsbDelete.Name = ResourceStrings.bgf(-408518945);
      tsbDelete.RightToLeftAutoMirrorImage = true;
      tsbDelete.Size = new Size(23, 22);
      tsbDelete.Text = ResourceStrings.bgf(-408518991);
      tsbDelete.Click += new EventHandler(TsbDel_Click);
      
      separator3.Name = ResourceStrings.bgf(-408512757);
      separator3.Size = new Size(6, 25);
      
      dataGridView.AllowUserToAddRows = false;
      dataGridView.AllowUserToResizeRows = false;
      alternatingStyle.BackColor = Color.FromArgb(246, 246, 249);
      dataGridView.AlternatingRowsDefaultCellStyle = alternatingStyle;
      dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      dataGridView.AutoGenerateColumns = false;
      dataGridView.BackgroundColor = Color.White;
      dataGridView.BorderStyle = BorderStyle.None;
      dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
      dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      dataGridView.Columns.AddRange(new DataGridViewColumn[] {columnPath, columnSelected});
      dataGridView.DataSource = bindingSource;
      dataGridView.Location = new Point(3, 28);
      dataGridView.Name = ResourceStrings.bgf(-408525898);
      dataGridView.ReadOnly = true;
      dataGridView.RowHeadersVisible = false;
      dataGridView.RowTemplate.Height = 25;
      dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      dataGridView.Size = new Size(333, 378);
      dataGridView.TabIndex = 1;
      // Mono never raises CellContentDoubleClick; a double click on the cell opens the file.
      dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(DataGridView1_CellContentDoubleClick);
      
      columnPath.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      columnPath.DataPropertyName = ResourceStrings.bgf(-408525633);
      columnPath.HeaderText = ResourceStrings.bgf(-408525656);
      columnPath.Name = ResourceStrings.bgf(-408525694);
      columnPath.ReadOnly = true;
      
      columnSelected.DataPropertyName = ResourceStrings.bgf(-408494385);
      columnSelected.HeaderText = ResourceStrings.bgf(-408494385);
      columnSelected.Name = ResourceStrings.bgf(-408523931);
      columnSelected.ReadOnly = true;
      columnSelected.Visible = false;
      
      bindingSource.AllowNew = false;
      bindingSource.DataSource = typeof(PdfEntry);
      
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.White;
      Controls.Add(dataGridView);
      Controls.Add(bindingNavigator);
      Name = ResourceStrings.bgf(-408523961);
      Size = new Size(775, 471);
      Load += new EventHandler(EditTab_AfterLoad);
      ((System.ComponentModel.ISupportInitialize)bindingNavigator).EndInit();
      bindingNavigator.ResumeLayout(false);
      bindingNavigator.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
      ((System.ComponentModel.ISupportInitialize)bindingSource).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
    
    private void DeleteCurrentFile() {
      System.IO.File.Delete(GetCurrentEntry().path_full);
    }
  }
}
