using System;
using QuaviTo;

/// <summary>The free-text command's run: the typed text is sent as it is and the reply shown.</summary>
internal sealed partial class AsyncCommandPanel {
    private sealed partial class ExecuteContext {
        public void Run(Action<string, int> progress) {
            using (FiscalPrinter printer = CommandRunner.Connect(progress)) {
                try {
                    var reply = new StringCallbackState { Context = this, Message = printer.Send(Text) };
                    MainForm.Instance.startTime = DateTime.Now;
                    Owner.onui(reply.Show);
                } catch (Exception e) {
                    Owner.onui(new ExceptionCallbackState { Context = this, Error = e }.Show);
                    throw;
                }
            }
        }

        internal sealed partial class StringCallbackState {
            public void Show() { Context.Owner.resultTextBox.Text = Message; }
        }

        internal sealed partial class ExceptionCallbackState {
            public void Show() {
                Context.Owner.resultTextBox.ForeColor = Palette.AccentColor;
                Context.Owner.resultTextBox.Text = Error.Message;
            }
        }
    }
}
