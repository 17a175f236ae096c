using System;
using System.Diagnostics;

/// <summary>
/// Runs the command panels' device jobs off the UI thread (MainForm.RunWithProgress) and builds
/// their FiscalPrinter from the connection chosen on the main window.
/// </summary>
internal static class CommandRunner {
	static FiscalPrinter kept;

	/// <summary>The panels show their own errors and rethrow them; here they are only traced.</summary>
	public static void Run(Action<Action<string, int>> c) {
		MainForm.Instance.RunWithProgress(() => {
			try {
				c(Progress);
			} catch (Exception e) {
				Trace.WriteLine(e);
			}
		});
	}

	static void Progress(string c, int p) {
		Trace.WriteLine(p + "% " + c);
	}

	public static FiscalPrinter CreatePrinter(Action<string, int> c) {
		var s = MainForm.Instance.Connection;
		var printer = new FiscalPrinter();
		if (s.UseTcp) {
			printer.Host = s.Host;
			printer.TcpPort = s.TcpPort;
			printer.Password = s.Password;
		} else {
			printer.PortName = s.Port;
			printer.BaudRate = s.Baud;
		}
		// With keep-open a serial port stays open after the panel disposes the printer (Disposed
		// set), until the idle timer closes it.
		printer.Disposed = s.KeepOpen && !s.UseTcp;
		c(s.UseTcp ? s.Host + ":" + s.TcpPort : s.Port, 30);
		return kept = printer;
	}

	public static FiscalPrinter Connect(Action<string, int> c) {
		var s = MainForm.Instance.Connection;
		var open = kept;
		if (s.KeepOpen && !s.UseTcp && open != null && open.Disposed && open.PortName == s.Port && open.Port != null && open.Port.IsOpen)
			return open;
		CloseKeptPort();
		var printer = CreatePrinter(c);
		printer.Connect();
		return printer;
	}

	/// <summary>Stamps the main window's time of the last device exchange.</summary>
	public static void UpdateStatus() {
		MainForm.Instance.startTime = DateTime.Now;
	}

	public static void Notify() {
		UpdateStatus();
	}

	/// <summary>Closes the port of the last printer built here if it is still open.</summary>
	public static void CloseKeptPort() {
		var printer = kept;
		if (printer != null && printer.Port != null && printer.Port.IsOpen) {
			printer.Disposed = false;
			printer.Dispose();
		}
	}
}
