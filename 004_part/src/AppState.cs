using System.Linq;

/// <summary>
/// The server's state: the HTTP bridge started by the service, and the flags its files read.
/// </summary>
internal sealed class AppState
{
    internal static readonly AppState Current = new AppState();
    internal static bool IsSuspended;
    internal static bool KeepAliveMode;
    internal static bool rn;
    /// <summary>Opens and closes the device ports of the client sessions (Port.Open, Port.Close).</summary>
    internal static readonly PortControl Ports = new PortControl();
    internal string ServiceName = InstallNames.LabserverService;
    private HttpBridge bridge;

    /// <summary>The listener takes the Port setting on 127.0.0.1.</summary>
    internal void Initialize(int port)
    {
        HttpBridge.listenerPrefix = "http://127.0.0.1:" + port + "/";
        this.bridge = new HttpBridge();
    }

    internal bool Run()
    {
        return this.bridge.TryStartListener();
    }

    internal void Stop()
    {
        this.bridge.Shutdown();
    }

    internal sealed class PortControl
    {
        internal void OpenAll()
        {
            foreach (ClientSession session in ClientSession.Sessions.ToArray())
                if (session.GetSettings().Initialized)
                    session.Connect().Attach(session);
        }

        internal void CloseAll()
        {
            ClientSession.DisconnectAll();
        }
    }
}
