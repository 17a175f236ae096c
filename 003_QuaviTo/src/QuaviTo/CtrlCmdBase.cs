using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuaviTo
{
    /// <summary>
    /// Base of every command panel: the editor it was made from, its argument rows, its button,
    /// and the helpers that run the device job off the UI thread and come back to it.
    /// </summary>
    public class CtrlCmdBase : UserControl, ISelectable
    {
        readonly ParameterEditor editor;
        bool highlighted;
        internal bool sizeAdjusted;
        /// <summary>Caption and input of each argument: the editor's cached list, or a design copy's own; rows added here go into that list.</summary>
        internal List<ControlPair<HighlightLabel2, Control>> TextControlMap;
        /// <summary>The panel's first CmdButton, taken when it is added.</summary>
        internal CmdButton btn;
        public event EventHandler CmdFired;

        internal CtrlCmdBase(ParameterEditor c)
        {
            editor = c;
            TextControlMap = c.CreateControls();
        }

        internal ParameterEditor GetEditor() { return editor; }
        internal ParameterEditor CmdType { get { return editor; } }
        internal Control GetHeaderControl() { return btn; }
        internal IEnumerable<ArgSlot> ArgLabels { get { return TextControlMap.Select(p => new ArgSlot { Label = p.GetFirst(), tBox = p.GetSecond() }); } }

        internal sealed class ArgSlot
        {
            public HighlightLabel2 Label;
            public Control tBox;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (btn == null)
                btn = e.Control as CmdButton;
        }

        public virtual void ClearResult() { }

        /// <summary>On a design page the panel keeps the size it is given and is placed, not docked.</summary>
        public virtual void PrepareDesignMode()
        {
            AutoSize = false;
            Dock = DockStyle.None;
        }

        public virtual void Execute()
        {
            ClearResult();
        }

        protected void OnCmdFired()
        {
            var h = CmdFired;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        /// <summary>Runs the job through CommandRunner; the job reports progress as text and percent.</summary>
        protected void runAsync(Action<Action<string, int>> c)
        {
            CommandRunner.Run(c);
        }

        /// <summary>A printer, not yet connected, for the connection chosen on the main window.</summary>
        internal FiscalPrinter GetFP()
        {
            return CommandRunner.CreatePrinter(delegate { });
        }

        /// <summary>Runs c on the UI thread and waits for it.</summary>
        protected void onui(MethodInvoker c)
        {
            if (InvokeRequired)
                Invoke(c);
            else
                c();
        }

        public bool Highlighted() { return highlighted; }
        public void Highlighted(bool value)
        {
            highlighted = value;
            if (btn != null)
                btn.Selected = value;
        }
    }

    /// <summary>A panel's command button; a selected one is framed.</summary>
    public class CmdButton : Button
    {
        bool selected;
        public bool Selected
        {
            get { return selected; }
            set { selected = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (selected)
                using (var pen = new Pen(Color.DarkBlue, 2))
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
        }
    }

    /// <summary>Caption of an argument or reply field.</summary>
    public class HighlightLabel2 : Label { }

    /// <summary>Date and time input of a DateTime argument.</summary>
    public class DatePicker : DateTimePicker { }
}
