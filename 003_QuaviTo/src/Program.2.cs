/*
 * Starts the Windows Forms application. It enables visual styles, declares the process DPI-aware
 * on Windows Vista or later, and runs MainForm until it closes.
 */
using System;
using System.Windows.Forms;

internal static class Program
{
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
    private static extern bool SetProcessDPIAware();
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        if (Environment.OSVersion.Version.Major >= 6)
            SetProcessDPIAware();
        Application.Run(new MainForm());
    }
}
