using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

/// <summary>How much the export's validation report checks; only Full builds a report.</summary>
internal enum ValidationLevel {
	Full,
	None
}

public sealed partial class MainForm {
	internal ValidationLevel ValidationLevel = ValidationLevel.Full;

	protected override void OnLoad(EventArgs e) {
		base.OnLoad(e);
		if (mode != RunMode.Normal)
			return;
		toolStrip_main.Items.Add(new ToolStripButton("Export XML", QuaviTo.Properties.Resources.Data_Export_WF, (s, a) => PageExporter.Export()) { Name = "export_button" });
		refreshTimer.Tick += RefreshTimer_Tick;
		refreshTimer.Start();
	}

	/// <summary>
	/// Runs the action off the UI thread with the wait cursor and the tool strip disabled; an
	/// error is traced, and shown when the window is on screen.
	/// </summary>
	internal void RunWithProgress(Action action) {
		UseWaitCursor = true;
		toolStrip_main.Enabled = false;
		new Thread(() => {
			Exception error = null;
			try {
				action();
			} catch (Exception ex) {
				error = ex;
				Trace.WriteLine(ex);
			}
			Action done = () => {
				UseWaitCursor = false;
				toolStrip_main.Enabled = true;
				if (error != null && Visible)
					MessageBox.Show(this, error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			};
			if (IsHandleCreated) BeginInvoke(done); else done();
		}) { IsBackground = true }.Start();
	}

	/// <summary>
	/// A port the keep-open setting leaves open is closed once a whole timer interval passed with
	/// no device exchange (each exchange stamps startTime).
	/// </summary>
	internal void RefreshTimer_Tick(object sender, EventArgs e) {
		if (keepOpen_checkBox.Checked && (DateTime.Now - startTime).TotalMilliseconds >= refreshTimer.Interval)
			CommandRunner.CloseKeptPort();
	}
}
