using System;
using System.Linq;
using System.Windows.Forms;
using QuaviTo;

/// <summary>
/// Handlers of the argument inputs built by CreateControls: each keeps its item's value
/// (SetRemaining) in the raw form that FormatValueString formats.
/// </summary>
internal sealed partial class ParameterEditor
{
    /// <summary>
    /// A new panel with its own argument controls, for a design page; the panel and controls the
    /// editor had cached (null when none was made yet) are put back, so the command tab keeps its own.
    /// </summary>
    internal QuaviTo.CtrlCmdBase CreateCommandCopy()
    {
        var shown = commandHandler;
        var pairs = controlPairs;
        commandHandler = null;
        controlPairs = null;
        var copy = CreateCommandHandler();
        commandHandler = shown;
        controlPairs = pairs;
        return copy;
    }

    private sealed partial class ItemHolder
    {
        /// <summary>The hover hint tells the kind and the longest input.</summary>
        public void OnTextInputMouseEnter(object sender, EventArgs e)
        {
            ControlHelper.SetToolTip((Control)sender, item.GetKind() + " [" + item.GetMinimum() + "]");
        }
    }

    private sealed partial class EditorControls
    {
        /// <summary>
        /// The text is kept as typed; a number kind shows text that does not parse for it in
        /// Palette.AccentColor.
        /// </summary>
        public void OnTextInputChanged(object sender, EventArgs e)
        {
            UsageParser item = itemHolder.item;
            string text = textInput.Text;
            item.SetRemaining(text);
            bool valid;
            switch (item.GetKind())
            {
                case ValueFormat.Decimal_plus_80h:
                    valid = text.Length == 0 || int.TryParse(text, out int n);
                    break;
                case ValueFormat.Decimal:
                case ValueFormat.Decimal_with_format:
                    valid = text.Length == 0 || ControlHelper.TryParseDecimal(text, out decimal d);
                    break;
                default:
                    valid = true;
                    break;
            }
            textInput.ForeColor = valid ? System.Drawing.Color.Black : Palette.AccentColor;
        }

        /// <summary>The value of an option is its key, the first of the pair.</summary>
        public void OnOptionSelected(object sender, EventArgs e)
        {
            itemHolder.item.SetRemaining(((ControlPair<string, string>)comboInput.SelectedItem).GetFirst());
        }

        public void OnOptionToolTip(object sender, EventArgs e)
        {
            ControlHelper.SetToolTip(comboInput, comboInput.SelectedItem.ToString());
        }

        /// <summary>Width in pixels of an option's shown text in the box's font.</summary>
        public int GetOptionWidth(ControlPair<string, string> option)
        {
            return TextRenderer.MeasureText(option.ToString(), comboInput.Font).Width + SystemInformation.VerticalScrollBarWidth;
        }

        public void OnDateValueChanged(object sender, EventArgs e)
        {
            itemHolder.item.SetRemaining(datePicker.Value.ToString(itemHolder.item.GetSuffix()));
        }
    }

    private sealed partial class FlagItemState
    {
        /// <summary>
        /// The flag byte is rebuilt from the state of every flag, fixed ones included, and kept as
        /// its one character: fixed bit 7 and checked bit 0 give 0x81.
        /// </summary>
        public void OnFlagCheckedChanged(object sender, EventArgs e)
        {
            ((ValueRange)checkBox.Tag).State(checkBox.Checked ? 1 : 0);
            byte value = 0;
            foreach (ValueRange flag in itemHolder.item.ValueRanges.Where(f => f.State() == 1))
            {
                value |= (byte)(1 << flag.Bit());
            }
            itemHolder.item.SetRemaining(editors.encoder.GetString(new byte[] { value }));
        }
    }

    private sealed partial class IntHolder
    {
        /// <summary>The device's value becomes the item's longest input.</summary>
        public void Apply(UsageParser item)
        {
            item.SetMinimum(threshold);
        }
    }

    private sealed partial class BoolHolder
    {
        public void Apply(UsageParser item)
        {
            item.SetRepeatable(flag);
        }
    }
}
