// Stand-in for the card-payment pinpad that 001_Sybedor drives over a serial line, and for the bank
// host the pinpad reaches through the library's socket relay.
// Pinpad: opens a pty, links its slave to the path given (and prints "PTY <slave>"), and speaks the
// frame format of sybedorPinpad.cs: 0x3E, command (0 in a reply, the event code in an event), status,
// 2-byte big-endian length, payload, XOR of all bytes before it. It answers device info (0x01), the
// 0x36 device commands (clock, off, restart, beep, settings), the 0x3D payment commands and the 0x40
// relay commands. A transaction (0x3D/01: type byte, TLVs) runs on its own: status events (0x0B),
// then it asks the library to open a TCP socket to the bank host (0x0F event 1), sends the request
// through it (event 3), takes the host's answer (0x40/01), closes it (event 2) and sends an
// intermediate result, log data and the final result (0x0E events 2, 16, 1). Payments, approved
// or declined, are kept as batch records for the reports; end of day sends the total and count
// of the approved purchases not voided and clears them; a void needs an approved record with the
// same reference and authorisation code, and marks it (DF12 = 1). Its clock is the host clock
// plus the shift set by the library.
// Bank host: TCP on 127.0.0.1; the request is "type;amount;other;stan\n", the answer
// "code;authcode;rrn\n" with code 00 (approved) or 51 (insufficient funds) when amount + other is
// above the limit.
// RelayError, when set, is the error the pinpad answers to every relayed host chunk (0x40/01);
// RelayTries counts those answers. Inet and Ack let a test send relay events and read the answers.
// Usage: mono PinpadStub.exe <link or ""> [--limit N] [--password P]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Sybedor;

public class PinpadStub
{
    public long Limit = 100000;
    public string Password = "0000";
    public readonly List<TLV[]> Records = new List<TLV[]>();
    public PPErrors RelayError = PPErrors.DT_ENONE;
    public int RelayTries;

    int master, cursor, stan, bankPort;
    byte reversal;
    TimeSpan shift;
    DateTime batchOpened;
    TLV[] last = new TLV[0];
    volatile bool busy;
    readonly object wlock = new object();
    readonly Queue<byte[]> acks = new Queue<byte[]>(), fromHost = new Queue<byte[]>();

    public static int Main(string[] args)
    {
        var stub = new PinpadStub();
        for (int i = 1; i + 1 < args.Length; i += 2)
            if (args[i] == "--limit") stub.Limit = long.Parse(args[i + 1]);
            else if (args[i] == "--password") stub.Password = args[i + 1];
        string path = stub.OpenPty();
        if (args.Length > 0 && args[0] != "")
            symlink(path, args[0]);
        Console.WriteLine("PTY " + path + ", bank host 127.0.0.1:" + stub.bankPort);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    /// <summary>Starts the bank host and the pinpad on a new pty; returns the slave's path.</summary>
    public string OpenPty()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        bankPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        Start(() => { while (true) { var s = listener.AcceptSocket(); Start(() => Bank(s)); } });
        master = posix_openpt(2 | 0x100);
        grantpt(master);
        unlockpt(master);
        string path = Marshal.PtrToStringAnsi(ptsname(master));
        int slave = open(path, 2 | 0x100); // held open, raw, so the master never reads EIO between clients
        var t = new byte[256];
        tcgetattr(slave, t);
        cfmakeraw(t);
        tcsetattr(slave, 0, t);
        Start(Serve);
        return path;
    }

    static void Start(ThreadStart c) { new Thread(c) { IsBackground = true }.Start(); }

    void Bank(Socket s)
    {
        using (s)
        {
            var line = new StringBuilder();
            var b = new byte[1];
            while (!line.ToString().EndsWith("\n") && s.Receive(b) > 0)
                line.Append((char)b[0]);
            string[] f = line.ToString().Trim().Split(';');
            long sum = long.Parse(f[1]) + long.Parse(f[2]);
            string code = sum > Limit ? "51" : "00";
            s.Send(Encoding.ASCII.GetBytes(code + ";" + (code == "00" ? (100000 + int.Parse(f[3]) * 7919 % 900000).ToString() : "")
                + ";" + DateTime.Now.ToString("yyMMdd") + f[3].PadLeft(6, '0') + "\n"));
            s.Receive(b); // until the pinpad closes
        }
    }

    void Serve()
    {
        var rx = new List<byte>();
        var buf = new byte[4096];
        while (true)
        {
            int n = (int)read(master, buf, (IntPtr)buf.Length);
            if (n < 0 && Marshal.GetLastWin32Error() == 4) continue;
            if (n <= 0) return;
            rx.AddRange(buf.Take(n));
            while (true)
            {
                int start = rx.IndexOf(0x3E);
                if (start < 0) { rx.Clear(); break; }
                rx.RemoveRange(0, start);
                if (rx.Count < 6) break;
                int len = rx[3] << 8 | rx[4];
                if (rx.Count < len + 6) break;
                byte[] frame = rx.Take(len + 6).ToArray();
                rx.RemoveRange(0, len + 6);
                if (frame.Take(len + 5).Aggregate((byte)0, (x, y) => (byte)(x ^ y)) != frame[len + 5])
                    continue;
                byte[] data;
                PPErrors status = PPErrors.DT_ENONE;
                try { data = Command(frame[1], frame.Skip(5).Take(len).ToArray()); }
                catch (PinpadException e) { status = e.errorCode; data = new byte[0]; }
                catch (Exception) { status = PPErrors.DT_PPAD_EINVALID_PARAMETER; data = new byte[0]; }
                Send(0, (byte)status, data);
            }
        }
    }

    void Send(int code, byte status, byte[] data)
    {
        var f = new List<byte> { 0x3E, (byte)code, status, (byte)(data.Length >> 8), (byte)data.Length };
        f.AddRange(data);
        f.Add(f.Aggregate((byte)0, (x, y) => (byte)(x ^ y)));
        lock (wlock)
            write(master, f.ToArray(), (IntPtr)f.Count);
    }

    static PinpadException Error(PPErrors code) { return new PinpadException(code.ToString(), code); }

    DateTime Now() { return DateTime.Now + shift; }

    static byte[] Clock(DateTime d)
    {
        return new byte[] { (byte)(d.Year - 2000), (byte)d.Month, (byte)d.Day, (byte)d.Hour, (byte)d.Minute, (byte)d.Second };
    }

    void SetClock(byte[] p, int o)
    {
        shift = new DateTime(p[o] + 2000, p[o + 1], p[o + 2], p[o + 3], p[o + 4], p[o + 5]) - DateTime.Now;
    }

    static byte[] Text(string s, int size)
    {
        var b = new byte[size];
        Encoding.ASCII.GetBytes(s, 0, Math.Min(s.Length, size), b, 0);
        return b;
    }

    static byte[] Tags(TLV[] from, byte[] list, int pos)
    {
        var ret = new List<TLV>();
        while (pos < list.Length)
        {
            TLV t = TLV.findLastTag(TLV.readTag(list, ref pos), from);
            if (t != null) ret.Add(t);
        }
        return TLV.encodeTags(ret.ToArray());
    }

    static int Int(TLV[] tags, int tag) { TLV t = TLV.findLastTag(tag, tags); return t == null ? 0 : t.IntValue; }

    static string Str(TLV[] tags, int tag) { TLV t = TLV.findLastTag(tag, tags); return t == null ? "" : Encoding.ASCII.GetString(t.value); }

    byte[] Command(int cmd, byte[] p)
    {
        var none = new byte[0];
        if (cmd == 0x01)
            return new byte[] { Pinpad.FIRMWARE_TYPE_APPLICATION, 4, 3, 2, 1 }.Concat(Text("PINPAD STUB APP", 16))
                .Concat(Enumerable.Range(0xA0, 16).Select(i => (byte)i)).Concat(new byte[] { 0x39, 0x30, 0, 0, 1, 0, 0, 0 })
                .Concat(Text("STUB-PP1", 16)).ToArray();
        int sub = p[0];
        if (cmd == 0x36)
        {
            if (sub == 0x01) return Clock(Now());
            if (sub == 0x02) { SetClock(p, 1); return none; }
            if (sub == 0x0A) return new byte[] { 1, 0, 0, 0 };
            if (sub == 0x03 || sub == 0x0B || sub == 0x0C || sub == 0x16) return none;
        }
        if (cmd == 0x40)
        {
            if (sub == 0x03) return new byte[] { 0x04, 0x00 };
            if (sub == 0x01 && RelayError != PPErrors.DT_ENONE) { Interlocked.Increment(ref RelayTries); throw Error(RelayError); }
            var q = sub == 0x01 ? fromHost : sub == 0x02 ? acks : null;
            if (q != null) lock (q) { q.Enqueue(p.Skip(1).ToArray()); Monitor.PulseAll(q); return none; }
        }
        if (cmd != 0x3D)
            throw Error(PPErrors.DT_PPAD_EINVALID_COMMAND);
        lock (Records)
            switch (sub)
            {
                case 0x00: case 0x03: return none;
                case 0x01:
                    if (busy) throw Error(PPErrors.DT_PPAD_EDEVICE_BUSY);
                    busy = true;
                    var req = TLV.decodeTags(p, 2, p.Length - 2);
                    Start(() => { try { Transaction(p[1], req); } finally { busy = false; } });
                    return none;
                case 0x02: return Tags(last, p, 1);
                case 0x04:
                    cursor = p[2] == 0 ? 0 : cursor + 1;
                    if (cursor >= Records.Count) throw Error(PPErrors.DT_PPAD_ENO_DATA);
                    return Tags(Records[cursor], p, 3);
                case 0x05: return new byte[] { (byte)(Records.Count >> 8), (byte)Records.Count };
                case 0x06:
                    return Text("STUB PINPAD", 20).Concat(Text("PP00012345", 10)).Concat(new byte[] { 1, 2, 3, 4 })
                        .Concat(Text("TID00001", 8)).Concat(new byte[] { (byte)TerminalMenu.Card }).ToArray();
                case 0x07: return Clock(Now());
                case 0x08: SetClock(p, 1); return none;
                case 0x0B:
                    if (Encoding.ASCII.GetString(p, 1, p.Length - 1) != Password) throw Error(PPErrors.DT_PPAD_EINVALID_PASSWORD);
                    Records.Clear();
                    return none;
                case 0x1A:
                    return new byte[] { reversal, (byte)(Records.Count > 0 && Now() - batchOpened > TimeSpan.FromHours(24) ? 1 : 0) };
                case 0x24:
                    int n = p[1] << 24 | p[2] << 16 | p[3] << 8 | p[4];
                    var r = Records.FindLast(t => Int(t, 0xDF03) == n);
                    if (r == null) throw Error(PPErrors.DT_PPAD_ENO_DATA);
                    return Tags(r, p, 5);
            }
        throw Error(PPErrors.DT_PPAD_EINVALID_COMMAND);
    }

    byte[] Wait(Queue<byte[]> q)
    {
        lock (q)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (q.Count == 0)
                if (!Monitor.Wait(q, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero))
                    throw new TimeoutException();
            return q.Dequeue();
        }
    }

    /// <summary>The library's next answer to an event of the socket relay (0x40/02), without its subcommand byte.</summary>
    public byte[] Ack() { return Wait(acks); }

    void Emv(int id) { Send(0x0B, 0, new byte[] { 0x82, 0, 0, 0, (byte)(id >> 8), (byte)id }); Thread.Sleep(20); }

    public void Inet(params byte[] data) { Send(0x0F, 0, data); }

    void Result(int kind, params TLV[] tags) { Send(0x0E, 0, new[] { (byte)kind }.Concat(TLV.encodeTags(tags)).ToArray()); }

    /// <summary>Asks the bank host through the library's socket; returns the answer's fields.</summary>
    string[] Online(string request)
    {
        lock (acks) acks.Clear();
        lock (fromHost) fromHost.Clear();
        Inet(1, 0, 1, 127, 0, 0, 1, (byte)(bankPort >> 8), (byte)bankPort, 0, 0);
        if (Wait(acks)[1] != 0) return null;
        try
        {
            Inet(new byte[] { 3, 0 }.Concat(Encoding.ASCII.GetBytes(request + "\n")).ToArray());
            Wait(acks);
            var answer = new StringBuilder();
            while (!answer.ToString().EndsWith("\n"))
                answer.Append(Encoding.ASCII.GetString(Wait(fromHost)));
            return answer.ToString().Trim().Split(';');
        }
        catch (TimeoutException) { return null; }
        finally { Inet(2, 0); }
    }

    void Transaction(int type, TLV[] req)
    {
        var t = (BORICA_TRANSACTION_TYPE)type;
        int amount = Int(req, 0x81), other = Int(req, 0x9F04);
        string rrn = Str(req, 0xDF01), auth = Str(req, 0xDF02);
        bool isVoid = t == BORICA_TRANSACTION_TYPE.VOID_PURCHASE || t == BORICA_TRANSACTION_TYPE.VOID_AUTHORIZATION;
        Emv(0x15); // present card
        Emv(0x16); // processing
        TLV[] original = null;
        lock (Records)
        {
            stan++;
            if (isVoid) original = Records.FindLast(r => Str(r, 0xDF01) == rrn && Str(r, 0xDF02) == auth && Int(r, 0xDF05) == 0 && Int(r, 0xDF12) != 1);
            if (t == BORICA_TRANSACTION_TYPE.END_OF_DAY) { var paid = Records.Where(r => Int(r, 0xDF05) == 0 && Int(r, 0xDF12) != 1 && !new[] { 5, 7, 9 }.Contains(Int(r, 0xDF10))).ToList(); amount = paid.Sum(r => Int(r, 0x81)); other = paid.Count; }
        }
        int code = 25;
        string[] answer = null;
        if (!isVoid || original != null)
        {
            Emv(0x1B); // online authorisation
            answer = Online(type + ";" + amount + ";" + other + ";" + stan);
            code = answer == null ? 83 : int.Parse(answer[0]);
            reversal = (byte)(answer == null ? 'R' : 0);
        }
        bool ok = code == 0;
        DateTime now = Now();
        var rec = new List<TLV> {
            new TLV(0x9A, new[] { Bcd(now.Year % 100), Bcd(now.Month), Bcd(now.Day) }),
            new TLV(0x9F21, new[] { Bcd(now.Hour), Bcd(now.Minute), Bcd(now.Second) }),
            TLV.tlvWithInt(0x81, amount, 4), TLV.tlvWithInt(0x9F04, other, 4),
            new TLV(0x5A, Encoding.ASCII.GetBytes("4000********0002")), new TLV(0x9F1C, Encoding.ASCII.GetBytes("TID00001")),
            new TLV(0xDF01, Encoding.ASCII.GetBytes(ok && !isVoid ? answer[2] : rrn)),
            new TLV(0xDF02, Encoding.ASCII.GetBytes(ok && !isVoid ? answer[1] : auth)),
            TLV.tlvWithInt(0xDF03, stan, 4), TLV.tlvWithInt(0xDF05, ok ? 0 : 1, 1), TLV.tlvWithInt(0xDF06, code, 1),
            TLV.tlvWithInt(0xDF10, type, 2), TLV.tlvWithInt(0xDF12, 0, 1) };
        TLV service = TLV.findLastTag(0xDF63, req);
        if (service != null) rec.Add(service);
        lock (Records)
        {
            last = rec.ToArray();
            if (ok && t == BORICA_TRANSACTION_TYPE.END_OF_DAY)
                Records.Clear();
            else if (t != BORICA_TRANSACTION_TYPE.END_OF_DAY && t != BORICA_TRANSACTION_TYPE.TEST_CONNECTION && t != BORICA_TRANSACTION_TYPE.TERMINAL_UPDATE)
            {
                if (Records.Count == 0) batchOpened = now;
                Records.Add(last);
                if (original != null) original[Array.FindIndex(original, x => x.tag == 0xDF12)] = TLV.tlvWithInt(0xDF12, 1, 1);
            }
        }
        Result(2, TLV.tlvWithInt(0xDF06, code, 1));
        Emv(ok ? 0x03 : 0x07); // approved / declined
        Result(16, TLV.tlvWithInt(0xDF03, stan, 4));
        Result(1, TLV.tlvWithInt(0xDF05, ok ? 0 : 1, 1), TLV.tlvWithInt(0xDF06, code, 1));
    }

    static byte Bcd(int v) { return (byte)(v / 10 << 4 | v % 10); }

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
