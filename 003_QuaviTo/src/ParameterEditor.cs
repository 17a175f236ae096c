/*
 * Holds one command definition: a kind byte, descriptive strings and a list of UsageParser items,
 * one per input field. CreateControls builds a caption and editor control pair for each item on
 * its first call and caches the list. It picks a text box, combo box, flag check list or date
 * picker by the item's value format, seeds the item's stored value from the editor's initial
 * state, and wires edits to methods of the nested holder objects. FormatValueString later walks
 * the same items in order and joins their values into one string, then turns "{spXX]" markers into
 * single bytes. CreateCommandHandler and ToXElements also branch on Kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;


using System.Text;
using System.Text.RegularExpressions;

using System.Drawing;

using System.Data;
using System.Xml.XPath;


using System.IO;
using QuaviTo;

using System.Runtime.CompilerServices;


internal sealed partial class ParameterEditor  {
    public ParameterEditor()
    {
        // Each new instance takes the next value of one static counter shared by all instances, so
        // the first editor gets Index 1, the second 2, and so on for the life of the process.
        this.Index(instanceCount += 1);
    }
    private static int instanceCount;
    /// <summary>
    /// Input fields in the order FormatValueString writes them and CreateControls lays them out.
    /// </summary>
    internal List<UsageParser> items = new List<UsageParser>();
    internal List<Exporter> subItems = new List<Exporter>();


    /// <summary>
    /// Cached by CreateCommandHandler; once it is set, Kind is no longer consulted.
    /// </summary>
    internal QuaviTo.CtrlCmdBase commandHandler;


    /// <summary>
    /// Null until CreateControls first runs; after that the same list is returned, so items added
    /// later get no controls.
    /// </summary>
    protected List<ControlPair<HighlightLabel2, Control>> controlPairs;


    /// <summary>
    /// These captions are static and writable, so a change affects every instance.
    /// </summary>
    internal static string WriteFileText = "Write File @";
    internal static string WriteHexText = "Write Hex @";
    internal static string WritePlainText = "Write Plain @";
    internal static string WriteOffsetText = "Write Offset @";
    internal static string WriteSepEndText = "Write Sep/End @";
    internal static string WriteAutoGsnText = "Write AutoGSN (not recommended) @";



    private ItemRegistry section;
    internal ItemRegistry Section()
    {
        return this.section;
    }
    internal void Section(ItemRegistry value)
    {
        this.section = value;
    }

    /// <summary>
    /// Values below 240 double as the leading character written by FormatValueString; 32, 76 and 77
    /// select particular command handlers.
    /// </summary>
    private byte kind;
    public byte Kind()
    {
        return this.kind;
    }
    public void Kind(byte value)
    {
        this.kind = value;
    }

    private int index;
    public int Index()
    {
        return this.index;
    }
    public void Index(int value)
    {
        this.index = value;
    }

    private string title;
    internal string Title()
    {
        return this.title;
    }
    internal void Title(string value)
    {
        this.title = value;
    }

    internal string DisplayUnit()
    {
        return Unit();
    }

    private string unit;
    internal string Unit() {
        return this.unit;
    }
    internal void Unit(string value) {
        this.unit = value;
    }

    private string defaultValue;
    internal string DefaultValue() {
        return this.defaultValue;
    }
    internal void DefaultValue(string value)
    {
        this.defaultValue = value;
    }

    private string minValue;
    internal string MinValue() {
        return this.minValue;
    }
    internal void MinValue(string value)
    {
        this.minValue = value;
    }

    private string maxValue;
    internal string MaxValue()
    {
        return this.maxValue;
    }
    internal void MaxValue(string value)
    {
        this.maxValue = value;
    }

    private string formatText;
    internal string FormatText()
    {
        return this.formatText;
    }
    internal void FormatText(string value)
    {
        this.formatText = value;
    }

    private string helpText;
    public string HelpText()
    {
        return this.helpText;
    }
    public void HelpText(string value)
    {
        this.helpText = value;
    }

    private string notes;
    internal string Notes() {
        return this.notes;
    }
    internal void Notes(string value)
    {
        this.notes = value;
    }

    private string category;
    internal string Category()
    {
        return this.category;
    }
    internal void Category(string value)
    {
        this.category = value;
    }

    private string tooltip;
    internal string Tooltip() {
        return this.tooltip;
    }
    internal void Tooltip(string value)
    {
        this.tooltip = value;
    }

    private bool isRequired;
    internal bool IsRequired() {
        return this.isRequired;
    }
    internal void IsRequired(bool value)
    {
        this.isRequired = value;
    }

    private bool isLocked;
    internal bool IsLocked()
    {
        return this.isLocked;
    }
    internal void IsLocked(bool value)
    {
        this.isLocked = value;
    }

    /// <summary>
    /// Null means not yet computed. HasRequiredItems fills it on first use, and SetAllRequired
    /// overwrites it.
    /// </summary>
    private bool? hasRequiredItems = null;
    /// <summary>
    /// True when any item reports GetRepeatable. It is computed once, so later changes to the items
    /// are not seen until SetAllRequired stores a new value.
    /// </summary>
    public bool HasRequiredItems()
    {
        if (!hasRequiredItems.HasValue) {
            this.hasRequiredItems = new bool?(items.Any(delegate(UsageParser i) { return i.GetRepeatable(); }));
        }
        return this.hasRequiredItems.Value;
    }
    /// <summary>
    /// Applies the value to every item through BoolHolder.Apply, then caches whatever holder.flag
    /// holds after the pass as the HasRequiredItems answer, without checking the items again.
    /// </summary>
    public void SetAllRequired(bool value)
    {
        BoolHolder holder;
        holder = new BoolHolder();
        holder.flag = value;
        items.ForEach(holder.Apply);
        hasRequiredItems = new bool?(holder.flag);
    }

    /// <summary>
    /// Only items whose GetRepeatable is true receive the value through IntHolder.Apply; the other
    /// items are left untouched.
    /// </summary>
    public void SetMatchingItemsValue(int value)
    {
        IntHolder holder;
        holder = new IntHolder();
        holder.threshold = value;
        ControlHelper.ForEach(items.Where(delegate(UsageParser i) { return i.GetRepeatable(); }), holder.Apply);
    }

    /// <summary>
    /// The only writes in this class set it to true, and the setter is private.
    /// </summary>
    private bool isDirty;
    internal bool IsDirty()
    {
        return this.isDirty;
    }
    private void IsDirty(bool value)
    {
        this.isDirty = value;
    }

    private string errorLog;
    internal string ErrorLog()
    {
        return this.errorLog;
    }
    private void ErrorLog(string value)
    {
        this.errorLog = value;
    }

    /// <summary>
    /// The first call writes a header line. Each call then adds the message and index on a line of
    /// their own, so two errors give the header, then "msg1, Index 3", then "msg2, Index 5".
    /// </summary>
    internal void AppendError(string message, string index)
    {
        IsDirty(true);
        if (ErrorLog() == null)
        {
            ErrorLog("Error with parsing xml format: " + Palette.NewLine);
        }
        ErrorLog(ErrorLog() + message + ", Index " + index + Palette.NewLine);
    }




    /// <summary>
    /// Lists and combo boxes that hold this object show its title.
    /// </summary>
    public override string ToString()
    {
        return this.Title();
    }

    /// <summary>
    /// Builds the value string by walking the items in order. Items with IsOptional true write a
    /// separator before each one after the first. Items with IsOptional false write nothing when
    /// their value is empty, and otherwise write their usage text. Each item that is written then
    /// adds its value, rendered according to its format. Finally, every "{spXX]" marker, where XX
    /// is two hex digits, is replaced by the single Cp1252 character for that byte.
    /// </summary>
    internal string FormatValueString()
    {
        int Index = 0;
        StringBuilder rtnString = new StringBuilder();
        // A kind below 240 is written as its own character first, and a brace is doubled, so kind
        // 123 gives "{{".
        if (Kind() < 240)
        {
            char chrAsFormat = (char)Kind();
            rtnString.Append(chrAsFormat);
            if (chrAsFormat == '{' || chrAsFormat == '}')
            {
                rtnString.Append(chrAsFormat);
            }
        }
        foreach (UsageParser objItm in items)
        {
            // Items with IsOptional true write no usage text; only the ';' separator comes before
            // their value.
            if (objItm.IsOptional())
            {
                if (Index > 0)
                {
                    rtnString.Append(';');
                }
                // When the previous item with IsOptional true is a singleton, the separator just
                // added is removed again, so this value follows the previous one directly: "5"
                // then ";" becomes "5". The removal needs at least two characters in the builder.
                if (Index > 0)
                {
                    if (items.Where(i => i.IsOptional()).ElementAt(Index - 1).IsSingleton())
                    {
                        if (rtnString.Length >= 2)
                        {
                            rtnString.Remove(rtnString.Length - 1, 1);
                        }
                    }
                }
                Index += 1;
            }
            else
            {
                // A null value counts as empty here, and the item is skipped with its usage text.
                if (string.IsNullOrEmpty(objItm.GetRemaining()))
                {
                    continue;
                }
                else
                {
                    rtnString.Append(objItm.GetUsage());
                }
            }
            // Each case that writes the value continues to the next item. A value that fails its
            // check breaks out and reaches the error log below, with its usage text or separator
            // already written.
            switch (objItm.GetKind())
            {
                case ValueFormat.OptionHardcoded:
                    rtnString.Append(objItm.GetRemaining());
                    continue;
                // The number plus 128 becomes one byte, decoded as a Cp1252 character, so "5"
                // gives byte 133. The cast keeps only the low eight bits, so "200" gives 328,
                // which becomes 72.
                case ValueFormat.Decimal_plus_80h:
                    if (objItm.GetRemaining().Length != 0 && int.TryParse(objItm.GetRemaining(), out int Test))
                    {
                        rtnString.Append(FiscalPrinter.Cp1252.GetString(new byte[] {
                        (byte)(int.Parse(objItm.GetRemaining()) + Convert.ToInt32(128))
                    }));
                        continue;
                    }
                    break;
                case ValueFormat.Decimal:
                case ValueFormat.Decimal_with_format:
                    if (ControlHelper.TryParseDecimal(objItm.GetRemaining(), out decimal test_dc))
                    {
                        switch (objItm.GetKind())
                        {
                            case ValueFormat.Decimal:
                                // The text is written as typed, with commas turned into dots, so
                                // "1,5" becomes "1.5".
                                rtnString.Append(objItm.GetRemaining().Replace(',', '.'));
                                continue;
                            case ValueFormat.Decimal_with_format:
                                // The prefix is used as a .NET numeric format. If it holds exactly
                                // one character other than '0' and '.', the prefix's last
                                // character is trimmed off before formatting and appended
                                // afterwards, so prefix "0.00X" with 3.5 gives "3.50X". A prefix
                                // with more such characters writes no value and logs an error.
                                char[] _chFormat = objItm.GetPrefix().ToCharArray();
                                int _count = _chFormat.Count(c => c != '0' && c != '.');
                                if (_count <= 1)
                                {
                                    if (_count == 1)
                                    {
                                        char _format = _chFormat[_chFormat.Length - 1];
                                        rtnString.Append(test_dc.ToString(objItm.GetPrefix().TrimEnd(_format)).Replace(',', '.') + _format);
                                    }
                                    else
                                    {
                                        // The comma-to-dot replace keeps the output the same
                                        // whatever the current culture's decimal separator is.
                                        rtnString.Append(test_dc.ToString(objItm.GetPrefix()).Replace(',', '.'));
                                    }
                                    continue;
                                }
                                break;
                        }
                    }
                    break;
                // The limit passed to LimitText is GetMinimum, the same number CreateControls uses
                // as the text box MaxLength.
                case ValueFormat.Text:
                    rtnString.Append(ControlHelper.LimitText(objItm.GetRemaining(), objItm.GetMinimum()));
                    continue;
                // These values are written exactly as stored; CreateControls seeds options with
                // the first part of the selected pair and dates with the picker value in the
                // suffix format.
                case ValueFormat.Option:
                case ValueFormat.DateTime:
                    rtnString.Append(objItm.GetRemaining());
                    continue;
                // Stores one character whose bits are the set flags, seeded in CreateControls.
                case ValueFormat.Flags:
                    rtnString.Append(objItm.GetRemaining());
                    continue;
            }
            // Reached when a case breaks out, or when the format matches none of the cases.
            ControlHelper.LogError("No Option Format For Input Type " + objItm.GetTag() + " of Row ");
        }
        string ext_text = rtnString.ToString();
        try
        {
            int int_replace = 0;
            int int_index = 0;
            int_index = 0;
            int_replace = 0;

            // The search start grows by one on each pass instead of jumping past the match. An
            // unreplaced marker is therefore found again until the start moves past it, and a
            // replacement that shortens the text cannot stop the scan. A marker is six characters,
            // so "{sp41]" becomes the single Cp1252 character for byte 0x41.
            while ((int_index = ext_text.IndexOf("{sp", int_replace++)) > -1)
            {
                // Makes sure all six characters exist before index +5 is read.
                if (ext_text.Length >= int_index + 5 + 1)
                {
                    // A marker whose two characters are not hex digits is left as it is.
                    if (ext_text[int_index + 5] == ']' && byte.TryParse(ext_text.Substring(int_index + 3, 2), System.Globalization.NumberStyles.HexNumber, null, out byte hex))
                    {
                        string text1 = ext_text.Substring(0, int_index);
                        string text3 = ext_text.Substring(int_index + 6);

                        string new_str = FiscalPrinter.Cp1252.GetString(new byte[] { hex });
                        ext_text = text1 + new_str + text3;
                    }
                }
            }
        } catch
        {
        }
        return ext_text;
    }

    /// <summary>
    /// True only for kind 32, the same kind that gets a checklist handler and XML definitions.
    /// </summary>
    internal bool IsSeparatorKind()
    {
        return new int[] { 32 }.Contains(Kind());
    }

    /// <summary>
    /// For kind 32 only, turns each Tooltip line that has at least three characters and starts with
    /// a digit into a def element; other kinds return null. The digit becomes elementid, and each 0
    /// line starts a new parent group, so lines before the first 0 get parent -1 and later groups
    /// count up from 0. Lines with digit 7, or containing "ispacked" in any letter case, are
    /// skipped.
    /// </summary>
    internal XElement[] ToXElements()
    {
        if (Kind() == 32)
        {
            List<XElement> elements = new List<XElement>();
            int nrParseElement = -1;
            int valElement = 0;

            string[] block_arr = Tooltip().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string block in block_arr)
            {
                string line = block.Trim();
                if (line.Length >= 3 && char.IsDigit(line[0]))
                {
                    valElement = int.Parse(line[0] + string.Empty);
                    if (valElement == 0)
                        nrParseElement += 1;

                    if (valElement != 7 && !line.ToLower().Contains("ispacked"))
                    {
                        string valItem = line.Substring(1).Trim();
                        string vItem = valItem;
                        if (vItem.Contains("+"))
                        {
                            vItem = ControlHelper.StringCut(vItem, null, "+").Trim();
                        }
                        //Default Value
                        vItem = Regex.Replace(vItem, "(0x[a-fA-F0-9]{2})", "00");

                        // Together with the regex above, this turns every two-digit hex literal,
                        // "-FF" and "####" into "00". The name therefore holds a default value
                        // while the value element keeps the original text, so "0x1A 0x02" gives
                        // the name "00 00".
                        vItem = vItem.Replace("-FF", "00").Replace("0xFF", "00").Replace("####", "00");


                        // The name carries the defaulted text, and the value element carries the
                        // line after its leading digit.
                        elements.Add(new XElement("def", new object[] {
                            new XAttribute("name", vItem),
                    new XAttribute("format", string.Empty),
                    new XAttribute("size", "varchar"),
                    new XAttribute("parent", nrParseElement),
                    new XAttribute("elementid", valElement),
                    new XElement("value", valItem)
                }));
                    }
                }
            }
            return elements.ToArray();
        }
        return null;
    }


    /// <summary>
    /// Creates the handler on the first call and returns the cached one afterwards. Kind 32 gets a
    /// checklist and 76 a file picker with false. Kind 77 gets a file picker with true, unless the
    /// parsed revision equals one particular library name; then it gets the default command panel,
    /// like every other kind.
    /// </summary>
    internal QuaviTo.CtrlCmdBase CreateCommandHandler()
    {
        if (commandHandler != null)
            return commandHandler;

        switch (Kind())
        {
            case 32:
                commandHandler = new ChecklistCommand(this);
                break;
            case 76:
                commandHandler = new FilePickerCommand(this, false);
                break;
            case 77:
                string revision = string.Empty;
                // As an out argument, revision is always assigned by ParseRevision, so its empty
                // starting value is never read.
                DocumentParser.ParseRevision(out revision);

                if (revision == "Garfield.GF.dll")
                {
                    commandHandler = new CommandPanel2(this);
                }
                else
                {
                    commandHandler = new FilePickerCommand(this, true);
                }
                break;
            default:
                commandHandler = new CommandPanel2(this);
                break;
        }
        return commandHandler;
    }

    /// <summary>
    /// Builds the caption and editor pairs on the first call and returns the cached list
    /// afterwards. Option, Flags and DateTime items have their stored value seeded from the
    /// editor's starting state, so FormatValueString can write them before any edit.
    /// OptionHardcoded items, and any format matching no case, get no pair, so the list can be
    /// shorter than items.
    /// </summary>
    internal List<ControlPair<HighlightLabel2, Control>> CreateControls()
    {
        if (controlPairs != null)
        {
            return controlPairs;
        }

        this.controlPairs = new List<ControlPair<HighlightLabel2, Control>>();

        foreach (UsageParser RowItem in items)
        {
            // The item's change and mouse handlers reach it through this holder.
            ItemHolder itemHolder = new ItemHolder();
            itemHolder.item = RowItem;

            //Editor
            HighlightLabel2 textEditor = new HighlightLabel2();
            textEditor.Text = RowItem.GetTag();


            textEditor.Tag = RowItem;
            textEditor.AutoSize = true;
            textEditor.FlatStyle = FlatStyle.Flat;
            textEditor.Margin = new Padding(0);
            textEditor.BackColor = Palette.BackgroundColor;
            textEditor.TextAlign = ContentAlignment.MiddleLeft;
            textEditor.Dock = DockStyle.Fill;
            textEditor.Name = "LblArt_" + RowItem.GetTag();

            // A non-empty caption replaces the tag as the shown text; the control name still uses
            // the tag.
            if (RowItem.GetCaption().Length > 0)
            {
                textEditor.Text = RowItem.GetCaption();
            }
            // A trailing '*' marks items whose IsOptional is false.
            if (!RowItem.IsOptional())
            {
                textEditor.Text += "*";
            }
            try
            {
                // A caption longer than 23 characters gets a font a quarter point smaller. Any
                // failure creating the font is ignored, and the original font is kept.
                if (textEditor.Text.Length > 23)
                {
                    textEditor.Font = new Font(textEditor.Font.Name, textEditor.Font.Size - 0.25F);
                }
            }
            catch
            {
            }

            if (!string.IsNullOrEmpty(RowItem.GetFormat()))
            {
                ControlHelper.SetToolTip(textEditor, RowItem.GetFormat().Trim());
            }

            // Each case fills in only the field for its own editor control.
            EditorControls editors = new EditorControls();
            editors.itemHolder = itemHolder;

            switch (RowItem.GetKind())
            {
                case ValueFormat.Text:
                case ValueFormat.Decimal:
                case ValueFormat.Decimal_plus_80h:
                case ValueFormat.Decimal_with_format:
                    //Values
                    TextBox arcTextValues = new TextBox();
                    arcTextValues.Text = string.Empty;
                    arcTextValues.Tag = RowItem;
                    arcTextValues.BorderStyle = BorderStyle.None;
                    arcTextValues.Dock = DockStyle.Fill;
                    arcTextValues.Name = "vArt_" + RowItem.GetTag();
                    editors.textInput = arcTextValues;

                    arcTextValues.AutoSize = false;
                    arcTextValues.Multiline = true;
                    arcTextValues.Margin = new Padding(2, 4, 2, 0);
                    // The same limit is later passed to LimitText by FormatValueString.
                    arcTextValues.MaxLength = RowItem.GetMinimum();
                    // Return is swallowed, so the multiline box never puts a line break in the
                    // value.
                    arcTextValues.KeyDown += delegate(object sender, KeyEventArgs e)
                    {
                        e.SuppressKeyPress = e.KeyCode == Keys.Return;
                    };
                    arcTextValues.TextChanged += editors.OnTextInputChanged;
                    arcTextValues.MouseEnter += itemHolder.OnTextInputMouseEnter;

                    controlPairs.Add(PairFactory.CreatePair<HighlightLabel2, Control>(textEditor, arcTextValues));
                    break;
                case ValueFormat.Option:
                    ComboBox cmbComboItems = new ComboBox();
                    cmbComboItems.Tag = RowItem;
                    cmbComboItems.FlatStyle = FlatStyle.Flat;
                    cmbComboItems.Dock = DockStyle.Fill;
                    cmbComboItems.DropDownStyle = ComboBoxStyle.DropDownList;
                    cmbComboItems.Margin = new Padding(0);
                    editors.comboInput = cmbComboItems;

                    // With no options, the item is marked faulty, the definition is marked dirty,
                    // and the combo box stays empty with no handlers.
                    if (RowItem.Options.Count > 0)
                    {
                        // Items whose IsOptional is false get a blank first entry that starts
                        // selected, with an empty stored value, so nothing is chosen until the
                        // user picks. Other items start on their first option and store its first
                        // part.
                        ControlPair<string, string> emptyOption = new ControlPair<string, string>(string.Empty, string.Empty);

                        if (!RowItem.IsOptional())
                        {
                            cmbComboItems.Items.Add(emptyOption);
                        }
                        cmbComboItems.Items.AddRange(RowItem.Options.ToArray());
                        cmbComboItems.SelectedItem = RowItem.IsOptional() ? RowItem.Options[0] : emptyOption;
                        ControlHelper.SetToolTip(cmbComboItems, cmbComboItems.SelectedItem.ToString());
                        RowItem.SetRemaining(RowItem.IsOptional() ? RowItem.Options[0].GetFirst() : string.Empty);

                        cmbComboItems.SelectedIndexChanged += editors.OnOptionSelected;
                        cmbComboItems.SelectedIndexChanged += editors.OnOptionToolTip;
                        // The drop-down is widened to the largest width GetOptionWidth returns for
                        // any option.
                        cmbComboItems.DropDownWidth = RowItem.Options.Max(new Func<ControlPair<string, string>, int>(editors.GetOptionWidth));
                    }
                    else
                    {
                        RowItem.SetHasError(true);
                        IsDirty(true);
                    }

                    controlPairs.Add(PairFactory.CreatePair<HighlightLabel2, Control>(textEditor, cmbComboItems));
                    break;
                case ValueFormat.Flags:
                    FlowLayoutPanel panValues = new FlowLayoutPanel();
                    panValues.Tag = RowItem;
                    panValues.Dock = DockStyle.Fill;
                    panValues.Padding = new Padding(0, 1, -5, 3);
                    panValues.Margin = new Padding(0);
                    panValues.FlowDirection = FlowDirection.TopDown;
                    panValues.AutoScroll = true;
                    panValues.AutoSize = true;
                    panValues.WrapContents = false;

                    // With no flags, the item is marked faulty and the definition dirty, but the
                    // empty panel is still added.
                    if (RowItem.ValueRanges.Count == 0)
                    {
                        RowItem.SetHasError(true);
                        IsDirty(true);
                    }

                    editors.encoder = FiscalPrinter.Cp1252;
                    // Only fixed flags whose state is 1 set bits here. Fixed flags on bits 0 and 3
                    // give 9.
                    byte _value = 0;

                    foreach (ValueRange Flag in RowItem.ValueRanges)
                    {
                        FlagItemState flagState = new FlagItemState();
                        flagState.editors = editors;
                        flagState.itemHolder = itemHolder;

                        if (Flag.IsFixed() && Flag.State() == 1)
                        {
                            _value |= (byte)(1 << Flag.Bit());
                        }
                        // A fixed flag gets a comment from resources and a disabled check box, so
                        // its bit cannot be changed.
                        if (Flag.IsFixed())
                        {
                            Flag.SetComment(ResourceTextLookup.Resolve(1106182216));
                        }

                        CheckBox chkFlag = new CheckBox();
                        chkFlag.Tag = Flag;

                        chkFlag.Margin = new Padding(0);
                        chkFlag.Padding = new Padding(0);
                        chkFlag.Text = Flag.Label().Trim();
                        chkFlag.Size = new Size(150, 20);
                        chkFlag.Font = new Font("Microsoft Sans Serif", 8.0F);
                        chkFlag.Checked = Flag.State() == 1;
                        chkFlag.Enabled = !Flag.IsFixed();
                        flagState.checkBox = chkFlag;

                        // A label containing a line break is shortened with StringCut; a null
                        // result leaves the text empty.
                        if (chkFlag.Text.Contains("\n"))
                        {
                            chkFlag.Text = ControlHelper.StringCut(chkFlag.Text, "\n", "\r\n") ?? string.Empty;
                        }
                        ControlHelper.SetToolTip(chkFlag, Flag.Label().Trim() + " == " + Flag.Bit());
                        chkFlag.CheckedChanged += flagState.OnFlagCheckedChanged;
                        panValues.Controls.Add(chkFlag);
                    }
                    // The flags byte is stored as one character, decoded with the encoder kept in
                    // editors.
                    RowItem.SetRemaining(editors.encoder.GetString(new byte[] { _value }));

                    controlPairs.Add(PairFactory.CreatePair<HighlightLabel2, Control>(textEditor, panValues));
                    break;
                case ValueFormat.DateTime:
                    DatePicker dtpPicker = new DatePicker();

                    dtpPicker.Tag = RowItem;
                    dtpPicker.Dock = DockStyle.Fill;
                    dtpPicker.Margin = new Padding(-1);
                    dtpPicker.Format = DateTimePickerFormat.Custom;
                    editors.datePicker = dtpPicker;
                    // The suffix is both the picker's display format and the format of the first
                    // stored value, so the two start out alike: suffix "ddMMyy" stores the current
                    // date as six digits.
                    dtpPicker.CustomFormat = RowItem.GetSuffix();
                    dtpPicker.ShowUpDown = true;

                    RowItem.SetRemaining(dtpPicker.Value.ToString(RowItem.GetSuffix()));
                    dtpPicker.ValueChanged += editors.OnDateValueChanged;

                    controlPairs.Add(PairFactory.CreatePair<HighlightLabel2, Control>(textEditor, dtpPicker));
                    break;
                case ValueFormat.OptionHardcoded:
                    break;
            }


            // Items marked faulty, either here or before this call, get an accent-coloured
            // caption.
            if (RowItem.HasError())
            {
                textEditor.ForeColor = Palette.AccentColor;
            }
        }
        return controlPairs;
    }

    private sealed partial class ItemHolder
    {
        public UsageParser item;
    }

    private sealed partial class EditorControls
    {
        public ItemHolder itemHolder;
        /// <summary>
        /// Only the field for this item's editor type is set; the others stay null.
        /// </summary>
        public TextBox textInput;
        public ComboBox comboInput;
        public Encoding encoder;
        public DatePicker datePicker;
    }

    private sealed partial class FlagItemState
    {
        /// <summary>
        /// One per check box, linking it to the editors and item of its row.
        /// </summary>
        public EditorControls editors;
        public ItemHolder itemHolder;
        public CheckBox checkBox;
    }

    private sealed partial class IntHolder
    {
        /// <summary>
        /// The value SetMatchingItemsValue hands to each matching item.
        /// </summary>
        public int threshold;
    }

    private sealed partial class BoolHolder
    {
        /// <summary>
        /// Starts as the value given to SetAllRequired; its final state becomes the cached
        /// HasRequiredItems answer.
        /// </summary>
        public bool flag;
    }
}
