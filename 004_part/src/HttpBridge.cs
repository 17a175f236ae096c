/*
 * Accepts HTTP requests on one listener prefix, turns each into a Command, runs it on the client's
 * session transport and wraps the answer or error in an XML envelope. TryStartListener starts the
 * HttpListener, retrying once after an elevated helper when access is denied, and queues
 * ListenLoop, which hands each context to HandleContext on the thread pool. ProcessRequest runs
 * the same pipeline for a Request object and returns the text instead of writing it.
 * ExecuteCommand serialises work per ClientSession through its busy flag and write lock, while a
 * static release timer disconnects idle serial sessions.
 */
using System;
using System.ServiceProcess;
using System.Net;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Security.Principal;
using System.Security.AccessControl;
using Tremol;
using System.Runtime.Serialization.Json;
using ZFPlabTranslator.Server;

internal sealed class HttpBridge
{
    /// <summary>
    /// Created by StartListener and null until then, so IsRunning reports false before the first
    /// start.
    /// </summary>
    private HttpListener listener;
    /// <summary>
    /// Shared reply content for version-setting requests and for commands that produce no answer;
    /// the same instance is passed to SendResult on every such request.
    /// </summary>
    private XElement okElement = new XElement(StringDecryptor.Decrypt(456190600), StringDecryptor.Decrypt(456187821));
    public HttpBridge()
    {
    }
    /// <summary>
    /// Static, so the same prefix is registered by StartListener and handed to the elevated helper
    /// when access is denied.
    /// </summary>
    internal static string listenerPrefix = StringDecryptor.Decrypt(456134404);
    /// <summary>
    /// Shared by all HttpBridge instances; assigned by StartReleaseTimer and disposed in Shutdown.
    /// </summary>
    private static Timer releaseTimer = null;
    internal bool IsRunning()
    {
        // Also false after Shutdown, since a stopped or closed listener no longer reports
        // IsListening.
        return this.listener != null && this.listener.IsListening;
    }
    /// <summary>
    /// Each of the four steps has its own try block, so a failure in one doesn't skip the rest; for
    /// example, only one of the two timers is created by StartListener, and disposing the other one
    /// fails. Stop and Close errors are printed only when a debugger is attached.
    /// </summary>
    internal void Shutdown()
    {
        Logger.Info(StringDecryptor.Decrypt(456134417));
        try
        {
            if (this.listener.IsListening)
                this.listener.Stop();
        }
        catch (Exception ex)
        {
            if (Debugger.IsAttached)
                Console.WriteLine(ex.Message);
        }
        try
        {
            this.listener.Close();
        }
        catch (Exception ex)
        {
            if (Debugger.IsAttached)
                Console.WriteLine(ex.Message);
        }
        try
        {
            HttpBridge.releaseTimer.Dispose();
        }
        catch
        {
        }
        try
        {
            this.keepAliveTimer.Dispose();
        }
        catch
        {
        }
    }
    /// <summary>
    /// Replaces any earlier listener with a new one on listenerPrefix; Start throws
    /// HttpListenerException if the prefix can't be registered, which TryStartListener inspects.
    /// Only one idle mechanism is armed: the keep-alive timer in keep-alive mode, otherwise the
    /// static release timer.
    /// </summary>
    private void StartListener()
    {
        this.listener = new HttpListener();
        this.listener.Prefixes.Add(HttpBridge.listenerPrefix);
        this.listener.Start();
        if (AppState.KeepAliveMode)
        {
            this.StartKeepAliveTimer();
        }
        else
        {
            HttpBridge.StartReleaseTimer();
        }
    }
    /// <summary>
    /// Returns true only if the listener started, either at once or after the elevated helper ran;
    /// every failure is logged rather than thrown. The local prefix is used only to build log text.
    /// </summary>
    internal bool TryStartListener()
    {
        bool result = false;
        string prefix = StringDecryptor.Decrypt(456134433) + ConfigPaths.Port;
        try
        {
            this.StartListener();
            result = true;
        }
        catch (HttpListenerException ex)
        {
            // HttpListenerException.ErrorCode carries the Windows error code; 5 is access denied,
            // the one case where the helper is run with the prefix and the current user's domain
            // and name before a single retry.
            if (ex.ErrorCode == 5)
            {
                try
                {
                    ServiceElevation.RunElevatedHelper(HttpBridge.listenerPrefix);
                    this.StartListener();
                    result = true;
                }
                catch (Exception ex2)
                {
                    Logger.Error(StringDecryptor.Decrypt(456134455) + prefix + StringDecryptor.Decrypt(456134485) + ex2.Message);
                    Logger.Error(StringDecryptor.Decrypt(456134494) + prefix);
                }
            }
            else
            {
                // 183 is the Windows "already exists" code; when EnvironmentInfo reports the
                // service running, this is logged as info plus a warning instead of an error.
                if (ex.ErrorCode == 183)
                {
                    if (EnvironmentInfo.IsServiceRunning())
                    {
                        Logger.Info(StringDecryptor.Decrypt(456134517) + AppState.Current.ServiceName + StringDecryptor.Decrypt(456134311));
                        Logger.Warning(StringDecryptor.Decrypt(456134314));
                    }
                    else
                    {
                        Logger.Error(StringDecryptor.Decrypt(456134494) + prefix + StringDecryptor.Decrypt(456134391) + ex.ErrorCode + StringDecryptor.Decrypt(456134485) + ex.Message);
                    }
                }
                else
                {
                    Logger.Error(StringDecryptor.Decrypt(456134494) + prefix + StringDecryptor.Decrypt(456134391) + ex.ErrorCode + StringDecryptor.Decrypt(456134485) + ex.Message);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(StringDecryptor.Decrypt(456134494) + prefix + StringDecryptor.Decrypt(456134485) + ex.Message);
        }
        if (result == true)
            Logger.Info(prefix + StringDecryptor.Decrypt(456134147) + HttpBridge.listenerPrefix);
        // The accept loop runs on a pool thread, so this method returns the start result without
        // waiting for requests.
        ThreadPool.QueueUserWorkItem(this.ListenLoop);
        return result;
    }
    /// <summary>
    /// Same pipeline as HandleContext, but for a Request not taken from HttpListener: every
    /// SendResult and WriteResponse call gets a null response, so the envelope or text comes back
    /// as the return value. Errors are also returned, as an error envelope or, if building that
    /// fails, as a plain message.
    /// </summary>
    internal string ProcessRequest(Request request)
    {
        try
        {
            // Requests of every method except the one routed to CommandHandler wait up to about
            // 2.4 s for suspension to end; if it hasn't ended they proceed anyway.
            if (AppState.IsSuspended && request.Method != StringDecryptor.Decrypt(456134185))
                WaitWhileSuspended();
            // Session lookup uses whichever argument isn't null: here the Request, in
            // HandleContext the HttpListenerRequest.
            ClientSession connectionProps = ClientSession.GetOrCreate(null, request);
            XElement xElemCommand = null;
            // Requests with this method are answered from the path and query: a string result is
            // returned as text, no element or an element with a different name is returned as
            // envelope content, and only an element with one specific name continues as a command.
            if (request.Method == StringDecryptor.Decrypt(456134185))
            {
                object result = CommandHandler.HandleRequest(request.PathAndQuery, connectionProps);
                string str = result as string;
                if (str != null)
                    return this.WriteResponse(null, str, StringDecryptor.Decrypt(456134029));
                xElemCommand = result as XElement;
                if (xElemCommand == null || xElemCommand.Name != StringDecryptor.Decrypt(456194488))
                    return this.SendResult(null, null, xElemCommand);
            }
            else
            {
                // Other methods carry an XML command in the body; ReadCommand turns any parse
                // failure into ClientInvalidPostFormat.
                xElemCommand = this.ReadCommand(null, request);
                // A root element with this name only sets the version: Command.ApplyVersion reads
                // it, the session's defVer then takes ConfigPaths.DefaultVersion, and okElement is
                // returned without touching the device.
                if (xElemCommand.Name == StringDecryptor.Decrypt(456134195))
                {
                    Command.ApplyVersion(xElemCommand);
                    connectionProps.GetSettings().defVer = ConfigPaths.DefaultVersion;
                    return this.SendResult(null, null, this.okElement);
                }
            }
            Command commandObj = Command.Parse(xElemCommand);
            // Portable mode keeps a per-request trace of the command, the request body and the
            // response.
            if (EnvironmentInfo.IsPortable())
                Logging.Trace.LogCommand(commandObj.Describe());
            string reqRes = this.ExecuteCommand(commandObj, connectionProps);
            // Commands flagged as without answer get okElement; all others get BuildAnswer applied
            // to the device answer, which is null for raw writes.
            if (!commandObj.IsWithoutAnswer())
            {
                return this.SendResult(null, null, commandObj.BuildAnswer(reqRes));
            }
            else
                return this.SendResult(null, null, this.okElement);
        }
        catch (ProtocolException ex)
        {
            // A ProtocolException already carries its kind and parameters, so it is sent as the
            // error part with no content.
            try
            {
                return this.SendResult(null, ex, (XElement)null);
            }
            catch (Exception ex2)
            {
                Logger.Error(StringDecryptor.Decrypt(456134214) + ex2.Message);
                return StringDecryptor.Decrypt(456134214) + ex2.Message;
            }
        }
        catch (Exception ex)
        {
            // Any other exception becomes a ServUndefined ProtocolException, with
            // SocketHelper.GetDetails of the exception as content.
            try
            {
                return this.SendResult(null, new ProtocolException(ErrorCode2.ServUndefined, ex, StringDecryptor.Decrypt(456134247)), new XElement(StringDecryptor.Decrypt(456134268), SocketHelper.GetDetails(ex)));
            }
            catch (Exception ex2)
            {
                Logger.Error(StringDecryptor.Decrypt(456134214) + ex2.Message);
                return StringDecryptor.Decrypt(456134214) + ex2.Message;
            }
        }
    }
    /// <summary>
    /// Pool callback for one HttpListenerContext queued by ListenLoop; state must be that context.
    /// The envelope is written to the response, which is closed in finally, so each connection ends
    /// after one answer, as WriteResponse also turns keep-alive off.
    /// </summary>
    private void HandleContext(object state)
    {
        HttpListenerContext context = state as HttpListenerContext;
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        // In portable mode the trace is cleared at the start of each request unless the path
        // contains a given segment, so such requests add to the previous trace.
        if (!request.Url.LocalPath.Contains(StringDecryptor.Decrypt(456131791)) && EnvironmentInfo.IsPortable())
        {
            Logging.Trace.Reset();
        }
        try
        {
            if (AppState.IsSuspended && request.HttpMethod != StringDecryptor.Decrypt(456134185))
                WaitWhileSuspended();
            ClientSession connectionProps = ClientSession.GetOrCreate(request, null);
            XElement xElemCommand = null;
            if (request.HttpMethod == StringDecryptor.Decrypt(456134185))
            {
                object result = CommandHandler.HandleRequest(request.Url.PathAndQuery, connectionProps);
                // A null handler result is answered with an envelope that has only the status
                // attribute, no error and no content.
                if (result == null)
                {
                    this.SendResult(response, null, (XElement)null);
                    return;
                }
                string str = result as string;
                if (str != null)
                {
                    WriteResponse(response, str, StringDecryptor.Decrypt(456134029));
                    return;
                }
                xElemCommand = result as XElement;
                if (xElemCommand == null || xElemCommand.Name != StringDecryptor.Decrypt(456194488))
                {
                    this.SendResult(response, null, xElemCommand);
                    return;
                }
            }
            else
            {
                xElemCommand = this.ReadCommand(request, null);
                if (xElemCommand.Name == StringDecryptor.Decrypt(456134195))
                {
                    Command.ApplyVersion(xElemCommand);
                    connectionProps.GetSettings().defVer = ConfigPaths.DefaultVersion;
                    this.SendResult(response, null, this.okElement);
                    return;
                }
            }
            Command commandObj = Command.Parse(xElemCommand);
            if (EnvironmentInfo.IsPortable())
                Logging.Trace.LogCommand(commandObj.Describe());
            string answer = this.ExecuteCommand(commandObj, connectionProps);
            if (!commandObj.IsWithoutAnswer())
            {
                this.SendResult(response, null, commandObj.BuildAnswer(answer));
            }
            else
            {
                this.SendResult(response, null, this.okElement);
            }
        }
        catch (ProtocolException ex)
        {
            try
            {
                this.SendResult(response, ex, (XElement)null);
            }
            catch (Exception ex2)
            {
                Logger.Error(StringDecryptor.Decrypt(456134214) + ex2.Message);
            }
            return;
        }
        catch (Exception ex)
        {
            try
            {
                this.SendResult(response, new ProtocolException(ErrorCode2.ServUndefined, ex, StringDecryptor.Decrypt(456134247)), new XElement(StringDecryptor.Decrypt(456134268), SocketHelper.GetDetails(ex)));
            }
            catch (Exception ex2)
            {
                Logger.Error(StringDecryptor.Decrypt(456134214) + ex2.Message);
            }
        }
        finally
        {
            // Close runs after normal and error replies alike; any exception from it is ignored so
            // the pool thread ends normally.
            try { response.Close(); }
            catch { }
        }
    }
    /// <summary>
    /// Polls AppState.IsSuspended every 40 ms for at most 60 rounds, so the caller waits at most
    /// about 2.4 s (60 × 40 ms); it returns early once suspension ends and returns without error if
    /// it never does.
    /// </summary>
    private static void WaitWhileSuspended()
    {
        Logger.Warning(StringDecryptor.Decrypt(456134045) + ConfigPaths.Timestamp() + StringDecryptor.Decrypt(456184049));
        for (int i = 0; i < 60; i++)
        {
            Thread.Sleep(40);
            if (!AppState.IsSuspended)
            {
                Logger.Info(StringDecryptor.Decrypt(456134092));
                break;
            }
        }
    }
    /// <summary>
    /// Exactly one source is read: the HTTP body stream when request is null, otherwise
    /// request.Body.
    /// </summary>
    private XElement ReadCommand(HttpListenerRequest httpRequest, Request request)
    {
        try
        {
            string body;
            if (request == null)
            {
                StreamReader reader = new StreamReader(httpRequest.InputStream);
                body = reader.ReadToEnd();
            }
            else
                body = request.Body;
            if (EnvironmentInfo.IsPortable())
                Logging.Trace.LogRequest(body);
            // DTDs are prohibited and no resolver is set, so a body with a DOCTYPE fails to load;
            // whitespace-only text is dropped. Any failure, including an empty body, surfaces as
            // ClientInvalidPostFormat.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(body), settings))
                return XElement.Load(xmlReader, LoadOptions.None);
        }
        catch (Exception ex)
        {
            throw new ProtocolException(ErrorCode2.ClientInvalidPostFormat, ex, StringDecryptor.Decrypt(456134116));
        }
    }
    /// <summary>
    /// With a null response the text is returned unchanged, which is how ProcessRequest gets its
    /// result. Otherwise the text is written as UTF-8 with status 200 and a length equal to the
    /// byte count (for example "é" counts as 2 bytes, not 1 character), and a fixed string is
    /// returned.
    /// </summary>
    private string WriteResponse(HttpListenerResponse response, string text, string contentType)
    {
        if (response == null)
            return text;
        response.Headers.Add(StringDecryptor.Decrypt(456133899), StringDecryptor.Decrypt(456184739));
        byte[] obj = Encoding.UTF8.GetBytes(text);
        response.StatusCode = (int)HttpStatusCode.OK;
        // The connection is closed after this single response.
        response.KeepAlive = false;
        response.ContentLength64 = obj.Length;
        response.ContentEncoding = Encoding.UTF8;
        response.ContentType = contentType;
        Stream output = response.OutputStream;
        try
        {
            output.Write(obj, 0, obj.Length);
        }
        catch (Exception ex)
        {
            // After a failed write the error is logged, the content type is switched to another
            // value and the same bytes are written once more; a second failure is ignored.
            Logger.Error(StringDecryptor.Decrypt(456133941) + ex.Message);
            try
            {
                response.ContentType = StringDecryptor.Decrypt(456133961);
                output.Write(obj, 0, obj.Length);
            }
            catch
            {
            }
        }
        return StringDecryptor.Decrypt(456166036);
    }
    /// <summary>
    /// Wraps one element in an array; a null element adds nothing, because LINQ to XML skips null
    /// content.
    /// </summary>
    private string SendResult(HttpListenerResponse response, ProtocolException error, XElement content)
    {
        return SendResult(response, error, new XElement[] { content });
    }
    /// <summary>
    /// The envelope is a root element whose attribute holds the numeric error kind, or a fixed
    /// value when error is null, then an optional error element, then the content. Only for
    /// FPException does the error element also get three attributes, the two byte parameters and
    /// the int one, each formatted with the same format string; the message is escaped by
    /// SocketHelper.Escape before it is placed in a child element.
    /// </summary>
    private string SendResult(HttpListenerResponse response, ProtocolException error, IEnumerable<XElement> content)
    {
        XElement xElem = ((error == null) ? null : new XElement(StringDecryptor.Decrypt(456134001), new object[]
        {
            new XAttribute(StringDecryptor.Decrypt(456134011), StringDecryptor.Decrypt(456133768)),
            new XAttribute(StringDecryptor.Decrypt(456167410), error.GetErrorKind()),
            (error.GetErrorKind() == ErrorCode2.FPException) ? new XAttribute[]
            {
                new XAttribute(StringDecryptor.Decrypt(456133789), error.GetFirstParam().ToString(StringDecryptor.Decrypt(456195960))),
                new XAttribute(StringDecryptor.Decrypt(456133792), error.GetSecondParam().ToString(StringDecryptor.Decrypt(456195960))),
                new XAttribute(StringDecryptor.Decrypt(456133803), error.GetThirdParam().ToString(StringDecryptor.Decrypt(456195960)))
            } : null,
            new XElement(StringDecryptor.Decrypt(456133824), SocketHelper.Escape(error.Message))
        }));
        string str = new XElement(StringDecryptor.Decrypt(456191341), new object[]
        {
            new XAttribute(StringDecryptor.Decrypt(456133846), (error == null) ? StringDecryptor.Decrypt(456184925) : ("" + (int)error.GetErrorKind())),
            xElem,
            content
        }).ToString();
        if (EnvironmentInfo.IsPortable())
            Logging.Trace.LogResponse(str);
        return this.WriteResponse(response, str, StringDecryptor.Decrypt(456133849));
    }
    /// <summary>
    /// Runs one command on the session's transport and returns null for raw writes, Base64 of the
    /// received bytes for raw reads, an empty string in async mode and the device answer otherwise.
    /// isBusy is set for the whole run and cleared in the outer finally; the release timer skips
    /// sessions while it is set.
    /// </summary>
    private string ExecuteCommand(Command command, ClientSession session)
    {
        try
        {
            // Blocks until the session's previous command has finished before this one claims the
            // session.
            session.WaitForPreviousCommand();
            session.isBusy = true;
            Logger.Info(session + StringDecryptor.Decrypt(456133885) + ConfigPaths.Timestamp());
            string answer = string.Empty;
            try
            {
                // A non-null result is logged as a warning together with this session; any failure
                // becomes ServDisconnectOtherClientErr.
                ClientSession jkill = session.AcquireFromPeer();
                if (jkill != null)
                {
                    Logger.Warning(session + StringDecryptor.Decrypt(456133652) + jkill);
                }
            }
            catch (Exception exceptionJkill)
            {
                throw new ProtocolException(ErrorCode2.ServDisconnectOtherClientErr, exceptionJkill, StringDecryptor.Decrypt(456133665));
            }
            // Simulated commands return a fixed answer without connecting or writing anything.
            if (command.IsSimulated())
            {
                Logger.Info(StringDecryptor.Decrypt(456133717) + command.GetData());
                answer = StringDecryptor.Decrypt(456133730) + '\u0083' + StringDecryptor.Decrypt(456133506);
                Logger.Info(StringDecryptor.Decrypt(456133601) + answer);
                return answer;
            }
            // The transport is disposed by the using block below whatever the outcome.
            ClientTransport access = session.Connect();
            Logger.Info(session + StringDecryptor.Decrypt(456133630) + command.GetName() + StringDecryptor.Decrypt(456192414) + session.GetSettings());
            string commandData = command.GetData();
            // commandCounter goes up once per non-simulated command and appears only in this log
            // line.
            Logger.Info(session + StringDecryptor.Decrypt(456133398) + commandData + StringDecryptor.Decrypt(456133423) + (HttpBridge.commandCounter = HttpBridge.commandCounter + 1));
            using (access)
            {
                // An empty command is rejected before the write lock is taken.
                if (commandData.Length == 0)
                    throw new ProtocolException(ErrorCode2.ClientArgValueWrongFormat, null, StringDecryptor.Decrypt(456133445));
                try
                {
                    // Waits at most 1000 ms for the session's write lock; if another writer still
                    // holds it, the command fails with ServDisconnectOtherClientErr instead of
                    // blocking.
                    if (Monitor.TryEnter(session.writeLock, TimeSpan.FromMilliseconds(1000)))
                    {
                        try
                        {
                            // Attach runs under the lock, before any byte is written or read.
                            access.Attach(session);
                            if (command.IsRawWrite())
                            {
                                byte[] data = null;
                                // When StripRawPrefix returns a positive value, the resulting
                                // commandData is encoded as text with
                                // ClientTransport.TextEncoding; otherwise it is decoded as Base64.
                                if (Command.StripRawPrefix(ref commandData) > 0)
                                {
                                    data = ClientTransport.TextEncoding.GetBytes(commandData);
                                }
                                else
                                {
                                    // Missing padding is restored first by appending (4 - length %
                                    // 4) % 4 '=' characters: length 6 gets 2 and becomes 8, length
                                    // 8 gets 0. Invalid Base64 still throws FormatException, which
                                    // reaches the generic catch below.
                                    data = Convert.FromBase64String(commandData.PadRight(commandData.Length + (4 - commandData.Length % 4) % 4, '='));
                                }
                                access.Port.Write(data, 0, data.Length);
                                Logger.Info(session + StringDecryptor.Decrypt(456133473));
                                // Logs each written byte with the shared format string, padded to
                                // three characters.
                                Logger.Info(string.Concat(data.Select(item => item.ToString(StringDecryptor.Decrypt(456195960)).PadRight(3, ' ')).ToArray()));
                            }
                            else
                            {
                                if (command.IsRawRead())
                                {
                                    // Two headers control the read: the first, if non-empty, must
                                    // be a single terminator character; otherwise the second gives
                                    // the number of bytes to read.
                                    string startReadChar = command.Headers.Where(item => item.GetName() == StringDecryptor.Decrypt(456132917)).FirstOrDefault().GetValue();
                                    string buffSize = command.Headers.Where(item => item.GetName() == StringDecryptor.Decrypt(456132923)).FirstOrDefault().GetValue();
                                    List<byte> returnByteA = new List<byte>();
                                    DateTime lastRead = DateTime.Now;
                                    // One buffer of 1,048,000 bytes; terminator mode reads at most
                                    // 1024 bytes per call, count mode up to the bytes still
                                    // missing.
                                    byte[] buff = new byte[1048000];
                                    try
                                    {
                                        // The port's timeout is saved in ReadTimeoutMs, replaced
                                        // by ReadTimeoutOverride or 12000 ms, and restored in
                                        // finally; the same value also limits the gap since the
                                        // last successful read in the loops below.
                                        access.ReadTimeoutMs = access.Port.ReadTimeout;
                                        access.Port.ReadTimeout = ClientTransport.ReadTimeoutOverride ?? 12000;
                                        if (startReadChar.Length > 0)
                                        {
                                            if (startReadChar.Length > 1)
                                            {
                                                throw new ProtocolException(ErrorCode2.ClientArgValueWrongFormat, null, StringDecryptor.Decrypt(456133491));
                                            }
                                            int lastIndex = 0;
                                            while (true)
                                            {
                                                // Time is measured from the last read that returned
                                                // data, not from the start, so a device that keeps
                                                // sending never times out here; with the default, 12
                                                // s of silence raises TimeoutException, which
                                                // becomes an FPException below.
                                                if ((DateTime.Now - lastRead).TotalMilliseconds > access.Port.ReadTimeout)
                                                {
                                                    throw new System.TimeoutException((DateTime.Now - lastRead).TotalSeconds + StringDecryptor.Decrypt(456133264));
                                                }
                                                int read = access.Port.Read(buff, 0, 1024);

                                                if (read > 0)
                                                {
                                                    session.SetLastAccess(DateTime.Now);
                                                    lastRead = DateTime.Now;
                                                    IEnumerable<byte> received = buff.Take(read);
                                                    returnByteA.AddRange(received);
                                                    if (read % 2 == 0)
                                                        Logger.Info(StringDecryptor.Decrypt(456133302) + read + StringDecryptor.Decrypt(456133311) + returnByteA.Count);

                                                    // Because this chunk contains the character, its
                                                    // last occurrence in the whole list lies in this
                                                    // chunk; bytes after it are cut off later, so data
                                                    // read past the terminator is dropped.
                                                    if (received.Contains((byte)startReadChar[0]))
                                                    {
                                                        lastIndex = returnByteA.LastIndexOf((byte)startReadChar[0]);
                                                        // For '@' the terminator is accepted only if
                                                        // DefaultFlags sits 4 bytes before it. For example,
                                                        // a terminator at index 9 needs the marker at index
                                                        // 5; otherwise reading continues.
                                                        if (startReadChar[0] == '@')
                                                        {
                                                            if (returnByteA.Count < 5 || lastIndex < 4 || returnByteA[lastIndex + 1 - 5] != ClientTransport.DefaultFlags)
                                                            {
                                                                continue;
                                                            }
                                                            else
                                                            {
                                                                returnByteA = returnByteA.Take(lastIndex + 1).ToList();
                                                                break;
                                                            }
                                                        }
                                                        else
                                                            break;
                                                    }
                                                }
                                            }
                                            // Keeps bytes up to and including the terminator; for
                                            // example a terminator at index 9 of 14 received bytes
                                            // leaves 10 bytes.
                                            returnByteA = returnByteA.Take(lastIndex + 1).ToList();
                                        }
                                        else
                                        {
                                            decimal buffInt = 0;
                                            // The count is parsed as a decimal and must not exceed
                                            // int.MaxValue; the cast drops fractions (10.7 reads
                                            // 10 bytes), and a count of zero or less returns an
                                            // empty result at once.
                                            if (!SocketHelper.TryParseDecimal(buffSize, out buffInt) || buffInt > int.MaxValue)
                                            {
                                                throw new ProtocolException(ErrorCode2.ClientArgValueWrongFormat, null, StringDecryptor.Decrypt(456133324));
                                            }

                                            int buffRest = (int)buffInt;

                                            while (returnByteA.Count < buffRest)
                                            {
                                                if ((DateTime.Now - lastRead).TotalMilliseconds > access.Port.ReadTimeout)
                                                {
                                                    throw new System.TimeoutException((DateTime.Now - lastRead).TotalSeconds + StringDecryptor.Decrypt(456133264));
                                                }

                                                // Never asks for more than the bytes still needed,
                                                // so the loop ends with exactly buffRest bytes.
                                                int read = access.Port.Read(buff, 0, Math.Min(buff.Length, buffRest - returnByteA.Count));

                                                if (read > 0)
                                                {
                                                    if (read % 2 == 0)
                                                        Logger.Info(StringDecryptor.Decrypt(456133302) + read + StringDecryptor.Decrypt(456133311) + returnByteA.Count);
                                                    session.SetLastAccess(DateTime.Now);
                                                    lastRead = DateTime.Now;
                                                    returnByteA.AddRange(buff.Take(read));
                                                }
                                            }
                                        }
                                        // The received bytes go back to the caller as Base64.
                                        return Convert.ToBase64String(returnByteA.ToArray());
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            // Restores the saved timeout on every exit, then logs
                                            // the header values and the received bytes as text; a
                                            // failure here is ignored so it can't replace the
                                            // result or the exception.
                                            access.Port.ReadTimeout = access.ReadTimeoutMs;
                                            Logger.Info(session + StringDecryptor.Decrypt(456133366) + startReadChar + StringDecryptor.Decrypt(456133128) + buffSize);
                                            byte[] arr = returnByteA.ToArray();
                                            Logger.Info(StringDecryptor.Decrypt(456195450) + session);
                                            Logger.Info(ClientTransport.TextEncoding.GetString(arr, 0, arr.Length).Replace(StringDecryptor.Decrypt(456195213), StringDecryptor.Decrypt(456133151)));
                                        }
                                        catch { }
                                    }
                                }
                                else
                                {
                                    // In async mode the command is only sent, and answer stays
                                    // empty.
                                    if (access.AsyncMode)
                                    {
                                        access.SendCommand(false, commandData);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            if (command.IsLongOperation())//если е команда за печат на банково
                                            {
                                                access.ReadTimeoutMs = access.Port.ReadTimeout;
                                                // Long operations get ReadTimeoutOverride or 60000
                                                // ms while Send waits; the saved value is put back
                                                // in finally after FlushLog.
                                                access.Port.ReadTimeout = ClientTransport.ReadTimeoutOverride ?? 60000;
                                            }

                                            answer = access.Send(commandData);
                                        }
                                        finally
                                        {
                                            session.FlushLog();
                                            if (command.IsLongOperation())
                                            {
                                                access.Port.ReadTimeout = access.ReadTimeoutMs;
                                            }
                                        }
                                        // With extended logging, after a command that expects no
                                        // answer and is neither a query nor a long operation, or
                                        // whose code is 51, the method waits up to 15000 ms for
                                        // the device to be ready; a failure of that wait is
                                        // ignored.
                                        if (Logger.ExtendedMode)
                                        {
                                            if ((command.IsWithoutAnswer() == true && command.IsQuery() == false && command.IsLongOperation() == false) || command.GetCode() == 51)
                                            {
                                                try
                                                {
                                                    access.WaitReady(15000, false);
                                                }
                                                catch { }
                                            }
                                        }
                                        return answer;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // This finally belongs to the branch where TryEnter succeeded, so the
                            // lock is released only when it was taken.
                            Monitor.Exit(session.writeLock);
                        }
                    }
                    else
                    {
                        Logger.Warning(session + StringDecryptor.Decrypt(456133164));
                        throw new ProtocolException(ErrorCode2.ServDisconnectOtherClientErr, null, StringDecryptor.Decrypt(456133193));
                    }
                }
                catch (FiscalException ex)
                {
                    // Device errors become FPException: for codes below 256, bytes 2 and 3 of the
                    // last answer become the first two parameters (left 0 if the answer is
                    // shorter), the code is the third, and the message lists every answer byte.
                    byte firstByte = 0;
                    byte secondByte = 0;
                    try
                    {
                        if (ex.Code < 256)
                        {
                            firstByte = access.LastAnswer[2];
                            secondByte = access.LastAnswer[3];
                        }
                    }
                    catch { }
                    var fpError = new ProtocolException(ErrorCode2.FPException, ex, StringDecryptor.Decrypt(456133237) + string.Join(StringDecryptor.Decrypt(456184942), access.LastAnswer.Select(item => item.ToString(StringDecryptor.Decrypt(456195960))).ToArray()));
                    fpError.SetFirstParam(firstByte);
                    fpError.SetSecondParam(secondByte);
                    fpError.SetThirdParam(ex.Code);
                    throw fpError;
                }
                catch (System.TimeoutException ex)
                {
                    // Timeouts, like I/O errors below, are reported as FPException with both bytes
                    // 0 and a fixed third parameter, so SendResult emits the same three attributes
                    // for them.
                    var timeoutError = new ProtocolException(ErrorCode2.FPException, ex, StringDecryptor.Decrypt(456133240));
                    timeoutError.SetFirstParam(0);
                    timeoutError.SetSecondParam(0);
                    timeoutError.SetThirdParam(258);
                    throw timeoutError;
                }
                catch (IOException ex)
                {
                    var ioError = new ProtocolException(ErrorCode2.FPException, ex, StringDecryptor.Decrypt(456133046));
                    ioError.SetFirstParam(0);
                    ioError.SetSecondParam(0);
                    ioError.SetThirdParam(271);
                    throw ioError;
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged with type, message, stack trace and details and
                    // rethrown; ProtocolExceptions raised inside the lock also pass through here
                    // and keep their own kind in the callers, while the rest become ServUndefined.
                    Logger.Warning(StringDecryptor.Decrypt(456133082) + ex.GetType() + ConfigPaths.NewLine + StringDecryptor.Decrypt(456133101) + ex.Message + ConfigPaths.NewLine + StringDecryptor.Decrypt(456133104) + SocketHelper.GetStackTrace(ex) + ConfigPaths.NewLine + StringDecryptor.Decrypt(456132869) + SocketHelper.GetDetails(ex));
                    throw ex;
                }
            }
            // Reached after a raw write, so such commands answer null.
            return null;
        }
        finally
        {
            // Cleared on every exit so later work and the release timer see the session as free
            // again.
            session.isBusy = false;
            Logger.Info(session + StringDecryptor.Decrypt(456132873) + ConfigPaths.Timestamp() + ConfigPaths.NewLine);
        }
    }
    /// <summary>
    /// Arms the static release timer: first check after 6000 ms, then every ReleaseCOMChecInterval
    /// seconds. When EnvironmentInfo reports the registry marker, the inactivity limit is first set
    /// to 3 seconds; a failure of that check is ignored.
    /// </summary>
    public static void StartReleaseTimer()
    {
        try
        {
            if (EnvironmentInfo.HasRegistryMarker())
                global::ZFPlabTranslator.Server.FPSettings.ReleaseCOMInactiveTimeOut = 3;
        }
        catch
        {
        }
        releaseTimer = new Timer(new TimerCallback(delegate (object state)
        {
            // Any exception in a tick is swallowed, so the timer keeps firing on its next period.
            try
            {
                // Iterates over a snapshot, so sessions added or removed meanwhile don't disturb
                // the loop.
                foreach (ClientSession connectionProps in ClientSession.Sessions.ToArray())
                {
                    // TCP sessions and sessions marked to keep their port open are never released
                    // here.
                    if (!connectionProps.GetSettings().tcp && !connectionProps.GetSettings().keepPortOpenAlways)
                    {
                        TimeSpan span = DateTime.Now - connectionProps.GetLastAccess();
                        // A session is released when it has been idle longer than the limit, is
                        // connected and isn't busy; with a limit of 3 s, a session last used 5 s
                        // ago is disconnected and one used 2 s ago is kept.
                        if (span.TotalSeconds > global::ZFPlabTranslator.Server.FPSettings.ReleaseCOMInactiveTimeOut && connectionProps.IsConnected() && connectionProps.isBusy == false)
                        {
                            try
                            {
                                // isBusy is held while disconnecting and cleared in finally; last
                                // access is reset so the session starts a fresh idle period.
                                connectionProps.isBusy = true;
                                Logger.Info(connectionProps + StringDecryptor.Decrypt(456132943) + (DateTime.Now - connectionProps.GetLastAccess()).TotalSeconds + StringDecryptor.Decrypt(456132976));
                                connectionProps.SetLastAccess(DateTime.Now);
                                connectionProps.Disconnect();
                            }
                            finally
                            {
                                connectionProps.isBusy = false;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        ), null, 6000, global::ZFPlabTranslator.Server.FPSettings.ReleaseCOMChecInterval * 1000);
    }
    /// <summary>
    /// Static, shared by all instances; shown in ExecuteCommand's command log line.
    /// </summary>
    private static int commandCounter = 0;
    private Timer keepAliveTimer;
    /// <summary>
    /// Armed in keep-alive mode instead of the release timer; first fires 25000 ms after start,
    /// then every 25000 ms.
    /// </summary>
    private void StartKeepAliveTimer()
    {
        int interval = 25000;
        this.keepAliveTimer = new Timer(new TimerCallback(delegate (object state)
        {
        }), null, interval, interval);
    }
    /// <summary>
    /// Blocks in GetContext for each incoming request and hands the context to HandleContext on
    /// another pool thread, so a slow command doesn't delay accepting the next request. Exceptions,
    /// such as those GetContext throws once the listener is stopped, are logged, and the loop ends
    /// when IsListening turns false.
    /// </summary>
    private void ListenLoop(object state)
    {
        while (this.listener.IsListening)
        {
            try
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.HandleContext), this.listener.GetContext());
            }
            catch (Exception ex)
            {
                Logger.Info(StringDecryptor.Decrypt(456132902) + ex.Message);
            }
        }
    }
}
