using System;
using System.IO;
using System.Net;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Globalization;

/// <summary>
/// Différentes constantes associées à l'application et variables globales.
/// </summary>
public static partial class Palette
{

    /// <summary>
    /// Couleurs de l'application.
    /// </summary>
    public static Color AccentColor;
    public static Color BorderColor;
    public static Color BackgroundColor;
    public static Color AlternateBackgroundColor;

    /// <summary>
    /// Répertoire d'exécution.
    /// </summary>
    public static string AssemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

    /// <summary>
    /// Répertoire de données locales de l'application.
    /// </summary>
    public static string LocalDataDirectory = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ResourceTextLookup.LookupString(1106204138));

    /// <summary>
    /// Static field initialisers run in textual order, so LocalDataDirectory must stay above the
    /// paths built from it.
    /// </summary>
    public static string StateFilePath = Path.Combine(LocalDataDirectory, ResourceTextLookup.LookupString(1106203929));
    public static string AssemblyDataPath = Path.Combine(AssemblyDirectory, ResourceTextLookup.LookupString(1106203906));
    public static string LogFilePath = Path.Combine(LocalDataDirectory, ResourceTextLookup.LookupString(1106203957));
    public static string CacheFilePath = Path.Combine(LocalDataDirectory, ResourceTextLookup.LookupString(1106214079));
    public static string HistoryFilePath = Path.Combine(LocalDataDirectory, ResourceTextLookup.LookupString(1106203967));
    public static string AppFolderName = ResourceTextLookup.LookupString(1106203946);
    public static string CompanyFolderName = ResourceTextLookup.LookupString(1106204006);
    public static string DataFolderName = ResourceTextLookup.LookupString(1106203820);
    public static string ConfigFolderName = ResourceTextLookup.LookupString(1106203671);
    public static string TempFolderName = ResourceTextLookup.LookupString(1106203761);
    public static string ErrorPrefixText = ResourceTextLookup.LookupString(1106226087);
    public static string WarningPrefixText = ResourceTextLookup.LookupString(1106225932);
    public static string InfoPrefixText = ResourceTextLookup.LookupString(1106226020);
    public static string SuccessPrefixText = ResourceTextLookup.LookupString(1106225871);
    public static string SeparatorText = ResourceTextLookup.LookupString(1106225696);
    public static string HeaderText = ResourceTextLookup.LookupString(1106225768);
    public static string FooterText = ResourceTextLookup.LookupString(1106225625);
    public static string DefaultLabelText = ResourceTextLookup.LookupString(1106225411);
    public static string EmptyLabelText = ResourceTextLookup.LookupString(1106225521);
    public static string DefaultTitleText = ResourceTextLookup.LookupString(1106225411);
    public static string ButtonCaptionText = ResourceTextLookup.LookupString(1106225342);
    public static string PlaceholderText = ResourceTextLookup.LookupString(1106225384);
    public static string TooltipTitleText = ResourceTextLookup.LookupString(1106225247);
    public static string ContentTypeText = ResourceTextLookup.LookupString(1106227083);
    public static string ContentTypeJsonText = ResourceTextLookup.LookupString(1106227199);
    public static string ContentEncodingText = ResourceTextLookup.LookupString(1106227034);
    public static string DateFormatText = ResourceTextLookup.LookupString(1106226825);
    public static string TimeFormatText = ResourceTextLookup.LookupString(1106226941);
    public static string NumberFormatText = ResourceTextLookup.LookupString(1106226769);
    public static string UrlPathText = ResourceTextLookup.LookupString(1106226571);
    public static string ApiKeyHeaderText = ResourceTextLookup.LookupString(1106226449);
    public static string UserAgentText = ResourceTextLookup.LookupString(1106226556);
    public static string CookieNameText = ResourceTextLookup.LookupString(1106226348);
    public static string VersionText = ResourceTextLookup.LookupString(1106226181);

    /// <summary>
    /// Retour à la ligne selon plateforme.
    /// </summary>
    public static string NewLine = Environment.NewLine;
    public static int RetryCount = 0;
    /// <summary>
    /// Nom de la machine.
    /// </summary>
    public static string MachineName = string.Empty;
    internal static int StartupFlag = 0;
    /// <summary>
    /// Version of the program as a number ("1.2.3" gives 123), set by the main window.
    /// </summary>
    public static int ProgramVersion;
    /// <summary>
    /// Folder that receives the parser's intermediate texts and the exported pages.
    /// </summary>
    public static string OutputPath = LocalDataDirectory;

    [DllImport("user32.dll", EntryPoint = "ChangeWindowMessageFilter", SetLastError = true)]
    private static extern bool ChangeWindowMessageFilter(uint msg, uint flags);

    static Palette()
    {
        Color firebrick = Color.Firebrick;
        // Firebrick is (178, 34, 34), so this gives (178, 14, 14). DarkBlue has B = 139, so
        // BorderColor is (0, 0, 104).
        AccentColor = Color.FromArgb(firebrick.R, firebrick.G - 20, firebrick.B - 20);
        BorderColor = Color.FromArgb(0, 0, Color.DarkBlue.B - 35);
        BackgroundColor = Color.FromArgb(247, 247, 250);
        AlternateBackgroundColor = Color.FromArgb(242, 241, 245);
        try
        {
            // If the machine name cannot be read, MachineName stays empty.
            MachineName = Environment.MachineName;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Transformer un nombre décimal en chaine, contenant un nombre determiné de chiffre après la virgule.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="numberOfNumbersAfterFloatingPont"></param>
    /// <returns></returns>
    public static string FormatCurrency(Decimal value, Int32 numberOfNumbersAfterFloatingPont)
    {
        // Decimal.Round rounds a midpoint to the even digit, so 2.345 gives 2.34 and 2.355 gives
        // 2.36. A digit count below 0 or above 28 throws. The invariant culture keeps the
        // separator the same on every system.
        return string.Format(CultureInfo.InvariantCulture, ResourceTextLookup.LookupString(1106193348), Decimal.Round(value, numberOfNumbersAfterFloatingPont));
    }

    /// <summary>
    /// Transformer un nombre décimal en chaine, contenant deux chiffres après la virgule.
    /// <para>Pas de limitation de valeur.</para>
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string FormatDecimal(Decimal value)
    {
        return FormatCurrency(value, 2);
    }

    /// <summary>
    /// Crée un chronographe dans la sortie console sous débogueur.
    /// </summary>
    /// <param name="function"></param>
    public static void RunTimed(Action function)
    {
        TryRun(ResourceTextLookup.LookupString(1106226228), function);
    }

    /// <summary>
    /// Crée un chronographe dans la sortie console sous débogueur.
    /// </summary>
    /// <param name="title"></param>
    /// <param name="function"></param>
    public static void TryRun(string title, Action function)
    {
        // DateTime.Now has coarse resolution, so short calls may show 0. The cast drops any
        // fraction of a millisecond.
        var chrono = DateTime.Now; // début clock
        try
        {
            function.Invoke();
        }
        finally
        {
            // This is in finally, so the time is written even when the action throws; the
            // exception still reaches the caller.
            if (Debugger.IsAttached)
            {
                Console.WriteLine(title + (int)((DateTime.Now - chrono).TotalMilliseconds));
            }
        }
    }

    /// <summary>
    /// Vérifie si le verrou d'un objet est déjà pris.
    /// </summary>
    /// <param name="o">L'objet.</param>
    /// <returns>True si déjà pris.</returns>
    public static bool IsLocked(object o)
    {
        // Monitor is re-entrant, so a thread that already holds the lock gets false. The answer
        // may already be out of date when it is returned, and a null object throws.
        if (Monitor.TryEnter(o))
        {
            Monitor.Exit(o);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Retourne la reponse à une requête http POST.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="body"></param>
    /// <returns></returns>
    public static string PostText(string url, string body)
    {
        var request = (HttpWebRequest)WebRequest.Create(url);
        // ContentLength counts bytes, not characters; "é" is 2 bytes in UTF-8. It must be set
        // before the request stream is opened.
        var bodyAsBytes = Encoding.UTF8.GetBytes(body);
        request.ContentType = ResourceTextLookup.LookupString(1106226212);
        request.ContentLength = bodyAsBytes.Length;
        request.Method = ResourceTextLookup.LookupString(1106226247);

        var requestStream = request.GetRequestStream();
        requestStream.Write(bodyAsBytes, 0, bodyAsBytes.Length);
        requestStream.Close();

        // GetResponse throws a WebException for error statuses, so null is returned only for a
        // success status other than 200.
        var connect = (HttpWebResponse)request.GetResponse();
        if (connect.StatusCode == System.Net.HttpStatusCode.OK)
        {
            Stream receiveStream = connect.GetResponseStream();
            var readStream = new StreamReader(receiveStream);
            return readStream.ReadToEnd();
        }
        return null;
    }

    /// <summary>
    /// Retourne la reponse à une requête http sur le serveur de l'application.
    /// </summary>
    /// <param name="querystring"></param>
    /// <returns></returns>
    internal static string FetchText(string querystring, int? timeout_)
    {
        // The query string is appended exactly as given, with no encoding.
        var request = (HttpWebRequest)WebRequest.Create(ResourceTextLookup.LookupString(1106226288) + querystring);
        if (timeout_ != null)
        {
            // The timeout is in milliseconds; when none is passed, the HttpWebRequest default of
            // 100 seconds applies.
            request.Timeout = timeout_.Value; // timeout
        }
        request.Method = ResourceTextLookup.LookupString(1106224016);

        var connect = (HttpWebResponse)request.GetResponse();
        if (connect.StatusCode == HttpStatusCode.OK)
        {
            Stream receiveStream = connect.GetResponseStream();
            var readStream = new StreamReader(receiveStream);
            return readStream.ReadToEnd();
        }
        return null;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    internal static void QueueBackgroundTask(string s)
    {
        QueueBackgroundTaskFlagged(s, false);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="s"></param>
    /// <param name="bw"></param>
    internal static void QueueBackgroundTaskFlagged(string s, bool bw)
    {
        var state = new BackgroundTaskState();
        state.taskLabel = s;
        state.runSilently = bw;
        try
        {
            // Nothing is queued once the main form is closing, and any error while queueing is
            // ignored.
            if (!MainForm.IsClosing)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(state.Execute));
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Autorise les messages de glisser-déposer et de copie de données à traverser le filtre de messages.
    /// </summary>
    public static void Initialize()
    {
        try
        {
            // The return values are ignored. All three calls share one try, so an exception on the
            // first skips the other two.
            ChangeWindowMessageFilter(563, 1);
            ChangeWindowMessageFilter(74, 1);
            ChangeWindowMessageFilter(73, 1);
        }
        catch
        {
        }
    }

    /// <summary>
    /// État d'une tâche mise en file.
    /// </summary>
    private sealed partial class BackgroundTaskState
    {
        public string taskLabel;
        public bool runSilently;
    }
}
