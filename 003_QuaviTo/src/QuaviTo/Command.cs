/*
 * Describes one command: its code byte, naming and formatting metadata, an ordered list of CmdArg
 * arguments, and reply parts. BuildArgControls creates a WinForms editor for each argument, and
 * the editor's event handlers write the typed value back into that CmdArg. BuildPayload later
 * walks the same arguments in order to assemble the outgoing string, then expands FF hex escapes.
 * Option, Flags and DateTime arguments receive their starting values only inside BuildArgControls,
 * so a payload built before the controls exist lacks them. GetOrCreateCtrlCmd picks a handler by
 * code byte and caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace QuaviTo
{	public class Command
    {
        /// <summary>
        /// Set on the first GetOrCreateCtrlCmd call and reused afterwards.
        /// </summary>
        internal CtrlCmdBase ctrlCmdHandler;
        /// <summary>
        /// Stays null until BuildArgControls runs; after that the cached list is returned, so
        /// arguments added later get no control.
        /// </summary>
        protected List<NamedValue<ArgLabel, Control>> ArgControls;
        /// <summary>
        /// Order matters: it is both the order of the payload fields and the order of the editor
        /// rows.
        /// </summary>
        internal List<CmdArg> arguments = new List<CmdArg>();
        internal List<CmdReply> parts = new List<CmdReply>();

        public Command()
        {
            // Each new instance takes the next value of the shared counter, so the first Command
            // gets 1 and the second gets 2; the setter can still overwrite it.
            this.CmdID = ++GlobalCmdID;
        }


        #region Properties
        static int GlobalCmdID = 0;
        /// <summary>
        /// These keys are resolved once through StringLookup, when the class is first used.
        /// </summary>
        internal static string ArgKeyPrefix = StringLookup.Get(-1372230151);
        internal static string ArgKeySuffix = StringLookup.Get(-1372230613);
        internal static string ArgKeySeparator = StringLookup.Get(-1372230578);
        internal static string ArgKeyTemplate = StringLookup.Get(-1372230477);
        internal static string ArgKeyFormat = StringLookup.Get(-1372229652);
        internal static string ArgKeyHelp = StringLookup.Get(-1372230112);

        CmdGroup ownerGroup;
        byte cmdByte;
        int cmdId;
        string rawName;
        string description;
        string prefix;
        string suffix;
        string separator;
        string template;
        string argsFormatRaw;
        string format;
        string help;
        string example;
        bool hiddenFlag;
        bool readOnlyFlag;

        internal CmdGroup GetOwnerGroup()
        {
            return this.ownerGroup;
        }
        internal void SetOwnerGroup(CmdGroup value)
        {
            this.ownerGroup = value;
        }
        public byte CmdByte
        {
            get
            {
                return this.cmdByte;
            }
            set
            {
                this.cmdByte = value;
            }
        }
        public int CmdID
        {
            get
            {
                return this.cmdId;
            }
            set
            {
                this.cmdId = value;
            }
        }
        internal string GetRawName()
        {
            return this.rawName;
        }
        internal void SetRawName(string value)
        {
            this.rawName = value;
        }
        internal string GetDisplayName()
        {
            try
            {
                // Returns the second '-'-separated piece, trimmed; for example "A - B - C" gives
                // "B". With no '-' the index throws and the raw name is returned. A null raw name
                // also throws and yields an empty string.
                return GetRawName().Split(new char[] { '-' })[1].Trim();
            }
            catch { return GetRawName() ?? string.Empty; }
        }
        internal string GetDescription()
        {
            return this.description;
        }
        internal void SetDescription(string value)
        {
            this.description = value;
        }
        internal string GetPrefix()
        {
            return this.prefix;
        }
        internal void SetPrefix(string value)
        {
            this.prefix = value;
        }
        internal string GetSuffix()
        {
            return this.suffix;
        }
        internal void SetSuffix(string value)
        {
            this.suffix = value;
        }
        internal string GetSeparator()
        {
            return this.separator;
        }
        internal void SetSeparator(string value)
        {
            this.separator = value;
        }
        internal string GetTemplate()
        {
            return this.template;
        }
        internal void SetTemplate(string value)
        {
            this.template = value;
        }
        public string ArgsFormatRaw
        {
            get
            {
                return this.argsFormatRaw;
            }
            set
            {
                this.argsFormatRaw = value;
            }
        }
        internal string GetFormat()
        {
            return this.format;
        }
        internal void SetFormat(string value)
        {
            this.format = value;
        }
        internal string GetHelp()
        {
            return this.help;
        }
        internal void SetHelp(string value)
        {
            this.help = value;
        }
        internal string GetExample()
        {
            return this.example;
        }
        internal void SetExample(string value)
        {
            this.example = value;
        }
        internal bool GetHiddenFlag() { return hiddenFlag; }
        internal void SetHiddenFlag(bool value) { hiddenFlag = value; }
        internal bool GetReadOnlyFlag() { return readOnlyFlag; }
        internal void SetReadOnlyFlag(bool value) { readOnlyFlag = value; }

        /// <summary>
        /// Lazy cache for UseGSCmdForMaxLen. Once it is computed, arguments added later are not
        /// re-checked until the setter runs.
        /// </summary>
        bool? hasGS = null;
        public bool UseGSCmdForMaxLen
        {
            get
            {
                if (!hasGS.HasValue)
                    hasGS = this.arguments.Any(_ => _.UsesGSCmdForMaxLen());
                return hasGS.Value;
            }

            set
            {
                // The setter pushes the flag to every argument and then fixes the cache to the
                // same value.
                this.arguments.ForEach(_ => _.SetUsesGSCmdForMaxLen(value));
                hasGS = value;
            }
        }
        public void SetArgsMaxLenFromGSCmd(int len)
        {
            // Only arguments flagged to take their maximum length from the GS command are changed;
            // the others keep their own limit.
            this.arguments
                .Where(_ => _.UsesGSCmdForMaxLen())
                .ToList()
                .ForEach(_ => _.SetMaxLen(len));
        }
        bool hasError;
        internal bool GetHasError() { return hasError; }
        private void SetHasError(bool value) { hasError = value; }
        string errorLog;
        internal string GetErrorLog() { return errorLog; }
        private void SetErrorLog(string value) { errorLog = value; }

        /// <summary>
        /// The first entry opens the log with "(" and a newline. Each call then adds one "arg -
        /// comment" line and marks the command as failed.
        /// </summary>
        internal void AppendError(string arg, string comment)
        {
            SetHasError(true);
            if (GetErrorLog() == null) SetErrorLog("(" + AppConstants.NewLine);
            string comms = GetErrorLog();
            SetErrorLog(comms + arg + " - " + comment + AppConstants.NewLine);
        }
        public override string ToString()
        {
            return GetRawName();
        }
        #endregion

        internal string BuildPayload()
        {
            // semicol_ctr counts the delimited arguments written so far, so ';' goes only between
            // them and never before the first.
            var result = new System.Text.StringBuilder();
            var semicol_ctr = 0;
            // Bytes 0xF0 and above add no leading character. Lower bytes are written as that
            // character, and '{' or '}' is written twice.
            if (CmdByte < 0xf0)
            {
                var ccc = (char)CmdByte;
                result.Append(ccc);
                if (ccc == '{' || ccc == '}')
                    result.Append(ccc);
            }


            foreach (var arg in arguments)
            {
                // An empty non-delimited argument is skipped entirely, prefix included. A
                // delimited one always keeps its slot, so the values "1", "" and "3" give "1;;3".
                if (!arg.IsDelimited())
                {
                    if (string.IsNullOrEmpty(arg.GetValue())) continue;
                    result.Append(arg.GetPrefix());
                }
                else
                {
                    if (semicol_ctr > 0) result.Append(';');
                    // When the previous delimited argument omits its separator, the ';' just
                    // added is taken off again.
                    if (semicol_ctr > 0 && arguments.Where(a => a.IsDelimited()).ElementAt(semicol_ctr - 1).OmitsSeparator() && result.Length >= 2)
                        result.Remove(result.Length - 1, 1);
                    semicol_ctr++;
                } 
                // Every case that writes its value ends with continue. A break, or any argument
                // type not listed here, drops through to the error below.
                switch (arg.GetArgType())
                {
                    case ArgType.OptionHardcoded:
                        {
                            result.Append(arg.GetValue());
                            continue;
                        }
                    // Adds 0x80 to the integer and writes that single byte through the device text
                    // encoding, so "5" becomes byte 0x85. An empty or non-integer value breaks out
                    // to the error.
                    case ArgType.Decimal_plus_80h:
                        {
                            if (arg.GetValue().Length != 0)
                                if (int.TryParse(arg.GetValue(), out _))
                                {
                                    var e = Normevio.FP.TextEncoding;
                                    result.Append(e.GetString(new byte[] { ((byte)(int.Parse(arg.GetValue()) + 0x80)) }));
                                    continue;
                                }
                            break; 
                        }
                    case ArgType.Decimal:
                    case ArgType.Decimal_with_format:
                        {
                            // For Decimal the typed text goes out as is, with commas turned into
                            // dots. Decimal_with_format reformats the parsed number instead.
                            if (arg.GetValue().ParseDecimal(out decimal parsedOut))
                            {
                                if (arg.GetArgType() == ArgType.Decimal)
                                    result.Append(arg.GetValue().Replace(',', '.'));
                                else if (arg.GetArgType() == ArgType.Decimal_with_format)
                                {
                                    // formate: 'zero' matters (currency and float)
                                    var format = arg.GetFormat().ToCharArray();
                                    // Counts format characters other than '0' and '.'. More than
                                    // one is rejected. Exactly one is taken to be the last
                                    // character: it is trimmed off, the number is formatted, and
                                    // the character is appended again. So format "0.00H" with 12.5
                                    // gives "12.50H".
                                    var fgg = format.Count(_ => _ != '0' && _ != '.');
                                    if (fgg > 1)
                                        break;
                                    if (fgg == 1)
                                    {
                                        var zero_pos = format[format.Length - 1];
                                        result.Append(parsedOut.ToString(
                                            arg.GetFormat().TrimEnd(new char[] { zero_pos })
                                            ).Replace(',', '.') + zero_pos);
                                    }
                                    else
                                        result.Append(parsedOut.ToString(arg.GetFormat()).Replace(',', '.')); 
                                }
                                continue;
                            }
                            break;
                        }
                    // Text, Option, DateTime and Flags values are written without further checks,
                    // so they never reach the error below.
                    case ArgType.Text: { result.Append(arg.GetValue().ToMaxLen(arg.GetMaxLen())); continue; }
                    case ArgType.Option:
                    case ArgType.DateTime:
                        {
                            result.Append(arg.GetValue());
                            continue;
                        }
                    case ArgType.Flags: { result.Append(arg.GetValue()); continue; }
                }
                // Reached only through a break in the switch above.
                ControlHelper.ShowErrorAndThrow("Параметр \"" + arg.GetName() + "\" имеет некорректное значение.");
            }

            var cmd_result = result.ToString();
            //Escape requred commands: 'FF'
            {
                int pos;
                string ppp, o, ooo;
                try
                {
                    // Each "FF" must be followed by two hex digits, which are replaced by that
                    // byte in the device encoding; for example "AFF41B" becomes "A", then byte
                    // 0x41, then "B". The search is case-sensitive, runs over the whole payload
                    // including user text, and restarts from the beginning after each replacement.
                    // Fewer than two characters after FF, or non-hex digits, throw and end in the
                    // error below.
                    while ((pos = cmd_result.IndexOf("FF")) > -1)
                    {
                        ppp = cmd_result.Substring(0, pos);
                        o = cmd_result.Substring(pos + 2, 2);
                        ooo = cmd_result.Substring(pos + 4);
                        cmd_result = ppp + Normevio.FP.TextEncoding.GetString(new byte[] { byte.Parse(o, System.Globalization.NumberStyles.HexNumber) }) + ooo;
                    }
                }
                catch { ControlHelper.ShowErrorAndThrow("Некорректный параметр для \"ff\" - экранирующей последовательности"); }
                return cmd_result;
            }
        }
         
        internal bool IsTextCommand()
        {
            //byte 32
            return new[] { (int)32 }.Contains(CmdByte);
        }
        internal XElement[] ToXmlElements()
        {
            // Only command byte 32 produces elements; every other command returns null.
            if (CmdByte==32)
            {
                var result = new List<XElement>();
                var table_current = -1;
                int line_no = 0;
                foreach (var raw_line in GetExample().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var line = raw_line.Trim();
                    if (line.Length < 3 || !char.IsDigit(line[0])) continue;
                    line_no = int.Parse(line[0].ToString());
                    if (line_no == 0) table_current++;
                    if (line_no == 7 || line.ToLower().Contains("unused")) continue;
                    var descr = line.Substring(1).Trim();
                    var descr2 = descr;
                    // The attribute text keeps only what comes before "<--", with runs of spaces
                    // collapsed and &, < and > turned into spaces. The comment element keeps the
                    // full text.
                    if (descr2.Contains("<--"))
                        descr2 = descr2.SubStringFromTo(null, "<--").Trim();
                    descr2 = System.Text.RegularExpressions.Regex.Replace(descr2, @"[ ]{2,}", " "); // duplicate spaces
                    descr2 = descr2.Replace("&", " ").Replace("<", " ").Replace(">", " ");

                    result.Add(
                        new XElement("FPLine", new XAttribute("text", descr2), new XAttribute("text2", ""),
                            new XAttribute("tag", "out"), new XAttribute("isCmd", table_current),
                            new XAttribute("beCmd", line_no), new XElement("FPLcomment", descr)
                            ));
                }
                return result.ToArray();
            }
            return null;
        }

        internal virtual CtrlCmdBase GetOrCreateCtrlCmd()
        {
            if (ctrlCmdHandler != null)
                return ctrlCmdHandler;

            // Byte 32 gets the text handler; 0x4C and 0x4D both get the flag handler, differing
            // only in its boolean argument. Every other byte gets the generic handler.
            switch (CmdByte)
            {
                case 32:
                    ctrlCmdHandler = new TextCtrlCmd(this);
                    break;
                case 0x4c:
                    ctrlCmdHandler = new FlagCtrlCmd(this, false);
                    break;
                case 0x4d:
                    ctrlCmdHandler = new FlagCtrlCmd(this, true);
                    break;
                default:
                    ctrlCmdHandler = new GenericCtrlCmd(this);
                    break;
            }
            return ctrlCmdHandler;
        }
        internal virtual List<NamedValue<ArgLabel, Control>> BuildArgControls()
        {
            if (ArgControls != null)
                return ArgControls;

            // One label/editor pair is built per argument, except OptionHardcoded, which adds
            // nothing. So the list can be shorter than arguments.
            ArgControls = new List<NamedValue<ArgLabel, Control>>();
            foreach (var arg in arguments)
            {
                var currArg = arg;
                ArgLabel arg_label = new ArgLabel
                {
                    Text = currArg.GetName(),
                    Tag = currArg,
                    AutoSize = true,
                    FlatStyle = FlatStyle.Flat,
                    Margin = new Padding(0),
                    BackColor = AppConstants.Grid_MainForm_column_control_backcolor,
                    TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Dock = DockStyle.Fill
                };
                // The label uses GetLabel when it is non-empty and falls back to the name. The "
                // (*)" suffix marks non-delimited arguments, which BuildPayload omits when they
                // are empty.
                if (currArg.GetLabel().Length > 0)
                    arg_label.Text = currArg.GetLabel();
                if (!currArg.IsDelimited())
                    arg_label.Text += " (*)";
                if (!string.IsNullOrEmpty(currArg.GetTooltip()))
                    arg_label.SetTooltip(currArg.GetTooltip().Trim());

                switch (currArg.GetArgType())
                {
                    case ArgType.Text:
                    case ArgType.Decimal:
                    case ArgType.Decimal_plus_80h:
                    case ArgType.Decimal_with_format:
                        var txtbx = new TextBox
                        {
                            Text = string.Empty,
                            Tag = currArg,
                            BorderStyle = BorderStyle.None,
                            Dock = DockStyle.Fill
                        };
                        txtbx.AutoSize = false;
                        txtbx.Multiline = true;
                        txtbx.Margin = new Padding(2, 4, 2, 0);

                        txtbx.MaxLength = currArg.GetMaxLen();
                        // Text arguments store the raw text. Numeric ones without a format also
                        // store it raw, except Decimal_plus_80h, which always goes on to the
                        // checks below. Empty text clears the value.
                        txtbx.TextChanged += (sender, args) =>
                        {
                            //Strings
                            if (currArg.GetArgType() == ArgType.Text)
                            {
                                currArg.SetValue(txtbx.Text);
                                return;
                            }

                            //Numberic
                            if (string.IsNullOrEmpty(currArg.GetFormat())
                                && currArg.GetArgType() != ArgType.Decimal_plus_80h)
                            {
                                currArg.SetValue(txtbx.Text);
                                return;
                            }

                            if (txtbx.Text == string.Empty)
                            {
                                currArg.SetValue(string.Empty);
                                return;
                            }
                            if (txtbx.Text.ParseDecimal(out decimal result))
                            {
                                // For Decimal the value is reformatted with its format here, and
                                // BuildPayload turns commas into dots later.
                                if (currArg.GetArgType() == ArgType.Decimal)
                                    currArg.SetValue(result.ToString(currArg.GetFormat()));
                                else if (currArg.GetArgType() == ArgType.Decimal_with_format)
                                {
                                    // formate: 'zero' matters (currency and float)
                                    var format = currArg.GetFormat().ToCharArray();
                                    // This is the same count as in BuildPayload. Here, however,
                                    // more than one extra character still stores the formatted
                                    // value, and BuildPayload rejects that value later.
                                    var fgg = format.Count(_ => _ != '0' && _ != '.');
                                    if (fgg > 1)
                                        currArg.SetValue(result.ToString(currArg.GetFormat()).Replace(',', '.'));
                                    else if (fgg == 1)
                                    {
                                        var zero_pos = format[format.Length - 1];
                                        currArg.SetValue(result.ToString(
                                            currArg.GetFormat().TrimEnd(new char[] { zero_pos })
                                            ).Replace(',', '.') + zero_pos);
                                    }
                                    else
                                        currArg.SetValue(result.ToString(currArg.GetFormat()).Replace(',', '.'));
                                }                                
                                else if (currArg.GetArgType() == ArgType.Decimal_plus_80h)
                                {
                                    // special format per SDK which simply consists of '00H+80H' so the vlue is shifted with 80h (128)
                                    if (int.TryParse(txtbx.Text, out _))
                                    {
                                        // The integer is stored as typed; BuildPayload shifts it
                                        // by 0x80. Input that parses as a decimal but not as an
                                        // integer leaves the previous value.
                                        currArg.SetValue(txtbx.Text);
                                    }                                    
                                }
                                else
                                    ControlHelper.ShowErrorAndThrow("Неизвестный целый тип параметра.");
                            }
                            else if (txtbx.Text.Length > 0)
                                ControlHelper.ShowErrorAndThrow("Параметр \"" + currArg.GetName() + "\" имеет некорректный формат ввода.");
                        };
                        // Recomputed on every hover, so the tooltip reflects the argument's limits
                        // at that moment.
                        txtbx.MouseEnter += (object sen, EventArgs ev) => { ((Control)sen).SetTooltip(currArg.GetLimitsTooltip()); };
                        ArgControls.Add(ControlLayout.MakePair<ArgLabel, Control>(arg_label, txtbx));
                        break;
                    case ArgType.Option:
                        var currOp = new ComboBox
                        {
                            Tag = currArg,
                            FlatStyle = FlatStyle.Flat,
                            Dock = DockStyle.Fill,
                            DropDownStyle = ComboBoxStyle.DropDownList
                        };
                        currOp.Margin = new Padding(0);
                        // The first option is preselected and its key stored at once. With no
                        // options, both the argument and the command are flagged as failed, and
                        // the combo stays empty with no value set.
                        if (currArg.OptionsVar.Count > 0)
                        {
                            currOp.Items.AddRange(currArg.OptionsVar.ToArray());
                            currOp.SelectedItem = currArg.OptionsVar[0];
                            currOp.SetTooltip(currOp.SelectedItem.ToString());
                            currArg.SetValue(currArg.OptionsVar[0].GetKey());
                            currOp.SelectedIndexChanged += (o, e) => { currOp.SetTooltip(currOp.SelectedItem.ToString()); };
                            // The stored value is the option key, while the combo shows the item's
                            // text.
                            currOp.SelectedIndexChanged += (o, e) => { currArg.SetValue(((NamedValue<string, string>)((ComboBox)o).SelectedItem).GetKey()); };
                            currOp.DropDownWidth = currArg.OptionsVar.Max(n => n.GetValue().Length);
                        }
                        else
                        {
                            currArg.SetHasError(true);
                            SetHasError(true);
                        }
                        ArgControls.Add(ControlLayout.MakePair<ArgLabel, Control>(arg_label, currOp));
                        break;
                    case ArgType.Flags:
                        var currFPanel = new FlowLayoutPanel
                        {
                            Tag = currArg,
                            Dock = DockStyle.Fill,
                            Padding = new Padding(0, 0, 0, 15),
                            Margin = new Padding(0),
                            FlowDirection = FlowDirection.TopDown,
                            AutoScroll = true,
                            AutoSize = true,
                            WrapContents = false
                        };
                        // A Flags argument without any flags is flagged as failed, but its empty
                        // panel is still added.
                        if (currArg.FlagsVar.Count == 0)
                        {
                            bool ap;
                            currArg.SetHasError(ap = true);
                            SetHasError(ap);
                        }
                        var enc = Normevio.FP.TextEncoding;
                        byte v = 0;
                        // Flags with empty text get no checkbox. Those with state 1 are baked into
                        // v, so a hidden bit 7 set gives 0x80 as the starting value.
                        foreach (var f in currArg.FlagsVar)
                        {
                            if (f.GetText() == string.Empty && f.GetState() == 1)
                                v |= (byte)(1 << f.GetBit());

                            if (f.GetText() != string.Empty)
                            {
                                var flagBox = new CheckBox
                                {
                                    Tag = f,
                                    Margin = new Padding(0),
                                    Padding = new Padding(0),
                                    Text = f.GetText().Trim(),
                                    Size = new System.Drawing.Size(170, 17),
                                    Font = new System.Drawing.Font("Calibri", 8F)
                                };
                                if (flagBox.Text.Contains("<--"))
                                    flagBox.Text = flagBox.Text.SubStringFromTo("<--", "-->") ?? string.Empty;
                                flagBox.SetTooltip(f.GetText().Trim() + " Bit" + f.GetBit());
                                flagBox.CheckedChanged += (o, e) =>
                                {
                                    ((FlagOption)flagBox.Tag).SetState(flagBox.Checked ? 1 : 0);
                                    // Rebuilt from every flag's state, hidden ones included. So
                                    // hidden bit 7 set plus visible bit 0 checked gives 0x81,
                                    // stored as one character in the device encoding.
                                    byte flagsValue = 0;
                                    foreach (var flag in currArg.FlagsVar)
                                        if (flag.GetState() == 1)
                                            flagsValue |= (byte)(1 << flag.GetBit());
                                    currArg.SetValue(enc.GetString(new byte[] { flagsValue }));
                                };

                                currFPanel.Controls.Add(flagBox);
                            }
                        }
                        // The starting value counts only flags without text. Visible flags enter
                        // the value once a checkbox changes.
                        currArg.SetValue(enc.GetString(new byte[] { v }));
                        ArgControls.Add(ControlLayout.MakePair<ArgLabel, Control>(arg_label, currFPanel));
                        break;
                    case ArgType.DateTime:
                        var currDT = new DateTimeBox
                        {
                            Tag = currArg,
                            Dock = DockStyle.Fill,
                            Margin = new Padding(-1),
                            Format = DateTimePickerFormat.Custom
                        };
                        currDT.CustomFormat = currArg.GetDateFormat();
                        currDT.ShowUpDown = true;
                        // The picker starts at its default value, the current time, so a date
                        // argument has a formatted value as soon as its control exists.
                        currArg.SetValue(currDT.Value.ToString(currArg.GetDateFormat()));
                        currDT.ValueChanged += (o, e) =>
                        {
                            currArg.SetValue(((DateTimePicker)o).Value.ToString(currArg.GetDateFormat()));
                        };
                        ArgControls.Add(ControlLayout.MakePair<ArgLabel, Control>(arg_label, currDT));
                        break;
                    case ArgType.OptionHardcoded:
                        // A hardcoded option gets no editor; BuildPayload writes its fixed value
                        // directly.
                        break;
                }
                // Control arguments are told apart only by label colour.
                if (currArg.IsControlArg())
                    arg_label.ForeColor = AppConstants.CMDControlForeColor;
            }

            return ArgControls;
        }
    }
}
