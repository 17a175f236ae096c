using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks the user for one line of text.
/// </summary>
internal sealed class InputDialog : Form
{
    private readonly TextBox input = new TextBox { Location = new Point(12, 32), Width = 260 };

    public InputDialog(string prompt)
    {
        Text = prompt;
        ClientSize = new Size(284, 96);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(116, 62) };
        var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 62) };
        Controls.AddRange(new Control[] { new Label { Text = prompt, Location = new Point(12, 10), AutoSize = true }, input, ok, cancel });
        AcceptButton = ok;
        CancelButton = cancel;
    }

    /// <summary>
    /// The text entered, or null when the dialog was cancelled.
    /// </summary>
    public string GetText()
    {
        using (this)
        {
            return ShowDialog() == DialogResult.OK ? input.Text : null;
        }
    }
}
