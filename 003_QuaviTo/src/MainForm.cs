/*
 * Builds the main window. The constructor runs timed setup steps, picks the build mode from the
 * length of a decoded UI resource, restores the serial and network connection settings into the
 * controls, and in Normal mode wires the command tree's events. settings is the shared
 * Settings.Default instance, so its values come from the user-scoped store. ResolveAssembly
 * supplies libraries by simple name, either from data read out of the running assembly's file or
 * from the Json.NET bytes kept in embeddedAssemblies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Mono.Cecil;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Collections;

public sealed partial class MainForm : System.Windows.Forms.Form {
public MainForm() {

Trace.WriteLine(ResourceStrings.bgf(-408507685));
InitializeComponent();
string initLabel = ResourceStrings.bgf(-408507698);
System.Action initStep = InitializeShell;
AppEnvironment.MeasureTime(initLabel, initStep);
panel_warningPopup.Visible = false;
string uiText = string.Empty;
AppEnvironment.MeasureTime(ResourceStrings.bgf(-408507734), new System.Action(delegate () {
uiText = bwq.GetString(QuaviTo.Properties.Resources.UI);
}));
// A UI text longer than 100 characters switches to Generated mode and covers the form below y=35
// with the yellow overlay. Otherwise mode keeps the value it already held.
if (uiText.Length > 100) {
mode = BuildMode.Generated;
this.Controls.Add(overlayPanel);
overlayPanel.BringToFront();
panel_warningPopup.Visible = true;
}
else {
panel_warningPopup.Visible = true;
}
Host = this;
string versionText = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
label_versionInfo.Text = versionText;
try {
// A parse failure is ignored and leaves StatusCode unchanged.
AppEnvironment.StatusCode = int.Parse(versionText.Replace(ResourceStrings.bgf(-408507584), string.Empty));
}
catch { }
if (mode == BuildMode.Normal) {
InitializeModeControls();
try {
InitializeLayout();
Startup(settings.advanced_mode);
}
catch { }
}
// Index 4 of this list is 19200, which is chosen when no baud was saved (baud 0).
dataBit_select.Items.AddRange(new object[] { 115200, 9600, 57600, 38400, 19200 });
RefreshComPorts();
try {
if (settings.baud != 0) {
dataBit_select.SelectedItem = settings.baud;
}
else {
dataBit_select.SelectedIndex = 4;
}
// An empty saved port selects the first entry. If the list is empty, nothing is selected, and the
// remaining restores still run.
if (!string.IsNullOrEmpty(settings.port)) {
comPort_select.SelectedItem = settings.port;
}
else if (comPort_select.Items.Count > 0) {
comPort_select.SelectedIndex = 0;
}
keepOpen_checkBox.Checked = settings.keep_comport_open;
if (mode == BuildMode.Normal) {
// In Normal mode the saved connection kind checks tcpip or uart. Generated mode always checks tcpip,
// and Design mode checks neither.
if (settings.comport_connection) {
tcpip.Checked = true;
}
else {
uart.Checked = true;
}
}
else if (mode == BuildMode.Generated) {
tcpip.Checked = true;
}
tcp_log_in.Text = settings.tcp_ip;
tcp_port.Text = settings.tcp_port.ToString();
password.Text = settings.tcp_psw;
}
catch { }
UpdateConnectionControls();
terminalCopy_button.Visible = false;
if (mode == BuildMode.Normal) {
terminal_box.Text = string.Empty;
CollectionHelpers.SetToolTip(terminal_addLine_button, ResourceStrings.bgf(-408507746));
CollectionHelpers.SetToolTip(terminal_clear_button, ResourceStrings.bgf(-408508041));
CollectionHelpers.SetToolTip(aix, ResourceStrings.bgf(-408494159));
outterTabControl.TabPages.Remove(tabPage_debugging);
ajn();
ajo();
AppEnvironment.AllowDragDropMessages();
if (MonoDetector.IsNotMono()) {
Application.AddMessageFilter(new MessageFilter());
}
aju();
ajp();
ajm();
ajv();
treeview_modules.AfterCollapse += new TreeViewEventHandler(this.Treeview_AfterCollapse);
treeview_modules.AfterExpand += new TreeViewEventHandler(Treeview_AfterExpand);
treeview_modules.AfterSelect += new TreeViewEventHandler(Treeview_AfterSelect);
treeview_modules.MouseDown += new MouseEventHandler(this.Treeview_MouseDown);
treeview_modules.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.Treeview_NodeMouseClick);
this.RegisterCentralizeHandler(new System.Action(CentralizeForm));
DeviceConnection.RegisterFrameHandler(this.OnPrinterFrame);
}
}
private System.IO.FileSystemWatcher fileWatcher = new System.IO.FileSystemWatcher();
private QuaviTo.Properties.Settings settings = QuaviTo.Properties.Settings.Default;
private Stack<TreeNode> previousNodes = new Stack<TreeNode>();
private Stack<TreeNode> nextNodes = new Stack<TreeNode>();
private object syncRoot = new object();
private Panel overlayPanel = new Panel() {
BackColor = Color.Yellow,
Location = new Point(0, 35),
Size = new Size(2000, 2000),
};
private cl helper = new cl();
private System.Reflection.Assembly ResolveAssembly(object sender, ResolveEventArgs args) {
// Only the simple name before the first comma is compared, so the version and culture in the
// request play no part.
string requestedName = args.Name.Split(',')[0];
System.Diagnostics.Trace.TraceError("AssemblyResolve: " + requestedName);
if (requestedName == ResourceStrings.bgf(-408512607)) {
// Assembly.Load receives the bytes before the using block disposes the reader.
using (TrailerFile reader = new TrailerFile(System.Reflection.Assembly.GetExecutingAssembly().Location, true)) {
return System.Reflection.Assembly.Load(reader.ReadEmbedded(1));
}
}
else if (embeddedAssemblies.ContainsKey(requestedName)) {
return System.Reflection.Assembly.Load(embeddedAssemblies[requestedName]);
}
else {
System.Diagnostics.Trace.WriteLine("Default resolver");
// Returning null lets the runtime report the load as failed.
return null;
}
}
/// <summary>
/// Maps an assembly's simple name to its raw bytes for ResolveAssembly.
/// </summary>
private System.Collections.Generic.Dictionary<string, byte[]> embeddedAssemblies = new System.Collections.Generic.Dictionary<string, byte[]>() {
{
ResourceStrings.bgf(-408507675), QuaviTo.Properties.Resources.Newtonsoft_Json
}
};
private FormWindowState lastWindowState = FormWindowState.Minimized;
internal DateTime LastCheckTime = DateTime.Now;
internal DateTime LastActivityTime = DateTime.Now;
/// <summary>
/// Ticks every 2900 ms once started.
/// </summary>
private System.Windows.Forms.Timer refreshTimer = new System.Windows.Forms.Timer() {
Interval = 2900,
};
private byte[] tabBytes = new byte[] {
9
};

public PdfTextParser Document = new PdfTextParser();
private ImageList imageList = new ImageList();
}
