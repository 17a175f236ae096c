using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using log4net.Appender;
using log4net.Config;
using MelvaTia;
using MelvaTia.Entity;
using MelvaTia.Exceptions;
using Xunit;

public class MelvaTiaTests
{
    private class ListLogger : ILogger
    {
        public readonly List<string> Lines = new List<string>();
        public void Debug(string message) { lock (Lines) Lines.Add(message); }
        public void Info(string message) { }
        public void Warning(string message) { }
        public void Error(string message) { }
    }

    // Starts the stand-in terminal on a pty and returns the slave path; the caller kills it.
    private static Process StartTerminal(string args, out string port)
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PaymentTerminal.exe");
        var p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"\" " + args)
        {
            UseShellExecute = false, RedirectStandardOutput = true
        });
        var line = p.StandardOutput.ReadLine();
        Assert.StartsWith("PTY ", line);
        port = line.Substring(4);
        return p;
    }

    [Fact]
    public void FrameRoundTripAndCrc()
    {
        var frame = new SaleCashBackRequest("2000", "500").BuildMessage();
        Assert.Equal(0x02, frame[0]);
        Assert.Equal(0x03, frame[frame.Length - 3]);
        var parsed = new QuanorioMessage(frame);
        Assert.Equal("a2", parsed.GetTagValueHexS("F003"));
        Assert.Equal("000000002000", parsed.GetTagValueS("F004"));
        Assert.Equal("000000000500", parsed.GetTagValueS("f005"));
        parsed.RemoveTag("F005");
        Assert.Null(parsed.GetTagValue("f005"));

        Assert.Equal(0x8005, QuanorioMessage.CalculateCrc16(new byte[] { 0x01 }));
        frame[frame.Length - 1] ^= 0x01;
        Assert.Throws<CalculateCrcException>(() => new QuanorioMessage(frame));
        Assert.Throws<DataParseException>(() => new QuanorioMessage(new byte[] { 0x02, 0x00, 0x10, 0xF0 }));
    }

    [Fact]
    public void SaleThroughStandInTerminal()
    {
        string port;
        var terminal = StartTerminal("--limit 5000", out port);
        try
        {
            // The terminal sends ACK and the reply in one write.
            var sender = new QuanorioMessageSender(port, 5000, 5000, new ListLogger());
            var sale = sender.MakeSaleTransaction(new SaleRequest("1050"));
            Assert.Equal("00", sale.ResponseCode);
            Assert.Equal("000000001050", sale.Amount);
            Assert.True(sale.AllFieldsPresent);

            var cashBack = sender.MakeSaleCashBackTransaction(new SaleCashBackRequest("4000", "2000"));
            Assert.Equal("05", cashBack.ResponseCode);
            Assert.Equal("000000004000", cashBack.Amount);
            Assert.Equal("000000002000", cashBack.CashBackAmount);
            Assert.True(cashBack.AllFieldsPresent);
            Assert.False(new SaleCashBackResponse(sale).AllFieldsPresent);
        }
        finally
        {
            terminal.Kill();
        }
    }

    [Fact]
    public void LibraryErrorReachesTheLog4NetAppender()
    {
        var appender = new MemoryAppender();
        BasicConfigurator.Configure(appender);
        Assert.ThrowsAny<Exception>(() => new QuanorioMessageSender("/dev/no-such-port").MakeSaleTransaction(new SaleRequest("100")));
        Assert.Contains(appender.GetEvents(), e => e.Level == log4net.Core.Level.Error && e.RenderedMessage.Contains("IOException"));
    }

    [Fact]
    public void BadCrcIsAnsweredByNakAndResent()
    {
        string port;
        var terminal = StartTerminal("--noise 1", out port);
        try
        {
            var log = new ListLogger();
            var sale = new QuanorioMessageSender(port, 5000, 5000, log).MakeSaleTransaction(new SaleRequest("300"));
            Assert.Equal("00", sale.ResponseCode);
            var sent = log.Lines.FindAll(l => l.StartsWith("Sending data"));
            Assert.Equal(4, sent.Count);
            Assert.Equal(sent[0], sent[1]);
            Assert.Equal("Sending data: \n15 ", sent[2].Replace("\r", ""));
        }
        finally
        {
            terminal.Kill();
        }
    }

    [Fact]
    public void BusyTerminalGivesDataSendingError()
    {
        string port;
        var terminal = StartTerminal("--work 3000", out port);
        try
        {
            Assert.Throws<TimeoutException>(() =>
                new QuanorioMessageSender(port, 100, 2000, new ListLogger()).MakeSaleTransaction(new SaleRequest("400")));
            var log = new ListLogger();
            var e = Record.Exception(() =>
                new QuanorioMessageSender(port, 2000, 2000, log).MakeSaleTransaction(new SaleRequest("500")));
            Assert.Equal("DataSendingError", e.GetType().Name);
            Assert.Equal(4, log.Lines.FindAll(l => l.StartsWith("Sending data")).Count);
        }
        finally
        {
            terminal.Kill();
        }
    }
}
