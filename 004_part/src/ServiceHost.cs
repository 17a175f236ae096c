/*
 * Windows service entry with one lazily created instance; OnStart resets path probing and enables
 * the override, then initialises and runs AppState on a pool thread so OnStart returns without
 * waiting, and OnStop forwards to AppState.Current.Stop.
 */
using System.ServiceProcess;
using System.Threading;

public sealed class ServiceHost : ServiceBase
{
    private static ServiceHost instance;

    public ServiceHost()
    {
    }
    internal static ServiceHost Instance()
    {
        return instance ?? (instance = new ServiceHost());
    }

    protected override void OnStart(string[] args)
    {
        base.OnStart(args);
        EnvironmentInfo.ResetPathProbe();
        EnvironmentInfo.EnableOverride();
        ThreadPool.QueueUserWorkItem((state) =>
        {
            AppState.Current.Initialize(ConfigPaths.Port);
            AppState.Current.Run();
        });
    }

    protected override void OnStop()
    {
        base.OnStop();
        AppState.Current.Stop();
    }
}
