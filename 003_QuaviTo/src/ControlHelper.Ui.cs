using System.Windows.Forms;

internal static partial class ControlHelper
{
    private static readonly ToolTip toolTip = new ToolTip();

    internal static void SetToolTip(Control control, string text)
    {
        toolTip.SetToolTip(control, text);
    }
}
