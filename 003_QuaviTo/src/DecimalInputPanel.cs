/*
 * A Windows Forms command panel whose one-character input box turns the accent colour whenever its
 * text is not a decimal number. It also holds a read-only result box, a button and a picture box,
 * and its Execute does nothing.
 */
using System;
using System.Windows.Forms;
using QuaviTo;

internal sealed class DecimalInputPanel : CtrlCmdBase
{
	private byte[] bilddaten = new byte[0];

	internal DecimalInputPanel(CommandContext basConfig)
		: base(basConfig)
	{
		InitializeComponent();
		lbl_band_1_pct.BackColor = lbl_band_2_pct.BackColor = AppEnvironment.LightBackground;
		ClearResult();
		// Subscribed after the designer has set the text to "1", so the first check runs only on
		// the first edit.
		txtBoxHVBand2.TextChanged += txtBoxHVBand2_TextChanged;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Vom Designer generierter Code

	private System.ComponentModel.IContainer components;
	private CmdButton cmdBtn;
	private TextBox txtBoxResult;
	private Label lbl_band_1_pct;
	private TextBox txtBoxFTBand1;
	private Label lbl_band_2_pct;
	private TextBox txtBoxHVBand2;
	private PictureBox picBoxBild;
	
	private void InitializeComponent()
	{
		this.cmdBtn = new QuaviTo.CmdButton();
		this.txtBoxResult = new System.Windows.Forms.TextBox();
		this.lbl_band_1_pct = new System.Windows.Forms.Label();
		this.txtBoxFTBand1 = new System.Windows.Forms.TextBox();
		this.lbl_band_2_pct = new System.Windows.Forms.Label();
		this.txtBoxHVBand2 = new System.Windows.Forms.TextBox();
		this.picBoxBild = new System.Windows.Forms.PictureBox();
		((System.ComponentModel.ISupportInitialize)(this.picBoxBild)).BeginInit();
		this.SuspendLayout();
		// 
		// cmdBtn
		// 
		this.cmdBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.cmdBtn.IsSelected = false;
		this.cmdBtn.Location = new System.Drawing.Point(-1, 58);
		this.cmdBtn.Margin = new System.Windows.Forms.Padding(0);
		this.cmdBtn.MaximumSize = new System.Drawing.Size(700, 64);
		this.cmdBtn.MinimumSize = new System.Drawing.Size(234, 29);
		this.cmdBtn.Name = "cmdBtn";
		this.cmdBtn.Size = new System.Drawing.Size(294, 29);
		this.cmdBtn.TabIndex = 15;
		this.cmdBtn.Text = ResourceStrings.bgf(-408495079);
		this.cmdBtn.UseVisualStyleBackColor = true;
		// 
		// txtBoxResult
		// 
		this.txtBoxResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.txtBoxResult.BackColor = System.Drawing.Color.White;
		this.txtBoxResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.txtBoxResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		this.txtBoxResult.Location = new System.Drawing.Point(0, 87);
		this.txtBoxResult.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
		this.txtBoxResult.Multiline = true;
		this.txtBoxResult.Name = "txtBoxResult";
		this.txtBoxResult.ReadOnly = true;
		this.txtBoxResult.Size = new System.Drawing.Size(292, 79);
		this.txtBoxResult.TabIndex = 16;
		this.txtBoxResult.Text = "(Result)";
		// 
		// lbl_band_1_pct
		// 
		this.lbl_band_1_pct.BackColor = System.Drawing.SystemColors.ControlLight;
		this.lbl_band_1_pct.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.lbl_band_1_pct.Location = new System.Drawing.Point(0, 34);
		this.lbl_band_1_pct.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.lbl_band_1_pct.Name = "lbl_band_1_pct";
		this.lbl_band_1_pct.Size = new System.Drawing.Size(101, 27);
		this.lbl_band_1_pct.TabIndex = 17;
		this.lbl_band_1_pct.Text = "FT Band 1 / %";
		this.lbl_band_1_pct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// txtBoxFTBand1
		// 
		this.txtBoxFTBand1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.txtBoxFTBand1.BackColor = System.Drawing.Color.White;
		this.txtBoxFTBand1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtBoxFTBand1.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		this.txtBoxFTBand1.Location = new System.Drawing.Point(97, 34);
		this.txtBoxFTBand1.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
		this.txtBoxFTBand1.Name = "txtBoxFTBand1";
		this.txtBoxFTBand1.ReadOnly = true;
		this.txtBoxFTBand1.Size = new System.Drawing.Size(195, 27);
		this.txtBoxFTBand1.TabIndex = 18;
		// 
		// lbl_band_2_pct
		// 
		this.lbl_band_2_pct.BackColor = System.Drawing.SystemColors.ControlLight;
		this.lbl_band_2_pct.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.lbl_band_2_pct.Location = new System.Drawing.Point(0, 12);
		this.lbl_band_2_pct.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.lbl_band_2_pct.Name = "lbl_band_2_pct";
		this.lbl_band_2_pct.Size = new System.Drawing.Size(101, 24);
		this.lbl_band_2_pct.TabIndex = 19;
		this.lbl_band_2_pct.Text = "Frequenzbereich";
		this.lbl_band_2_pct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// txtBoxHVBand2
		// 
		this.txtBoxHVBand2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.txtBoxHVBand2.BackColor = System.Drawing.Color.White;
		this.txtBoxHVBand2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtBoxHVBand2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		this.txtBoxHVBand2.Location = new System.Drawing.Point(97, 12);
		this.txtBoxHVBand2.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
		this.txtBoxHVBand2.MaxLength = 1;
		this.txtBoxHVBand2.Name = "txtBoxHVBand2";
		this.txtBoxHVBand2.Size = new System.Drawing.Size(195, 26);
		this.txtBoxHVBand2.TabIndex = 20;
		this.txtBoxHVBand2.Text = "1";
		// 
		// picBoxBild
		// 
		this.picBoxBild.Location = new System.Drawing.Point(3, 180);
		this.picBoxBild.Name = "picBoxBild";
		this.picBoxBild.Size = new System.Drawing.Size(274, 280);
		this.picBoxBild.TabIndex = 21;
		this.picBoxBild.TabStop = false;
		// 
		// ctrl_calc_ft_band_1_from_pct
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.Transparent;
		this.Controls.Add(this.picBoxBild);
		this.Controls.Add(this.cmdBtn);
		this.Controls.Add(this.txtBoxFTBand1);
		this.Controls.Add(this.lbl_band_1_pct);
		this.Controls.Add(this.txtBoxHVBand2);
		this.Controls.Add(this.txtBoxResult);
		this.Controls.Add(this.lbl_band_2_pct);
		this.Name = "ctrl_calc_ft_band_1_from_pct";
		this.Size = new System.Drawing.Size(292, 476);
		((System.ComponentModel.ISupportInitialize)(this.picBoxBild)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();

	}

	#endregion

	public override void ClearResult()
	{
		txtBoxResult.Text = string.Empty;
		txtBoxResult.ForeColor = System.Drawing.Color.Black;
	}

	public override void PrepareDesignMode()
	{
		base.PrepareDesignMode();
		this.BackColor = System.Drawing.Color.Transparent;
	}

	public override void Execute()
	{
	}

	private void cmdBtn_Click(object sender, EventArgs e)
	{
		Execute();
	}

	private void txtBoxHVBand2_TextChanged(object sender, EventArgs e)
	{
		decimal value;
		// Checked with the current culture on every change: "7" turns black, while "x", "-" or an
		// emptied box get the accent colour.
		txtBoxHVBand2.ForeColor = (decimal.TryParse(txtBoxHVBand2.Text, out value)) ? System.Drawing.Color.Black : AppEnvironment.AccentColor;
	}

}
