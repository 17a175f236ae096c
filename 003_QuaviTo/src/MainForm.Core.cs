using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

public sealed partial class MainForm {
	/// <summary>
	/// The one main window; set by the constructor.
	/// </summary>
	public static MainForm Instance;
	/// <summary>
	/// Set and cleared by MessageFilter while a key is held down.
	/// </summary>
	internal static bool IsKeyDown;
	internal static bool IsClosing;
	private RunMode mode = RunMode.Normal;
	private Action centralizeHandler;

	/// <summary>
	/// Normal, Design while the designer is in use, or Generated in a generated program.
	/// </summary>
	internal RunMode Mode {
		get { return mode; }
		set { mode = value; }
	}

	private void InitializeShell() {
		AppDomain.CurrentDomain.AssemblyResolve += ResolveEmbeddedAssembly;
		FormClosing += (s, e) => {
			IsClosing = true;
			SaveConnectionSettings();
		};
	}

	private void InitializeModeControls() {
		modeControlsImageList.Images.Add(QuaviTo.Properties.Resources.list_16xMD);
		modeControlsImageList.Images.Add(QuaviTo.Properties.Resources.Folder_6221);
		modeControlsImageList.Images.Add(QuaviTo.Properties.Resources.design);
		outterTabControl.ImageList = modeControlsImageList;
		tabPage_commands.ImageIndex = 0;
		tabPage_pdf.ImageIndex = 1;
		tabPage_designer.ImageIndex = 2;
	}

	private void InitializeLayout() {
		WindowState = FormWindowState.Normal;
		splitContainer_main.SplitterDistance = 260;
	}

	/// <summary>
	/// Advanced mode opens on the designer, the plain mode on the command tree.
	/// </summary>
	private void Startup(bool advanced) {
		outterTabControl.SelectedTab = advanced ? tabPage_designer : tabPage_commands;
	}

	private void RefreshComPorts() {
		comPort_select.Items.Clear();
		comPort_select.Items.AddRange(SerialPort.GetPortNames().OrderBy(p => p).ToArray());
		// A saved port that is not listed (a pseudo-terminal, say) stays selectable.
		if (!string.IsNullOrEmpty(formSettings.port) && !comPort_select.Items.Contains(formSettings.port)) {
			comPort_select.Items.Add(formSettings.port);
		}
	}

	/// <summary>
	/// UART enables the serial controls, TCP/IP the address, port and password.
	/// </summary>
	private void UpdateConnectionControls() {
		comPort_select.Enabled = dataBit_select.Enabled = keepOpen_checkBox.Enabled = uart.Checked;
		tcp_log_in.Enabled = tcp_port.Enabled = password.Enabled = tcpip.Checked;
		connectionState.Read(this);
	}

	private void ConnectionControls_Changed(object sender, EventArgs e) {
		UpdateConnectionControls();
	}

	/// <summary>
	/// Stores the connection controls in Settings; the constructor restores them at the next
	/// start. A true comport_connection means TCP/IP, as the constructor reads it.
	/// </summary>
	internal void SaveConnectionSettings() {
		if (mode != RunMode.Normal) {
			return;
		}
		connectionState.Read(this);
		formSettings.port = connectionState.Port;
		formSettings.baud = connectionState.Baud;
		formSettings.keep_comport_open = connectionState.KeepOpen;
		formSettings.comport_connection = connectionState.UseTcp;
		formSettings.tcp_ip = connectionState.Host;
		formSettings.tcp_port = connectionState.TcpPort;
		formSettings.tcp_psw = connectionState.Password;
		formSettings.Save();
	}

	/// <summary>
	/// The connection the user chose on the main window, as the printer is opened with it.
	/// </summary>
	internal ConnectionState Connection {
		get {
			InvokeSafely(() => connectionState.Read(this));
			return connectionState;
		}
	}

	internal void InvokeSafely(Action action) {
		if (InvokeRequired) {
			Invoke(action);
		} else {
			action();
		}
	}

	private void RegisterCentralizeHandler(Action handler) {
		Load += (s, e) => handler();
	}

	private void CentralizeForm() {
		CenterToScreen();
	}

	internal sealed class ConnectionState {
		public bool UseTcp;
		public string Port;
		public int Baud;
		public bool KeepOpen;
		public string Host;
		public int TcpPort;
		public string Password;

		internal void Read(MainForm form) {
			UseTcp = form.tcpip.Checked;
			Port = form.comPort_select.Text;
			Baud = form.dataBit_select.SelectedItem is int baud ? baud : 0;
			KeepOpen = form.keepOpen_checkBox.Checked;
			Host = form.tcp_log_in.Text;
			int.TryParse(form.tcp_port.Text, out TcpPort);
			Password = form.password.Text;
		}
	}

	/// <summary>
	/// Tracks whether a key is held down (WM_KEYDOWN / WM_KEYUP); lets every message pass.
	/// </summary>
	private sealed class MessageFilter : IMessageFilter {
		public bool PreFilterMessage(ref Message m) {
			if (m.Msg == 0x100) {
				IsKeyDown = true;
			} else if (m.Msg == 0x101) {
				IsKeyDown = false;
			}
			return false;
		}
	}
}

/// <summary>
/// The design text a generated program carries in its trailer; the plain program has none.
/// </summary>
internal static class MarkType {
	internal static string Read() {
		return QuaviTo.CSer.GetJsonRes();
	}
}
