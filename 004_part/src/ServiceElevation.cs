/// <summary>
/// Starts a helper process through the shell with a fixed verb and a command line formatted from
/// the listener prefix plus a domain and user name (the current user's by default), hides its
/// window, waits for it to exit and then logs the command; a failure to start the process
/// propagates to the caller.
/// </summary>
internal static class ServiceElevation
{
    internal static void RunElevatedHelper(string prefix)
    {
        RunElevatedHelperForUser(prefix, System.Environment.UserDomainName, System.Environment.UserName);
    }
    internal static void RunElevatedHelperForUser(string prefix, string domain, string user)
    {
        string command = string.Format(StringDecryptor.Decrypt(456132743), prefix, domain, user);
        var startInfo = new System.Diagnostics.ProcessStartInfo(StringDecryptor.Decrypt(456132798), command);
        startInfo.Verb = StringDecryptor.Decrypt(456132802);
        startInfo.CreateNoWindow = true;
        startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
        startInfo.UseShellExecute = true;

        using (var proc = System.Diagnostics.Process.Start(startInfo))
            proc.WaitForExit();
        Logger.Info(StringDecryptor.Decrypt(456132822) + command);
    }
}
