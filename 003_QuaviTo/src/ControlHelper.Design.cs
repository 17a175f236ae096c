using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>Helpers of the designer pages and rows.</summary>
internal static partial class ControlHelper
{
    /// <summary>Runs action on each item; the items are taken first, so the action may change their parent.</summary>
    internal static void ForEach<T>(IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items.ToList())
            action(item);
    }

    /// <summary>The child takes the client size of the parent.</summary>
    internal static void ResizeParent(Control child, Control parent)
    {
        child.Size = parent.ClientSize;
    }

    /// <summary>Colours the label's text with an HTML colour such as "#C00000".</summary>
    internal static void ApplyStyle(Label label, string colorhex)
    {
        label.ForeColor = ColorTranslator.FromHtml(colorhex);
    }
}
