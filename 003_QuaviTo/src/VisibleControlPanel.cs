/*
 * Lazily yields the child controls of type T whose bounds intersect the rectangle held in
 * visibleArea.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


public sealed partial class VisibleControlPanel : Panel, IPanelHost
{
    private IEnumerable<T> GetIntersectingControls<T>() where T : Control
    {
        foreach (var control in Controls.OfType<T>())
            if (visibleArea.IntersectsWith(control.Bounds))
                yield return control;
    }
}
