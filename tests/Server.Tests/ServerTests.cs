using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Stubs;
using Xunit;
using ZFPlabTranslator.Server;

/// <summary>
/// Requests go through HttpBridge.ProcessRequest (or HTTP on 127.0.0.1) as clients send them: the
/// hidden HTTP method and element names as their tokens. All requests share the one local session.
/// </summary>
public class ServerTests
{
    const string GetMethod = "S456134185", Status = "S456133846", Ok = "S456184925", ErrorKind = "S456167410";
    static readonly FakePrinter Printer = new FakePrinter();
    static readonly int PrinterPort = Printer.ListenTcp(0);
    static readonly HttpBridge Bridge = new HttpBridge();

    static ServerTests()
    {
        Printer.Errors['F'] = 0x12;
        Post(@"<S456134195 Name='test'>
  <Command Name='Clock.Read' Code='44' Query='1'><Operation>Reads the clock</Operation><RES Name='Date' PassedValuesFormat='text'/><RES Name='Receipt'/><RES Name='Commands'/></Command>
  <Command Name='Echo' Code='45'><Arg Name='A' PassedValuesFormat='text'/><Arg Name='B' PassedValuesFormat='text'/><RES Name='A'/><RES Name='B'/></Command>
  <Command Name='Fail' Code='46'/>
  <Command Name='Fake' Simulated='1'/>
  <Command Name='Raw.Write' Raw='Write'><Arg Name='Data'/></Command>
  <Command Name='Raw.Read' Raw='Read'><Arg Name='S456132917'/><Arg Name='S456132923'/></Command>
</S456134195>");
    }

    static XElement Get(string path) { return XElement.Parse(Bridge.ProcessRequest(new Request { Method = GetMethod, PathAndQuery = path })); }
    static XElement Post(string body) { return XElement.Parse(Bridge.ProcessRequest(new Request { Method = "POST", Body = body })); }
    static string Res(XElement result, string name) { return result.Elements("RES").Single(e => (string)e.Attribute("Name") == name).Attribute("Value").Value; }
    static void UseTcp(int port) { Assert.Equal(Ok, (string)Get("/Port.GetSettings(TCP=1,IP=127.0.0.1,Port=" + port + ")").Attribute(Status)); }

    [Fact]
    public void HttpServesTheCommandsDocumentAndRejectsBadXml()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        HttpBridge.listenerPrefix = "http://127.0.0.1:" + port + "/";
        var bridge = new HttpBridge();
        Assert.True(bridge.TryStartListener());
        try
        {
            var get = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/");
            get.Method = GetMethod;
            get.Timeout = 10000;
            using (var reader = new StreamReader(get.GetResponse().GetResponseStream()))
            {
                string html = reader.ReadToEnd();
                Assert.Contains("border-collapse", html);
                Assert.DoesNotContain("*ALLCSSOFDOCCOMMANDS*", html);
            }
            var post = new WebClient().UploadString("http://127.0.0.1:" + port + "/", "<oops");
            Assert.Equal(((int)ErrorCode2.ClientInvalidPostFormat).ToString(), (string)XElement.Parse(post).Attribute(Status));
        }
        finally
        {
            bridge.Shutdown();
        }
    }

    [Fact]
    public void CommandsListsTheLoadedVersion()
    {
        var json = (string)CommandHandler.HandleRequest("/Commands", ClientSession.GetOrCreate(null, new Request()));
        Assert.Contains("\"Name\":\"Echo\",\"Url\":\"/Echo(A,B)\"", json);
        Assert.Equal("test", Get("/Port.GetSettings").Element("Result").Element("ZFPSDKDefaultVersion").Value);
        Assert.Contains("/Clock.Read()", Get("/Info").Element("License").Element("ServerData").Value);
    }

    [Fact]
    public void ProcessRequestReturnsAStringResultAsIs()
    {
        Assert.Contains("\"Name\":\"Echo\"", Bridge.ProcessRequest(new Request { Method = GetMethod, PathAndQuery = "/Commands" }));
    }

    [Fact]
    public void DeviceCommandByGetAndByPost()
    {
        UseTcp(PrinterPort);
        Assert.Equal("x", Res(Get("/Echo(x,y)"), "A"));
        var posted = Post("<S456194488 Name='Echo'><Args><Arg Name='B' Value='b'/><Arg Name='A' Value='a'/></Args></S456194488>");
        Assert.Equal("a", Res(posted, "A"));
        Assert.Equal("b", Res(posted, "B"));
    }

    [Fact]
    public void DeviceErrorGivesItsStatusBytes()
    {
        UseTcp(PrinterPort);
        var error = Get("/Fail()").Element("S456134001");
        Assert.Equal("FPException", (string)error.Attribute(ErrorKind));
        Assert.Equal(((int)ErrorCode2.FPException).ToString(), (string)error.Parent.Attribute(Status));
        Assert.Equal(0x31.ToString("S456195960"), (string)error.Attribute("S456133789"));
        Assert.Equal(0x32.ToString("S456195960"), (string)error.Attribute("S456133792"));
    }

    [Fact]
    public void MalformedRequestsAreRejected()
    {
        Assert.Equal("ClientInvalidGetFormat", (string)Get("/(").Element("S456134001").Attribute(ErrorKind));
        Assert.Equal("ClientInvalidPostFormat", (string)Post("<Command").Element("S456134001").Attribute(ErrorKind));
        Assert.Equal("ServInvalidInstruction", (string)Get("/Nope(1)").Element("S456134001").Attribute(ErrorKind));
    }

    [Fact]
    public void SimulatedCommandNeverTouchesThePort()
    {
        Assert.Equal("S456133730\u0083S456133506", Res(Get("/Fake()"), "0"));
    }

    [Fact]
    public void RawWriteThenRawReadUntilMarkerAndBySize()
    {
        UseTcp(PrinterPort);
        // A whole request frame for 'D' (02 SEQ DATA CS1 CS2 03), sent as unpadded base64.
        Assert.Equal(Ok, (string)Get("/Raw.Write(" + Convert.ToBase64String(new byte[] { 2, 0x20, 0x44, 0x36, 0x34, 3 }).TrimEnd('=') + ")").Attribute(Status));
        byte[] answer = Convert.FromBase64String(Res(Get("/Raw.Read(S456132917=@)"), "0"));
        Assert.Equal(6, answer[0]);
        Assert.Equal((byte)'@', answer.Last());
        Get("/Raw.Write(raw:\t)");
        Assert.Equal(5, Convert.FromBase64String(Res(Get("/Raw.Read(S456132917=,S456132923=5)"), "0")).Length);
    }

    [Fact]
    public void TcpLoginChecksThePassword()
    {
        int port = new FakePrinter { Password = "pw" }.ListenTcp(0);
        Get("/Port.GetSettings(TCP=1,IP=127.0.0.1,Port=" + port + ",Password=bad)");
        Assert.Equal("ServTCPAuth", (string)Get("/Echo(1)").Element("S456134001").Attribute(ErrorKind));
        Get("/Port.GetSettings(Password=pw)");
        Assert.Equal("1", Res(Get("/Echo(1)"), "A"));
    }

    [Fact]
    public void PortOpenCloseAndActivations()
    {
        UseTcp(PrinterPort);
        Assert.Equal(Ok, (string)Get("/Port.Open").Attribute(Status));
        Assert.Equal("true", Get("/S456131461").Descendants("Item4").Single().Value);
        Assert.Equal("ServInvalidInstruction", (string)Get("/Port.CloseAlways").Element("S456134001").Attribute(ErrorKind));
        Get("/Port.Close");
        Thread.Sleep(600);
        Assert.Equal("false", Get("/S456131461").Descendants("Item4").Single().Value);
    }

    [Fact]
    public void ReleaseTimerClosesAnIdleComPort()
    {
        // A pty as the COM port: run with LD_PRELOAD=stubs/ptyshim/libptyshim.so (README).
        string pty = Printer.OpenPty();
        Get("/Port.GetSettings(TCP=0,COM=" + pty + ",Baud=115200,KeepPortOpen=1)");
        Assert.Equal("1", Res(Get("/Echo(1)"), "A"));
        Assert.Equal("true", Get("/S456131461").Descendants("Item4").Single().Value);
        FPSettings.ReleaseCOMInactiveTimeOut = 1;
        HttpBridge.StartReleaseTimer();
        Thread.Sleep(7500);
        Assert.Equal("false", Get("/S456131461").Descendants("Item4").Single().Value);
        UseTcp(PrinterPort);
    }
}
