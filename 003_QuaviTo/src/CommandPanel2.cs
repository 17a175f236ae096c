/*
 * Shows one command as a panel with three parts: a result table built from the base class's
 * text-control pairs, a button that runs the command against a device, and either a response text
 * area or a table of parameter values. Execute hands RunCommand to CommandRunner. RunCommand
 * connects, may read a setpoint into the editor, and sends the formatted command. For locked
 * editors that get no immediate text, it streams raw bytes through ReadResponse until a terminator
 * arrives or the port stays silent for 15 seconds. Results and errors reach the controls through
 * onui or BeginInvoke. PrepareDesignMode rebuilds the control tree and heights, and uses
 * ShowParameters for the parameter table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QuaviTo;


internal sealed partial class CommandPanel2 : CtrlCmdBase
{
	/// <summary>
	/// Null until ShowParameters builds its first table; after that it holds the table that the
	/// next call replaces in place.
	/// </summary>
	private TableLayoutPanel tlpParams;
	private IContainer components;
	private TableLayoutPanel tlpResults;
	private Label tbResult;
	private ComboBox tbParameters;
	private TextBox tbStatus;
	private DateTimePicker tbTimeout;
	/// <summary>
	/// Clicking it calls Execute through OnButtonClick.
	/// </summary>
	private CmdButton b1;
	private TextBox tbPacketID;
	private TextBox tbDateTime;
	/// <summary>
	/// Cleared on construction and by ClearResult; InitGraph turns it into the scrolling area
	/// beside the result table, and ShowParameters may swap it out for the parameter table.
	/// </summary>
	private TextBox txtResponseGraph;
	private TextBox txtResponsePoints;

	internal CommandPanel2(ParameterEditor command)
		: base(command)
	{
		this.InitializeComponent();

		txtResponsePoints.Text = txtResponseGraph.Text = string.Empty;

		// Unit() is preferred; DisplayUnit() is used only when Unit() returns null.
		this.Name = command.Unit() ?? command.DisplayUnit();

		// The designer rows and controls are discarded, so the row and column counts start from
		// zero and each row below is appended at index RowCount.
		this.tlpResults.SuspendLayout();
		this.tlpResults.Controls.Clear();
		this.tlpResults.RowStyles.Clear();

		this.tlpResults.RowCount = 0;
		this.tlpResults.ColumnCount = 0;


		this.DoubleBuffered = true;

		ControlHelper.Setup(txtResponseGraph);

		#region cmddef layout

		if (TextControlMap != null)
		{
			// With exactly one pair, automatic scaling is switched off for this panel.
			if (TextControlMap.Count() == 1)
			{
				AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			}
			foreach (var pair in TextControlMap)
			{
				tlpResults.Controls.Add(pair.GetFirst(), 0, tlpResults.RowCount);
				tlpResults.Controls.Add(pair.GetSecond(), 1, tlpResults.RowCount);
				tlpResults.RowCount++;
				// A FlowLayoutPanel value can wrap onto several lines, so its row grows to fit;
				// every other value gets a fixed 25-pixel row.
				if (pair.GetSecond() is System.Windows.Forms.FlowLayoutPanel)
				{
					tlpResults.RowStyles.Add(new RowStyle { SizeType = SizeType.AutoSize });
				}
				else
				{
					tlpResults.RowStyles.Add(new RowStyle { SizeType = SizeType.Absolute, Height = 25 });

				}
			}
		}

		#endregion


		tlpResults.ResumeLayout();

		#region raw layout

		// Only items whose kind is not OptionHardcoded count; if none are left, the whole result
		// table is hidden.
		var visible = command.items.Where(o => o.GetKind() != ValueFormat.OptionHardcoded).Count();
		tlpResults.Visible = visible > 0;

		// Locked editors get the large response-graph layout.
		if (command.IsLocked())
		{
			InitGraph();
		}

		if (!DesignMode)
		{
			ControlHelper.Setup(b1);
		}

		#endregion

	}



	public override void ClearResult()
	{
		txtResponseGraph.Text = string.Empty;
		txtResponseGraph.ForeColor = Color.Black;
	}

	public override void Execute()
	{
		base.Execute();

		// RunCommand receives a progress callback taking a message and a percentage. OnCmdFired is
		// raised after Run returns.
		CommandRunner.Run(RunCommand);
		OnCmdFired();
	}

	void RunCommand(System.Action<string, int> progress)
	{
		var state = new ExecutionState();
		state.Owner = this;
		progress("Connecting..", 20);
		var printer = CommandRunner.Connect(progress);
		// The setpoint step runs only when the editor still has required items. Any failure here,
		// from opening, capturing or int.Parse, is shown as "no 80h" and held for 3 seconds, and
		// the command is still sent afterwards.
		if (GetEditor().HasRequiredItems())
		{
			try
			{
				progress("Get setpoints..", 20);
				printer.Open();
				int setpoint = int.Parse(DeviceSnapshot.Capture(printer).Value.Trim());

				// Once a setpoint is read, items are no longer marked required, and the items that
				// match receive the parsed value.
				GetEditor().SetAllRequired(false);
				GetEditor().SetMatchingItemsValue(setpoint);

			}
			catch
			{
				progress("no 80h", 20);
				Thread.Sleep(3000);
			}
			// The status refresh is marshalled to the UI thread whether or not the setpoint read
			// succeeded.
			onui(new MethodInvoker(CommandRunner.UpdateStatus));
		}


		progress("Sending command..", 50);
		var commandText = GetEditor().FormatValueString();

		progress("Reading results..", 80);
		state.ResultText = string.Empty;
		// The same printer is kept here so the finally block disposes it on every path, including
		// a rethrown failure.
		FiscalPrinter connection = printer;
		try
		{
			printer.Open();
			// When Connected is true, the command is sent without reading any reply text, and
			// ResultText stays empty.
			if (printer.Connected)
			{
				printer.SendCommand(false, commandText);
			}
			else if (GetEditor().IsLocked())
			{
				// For a locked editor, an empty text reply means the device answers as a byte
				// stream. ReadResponse consumes that stream, then WaitReady waits up to 10000 ms,
				// and its failures are ignored.
				state.ResultText = printer.SendCmdAndReceiveText(commandText);
				if (state.ResultText == string.Empty)
				{
					ReadResponse(printer);
					try { printer.WaitReady(10000, false); }
					catch { }
				}
			}
			else
			{
				state.ResultText = printer.SendCmdAndReceiveText(commandText);
				if (state.ResultText == string.Empty)
				{
					// An empty reply is replaced by a placeholder so ShowResponse always has
					// something to display.
					state.ResultText = "(empty response from dosing system)";
				}

				onui(new MethodInvoker(state.ShowResponse));
				try { printer.WaitReady(10000, false); }
				catch { }

			}
		}
		catch (Exception ex)
		{
			// The state and the exception are paired so ShowError can report them on the UI
			// thread; the exception is then rethrown to the caller of RunCommand.
			var fault = new ExecutionFault();
			fault.Context = state;
			fault.Error = ex;
			onui(new MethodInvoker(fault.ShowError));
			throw fault.Error;
		}
		finally
		{
			if (connection != null)
			{
				connection.Dispose();
			}
		}

	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}


	#region sub controls

	void InitializeComponent()
	{
		this.tlpResults = new System.Windows.Forms.TableLayoutPanel();
		this.tbDateTime = new System.Windows.Forms.TextBox();
		this.tbPacketID = new System.Windows.Forms.TextBox();
		this.tbResult = new System.Windows.Forms.Label();
		this.tbParameters = new System.Windows.Forms.ComboBox();
		this.tbStatus = new System.Windows.Forms.TextBox();
		this.tbTimeout = new System.Windows.Forms.DateTimePicker();
		this.b1 = new QuaviTo.CmdButton();
		this.txtResponseGraph = new System.Windows.Forms.TextBox();
		this.txtResponsePoints = new System.Windows.Forms.TextBox();
		this.tlpResults.SuspendLayout();
		this.SuspendLayout();
		// 
		// tlpResults
		// 
		this.tlpResults.AutoSize = true;
		this.tlpResults.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tlpResults.BackColor = System.Drawing.Color.White;
		this.tlpResults.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Outset;
		this.tlpResults.ColumnCount = 2;
		this.tlpResults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.73663F));
		this.tlpResults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52.26337F));
		this.tlpResults.Controls.Add(this.tbPacketID, 0, 2);
		this.tlpResults.Controls.Add(this.tbDateTime, 0, 2);
		this.tlpResults.Controls.Add(this.tbResult, 1, 1);
		this.tlpResults.Controls.Add(this.tbParameters, 0, 1);
		this.tlpResults.Controls.Add(this.tbStatus, 1, 0);
		this.tlpResults.Controls.Add(this.tbTimeout, 0, 0);
		this.tlpResults.Dock = System.Windows.Forms.DockStyle.Top;
		this.tlpResults.Location = new System.Drawing.Point(0, 0);
		this.tlpResults.Margin = new System.Windows.Forms.Padding(18, 8, 4, 0);
		this.tlpResults.Name = "tlpResults";
		this.tlpResults.RowCount = 3;
		this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
		this.tlpResults.Size = new System.Drawing.Size(292, 85);
		this.tlpResults.TabIndex = 13;
		this.tlpResults.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnResultsMouseDown);
		// 
		// tbPacketID
		// 
		this.tbPacketID.Location = new System.Drawing.Point(2, 58);
		this.tbPacketID.Margin = new System.Windows.Forms.Padding(0);
		this.tbPacketID.Name = "tbPacketID";
		this.tbPacketID.Size = new System.Drawing.Size(85, 21);
		this.tbPacketID.TabIndex = 7;
		// 
		// tbDateTime
		// 
		this.tbDateTime.Location = new System.Drawing.Point(140, 58);
		this.tbDateTime.Margin = new System.Windows.Forms.Padding(0);
		this.tbDateTime.Name = "tbDateTime";
		this.tbDateTime.Size = new System.Drawing.Size(102, 21);
		this.tbDateTime.TabIndex = 6;
		// 
		// tbResult
		// 
		this.tbResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.tbResult.BackColor = System.Drawing.Color.WhiteSmoke;
		this.tbResult.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.tbResult.Location = new System.Drawing.Point(140, 33);
		this.tbResult.Margin = new System.Windows.Forms.Padding(0);
		this.tbResult.MinimumSize = new System.Drawing.Size(210, 20);
		this.tbResult.Name = "tbResult";
		this.tbResult.Size = new System.Drawing.Size(210, 23);
		this.tbResult.TabIndex = 1;
		this.tbResult.Text = "Result";
		this.tbResult.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// tbParameters
		// 
		this.tbParameters.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.tbParameters.FormattingEnabled = true;
		this.tbParameters.Location = new System.Drawing.Point(2, 33);
		this.tbParameters.Margin = new System.Windows.Forms.Padding(0);
		this.tbParameters.Name = "tbParameters";
		this.tbParameters.Size = new System.Drawing.Size(85, 23);
		this.tbParameters.TabIndex = 3;
		// 
		// tbStatus
		// 
		this.tbStatus.Location = new System.Drawing.Point(140, 2);
		this.tbStatus.Margin = new System.Windows.Forms.Padding(0);
		this.tbStatus.Name = "tbStatus";
		this.tbStatus.Size = new System.Drawing.Size(117, 21);
		this.tbStatus.TabIndex = 4;
		// 
		// tbTimeout
		// 
		this.tbTimeout.Format = System.Windows.Forms.DateTimePickerFormat.Time;
		this.tbTimeout.Location = new System.Drawing.Point(6, 6);
		this.tbTimeout.Margin = new System.Windows.Forms.Padding(4);
		this.tbTimeout.Name = "tbTimeout";
		this.tbTimeout.ShowUpDown = true;
		this.tbTimeout.Size = new System.Drawing.Size(78, 21);
		this.tbTimeout.TabIndex = 5;
		// 
		// b1
		// 
		this.b1.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.b1.FlatAppearance.BorderSize = 0;
		this.b1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLight;
		this.b1.Selected = false;
		this.b1.Location = new System.Drawing.Point(0, 85);
		this.b1.Margin = new System.Windows.Forms.Padding(0, 7, 0, 7);
		this.b1.Name = "b1";
		this.b1.Size = new System.Drawing.Size(292, 26);
		this.b1.TabIndex = 14;
		this.b1.Text = "Measure";
		this.b1.UseVisualStyleBackColor = true;
		this.b1.Click += new System.EventHandler(this.OnButtonClick);
		// 
		// txtResponseGraph
		// 
		this.txtResponseGraph.BackColor = System.Drawing.Color.White;
		this.txtResponseGraph.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.txtResponseGraph.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.txtResponseGraph.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.txtResponseGraph.Location = new System.Drawing.Point(0, 125);
		this.txtResponseGraph.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
		this.txtResponseGraph.Multiline = true;
		this.txtResponseGraph.Name = "txtResponseGraph";
		this.txtResponseGraph.ReadOnly = true;
		this.txtResponseGraph.Size = new System.Drawing.Size(292, 52);
		this.txtResponseGraph.TabIndex = 15;
		this.txtResponseGraph.Text = "awaiting first result...";
		// 
		// txtResponsePoints
		// 
		this.txtResponsePoints.BackColor = System.Drawing.Color.White;
		this.txtResponsePoints.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.txtResponsePoints.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.txtResponsePoints.Location = new System.Drawing.Point(0, 111);
		this.txtResponsePoints.Margin = new System.Windows.Forms.Padding(0, 8, 0, 8);
		this.txtResponsePoints.Multiline = true;
		this.txtResponsePoints.Name = "txtResponsePoints";
		this.txtResponsePoints.ReadOnly = true;
		this.txtResponsePoints.Size = new System.Drawing.Size(292, 14);
		this.txtResponsePoints.TabIndex = 16;
		this.txtResponsePoints.Text = "xx point(s) added to the graph";
		// 
		// CommandPanel2
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.AutoSize = true;
		this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Controls.Add(this.tlpResults);
		this.Controls.Add(this.b1);
		this.Controls.Add(this.txtResponsePoints);
		this.Controls.Add(this.txtResponseGraph);
		this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
		this.MaximumSize = new System.Drawing.Size(948, 1282);
		this.MinimumSize = new System.Drawing.Size(292, 19);
		this.Name = "CommandPanel2";
		this.Size = new System.Drawing.Size(292, 177);
		this.tlpResults.ResumeLayout(false);
		this.tlpResults.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();

	}



	#endregion

	#region eventhandlers

	/// <summary>
	/// Not the same as overriding OnMouseDown!
	/// </summary>
	void OnResultsMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		//mouse down debugging
		Console.WriteLine("mouse down");
	}

	/// <summary>
	/// A button click runs the same path as a programmatic Execute call.
	/// </summary>
	void OnButtonClick(object sender, EventArgs e)
	{
		this.Execute();
	}

	#endregion

	void ShowParameters(string values)
	{
		if (values != null)
		{
			var parts = values.Split(';');
			// The value count must match the sub-item count exactly. On a mismatch, a timed
			// warning is shown and the method returns before any table is built.
			if (parts.Length != GetEditor().subItems.Count)
			{
				Logger.ShowTimedWarning(ResourceTextLookup.LookupString(1106183255) + Palette.NewLine + ResourceTextLookup.LookupString(1106183291) + Palette.NewLine + Palette.NewLine, 20);

				return;
			}

			for (int i = 0; i < GetEditor().subItems.Count; i++)
			{
				try
				{
					// For Decimal_plus_80h, the first encoded byte of the part is taken, 128 is
					// subtracted, and the result is used as a decimal string; a byte of 133 gives
					// "5". A part that fails to convert, such as an empty one, logs a warning and
					// leaves that item unchanged.
					if (GetEditor().subItems[i].GetParameterKind() == LegacyValueFormat.Decimal_plus_80h)
					{
						GetEditor().subItems[i].SetParameterName((FiscalPrinter.TextEncoding.GetBytes(parts[i])[0] - 128).ToString());
					}
					else
					{
						GetEditor().subItems[i].SetParameterName(parts[i]);
					}
				}
				catch (Exception)
				{
					Logger.ShowTimedWarning("2/2016: Could not convert param '" + GetEditor().subItems[i].GetSourceText(), 15);
				}
			}
		}

		// When values is null, the table is built from the names the sub-items already hold.
		TableLayoutPanel table = new TableLayoutPanel();
		table.AutoSize = false;
		table.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		table.BackColor = System.Drawing.Color.White;
		table.CellBorderStyle = TableLayoutPanelCellBorderStyle.OutsetDouble;
		table.ColumnCount = 2;

		var paramTable = table;
		paramTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.73663F));
		paramTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52.26337F));

		// Each sub-item gets one fixed 23-pixel row: a label with its source text and format
		// tooltip, and a read-only box with its parameter name.
		foreach (var item in GetEditor().subItems)
		{
			var label = new HighlightLabel2();
			label.Text = item.GetSourceText();
			label.AutoSize = true;
			label.FlatStyle = FlatStyle.Flat;
			label.Margin = new System.Windows.Forms.Padding(0);
			label.BackColor = Palette.AlternateBackgroundColor;
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.Dock = DockStyle.Fill;
			label.Name = "param" + item.GetSourceText();
			var labelControl = label;
			ControlHelper.SetToolTip(labelControl, item.GetFormatSpec());

			var valueBox = new TextBox();
			valueBox.BorderStyle = BorderStyle.None;
			valueBox.ReadOnly = true;
			valueBox.Dock = DockStyle.Fill;
			valueBox.BackColor = System.Drawing.SystemColors.Info;
			valueBox.Multiline = false;
			valueBox.AutoSize = false;
			valueBox.Name = "value" + item.GetSourceText();
			valueBox.Text = item.GetParameterName();

			table.Controls.Add(labelControl, 0, table.RowCount);
			table.Controls.Add(valueBox, 1, table.RowCount);
			table.RowCount++;


			table.RowStyles.Add(new RowStyle { SizeType = SizeType.Absolute, Height = 23 });
		}

		SuspendLayout();
		// The points line is removed. The first table takes the graph text box's place, and later
		// tables replace the previous table.
		Controls.Remove(this.txtResponsePoints);

		table.AutoSize = true;
		if (tlpParams == null)
		{
			ControlHelper.Replace(table, this.txtResponseGraph);
		}
		else
		{
			ControlHelper.Replace(table, tlpParams);
		}
		ResumeLayout();

		tlpParams = table;
	}

	public override void PrepareDesignMode()
	{
		base.PrepareDesignMode();
		tlpResults.Visible = true;
		Controls.Clear();
		Controls.Add(GetHeaderControl());
		Padding = new System.Windows.Forms.Padding(2, 17, 2, 1);

		// The extra 19 pixels cover the 17-pixel top padding plus one pixel above and below.
		if (TextControlMap.Count == 0)
		{
			Size = new System.Drawing.Size(Size.Width, GetHeaderControl().Height + 1 + 17 + 1);
			GetHeaderControl().Dock = DockStyle.Fill;
		}
		else if (TextControlMap.Count > 0)
		{
			this.Size = new System.Drawing.Size(Size.Width, tlpResults.Height + GetHeaderControl().Height + 1 + 17 + 1);
			GetHeaderControl().Dock = DockStyle.Bottom;
			Controls.Add(tlpResults);
		}

		// This branch covers editors that are neither required nor locked. The else branch below
		// runs only for locked editors, so a required but unlocked editor gets neither extra area.
		if (!GetEditor().IsRequired() && !GetEditor().IsLocked())
		{

			ShowParameters(null);
			try
			{
				// On the first pass the height grows by 3 plus, for each row, 3 plus the first
				// row's height; 4 rows of 23 add 3 + 4 × 26 = 107. Later passes add the table's
				// actual height. With no sub-items, RowStyles[0] throws, the exception is
				// swallowed, and the size is left unchanged.
				if (!sizeAdjusted)
				{
					sizeAdjusted = true;
					Size = new System.Drawing.Size(Size.Width, (3 + Size.Height) + (tlpParams.RowCount * ((int)(3 + tlpParams.RowStyles[0].Height))));
				}
				else
				{
					Size = new System.Drawing.Size(Size.Width, Size.Height + tlpParams.Height);
				}
			}
			catch { }


			Controls.Add(tlpParams);
			GetHeaderControl().Dock = DockStyle.Top;

			tlpParams.Dock = DockStyle.Bottom;
			// BringToFront changes the docking order so the bottom-docked table is laid out before
			// the header.
			tlpParams.BringToFront();
		}
		else
		if (!GetEditor().IsRequired() || GetEditor().IsLocked())
		{
			Size = new System.Drawing.Size(Size.Width, Size.Height + txtResponseGraph.Height);
			Controls.Add(this.txtResponseGraph);
			this.txtResponseGraph.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.txtResponseGraph.BackColor = System.Drawing.SystemColors.Info;
			GetHeaderControl().Dock = DockStyle.Top;
			this.txtResponseGraph.Dock = DockStyle.Fill;
			this.txtResponseGraph.BringToFront();
		}
	}

	#region graph init

	void InitGraph()
	{
		this.txtResponseGraph.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.txtResponseGraph.Multiline = true;
		this.txtResponseGraph.Font = new Font("Microsoft Sans Serif", 8.5F);
		this.txtResponseGraph.BorderStyle = BorderStyle.Fixed3D;

		//This is needed since the character receive code can generate a c# string that cannot be assigned to the txtbox because of insufficient capacity
		this.txtResponseGraph.MaxLength = 500000000; //5*10^8

		// The button size is captured before the panel is resized, so kind 117 can cap the header
		// at that size.
		var originalButtonSize = b1.Size;

		this.AutoSize = false;
		// Automatic sizing is turned off so these fixed sizes stay in effect; kind 117 gets a
		// larger panel with that same size as its minimum.
		this.Size = new System.Drawing.Size(464, 633);

		if (GetEditor().Kind() == 117)
		{
			MinimumSize = Size = new System.Drawing.Size(890, 490);
			this.txtResponseGraph.Font = new Font("Microsoft Sans Serif", 8F);
			GetHeaderControl().MaximumSize = originalButtonSize;
		}

		// Clearing the controls also removes the points line. The graph box is brought to front so
		// that, as the fill control, it takes whatever space the docked controls leave.
		this.Controls.Clear();
		this.Controls.Add(this.b1);
		GetHeaderControl().Dock = DockStyle.Bottom;
		tlpResults.Dock = DockStyle.Top;
		this.Controls.Add(tlpResults);
		GetHeaderControl().Dock = System.Windows.Forms.DockStyle.Top;
		this.Controls.Add(this.txtResponseGraph);
		this.txtResponseGraph.Dock = DockStyle.Fill;
		this.txtResponseGraph.BringToFront();
	}

	#endregion

	#region command parsing

	void ReadResponse(FiscalPrinter printer)
	{
		int lastByte = 0;
		int totalRead = 0;
		var state = new ReceiveState();
		state.Owner = this;
		state.ReceivedBytes = new List<byte>(512);
		state.ReceivedLog = new List<byte>(512);
		// The port's own timeout is restored in finally, even when a non-timeout exception is
		// rethrown.
		var originalTimeout = printer.Port.ReadTimeout;
		state.Signaled = false;

		// The buffer holds 524,000 bytes, and each read asks for no more than BytesToRead at that
		// moment, or for one byte when nothing is waiting, so the read waits for the timeout.
		byte[] buffer = new byte[524 * 1000];

		try
		{

			printer.Port.ReadTimeout = 15000;

			while (true)
			{
				try
				{
					{
						var count = printer.Port.Read(buffer, 0, Math.Max(1, printer.Port.BytesToRead));
						// Each completed read stores the current time in startTime on
						// MainForm.Instance.
						MainForm.Instance.startTime = DateTime.Now;

						if (count > 0)
						{
							IEnumerable<byte> chunk = buffer.Take(count);

							// The whole chunk is kept: a 64 inside the data does not end it, only
							// a 64 with the default flags four bytes before it ends the stream.
							state.ReceivedBytes.AddRange(chunk);
							try
							{
								state.ReceivedLog.AddRange(chunk);
							}
							catch
							{ }
							lastByte = chunk.Last();
						}
						// totalRead matches the length of ReceivedBytes, which the index check
						// below depends on.
						totalRead += count;
					}

					// A byte of 10 or 40 at the end of a chunk posts OnLineReceived to the UI
					// thread; Signaled keeps later matching chunks from posting it again until it
					// has run.
					if (lastByte == 10 || lastByte == 40)
					{
						try
						{
							if (!state.Signaled)
							{
								state.Signaled = true;
								BeginInvoke(new Action(state.OnLineReceived));
							}
						}
						catch
						{ }
					}

				}
				catch (TimeoutException)
				{
					// Fifteen seconds without any byte ends the read without calling OnCompleted.
					break;
				}
				catch (Exception ex)
				{
					if (Debugger.IsAttached) Debugger.Break();
					throw ex;
				}
				// The stream ends once at least 5 bytes have arrived, the latest chunk ends in 64,
				// and the byte four places before it equals DefaultFlags. With 10 bytes received,
				// index 5 is checked. A 64 without that flag keeps the loop reading.
				if (totalRead >= 5)
					if (lastByte == 64)
					{
						if (state.ReceivedBytes[totalRead - 5] == FiscalPrinter.DefaultFlags)
						{
							onui(new MethodInvoker(state.OnCompleted));
							break;
						}
						else if (Debugger.IsAttached)
						{
							Debugger.Break();
						}


					}
			}
		}
		finally
		{
			printer.Port.ReadTimeout = originalTimeout;
		}
	}

	#endregion

	private sealed partial class ReceiveState
	{
		/// <summary>
		/// Every byte read, in order; its length equals totalRead.
		/// </summary>
		public List<byte> ReceivedBytes;
		/// <summary>
		/// A second copy of the bytes; a failure while appending to it is ignored.
		/// </summary>
		public List<byte> ReceivedLog;
		/// <summary>
		/// Set before OnLineReceived is posted.
		/// </summary>
		public bool Signaled;
		public CommandPanel2 Owner;
	}

	private sealed partial class ExecutionState
	{
		/// <summary>
		/// Reset to empty before sending; the empty-reply path replaces it with a placeholder
		/// before ShowResponse shows it.
		/// </summary>
		public string ResultText;
		public CommandPanel2 Owner;
	}

	private sealed partial class ExecutionFault
	{
		/// <summary>
		/// The state of the run that failed, passed along with Error to ShowError.
		/// </summary>
		public ExecutionState Context;
		public Exception Error;
	}

}
