/*
 * A transparent picture box that shows a stock image stretched to its size. Highlighted stores a
 * flag and invalidates, and OnPaint then draws a two-pixel dark-blue border over the image while
 * the flag is set.
 */
using System.Windows.Forms;



using System.Drawing;

using System.Xml.XPath;


internal sealed class IconPictureBox : System.Windows.Forms.PictureBox, ISelectable
{
    public IconPictureBox()
    {
        Image = QuaviTo.Properties.Resources.Image_24x;
        BackColor = System.Drawing.Color.Transparent;
        // StretchImage scales the image to fill the box, so resizing the box resizes the icon.
        SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        BringToFront();
    }

    private bool highlighted;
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
