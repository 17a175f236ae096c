/*
 * A panel with one button and a read-only multiline text box. Clicking the button runs a device
 * read through CommandRunner, which connects a FiscalPrinter, reads a DeviceSnapshot and writes
 * ten labelled values into the box, one per line. On failure the box shows the exception text in
 * the accent colour, and the exception is rethrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaviTo;

internal sealed class DeviceInfoControl : CtrlCmdBase
{
    private IContainer components;
    private CmdButton button;
    private TextBox resultBox;

    internal DeviceInfoControl(ParameterEditor editor) : base(editor)
    {
        InitializeComponent();
        // This must follow InitializeComponent, because resultBox is created there; it also
        // replaces the text the designer code assigned with an empty box in black.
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
        this.button.Anchor = AnchorStyles.None;
        this.button.Selected = false;
        this.button.Location = new Point(2, 18);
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
        this.resultBox.Font = new Font(ResourceTextLookup.LookupString(1106189239), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.resultBox.Location = new Point(0, 48);
        this.resultBox.Margin = new Padding(0, 12, 0, 12);
        this.resultBox.Multiline = true;
        this.resultBox.Name = ResourceTextLookup.LookupString(1106183929);
        this.resultBox.ReadOnly = true;
        this.resultBox.Size = new Size(409, 225);
        this.resultBox.TabIndex = 16;
        this.resultBox.Text = ResourceTextLookup.LookupString(1106183910);
        base.AutoScaleDimensions = new SizeF(7f, 15f);
        base.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.Transparent;
        base.Controls.Add(this.resultBox);
        base.Controls.Add(this.button);
        base.Margin = new Padding(5);
        base.Name = ResourceTextLookup.LookupString(1106189103);
        base.Size = new Size(409, 273);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    /// <summary>
    /// Resets both text and colour, undoing the accent colour that a failed read leaves behind.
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
        // ReadDeviceInfo is passed to CommandRunner.Run instead of being called directly, and Run
        // supplies the progress callback it reports through; OnCmdFired follows once Run returns.
        CommandRunner.Run(new Action<Action<string, int>>(this.ReadDeviceInfo));
        OnCmdFired();
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
        this.Execute();
    }

    private void ReadDeviceInfo(Action<string, int> progress)
    {
        // Progress is reported at 20 before the printer is created and at 80 after it; the printer
        // receives the same callback.
        progress.Invoke(ResourceTextLookup.LookupString(1106183429), 20);
        FiscalPrinter printer = CommandRunner.CreatePrinter(progress);
        progress.Invoke(ResourceTextLookup.LookupString(1106189123), 80);
        // The using block disposes the printer on the success path and also when the catch below
        // rethrows.
        using (printer)
        {
            try
            {
                printer.Connect();
                DeviceSnapshot snapshot = DeviceSnapshot.Read(printer);
                string result = string.Empty;
                // Each label is padded to 23 characters so the values start in one column: a
                // 9-character label gets 14 spaces. PadRight never truncates, so a label of 23 or
                // more characters runs straight into its value.
                result = 
                    result +
                    ResourceTextLookup.LookupString(1106189177).PadRight(23) + snapshot.Field01 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188947).PadRight(23) + snapshot.Field02 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188929).PadRight(23) + snapshot.Field03 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188983).PadRight(23) + snapshot.Field04 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188971).PadRight(23) + snapshot.Field05 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106189022).PadRight(23) + snapshot.Field06 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106189045).PadRight(23) + snapshot.Field07 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106189030).PadRight(23) + snapshot.Field08 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188826).PadRight(23) + snapshot.Field09 + Palette.NewLine +
                    ResourceTextLookup.LookupString(1106188856).PadRight(23) + snapshot.Field10 + Palette.NewLine;
                // The finished text is handed to onui in one assignment, not line by line.
                onui(delegate
                {
                    this.resultBox.Text = result;
                });
            }
            catch (Exception ex)
            {
                // The message is shown in the accent colour; the exception is then rethrown.
                onui(delegate
                {
                    resultBox.ForeColor = Palette.AccentColor;
                    resultBox.Text = ex.Message;
                });
                throw;
            }
        }
    }

}
