using System;
using System.Text;
using System.Windows.Forms;
using QuaviTo;

/// <summary>The command tab's panel and the terminal tab's frame log.</summary>
public sealed partial class MainForm {
	/// <summary>Shows the panel of the selected command on the command tab; each command keeps its one panel.</summary>
	internal void ShowCommandPanel(ParameterEditor editor) {
		CtrlCmdBase panel = editor.CreateCommandHandler();
		panel_command.SuspendLayout();
		panel_command.Controls.Clear();
		panel.Dock = DockStyle.Top;
		panel_command.Controls.Add(panel);
		panel_command.ResumeLayout();
	}

	/// <summary>
	/// One terminal line per frame: the time, "&gt;&gt;" for bytes sent, "&lt;&lt;" for a whole answer,
	/// then the bytes, with control bytes as &lt;hex&gt;. Chunks of an answer still arriving are
	/// left out, as the whole answer follows.
	/// </summary>
	internal void OnPrinterFrame(byte[] c, int p, FrameArgs t) {
		if (t == FrameArgs.in_p)
			return;
		var line = new StringBuilder(DateTime.Now.ToString("HH:mm:ss.fff "));
		line.Append(t == FrameArgs.out_ ? ">> " : t == FrameArgs.in_a ? "<< " : "-- ");
		string text = Encoding.GetEncoding(p).GetString(c);
		for (int i = 0; i < c.Length; i++) {
			if (c[i] < 0x20)
				line.Append('<').Append(c[i].ToString("X2")).Append('>');
			else
				line.Append(text[i]);
		}
		line.Append(Palette.NewLine);
		MethodInvoker append = delegate { terminal_box.AppendText(line.ToString()); };
		if (IsHandleCreated)
			BeginInvoke(append);
		else
			append();
	}

	protected override void OnShown(EventArgs e) {
		terminal_addLine_button.Click += terminal_addLine_button_Click;
		terminal_clear_button.Click += terminal_clear_button_Click;
		terminalCopy_button.Click += terminalCopy_button_Click;
		base.OnShown(e);
	}

	/// <summary>A dividing line marks a place in the log.</summary>
	void terminal_addLine_button_Click(object sender, EventArgs e) {
		terminal_box.AppendText(new string('-', 60) + Palette.NewLine);
	}

	void terminal_clear_button_Click(object sender, EventArgs e) {
		terminal_box.Clear();
	}

	void terminalCopy_button_Click(object sender, EventArgs e) {
		if (terminal_box.TextLength > 0)
			Clipboard.SetText(terminal_box.Text);
	}
}
