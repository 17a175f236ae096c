using System;
using System.Drawing;
using System.Windows.Forms;

internal enum LayoutState {
    Idle,
    Moving,
    Resizing
}

/// <summary>
/// Lets the user move a placed designer control by dragging it, and resize it by dragging its
/// lower right corner.
/// </summary>
internal sealed partial class ControlLayout {
    const int Grip = 8;

    static bool InGrip(Control c, Point p) {
        return p.X >= c.Width - Grip && p.Y >= c.Height - Grip;
    }

    internal static void Register(Control c) {
        if (trackedControls.Contains(c)) {
            return;
        }
        trackedControls.Add(c);
        c.Disposed += (s, e) => trackedControls.Remove(c);
        c.MouseDown += (s, e) => {
            if (e.Button != MouseButtons.Left)
                return;
            location = e.Location;
            size = c.Size;
            state = InGrip(c, e.Location) ? LayoutState.Resizing : LayoutState.Moving;
        };
        c.MouseMove += (s, e) => {
            if (state == LayoutState.Moving)
                c.Location = new Point(c.Left + e.X - location.X, c.Top + e.Y - location.Y);
            else if (state == LayoutState.Resizing)
                c.Size = new Size(Math.Max(Grip, size.Width + e.X - location.X), Math.Max(Grip, size.Height + e.Y - location.Y));
            else
                c.Cursor = InGrip(c, e.Location) ? Cursors.SizeNWSE : Cursors.Default;
        };
        c.MouseUp += (s, e) => state = LayoutState.Idle;
    }
}
