using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaviTo;

/// <summary>
/// Kind 32, the text command: the numbered lines of the command's help (the lines ToXElements
/// reads) are listed, and each checked line is sent as one command, its text after the command
/// character; the replies are listed below.
/// </summary>
internal sealed class ChecklistCommand : CtrlCmdBase
{
    readonly CheckedListBox lines = new CheckedListBox { Dock = DockStyle.Top, Height = 120, CheckOnClick = true };
    readonly CmdButton button = new CmdButton { Dock = DockStyle.Top, Height = 26 };
    readonly TextBox result = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

    internal ChecklistCommand(ParameterEditor c) : base(c)
    {
        Size = new System.Drawing.Size(420, 260);
        button.Text = c.Title();
        button.Click += (s, e) => Execute();
        foreach (string line in (c.Tooltip() ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()))
        {
            if (line.Length >= 3 && char.IsDigit(line[0]) && line[0] != '7' && !line.ToLower().Contains("ispacked"))
                lines.Items.Add(line.Substring(1).Trim());
        }
        Controls.Add(result);
        Controls.Add(button);
        Controls.Add(lines);
        ControlHelper.Setup(result);
    }

    public override void ClearResult()
    {
        result.Text = string.Empty;
        result.ForeColor = System.Drawing.Color.Black;
    }

    public override void Execute()
    {
        base.Execute();
        string code = ((char)GetEditor().Kind()).ToString();
        string[] chosen = lines.CheckedItems.Cast<string>().ToArray();
        runAsync(progress =>
        {
            using (FiscalPrinter printer = GetFP())
            {
                try
                {
                    printer.Connect();
                    for (int i = 0; i < chosen.Length; i++)
                    {
                        progress(chosen[i], i * 100 / chosen.Length);
                        string reply = printer.Send(code + chosen[i]);
                        MainForm.Instance.startTime = DateTime.Now;
                        onui(delegate { result.AppendText(reply + Palette.NewLine); });
                    }
                }
                catch (Exception ex)
                {
                    onui(delegate { result.ForeColor = Palette.AccentColor; result.AppendText(ex.Message); });
                    throw;
                }
            }
        });
        OnCmdFired();
    }
}

/// <summary>
/// Kinds 76 and 77: a command that works with a file. Reading (upload false) sends the command
/// and writes its reply to the chosen file: the answer's text, or, when the answer is empty, the
/// raw stream that follows it up to its closing flags. Sending (upload true) sends each line of the
/// chosen file as one command, after the command character.
/// </summary>
internal sealed class FilePickerCommand : CtrlCmdBase
{
    readonly bool upload;
    readonly TextBox path = new TextBox { Dock = DockStyle.Fill };
    readonly Button browse = new Button { Dock = DockStyle.Right, Width = 30, Text = "..." };
    readonly CmdButton button = new CmdButton { Dock = DockStyle.Top, Height = 26 };
    readonly TextBox result = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

    internal FilePickerCommand(ParameterEditor c, bool upload) : base(c)
    {
        this.upload = upload;
        Size = new System.Drawing.Size(420, 160);
        var row = new Panel { Dock = DockStyle.Top, Height = 24 };
        row.Controls.Add(path);
        row.Controls.Add(browse);
        button.Text = c.Title();
        button.Click += (s, e) => Execute();
        browse.Click += OnBrowse;
        Controls.Add(result);
        Controls.Add(button);
        Controls.Add(row);
    }

    void OnBrowse(object sender, EventArgs e)
    {
        using (FileDialog dialog = upload ? (FileDialog)new OpenFileDialog() : new SaveFileDialog())
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
                path.Text = dialog.FileName;
        }
    }

    public override void ClearResult()
    {
        result.Text = string.Empty;
        result.ForeColor = System.Drawing.Color.Black;
    }

    public override void Execute()
    {
        base.Execute();
        string file = path.Text;
        string command = GetEditor().FormatValueString();
        string code = ((char)GetEditor().Kind()).ToString();
        runAsync(progress =>
        {
            using (FiscalPrinter printer = GetFP())
            {
                try
                {
                    printer.Connect();
                    string done;
                    if (upload)
                    {
                        string[] fileLines = File.ReadAllLines(file, FiscalPrinter.TextEncoding);
                        for (int i = 0; i < fileLines.Length; i++)
                        {
                            progress(file, i * 100 / fileLines.Length);
                            printer.Send(code + fileLines[i]);
                        }
                        done = fileLines.Length + " > " + file;
                    }
                    else
                    {
                        byte[] data = FiscalPrinter.TextEncoding.GetBytes(printer.Send(command));
                        if (data.Length == 0)
                            data = ReadStream(printer);
                        File.WriteAllBytes(file, data);
                        done = file + " < " + data.Length;
                    }
                    MainForm.Instance.startTime = DateTime.Now;
                    onui(delegate { result.Text = done; });
                }
                catch (Exception ex)
                {
                    onui(delegate { result.ForeColor = Palette.AccentColor; result.Text = ex.Message; });
                    throw;
                }
            }
        });
        OnCmdFired();
    }

    /// <summary>Reads the raw stream up to the '@' with the default flags four bytes before it, which with the three bytes after the flags are left out.</summary>
    static byte[] ReadStream(FiscalPrinter printer)
    {
        var got = new List<byte>();
        var buffer = new byte[4096];
        DateTime last = DateTime.Now;
        while (!(got.Count >= 5 && got[got.Count - 1] == 64 && got[got.Count - 5] == FiscalPrinter.DefaultFlags))
        {
            int n = printer.Port.BytesToRead;
            if (n > 0)
            {
                n = printer.Port.Read(buffer, 0, Math.Min(n, buffer.Length));
                got.AddRange(buffer.Take(n));
                last = DateTime.Now;
            }
            else if ((DateTime.Now - last).TotalMilliseconds > printer.Port.ReadTimeout)
                throw new FiscalException(Tremol.ErrorCode.PortTimeOut);
            else
                Thread.Sleep(2);
        }
        return got.Take(got.Count - 5).ToArray();
    }
}
