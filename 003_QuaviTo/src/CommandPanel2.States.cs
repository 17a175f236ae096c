using System;
using System.Linq;
using System.Windows.Forms;
using QuaviTo;

/// <summary>
/// The UI-thread halves of a command run: the reply, the error, and the raw stream of a locked
/// editor.
/// </summary>
internal sealed partial class CommandPanel2
{
	/// <summary>Puts the response box back where a parameter table stands.</summary>
	void ShowResponseBox()
	{
		if (tlpParams != null)
		{
			ControlHelper.Replace(txtResponseGraph, tlpParams);
			tlpParams = null;
		}
	}

	private sealed partial class ExecutionState
	{
		/// <summary>
		/// The reply text is shown, then split into the editor's named fields; when the fields do
		/// not match, the text stays in view.
		/// </summary>
		public void ShowResponse()
		{
			MainForm.Instance.startTime = DateTime.Now;
			Owner.ShowResponseBox();
			Owner.txtResponseGraph.ForeColor = System.Drawing.Color.Black;
			Owner.txtResponseGraph.Text = ResultText;
			Owner.ShowParameters(ResultText);
		}
	}

	private sealed partial class ExecutionFault
	{
		/// <summary>The error's message is shown in the response box in Palette.AccentColor.</summary>
		public void ShowError()
		{
			CommandPanel2 owner = Context.Owner;
			owner.ShowResponseBox();
			owner.txtResponseGraph.ForeColor = Palette.AccentColor;
			owner.txtResponseGraph.Text = Error.Message;
		}
	}

	private sealed partial class ReceiveState
	{
		/// <summary>Shows the stream received so far; the next line end posts again.</summary>
		public void OnLineReceived()
		{
			Owner.txtResponseGraph.Text = FiscalPrinter.TextEncoding.GetString(ReceivedLog.ToArray());
			Signaled = false;
		}

		/// <summary>Shows the whole stream without its closing flags, checksum, 03 and '@'.</summary>
		public void OnCompleted()
		{
			MainForm.Instance.startTime = DateTime.Now;
			byte[] data = ReceivedLog.ToArray();
			Owner.txtResponseGraph.Text = FiscalPrinter.TextEncoding.GetString(data, 0, Math.Max(0, data.Length - 5));
		}
	}
}
