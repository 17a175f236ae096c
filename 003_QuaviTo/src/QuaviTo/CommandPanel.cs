/*
 * A WinForms panel that turns a list of command lines into a runnable sequence for a fiscal
 * printer. On construction it scans the lines for [[...]] placeholders and builds one label and
 * text box row for each distinct one. When the button is clicked, Execute passes RunSequence to
 * runAsync. RunSequence replaces each placeholder with the value stored for it, then handles each
 * line in order: it pauses, shows a prompt, evaluates a GetInfo check against the last printer
 * response, or sends the line to the printer. Work that touches controls is passed to onui.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using System.Threading;

using System.Windows;

using System.Drawing;

namespace QuaviTo
{
    sealed partial class CommandPanel : CtrlCmdBase
    {
        /// <summary>
        /// Maps each placeholder key to its current value. Keys are added in the order first seen
        /// by CollectParameters, and each starts with an empty value.
        /// </summary>
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// The most recent non-thrown printer reply. It is kept across lines and across runs, so a
        /// GetInfo line checks whatever the last sent line returned.
        /// </summary>
        string lastResponse = string.Empty;

        internal CommandPanel(ParameterEditor editor, string[] commandLines) : base(editor)
        {
            InitializeComponent();

            ClearResult();

            // Must be set before BuildParameterRows, because CollectParameters iterates this array
            // and would throw on null.
            commands = commandLines;

            executeButton.Text = editor.Title();
            
            BuildParameterRows();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #region Component Designer generated code

#pragma warning disable 1591

        /// <summary>
        /// Designer layout. The sample controls placed in parameterTable here are removed when
        /// BuildParameterRows clears the table, so only their fields keep them.
        /// </summary>
        private void InitializeComponent()
        {
            this.resultTextBox = new System.Windows.Forms.TextBox();
            this.parameterTable = new System.Windows.Forms.TableLayoutPanel();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox15 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.textBox14 = new System.Windows.Forms.TextBox();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.executeButton = new QuaviTo.CmdButton();
            this.parameterTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox4
            // 
            this.resultTextBox.BackColor = System.Drawing.Color.White;
            this.resultTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.resultTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.resultTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resultTextBox.Location = new System.Drawing.Point(1, 159);
            this.resultTextBox.Margin = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.resultTextBox.Multiline = true;
            this.resultTextBox.Name = "textBox4";
            this.resultTextBox.ReadOnly = true;
            this.resultTextBox.Size = new System.Drawing.Size(276, 20);
            this.resultTextBox.TabIndex = 16;
            this.resultTextBox.Text = "…";
            // 
            // tableLayoutPanel1
            // 
            this.parameterTable.AutoSize = true;
            this.parameterTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.parameterTable.BackColor = System.Drawing.Color.White;
            this.parameterTable.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Outset;
            this.parameterTable.ColumnCount = 2;
            this.parameterTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.73663F));
            this.parameterTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52.26337F));
            this.parameterTable.Controls.Add(this.textBox2, 0, 2);
            this.parameterTable.Controls.Add(this.textBox15, 0, 2);
            this.parameterTable.Controls.Add(this.label8, 1, 1);
            this.parameterTable.Controls.Add(this.comboBox2, 0, 1);
            this.parameterTable.Controls.Add(this.textBox14, 1, 0);
            this.parameterTable.Controls.Add(this.dateTimePicker1, 0, 0);
            this.parameterTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.parameterTable.Location = new System.Drawing.Point(1, 10);
            this.parameterTable.Margin = new System.Windows.Forms.Padding(18, 8, 4, 0);
            this.parameterTable.Name = "tableLayoutPanel1";
            this.parameterTable.RowCount = 4;
            this.parameterTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parameterTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parameterTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.parameterTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.parameterTable.Size = new System.Drawing.Size(276, 107);
            this.parameterTable.TabIndex = 17;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(2, 58);
            this.textBox2.Margin = new System.Windows.Forms.Padding(0);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(85, 21);
            this.textBox2.TabIndex = 7;
            // 
            // textBox15
            // 
            this.textBox15.Location = new System.Drawing.Point(132, 58);
            this.textBox15.Margin = new System.Windows.Forms.Padding(0);
            this.textBox15.Name = "textBox15";
            this.textBox15.Size = new System.Drawing.Size(102, 21);
            this.textBox15.TabIndex = 6;
            // 
            // label8
            // 
            this.label8.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.label8.BackColor = System.Drawing.Color.WhiteSmoke;
            this.label8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label8.Location = new System.Drawing.Point(132, 33);
            this.label8.Margin = new System.Windows.Forms.Padding(0);
            this.label8.MinimumSize = new System.Drawing.Size(210, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(210, 23);
            this.label8.TabIndex = 1;
            this.label8.Text = "…";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // comboBox2
            // 
            this.comboBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new System.Drawing.Point(2, 33);
            this.comboBox2.Margin = new System.Windows.Forms.Padding(0);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(85, 23);
            this.comboBox2.TabIndex = 3;
            // 
            // textBox14
            // 
            this.textBox14.Location = new System.Drawing.Point(132, 2);
            this.textBox14.Margin = new System.Windows.Forms.Padding(0);
            this.textBox14.Name = "textBox14";
            this.textBox14.Size = new System.Drawing.Size(117, 21);
            this.textBox14.TabIndex = 4;
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePicker1.Location = new System.Drawing.Point(6, 6);
            this.dateTimePicker1.Margin = new System.Windows.Forms.Padding(4);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.ShowUpDown = true;
            this.dateTimePicker1.Size = new System.Drawing.Size(78, 21);
            this.dateTimePicker1.TabIndex = 5;
            // 
            // _실행버튼
            // 
            this.executeButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.executeButton.Selected = false;
            this.executeButton.Location = new System.Drawing.Point(1, 117);
            this.executeButton.Margin = new System.Windows.Forms.Padding(0);
            this.executeButton.MaximumSize = new System.Drawing.Size(600, 55);
            this.executeButton.MinimumSize = new System.Drawing.Size(20, 25);
            this.executeButton.Name = "_실행버튼";
            this.executeButton.Size = new System.Drawing.Size(276, 25);
            this.executeButton.TabIndex = 18;
            this.executeButton.Text = "cmdButtonWrapper1";
            this.executeButton.UseVisualStyleBackColor = true;
            this.executeButton.Click += new System.EventHandler(this.executeButton_Click);
            // 
            // CommandPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.executeButton);
            this.Controls.Add(this.parameterTable);
            this.Controls.Add(this.resultTextBox);
            this.Name = "MstrDazPTpCmd";
            this.Padding = new System.Windows.Forms.Padding(1, 10, 1, 1);
            this.Size = new System.Drawing.Size(278, 180);
            this.parameterTable.ResumeLayout(false);
            this.parameterTable.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
#pragma warning restore 1591
        System.ComponentModel.IContainer components;
        TextBox resultTextBox;
        TableLayoutPanel parameterTable;
        TextBox textBox2;
        TextBox textBox15;
        Label label8;
        ComboBox comboBox2;
        TextBox textBox14;
        DateTimePicker dateTimePicker1;
        CmdButton executeButton;
        #endregion //Component Designer generated code

        /// <summary>
        /// Raw command lines in execution order. Placeholders stay in this array, and substitution
        /// works on a per-line copy in RunSequence.
        /// </summary>
        public string[] commands;

        public bool HasParameters()
        {
            // True once BuildParameterRows has found at least one placeholder.
            return parameters.Any();
        }

        public void BuildParameterRows()
        {
            parameterTable.SuspendLayout();

            // Resets the table to empty so RowCount can serve as the next free row index in the
            // loop below.
            parameterTable.Controls.Clear();
            parameterTable.RowStyles.Clear();
            parameterTable.RowCount = parameterTable.ColumnCount = 0;
            parameters.Clear();            
            
            CollectParameters();

            if (parameters.Any())
            {
                foreach (KeyValuePair<string, string> pair in parameters)
                {
                    var binding = new FieldBinding { Owner = this };

                    var label = new HighlightLabel2
                    {
                        Text = StripBrackets(pair.Key),
                        AutoSize = true,
                        FlatStyle = FlatStyle.Flat,
                        Margin = new Padding(0),
                        BackColor = Palette.BackgroundColor,
                        TextAlign = ContentAlignment.MiddleLeft,
                        Dock = DockStyle.Fill,
                        Name = "uk" + pair.Key,
                    };

                    var textBox = new TextBox
                    {
                        BorderStyle = BorderStyle.None,
                        Dock = DockStyle.Fill,
                        Name = "value" + pair.Key,
                        AutoSize = false,
                        Multiline = true,
                        Margin = new Padding(2, 4, 2, 0),
                    };

                    // Ties the binding to the same key the dictionary uses, brackets included, so
                    // its TextChanged handler can locate the entry.
                    binding.Key = pair.Key;

                    // Enter is swallowed so the multiline box never gets a line break inside a
                    // value.
                    textBox.KeyDown += (sender, e) => e.SuppressKeyPress = e.KeyCode == Keys.Return;
                    textBox.TextChanged += binding.OnTextChanged;

                    parameterTable.Controls.Add(label, 0, parameterTable.RowCount);
                    parameterTable.Controls.Add(textBox, 1, parameterTable.RowCount);

                    // Advanced after both cells are added, so the label and its box share one row.
                    // For example, two placeholders fill rows 0 and 1 and leave RowCount at 2.
                    parameterTable.RowCount++;

                    parameterTable.RowStyles.Add(new RowStyle { SizeType = SizeType.Absolute, Height = 25F });

                    TextControlMap.Add(new ControlPair<HighlightLabel2, Control>(label, textBox));
                }

                parameterTable.ResumeLayout();
            }

            // With no placeholders the table is hidden, leaving only the button and the result
            // box.
            parameterTable.Visible = parameters.Any();
        }

        void CollectParameters()
        {
            foreach (string line in commands)
            {
                // Lines that start with [[ after trimming are skipped here, and RunSequence does
                // not send them either. A line needs both bracket pairs to be scanned.
                if (!line.Trim().StartsWith("[[") && line.Contains("[[") && line.Contains("]]"))
                {
                    string rest = line;
                    string key;

                    do
                    {
                        // rest is passed by ref, so each call resumes after the previous match.
                        // The loop stops when an empty key comes back, and duplicates across lines
                        // are added only once.
                        key = ControlHelper.ExtractBetween(ref rest, "[[", "]]", true, true);

                        if (key.Length > 0 && !parameters.ContainsKey(key))
                        {
                            parameters.Add(key, string.Empty);
                        }
                    }
                    while (key.Length > 0);
                }
            }
        }

        string StripBrackets(string key)
        {
            // Used only for the label text. The dictionary key keeps its brackets so it matches
            // the literal text in the command lines.
            return key.Replace("[[", string.Empty).Replace("]]", string.Empty);
        }

        public override void ClearResult()
        {
            resultTextBox.Text = string.Empty;
            resultTextBox.ForeColor = Color.Black;
        }

        public override void PrepareDesignMode()
        {
            base.PrepareDesignMode();

            BackColor = Color.Transparent;

            Padding = new Padding(2, 17, 2, 1);

            if (!parameters.Any())
            {
                // With no rows, the height is button plus one plus top padding. For example, 25 +
                // 1 + 17 = 43.
                Size = new Size(Size.Width, executeButton.Height + 1 + Padding.Top);

                executeButton.Dock = DockStyle.Fill;
            }
            else
            {
                Size = new Size(Size.Width, parameterTable.Height + executeButton.Height + 1 + Padding.Top);

                executeButton.Dock = DockStyle.Bottom;

                Controls.Add(parameterTable);
            }

            resultTextBox.BorderStyle = BorderStyle.Fixed3D;
            resultTextBox.BackColor = SystemColors.Info;
            resultTextBox.ScrollBars = ScrollBars.Vertical;
            // These final settings override the docking chosen above. BringToFront puts the result
            // box last in docking order, so its Fill takes whatever area the button leaves.
            executeButton.Dock = DockStyle.Top;
            resultTextBox.Dock = DockStyle.Fill;
            resultTextBox.BringToFront();
        }

        public override void Execute()
        {
            base.Execute();

            runAsync(RunSequence);

            // Called right after runAsync returns, not when the sequence finishes.
            OnCmdFired();
        }

        void executeButton_Click(object sender, EventArgs e)
        {
            Execute();
        }

        void RunSequence(Action<string, int> report)
        {
            report("Sequence", 10);

            using (FiscalPrinter printer = GetFP())
            {
                report("접속 확인 중...", 3);

                try
                {
                    for (int i = 0; i < commands.Length; i++)
                    {
                        var item = new CommandItem { Command = commands[i] };

                        foreach (KeyValuePair<string, string> pair in parameters.ToArray())
                        {
                            // Replaces every occurrence of the placeholder in the line, not only
                            // the first. A copy is read, as the boxes may change values meanwhile.
                            while (item.Command.Contains(pair.Key))
                            {
                                // before and after split the line at the first occurrence, and the
                                // while loop repeats until none is left.
                                string before = item.Command.Substring(0, item.Command.IndexOf(pair.Key));
                                string after = item.Command.Substring(item.Command.IndexOf(pair.Key) + pair.Key.Length);

                                if (after.StartsWith(@"="))
                                {
                                    if (!item.Command.StartsWith("GetInfo"))
                                    {
                                        // When "=" follows the placeholder outside GetInfo lines,
                                        // the value is padded to 48 characters. For example, "AB"
                                        // becomes AB followed by 46 spaces, then "=...".
                                        item.Command = before + pair.Value.PadRight(48, ' ') + after.TrimStart();
                                    }
                                    else
                                    {
                                        item.Command = before + pair.Value + after;
                                    }
                                }
                                else
                                {
                                    item.Command = before + pair.Value + after;
                                }
                            }
                        }

                        // Set for every line, including empty ones that are skipped just below.
                        MainForm.Instance.startTime = DateTime.Now;

                        // Progress is the share of lines started. For example, with 4 lines, i = 1
                        // reports 25. It never reaches 100 here.
                        report("시퀀스 수행중...", (i * 100) / commands.Length);

                        if (item.Command == string.Empty)
                        {
                            continue;
                        }

                        if (item.Command.StartsWith("SleepTime"))
                        {
                            // Every digit in the line is joined into one number, so "SleepTime
                            // 1,500" waits 1500 ms. A line with no digits makes int.Parse throw,
                            // which the outer catch reports and rethrows. The pause ends the
                            // line; it is not sent to the printer.
                            var delay = int.Parse(new string(item.Command.Where(char.IsDigit).ToArray()));

                            Thread.Sleep(delay);
                        }
                        else if (item.Command.StartsWith("ShowMainPage"))
                        {
                            var prompt = new PromptAction
                            {
                                Item = item,
                                Owner = this,
                                Argument = ControlHelper.ExtractBetween(item.Command, "ShowMainPage", "]]"),
                            };

                            onui(prompt.Show);
                        }
                        else if (item.Command.StartsWith("GetInfo"))
                        {
                            var evaluation = new EvalAction
                            {
                                Item = item,
                                Owner = this,
                                Result = default(decimal?),
                            };

                            try
                            {
                                // The trimmed line and the last reply go to VerifyTotal, which
                                // fills Result by ref. Any exception is shown through ShowFailure
                                // and does not stop the sequence.
                                BatchEditorControl.VerifyTotal(item.Command.Trim(), lastResponse, ref evaluation.Result);

                                onui(evaluation.ShowResult);
                            }
                            catch
                            {
                                onui(evaluation.ShowFailure);
                            }
                        }
                        else if (!item.Command.StartsWith("[[") && !item.Command.StartsWith("LOG,"))
                        {
                            onui(NotifyRunner);

                            bool failed = false;
                            using (FiscalPrinter fp = printer)
                            {
                                try
                                {
                                    printer.Connect();
                                    lastResponse = printer.Send(item.Command);
                                    if (lastResponse != string.Empty)
                                    {
                                        onui(AppendResponse);
                                    }
                                    // The reply is read before waiting, so AppendResponse is
                                    // queued while the printer is still busy.
                                    printer.WaitReady(25000, false);
                                }
                                catch (Exception)
                                {
                                    failed = true;
                                    if (failed)
                                    {
                                        // The exception propagates to the outer catch, which ends
                                        // the remaining lines.
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    var reporter = new ErrorReporter { Error = e, Owner = this };

                    // The error is shown on the UI thread, then rethrown to whatever runAsync does
                    // with failures.
                    onui(reporter.Report);
                    
                    throw;
                }
            }
        }

        void NotifyRunner()
        {
            CommandRunner.Notify();
        }

        void AppendResponse()
        {
            // Each reply goes on its own line in the read-only result box.
            resultTextBox.Text += lastResponse + Palette.NewLine;
        }

        /// <summary>
        /// Wraps the line in a reference object so substitution and the actions built from it all
        /// see one copy.
        /// </summary>
        private sealed class CommandItem
        {
            public string Command;
        }

        private sealed partial class PromptAction
        {
            public CommandItem Item;
            public string Argument;
            public CommandPanel Owner;
        }

        private sealed partial class EvalAction
        {
            public CommandItem Item;
            public decimal? Result;
            public CommandPanel Owner;
        }

        private sealed partial class FieldBinding
        {
            public string Key;
            public CommandPanel Owner;
        }

        private sealed partial class ErrorReporter
        {
            public Exception Error;
            public CommandPanel Owner;
        }
    }
}
