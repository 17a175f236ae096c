/*
 * Builds the main window of a Windows Forms app that reaches a device over a serial port or TCP,
 * and supplies the process entry point. The constructor runs a startup capture step and checks the
 * length of the text it collects. More than 100 characters marks the connection as blocked, covers
 * the form with a yellow panel and skips all later setup. Otherwise it restores the connection
 * fields from saved settings, builds the tree view, file watcher and lock timer, and subscribes to
 * tree and port-log events. A resolver method returns assemblies from an embedded reader or from
 * stored byte arrays.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;


using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;


using System.Drawing.Imaging;
using Tremol;



using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using Newtonsoft.Json.Converters;
using QuaviTo.Properties;

public sealed partial class MainForm : Form
{
	public MainForm()
	{
		StartupContext context = new StartupContext();
		Trace.WriteLine(StringLookup.Get(-1372245819));
		InitializeComponent();
		AppConstants.Run(StringLookup.Get(-1372245808), new Action(TraceStartup));
		// Starting from an empty string means the length test below counts only what Capture
		// produces.
		context.Data = string.Empty;

		AppConstants.Run(StringLookup.Get(-1372245196), new Action(context.Capture));
		// When blocked, the state stays non-Normal, so the whole setup block guarded further down
		// never runs.
		if (context.Data.Length > 100)
		{
			connectionState = ConnectionState.Blocked;
			Controls.Add(DYN);
			DYN.BringToFront();
		}
		Instance = this;
		string text = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
		this.LoggerTextBox.Text = text;
		try
		{
			// ToString(3) keeps three version fields, such as 1.2.3. A looked-up substring is
			// removed before parsing, and a parse failure is swallowed, leaving
			// AppConstants.Version unchanged.
			AppConstants.Version = int.Parse(text.Replace(StringLookup.Get(-1372245248), string.Empty));
		}
		catch
		{
		}
		this.Port_Speed_comboBox.Items.AddRange(new object[]
		{
			9600,
			19200,
			38400,
			57600,
			115200
		});
		this.FillPortSpeedAndName();
		try
		{
			// Any exception in this block is swallowed, so the settings after the failing step are
			// not applied. For example, SelectedIndex = 0 throws on an empty port list.
			if (this.settings.baud != 0)
			{
				this.Port_Speed_comboBox.SelectedItem = this.settings.baud;
			}
			else
			{
				// Index 4 is 115200, the fallback when the saved baud is 0.
				this.Port_Speed_comboBox.SelectedIndex = 4;
			}
			if (!string.IsNullOrEmpty(this.settings.port))
			{
				this.Port_Name_comboBox.SelectedItem = this.settings.port;
			}
			else
			{
				this.Port_Name_comboBox.SelectedIndex = 0;
			}
			this.Keep_Port_Open_checkBox.Checked = this.settings.keep_comport_open;
			if (this.settings.comport_connection)
			{
				this.radioButton1.Checked = true;
			}
			else
			{
				this.radioButton2.Checked = true;
			}
			TextBox textBox = this.text_box_ip;
			Settings settings = this.settings;
			textBox.Text = settings.tcp_ip;
			this.text_box_port.Text = this.settings.tcp_port.ToString();
			this.textBoxPass.Text = this.settings.tcp_psw;
		}
		catch
		{
		}
		UpdateConnectionType();
		this.utilGroupBox.Visible = false;
		if (connectionState == ConnectionState.Normal)
		{
			this.licenseLabel.Text = string.Empty;
			ControlHelper.SetCaption(tag, StringLookup.Get(-1372245240));
			ControlHelper.SetCaption(licenseGroupBox, StringLookup.Get(-1372245151));
			tabControl1.TabPages.Remove(tabPage1);

			AppConstants.Run();
			if (EnvironmentChecks.Check())
			{
				Application.AddMessageFilter(new MessageFilter());
			}
			InitializeImageList();
			InitializeFileWatcher();
			InitializeLockTimer();
			SetAdvancedMode(this.settings.advanced_mode);
			LoadTreeView();
			LoadFileData();
			InitializeContextMenus();
			fileDataTreeView.AfterCollapse += this.fileStructureTreeView_AfterCollapse;
			fileDataTreeView.AfterExpand += this.fileStructureTreeView_AfterExpand;
			fileDataTreeView.AfterSelect += this.treeView1_AfterSelect;
			fileDataTreeView.MouseDown += new MouseEventHandler(this.fileDataTreeView_MouseDown);
			fileDataTreeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.OnNodeMouseClick);

			InvokeOnUi(new Action(this.HideShowLaboratoryTabByDataOperator));
			Tremol.FP.PortLog += this.PortLog;
		}
	}

	private Assembly ResolveEmbeddedAssembly(object sender, ResolveEventArgs args)
	{
		// Only the simple name before the first comma is compared, so version, culture and key
		// token in the request are ignored.
		string name = args.Name.Split(new char[] { ',' })[0];
		Trace.TraceError(StringLookup.Get(-1372249301) + name);
		if (name == StringLookup.Get(-1372248795))
		{
			using (EmbeddedAssemblyReader reader = new EmbeddedAssemblyReader(Assembly.GetExecutingAssembly().Location, true))
			{
				return Assembly.Load(reader.ReadAssembly(1));
			}
		}
		// The dictionary holds the Newtonsoft_Json resource bytes under a looked-up key. Returning
		// null tells the runtime this handler could not supply the assembly.
		if (this.Resources.ContainsKey(name))
		{
			return Assembly.Load(this.Resources[name]);
		}
		Trace.WriteLine(StringLookup.Get(-1372249342));
		return null;
	}

	public SessionHandler Session = new SessionHandler();



	private ImageList img_list = new ImageList();

	private Settings settings = Settings.Default;

	private Stack<TreeNode> _backNode = new Stack<TreeNode>();

	private Stack<TreeNode> _forwardNode = new Stack<TreeNode>();

	private Panel DYN = new Panel
	{
		BackColor = Color.Yellow,
		Location = new Point(0, 35),
		Size = new Size(2000, 2000)
	};

	private FormWindowState oldWindowState = FormWindowState.Minimized;

	private FileSystemWatcher fileSystemWatcher1 = new FileSystemWatcher();

	private object _watchLocker = new object();

	private DeviceLink fpDevice = new DeviceLink();

	private DateTime dt = DateTime.Now;

	/// <summary>
	/// Ticks every 10000 ms, that is every 10 seconds, once started.
	/// </summary>
	private System.Windows.Forms.Timer _lock_timer = new System.Windows.Forms.Timer
	{
		Interval = 10000
	};

	private Dictionary<string, byte[]> Resources = new Dictionary<string, byte[]>
	{
		{
		StringLookup.Get(-1372245781),
		QuaviTo.Properties.Resources.Newtonsoft_Json}
	};
}
internal static class Program
{
	/// <summary>
	/// Windows Forms needs a single-threaded apartment on the UI thread for COM-based features such
	/// as the clipboard and common dialogs.
	/// </summary>
	[STAThread]
	private static void Main()
	{
		
		Trace.WriteLine(StringLookup.Get(-1372248045));
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		Application.Run(new MainForm());
	}
}
