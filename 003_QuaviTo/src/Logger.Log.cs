using System.Drawing;
using System.Windows.Forms;

internal static partial class Logger
{
    /// <summary>
    /// Shows a message to the user as the warning tooltip of the main window.
    /// </summary>
    internal static void Log(string s)
    {
        ShowWarning(s);
    }

    private sealed partial class ToolTipState
    {
        /// <summary>
        /// Shows the tip at its location, or at the mouse; a tip that is not persistent hides after
        /// its duration (DefaultDuration, else 5 s).
        /// </summary>
        public void ShowTip()
        {
            Point at = location ?? MainForm.Instance.PointToClient(Cursor.Position);
            if (isPersistent)
                toolTip.Show(message, MainForm.Instance, at);
            else
                toolTip.Show(message, MainForm.Instance, at, duration ?? DefaultDuration ?? 5000);
        }

        public void OnPopup(object sender, PopupEventArgs e)
        {
            e.ToolTipSize = TextRenderer.MeasureText(message, SystemFonts.DefaultFont) + new Size(8, 8);
        }

        public void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }
    }
}
