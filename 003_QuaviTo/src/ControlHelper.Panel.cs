using System.Windows.Forms;

/// <summary>Small helpers of the command panels' controls.</summary>
internal static partial class ControlHelper
{
    /// <summary>A text box whose text can be taken whole: Ctrl+A selects all of it.</summary>
    internal static void Setup(TextBox c)
    {
        c.KeyDown += (s, e) =>
        {
            if (e.Control && e.KeyCode == Keys.A)
                c.SelectAll();
        };
    }

    /// <summary>A flat button, so its FlatAppearance (border, hover colour) applies.</summary>
    internal static void Setup(Button c)
    {
        c.FlatStyle = FlatStyle.Flat;
    }

    /// <summary>Puts c where p stands: same parent, place in its controls, dock and bounds; p is taken out.</summary>
    internal static void Replace(Control c, Control p)
    {
        Control parent = p.Parent;
        if (parent == null)
            return;
        int index = parent.Controls.GetChildIndex(p);
        c.Dock = p.Dock;
        if (p.Dock == DockStyle.None)
            c.Bounds = p.Bounds;
        parent.Controls.Remove(p);
        parent.Controls.Add(c);
        parent.Controls.SetChildIndex(c, index);
    }
}
