using System;
using System.Threading;
using System.Windows.Forms;

/// <summary>How much the export's validation report checks; only Full builds a report.</summary>
internal enum ValidationLevel
{
    Full,
    None
}

public sealed partial class MainForm
{
    internal ValidationLevel ValidationLevel = ValidationLevel.Full;

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        if (_MarkType != RunMode.Normal)
            return;
        toolStrip_main.Items.Add(new ToolStripButton("Export XML", QuaviTo.Properties.Resources.Data_Export_WF, (s, a) => PageExporter.Export()) { Name = "export_button" });
        refreshTimer.Tick += RefreshTimer_Tick;
        refreshTimer.Start();
    }

    /// <summary>
    /// Runs the action off the UI thread with the wait cursor and the tool strip disabled; an
    /// error is shown when it ends.
    /// </summary>
    internal void RunWithProgress(Action action)
    {
        UseWaitCursor = true;
        toolStrip_main.Enabled = false;
        new Thread(() =>
        {
            try { action(); }
            catch (Exception ex) { InvokeSafely(() => MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error)); }
            finally { InvokeSafely(() => { UseWaitCursor = false; toolStrip_main.Enabled = true; }); }
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// A port the keep-open setting leaves open is closed once a whole timer interval passed with
    /// no device exchange (each exchange stamps startTime).
    /// </summary>
    internal void RefreshTimer_Tick(object sender, EventArgs e)
    {
        if (keepOpen_checkBox.Checked && (DateTime.Now - startTime).TotalMilliseconds >= refreshTimer.Interval)
            CommandRunner.CloseKeptPort();
    }
}
