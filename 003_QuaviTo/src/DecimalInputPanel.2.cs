/*
 * A CtrlCmdBase panel whose InitializeComponent lays out a one-character power box, a read-only
 * reference box, a result box and a picture box. The constructor colours both labels and clears
 * the result. Only after that does it subscribe OnPowerTextChanged, which recolours the power box
 * on each edit.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using QuaviTo;

internal sealed class DecimalInputPanel : CtrlCmdBase {
    IContainer components;
    QuaviTo.CmdButton executeButton;
    System.Windows.Forms.TextBox resultTextBox;
    System.Windows.Forms.Label referenceLabel;
    System.Windows.Forms.TextBox referenceTextBox;
    System.Windows.Forms.Label powerLabel;
    System.Windows.Forms.TextBox powerTextBox;
    System.Windows.Forms.PictureBox pictureBox;
    byte[] data = new byte[0];
    internal DecimalInputPanel(ParameterEditor c)
        : base(c) {
        InitializeComponent();
        referenceLabel.BackColor = powerLabel.BackColor = Palette.BackgroundColor;
        ClearResult();
        // Hooked after InitializeComponent, so setting the initial power text there does not run
        // the handler.
        powerTextBox.TextChanged += OnPowerTextChanged;
    }
    protected override void Dispose(bool c) {
        if (c && components != null)
            components.Dispose();
        base.Dispose(c);
    }
    void InitializeComponent() {
        executeButton = new QuaviTo.CmdButton();
        resultTextBox = new System.Windows.Forms.TextBox();
        referenceLabel = new System.Windows.Forms.Label();
        referenceTextBox = new System.Windows.Forms.TextBox();
        powerLabel = new System.Windows.Forms.Label();
        powerTextBox = new System.Windows.Forms.TextBox();
        pictureBox = new System.Windows.Forms.PictureBox();
        ((System.ComponentModel.ISupportInitialize)(pictureBox)).BeginInit();
        this.SuspendLayout();
        executeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        executeButton.Selected = false;
        executeButton.Location = new System.Drawing.Point(-1, 58);
        executeButton.Margin = new System.Windows.Forms.Padding(0);
        executeButton.MaximumSize = new System.Drawing.Size(700, 64);
        executeButton.MinimumSize = new System.Drawing.Size(234, 29);
        executeButton.Name = "executeButton";
        executeButton.Size = new System.Drawing.Size(294, 29);
        executeButton.TabIndex = 15;
        executeButton.Text = "Изпълни";
        executeButton.UseVisualStyleBackColor = true;
        resultTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        resultTextBox.BackColor = System.Drawing.Color.White;
        resultTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        resultTextBox.Font = new System.Drawing.Font("PT Mono", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        resultTextBox.Location = new System.Drawing.Point(0, 87);
        resultTextBox.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
        resultTextBox.Multiline = true;
        resultTextBox.Name = "resultTextBox";
        resultTextBox.ReadOnly = true;
        resultTextBox.Size = new System.Drawing.Size(292, 79);
        resultTextBox.TabIndex = 16;
        resultTextBox.Text = "Команда 1";
        referenceLabel.BackColor = System.Drawing.SystemColors.ControlLight;
        referenceLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        referenceLabel.Location = new System.Drawing.Point(0, 34);
        referenceLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        referenceLabel.Name = "captionLabel";
        referenceLabel.Size = new System.Drawing.Size(101, 27);
        referenceLabel.TabIndex = 17;
        referenceLabel.Text = "Референция";
        referenceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        referenceTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        referenceTextBox.BackColor = System.Drawing.Color.White;
        referenceTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        referenceTextBox.Font = new System.Drawing.Font("PT Mono", 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        referenceTextBox.Location = new System.Drawing.Point(97, 34);
        referenceTextBox.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
        referenceTextBox.Name = "referenceTextBox";
        referenceTextBox.ReadOnly = true;
        referenceTextBox.Size = new System.Drawing.Size(195, 27);
        referenceTextBox.TabIndex = 18;
        powerLabel.BackColor = System.Drawing.SystemColors.ControlLight;
        powerLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        powerLabel.Location = new System.Drawing.Point(0, 12);
        powerLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        powerLabel.Name = "powerLabel";
        powerLabel.Size = new System.Drawing.Size(101, 24);
        powerLabel.TabIndex = 19;
        powerLabel.Text = "Мощност";
        powerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        powerTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        powerTextBox.BackColor = System.Drawing.Color.White;
        powerTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        powerTextBox.Font = new System.Drawing.Font("PT Mono", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        powerTextBox.Location = new System.Drawing.Point(97, 12);
        powerTextBox.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
        powerTextBox.MaxLength = 1;
        powerTextBox.Name = "powerTextBox";
        powerTextBox.Size = new System.Drawing.Size(195, 26);
        powerTextBox.TabIndex = 20;
        powerTextBox.Text = ResourceTextLookup.LookupString(1106193340);
        pictureBox.Location = new System.Drawing.Point(3, 180);
        pictureBox.Name = "pictureBox";
        pictureBox.Size = new System.Drawing.Size(274, 280);
        pictureBox.TabIndex = 21;
        pictureBox.TabStop = false;
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Transparent;
        this.Controls.Add(pictureBox);
        this.Controls.Add(executeButton);
        this.Controls.Add(referenceTextBox);
        this.Controls.Add(referenceLabel);
        this.Controls.Add(powerTextBox);
        this.Controls.Add(resultTextBox);
        this.Controls.Add(powerLabel);
        this.Name = "CtrlGetReferenceCmd";
        this.Size = new System.Drawing.Size(292, 476);
        ((System.ComponentModel.ISupportInitialize)(pictureBox)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    public override void ClearResult() {
        resultTextBox.Text = string.Empty;
        resultTextBox.ForeColor = System.Drawing.Color.Black;
    }
    public override void PrepareDesignMode() {
        base.PrepareDesignMode();
        this.BackColor = System.Drawing.Color.Transparent;
    }
    public override void Execute() {
    }
    void OnExecuteClick(object p, EventArgs t) {
        Execute();
    }
    /// <summary>
    /// Input that does not parse as a decimal is shown in Palette.AccentColor, and parseable input in
    /// black; the text itself is never rejected.
    /// </summary>
    void OnPowerTextChanged(object p, EventArgs t) {
        decimal value;
        // decimal.TryParse uses the current culture here. Since MaxLength 1 limits typing to one
        // character, "5" shows black, while "x" or an emptied box shows the accent colour.
        powerTextBox.ForeColor = decimal.TryParse(powerTextBox.Text, out value) ? System.Drawing.Color.Black : Palette.AccentColor;
    }
}
