// The server's ClientTransport is the one fiscal-printer class of 003_QuaviTo (FiscalPrinter.cs and
// FiscalPrinter.Device.cs, linked into this build); this half gives it the names the server's
// files still use.
global using ClientTransport = FiscalPrinter;
using System.Net.Sockets;

public sealed partial class FiscalPrinter {
	/// <summary>The session's test flag (FPSettings.test).</summary>
	public bool TestMode;
	/// <summary>A logged-in socket from ClientSession.Connect becomes the port.</summary>
	public Socket LoggedInSocket { set { Connection = value; Port = new TcpLink(value) { ReadTimeout = ReadTimeoutMs }; } }
	/// <summary>Keep the port open: while set, Dispose (the server's using block) leaves it open.</summary>
	public bool KeepPortOpen { get { return Disposed; } set { Disposed = value; } }
	public byte[] LastAnswer { get { return Buffer ?? new byte[0]; } }
	public bool AsyncMode;
	/// <summary>Settings of Port.GetSettings: NACK attempts, attempt pause, and a flag kept as given.</summary>
	public static int NackAttempts = 3;
	public static int? AttemptPauseMs;
	public static bool UsePinIntChessBoardNoEcho;
	public static int? ReadTimeoutOverride;

	public void SetFrameHandler(FrameHandler c) { frameHandler = c; }
	/// <summary>Takes the settings above and opens the port (a serial port is opened here).</summary>
	public void Attach(ClientSession c) {
		maxRetries = NackAttempts;
		WriteDelayMs = AttemptPauseMs ?? WriteDelayMs;
		Open();
	}
}
