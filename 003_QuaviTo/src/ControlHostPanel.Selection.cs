using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using QuaviTo;

/// <summary>
/// The page surface of the designer: its grid, rubber-band selection of the items on it, and its
/// copy as JSON.
/// </summary>
public sealed partial class ControlHostPanel {
	private bool highlighted;
	private bool selecting;
	private Point selectionStart;
	private Rectangle selectionRectangle;
	private event ChangeHandler SelectionChanged;

	public ControlHostPanel() {
		GridSettings = new GridStgs(this);
		DoubleBuffered = true;
		ResizeRedraw = true;
	}

	public GridStgs GridSettings { get; private set; }

	/// <summary>
	/// Set on a loaded (generated) page: no rubber band is drawn or selected there.
	/// </summary>
	public bool SuppressSelectionDrawing { get; set; }

	public bool Highlighted() {
		return highlighted;
	}

	public void Highlighted(bool value) {
		highlighted = value;
		Invalidate();
	}

	public IEnumerable<ISelectable> GetAllItems() {
		return Controls.OfType<ISelectable>();
	}

	/// <summary>
	/// Items of the given runtime type; the page itself when its own type is asked for.
	/// </summary>
	public IEnumerable<ISelectable> GetItemsOfType(Type type) {
		return type == GetType() ? new ISelectable[] { this } : GetAllItems().Where(item => item.GetType() == type);
	}

	public void AddSelectionChangedHandler(ChangeHandler handler) {
		SelectionChanged += handler;
	}

	public void CopyToClipboard() {
		Clipboard.SetText(JsonConvert.SerializeObject(new DTODPanel(this), Formatting.Indented));
	}

	protected override void OnMouseDown(MouseEventArgs e) {
		base.OnMouseDown(e);
		if (e.Button == MouseButtons.Left && !SuppressSelectionDrawing) {
			selecting = true;
			selectionStart = e.Location;
			selectionRectangle = new Rectangle(e.Location, Size.Empty);
		}
	}

	protected override void OnMouseMove(MouseEventArgs e) {
		base.OnMouseMove(e);
		if (selecting) {
			selectionRectangle = Rectangle.FromLTRB(Math.Min(selectionStart.X, e.X), Math.Min(selectionStart.Y, e.Y),
													Math.Max(selectionStart.X, e.X), Math.Max(selectionStart.Y, e.Y));
			Invalidate();
		}
	}

	/// <summary>
	/// Items touched by the band are selected, all others cleared; handlers get the touched controls.
	/// </summary>
	protected override void OnMouseUp(MouseEventArgs e) {
		base.OnMouseUp(e);
		if (!selecting) {
			return;
		}
		selecting = false;
		Control[] hit = IntersectedControlsDeepSearch<Control>().Where(c => c is ISelectable).ToArray();
		foreach (ISelectable item in GetAllItems()) {
			item.Highlighted(hit.Contains((Control)item));
		}
		selectionRectangle = Rectangle.Empty;
		Invalidate();
		if (SelectionChanged != null) {
			SelectionChanged(this, new ControlArrayHolder(hit));
		}
	}

	protected override void OnPaint(PaintEventArgs e) {
		base.OnPaint(e);
		if (GridSettings.DrawGrid && GridSettings.LinesNumber > 0) {
			int step = Math.Max(4, ClientSize.Width / GridSettings.LinesNumber);
			using (var pen = new Pen(GridSettings.Color, GridSettings.Width) { DashStyle = GridSettings.Style }) {
				for (int x = step; x < ClientSize.Width; x += step)
					e.Graphics.DrawLine(pen, x, 0, x, ClientSize.Height);
				for (int y = step; y < ClientSize.Height; y += step)
					e.Graphics.DrawLine(pen, 0, y, ClientSize.Width, y);
			}
		}
		if (selecting && !SuppressSelectionDrawing) {
			using (var pen = new Pen(Color.DarkBlue) { DashStyle = DashStyle.Dash })
				e.Graphics.DrawRectangle(pen, selectionRectangle);
		}
	}
}
