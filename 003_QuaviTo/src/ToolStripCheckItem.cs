using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

/// <summary>
/// This attribute lets the designer offer the item on tool strips and status strips.
/// </summary>
[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
public sealed class ToolStripCheckItem : ToolStripControlHost
{
    // Create with call to base, which takes the control hosted by the item.
    public ToolStripCheckItem() : base(new CheckBox())
    {
        Control.BackColor = Color.Transparent;
    }

    /// <summary>
    /// Bind underlying ToolStripControlHost checkbox.
    /// </summary>
    public CheckBox GetCheckBox()
    {
        // The cast always succeeds because the constructor gives the base a CheckBox.
        return (CheckBox)Control;
    }

}
