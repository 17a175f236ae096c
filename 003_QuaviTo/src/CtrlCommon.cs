/*
 * Two Windows Forms panels that send command lines to a connected device. ScriptParameterPanel
 * scans Arguments for names wrapped as ＠＠＠name＠＠ and builds one caption-and-textbox row for each
 * distinct name. Typed values are kept in _hensuus. On Execute, RunCommands substitutes those
 * values into each line, then sends the line, pauses, opens a view or evaluates a number,
 * depending on how the line starts. ScriptInputPanel captures the text of its single command box
 * and passes it to RunCommand. Both panels call base.Execute, then runAsync with the work, then
 * OnCmdFired, and work that touches controls from the run is passed through onui.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaviTo;

/// <summary>
/// 一括置換してコマンドを実行
/// </summary>
internal sealed partial class ScriptParameterPanel : CtrlCmdBase
{
    private IContainer components;

    /// <summary>
    /// Read-only box that collects device replies through AppendResult. ClearResult empties it and
    /// resets its colour.
    /// </summary>
    private TextBox tb_result;

    private TableLayoutPanel TableLayoutPanel;

    private TextBox t_in_comand,
        t_devicename;

    Label l_device;

    ComboBox cB_devicesel;

    TextBox t_tyo_finname;

    DateTimePicker dt_begtime;

    CmdButton bt_execute;

    /// <summary>
    /// 一括置換文字列
    /// </summary>
    public string[] Arguments;

    /// <summary>
    /// 一括置換　変数群
    /// </summary>
    private Dictionary<string, string> _hensuus =
        new Dictionary<string, string>();

    /// <summary>
    /// Holds the most recent device reply. It carries over from one line to the next, so a later
    /// ＠＠⑥ line is evaluated against it, and AppendResult reads it when its UI call runs.
    /// </summary>
    private string _recived = string.Empty;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    internal ScriptParameterPanel(CommandContext owner, string[] arguments) : base(owner)
    {
        // The controls must exist before ClearResult and the button text touch tb_result and
        // bt_execute.
        SetupFormComponents();

        ClearResult();
        // Arguments must be set before RebuildParameterRows, because AddHensuus enumerates it; a
        // null array would throw there.
        Arguments = arguments;
        bt_execute.Text = owner.GetButtonText();

        RebuildParameterRows();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);   // 親クラスのDisposeを必ず呼び出す
    }

    #region 初期化共通

    /// <summary>
    /// デザイン
    /// </summary>
    private void SetupFormComponents()
    {
        tb_result = new TextBox();
        TableLayoutPanel = new TableLayoutPanel();
        t_in_comand = new TextBox();
        t_devicename = new TextBox();
        l_device = new Label();
        cB_devicesel = new ComboBox();
        t_tyo_finname = new TextBox();
        dt_begtime = new DateTimePicker();
        bt_execute = new CmdButton();
        // Layout stays suspended while the properties are set and resumes at the end, so the table
        // and the panel each lay out only once.
        TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // tb_result
        // 
        tb_result.BackColor = Color.White;
        tb_result.BorderStyle = BorderStyle.None;
        tb_result.Dock = DockStyle.Bottom;
        tb_result.Font = new Font("MS Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        tb_result.Location = new Point(1, 159);
        tb_result.Margin = new Padding(0, 10, 0, 10);
        tb_result.Multiline = true;
        tb_result.Name = "tb_result";
        tb_result.ReadOnly = true;
        tb_result.Size = new Size(276, 20);
        tb_result.TabIndex = 16;
        tb_result.Text = "⇒リザルト保存しているファイルの。。。";
        // 
        // TableLayoutPanel
        // 
        TableLayoutPanel.AutoSize = true;
        TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        TableLayoutPanel.BackColor = Color.White;
        TableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Outset;
        TableLayoutPanel.ColumnCount = 2;
        TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 47.73663F));
        TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 52.26337F));
        TableLayoutPanel.Controls.Add(t_in_comand, 0, 2);
        TableLayoutPanel.Controls.Add(t_devicename, 0, 2);
        TableLayoutPanel.Controls.Add(l_device, 1, 1);
        TableLayoutPanel.Controls.Add(cB_devicesel, 0, 1);
        TableLayoutPanel.Controls.Add(t_tyo_finname, 1, 0);
        TableLayoutPanel.Controls.Add(dt_begtime, 0, 0);
        TableLayoutPanel.Dock = DockStyle.Top;
        TableLayoutPanel.Location = new Point(1, 10);
        TableLayoutPanel.Margin = new Padding(18, 8, 4, 0);
        TableLayoutPanel.Name = "TableLayoutPanel";
        TableLayoutPanel.RowCount = 4;
        TableLayoutPanel.RowStyles.Add(new RowStyle());
        TableLayoutPanel.RowStyles.Add(new RowStyle());
        TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
        TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        TableLayoutPanel.Size = new Size(276, 107);
        TableLayoutPanel.TabIndex = 17;
        // 
        // t_in_comand
        // 
        t_in_comand.Location = new Point(2, 58);
        t_in_comand.Margin = new Padding(0);
        t_in_comand.Name = "t_in_comand";
        t_in_comand.Size = new Size(85, 21);
        t_in_comand.TabIndex = 7;
        // 
        // t_devicename
        // 
        t_devicename.Location = new Point(132, 58);
        t_devicename.Margin = new Padding(0);
        t_devicename.Name = "t_devicename";
        t_devicename.Size = new Size(102, 21);
        t_devicename.TabIndex = 6;
        // 
        // l_device
        // 
        l_device.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        l_device.BackColor = Color.WhiteSmoke;
        l_device.FlatStyle = FlatStyle.Flat;
        l_device.Location = new Point(132, 33);
        l_device.Margin = new Padding(0);
        l_device.MinimumSize = new Size(210, 20);
        l_device.Name = "l_device";
        l_device.Size = new Size(210, 23);
        l_device.TabIndex = 1;
        l_device.Text = "シリアル／ネットワーク";
        l_device.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // cB_devicesel
        // 
        cB_devicesel.FlatStyle = FlatStyle.Flat;
        cB_devicesel.FormattingEnabled = true;
        cB_devicesel.Location = new Point(2, 33);
        cB_devicesel.Margin = new Padding(0);
        cB_devicesel.Name = "cB_devicesel";
        cB_devicesel.Size = new Size(85, 23);
        cB_devicesel.TabIndex = 3;
        // 
        // t_tyo_finname
        // 
        t_tyo_finname.Location = new Point(132, 2);
        t_tyo_finname.Margin = new Padding(0);
        t_tyo_finname.Name = "t_tyo_finname";
        t_tyo_finname.Size = new Size(117, 21);
        t_tyo_finname.TabIndex = 4;
        // 
        // dt_begtime
        // 
        dt_begtime.Format = DateTimePickerFormat.Time;
        dt_begtime.Location = new Point(6, 6);
        dt_begtime.Margin = new Padding(4);
        dt_begtime.Name = "dt_begtime";
        dt_begtime.ShowUpDown = true;
        dt_begtime.Size = new Size(78, 21);
        dt_begtime.TabIndex = 5;
        // 
        // bt_execute
        // 
        bt_execute.Dock = DockStyle.Top;
        bt_execute.IsSelected = false;
        bt_execute.Location = new Point(1, 117);
        bt_execute.Margin = new Padding(0);
        bt_execute.MaximumSize = new Size(600, 55);
        bt_execute.MinimumSize = new Size(20, 25);
        bt_execute.Name = "bt_execute";
        bt_execute.Size = new Size(276, 25);
        bt_execute.TabIndex = 18;
        bt_execute.Text = "実行ボタン";
        bt_execute.UseVisualStyleBackColor = true;
        bt_execute.Click += bt_execute__Click;
        // 
        // CtrlZFPDevice
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        BackColor = Color.Transparent;
        // Docking runs from the last control in the collection to the first. tb_result takes the
        // bottom, the table then takes the top, and bt_execute stacks below the table; changing
        // the add order changes this stacking.
        Controls.Add(bt_execute);
        Controls.Add(TableLayoutPanel);
        Controls.Add(tb_result);
        Name = "CtrlZFPDevice";
        Padding = new Padding(1, 10, 1, 1);
        Size = new Size(278, 180);
        TableLayoutPanel.ResumeLayout(false);
        TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion

    #region カスタム
    /// <summary>
    /// True once RebuildParameterRows has found at least one marked variable in Arguments.
    /// </summary>
    public bool HasParameters() => _hensuus.Any();

    /// <summary>
    /// Rebuilding empties both the table and _hensuus before rescanning, so any values already
    /// typed are lost on each call.
    /// </summary>
    public void RebuildParameterRows()
    {
        TableLayoutPanel.SuspendLayout();
        TableLayoutPanel.Controls.Clear();
        TableLayoutPanel.RowStyles.Clear();
        TableLayoutPanel.RowCount = 0;
        TableLayoutPanel.ColumnCount = 0;
        _hensuus.Clear();
        AddHensuus();
        if (_hensuus.Any())
        {
            // Each variable gets one row, with the caption in column 0 and the input in column 1,
            // placed at the current RowCount, which is then increased. Rows therefore follow the
            // dictionary's enumeration order.
            foreach (var a in _hensuus)
            {
                var c = new CaptionLabel()
                {
                    Text = StripMarkers(a.Key),
                    AutoSize = true,
                    FlatStyle = FlatStyle.Flat,
                    Margin = new Padding(0),
                    BackColor = AppEnvironment.LightBackground,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Dock = DockStyle.Fill,
                    Name = "lbl_" + a.Key,
                };

                var e = new TextBox()
                {
                    BorderStyle = BorderStyle.None,
                    Dock = DockStyle.Fill,
                    Name = "tbox_" + a.Key,
                };
                var t = e;
                // Multiline with AutoSize off lets the box fill the fixed 25-pixel row.
                // SuppressReturnKey stops Enter from inserting a line break.
                t.AutoSize = false;
                t.Multiline = true;
                t.Margin = new Padding(2, 4, 2, 0);
                t.KeyDown += SuppressReturnKey;
                // Each handler writes the box text straight back into its own entry. Replacing the
                // value of an existing key keeps the set of keys unchanged.
                var p = a.Key;
                t.TextChanged += (d, f) =>
                {
                    _hensuus[p] = e.Text;
                };
                TableLayoutPanel.Controls.Add(c, 0, TableLayoutPanel.RowCount);
                TableLayoutPanel.Controls.Add(e, 1, TableLayoutPanel.RowCount);
                TableLayoutPanel.RowCount++;
                TableLayoutPanel.RowStyles.Add(new RowStyle
                {
                    SizeType = SizeType.Absolute,
                    Height = 25,
                });
                // Registers the pair with the list from GetControls, as ScriptInputPanel does for
                // its command box.
                GetControls().Add(new Pair<CaptionLabel, Control>(c, t));
            }
            TableLayoutPanel.ResumeLayout();
        }
        // With no variables the table is hidden, so only the button and the result box remain.
        TableLayoutPanel.Visible = _hensuus.Any();
    }

    /// <summary>
    /// Collects distinct names from every argument that contains the markers but does not itself
    /// begin with ＠＠＠ after trimming. The first occurrence of a name wins, and every value starts
    /// empty.
    /// </summary>
    private void AddHensuus()
    {
        string a;
        string b;
        foreach (var c in Arguments)
        {
            // Checking for ＠＠ is always true once ＠＠＠ is present, because ＠＠＠ contains ＠＠. A line
            // that begins with ＠＠＠ is skipped even if it holds other variables.
            if (!c.Trim().StartsWith("＠＠＠") && c.Contains("＠＠＠") && c.Contains("＠＠"))
            {
                a = c;
                // a is passed by ref, so each call works on whatever the previous call left in it.
                // The loop stops at the first empty result, and an empty name is never added.
                do
                {
                    b = CollectionHelpers.Getmid(ref a, "＠＠＠", "＠＠", true, true);
                    if (b.Length > 0 && !_hensuus.ContainsKey(b))
                    {
                        _hensuus.Add(b, string.Empty);
                    }
                } while (b.Length > 0);
            }
        }
    }

    /// <summary>
    /// Removes ＠＠＠ before ＠＠. The order matters: removing ＠＠ first would leave a lone ＠ from each
    /// ＠＠＠. For example, "＠＠＠volt＠＠" becomes "volt＠＠" and then "volt".
    /// </summary>
    private string StripMarkers(string a) => a.Replace("＠＠＠", string.Empty).Replace("＠＠", string.Empty);

    #endregion

    #region override
    /// <summary>
    /// Called from the constructor, so the placeholder text set in SetupFormComponents is blanked
    /// before the panel is shown.
    /// </summary>
    public override void ClearResult()
    {
        tb_result.Text = string.Empty;
        tb_result.ForeColor = Color.Black;
    }

    /// <summary>
    /// The height becomes the button height + 1 + 17, matching the top padding; the table height is
    /// added when variables exist. For example, a 25-pixel button with no variables gives 43. The
    /// closing lines dock the button at the top, and BringToFront makes tb_result dock last so it
    /// fills the remaining space.
    /// </summary>
    public override void PrepareDesignMode()
    {
        base.PrepareDesignMode();
        BackColor = Color.Transparent;
        Padding = new Padding(2, 17, 2, 1);
        if (!_hensuus.Any())
        {
            Size = new Size(
                Size.Width,
                bt_execute.Height + 1 + 17);
            bt_execute.Dock = DockStyle.Fill;
        }
        else
        {
            Size = new Size(
                Size.Width,
                TableLayoutPanel.Height + bt_execute.Height + 1 + 17);
            bt_execute.Dock = DockStyle.Bottom;
            Controls.Add(TableLayoutPanel);
        }
        tb_result.BorderStyle = BorderStyle.Fixed3D;
        tb_result.BackColor = SystemColors.Info;
        tb_result.ScrollBars = ScrollBars.Vertical;
        bt_execute.Dock = DockStyle.Top;
        tb_result.Dock = DockStyle.Fill;
        tb_result.BringToFront();
    }

    public override void Execute()
    {
        base.Execute();
        // RunCommands reads Arguments and _hensuus when it runs, so the substituted values are
        // whatever has been typed up to that moment.
        runAsync(RunCommands);
        OnCmdFired();
    }

    private void bt_execute__Click(object sender, EventArgs e)
    {
        // The click routes through Execute, so a click and a direct Execute call run the same
        // steps.
        Execute();
    }
    #endregion

    #region action
    private static void SuppressReturnKey(object sender, KeyEventArgs e)
    {
        // Only Return is swallowed; every other key sets SuppressKeyPress to false.
        e.SuppressKeyPress = e.KeyCode == Keys.Return;
    }

    /// <summary>
    /// ＠＠＠で囲まれている変数を、実行直前に入力値で置き替える。
    /// </summary>
    private void RunCommands(Action<string, int> report)
    {
        // report takes a message and a percentage: 10 while waiting for the device, then a
        // per-line share below.
        report("開始待機中．．．", 10);

        // The device from GetFP is disposed when this block exits, after the last line or on an
        // error.
        using (var device = GetFP())
        {
            try
            {
                report("実行中．．．", 3);
                for (var e = 0; e < Arguments.Length; e++)
                {
                    var innstr = Arguments[e];
                    // Every occurrence of every variable is replaced by cutting the line at
                    // IndexOf and rejoining the two sides around the value. Keys are processed in
                    // dictionary order, from a copy, as the boxes may change values meanwhile.
                    foreach (var a in _hensuus.ToArray())
                    {
                        while (innstr.Contains(a.Key))
                        {
                            string prev = innstr.Substring(0, innstr.IndexOf(a.Key));
                            string later = innstr.Substring(innstr.IndexOf(a.Key) + a.Key.Length);
                            // When the key is followed directly by ＠＠, the value is padded to 48
                            // characters with spaces, except in lines beginning ＠＠⑥, where it is
                            // inserted as typed. For example, "12" becomes "12" followed by 46
                            // spaces. TrimStart with an empty array strips leading white space
                            // from the rest of the line.
                            if (later.StartsWith("＠＠"))
                            {
                                if (!innstr.StartsWith("＠＠⑥"))
                                {
                                    innstr = prev + a.Value.PadRight(48, ' ') + later.TrimStart(new char[0]);
                                }
                                else
                                {
                                    innstr = prev + a.Value + later;
                                }
                            }
                            else
                            {
                                innstr = prev + a.Value + later;
                            }
                        }
                    }
                    // Stamped before each line, including lines that are skipped or only pause.
                    MainForm.Host.LastCheckTime = DateTime.Now;
                    // Progress is the share of lines started so far. For four lines this gives 0,
                    // 25, 50 and 75; this loop never reports 100.
                    report("実行中．．．", e * 100 / Arguments.Length);
                    // A line that is empty after substitution is skipped, but it still counts
                    // toward progress.
                    if (innstr != string.Empty)
                    {
                        // Pauses for the number formed from every decimal digit in the line, in
                        // milliseconds; "＠＠⑤wait 1,500" sleeps 1500. The circled ⑤ is not a
                        // decimal digit. A line with no digits makes int.Parse throw, and the
                        // outer catch handles that. The checks below do not exclude ＠＠⑤, so after
                        // the pause the line is also sent to the device.
                        if (innstr.StartsWith("＠＠⑤"))
                        {
                            int wait = int.Parse(
                               new string(
                                   innstr.Where(
                                       char.IsDigit).ToArray()));
                            System.Threading.Thread.Sleep(wait);
                        }

                        if (innstr.StartsWith("＠＠④"))
                        {
                            // The text between ＠＠④ and the next ＠＠ is handed to OpenParo on the UI
                            // thread.
                            var parot = CollectionHelpers.Getmid(innstr, "＠＠④", "＠＠");
                            onui(() => OpenParo(parot));
                        }
                        else
                        if (innstr.StartsWith("＠＠⑥"))
                        {
                            // EvalStr evaluates the trimmed line against the last reply and
                            // returns the number through rep_decimal. Both locals belong to this
                            // iteration, so the queued UI call sees this line's values. A failure
                            // is shown by ShowNumericError and does not stop the run.
                            decimal? rep_decimal = null;
                            try
                            {
                                CommandRunner.EvalStr(innstr.Trim(), _recived, ref rep_decimal);
                                onui(() => ShowNumericResult(innstr, rep_decimal));
                            }
                            catch
                            {
                                onui(() => ShowNumericError(innstr));
                            }
                        }
                        else if (!innstr.StartsWith("＠＠＠") && !innstr.StartsWith("＠＠ツール"))
                        {
                            // BusyIndicator is shown on the UI thread before the device is
                            // contacted.
                            onui(TekiYou);
                            {
                                try
                                {
                                    // Each sent line gets its own Connect call before sending and
                                    // its own CloseControlFromFP call after.
                                    device.Connect();
                                    _recived = device.Execute(innstr, new object[0]);
                                    // _recived is replaced even by an empty reply, so a later ＠＠⑥
                                    // line sees that empty text. Only non-empty replies are
                                    // appended to the result box.
                                    if (_recived != string.Empty)
                                    {
                                        onui(AppendResult);
                                    }
                                    device.CloseControlFromFP(25000, false);
                                }
                                catch (Exception ex)
                                {
                                    var rethrow = true;
                                    if (rethrow)
                                    {
                                        throw ex;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the remaining lines. ShowError runs on the UI thread, and the
                // exception is then thrown on to whatever called RunCommands.
                onui(() => ShowError(ex));
                throw ex;
            }
        }
    }

    private void TekiYou() => BusyIndicator.Show();

    private void AppendResult()
    {
        // A line break follows each reply, so successive replies stack one per line.
        tb_result.Text += _recived + AppEnvironment.NewLineText;
    }
    #endregion
}

internal sealed partial class ScriptInputPanel : CtrlCmdBase
{
    private IContainer components;

    CmdButton bt_execute;

    TextBox tb_result;

    CaptionLabel l_command;

    TextBox tb_command;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    internal ScriptInputPanel(CommandContext owner) : base(owner)
    {
        // The controls must be created before the caption colour, ClearResult and SetupTextBox
        // touch them.
        SetupFormComponents();
        l_command.BackColor = AppEnvironment.LightBackground;
        ClearResult();
        CollectionHelpers.SetupTextBox(tb_command);
        // Registers the caption and the command box with GetControls, in the same way as the rows
        // of ScriptParameterPanel.
        GetControls().Add(new Pair<CaptionLabel, Control>(l_command, tb_command));
    }

    #region override
    /// <summary>
    /// Called from the constructor, so the placeholder text from SetupFormComponents never stays
    /// visible.
    /// </summary>
    public override void ClearResult()
    {
        tb_result.Text = string.Empty;
        tb_result.ForeColor = Color.Black;
    }

    public override void PrepareDesignMode()
    {
        // The size is saved before base.PrepareDesignMode and restored after it, so any size the
        // base call sets is undone.
        var size = Size;
        base.PrepareDesignMode();
        BackColor = Color.Transparent;
        Size = size;
    }

    public override void Execute()
    {
        base.Execute();
        // The text is read here and captured as a string, so the background run never touches the
        // text box and does not see later edits.
        var commandText = tb_command.Text;
        runAsync(report => RunCommand(commandText, report));
        OnCmdFired();
    }

    private void bt_execute_Click(object sender, EventArgs e)
    {
        Execute();
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);   // 親クラスのDisposeを必ず呼び出す
    }

    #region 初期化共通

    /// <summary>
    /// デザイン
    /// </summary>
    private void SetupFormComponents()
    {
        bt_execute = new CmdButton();
        tb_result = new TextBox();
        l_command = new CaptionLabel();
        tb_command = new TextBox();
        SuspendLayout();
        // 
        // bt_execute
        // 
        bt_execute.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        bt_execute.IsSelected = false;
        bt_execute.Location = new Point(7, 76);
        bt_execute.Margin = new Padding(6, 0, 0, 0);
        bt_execute.MaximumSize = new Size(700, 64);
        bt_execute.MinimumSize = new Size(266, 26);
        bt_execute.Name = "bt_execute";
        bt_execute.Size = new Size(509, 29);
        bt_execute.TabIndex = 15;
        bt_execute.Text = "実行ボタン";
        bt_execute.UseVisualStyleBackColor = true;
        bt_execute.Click += bt_execute_Click;
        // 
        // tb_result
        // 
        tb_result.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        tb_result.BackColor = Color.White;
        tb_result.BorderStyle = BorderStyle.None;
        tb_result.Font = new Font("MS Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        tb_result.Location = new Point(9, 106);
        tb_result.Margin = new Padding(0, 11, 0, 11);
        tb_result.Multiline = true;
        tb_result.Name = "tb_result";
        tb_result.ReadOnly = true;
        tb_result.Size = new Size(507, 32);
        tb_result.TabIndex = 16;
        tb_result.Text = "⇒リザルト保存しているファイルの。。。";
        // 
        // l_command
        // 
        l_command.BackColor = SystemColors.ControlLight;
        l_command.BorderStyle = BorderStyle.FixedSingle;
        l_command.IsSelected = false;
        l_command.Location = new Point(8, 14);
        l_command.Margin = new Padding(6, 0, 0, 0);
        l_command.Name = "l_command";
        l_command.Size = new Size(95, 63);
        l_command.TabIndex = 17;
        l_command.Text = "l_command";
        l_command.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // tb_command
        // 
        tb_command.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        tb_command.BackColor = Color.White;
        tb_command.BorderStyle = BorderStyle.FixedSingle;
        tb_command.Font = new Font("MS Gothic", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
        tb_command.Location = new Point(98, 14);
        tb_command.Margin = new Padding(0);
        tb_command.MaxLength = 1220;
        tb_command.MinimumSize = new Size(182, 28);
        tb_command.Multiline = true;
        tb_command.Name = "tb_command";
        tb_command.ScrollBars = ScrollBars.Vertical;
        tb_command.Size = new Size(418, 63);
        tb_command.TabIndex = 18;
        // 
        // ScriptInputPanel
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.Transparent;
        // These controls use fixed locations with anchors rather than docking. The command box and
        // button stretch with the panel's width, and tb_result stretches in both directions.
        Controls.Add(bt_execute);
        Controls.Add(tb_command);
        Controls.Add(tb_result);
        Controls.Add(l_command);
        Name = "ScriptInputPanel";
        Padding = new Padding(6, 5, 6, 5);
        Size = new Size(516, 154);
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion
}
