/*
 * Keeps the control array given at construction and returns that same reference from GetControls.
 */
using System.Windows.Forms;

public sealed class ControlHolder
{
	private Control[] _ftTextboxes;

	public ControlHolder(Control[] ftTextboxes)
	{
		this._ftTextboxes = ftTextboxes;
	}

	public Control[] GetControls()
	{
		return this._ftTextboxes;
	}
}
