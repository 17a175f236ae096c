using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Statut pour popup.
/// </summary>
internal static partial class Logger
{
    private static ToolTip toolTip = null;
    public static int? DefaultDuration = null;

    internal static void ShowToolTip(string s, bool b, short delai, Point? ct, Int32? r)
    {
        var state = new ToolTipState();
        state.message = s;
        state.isPersistent = b;
        state.location = ct;
        state.duration = r;

        #region Reset
        // A failure to hide the previous tooltip is ignored, so a new tooltip is always made.
        try
        {
            if (toolTip != null)
            {
                toolTip.Hide(MainForm.Instance);
            }
        }
        catch
        {
        }
        #endregion

        // A message that already contains a line break is shown as it is; only single-line
        // messages get the looked-up frame and the padding lines.
        if (!state.message.Contains(Palette.NewLine))
        {
            state.message = Palette.NewLine + ResourceTextLookup.LookupString(1106204106) + state.message + ResourceTextLookup.LookupString(1106204155) + Palette.NewLine;
        }

        toolTip = new ToolTip();
        toolTip.ToolTipIcon = ToolTipIcon.Warning;
        toolTip.ShowAlways = true;
        toolTip.UseFading = true;
        toolTip.UseAnimation = true;
        // With OwnerDraw set, the tooltip is painted only by the Draw handler wired below.
        toolTip.OwnerDraw = true;

        toolTip.Popup += new PopupEventHandler(state.OnPopup);

        toolTip.Draw += new DrawToolTipEventHandler(state.OnDraw);

        // The tooltip is shown through the main form's invoke, so callers may be on any thread.
        MainForm.Instance.InvokeSafely(state.ShowTip);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    internal static void ShowWarning(string s)
    {
        // These helpers differ only in persistence, delay and position; none of them sets a
        // duration.
        ShowToolTip(s, true, 1, null, null);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    /// <param name="delay"></param>
    internal static void ShowTimedWarning(string s, short delay)
    {
        ShowToolTip(s, false, delay, null, null);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    /// <param name="delay"></param>
    internal static void ShowAlwaysWarning(string s, short delay)
    {
        ShowToolTip(s, true, delay, null, null);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    /// <param name="delai"></param>
    /// <param name="pt"></param>
    internal static void ShowWarningAt(string s, short delai, Point pt)
    {
        ShowToolTip(s, false, delai, pt, null);
    }

    /// <summary>
    /// État partagé de l'infobulle affichée.
    /// </summary>
    private sealed partial class ToolTipState
    {
        public string message;
        public bool isPersistent;
        public Point? location;
        public int? duration;
    }
}
