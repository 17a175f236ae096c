using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Sybedor;
using Xunit;

public class PinpadTests
{
    [Fact]
    public void TlvRoundTripWithMultiByteTagsAndLongLengths()
    {
        var tags = new[] {
            new TLV(0x9A, new byte[] { 0x24, 0x03, 0x07 }),
            TLV.tlvWithInt(0x9F21, 0x090530, 3),
            new TLV(0xDF8101, new byte[200]),
            new TLV(0xDF01, Enumerable.Range(0, 300).Select(i => (byte)i).ToArray()) };
        byte[] data = TLV.encodeTags(tags);
        Assert.Equal(new byte[] { 0x9A, 3, 0x24, 0x03, 0x07, 0x9F, 0x21, 3, 0x09, 0x05, 0x30, 0xDF, 0x81, 0x01, 0x81, 200 }, data.Take(16));
        Assert.Equal(new byte[] { 0xDF, 0x01, 0x82, 0x01, 0x2C }, data.Skip(16 + 200).Take(5));
        TLV[] back = TLV.decodeTags(new byte[] { 0xFF }.Concat(data).ToArray(), 1, data.Length);
        Assert.Equal(tags.Select(t => t.tag), back.Select(t => t.tag));
        Assert.Equal(tags.Select(t => Utils.HexToString(t.value)), back.Select(t => Utils.HexToString(t.value)));
        Assert.Equal(0x090530, TLV.findLastTag(0x9F21, back).IntValue);
        Assert.Equal(new byte[] { 0x9A, 0x9F, 0x21, 0xDF, 0x81, 0x01 }, TLV.makeTagList(new ulong[] { 0x9A, 0x9F21, 0xDF8101 }));
    }

    [Fact]
    public void TextsFollowTheChosenLanguage()
    {
        try
        {
            Language.SetLanaguage(2);
            Assert.Equal("Suma", Language.Get(UI.Amount));
            Assert.Equal("Tranzactie aprobata", Language.GetBorica(0));
            Assert.Equal(1, Language.GetCurrentLanguage());
            Language.SetLanaguage(0);
            Assert.Equal("Amount", Language.Get(UI.Amount));
            Assert.Equal(0, Language.GetCurrentLanguage());
        }
        finally
        {
            Language.SetLanaguage(1);
        }
    }

    static CalleBex Open(PinpadStub stub)
    {
        var pinpad = new CalleBex(stub.OpenPty());
        pinpad.Connect();
        return pinpad;
    }

    [Fact]
    public void PurchaseRunsThroughTheBankRelayAndIsReported()
    {
        var stub = new PinpadStub { Limit = 5000 };
        var pinpad = Open(stub);
        try
        {
            TLV[] result = null;
            var done = new ManualResetEvent(false);
            pinpad.OnTransactionComplete += t => { result = t; done.Set(); };
            pinpad.StartPurchase("49.99");
            Assert.True(done.WaitOne(30000));
            Assert.Equal(0, TLV.findLastTag(0xDF05, result).IntValue);
            Assert.Equal(4999, TLV.findLastTag(0x81, result).IntValue);
            Assert.Equal((int)BORICA_TRANSACTION_TYPE.PURCHASE, TLV.findLastTag(0xDF10, result).IntValue);

            done.Reset();
            pinpad.StartPurchase("50.01");
            Assert.True(done.WaitOne(30000));
            Assert.Equal(51, TLV.findLastTag(0xDF06, result).IntValue);

            // The declined one is in the batch, but the report keeps approved records only; a record
            // without a type tag is kept.
            Assert.Equal(2, pinpad.GetReportRecordsCnt());
            lock (stub.Records)
                stub.Records.Add(new[] { TLV.tlvWithInt(0x81, 700, 4), TLV.tlvWithInt(0xDF05, 0, 1), TLV.tlvWithInt(0xDF12, 0, 1) });
            Assert.Equal(new[] { 4999, 700 }, pinpad.StartReport().Select(r => TLV.findLastTag(0x81, r).IntValue));
        }
        finally
        {
            pinpad.Disconnect();
        }
    }

    [Fact]
    public void PinpadErrorStatusRaisesPinpadExceptionWithItsText()
    {
        var pinpad = Open(new PinpadStub { Password = "1234" });
        try
        {
            var e = Assert.Throws<PinpadException>(() => pinpad.DeleteBatch("9999"));
            Assert.Equal(PPErrors.DT_PPAD_EINVALID_PASSWORD, e.errorCode);
            Assert.Equal(Language.GetPinPadError(PPErrors.DT_PPAD_EINVALID_PASSWORD), e.Message);
            pinpad.DeleteBatch("1234");
        }
        finally
        {
            pinpad.Disconnect();
        }
    }

    [Fact]
    public void HostDataThePinpadKeepsRefusingIsGivenUp()
    {
        var stub = new PinpadStub { RelayError = PPErrors.DT_PPAD_ENO_PERMISSION };
        var pinpad = Open(stub);
        try
        {
            TLV[] result = null;
            var done = new ManualResetEvent(false);
            pinpad.OnTransactionComplete += t => { result = t; done.Set(); };
            pinpad.StartPurchase("1.00");
            Assert.True(done.WaitOne(30000));
            Assert.Equal(83, TLV.findLastTag(0xDF06, result).IntValue);
            int tries = -1;
            for (int i = 0; i < 40 && tries != stub.RelayTries; i++)
            {
                tries = stub.RelayTries;
                Thread.Sleep(1000);
            }
            Assert.Equal(tries, stub.RelayTries);
        }
        finally
        {
            pinpad.Disconnect();
        }
    }

    [Fact]
    public void TransactionTimeoutOnAClosedLinkWithoutACompletionListener()
    {
        var pinpad = Open(new PinpadStub());
        pinpad.Disconnect();
        // The transaction timer's tick: ending the transaction fails, as the link is closed.
        typeof(CalleBex).GetMethod("TransactionTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(pinpad, new object[] { null, EventArgs.Empty });
    }

    [Fact]
    public void DataForASocketStillOpeningIsDropped()
    {
        var stub = new PinpadStub();
        var pinpad = Open(stub);
        var host = new TcpListener(IPAddress.Loopback, 0);
        host.Start();
        int port = ((IPEndPoint)host.LocalEndpoint).Port;
        try
        {
            // A TLS socket whose host never answers the handshake, and data for it meanwhile.
            stub.Inet(1, 0, CalleBex.SOCKET_TYPE_TCP_SSL, 127, 0, 0, 1, (byte)(port >> 8), (byte)port, 0, 0);
            using (host.AcceptSocket())
            {
                stub.Inet(3, 0, 1, 2, 3);
                Assert.Equal(new byte[] { 3, 0 }, stub.Ack());
            }
            pinpad.PinPad_Ping();
        }
        finally
        {
            host.Stop();
            pinpad.Disconnect();
        }
    }
}
