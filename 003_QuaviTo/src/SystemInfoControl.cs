/*
 * A panel with one button and a scrollable read-only text box that shows system information read
 * from the device. Clicking the button calls Execute, which hands ReadSystemInfo to
 * CommandRunner.Run and then calls OnCmdFired. ReadSystemInfo creates and connects a
 * FiscalPrinter, reads a SystemSnapshot and formats its twenty-five fields as one labelled line
 * each. On success the text goes to the box through onui; on failure the box shows the exception
 * message in the accent colour before the exception is rethrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaviTo;

internal sealed class SystemInfoControl : CtrlCmdBase
{
    private IContainer components;
    private CmdButton button;
    private TextBox resultBox;

    internal SystemInfoControl(ParameterEditor editor) : base(editor)
    {
        InitializeComponent();
        // Runs after InitializeComponent so that resultBox exists; it discards the text the
        // designer code assigned and sets the colour to black.
        ClearResult();
        ControlHelper.Setup(resultBox);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.button = new CmdButton();
        this.resultBox = new TextBox();
        base.SuspendLayout();
        this.button.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.button.Selected = false;
        this.button.Location = new Point(2, 19);
        this.button.Margin = new Padding(0);
        this.button.MaximumSize = new Size(700, 63);
        this.button.MinimumSize = new Size(292, 26);
        this.button.Name = ResourceTextLookup.LookupString(1106183572);
        this.button.Size = new Size(292, 26);
        this.button.TabIndex = 15;
        this.button.Text = ResourceTextLookup.LookupString(1106183559);
        this.button.UseVisualStyleBackColor = true;
        this.button.Click += new EventHandler(this.OnButtonClick);
        this.resultBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        this.resultBox.BackColor = Color.White;
        this.resultBox.BorderStyle = BorderStyle.None;
        this.resultBox.Font = new Font(ResourceTextLookup.LookupString(1106189239), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.resultBox.Location = new Point(0, 47);
        this.resultBox.Margin = new Padding(0, 12, 0, 12);
        this.resultBox.Multiline = true;
        this.resultBox.Name = ResourceTextLookup.LookupString(1106183929);
        this.resultBox.ReadOnly = true;
        this.resultBox.ScrollBars = ScrollBars.Vertical;
        this.resultBox.Size = new Size(385, 225);
        this.resultBox.TabIndex = 16;
        this.resultBox.Text = ResourceTextLookup.LookupString(1106183910);
        base.AutoScaleDimensions = new SizeF(7f, 15f);
        base.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Transparent;
        base.Controls.Add(this.resultBox);
        base.Controls.Add(this.button);
        base.Margin = new Padding(5);
        base.Name = ResourceTextLookup.LookupString(1106188842);
        base.Size = new Size(409, 273);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    /// <summary>
    /// Resets both text and colour; after a failed read the box stays in the accent colour until
    /// this runs.
    /// </summary>
    public override void ClearResult()
    {
        this.resultBox.Text = string.Empty;
        this.resultBox.ForeColor = Color.Black;
    }

    public override void PrepareDesignMode()
    {
        base.PrepareDesignMode();
        this.BackColor = Color.Transparent;
    }

    public override void Execute()
    {
        base.Execute();
        // Run receives ReadSystemInfo as a delegate and provides the progress callback it reports
        // through; OnCmdFired is called after Run returns.
        CommandRunner.Run(new Action<Action<string, int>>(this.ReadSystemInfo));
        OnCmdFired();
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
        this.Execute();
    }

    private void ReadSystemInfo(Action<string, int> progress)
    {
        // Progress is reported at 20 before the printer is created and at 80 after it; the printer
        // is given the same callback.
        progress.Invoke(ResourceTextLookup.LookupString(1106183429), 20);
        FiscalPrinter printer = CommandRunner.CreatePrinter(progress);
        progress.Invoke(ResourceTextLookup.LookupString(1106189123), 80);
        // The using block disposes the printer both after a successful read and when the catch
        // rethrows.
        using (printer)
        {
            try
            {
                printer.Connect();
                SystemSnapshot snapshot = SystemSnapshot.Read(printer);
                string result = string.Empty;
                // Labels are padded to 40 characters so the twenty-five values line up in one
                // column: a 12-character label is followed by 28 spaces. Every line, the last one
                // included, ends with Palette.NewLine.
                result = 
                    result +
                    ResourceTextLookup.LookupString(1106188865).PadRight(40) + snapshot.Field01 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188913).PadRight(40) + snapshot.Field02 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188896).PadRight(40) + snapshot.Field03 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188692).PadRight(40) + snapshot.Field04 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188679).PadRight(40) + snapshot.Field05 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188728).PadRight(40) + snapshot.Field06 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188717).PadRight(40) + snapshot.Field07 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188743).PadRight(40) + snapshot.Field08 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188799).PadRight(40) + snapshot.Field09 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188555).PadRight(40) + snapshot.Field10 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188604).PadRight(40) + snapshot.Field11 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188628).PadRight(40) + snapshot.Field12 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188621).PadRight(40) + snapshot.Field13 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188651).PadRight(40) + snapshot.Field14 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188419).PadRight(40) + snapshot.Field15 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188460).PadRight(40) + snapshot.Field16 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188530).PadRight(40) + snapshot.Field17 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188314).PadRight(40) + snapshot.Field18 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188323).PadRight(40) + snapshot.Field19 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188364).PadRight(40) + snapshot.Field20 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106190230).PadRight(40) + snapshot.Field21 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106190262).PadRight(40) + snapshot.Field22 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106190290).PadRight(40) + snapshot.Field23 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106190322).PadRight(40) + snapshot.Field24 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106190104).PadRight(40) + snapshot.Field25 + Palette.NewLine;
                // The whole text is assigned in one step through onui.
                onui(delegate
                {
                    this.resultBox.Text = result;
                });
            }
            catch (Exception ex)
            {
                // The error text is shown in the accent colour before rethrowing so the caller still
                // sees the failure.
                onui(delegate
                {
                    resultBox.ForeColor = Palette.AccentColor;
                    resultBox.Text = ex.Message;
                });
                // A bare throw keeps the original stack trace for whatever called ReadSystemInfo.
                throw;
            }
        }
    }
}
