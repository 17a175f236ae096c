using System;
using System.Configuration;
using System.Globalization;

internal static class ConfigPaths
{
    /// <summary>The HTTP port on 127.0.0.1: appSettings "Port" of Server.exe.config.</summary>
    internal static int Port = int.Parse(ConfigurationManager.AppSettings["Port"] ?? "4444", CultureInfo.InvariantCulture);
    /// <summary>Name of the last command set a version element loaded.</summary>
    internal static string DefaultVersion = string.Empty;
    internal static readonly string NewLine = Environment.NewLine;
    internal static readonly string LineFeed = "\n";

    internal static string Timestamp()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }
}

/// <summary>Names EnvironmentInfo probes.</summary>
internal static class Datalocations
{
    internal const string RegistryPath = @"SOFTWARE\Server";
    internal const string TestserverPrefix = "Test";
    internal const string NoAutoStartFlagFile = "noautostart";
}

internal static class InstallNames
{
    internal const string LabserverService = "Server";
}

internal static class AutostartArg
{
    internal const string CmdKey = "noautostart";
}
