/*
 * A transparent label that starts with a placeholder text and paints a two-pixel dark-blue outline
 * over its client area while Highlighted is true. The setter invalidates, so the outline changes
 * on the next paint.
 */
using System.Windows.Forms;



using System.Drawing;

using System.Xml.XPath;



public sealed class HighlightLabel : System.Windows.Forms.Label, ISelectable
{

    private bool highlighted;
    public HighlightLabel()
    {
        BackColor = System.Drawing.Color.Transparent;
        Text = "[0x91] Dane";
        BringToFront();
    }

    public bool Highlighted()
    {
        return highlighted;
    }
    public void Highlighted(bool value)
    {
        highlighted = value;
        Invalidate();
    }
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        base.OnPaint(e);
        // The outline is drawn after the base painting so it sits over the text.
        if (Highlighted())
        {
            using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.DarkBlue, 2))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                e.Graphics.DrawRectangle(pen, ClientRectangle);
            }
        }
    }
}
