/*
 * Draws a tab control entirely by hand and lets the user swap the selected tab with another by
 * dragging it. Dragging is on only while hover is enabled, a mouse button is down and Shift is
 * held, and all three flags are recombined in UpdateDragging after each mouse or key event.
 * OnMouseDown takes a bitmap of the selected tab and works out how far it may travel, OnMouseMove
 * moves that image and records the tab under the cursor, and OnMouseUp swaps the two pages.
 * OnPaint reads the colour and width fields, so a setter's change appears on the next repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace QuaviTo {
  /// <summary>
  /// Tab control whose look comes from the colour and width fields below instead of the system
  /// theme; the attributes give the designer a default event and property and expose the class to
  /// COM.
  /// </summary>
  [DefaultEvent("SelectedIndexChanged"), DefaultProperty("TabPages"), ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true)]
  public sealed class ReorderableTabControl : TabControl {
    /// <summary>
    /// Snapshot of the selected tab, taken on mouse down and drawn at dragLocation while a drag is
    /// active.
    /// </summary>
    private Bitmap dragImage;
    private bool isDragging;
    private bool isMouseDown;
    private bool isShiftDown;
    private Point dragLocation;
    /// <summary>
    /// Largest position the drag image may reach, computed in OnMouseDown; the other axis stays
    /// fixed.
    /// </summary>
    private Point dragLimit;
    private Color backgroundColor;
    private Color pageColor;
    private Color borderColor;
    private bool showOutline;
    private Color lineColor;
    private Color tabHoverColor;
    private Color tabNormalColor;
    private Color lightColor;
    private Color shadowColor;
    /// <summary>
    /// Space in pixels taken from the tab's length before its text is centred, pushed towards the
    /// inner edge.
    /// </summary>
    private int textOffset;
    private Color tabBackColor;
    private Color textColor;
    private Color selectedTextColor;
    private bool hoverEnabled;

    /// <summary>
    /// Kept within 1 to 2 by SetBorderWidth.
    /// </summary>
    private int borderWidth = 1;
    private int indicatorWidth = 2;
    private StringFormat centerFormat = new StringFormat() { Alignment = StringAlignment.Center };
    /// <summary>
    /// Index of the tab under the cursor during a drag, or -1 when there is no pending swap.
    /// </summary>
    private int targetIndex = -1;
    
    public ReorderableTabControl() {
      // User painting with double buffering lets OnPaint draw every pixel without flicker;
      // ResizeRedraw repaints the whole control on resize.
      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.CacheText | ControlStyles.OptimizedDoubleBuffer, true);
      Alignment = TabAlignment.Top;
      
      Margin = new Padding(0);
      Padding = new Point(0, 0);

      SetBackgroundColor(Color.FromArgb(0, 0, 0));
      SetBorderColor(Color.FromArgb(0, 122, 204));

      SetShowOutline(true);
      
      SetLineColor(Color.FromArgb(0, 122, 204));

      SetTextOffset(6);

      SetTabBackColor(Color.FromArgb(0, 122, 204));
      SetTextColor(Color.FromArgb(255, 255, 255));
      SetSelectedTextColor(Color.FromArgb(255, 255, 255));
    }
    
    
    /// <summary>
    /// Returns a limited to the range b..c, for example Clamp(5, 1, 2) gives 2 and Clamp(0, 1, 2)
    /// gives 1.
    /// </summary>
    private static int Clamp(int a, int b, int c) {
      if (a < b)
        return (b);
      if (a > c)
        return (c);
      return (a);
    }

    private static void Swap<T>(ref T t1, ref T t2) {
      T t = t1;
      
      t1 = t2;
      t2 = t;
    }

    /// <summary>
    /// Reads a page's Tag as an integer; a null Tag gives 0, and a value of 1 makes OnPaint use the
    /// hover colour for that tab's indicator.
    /// </summary>
    private static int GetTag(object o) {
      return Convert.ToInt32((o as Control).Tag);
    }

    public Color GetBackgroundColor() {
      return backgroundColor;
    }
    
    public void SetBackgroundColor(Color value) {
      backgroundColor = value;
    }
    
    public Color GetPageColor() {
      return pageColor;
    }
    
    public void SetPageColor(Color value) {
      pageColor = value;
    }
    
    public Color GetBorderColor() {
      return borderColor;
    }
    
    public void SetBorderColor(Color value) {
      borderColor = value;
    }
    
    public bool GetShowOutline() {
      return showOutline;
    }
    
    public void SetShowOutline(bool value) {
      showOutline = value;
    }
    
    public int GetBorderWidth() {
      return borderWidth;
    }
    
    /// <summary>
    /// Values outside 1..2 are clamped, so SetBorderWidth(4) stores 2.
    /// </summary>
    public void SetBorderWidth(int value) {
      borderWidth = Clamp(value, 1, 2);
    }
    
    public Color GetLineColor() {
      return lineColor;
    }

    public void SetLineColor(Color value) {
      lineColor = value;
    }
    
    public Color GetTabHoverColor() {
      return tabHoverColor;
    }
    
    public void SetTabHoverColor(Color value) {
      tabHoverColor = value;
    }
    
    public Color GetTabNormalColor() {
      return tabNormalColor;
    }
    
    public void SetTabNormalColor(Color value) {
      tabNormalColor = value;
    }
    
    public Color GetLightColor() {
      return lightColor;
    }
    
    public void SetLightColor(Color value) {
      lightColor = value;
    }
    
    public Color GetShadowColor() {
      return shadowColor;
    }
    
    public void SetShadowColor(Color value) {
      shadowColor = value;
    }
    
    public int GetTextOffset() {
      return textOffset;
    }
    
    public void SetTextOffset(int value) {
      textOffset = value;
    }
    
    public Color GetTabBackColor() {
      return tabBackColor;
    }
    
    public void SetTabBackColor(Color value) {
      tabBackColor = value;
    }
    
    public int GetIndicatorWidth() {
      return indicatorWidth;
    }
    
    /// <summary>
    /// Same 1..2 clamp as the border width; OnPaint uses this as the thickness of the bars under
    /// the page and beside each tab.
    /// </summary>
    public void SetIndicatorWidth(int value) {
      indicatorWidth = Clamp(value, 1, 2);
    }
    
    public Color GetTextColor() {
      return textColor;
    }
    
    public void SetTextColor(Color value) {
      textColor = value;
    }
    
    public Color GetSelectedTextColor() {
      return selectedTextColor;
    }
    
    public void SetSelectedTextColor(Color value) {
      selectedTextColor = value;
    }
    
    public bool GetHoverEnabled() {
      return hoverEnabled;
    }
    
    public void SetHoverEnabled(bool value) {
      hoverEnabled = value;
    }
    
    protected override CreateParams CreateParams
    {
      [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
      get {
        // Adds an extended window style bit to the base parameters; it takes effect when the
        // native handle is created.
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x02000000;
        return cp;
      }
    }
    
    private void UpdateDragging() {
      // Requires all three flags; since the constructor leaves hoverEnabled false, dragging stays
      // off until SetHoverEnabled(true) is called.
      isDragging = GetHoverEnabled() && isMouseDown && isShiftDown;
    }
    
    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);
      isMouseDown = true;
      UpdateDragging();
      
      // Without a selected tab there is nothing to snapshot, so no drag image or limit is set.
      if (SelectedIndex < 0)
        return;
      
      Rectangle r = GetTabRect(SelectedIndex);
      dragLocation = new Point(r.X, r.Y);
      // The extra pixel in each direction keeps the tab's right and bottom edges in the snapshot.
      r.Width += 1;
      r.Height += 1;
      
      Bitmap bmp = new Bitmap(Width, Height);
      // Renders the whole control first, then crops the selected tab's rectangle out of it into
      // dragImage.
      this.DrawToBitmap(bmp, this.ClientRectangle);
      
      if (dragImage != null)
        dragImage.Dispose();
      using (Graphics g = Graphics.FromImage(dragImage = new Bitmap(r.Width, r.Height)))
        g.DrawImage(bmp, new Rectangle(0, 0, dragImage.Width, dragImage.Height), r, GraphicsUnit.Pixel);
      bmp.Dispose();
      
      dragLimit = new Point(0, 0);
      
      // Sums the sizes of every tab but the last, so the image can slide until its left or top
      // edge reaches the last tab's start; with tabs 80, 90 and 70 wide the limit X is 170. With
      // one tab the loop does not run and the limit stays (0, 0).
      for (int i = 0; i < TabCount - 1; i++) {
        if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
          dragLimit.X += GetTabRect(i).Width;
        
        if (Alignment == TabAlignment.Top)
          dragLimit.Y = this.GetBorderWidth();
        
        if (Alignment == TabAlignment.Bottom)
          dragLimit.Y = r.Y;
        
        if (Alignment == TabAlignment.Right || Alignment == TabAlignment.Left) {
          dragLimit.X = r.X;  dragLimit.Y += GetTabRect(i).Height;
        }
      }
    }
    
    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      if (isDragging) {
        // Horizontal layouts clamp X into 0..dragLimit.X and pin Y to the border width for Top or
        // to the limit Y for Bottom.
        if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
          dragLocation = new Point(e.X < 0 ? 0 : e.X > dragLimit.X ? dragLimit.X : e.X, Alignment == TabAlignment.Top ? this.GetBorderWidth() : dragLimit.Y);
        
        if (Alignment == TabAlignment.Right || Alignment == TabAlignment.Left)
          dragLocation = new Point(dragLimit.X, e.Y < 0 ? 0 : e.Y > dragLimit.Y ? dragLimit.Y : e.Y);
        
        // Uses the first tab containing the cursor; if none does, the previous target is kept.
        for (int i = 0; i < TabPages.Count; i++)
          if (GetTabRect(i).Contains(PointToClient(Cursor.Position))) {
            targetIndex = i;  break;
          }
        
        Invalidate();
      }
    }
    
    /// <summary>
    /// Puts each page in the other's slot, then moves SelectedIndex so it follows the dragged page;
    /// with the selection at 0 and the target at 2, the pages trade places and the selection
    /// becomes 2.
    /// </summary>
    private void SwapWithSelected(TabPage index) {
      int i1 = TabPages.IndexOf(this.SelectedTab);
      int i2 = TabPages.IndexOf(index);
      
      TabPages[i2] = this.SelectedTab;
      TabPages[i1] = index;
      
      if (this.SelectedIndex == i1) SelectedIndex = i2;
      else if (this.SelectedIndex == i2) SelectedIndex = i1;
    }
    
    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      isDragging = isMouseDown = false;
      
      // targetIndex is set only in OnMouseMove while dragging, so a plain click does not swap
      // pages.
      if (targetIndex > -1) {
        this.SwapWithSelected(TabPages[targetIndex]);
        targetIndex = -1;
      }
      
      UpdateDragging();
      // Repaints so the drag image disappears and the new order shows.
      Invalidate();
    }
    
    protected override void OnKeyDown(KeyEventArgs e) {
      base.OnKeyDown(e);
      isShiftDown = e.Shift;
      UpdateDragging();
    }
    
    protected override void OnKeyUp(KeyEventArgs e) {
      base.OnKeyUp(e);
      // Releasing Shift clears the Shift flag, ending a drag in progress; another key released
      // while Shift is held keeps it.
      isShiftDown = e.Shift;
      UpdateDragging();
    }

    protected override void OnPaint(PaintEventArgs e) {
      e.Graphics.Clear(GetBackgroundColor());
      
      Rectangle TabRect = new Rectangle();
      
      // The page area and bars below index TabPages by SelectedIndex, so this block needs a valid
      // selection whenever tabs exist.
      if (TabCount > 0) {
        using (SolidBrush sb1 = new SolidBrush(GetPageColor()))
        using (SolidBrush sb2 = new SolidBrush(GetTabBackColor())) {
          
        e.Graphics.FillRectangle(sb1, this.DisplayRectangle);
          
          // Two bars of indicatorWidth in tab colour line the page edge; at width 2 they cover
          // from 3 above the page top to the page top.
          if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
            e.Graphics.FillRectangle(sb2, 0, Alignment == TabAlignment.Top ? TabPages[SelectedIndex].Top - 3 : TabPages[SelectedIndex].Bottom + 3, Width - GetBorderWidth(), GetIndicatorWidth());
          
          if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
            e.Graphics.FillRectangle(sb2, 0, Alignment == TabAlignment.Top ? TabPages[SelectedIndex].Top - GetIndicatorWidth() - GetIndicatorWidth() % 2 : TabPages[SelectedIndex].Bottom + GetIndicatorWidth() % 2, Width - GetBorderWidth(), GetIndicatorWidth());
          
          // Side layouts draw one vertical bar beside the page, from the border width down to the
          // border width above the bottom.
          if (Alignment == TabAlignment.Right || Alignment == TabAlignment.Left)
            e.Graphics.FillRectangle(sb2, Alignment == TabAlignment.Right ? TabPages[SelectedIndex].Right + GetIndicatorWidth() % 2 : TabPages[SelectedIndex].Left - GetIndicatorWidth() - GetIndicatorWidth() % 2, GetBorderWidth(), GetIndicatorWidth(), Height - GetBorderWidth() * 2);
        }
      }

      using (Pen p1 = new Pen(GetLineColor()) { Alignment = PenAlignment.Inset })
      using (Pen p2 = new Pen(GetBorderColor(), GetBorderWidth()) { Alignment = PenAlignment.Inset })
      using (SolidBrush sb1 = new SolidBrush(GetLineColor()))
      using (SolidBrush sb2 = new SolidBrush(GetTabNormalColor()))
      using (SolidBrush sb3 = new SolidBrush(GetTabHoverColor()))
      using (SolidBrush sb4 = new SolidBrush(ControlPaint.Light(GetLightColor(), 0.75f)))
      using (SolidBrush sb5 = new SolidBrush(GetShadowColor()))
      using (SolidBrush sb6 = new SolidBrush(GetTextColor()))
      using (SolidBrush sb7 = new SolidBrush(GetSelectedTextColor()))
      using (SolidBrush sb8 = new SolidBrush(ControlPaint.Dark(GetLineColor(), 0.5f))) {
        
      // A 4 pixel strip in line colour along the bottom edge of the control.
      e.Graphics.FillRectangle(sb1, new Rectangle(0, Height - 4, Width, 4));
        
        if (TabCount > 0) {
          foreach (TabPage page in TabPages) {
          int i = TabPages.IndexOf(page);
        TabRect = GetTabRect(i);
          // Moves the tab's rectangle down 3 and shrinks it by 3 in height and 11 in width,
          // leaving gaps between tabs.
          var right = TabRect; TabRect = new Rectangle(new Point(right.X, right.Y + 3), new Size(right.Width - 11, right.Height - 3));
        
        // The selected tab uses the line colour, darkened by half while it is being dragged; other
        // tabs use the normal tab colour.
        e.Graphics.FillRectangle(SelectedIndex == i ? (isDragging ? sb8 : sb1) : sb2, TabRect);
        
        // The outline's two lit edges use a lighter and its third edge a darker shade of the line
        // colour; for Top that is left and top light, right dark, and the swaps move the lit edge
        // to the bottom or the other side.
        if (GetShowOutline() && i == SelectedIndex) {
          Point p1a, p1b, p2a, p2b;
          p1a = p1b = p2a = p2b = new Point(0, 0);
          
          p1a.X = p1b.X = p2b.X = TabRect.X;
          p1a.Y = p1b.Y = p2a.Y = TabRect.Y;
          p1a.Y = p2a.Y = p2b.Y = TabRect.Y + TabRect.Height - 1;
          
          if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom) {
            p2b.X = p2a.X = TabRect.X + TabRect.Width; p2a.Y = TabRect.Y;
            
            if (Alignment == TabAlignment.Bottom) {
              Swap(ref p1a, ref p1b);
              Swap(ref p2a, ref p2b);
            }
          }

          if (Alignment == TabAlignment.Right || Alignment == TabAlignment.Left) {
            p1a.Y = TabRect.Y;  p1b.X = p2a.X = TabRect.X + TabRect.Width - 1;
            
            if (Alignment == TabAlignment.Left) {
              Swap(ref p1a, ref p2a);
              Swap(ref p1b, ref p2b);
            }
          }
          
          using (Pen light = new Pen(ControlPaint.Light(sb1.Color)))
          using (Pen dark = new Pen(ControlPaint.Dark(sb1.Color))) {
            e.Graphics.DrawLine(light, p1a, p1b);
            e.Graphics.DrawLine(light, p1b, p2a);
            e.Graphics.DrawLine(dark, p2a, p2b);
          }
        }
        
        Rectangle HLightRect = new Rectangle();
        
        // The indicator sits on the page side of each tab: below for Top, above for Bottom, to the
        // left for Right and to the right for Left.
        if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
          HLightRect = new Rectangle(TabRect.X, TabRect.Y + (Alignment == TabAlignment.Top ? TabRect.Height : -GetIndicatorWidth()), TabRect.Width, GetIndicatorWidth());
        
        if (Alignment == TabAlignment.Right || Alignment == TabAlignment.Left)
          HLightRect = new Rectangle(TabRect.X - (Alignment == TabAlignment.Right ? GetIndicatorWidth() : -TabRect.Width), TabRect.Y, GetIndicatorWidth(), TabRect.Height);

          // Pages whose Tag is 1 get the hover colour; all others get the shadow colour.
          e.Graphics.FillRectangle(GetTag(TabPages[i]) == 1 ? sb3 : i == SelectedIndex ? sb5 : sb5, HLightRect);

          // The selected tab's text is not drawn during a drag, since its snapshot is shown at the
          // drag position instead.
          if (!isDragging || i != this.SelectedIndex) {
          int ro = 0;
          
          if (Alignment == TabAlignment.Right)
            ro = 90;
          
          if (Alignment == TabAlignment.Left)
            ro = 270;
          
          float tx = 0, ty = 0;
          
          if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
            tx = TabRect.X + TabRect.Width / 2;
          
          if (Alignment == TabAlignment.Right || Alignment == TabAlignment.Left) {
            tx = TabRect.X;
            ty = TabRect.Y + TabRect.Height / 2;
          }
          
          // For Top, a tab 20 high at Y 3 with offset 6 gives ty = 3 + 6 + 7 = 16, the integer
          // halving dropping the remainder.
          if (Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
            ty = TabRect.Y + (Alignment == TabAlignment.Top ? GetTextOffset() : 0) + (TabRect.Height - GetTextOffset()) / 2;
          
          if (Alignment == TabAlignment.Right || Alignment == TabAlignment.Left)
            tx += (Alignment == TabAlignment.Right ? 0 : GetTextOffset()) + (TabRect.Width - GetTextOffset()) / 2;
          
          e.Graphics.TranslateTransform(tx, ty);
          
        // Measures before rotating, so the size is in the text's own axes and the draw below
        // centres it on (tx, ty), raised by 3.
        Size s = e.Graphics.MeasureString(TabPages[i].Text, Font).ToSize();
          
          e.Graphics.RotateTransform(ro);
          // The selected tab uses the selected text colour and the others the text colour.
          e.Graphics.DrawString(TabPages[i].Text, Font, SelectedIndex == i ? sb7 : sb6, new PointF(-s.Width / 2f, -s.Height / 2f - 3f));
          
          // Resetting stops each tab's translate and rotate from adding up across the loop.
          e.Graphics.ResetTransform();
        }
        
        // Drawn after each tab, so after the last one the image lies above all tabs.
        if (isDragging && dragImage != null)
          e.Graphics.DrawImage(dragImage, new Point(dragLocation.X, dragLocation.Y));
          }
        }
      }
    }
  }
}
