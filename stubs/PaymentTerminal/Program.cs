// Stand-in for the payment terminal that 002_MelvaTia drives over a serial line. It opens a pty,
// links its slave to the path given (and prints "PTY <slave>"), and speaks the frame format of
// QuanorioMessage: STX, 2-byte length, tagged payload, ETX, CRC-16 (CalculateCrc16) over the payload.
// A request with a bad CRC gets NAK; a good one gets ACK and then the reply, computed from the request:
// f003 type (A1 sale, A2 sale with cashback, A3 void), f004 amount, f005 cashback; response code "00",
// or "05" (declined) when amount plus cashback is above the limit, or "13" when a sale's amount or
// cashback is not 12 digits wide (a void's amount goes as given). A NAK from the host resends the
// reply, an ACK from the host ends the exchange.
// Usage: mono PaymentTerminal.exe <link or ""> [--limit N] [--work MS] [--noise K]
//   --work MS  processing time before the reply; meanwhile any other request gets NAK (busy).
//              With 0 (default) the ACK and the reply go out in one write.
//   --noise K  the K-th request arrives with one bit flipped (so NAK), and the first send of its reply
//              carries a broken CRC.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using MelvaTia;
using MelvaTia.Exceptions;

internal static class PaymentTerminal
{
    [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
    [DllImport("libc")] private static extern int grantpt(int fd);
    [DllImport("libc")] private static extern int unlockpt(int fd);
    [DllImport("libc")] private static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
    [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
    [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
    [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
    [DllImport("libc")] private static extern int tcsetattr(int fd, int when, byte[] termios);
    [DllImport("libc")] private static extern int symlink(string target, string link);

    private static int _master;
    private static long _limit = 100000, _work, _noise;
    private static int _requests, _receipt;
    private static byte[] _reply;
    private static volatile bool _busy;
    private static bool _breakReply;
    private static readonly object WriteLock = new object();

    private static int Main(string[] args)
    {
        for (var i = 1; i + 1 < args.Length; i += 2)
        {
            var v = long.Parse(args[i + 1]);
            if (args[i] == "--limit") _limit = v;
            else if (args[i] == "--work") _work = v;
            else if (args[i] == "--noise") _noise = v;
        }
        _master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
        if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0) return 1;
        var slave = Marshal.PtrToStringAnsi(ptsname(_master));
        var keep = open(slave, 2 | 0x100); // held open so the master never reads EIO between clients
        var tio = new byte[256];
        tcgetattr(keep, tio);
        cfmakeraw(tio);
        tcsetattr(keep, 0, tio);
        if (args.Length > 0 && args[0].Length > 0)
        {
            File.Delete(args[0]);
            symlink(slave, args[0]);
        }
        Console.WriteLine("PTY " + slave);
        Console.Out.Flush();

        var buf = new byte[4096];
        var data = new List<byte>();
        while (true)
        {
            var n = (int)read(_master, buf, (IntPtr)buf.Length);
            if (n <= 0) { Thread.Sleep(10); continue; }
            data.AddRange(buf.Take(n));
            while (data.Count > 0)
            {
                if (data[0] == (byte)QuanorioMessage.Constants.Ack) { _reply = null; data.RemoveAt(0); continue; }
                if (data[0] == (byte)QuanorioMessage.Constants.Nack) { if (_reply != null) Send(_reply); data.RemoveAt(0); continue; }
                if (data[0] != (byte)QuanorioMessage.Constants.Stx) { data.RemoveAt(0); continue; }
                if (data.Count < 3 || data.Count < (data[1] << 8 | data[2]) + 6) break;
                var frame = data.Take((data[1] << 8 | data[2]) + 6).ToArray();
                data.RemoveRange(0, frame.Length);
                Handle(frame);
            }
        }
    }

    private static void Send(byte[] bytes)
    {
        lock (WriteLock) write(_master, bytes, (IntPtr)bytes.Length);
    }

    private static void Handle(byte[] frame)
    {
        if (++_requests == _noise)
        {
            frame[3] ^= 0x01;
            _breakReply = true;
        }
        QuanorioMessage request;
        try
        {
            request = new QuanorioMessage(frame);
        }
        catch (Exception e) when (e is CalculateCrcException || e is DataParseException)
        {
            Console.WriteLine("request with bad CRC, NAK");
            Send(new[] { (byte)QuanorioMessage.Constants.Nack });
            return;
        }
        if (_busy)
        {
            Console.WriteLine("request while busy, NAK");
            Send(new[] { (byte)QuanorioMessage.Constants.Nack });
            return;
        }
        var reply = Answer(request);
        var bad = (byte[])reply.Clone();
        if (_breakReply) bad[bad.Length - 1] ^= 0xFF;
        _breakReply = false;
        _reply = reply;
        if (_work == 0)
        {
            Send(new[] { (byte)QuanorioMessage.Constants.Ack }.Concat(bad).ToArray());
            return;
        }
        _busy = true;
        Send(new[] { (byte)QuanorioMessage.Constants.Ack });
        new Thread(() =>
        {
            Thread.Sleep((int)_work);
            _busy = false;
            Send(bad);
        }).Start();
    }

    private static byte[] Answer(QuanorioMessage request)
    {
        var type = request.GetTagValueHexS("f003");
        var amount = request.GetTagValueS("f004") ?? "0";
        var cashBack = request.GetTagValueS("f005");
        long a, c;
        long.TryParse(amount, out a);
        long.TryParse(cashBack, out c);
        var total = a + c;
        var width = type == "a3" || amount.Length == 12 && (cashBack == null || cashBack.Length == 12);
        var code = type != "a1" && type != "a2" && type != "a3" ? "12" : !width ? "13" : total > _limit ? "05" : "00";
        Console.WriteLine("request " + type + " amount " + amount + " cashback " + cashBack + " -> " + code);
        var r = new QuanorioMessage();
        r.AddTag("f101", Encoding.ASCII.GetBytes(amount));
        if (cashBack != null) r.AddTag("f102", Encoding.ASCII.GetBytes(cashBack));
        var rec = (++_receipt).ToString("D6");
        r.AddTag("f103", Encoding.ASCII.GetBytes(rec));
        r.AddTag("f104", Encoding.ASCII.GetBytes(code));
        r.AddTag("f105", Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyMMdd") + rec));
        if (code == "00") r.AddTag("f106", Encoding.ASCII.GetBytes("A" + rec.Substring(1)));
        r.AddTag("f110", Encoding.ASCII.GetBytes("TERM0001"));
        r.AddTag("f111", Encoding.ASCII.GetBytes("MERCHANT000001"));
        r.AddTagHex("f112", "01");
        r.AddTag("f113", Encoding.ASCII.GetBytes("411111******1111"));
        r.AddTag("f114", Encoding.ASCII.GetBytes("TEST CARDHOLDER"));
        r.AddTag("f115", Encoding.ASCII.GetBytes("978"));
        r.AddTag("f116", Encoding.ASCII.GetBytes("C"));
        r.AddTag("f117", Encoding.ASCII.GetBytes("1"));
        return r.BuildMessage();
    }
}
