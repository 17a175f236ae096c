using System.Drawing;
using System.Windows.Forms;

public sealed partial class MainForm {
	private ToolStrip toolStrip_main;
	private Panel panel_connection;
	private RadioButton uart;
	private RadioButton tcpip;
	private ComboBox comPort_select;
	private ComboBox dataBit_select;
	private CheckBox keepOpen_checkBox;
	private TextBox tcp_log_in;
	private TextBox tcp_port;
	private TextBox password;
	private Label label_versionInfo;
	private Panel panel_warningPopup;
	private TabControl outterTabControl;
	private TabPage tabPage_commands;
	private SplitContainer splitContainer_main;
	private TreeView treeview_modules;
	private Panel panel_command;
	private TabPage tabPage_terminal;
	private TextBox terminal_box;
	private Button terminal_addLine_button;
	private Button terminal_clear_button;
	private Button terminalCopy_button;
	private TabPage tabPage_pdf;
	private TabPage tabPage_designer;
	private TabPage tabPage_debugging;

	private void InitializeComponent() {
		toolStrip_main = new ToolStrip();
		panel_connection = new Panel();
		uart = new RadioButton();
		tcpip = new RadioButton();
		comPort_select = new ComboBox();
		dataBit_select = new ComboBox();
		keepOpen_checkBox = new CheckBox();
		tcp_log_in = new TextBox();
		tcp_port = new TextBox();
		password = new TextBox();
		label_versionInfo = new Label();
		panel_warningPopup = new Panel();
		outterTabControl = new TabControl();
		tabPage_commands = new TabPage();
		splitContainer_main = new SplitContainer();
		treeview_modules = new TreeView();
		panel_command = new Panel();
		tabPage_terminal = new TabPage();
		terminal_box = new TextBox();
		terminal_addLine_button = new Button();
		terminal_clear_button = new Button();
		terminalCopy_button = new Button();
		tabPage_pdf = new TabPage();
		tabPage_designer = new TabPage();
		tabPage_debugging = new TabPage();
		SuspendLayout();

		toolStrip_main.Name = "toolStrip_main";
		toolStrip_main.Dock = DockStyle.Top;

		panel_connection.Name = "panel_connection";
		panel_connection.Dock = DockStyle.Top;
		panel_connection.Height = 60;
		uart.Name = "uart";
		uart.Text = "UART";
		uart.Location = new Point(8, 6);
		uart.Width = 70;
		uart.CheckedChanged += ConnectionControls_Changed;
		comPort_select.Name = "comPort_select";
		comPort_select.Location = new Point(80, 4);
		comPort_select.Width = 140;
		dataBit_select.Name = "dataBit_select";
		dataBit_select.DropDownStyle = ComboBoxStyle.DropDownList;
		dataBit_select.Location = new Point(228, 4);
		dataBit_select.Width = 90;
		keepOpen_checkBox.Name = "keepOpen_checkBox";
		keepOpen_checkBox.Text = "Keep open";
		keepOpen_checkBox.Location = new Point(326, 6);
		keepOpen_checkBox.AutoSize = true;
		tcpip.Name = "tcpip";
		tcpip.Text = "TCP/IP";
		tcpip.Location = new Point(8, 33);
		tcpip.Width = 70;
		tcpip.CheckedChanged += ConnectionControls_Changed;
		tcp_log_in.Name = "tcp_log_in";
		tcp_log_in.Location = new Point(80, 31);
		tcp_log_in.Width = 140;
		tcp_port.Name = "tcp_port";
		tcp_port.Location = new Point(228, 31);
		tcp_port.Width = 90;
		password.Name = "password";
		password.Location = new Point(326, 31);
		password.Width = 90;
		password.UseSystemPasswordChar = true;
		label_versionInfo.Name = "label_versionInfo";
		label_versionInfo.Location = new Point(440, 8);
		label_versionInfo.AutoSize = true;
		panel_warningPopup.Name = "panel_warningPopup";
		panel_warningPopup.Location = new Point(440, 30);
		panel_warningPopup.Size = new Size(24, 24);
		panel_warningPopup.BackgroundImage = QuaviTo.Properties.Resources.Annotate_Warning.ToBitmap();
		panel_connection.Controls.AddRange(new Control[] {
				uart, comPort_select, dataBit_select, keepOpen_checkBox,
				tcpip, tcp_log_in, tcp_port, password, label_versionInfo, panel_warningPopup
		});

		treeview_modules.Name = "treeview_modules";
		treeview_modules.Dock = DockStyle.Fill;
		treeview_modules.HideSelection = false;
		panel_command.Name = "panel_command";
		panel_command.Dock = DockStyle.Fill;
		panel_command.AutoScroll = true;
		splitContainer_main.Name = "splitContainer_main";
		splitContainer_main.Size = new Size(1090, 600);
		splitContainer_main.FixedPanel = FixedPanel.Panel1;
		splitContainer_main.Dock = DockStyle.Fill;
		splitContainer_main.Panel1.Controls.Add(treeview_modules);
		splitContainer_main.Panel2.Controls.Add(panel_command);
		tabPage_commands.Name = "tabPage_commands";
		tabPage_commands.Text = "Commands";
		tabPage_commands.Controls.Add(splitContainer_main);

		terminal_box.Name = "terminal_box";
		terminal_box.Multiline = true;
		terminal_box.ScrollBars = ScrollBars.Both;
		terminal_box.WordWrap = false;
		terminal_box.Font = new Font(FontFamily.GenericMonospace, 9f);
		terminal_box.Dock = DockStyle.Fill;
		Panel terminalButtons = new Panel { Dock = DockStyle.Right, Width = 40 };
		terminal_addLine_button.Name = "terminal_addLine_button";
		terminal_addLine_button.Image = QuaviTo.Properties.Resources.action_add_16xMD;
		terminal_addLine_button.SetBounds(4, 4, 32, 32);
		terminal_clear_button.Name = "terminal_clear_button";
		terminal_clear_button.Image = QuaviTo.Properties.Resources.DeleteHS;
		terminal_clear_button.SetBounds(4, 40, 32, 32);
		terminalCopy_button.Name = "terminalCopy_button";
		terminalCopy_button.Image = QuaviTo.Properties.Resources.list_16xLG;
		terminalCopy_button.SetBounds(4, 76, 32, 32);
		terminalButtons.Controls.AddRange(new Control[] { terminal_addLine_button, terminal_clear_button, terminalCopy_button });
		tabPage_terminal.Name = "tabPage_terminal";
		tabPage_terminal.Text = "Terminal";
		tabPage_terminal.Controls.Add(terminal_box);
		tabPage_terminal.Controls.Add(terminalButtons);

		tabPage_pdf.Name = "tabPage_pdf";
		tabPage_pdf.Text = "PDF";
		tabPage_designer.Name = "tabPage_designer";
		tabPage_designer.Text = "Designer";
		tabPage_debugging.Name = "tabPage_debugging";
		tabPage_debugging.Text = "Debugging";

		outterTabControl.Name = "outterTabControl";
		outterTabControl.Dock = DockStyle.Fill;
		outterTabControl.TabPages.AddRange(new TabPage[] { tabPage_commands, tabPage_terminal, tabPage_pdf, tabPage_designer, tabPage_debugging });

		Controls.Add(outterTabControl);
		Controls.Add(panel_connection);
		Controls.Add(toolStrip_main);
		ClientSize = new Size(1100, 720);
		Icon = QuaviTo.Properties.Resources.Flag_Yellow;
		Name = "MainForm";
		Text = "QuaviTo";
		ResumeLayout(false);
		PerformLayout();
	}
}
