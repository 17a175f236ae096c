/*
 * Builds the main window and restores its connection settings. The constructor first initializes
 * the shell and reads a marker through MarkType.Read. A marker longer than 100 characters switches
 * the form to Generated mode and covers it with a yellow panel; otherwise the warning popup is
 * shown. Only in Normal mode does it initialize layout, the terminal, program config, treeview,
 * file watcher and modules, and register the treeview, centralize and printer-frame handlers.
 * ResolveEmbeddedAssembly matches ResolveEventHandler and supplies assemblies from in-memory bytes
 * instead of files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
using QuaviTo.Properties;

public sealed partial class MainForm : Form {
	public DocumentParser documentParser = new DocumentParser();
	private ImageList modeControlsImageList = new ImageList();
	private Settings formSettings = Settings.Default;
	private Stack<TreeNode> previousNodes = new Stack<TreeNode>();
	private Stack<TreeNode> nextNodes = new Stack<TreeNode>();
	/// <summary>
	/// Panel of 2000 by 2000 pixels starting 35 pixels down, so it covers everything below the top
	/// strip; it is added only in Generated mode.
	/// </summary>
	private Panel designTimeOnlyControl=new Panel {
			BackColor= Color.Yellow,
			Location = new Point(0, 35),
			Size = new Size(2000,2000)
	};
	private FormWindowState winSta = FormWindowState.Minimized;
	private FileSystemWatcher maincfgWatcher = new FileSystemWatcher();
	private object syncRoot=new object();
	private ConnectionState connectionState = new ConnectionState();
	internal DateTime startTime = DateTime.Now;
	/// <summary>
	/// Ten-second interval; the timer is not started in the code here.
	/// </summary>
	private Timer refreshTimer=new Timer {
			Interval =  10000
	};
	/// <summary>
	/// Keyed by simple assembly name (the text before the first comma of a full name), as looked up
	/// in ResolveEmbeddedAssembly.
	/// </summary>
	private Dictionary<string, byte[]> embeddedAssemblies = new Dictionary<string, byte[]> {
			{
					"Newtonsoft.Json",
					Resources.Newtonsoft_Json
			}
	};

	public MainForm() {
		Trace.WriteLine("bz()");
		InitializeComponent();
		Palette.TryRun(ResourceTextLookup.LookupString(1106214201), InitializeShell);
		panel_warningPopup.Visible = false;
		string tmp = string.Empty;
		Palette.TryRun(ResourceTextLookup.LookupString(1106214229), () => {
			tmp = MarkType.Read();
		});
		// If the read leaves tmp empty, this takes the else branch and re-shows the popup that was
		// hidden just above.
		if (tmp.Length > 100) {
			mode = RunMode.Generated;
			Controls.Add(designTimeOnlyControl);
			designTimeOnlyControl.BringToFront();
		} else {
			panel_warningPopup.Visible = true;
		}

		Instance = this;
		// ToString(3) keeps major.minor.build, for example "1.2.3".
		string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
		label_versionInfo.Text = version;
		try {
			// "1.2.3" becomes 123; if parsing fails, ProgramVersion keeps its previous value.
			Palette.ProgramVersion=int.Parse(version.Replace(".", string.Empty));
		} catch {
		}
		if (mode == RunMode.Normal) {
			InitializeModeControls();
			try {
				InitializeLayout();
				Startup(formSettings.advanced_mode);
			} catch {
			}
		}
		// Index order matters: index 4 is 19200, the fallback below.
		dataBit_select.Items.AddRange(new object[] {
				115200,
				9600,
				57600,
				38400,
				19200
		});
		RefreshComPorts();
		// Any exception skips the rest of this restore, but UpdateConnectionControls still runs
		// afterwards.
		try {
			// A saved baud of 0 means none was saved, so the list falls back to 19200.
			if (formSettings.baud != 0) {
				dataBit_select.SelectedItem = formSettings.baud;
			} else {
				dataBit_select.SelectedIndex = 4;
			}
			if (!string.IsNullOrEmpty(formSettings.port)) {
				comPort_select.SelectedItem = formSettings.port;
			} else if (comPort_select.Items.Count > 0) {
				// With no COM ports listed nothing is selected, and the remaining saved settings
				// are still restored.
				comPort_select.SelectedIndex=0;
			}
			keepOpen_checkBox.Checked = formSettings.keep_comport_open;
			// Normal mode restores the transport from the saved flag; Generated mode always
			// selects TCP/IP.
			if (mode == RunMode.Normal) {
				if (formSettings.comport_connection) {
					tcpip.Checked = true;
                } else {
					uart.Checked=true;
                }
            } else if (mode == RunMode.Generated) {
				tcpip.Checked = true;
            }
			tcp_log_in.Text = formSettings.tcp_ip;
			tcp_port.Text = formSettings.tcp_port.ToString();
			password.Text=formSettings.tcp_psw;
		} catch {
		}
		UpdateConnectionControls();
		terminalCopy_button.Visible = false;
		if (mode == RunMode.Normal) {
			terminal_box.Text = string.Empty;
			ControlHelper.SetToolTip(terminal_addLine_button, "Add line");
			ControlHelper.SetToolTip(terminal_clear_button, "Clear all");
			outterTabControl.TabPages.Remove(tabPage_debugging);
			Palette.Initialize();
			if (RuntimeCheck.IsTypeAbsent()) {
				Application.AddMessageFilter(new MessageFilter());
			}
			InitializeProgramConfig();
			InitializeTreeview();
			InitializeMaincfgWatcher();
			InitializeModules();
			treeview_modules.AfterCollapse += Treeview_AfterCollapse;
			treeview_modules.AfterExpand += Treeview_AfterExpand;
			treeview_modules.AfterSelect += Treeview_AfterSelect;
			treeview_modules.MouseDown += Treeview_MouseDown;
			treeview_modules.NodeMouseClick += Treeview_NodeMouseClick;
			// Assigned only when unset, so an existing handler is kept.
			if (centralizeHandler == null) {
				centralizeHandler = CentralizeForm;
			}
			this.RegisterCentralizeHandler(centralizeHandler);
			FiscalPrinter.RegisterFrameHandler(this.OnPrinterFrame);
		}
	}

	/// <summary>
	/// "Newtonsoft.Json, Culture=neutral" reduces to "Newtonsoft.Json" and is loaded from the
	/// dictionary; Mono.Cecil comes from trailer entry 1 of the running executable; any other name
	/// returns null and the load fails.
	/// </summary>
	private Assembly ResolveEmbeddedAssembly(object sender, ResolveEventArgs args) {
		string text = args.Name.Split(new char[] {
				','
		})[0];
		Trace.TraceError("AssemblyResolve: " + text);
		if (text != "Mono.Cecil") {
			if (embeddedAssemblies.ContainsKey(text)) {
				return Assembly.Load(embeddedAssemblies[text]);
			}
			Trace.WriteLine("No loaded assembies");
			return null;
		}
		using (TrailerFile trailerFile = new TrailerFile(Assembly.GetExecutingAssembly().Location, true)) {
			return Assembly.Load(trailerFile.ReadEmbedded(1));
		}
	}
}
