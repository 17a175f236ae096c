/*
 * Application entry point. It installs a process-wide handler for unhandled exceptions, enables
 * visual styles, opts into DPI awareness on Windows Vista and later (only on Windows, where user32 exists), and runs MainForm on the STA
 * thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal static class Program
{
    private static UnhandledExceptionEventHandler _errorHandler;

    [DllImport("user32.dll")]
    private static extern bool SetProcessDPIAware();

    [STAThread]
    private static void Main()
    {
        AppDomain currentDomain = AppDomain.CurrentDomain;
        // The ?? keeps one cached delegate, so the same handler instance is subscribed.
        currentDomain.UnhandledException += _errorHandler ?? (_errorHandler = Error);

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
        {
            SetProcessDPIAware();
        }
        Application.Run(new MainForm());
    }

    private static void Error(object sender, UnhandledExceptionEventArgs args)
    {
        // Concatenating with an empty string turns a null exception object into "". Only the first
        // 153 lower-cased characters are searched.
        var errorMsg = String.Empty + args.ExceptionObject;
        errorMsg = errorMsg.ToLower();
        if (errorMsg.Length > 153) errorMsg = errorMsg.Substring(0, 153);
        if (errorMsg.Contains(ResourceStrings.Get(-408515915)) || errorMsg.Contains(ResourceStrings.Get(-408515945)))
        {
            // For the two matching messages, the faulting thread is made a background thread and
            // parked in an endless sleep. The handler never returns on that thread, and the thread
            // does not keep the process alive at exit.
            Thread.CurrentThread.IsBackground = true;
            while (true)
            {
                Thread.Sleep(TimeSpan.FromMinutes(3));
            }
        }
    }
}
