/*
 * Draws a transparent frame around a region: four thin 3D-bordered labels, each anchored to its
 * own edge, stretch with the panel and outline it. Setting Highlighted stores the flag and
 * invalidates the panel. The next paint then draws a two-pixel dark-blue rectangle around the
 * client area, on top of the base painting.
 */
using System.Windows.Forms;



using System.Drawing;

using System.Xml.XPath;



public sealed class FrameBorderPanel : System.Windows.Forms.UserControl, ISelectable
{
    public FrameBorderPanel()
    {
        InitializeComponent();
        BackColor = System.Drawing.Color.Transparent;
        // Kept behind sibling controls, once it has a parent, so the items placed inside the frame
        // stay visible and clickable.
        ParentChanged += (s, e) => SendToBack();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    private System.ComponentModel.IContainer components;
    private Label lblMarginTop;
    private Label lblMarginBottom;
    private Label lblMarginLeft;
    private Label lblMarginRight;
    /// <summary>
    /// The labels sit at the edges of the 198 by 148 design size. Their anchors keep the top and
    /// bottom lines full width, and the left and right lines full height, when the panel is
    /// resized.
    /// </summary>
    private void InitializeComponent()
    {
        lblMarginTop = new Label();
        lblMarginBottom = new Label();
        lblMarginLeft = new Label();
        lblMarginRight = new Label();
        SuspendLayout();
        //'lblMarginTop
        lblMarginTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        lblMarginTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        lblMarginTop.Location = new System.Drawing.Point(1, 2);
        lblMarginTop.Name = "lblMarginTop";
        lblMarginTop.Size = new System.Drawing.Size(196, 2);
        lblMarginTop.TabIndex = 0;
        //'lblMarginBottom
        lblMarginBottom.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        lblMarginBottom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        lblMarginBottom.Location = new System.Drawing.Point(1, 145);
        lblMarginBottom.Name = "lblMarginBottom";
        lblMarginBottom.Size = new System.Drawing.Size(196, 2);
        lblMarginBottom.TabIndex = 1;
        //'lblMarginLeft
        lblMarginLeft.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        lblMarginLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        lblMarginLeft.Location = new System.Drawing.Point(1, 2);
        lblMarginLeft.Name = "lblMarginLeft";
        lblMarginLeft.Size = new System.Drawing.Size(2, 145);
        lblMarginLeft.TabIndex = 2;
        //'lblMarginRight
        lblMarginRight.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        lblMarginRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        lblMarginRight.Location = new System.Drawing.Point(195, 2);
        lblMarginRight.Margin = new System.Windows.Forms.Padding(3, 0, 7, 0);
        lblMarginRight.Name = "lblMarginRight";
        lblMarginRight.Size = new System.Drawing.Size(2, 145);
        lblMarginRight.TabIndex = 3;
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        Controls.Add(lblMarginRight);
        Controls.Add(lblMarginLeft);
        Controls.Add(lblMarginTop);
        Controls.Add(lblMarginBottom);
        Name = "au";
        Size = new System.Drawing.Size(198, 148);
        ResumeLayout(false);
    }
    private bool highlighted;
    public bool Highlighted()
    {
        return highlighted;
    }
    public void Highlighted(bool value)
    {
        highlighted = value;
        // Invalidate forces a repaint so the outline appears or disappears at once, rather than
        // waiting for an unrelated repaint.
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
