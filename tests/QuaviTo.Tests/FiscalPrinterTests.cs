using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Stubs;
using Tremol;
using Xunit;

public class FiscalPrinterTests {
	static FiscalPrinter Tcp(FakePrinter device) {
		var printer = new FiscalPrinter { Host = "127.0.0.1", TcpPort = device.ListenTcp(0), Password = "pw" };
		printer.Connect();
		return printer;
	}

	static int Fails(Action c) {
		return Assert.Throws<FiscalException>(c).Code;
	}

	[Fact]
	public void CommandRoundTripOverTcpWithLogin() {
		using (var printer = Tcp(new FakePrinter { Password = "pw" }))
			Assert.Equal("5;1", printer.Send("O5"));
	}

	[Fact]
	public void CommandRoundTripOverPty() {
		// Mono's SerialPort opens a pty only with LD_PRELOAD=stubs/ptyshim/libptyshim.so.
		using (var printer = new FiscalPrinter { PortName = new FakePrinter().OpenPty() }) {
			printer.Connect();
			Assert.Equal("a;b", printer.SendCmdAndReceiveText("Xa;b"));
		}
	}

	[Fact]
	public void WrongPasswordIsRefused() {
		var printer = new FiscalPrinter { Host = "127.0.0.1", TcpPort = new FakePrinter { Password = "other" }.ListenTcp(0), Password = "pw" };
		Assert.Equal((int)ErrorCode.WrongSocketPort, Fails(printer.Connect));
	}

	[Fact]
	public void DeviceErrorStatusBecomesItsCode() {
		var device = new FakePrinter();
		device.Errors['X'] = 0x23;
		using (var printer = Tcp(device)) {
			Assert.Equal(0x23, Fails(() => printer.Send("X1")));
		}
	}

	[Fact]
	public void SlowAnswerTimesOut() {
		using (var printer = Tcp(new FakePrinter())) {
			printer.Port.ReadTimeout = 300;
			Assert.Equal((int)ErrorCode.PortTimeOut, Fails(() => printer.Send("W1500")));
		}
	}

	[Fact]
	public void LateAnswerOfATimedOutCommandIsDropped() {
		using (var printer = Tcp(new FakePrinter())) {
			printer.Port.ReadTimeout = 300;
			Fails(() => printer.Send("W500"));
			Assert.Equal("a", printer.Send("Xa"));
		}
	}

	[Fact]
	public void OpenReceiptParsesAsReceiptHeader() {
		using (var printer = Tcp(new FakePrinter())) {
			printer.Send("O7");
			printer.Execute("SBread;{0};1.25;{1}", "B", 4);
			var header = new FiscalPrinter.ReceiptHeader(printer.Send("R").Split(printer.Delimiter));
			Assert.True(header.IsOpened());
			Assert.Equal(new decimal[] { 0, 5, 0, 0, 0, 0, 0, 0 }, header.GetAmounts());
		}
	}

	[Fact]
	public void ReceiptHeaderOfTwelveFieldsHasOneAmount() {
		using (var printer = Tcp(new FakePrinter())) {
			var header = new FiscalPrinter.ReceiptHeader(printer.Send("XS1106193340;7;1.50;F;F;F;F;F;F;F;1.50;0").Split(printer.Delimiter));
			Assert.Equal(new decimal[] { 1.50m, 0, 0, 0, 0, 0, 0, 0 }, header.GetAmounts());
		}
	}

	[Fact]
	public void DeviceErrorIsItsOwnBaseException() {
		var device = new FakePrinter();
		device.Errors['X'] = 0x23;
		using (var printer = Tcp(device)) {
			var e = Assert.Throws<FiscalException>(() => printer.Send("X1"));
			Assert.Same(e, e.GetBaseException());
		}
	}

	[Fact]
	public void WaitReadyWaitsOutPrinting() {
		var device = new FakePrinter { BusyMs = 600 };
		using (var printer = Tcp(device)) {
			printer.Send("O1");
			printer.Send("T");
			var start = DateTime.Now;
			printer.WaitReady(5000, false);
			Assert.InRange((DateTime.Now - start).TotalMilliseconds, 400, 4000);
		}
	}
	/// <summary>A peer that logs the client in, then answers the first frame with c (null: hangs up).</summary>
	static FiscalPrinter Peer(byte[] c) {
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		new Thread(() => {
			using (var s = listener.AcceptSocket()) {
				s.Receive(new byte[1]);
				s.Send(new byte[] { 0x40, 0x30, 0x30, 0x30, 2 });
				s.Receive(new byte[64]);
				if (c != null)
					s.Send(c);
				Thread.Sleep(300);
			}
		}) { IsBackground = true }.Start();
		var printer = new FiscalPrinter { Host = "127.0.0.1", TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port };
		printer.Connect();
		return printer;
	}

	[Fact]
	public void RawStreamInTheAnswersWriteStaysInThePort() {
		// An empty answer (checksum 0x82) and the stream "J\n" FLAGS CS 03 '@' in one write.
		using (var printer = Peer(new byte[] { 6, 0x20, 0x30, 0x30, 2, 0x38, 0x32, 3, 64, 74, 10, 2, 0x35, 0x36, 3, 64 })) {
			Assert.Equal(string.Empty, printer.Send("L"));
			var rest = new byte[7];
			Assert.Equal(7, printer.Port.Read(rest, 0, 7));
			Assert.Equal(74, rest[0]);
		}
	}

	[Fact]
	public void BrokenAnswerAndLostConnection() {
		// 06 SEQ ST1 ST2 FLAGS with a wrong checksum, then 03 '@'.
		Assert.Equal((int)ErrorCode.BadDeviceResponde, Fails(() => Peer(new byte[] { 6, 0x20, 0x30, 0x30, 2, 0x30, 0x30, 3, 64 }).Send("X")));
		Assert.Equal((int)ErrorCode.NoResponde, Fails(() => Peer(null).Send("X")));
	}
}
