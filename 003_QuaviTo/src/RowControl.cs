using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Contrôle de saisie personnalisé.
/// </summary>
public sealed class RowControl : UserControl
{
    /// <summary>
    /// Composants désignés.
    /// </summary>
    private IContainer components = null;
    private Label lblS;
    private Panel panIcon;

    /// <summary>
    /// True si le contrôle signale une alerte.
    /// </summary>
    private bool alert;

    /// <summary>
    /// Texte label.
    /// </summary>
    private string s = string.Empty;

    /// <summary>
    /// Contrôle de saisie personnalisé.
    /// </summary>
    public RowControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Libérer les ressources utilisées.
    /// </summary>
    /// <param name="disposing">True si les ressources managées doivent être détruites.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Code généré par le Concepteur de composants

    /// <summary>
    /// The label is 190 pixels wide and the icon sits at x 191 inside the 200-pixel control. The
    /// right anchor keeps the icon at the right edge when the control is resized.
    /// </summary>
    private void InitializeComponent()
    {
        this.lblS = new System.Windows.Forms.Label();
        this.panIcon = new System.Windows.Forms.Panel();
        this.SuspendLayout();
        // 
        // lblS
        // 
        this.lblS.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

        this.lblS.BackColor = System.Drawing.Color.Transparent;
        this.lblS.Font = new System.Drawing.Font(ResourceTextLookup.LookupString(1106204230), 8F);
        this.lblS.ForeColor = System.Drawing.Color.Black;
        this.lblS.Location = new System.Drawing.Point(-1, -1);
        this.lblS.Name = ResourceTextLookup.LookupString(1106204277);
        this.lblS.Size = new System.Drawing.Size(190, 16);
        this.lblS.TabIndex = 1;
        this.lblS.Text = ResourceTextLookup.LookupString(1106204287);
        // 
        // panIcon
        // 
        this.panIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.panIcon.BackColor = System.Drawing.SystemColors.Info;
        this.panIcon.Location = new System.Drawing.Point(191, 2);
        this.panIcon.Name = ResourceTextLookup.LookupString(1106204048);
        this.panIcon.Size = new System.Drawing.Size(9, 9);
        this.panIcon.TabIndex = 0;
        // 
        // RowControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.Transparent;
        this.Controls.Add(this.panIcon);
        this.Controls.Add(this.lblS);
        this.Name = ResourceTextLookup.LookupString(1106204063);
        this.Size = new System.Drawing.Size(200, 16);
        this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Texte label.
    /// </summary>
    public string GetLabelText()
    {
        return s;
    }

    /// <summary>
    /// Texte label.
    /// </summary>
    public void SetLabelText(string value)
    {
        // The text is also kept in s, so GetLabelText and ToString return an empty string until
        // this is called, even though the label shows the designer text.
        s = value;
        lblS.Text = value;
    }

    /// <summary>
    /// True si le contrôle signale une alerte.
    /// </summary>
    public bool IsAlert()
    {
        return alert;
    }

    /// <summary>
    /// True si le contrôle signale une alerte.
    /// </summary>
    public void SetAlert(bool value)
    {
        // An alert turns the icon red only for the three named controls and orange for all others.
        // With no alert it is green. The name is compared when this is called, so rename the
        // control first.
        alert = value;
        panIcon.BackColor = value
            ? (this.Name == ResourceTextLookup.LookupString(1106204042) || this.Name == ResourceTextLookup.LookupString(1106204092) || this.Name == ResourceTextLookup.LookupString(1106204076) ? Color.DarkRed : Color.DarkOrange)
            : Color.DarkGreen;
    }

    /// <summary>
    /// Applique un style au label.
    /// </summary>
    /// <param name="colorhex"></param>
    public void ApplyLabelText(string colorhex)
    {
        ControlHelper.ApplyStyle(lblS, colorhex);
    }

    /// <summary>
    /// texte label.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return s;
    }
}
