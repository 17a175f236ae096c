using System;
using System.Diagnostics;

/// <summary>
/// Runs the command panels' device jobs off the UI thread (MainForm.RunWithProgress) and builds
/// their FiscalPrinter from the connection chosen on the main window.
/// </summary>
internal static class CommandRunner {
	static FiscalPrinter kept;

	public static void Run(Action<Action<string, int>> c) {
		MainForm.Instance.RunWithProgress(() => c(Progress));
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
		c(s.UseTcp ? s.Host + ":" + s.TcpPort : s.Port, 30);
		return kept = printer;
	}

	public static FiscalPrinter Connect(Action<string, int> c) {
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
		if (printer != null && printer.Port != null && printer.Port.IsOpen)
			printer.Dispose();
	}
}
