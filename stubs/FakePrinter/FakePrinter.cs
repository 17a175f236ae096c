// Stand-in for the fiscal printer that the program's FiscalPrinter (and 004_part's server) talks
// to. It speaks the frame format written at the top of 003_QuaviTo/src/FiscalPrinter.Device.cs on
// TCP 127.0.0.1 (port from the command line, with the ping/password login) and on a pseudo-terminal
// (the serial line; Mono's SerialPort reaches it with LD_PRELOAD=stubs/ptyshim/libptyshim.so).
// Start: mono FakePrinter.exe [--port N] [--pty LINK] [--password PW] [--error C=HH] [--flags 2|12]
//        [--busy MS]; it prints "tcp 127.0.0.1:N" and "pty /dev/pts/N" (LINK: a symlink to it).
// Replies are computed from the commands (DATA = code character, then fields split by ';'):
//   O<number>                 opens a receipt                          -> number;receipts opened
//   S<name>;<A-E>;<price>;<qty> sells on a tax group of the open receipt -> line amount
//   T                         closes the receipt, then prints (busy --busy ms) -> total
//   R                         receipt state as ReceiptHeader reads it: open flag;number;5 group
//                             amounts;7 flags (1st: sold anything);total;mode (closed: flag;number)
//   D                         clock: dd-MM-yyyy HH:mm:ss;receipt number;commands received
//   L                         empty answer, then the journal (each command's DATA, one line each)
//                             as a raw stream ending in FLAGS CS1 CS2 03 '@'
//   W<ms>                     answers after ms (a slow command)
//   anything else             answers its own fields
// A malformed or out-of-order command answers device status 08; --error C=HH makes every command
// with code C answer device status HH (hex). Flags are the program's hidden-string tokens
// (S1106193340 true, S1106193316 false), as the program compares them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Stubs {
	public sealed class FakePrinter {
		const string True = "S1106193340", False = "S1106193316";
		static readonly Encoding Text = Encoding.GetEncoding(1252);
		public byte Flags = 2;
		public string Password;
		public int BusyMs = 300;
		public readonly Dictionary<char, int> Errors = new Dictionary<char, int>();
		readonly object sync = new object();
		readonly List<string> journal = new List<string>();
		readonly decimal[] groups = new decimal[5];
		bool opened;
		int receipt, receipts, sales, slave;
		DateTime busyUntil;

		public static void Main(string[] args) {
			var d = new FakePrinter();
			int port = -1;
			string link = null;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				string v = args[i + 1];
				switch (args[i]) {
					case "--port": port = int.Parse(v); break;
					case "--pty": link = v; break;
					case "--password": d.Password = v; break;
					case "--flags": d.Flags = byte.Parse(v); break;
					case "--busy": d.BusyMs = int.Parse(v); break;
					case "--error": d.Errors[v[0]] = Convert.ToInt32(v.Substring(2), 16); break;
				}
			}
			if (port >= 0)
				Console.WriteLine("tcp 127.0.0.1:" + d.ListenTcp(port));
			string pty = d.OpenPty();
			if (link != null) {
				File.Delete(link);
				symlink(pty, link);
			}
			Console.WriteLine("pty " + pty);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Listens on 127.0.0.1:c (0 picks a free port) and returns the port.</summary>
		public int ListenTcp(int c) {
			var listener = new TcpListener(IPAddress.Loopback, c);
			listener.Start();
			Start(() => {
				while (true) {
					Socket s = listener.AcceptSocket();
					Start(() => Serve(b => s.Receive(b), b => s.Send(b), Password == null));
				}
			});
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		/// <summary>Opens a pseudo-terminal, serves its master side and returns the slave's path.</summary>
		public string OpenPty() {
			int m = posix_openpt(2 | 0x100);
			grantpt(m);
			unlockpt(m);
			string path = Marshal.PtrToStringAnsi(ptsname(m));
			// The slave stays open here, raw, so the master never reads EIO when a client closes.
			slave = open(path, 2 | 0x100);
			var t = new byte[256];
			tcgetattr(slave, t);
			cfmakeraw(t);
			tcsetattr(slave, 0, t);
			Start(() => Serve(b => {
				int n;
				do n = (int)read(m, b, (IntPtr)b.Length); while (n < 0 && Marshal.GetLastWin32Error() == 4);
				return n;
			}, b => write(m, b, (IntPtr)b.Length), true));
			return path;
		}

		static void Start(ThreadStart c) { new Thread(c) { IsBackground = true }.Start(); }

		void Serve(Func<byte[], int> read, Action<byte[]> write, bool loggedIn) {
			var buf = new byte[4096];
			var frame = new List<byte>();
			var pw = new List<byte>();
			bool inFrame = false;
			try {
				int n;
				while ((n = read(buf)) > 0)
					for (int i = 0; i < n; i++) {
						byte b = buf[i];
						if (inFrame && b != 3)
							frame.Add(b);
						else if (inFrame) {
							inFrame = false;
							Handle(frame.ToArray(), write);
							frame.Clear();
						} else if (b == 2)
							inFrame = true;
						else if (b == 9) {
							write(Ping(ref loggedIn, pw));
							pw.Clear();
						} else if (!loggedIn)
							pw.Add(b);
					}
			} catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) {
			}
		}

		byte[] Ping(ref bool loggedIn, List<byte> pw) {
			int state = 0x40;
			if (!loggedIn) {
				if (pw.Count == 0)
					state = 0x50;
				else if (Text.GetString(pw.ToArray()).TrimEnd('\r', '\n') == Password)
					loggedIn = true;
				else
					state = 0x51;
			} else
				lock (sync)
					if (DateTime.Now < busyUntil)
						state |= 0x08;
			return new byte[] { (byte)state, (byte)(Password != null ? '1' : '0'), 0x30, 0x30, Flags };
		}

		/// <summary>c is SEQ DATA CS1 CS2 of one request.</summary>
		void Handle(byte[] c, Action<byte[]> write) {
			int n = c.Length, status = 0, delay = 0;
			if (n < 3 || !SumIs(c, 0, n - 2)) {
				write(new byte[] { 0x15 });
				return;
			}
			string data = Text.GetString(c, 1, n - 3), reply = string.Empty, raw = null;
			lock (sync) {
				journal.Add(data);
				if (data.Length == 0 || !Errors.TryGetValue(data[0], out status))
					try {
						reply = Reply(data[0], data.Substring(1).Split(';'), ref raw, ref delay);
					} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException) {
						status = 0x08;
					}
			}
			Thread.Sleep(delay);
			var a = new List<byte> { 6, c[0], (byte)(0x30 + (status >> 4)), (byte)(0x30 + (status & 15)) };
			a.AddRange(Text.GetBytes(reply));
			write(Close(a, 1));
			if (raw != null)
				write(Close(new List<byte>(Text.GetBytes(raw)), 0));
		}

		string Reply(char code, string[] f, ref string raw, ref int delay) {
			switch (code) {
				case 'O':
					if (opened)
						throw new InvalidOperationException();
					receipt = int.Parse(f[0]);
					opened = true;
					receipts++;
					sales = 0;
					Array.Clear(groups, 0, groups.Length);
					return receipt + ";" + receipts;
				case 'S':
					if (!opened)
						throw new InvalidOperationException();
					decimal amount = Dec(f[2]) * Dec(f[3]);
					groups["ABCDE".IndexOf(f[1])] += amount;
					sales++;
					return Str(amount);
				case 'T':
					if (!opened)
						throw new InvalidOperationException();
					opened = false;
					busyUntil = DateTime.Now.AddMilliseconds(BusyMs);
					return Str(groups.Sum());
				case 'R':
					if (!opened)
						return False + ";" + receipt;
					return string.Join(";", new[] { True, receipt.ToString() }.Concat(groups.Select(Str))
						.Concat(Enumerable.Range(0, 7).Select(i => i == 0 && sales > 0 ? True : False))
						.Concat(new[] { Str(groups.Sum()), "0" }));
				case 'D':
					return DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture) + ";" + receipt + ";" + journal.Count;
				case 'L':
					raw = string.Join("\n", journal) + "\n";
					return string.Empty;
				case 'W':
					delay = int.Parse(f[0]);
					return f[0];
				default:
					return string.Join(";", f);
			}
		}

		/// <summary>Appends FLAGS CS1 CS2 03 '@', the checksum over the bytes from p on.</summary>
		byte[] Close(List<byte> c, int p) {
			c.Add(Flags);
			int s = 0;
			for (int i = p; i < c.Count; i++)
				s += c[i];
			c.AddRange(new byte[] { (byte)(0x30 + (s >> 4 & 15)), (byte)(0x30 + (s & 15)), 3, (byte)'@' });
			return c.ToArray();
		}

		static bool SumIs(byte[] c, int p, int t) {
			int s = 0;
			for (int i = p; i < p + t; i++)
				s += c[i];
			return c[p + t] == 0x30 + (s >> 4 & 15) && c[p + t + 1] == 0x30 + (s & 15);
		}

		static decimal Dec(string c) { return decimal.Parse(c, CultureInfo.InvariantCulture); }
		static string Str(decimal c) { return c.ToString("0.00", CultureInfo.InvariantCulture); }

		[DllImport("libc")] static extern int posix_openpt(int flags);
		[DllImport("libc")] static extern int grantpt(int fd);
		[DllImport("libc")] static extern int unlockpt(int fd);
		[DllImport("libc")] static extern IntPtr ptsname(int fd);
		[DllImport("libc")] static extern int open(string path, int flags);
		[DllImport("libc")] static extern int tcgetattr(int fd, byte[] t);
		[DllImport("libc")] static extern void cfmakeraw(byte[] t);
		[DllImport("libc")] static extern int tcsetattr(int fd, int a, byte[] t);
		[DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] b, IntPtr n);
		[DllImport("libc")] static extern IntPtr write(int fd, byte[] b, IntPtr n);
		[DllImport("libc")] static extern int symlink(string a, string b);
	}
}
