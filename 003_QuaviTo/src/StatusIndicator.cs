/*
 * A 200x16 user control with a text label and a small colored square at its right edge. StatusText
 * and IsActive drive the two parts, and DPI autoscaling keeps the layout in proportion.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class StatusIndicator : UserControl
{
    private IContainer components;
    private Label statusLabel;
    private Panel indicatorPanel;
    private bool isActive;
    private string statusText = string.Empty;

    public StatusIndicator()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        statusLabel = new Label();
        indicatorPanel = new Panel();
        SuspendLayout();
        // 
        // statusLabel
        // 
        statusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        statusLabel.BackColor = Color.Transparent;
        statusLabel.Font = new Font(ResourceStrings.Get(-408522295), 8f);
        statusLabel.ForeColor = Color.Black;
        statusLabel.Location = new Point(-1, -1);
        statusLabel.Name = ResourceStrings.Get(-408522316);
        statusLabel.Size = new Size(190, 16);
        statusLabel.TabIndex = 1;
        statusLabel.Text = ResourceStrings.Get(-408522306);
        // 
        // indicatorPanel
        // 
        indicatorPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        indicatorPanel.BackColor = SystemColors.Info;
        indicatorPanel.Location = new Point(191, 2);
        indicatorPanel.Name = ResourceStrings.Get(-408522349);
        indicatorPanel.Size = new Size(9, 9);
        indicatorPanel.TabIndex = 0;
        // 
        // StatusIndicator
        // 
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        BackColor = Color.Transparent;
        Controls.Add(indicatorPanel);
        Controls.Add(statusLabel);
        Name = ResourceStrings.Get(-408522338);
        Size = new Size(200, 16);
        ResumeLayout(false);
    }

    public string StatusText
    {
        get { return statusText; }
        set
        {
            statusText = value;
            statusLabel.Text = value;
        }
    }

    public bool IsActive
    {
        get { return isActive; }
        set
        {
            isActive = value;
            // Inactive shows dark green. Active shows dark red for three specific control names
            // and dark orange for all others.
            indicatorPanel.BackColor = value
                ? (Name == ResourceStrings.Get(-408522355) || Name == ResourceStrings.Get(-408522625) || Name == ResourceStrings.Get(-408522641)
                    ? Color.DarkRed
                    : Color.DarkOrange)
                : Color.DarkGreen;
        }
    }

    public void SetLabelText(string text)
    {
        // Changes only the label, so StatusText and ToString keep returning the last value set
        // through StatusText.
        CollectionHelpers.SetText(statusLabel, text);
    }

    public override string ToString()
    {
        return statusText;
    }
}
