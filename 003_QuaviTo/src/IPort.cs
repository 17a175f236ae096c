using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;

/// <summary>
/// What the printer's frame log (FiscalPrinter.RegisterFrameHandler) is handed: bytes written, a
/// chunk of an answer that is still arriving, a whole answer, the link being closed.
/// </summary>
public enum FrameArgs { out_, in_p, in_a, end }

/// <summary>The byte link to the printer: a serial port or a TCP socket.</summary>
public interface IPort : IDisposable {
	int ReadTimeout { get; set; }
	int BytesToRead { get; }
	bool IsOpen { get; }
	int Read(byte[] buffer, int offset, int count);
	void Write(byte[] buffer, int offset, int count);
	void Open();
	void Close();
}

public sealed class SerialLink : IPort {
	readonly SerialPort port;
	public SerialLink(string portName, int baudRate) { port = new SerialPort(portName, baudRate); }
	public int ReadTimeout { get { return port.ReadTimeout; } set { port.ReadTimeout = value; } }
	public int BytesToRead { get { return port.BytesToRead; } }
	public bool IsOpen { get { return port.IsOpen; } }
	public int Read(byte[] buffer, int offset, int count) { return port.Read(buffer, offset, count); }
	public void Write(byte[] buffer, int offset, int count) { port.Write(buffer, offset, count); }
	public void Open() { port.Open(); }
	public void Close() { port.Close(); }
	public void Dispose() { port.Dispose(); }
}

public sealed class TcpLink : IPort {
	readonly Socket socket;
	public TcpLink(Socket socket) { this.socket = socket; }
	public int ReadTimeout { get { return socket.ReceiveTimeout; } set { socket.ReceiveTimeout = value; } }
	/// <summary>A socket that polls readable with nothing to read was closed by the other side.</summary>
	public int BytesToRead {
		get {
			if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
				throw new IOException("connection closed");
			return socket.Available;
		}
	}
	public bool IsOpen { get { return socket.Connected; } }
	public int Read(byte[] buffer, int offset, int count) {
		try {
			int n = socket.Receive(buffer, offset, count, SocketFlags.None);
			if (n == 0)
				throw new IOException("connection closed");
			return n;
		} catch (SocketException e) when (e.SocketErrorCode == SocketError.TimedOut || e.SocketErrorCode == SocketError.WouldBlock) {
			throw new TimeoutException(e.Message, e);
		}
	}
	public void Write(byte[] buffer, int offset, int count) { socket.Send(buffer, offset, count, SocketFlags.None); }
	public void Open() { }
	public void Close() { socket.Close(); }
	public void Dispose() { socket.Close(); }
}
