using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace QuaviTo
{
    sealed partial class CommandPanel
    {
        /// <summary>
        /// Keeps the value typed into one placeholder row.
        /// </summary>
        private sealed partial class FieldBinding
        {
            public void OnTextChanged(object sender, EventArgs e)
            {
                Owner.parameters[Key] = ((Control)sender).Text;
            }
        }

        /// <summary>
        /// A ShowMainPage line: shows its text to the user.
        /// </summary>
        private sealed partial class PromptAction
        {
            public void Show()
            {
                MessageBox.Show(Owner, Argument.Trim(), Owner.executeButton.Text);
            }
        }

        /// <summary>
        /// A GetInfo line: the number read from the last reply, or the failed check.
        /// </summary>
        private sealed partial class EvalAction
        {
            public void ShowResult()
            {
                Owner.resultTextBox.Text += Item.Command + " : " + Result + Palette.NewLine;
            }

            public void ShowFailure()
            {
                Owner.resultTextBox.ForeColor = Color.Red;
                Owner.resultTextBox.Text += Item.Command + " : failed " + Result + Palette.NewLine;
            }
        }

        private sealed partial class ErrorReporter
        {
            public void Report()
            {
                Owner.resultTextBox.ForeColor = Color.Red;
                Owner.resultTextBox.Text += Error.Message + Palette.NewLine;
            }
        }
    }

    /// <summary>
    /// Checks of a batch (CommandPanel) against the printer's replies.
    /// </summary>
    internal static class BatchEditorControl
    {
        /// <summary>
        /// A line "GetInfo total=n" checks that field n (from 0) of the last reply, fields split
        /// at ';', is the number total. The field's number is handed back in result; a missing
        /// field, a field that is no number or a different number throws.
        /// </summary>
        internal static void VerifyTotal(string line, string reply, ref decimal? result)
        {
            string[] check = line.Substring("GetInfo".Length).Split('=');
            decimal total = decimal.Parse(check[0].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
            string field = reply.Split(';')[int.Parse(check[1].Trim(), CultureInfo.InvariantCulture)];
            result = decimal.Parse(field.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
            if (result != total)
            {
                throw new InvalidOperationException(line + ": " + result + " <> " + total);
            }
        }
    }
}
