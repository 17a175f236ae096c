/*
 * A command panel on CtrlCmdBase with a caption, a multiline input box, an execute button and a
 * read-only result box. Clicking the button calls Execute. Execute puts the current input text
 * into a fresh ExecuteContext, passes that context's Run method to runAsync, then raises
 * OnCmdFired. The two nested state classes each pair a context with either a message or an
 * exception.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using QuaviTo;

internal sealed partial class AsyncCommandPanel : CtrlCmdBase {
    QuaviTo.CmdButton executeButton;
    Label captionLabel;
    TextBox resultTextBox;
    TextBox inputTextBox;
    IContainer components;
    internal AsyncCommandPanel(ParameterEditor c) :
        base(c) {
        InitializeComponent();
        captionLabel.BackColor = Palette.BackgroundColor;
        // Empties the placeholder result text that the designer code sets, before the panel is
        // first shown.
        ClearResult();
        // ControlHelper.Setup is applied to the input box only after InitializeComponent has created
        // it.
        ControlHelper.Setup(inputTextBox);
    }
    public override void ClearResult() {
        resultTextBox.Text = string.Empty;
        resultTextBox.ForeColor = System.Drawing.Color.Black;
    }
    public override void PrepareDesignMode() {
        // The size is saved before the base call and put back after it, so this panel keeps its
        // size in design mode.
        var p = this.Size;
        base.PrepareDesignMode();
        this.BackColor = System.Drawing.Color.Transparent;
        this.Size = p;
    }
    public override void Execute() {
        var context = new ExecuteContext();
        context.Owner = this;
        base.Execute();
        context.Text = inputTextBox.Text;
        runAsync(new Action<Action<string, int>>(context.Run));
        OnCmdFired();
    }
    void OnExecuteClick(object p, EventArgs t) {
        Execute();
    }
    protected override void Dispose(bool c) {
        if (c && components != null) {
            components.Dispose();
        }
        base.Dispose(c);
    }
    void InitializeComponent() {
        this.executeButton = new QuaviTo.CmdButton();
        this.resultTextBox = new System.Windows.Forms.TextBox();
        this.captionLabel = new System.Windows.Forms.Label();
        this.inputTextBox = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        this.executeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.executeButton.Selected = false;
        this.executeButton.Location = new System.Drawing.Point(7, 71);
        this.executeButton.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
        this.executeButton.MaximumSize = new System.Drawing.Size(700, 64);
        this.executeButton.MinimumSize = new System.Drawing.Size(266, 26);
        this.executeButton.Name = "executeButton";
        this.executeButton.Size = new System.Drawing.Size(509, 29);
        this.executeButton.TabIndex = 15;
        this.executeButton.Text = "Изпълни";
        this.executeButton.UseVisualStyleBackColor = true;
        this.executeButton.Click += new System.EventHandler(this.OnExecuteClick);
        this.resultTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.resultTextBox.BackColor = System.Drawing.Color.White;
        this.resultTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.resultTextBox.Font = new System.Drawing.Font("PT Mono", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.resultTextBox.Location = new System.Drawing.Point(9, 101);
        this.resultTextBox.Margin = new System.Windows.Forms.Padding(0, 11, 0, 11);
        this.resultTextBox.Multiline = true;
        this.resultTextBox.Name = "resultTextBox";
        this.resultTextBox.ReadOnly = true;
        this.resultTextBox.Size = new System.Drawing.Size(507, 49);
        this.resultTextBox.TabIndex = 16;
        this.resultTextBox.Text = "Команда 1";
        this.captionLabel.BackColor = System.Drawing.SystemColors.ControlLight;
        this.captionLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.captionLabel.Location = new System.Drawing.Point(8, 14);
        this.captionLabel.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
        this.captionLabel.Name = "captionLabel";
        this.captionLabel.Size = new System.Drawing.Size(95, 59);
        this.captionLabel.TabIndex = 17;
        this.captionLabel.Text = "Команда";
        this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.inputTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.inputTextBox.BackColor = System.Drawing.Color.White;
        this.inputTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.inputTextBox.Font = new System.Drawing.Font("PT Mono", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.inputTextBox.Location = new System.Drawing.Point(98, 14);
        this.inputTextBox.Margin = new System.Windows.Forms.Padding(0);
        this.inputTextBox.MaxLength = 220;
        this.inputTextBox.MinimumSize = new System.Drawing.Size(182, 28);
        this.inputTextBox.Multiline = true;
        this.inputTextBox.Name = "inputTextBox";
        this.inputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.inputTextBox.Size = new System.Drawing.Size(418, 59);
        this.inputTextBox.TabIndex = 18;
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Transparent;
        this.Controls.Add(this.executeButton);
        this.Controls.Add(this.inputTextBox);
        this.Controls.Add(this.resultTextBox);
        this.Controls.Add(this.captionLabel);
        this.Name = "CtrlGenericCmd";
        this.Padding = new System.Windows.Forms.Padding(6, 5, 6, 5);
        this.Size = new System.Drawing.Size(516, 161);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    private sealed partial class ExecuteContext {
        public string Text;
        public AsyncCommandPanel Owner;

        internal sealed partial class StringCallbackState {
            public ExecuteContext Context;
            public string Message;
        }

        internal sealed partial class ExceptionCallbackState {
            public ExecuteContext Context;
            public Exception Error;
        }
    }
}
