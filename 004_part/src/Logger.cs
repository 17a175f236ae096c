using System;
using System.Text;

/// <summary>The server's log, written to standard output.</summary>
internal static class Logger
{
    /// <summary>Device frames are logged (License(GetDetails=1)).</summary>
    internal static bool LogFrames;
    internal static bool ExtendedMode;

    internal static void Info(string text) { Write("INFO ", text); }
    internal static void Warning(string text) { Write("WARN ", text); }
    internal static void Error(string text) { Write("ERROR", text); }
    internal static void LogDebug(string text) { Write("DEBUG", text); }

    internal static bool GetLogFrames()
    {
        return LogFrames;
    }

    private static void Write(string level, string text)
    {
        Console.WriteLine(ConfigPaths.Timestamp() + " " + level + " " + text);
    }
}

/// <summary>Trace of the requests, commands and responses in portable mode; reset per request.</summary>
internal static class Logging
{
    internal static class Trace
    {
        internal static readonly StringBuilder Text = new StringBuilder();

        internal static void Reset() { lock (Text) Text.Length = 0; }
        internal static void LogRequest(string text) { Add(text); }
        internal static void LogCommand(string text) { Add(text); }
        internal static void LogResponse(string text) { Add(text); }
        internal static void Add(string text) { lock (Text) Text.AppendLine(text); }
    }

    internal static class Urls
    {
        internal static void Add(string text) { Trace.Add(text); }
    }
}
