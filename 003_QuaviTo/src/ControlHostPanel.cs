/*
 * Lazily yields each direct child control of type T whose Bounds intersect selectionRectangle. The
 * rectangle is read as each item is enumerated, not when the method is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

public sealed partial class ControlHostPanel : Panel, ISelectable {
	private IEnumerable<T> IntersectedControlsDeepSearch<T>() where T : Control {
		using (IEnumerator<T> current = this.Controls.OfType<T>().GetEnumerator()) {
			while (current.MoveNext()) {
				T control = current.Current;
				if (selectionRectangle.IntersectsWith(control.Bounds)) {
					yield return control;
				}
			}
		}
	}
}
