/*
 * A command panel that, when its button is pressed, runs a diagnostics job under BusyIndicator.Run
 * with progress reporting. The job reads a DiagnosticSnapshot from a device connection and prints
 * ten labelled values into a read-only box. Execute calls the base first, then runs the job, then
 * OnCmdFired. RunDiagnostics reports progress values 20 and 80 around obtaining the connection.
 * Results and errors reach the box through onui, and failures are shown and then rethrown.
 */
using System;
using System.Windows.Forms;
using QuaviTo;

internal sealed class DiagnosticsPanel : CtrlCmdBase
{
	internal DiagnosticsPanel(CommandContext basConfig)
		: base(basConfig)
	{
		InitializeComponent();
		ClearResult();
		CollectionHelpers.Setup(txtBoxWarn16);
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
	private TextBox txtBoxWarn16;
	
	private void InitializeComponent()
	{
		this.cmdBtn = new QuaviTo.CmdButton();
		this.txtBoxWarn16 = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		// 
		// cmdBtn
		// 
		this.cmdBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.cmdBtn.IsSelected = false;
		this.cmdBtn.Location = new System.Drawing.Point(2, 18);
		this.cmdBtn.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
		this.cmdBtn.MaximumSize = new System.Drawing.Size(700, 63);
		this.cmdBtn.MinimumSize = new System.Drawing.Size(292, 26);
		this.cmdBtn.Name = "cmdBtn";
		this.cmdBtn.Size = new System.Drawing.Size(292, 26);
		this.cmdBtn.TabIndex = 15;
		this.cmdBtn.Text = ResourceStrings.bgf(-408495079);
		this.cmdBtn.UseVisualStyleBackColor = true;
		this.cmdBtn.Click += new System.EventHandler(this.cmdBtn_Click);
		// 
		// txtBoxWarn16
		// 
		this.txtBoxWarn16.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.txtBoxWarn16.BackColor = System.Drawing.Color.White;
		this.txtBoxWarn16.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.txtBoxWarn16.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		this.txtBoxWarn16.Location = new System.Drawing.Point(0, 48);
		this.txtBoxWarn16.Margin = new System.Windows.Forms.Padding(0, 12, 0, 12);
		this.txtBoxWarn16.Multiline = true;
		this.txtBoxWarn16.Name = "txtBoxResult";
		this.txtBoxWarn16.ReadOnly = true;
		this.txtBoxWarn16.Size = new System.Drawing.Size(409, 225);
		this.txtBoxWarn16.TabIndex = 16;
		this.txtBoxWarn16.Text = "(Result)";
		// 
		// ctrl_convert_ftf
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.Transparent;
		this.Controls.Add(this.txtBoxWarn16);
		this.Controls.Add(this.cmdBtn);
		this.Margin = new System.Windows.Forms.Padding(5);
		this.Name = "ctrl_convert_ftf";
		this.Size = new System.Drawing.Size(409, 273);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion

	public override void ClearResult()
	{
		txtBoxWarn16.Text = string.Empty;
		txtBoxWarn16.ForeColor = System.Drawing.Color.Black;
	}

	public override void PrepareDesignMode()
	{
		base.PrepareDesignMode();
		this.BackColor = System.Drawing.Color.Transparent;
	}

	public override void Execute()
	{
		base.Execute();
		BusyIndicator.Run(new Action<Action<string, int>>(RunDiagnostics));
		OnCmdFired();
	}

	private void cmdBtn_Click(object sender, EventArgs e)
	{
		Execute();
	}

	private void RunDiagnostics(Action<string, int> progress)
	{
		progress("Suche OWK-Dateien ...", 20);
		DeviceConnection connection = BusyIndicator.CreatePrinter(progress);
		progress("Konvertierung und Anzeige Ergebnis ...", 80);
		// The using block disposes the connection whether the snapshot succeeds or throws.
		using (connection)
		{
			try
			{
				DiagnosticSnapshot snapshot;
				// Connect is called on the connection before Read reads the snapshot from it.
				connection.Connect();
				snapshot = DiagnosticSnapshot.Read(connection);
				string text = string.Empty;
				// PadRight(23) never truncates: this label is exactly 23 characters, and the
				// longer ones below pass through unchanged.
				text = text + "Freq. Band 1 / kHz   : ".PadRight(23) + snapshot.aqb + AppEnvironment.NewLineText;
				text = text + "Freq. BereichBand 1 / kHz: ".PadRight(23) + snapshot.aqc + AppEnvironment.NewLineText;
				text = text + "Freq. Band 2 / kHz   : ".PadRight(23) + snapshot.aqd + AppEnvironment.NewLineText;
				text = text + "Amplitude Band 1 / μVm        : ".PadRight(23) + snapshot.aqe + AppEnvironment.NewLineText;
				text = text + "Amplitude Band 2 / μVm        : ".PadRight(23) + snapshot.aqf + AppEnvironment.NewLineText;
				text = text + "Korrekturfaktor Stabantenne 1 : ".PadRight(23) + snapshot.aqg + AppEnvironment.NewLineText;
				text = text + "Korrekturfaktor Stabantenne 2 : ".PadRight(23) + snapshot.aqh + AppEnvironment.NewLineText;
				text = text + "Korrekturfaktor Schl.-Punkt 1 : ".PadRight(23) + snapshot.aqi + AppEnvironment.NewLineText;
				text = text + "Korrekturfaktor Schl.-Punkt 2 : ".PadRight(23) + snapshot.aqk + AppEnvironment.NewLineText;
				text = text + "Widerstand 2 Ohm              : ".PadRight(23) + snapshot.aql + AppEnvironment.NewLineText;
				MethodInvoker method = delegate
				{
					txtBoxWarn16.Text = text;
				};
				onui(method);
			}
			catch (Exception ex)
			{
				MethodInvoker method2 = delegate
				{
					Exception error = ex;
					// Message and stack trace go on separate lines, each prefixed with the stop
					// sign, in the accent colour; the exception is then rethrown to the caller of
					// RunDiagnostics.
					txtBoxWarn16.Text = "⛔️ " + string.Join("\r\n⛔️ ", error.Message, error.StackTrace);
					txtBoxWarn16.ForeColor = AppEnvironment.AccentColor;
				};
				onui(method2);
				throw;
			}
		}
	}
}
