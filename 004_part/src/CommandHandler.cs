/*
 * Turns a request path into a command element and either answers it locally or hands the element
 * back to the caller. HandleRequest normalises the path, splits it into a command name and
 * comma-separated arguments, and builds an XElement that holds a Name attribute and an optional
 * Args child. It then dispatches on that name. Local handlers cover license details, command
 * listings, port settings and auto-detection, client activation, and opening or closing ports.
 * Some handlers read or change shared state: the session's FPSettings, the static ClientTransport
 * tuning values, AppState.Ports and the ClientSession registry. Any other name is returned
 * unchanged as the built element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using ZFPlabTranslator.Server;

internal static partial class CommandHandler
{
    /// <summary>
    /// Fixed message strings. GetLicenseInfo returns all of them in its Result list, and
    /// ApplyLicenseArgs also throws wrongFormatText as an exception message.
    /// </summary>
    private static string wrongFormatText = "Argument value with wrong format!";
    private static string errorConnectionText = "Error connection";
    private static string serverVersionText = "Server version";
    private static string inUseText = "is in use";
    /// <summary>
    /// ConfigPaths.LineFeed splits this message into two lines, one naming COMPortName and one
    /// naming BaudRate.
    /// </summary>
    private static string wrongPortValuesText = "COMPortName" + ConfigPaths.LineFeed + "BaudRate values passed are wrong!";
    private static string okText = "OK";
    private static string errorText = "Error";
    private static string portComText = "Port COM";
    private static string comText = "COM";

    /// <summary>
    /// One entry of the JSON array built by GetCommandsJson. CreateCommandInfo fills it from a
    /// command's definition XML.
    /// </summary>
    public class Cmdjson
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Doc { get; set; }
        public string FpOperation { get; set; }
        public string Args { get; set; }
        /// <summary>
        /// Result lines built the same way as Args. When the definition has no qualifying RES
        /// elements, it holds the "Result are emptyArgs." placeholder.
        /// </summary>
        public string Reses { get; set; }

    }

    private sealed partial class CommandHolder
    {
        /// <summary>
        /// Set once in HandleRequest from the text before the first '(' and trimmed. ParseArg on
        /// this holder turns each argument string into an XElement.
        /// </summary>
        public string CommandName;
    }

    /// <summary>
    /// Returns null, a string or an XElement depending on the command. Any failure while parsing
    /// the path becomes a ProtocolException with ClientInvalidGetFormat. Unknown commands are not
    /// an error: the parsed element itself is returned, so the caller decides what to do with it.
    /// </summary>
    internal static object
            HandleRequest(string request,
                    ClientSession session)
    {
       
        XElement
                commandElement = null;
        string
                path = request;
        // The path is unescaped before any matching, so an escaped '(' or ',' (%28, %2C) splits
        // the same way as a literal one.
        path = Uri.UnescapeDataString(path);
        try
        {
            var holder = new CommandHolder();
            // These two requests return null before anything is logged, so they never reach the
            // dispatcher.
            if (path.Contains("favicon.ico") ||
                    path.EndsWith("/info"))
                return null;
            
            if (EnvironmentInfo.IsPortable())
                Logging.Urls.Add(path);
            Logger.Info(session + path);

            // The match is greedy: it removes everything from the first '/' through the last
            // "!dynamic". For example, "/x/y!dynamic/Info" becomes "/Info".
            path = Regex.Replace(path, "/.+!dynamic", string.Empty);

            path = path.TrimStart(
                    new[]
                        {'/'});

            // The test is "> 0", so a suffix at position 0 is kept. "Port.Open.xml" becomes
            // "Port.Open", but ".xml" on its own stays unchanged. Everything after the suffix is
            // cut too, including any arguments that follow it.
            if (path.IndexOf(".xml") > 0)
                path = path.Substring(0,
                            path.IndexOf(".xml"));
            if (path.IndexOf(".txt") > 0)
                path = path.Substring(0,
                            path.IndexOf(".txt"));

            string[] parts;
            // An empty or all-blank path gives an empty command name, which the switch answers
            // with the HTML command document.
            if (path == string.Empty ||
                    path.Trim() == string.Empty)
                parts = new[]
                        {
                            string.Empty
                        };
            else
                parts = path.Split(
                        new[]
                                {'('},
                        StringSplitOptions.RemoveEmptyEntries);

            // Splitting on '(' removes empty pieces, so "Info(a,b)" yields "Info" and "a,b)". The
            // closing parenthesis stays attached to the last argument piece passed to ParseArg.
            holder.CommandName = parts[0].Trim();

            string[] args = null;
            // Arguments are read only when there is exactly one '('. A path with two or more '('
            // characters keeps its command name but gets no Args element.
            if (parts.Length == 2)
                args = parts[1].Split(
                        new[]
                                {','});

            // The root element name comes from StringDecryptor.aad. The Args child is omitted
            // entirely when args is null, so handlers that call Descendants("Arg") then see an
            // empty sequence.
            commandElement = new XElement(StringDecryptor.aad(456194488),
                    new XAttribute("Name",
                            holder.CommandName),
                    args == null
                            ? null
                            : new XElement("Args",
                                    args.Select<string, XElement>(holder.ParseArg).ToArray())
            );
        }
        catch (Exception e)
        {
            // The usage hint in the message shows the expected COMMAND(ARG1,ARG2...) form. The
            // original exception is kept as the inner exception.
            throw new ProtocolException(ErrorCode2.ClientInvalidGetFormat,
                    e,
                    "format : 192.168.1.1/COMMAND(ARG1,ARG2...)" + ConfigPaths.LineFeed +
                            "command exmaple : 192.168.1.1/LOGIN(PASSWORD)");
        }

        var command = SocketHelper.readXAttribute(commandElement,
                "Name");

        // Every handler receives the Arg descendants lazily. Because Descendants re-queries the
        // element, a handler that enumerates them twice sees the same items both times.
        switch (command)
        {
            // A null name falls through to the portable-mode log and returns the element
            // unchanged.
            case null:
                break;
            case "Info":
                return GetLicenseInfo();
            case "Commands":
                return GetCommandsJson();
            case "Port.SetSettings": return
                                          ActivateClients(

                                                  commandElement.Descendants(
                                                          "Arg"),
                                                  session);

            case "Port.GetSettings":
                return
                        GetOrSetSettings(commandElement.Descendants(
                                "Arg"),
                                session);

            case "Port.AutoDetect":
                return
                        AutoDetectPort(
                                commandElement.Descendants(
                                        "Arg"),
                                session);
            case "License": return
                                    ApplyLicenseArgs(

                                            commandElement.Descendants(
                                                    "Arg"),
                                            session);

            case "Port.Open":
                return OpenPort();
            case "Port.Close":
                return ClosePort();
            case "Port.CloseAlways":
                return ClosePortAlways();
            // An empty name, as produced by a bare "/" path, serves the HTML help page.
            case "":
                return GetCommandsDocument();
            default:
                // Two more names are compared against strings from StringDecryptor.aad. Anything
                // else leaves the switch and is returned as the built element.
                if (command == StringDecryptor.aad(456131461))
                    return GetActivations();
                if (command == StringDecryptor.aad(456131528))
                    return GetCommandsDocument();
                break;
        }

        // In portable mode, each command not handled here is recorded along with the full element
        // text.
        if (EnvironmentInfo.IsPortable())
            Logging.Urls.Add(path + ConfigPaths.LineFeed + "get withOUT operation!" + ConfigPaths.LineFeed + commandElement);

        return commandElement;
    }


    /// <summary>
    /// Accepts only arguments named GetDetails; any other name throws, and the error is reported as
    /// ClientArgValueWrongFormat. Called with arguments, it sets the flag and returns null. Called
    /// with none, it returns the current log frames instead.
    /// </summary>
    private static XElement ApplyLicenseArgs(IEnumerable<XElement> args,
            ClientSession session)
    {
        try
        {
            foreach (var arg in args)
            {
                var value = SocketHelper.readXAttribute(arg,
                        "Value");

                var name = SocketHelper.readXAttribute(arg,
                        "Name");

                switch (name)
                {
                    case "GetDetails":
                        // Any value other than "0", null included, switches frame logging on.
                        Logger.LogFrames =
                                value != "0";

                        break;

                    // The generic exception thrown here is caught just below and becomes the inner
                    // exception of the ProtocolException.
                    default:
                        throw
                                new Exception(
                                        wrongFormatText);
                }
            }
        }
        catch (Exception e)
        {
            throw new ProtocolException(ErrorCode2.ClientArgValueWrongFormat,
                    e,
                    "commandname(arg)");
        }

        // args is enumerated again at this point, so the same Arg elements decide which branch is
        // taken.
        return args.Any()
                ? null
                : SocketHelper.ToXElement(Logger.GetLogFrames(),
                        "Licensed");
    }
    /// <summary>
    /// Builds a License element with two children. ServerData holds one URL per registered command
    /// definition, and Result holds the fixed message strings.
    /// </summary>
    private static XElement GetLicenseInfo()
    {
        // The query is lazy, so it is evaluated only when ToXElement walks it.
        var urls = from command in Command.Definitions.Values
        select command.GetUrl();
        // The last entry depends on the override mode: comText when override is enabled, otherwise
        // portComText.
        var result = SocketHelper.ToXElement(new [] {
                serverVersionText,
                inUseText,
                errorConnectionText,
                okText,
                wrongPortValuesText,
                wrongFormatText,
                errorText,
                EnvironmentInfo.IsOverrideEnabled()
                ? comText
                : portComText
        },
                "Result");
        var serverData = SocketHelper.ToXElement(
                urls,
                "ServerData");
        return new XElement("License",
                serverData,
                result);
    }

    /// <summary>
    /// Skips commands whose definition XML is null or empty. CreateCommandInfo returns null on any
    /// parse failure, so the serialized array can contain null entries.
    /// </summary>
    private static string GetCommandsJson()
    {
        return JsonConvert.SerializeObject(
            from command in Command.Definitions.Values where !string.IsNullOrEmpty(command.GetDefinitionXml())
                select CreateCommandInfo(command)
        );
    }

    /// <summary>
    /// Parses the definition and collects lines from Arg and RES elements whose PassedValuesFormat
    /// attribute exists and is not "NA". Any exception, such as malformed XML or a missing Name
    /// attribute, makes the whole entry null.
    /// </summary>
    private static Cmdjson CreateCommandInfo(Command command)
    {
        try
        {
            var doc = XElement.Parse(command.GetDefinitionXml());
            string args = null;
            string results = null;

            // Each line reads "Name;Value" followed by a line feed, or just "Name" when there is
            // no Value child. For example, Name "COM" with Value "COM3" gives "COM;COM3". args
            // starts as null; appending to null yields the text alone, so no separator appears
            // before the first line.
            foreach (var arg in doc.Descendants("Arg").Where(item => item.Attribute("PassedValuesFormat") != null && item.Attribute("PassedValuesFormat").Value != "NA"))
            {
                args += arg.Attribute("Name").Value;
                args += arg.Element("Value") != null
                        ? ";" + arg.Element("Value").Value
                        : string.Empty;
                args += ConfigPaths.LineFeed;
            }

            // Result lines are built like argument lines, except that each one is prefixed by a
            // string from StringDecryptor.aad.
            foreach (var res in doc.Descendants("RES").Where(item => item.Attribute("PassedValuesFormat") != null && item.Attribute("PassedValuesFormat").Value != "NA"))
            {
                results = results + StringDecryptor.aad(456130667) + res.Attribute("Name").Value;
                results += res.Element("Value") != null
                        ? ";" + res.Element("Value").Value
                        : string.Empty;
                results += ConfigPaths.LineFeed;
            }

            // When no qualifying elements were found, args and results are still null, and the
            // "??" operators substitute the placeholder text. FpOperation is empty when the
            // definition has no Operation element.
            return new Cmdjson()
            {
                Name = command.GetName(),
                Url = command.GetUrl(),
                Doc = command.GetDefinitionXml(),
                FpOperation = doc.Element("Operation") != null ? doc.Element("Operation").Value : string.Empty,
                Args = args ?? "Result are emptyArgs.",
                Reses = results ?? "Result are emptyArgs."
            };
        }
        catch (Exception)
        {
            // The entry becomes null instead of failing the whole listing.
            return null;
        }
    }

    /// <summary>
    /// Reads the embedded HTML page and stylesheet, then substitutes the *ALLCSSOFDOCCOMMANDS*
    /// token with the CSS. If either resource is absent, its stream is null and constructing the
    /// StreamReader throws ArgumentNullException.
    /// </summary>
    private static object GetCommandsDocument()
    {
        var assembly = Assembly.GetExecutingAssembly();

        using (var htmlStream = assembly.GetManifestResourceStream(
                "ZFPlabTranslator.Server.commands.html"))
        using (var cssStream = assembly.GetManifestResourceStream(
                "ZFPlabTranslator.Server.styles.css"))
        {
            // Disposing each reader also disposes its stream. The later using blocks then dispose
            // the streams a second time, which Stream permits.
            var htmlReader = new StreamReader(htmlStream);

            try
            {
                var html = htmlReader.ReadToEnd();

                var styles = string.Empty;

                var cssReader = new StreamReader(cssStream);


                try
                {
                    styles = cssReader.ReadToEnd();
                }
                finally
                {
                    cssReader.Dispose();
                }
             
                // Every occurrence of the token is replaced. The inserted text is a fixed rule,
                // then the embedded stylesheet, then a th rule. Because the th rule comes after
                // the stylesheet, it takes precedence over equally specific th rules inside it.
                return html.Replace("*ALLCSSOFDOCCOMMANDS*",
                      "LABEL\nS\n{\n" +
                      "	background-color:rgb(227, 242, 217);\n" +
                      "}\n"
                      + styles +
                              "th { \n" +

                              "	background-color:rgb(182, 117, 10);\n" +

                      "}\n"
                                    );
            }
            finally
            {
                htmlReader.Dispose();
            }
        }
    }

    /// <summary>
    /// Probes every serial port at each baud rate until one answers, and returns the first match as
    /// a PortValues element. When nothing answers, it returns an element with an empty port name
    /// and baud 0. A "Changed" argument of "1" also writes the found values into the session
    /// settings.
    /// </summary>
    private static XElement AutoDetectPort(
            IEnumerable<XElement> args,
            ClientSession session)
    {
        var saveSettings =
                false;

        try
        {
            // Errors while reading arguments are swallowed, so detection still runs with whatever
            // saveSettings had reached.
            foreach (var arg in args)
            {
                var value =
                        SocketHelper.readXElement(arg,
                                "Value");

                var name =
                        SocketHelper.readXAttribute(arg,
                                "Name");

                switch (name)
                {
                    case "Changed":

                        // Only the exact value "1", after trimming, enables saving. Any other
                        // value turns it off again.
                        saveSettings = value.Trim() == "1";

                        break;
                    default:
                        break;
                }
            }
        }
        catch
        {
        }

        try
        {
            // The calling session is disconnected before any port is opened.
            session.Disconnect();

            var portNames = SerialPort.GetPortNames();

            // Baud is the outer loop, so every port is tried at 115200 before any port is tried at
            // 9600. For example, with COM1 and COM3 the order is COM1@115200, COM3@115200,
            // COM1@9600, and so on.
            var bauds = new[] {115200, 9600, 57600, 38400, 19200};
            for (var j = 0; j < bauds.Length; j++)
                for (var i = 0; i < portNames.Length; i++)
                    try
                    {
                        // A new SerialPort object is created for each port and baud pair and
                        // disposed in the finally block below.
                        var port = new SerialPort(portNames[i], bauds[j]);
                        // Short timeouts keep each failed attempt brief; the later exchange uses
                        // 222 ms.
                        port.WriteTimeout = port.ReadTimeout = 230;
                        try
                        {
                            // This break leaves the inner port loop and moves on to the next baud
                            // rate.
                            if (port.IsOpen)
                                break;

                            // After opening, a single zero byte is written before the probe
                            // exchange.
                            port.Open();
                            port.Write(new byte[1],
                                    0,
                                    1);
                        }
                        catch
                        {

                            // When opening or the first write fails, the non-public
                            // internalSerialStream field is fetched by reflection and its stream
                            // disposed, then the port is closed if it still reports open. Every
                            // failure in this cleanup is ignored.
                            try
                            {
                                var field = typeof (SerialPort).GetField("internalSerialStream",
                                        BindingFlags.Instance |
                                                BindingFlags.NonPublic);
                                var stream = field.GetValue(port) as Stream;

                                if (stream != null)
                                {
                                    try
                                    {
                                        stream.Dispose();
                                    }
                                    catch
                                    {
                                    }
                                }

                                if (port.IsOpen)
                                {
                                    port.Close();
                                    port.Dispose();
                                }
                            }
                            catch
                            {
                            }
                        }
                        // If the port never opened, DiscardInBuffer throws here. The exception
                        // reaches the per-candidate catch, which moves on to the next pair.
                        try
                        {
                            port.DiscardInBuffer();
                            port.WriteTimeout = port.ReadTimeout = 222;
                            port.Write(new byte[]
                            {
                                0x09,
                                0x04
                            },
                                    0,
                                    2);

                            // ReadByte blocks for up to the 222 ms read timeout. A timeout throws,
                            // and that candidate is skipped.
                            var answer = (byte) port.ReadByte();

                            // The port is accepted when the top two bits of the answer are 01
                            // (0x40–0x7F) or the byte is 0x04 or 0x05. For example, 0x4A passes,
                            // while 0x80 throws.
                            if ((answer & 0xC0) != 0x40 &&
                                    answer != 0x04 &&
                                    answer != 0x05)
                                throw new Exception(
                                        "wrong response 1");


                            // The seven-byte sequence is written only when AppState.rn is false.
                            if (!AppState.rn)
                                port.Write(new byte[]
                                {
                                    0x02,
                                    0x23,
                                    0x47,
                                    0x2b,
                                    0x34,
                                    0x3f,
                                    0x0a
                                },
                                        0,
                                        7);
                        }
                        finally
                        {
                            // The port is disposed whether or not the exchange succeeded, so a
                            // detected port is left closed.
                            port.Dispose();
                        }

                        Logger.Info(session + "Port detected!   " + portNames[i] + ":" +
                                bauds[j]);


                        // Saving forces COM mode (tcp false) and marks the settings as initialized
                        // and changed after Validate runs.
                        if (saveSettings)
                        {
                            session.GetSettings().com = portNames[i];
                            session.GetSettings().baud = bauds[j];


                            session.GetSettings().tcp = false;
                            session.GetSettings().Initialized = true;

                            session.GetSettings().Validate();
                            session.GetSettings().Changed = true;

                        }

                        // The first pair that passes the probe ends both loops.
                        return
                                SocketHelper.ToXElement(
                                        new PortSettings<string, int>(
                                                portNames[i],
                                                bauds[j]),
                                        "PortValues");
                    }

                    catch (Exception)
                    {
                    }
        }
        catch
        {
        }

        // Reached only when every pair failed or the probing itself threw.
        Logger.Info(
                session +
                "Port undetected, Try to plug Port in and press Autodetect button one more time, o check that other software is not busy with Port."
        );

        // The failure result uses an empty name and zero baud, and ToXElement is called without
        // the "PortValues" name used for a success.
        return
                SocketHelper.ToXElement(
                        new PortSettings<string, int>(
                                string.Empty,
                                0));
    }

    /// <summary>
    /// Applies any arguments to the session's FPSettings and always returns the current settings as
    /// a Result element. With no arguments it only reads. Failures, including a null name or an
    /// unparsable number, become ClientArgValueWrongFormat.
    /// </summary>
    private static XElement GetOrSetSettings(
            IEnumerable<XElement> args,
            ClientSession session)
    {
        var settings =
                session.GetSettings();

        var changed =
                false;

        try
        {
            foreach (var arg in args)
            {
                var value =
                        SocketHelper.readXElement(arg,
                                "Value");

                var name =
                        SocketHelper.readXAttribute(arg,
                                "Name");

                // Names are trimmed but values are stored as read, and unknown names are ignored.
                switch (name.Trim())
                {
                    case "COM":
                        // changed is only ever ORed with true. If any of COM, Baud, TCP, IP, Port
                        // or Password differs from its previous value, the batch counts as a
                        // change.
                        changed |= settings.com != value;

                        settings.com = value;

                        break;


                    case "Baud":
                        changed |=
                                settings._baud != value;

                        settings._baud = value;

                        break;


                    case "TCP":
                        changed |=
                                settings._tcp != value;

                        settings._tcp = value;

                        break;
                    case "IP":
                        changed |=
                                settings.ip != value;

                        settings.ip = value;

                        break;

                    case "Port":
                        changed |=
                                settings._port != value;

                        settings._port = value;

                        break;

                    case "Password":
                        changed |=
                                settings.password != value;

                        settings.password = value;

                        break;

                    // The keep-open flags are stored without marking the settings as changed.
                    case "KeepPortOpen":
                        settings._keepPortOpen = value;

                        break;

                    case "KeepPortOpenAlways":
                        settings._keepPortOpenAlways = value;

                        break;

                    // These three write static ClientTransport members, so they affect every
                    // session, not just this one. int.Parse throws on non-numeric text.
                    case "FPNackAttempts":
                        ClientTransport.NackAttempts =
                                int.Parse(
                                        value);

                        break;
                    case "FPAttemptPauseMs":
                        ClientTransport.AttemptPauseMs =
                                int.Parse(
                                        value);

                        break;
                    // Any integer above zero enables the option; zero or a negative value disables
                    // it.
                    case "FPUsePinIntChessBoardNoEcho":
                        ClientTransport.UsePinIntChessBoardNoEcho =
                                int.Parse(
                                        value) >
                                        0;

                        break;
                    
                    default:
                        break;
                }
            }
        }
        catch (Exception e)
        {
            // The original exception is kept as the inner exception of the ProtocolException.
            throw new ProtocolException(ErrorCode2.ClientArgValueWrongFormat,
                    e,
                    "commandname(arg)");
        }

        // args is enumerated again here; Descendants returns the same elements on each pass.
        if (args.Any())
        {
            settings.Initialized = true;
            settings.Validate();
            // Changed is sticky: once true, a later batch with no differences does not reset it.
            settings.Changed= settings.Changed ? true: changed;

         
        }

            // The output reads baud, tcp, port and keepPortOpen rather than the underscored fields
            // written above, and reports the two booleans as "1" or "0". LicenseName falls back to
            // "noname" when ClientID is empty.
            return
                    new XElement("Result",
                            new XElement("COM",
                                    settings.com),
                            new XElement("Baud",
                                    settings.baud),
                            new XElement("KeepPortOpen",
                                    settings.keepPortOpen
                                            ? "1"
                                            : "0"),
                            new XElement("TCP",
                                    settings.tcp
                                            ? "1"
                                            : "0"),
                            new XElement("IP",
                                    settings.ip),
                            new XElement("Port",
                                    settings.port),
                            new XElement("Password",
                                    settings.password),
                            new XElement("ZFPSDKDefaultVersion",
                                    settings.defVer),
                            new XElement("ZFPSDKVersion",
                                    settings.servVer),
                            new XElement("LicenseName",
                                    settings.ClientID == string.Empty
                                            ? "noname"
                                            : settings.ClientID)
                    );
    }

    /// <summary>
    /// Handles IP and TCP arguments, ignores any other name, and returns null. Values are trimmed
    /// before use.
    /// </summary>
    private static XElement ActivateClients(
            IEnumerable<XElement> args,
            ClientSession session)
    {
        try
        {
            foreach (var arg in args)
            {
                var value =
                        SocketHelper.readXAttribute(arg,
                                "Value").Trim();

                var name =
                        SocketHelper.readXAttribute(arg,
                                "Name").Trim();

                switch (name)
                {
                    case "IP":
                        try
                        {
                            // An invalid IP address raises a ProtocolException with its own
                            // message.
                            IPAddress.Parse(
                                    value);
                        }
                        catch (Exception ex)
                        {
                            throw
                                    new ProtocolException(ErrorCode2.ClientArgValueWrongFormat,
                                            ex,
                                            "Port Address should be IP address");
                        }

                        // The session whose key matches the address is disconnected. If no session
                        // has that key, the request is only logged.
                        var client =
                                ClientSession.FindByKey(
                                        value.Trim());

                        if (client != null)
                        {
                            Logger.Info(session +
                                    "Client IP Activation! " + client);

                            client.Disconnect();
                        }
                        else
                        {
                            Logger.Info("Client IP " + value +
                                    "IP not Activated because there is no such Conection from this IP yet. Connect first and Then retry Activation.");
                        }

                        break;


                    case "TCP":
                        // "0" disconnects the calling session and "1" disconnects every other
                        // session; any other value does nothing.
                        switch (value)
                        {
                            case "0":


                                session.Disconnect();

                                Logger.Info(session +
                                        "Deactivating TCP mode for \rDefault mode COM port will be used");

                                break;

                            case "1":

                                Logger.Info(session +
                                        "Activating TCP for ");

                                session.DisconnectOthers();

                                break;
                        }

                        break;
                }
            }
        }
        catch (ProtocolException)
        {
            // Rethrown unchanged, so the IP-specific message is not replaced by the generic
            // wrapper below.
            throw;
        }
        catch (Exception e)
        {
            throw new ProtocolException(ErrorCode2.ClientArgValueWrongFormat,
                    e,
                    "commandname(arg)");
        }

        // Activation results appear only in the log, never in the response.
        return null;
    }



    
    /// <summary>
    /// Each session becomes a ClientActivation child. ToArray copies the collection first, so the
    /// query iterates a snapshot.
    /// </summary>
    private static XElement GetActivations()
    {
        return new XElement("Activation",
                        from client in ClientSession.Sessions.ToArray()
                        select CreateActivationInfo(client)
                );
    }

    /// <summary>
    /// Refused when override is enabled; otherwise opens every port in AppState.Ports
    /// synchronously.
    /// </summary>
    private static XElement OpenPort()
    {
        if (EnvironmentInfo.IsOverrideEnabled())
            throw new ProtocolException(ErrorCode2.ServInvalidInstruction,
                    "Close instruction is not allowed by application!");

        AppState.Ports.OpenAll();

        return null;
    }

    /// <summary>
    /// Refused when override is enabled. Otherwise ports close asynchronously through
    /// ScheduleClose.
    /// </summary>
    private static XElement ClosePort()
    {
        if (EnvironmentInfo.IsOverrideEnabled())
            throw new ProtocolException(ErrorCode2.ServInvalidInstruction,
                    "Close instruction is not allowed by application!");

        ScheduleClose();

        return null;
    }

    /// <summary>
    /// The reverse rule of ClosePort: this command is allowed only when override is enabled.
    /// </summary>
    private static XElement ClosePortAlways()
    {
        if (!EnvironmentInfo.IsOverrideEnabled())
            throw new ProtocolException(ErrorCode2.ServInvalidInstruction,
                    "Close instruction is not  allowed by application!");

        ScheduleClose();

        return null;
    }

    /// <summary>
    /// Returns at once. A thread-pool work item waits about 200 ms before closing all ports, so the
    /// caller gets its null result before the ports close.
    /// </summary>
    private static void ScheduleClose()
    {
        ThreadPool.QueueUserWorkItem(
                state =>
                {
                    Thread.Sleep(
                            200);

                    AppState.Ports.CloseAll();
                });
    }

    /// <summary>
    /// Captures the client's display text, last access time, settings and current connection state
    /// into one ClientActivation element.
    /// </summary>
    private static XElement CreateActivationInfo(ClientSession client)
    {
        return SocketHelper.ToXElement(
                new DeviceStatus<string, DateTime, FPSettings, bool>(
                        client.ToString(),
                        client.GetLastAccess(),
                        client.GetSettings(),
                        client.IsConnected()),
                "ClientActivation");
    }
}
