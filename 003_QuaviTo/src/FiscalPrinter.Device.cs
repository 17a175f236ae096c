/*
 * Frame format of the fiscal printer. It is not written down in the files; this is derived from
 * what they show (the TCP login of 004_part/src/ClientSession.cs, the ';' delimiter, the '@' end
 * marker with DefaultFlags four bytes before it, the error bytes 2 and 3 of the last answer), and
 * the stand-in printer in stubs/FakePrinter speaks exactly this. Text is TextEncoding (cp1252),
 * fields are separated by Delimiter ';'. Bytes in hex:
 *   request  host -> printer : 02 SEQ DATA CS1 CS2 03
 *   answer   printer -> host : 06 SEQ ST1 ST2 DATA FLAGS CS1 CS2 03 '@'
 *   nak      printer -> host : 15   (request checksum wrong; the host resends, maxRetries times)
 *   ping     host -> printer : 09   answered by 5 bytes: STATE AUTH ST1 ST2 FLAGS
 * SEQ runs 20..7F, one step per command, and the answer echoes it. A request's DATA starts with
 * the command code character. CS = sum of the bytes from SEQ up to CS1, mod 256, sent as
 * 30 + high nibble, 30 + low nibble. FLAGS is DefaultFlags (2; 12 for FIX protocol files): an
 * answer ends at the '@' that has FLAGS four bytes before it. ST1/ST2 are 30 + nibble; non-zero is
 * a device error, FiscalException code (ST1 & F) << 4 | (ST2 & F).
 * Raw stream: a command may answer with empty DATA and then stream raw bytes ending in
 * FLAGS CS1 CS2 03 '@' (CS over the raw bytes and FLAGS); locked editors read it from Port.
 * Ping STATE: high nibble 40 ready (bit 08 set while busy printing), 50 password needed,
 * 60 licence expired, 70 service error; AUTH is '1' when a password is asked for.
 * TCP login: connect, ping; when the high nibble of STATE is 50, 60 or 70 send the password and
 * '\n', ping again: 40 logged in, 50 refused (low nibble 1 wrong password, 2 wrong login,
 * 4 user limit), 70 service error. A serial link has no login.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Tremol;

public sealed partial class FiscalPrinter {
	public static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);
	/// <summary>TCP address of the printer; null means the serial port PortName at BaudRate.</summary>
	public string Host;
	public int TcpPort;
	public string Password = string.Empty;
	public string PortName;
	public int BaudRate = 19200;

	public static void RegisterFrameHandler(FrameHandler handler) { frameHandler += handler; }
	static void Log(byte[] c, FrameArgs p) {
		var h = frameHandler;
		if (h != null)
			h(c, TextEncoding.CodePage, p);
	}

	void SetLanguage(string c) {
		name = c;
		FiscalException.Language = c;
	}
	void ClosePort() {
		if (Port != null && Port.IsOpen) {
			Port.Close();
			Log(new byte[0], FrameArgs.end);
		}
		Connection = null;
	}

	public void Open() {
		if (Port == null || !Port.IsOpen)
			Connect();
	}

	public void Connect() {
		ClosePort();
		try {
			if (Host == null) {
				Port = new SerialLink(PortName, BaudRate);
				Port.Open();
			} else {
				Connection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				Connection.Connect(Host, TcpPort);
				Port = new TcpLink(Connection);
			}
			Port.ReadTimeout = ReadTimeoutMs;
			if (Host != null)
				Login();
		} catch (FiscalException) {
			throw;
		} catch (Exception e) {
			throw new FiscalException(Host == null ? ErrorCode.NoResponde : ErrorCode.WrongSocketPort, e);
		}
	}

	void Login() {
		byte[] s = Ping(4222);
		if (s != null && (s[0] & 0xF0) >= 0x50) {
			Write(Encoding.ASCII.GetBytes(Password + '\n'));
			s = Ping(4222);
		}
		if (s == null)
			throw new FiscalException(ErrorCode.NoResponde);
		if ((s[0] & 0xF0) == 0x50 || (s[0] & 0xF0) == 0x70) {
			ClosePort();
			throw new FiscalException(ErrorCode.WrongSocketPort);
		}
	}

	public string Send(string command) { return SendCommand(true, command); }
	public string SendCmdAndReceiveText(string command) { return Execute(command); }
	/// <summary>The text is a format string (callers double literal braces), filled with args.</summary>
	public string Execute(string format, params object[] args) { return SendCommand(true, string.Format(format, args)); }

	/// <summary>
	/// Sends one command frame; with readAnswer false the answer is left unread and an empty text
	/// returned, otherwise the answer's DATA is returned.
	/// </summary>
	public string SendCommand(bool readAnswer, string command) {
		LastCommand = command;
		sequence = (byte)(sequence < 0x20 || sequence >= 0x7F ? 0x20 : sequence + 1);
		var frame = new List<byte> { 2, sequence };
		frame.AddRange(TextEncoding.GetBytes(command));
		AddSum(frame, 1);
		frame.Add(3);
		try {
			for (Attempts = 1; ; Attempts++) {
				Drain();
				Write(frame.ToArray());
				if (!readAnswer) {
					ResponsePending = true;
					return string.Empty;
				}
				var got = Receive(IsAnswer, Port.ReadTimeout);
				while (got != null && got[0] == 6 && got[1] != sequence) // a late answer to an earlier command
					got = Receive(IsAnswer, Port.ReadTimeout);
				if (got == null)
					throw new FiscalException(ErrorCode.PortTimeOut);
				if (got[0] != 0x15)
					return Answer(got.ToArray());
				if (Attempts >= maxRetries)
					throw new FiscalException(ErrorCode.BadDeviceResponde);
				Thread.Sleep(WriteDelayMs);
			}
		} catch (TimeoutException e) {
			throw new FiscalException(ErrorCode.PortTimeOut, e);
		} catch (Exception e) when (e is IOException || e is SocketException || e is InvalidOperationException || e is ObjectDisposedException) {
			throw new FiscalException(ErrorCode.NoResponde, e);
		}
	}

	string Answer(byte[] c) {
		Buffer = c;
		int n = c.Length;
		if (c[0] != 6 || c[n - 2] != 3 || c[n - 4] != 0x30 + (Sum(c, 1, n - 5) >> 4) || c[n - 3] != 0x30 + (Sum(c, 1, n - 5) & 15))
			throw new FiscalException(ErrorCode.BadDeviceResponde);
		if (c[1] != sequence)
			throw new FiscalException(ErrorCode.InvalidResponde);
		int status = (c[2] & 15) << 4 | c[3] & 15;
		if (status != 0)
			throw new FiscalException(status);
		return TextEncoding.GetString(c, 4, n - 9);
	}

	/// <summary>
	/// Pings every pollIntervalMs until the printer is no longer busy; timeoutMs is the limit,
	/// raiseStatus also raises a device error status. retryCount pings in a row without an answer
	/// end the wait.
	/// </summary>
	public void WaitReady(int timeoutMs, bool raiseStatus) {
		DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
		int silent = 0;
		try {
			while (true) {
				byte[] s = Ping(pollIntervalMs);
				if (s == null) {
					if (++silent >= retryCount)
						throw new FiscalException(ErrorCode.NoResponde);
				} else {
					silent = 0;
					pendingState = (s[0] & 0x08) != 0;
					int status = (s[2] & 15) << 4 | s[3] & 15;
					if (raiseStatus && status != 0)
						throw new FiscalException(status);
					if (pendingState == false)
						return;
				}
				if (DateTime.Now > end)
					throw new FiscalException(ErrorCode.PortTimeOut);
				Thread.Sleep(pollIntervalMs);
			}
		} catch (Exception e) when (e is IOException || e is SocketException || e is InvalidOperationException || e is ObjectDisposedException) {
			throw new FiscalException(ErrorCode.NoResponde, e);
		}
	}

	byte[] Ping(int c) {
		Drain();
		Write(new byte[] { 9 });
		var got = Receive(x => x.Count >= 5, c);
		return got == null ? null : got.GetRange(0, 5).ToArray();
	}

	static bool IsAnswer(List<byte> c) {
		int n = c.Count;
		return n > 0 && c[0] == 0x15 || n >= 9 && c[n - 1] == '@' && c[n - 5] == DefaultFlags;
	}

	/// <summary>
	/// Polls BytesToRead until done, a byte at a time, so what follows the frame (a raw stream)
	/// stays in the port; null when nothing came for c ms.
	/// </summary>
	List<byte> Receive(Predicate<List<byte>> done, int c) {
		var got = new List<byte>();
		var buf = new byte[1];
		DateTime last = DateTime.Now;
		ResponsePending = true;
		while (!done(got)) {
			if (Aborted)
				throw new FiscalException(ErrorCode.NoResponde);
			int n = Port.BytesToRead;
			if (n > 0) {
				n = Port.Read(buf, 0, 1);
				var chunk = new byte[n];
				Array.Copy(buf, chunk, n);
				got.AddRange(chunk);
				Log(chunk, FrameArgs.in_p);
				last = DateTime.Now;
			} else if ((DateTime.Now - last).TotalMilliseconds > c)
				return null;
			else
				Thread.Sleep(2);
		}
		ResponsePending = false;
		Log(got.ToArray(), FrameArgs.in_a);
		return got;
	}

	void Drain() {
		var buf = new byte[4096];
		while (Port.BytesToRead > 0)
			Port.Read(buf, 0, Math.Min(Port.BytesToRead, buf.Length));
		ResponsePending = false;
	}

	void Write(byte[] c) {
		Port.Write(c, 0, c.Length);
		Log(c, FrameArgs.out_);
	}

	static int Sum(IList<byte> c, int p, int t) {
		int s = 0;
		for (int i = p; i < p + t; i++)
			s += c[i];
		return s & 0xFF;
	}
	static void AddSum(List<byte> c, int p) {
		int s = Sum(c, p, c.Count - p);
		c.Add((byte)(0x30 + (s >> 4)));
		c.Add((byte)(0x30 + (s & 15)));
	}

	/// <summary>Dates in replies: dd-MM-yyyy HH:mm:ss; amounts: invariant decimals.</summary>
	public static DateTime ParseDate(string c) { return DateTime.ParseExact(c, "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture); }
	public static decimal ParseDecimal(string c) { return decimal.Parse(c, CultureInfo.InvariantCulture); }

	public sealed partial class SaleRecord {
		void SetCode(int c) { code = c; }
		void SetName(string c) { name = c; }
		void SetPrice(decimal c) { price = c; }
		void SetTaxGroup(char c) { taxGroup = c; }
	}
	public sealed partial class DateResponse {
		void SetNumber(int c) { number = c; }
		void SetCount(int c) { count = c; }
		void SetTotal(int c) { total = c; }
		void SetDate(DateTime c) { date = c; }
	}
	public sealed partial class ReceiptHeader {
		void SetOpened(bool c) { opened = c; }
		void SetAmounts(decimal[] c) { amounts = c; }
		void SetNumber(int c) { number = c; }
		void SetAmount(decimal c) { amount = c; }
		void SetMode(FiscalMode c) { mode = c; }
		void SetOption1(bool c) { option1 = c; }
		void SetOption2(bool c) { option2 = c; }
		void SetOption3(bool c) { option3 = c; }
		void SetOption4(bool c) { option4 = c; }
		void SetOption5(bool c) { option5 = c; }
		void SetOption6(bool c) { option6 = c; }
		void SetOption7(bool c) { option7 = c; }
		public bool IsOpened() { return opened; }
		public decimal[] GetAmounts() { return amounts; }
	}
	public sealed partial class ClockReply {
		void SetDate(DateTime c) { date = c; }
		void SetNumber(int c) { number = c; }
		void SetCount(int c) { count = c; }
	}
}
