/*
 * A fixed tool window that shows caller-supplied text read-only in a monospaced box, with the
 * caller's title. Close shuts the form. A Copy button, created hidden, selects all the text and
 * puts it on the clipboard. If EnableAutoScroll was called before the form is first shown, the
 * Shown handler moves the caret to the end and scrolls there, so the last lines are visible.
 */
using System;
using System.Windows.Forms;



using System.Drawing;

using System.Xml.XPath;



public sealed class TextViewerForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button Button_Close;
    private System.Windows.Forms.TextBox Text_Output;
    private System.Windows.Forms.Button Button_Copy;

    public TextViewerForm(string text, string title)
    {
        InitializeComponent();
        Text_Output.Text = text;
        this.Text = title;
        Shown += TextViewerForm_Shown;
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    void TextViewerForm_Shown(object sender, System.EventArgs e)
    {
        if (shown)
        {
            this.Text_Output.SelectionStart = this.Text_Output.TextLength;
            this.Text_Output.ScrollToCaret();
        }
    }

    private void InitializeComponent()
    {
        this.Button_Close = new System.Windows.Forms.Button();
        this.Button_Close.Click += new System.EventHandler(this.Button_Close_Click);
        this.Text_Output = new System.Windows.Forms.TextBox();
        this.Button_Copy = new System.Windows.Forms.Button();
        this.Button_Copy.Click += new System.EventHandler(this.Button_Copy_Click);
        this.SuspendLayout();
        //'Button_Close
        this.Button_Close.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.Button_Close.Location = new System.Drawing.Point(532, 300);
        this.Button_Close.Name = "Button_Close";
        this.Button_Close.Size = new System.Drawing.Size(75, 23);
        this.Button_Close.TabIndex = 0;
        this.Button_Close.Text = "Close";
        this.Button_Close.UseVisualStyleBackColor = true;
        //'Text_Output
        this.Text_Output.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.Text_Output.BackColor = System.Drawing.Color.White;
        this.Text_Output.Font = new System.Drawing.Font("Lucida Console", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(204));
        this.Text_Output.Location = new System.Drawing.Point(0, 2);
        this.Text_Output.Multiline = true;
        this.Text_Output.Name = "Text_Output";
        this.Text_Output.ReadOnly = true;
        this.Text_Output.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.Text_Output.Size = new System.Drawing.Size(617, 292);
        this.Text_Output.TabIndex = 1;
        //'Button_Copy
        this.Button_Copy.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.Button_Copy.Location = new System.Drawing.Point(433, 300);
        this.Button_Copy.Name = "Button_Copy";
        this.Button_Copy.Size = new System.Drawing.Size(75, 23);
        this.Button_Copy.TabIndex = 2;
        this.Button_Copy.Text = "Copy";
        this.Button_Copy.UseVisualStyleBackColor = true;
        this.Button_Copy.Visible = false;
        //'aw
        this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(619, 327);
        this.Controls.Add(this.Button_Copy);
        this.Controls.Add(this.Text_Output);
        this.Controls.Add(this.Button_Close);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.Name = "aw";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "aw";
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private bool shown;
    /// <summary>
    /// Call this before showing the form; the Shown event fires only on the first display, so a
    /// later call has no effect.
    /// </summary>
    public void EnableAutoScroll()
    {
        shown = true;
    }
    private void Button_Close_Click(object sender, System.EventArgs e)
    {
        this.Close();
    }
    private void Button_Copy_Click(object sender, System.EventArgs e)
    {
        Text_Output.SelectAll();
        Clipboard.SetText(Text_Output.Text);
    }
}
