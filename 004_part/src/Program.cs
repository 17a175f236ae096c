using System.Runtime.CompilerServices;
using System.ServiceProcess;

[assembly: InternalsVisibleTo("Server.Tests")]

internal static class Program
{
    /// <summary>Runs the service; Debian's mono-service stands in for the Windows service manager.</summary>
    private static void Main()
    {
        ServiceBase.Run(ServiceHost.Instance());
    }
}
