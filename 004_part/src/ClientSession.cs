/*
 * Manages one session per client key for the server. It finds or creates sessions from incoming
 * HTTP requests, keeps them in a shared static list, and opens a serial or TCP transport to the
 * endpoint described by each session's FPSettings, which is either a COM port or an IP and port.
 * Connect reuses an open transport when the settings are unchanged. Otherwise it closes the
 * transport and builds a new one, running a byte handshake and an optional password exchange on
 * TCP. AcquireFromPeer and WaitForPreviousCommand coordinate sessions that share one connection,
 * using processLock, writeLock, isBusy and last-access times. Every new transport gets
 * OnTransportData as its frame handler, which writes hex and text dumps of frames to the logger.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Linq;
using System.Threading;
using ZFPlabTranslator.Server;


/// <summary>
/// Instances come only from GetOrCreate, since the constructor is private. Each session is
/// identified by its ClientKey, and FindByKey returns the first match, so the list holds one
/// session per key.
/// </summary>
public sealed class ClientSession
{
    #region Поля

    private IPEndPoint remoteEndPoint;
    private ClientTransport transport;
    /// <summary>
    /// Polled by WaitForPreviousCommand and read by AcquireFromPeer from other threads. It is
    /// volatile so those loops see updates without taking a lock.
    /// </summary>
    internal volatile bool isBusy;

    private string clientKey;
    private string cookie;
    private string alias;

    private FPSettings settings;

    private DateTime lastAccess;

    /// <summary>
    /// writeLock and processLock are probed by AcquireFromPeer on another session with TryEnter.
    /// Code that holds them while using the transport makes peers wait or fail.
    /// </summary>
    internal object writeLock = new object();
    internal object processLock = new object();
    private StringBuilder log = new StringBuilder();
    private object logSync = new object();

    /// <summary>
    /// Shared by every session. Every reader here enumerates a ToArray snapshot, so iteration is
    /// not disturbed by concurrent adds.
    /// </summary>
    internal static IList<ClientSession> Sessions = new SynchronizedCollection<ClientSession>();
    private static readonly object sessionsSync = new object();
    /// <summary>
    /// One-byte message sent as the TCP handshake, sent again after the password, and sent as the
    /// keep-alive.
    /// </summary>
    private static byte[] handshake = new byte[] { 9 };

    #endregion

    /// <summary>
    /// Each session starts with fresh settings that point back to it. Its last-access time is set
    /// to now, which AcquireFromPeer later compares against.
    /// </summary>
    private ClientSession()
    {
        FPSettings initial = new FPSettings();
        initial.session = this;
        this.SetSettings(initial);
        this.SetLastAccess(DateTime.Now);
    }

    #region Настройки


    /// <summary>
    /// Содержит клиентский IP для доступа из ZFPlab к фабрике
    /// </summary>
    public string ClientKey()
    {
        //this may be called when stack ends due to exception
        //do not throw exceptions here !
        return clientKey;
    }
    /// <summary>
    /// Содержит клиентский IP для доступа из ZFPlab к фабрике
    /// </summary>
    public void ClientKey(string value)
    {
        clientKey = value;
    }

    /// <summary>
    /// Содержит клиентский ID-cookies для доступа из ZFPlab к фабрике
    /// </summary>
    public string Cookie()
    {
        return cookie;
    }

    /// <summary>
    /// Содержит клиентский ID-cookies для доступа из ZFPlab к фабрике
    /// </summary>
    public void Cookie(string value)
    {
        cookie = value;
    }


    /// <summary>
    /// Содержит клиентский GUID для доступа из ZFPlab к фабрике (если передан)
    /// </summary>
    public string Alias()
    {
        return alias;
    }

    /// <summary>
    /// Содержит клиентский GUID для доступа из ZFPlab к фабрике (если передан)
    /// </summary>
    public void Alias(string value)
    {
        alias = value;
    }
    #endregion



    /// <summary>
    /// Возвращает или задает настройки FP клиента
    /// </summary>
    internal FPSettings GetSettings()
    {
        return settings;
    }

    /// <summary>
    /// Возвращает или задает настройки FP клиента
    /// </summary>
    internal void SetSettings(FPSettings value)
    {
        settings = value;
    }



    /// <summary>
    /// Чтение времени последнего обращения клиента
    /// </summary>
    internal DateTime GetLastAccess()
    {
        return lastAccess;
    }

    /// <summary>
    /// Запись времени последнего обращения клиента
    /// </summary>
    internal void SetLastAccess(DateTime value)
    {
        lastAccess = value;
    }


    /// <summary>
    /// Goes straight to the shared Logger; the per-session log builder is not touched here.
    /// </summary>
    private void WriteLog(string text)
    {
        Logger.Info(text);
    }

    /// <summary>
    /// Чтение содержимого лога этого клиента
    /// </summary>
    internal string GetLog()
    {
        return log.ToString();
    }

    /// <summary>
    /// Определяет, подключен ли текущий клинет
    /// </summary>
    internal bool IsConnected()
    {
        // Only checks that a transport and its Port exist, not that the port is open. Connect
        // checks IsOpen separately before reusing a transport.
        return transport != null && transport.Port != null;
    }


    public override string ToString()
    {

        if (this.ClientKey() == null)
            return "<null>";
        switch (this.ClientKey())
        {
            case "127.0.0.1":
                return string.Empty;
            case "0.0.1.0":
                return "оператора";
            case "0.0.2.0":
                return "начальника улиц.";
            case "0.0.3.0":
                return "Наладчика";
            case "0.0.1.1":
                return "начальника улиц.";
            case "0.0.1.9":
                return "ZPL_Client: наладчик системы";
            case "0.0.2.1":
                return "ZPL_Client: начальник уч. 1";
            case "0.0.2.2":
                return "ZPL_Client: начальник уч. 1";
            case "0.0.2.3":
                return "ZPL_Client: нач. участка игнорирует статус принтера";
            case "0.0.2.4":
                return "ZPL_Client: нач. участка ждет завершения тек. операции";
            case "0.0.2.5":
                return "ZPL_Client: нач. участка сообщает о принудительной остановке участка";
            case "0.0.3.1":
                return "ZPL_Client: кнопка прервать тестовую печать";
            case "0.0.5.1":
                return "ZPL_Client: задача прервана попыткой другого поток задачу продолжить";
            case "0.0.6.1":
                return "ZPL_Client: формируем последовательность файлов на печать";
            case "0.0.6.3":
                return "ZPL_Client: отправляем временный файл";
            case "0.0.6.4":
                return "ZPL_Client: отправляем временный файл с ^MMT обратной печати";
            case "0.0.6.9":
                return "ZPL_Client: тестовая печать";
            case "0.0.6.2":
                return "ZPL_Client: начальник уч. 1";
            case "0.0.9.0":
                return "ZPL_Client: ищем Honeywell: ищем...";
            case "0.0.9.1":
                return "ZPL_Client: ищем Honeywell: 5 секунд после подключения";
            case "0.0.9.9":
                return "ZPL_Client: сервис штрихкодов CueCat (Barcode-service)";
            case "0.1.0.1":
                return "Получаем информацию о блуетус-сканере";
            case "0.1.1.1":
                return "Настраиваем блуетус-сканер на режим получения информации о статусе конвежера";
            case "0.1.8.1":
                return "Настраиваем блуетус-сканер на режим Barcode-service";
        }
        return this.ClientKey() + ":  " + "клиент-наладчик";
    }


    #region свертывание сокет-клиентов


    /// <summary>
    /// Requests without a translatorRequest are keyed by remote IP and carry the ZenoTB cookie as
    /// text, or an empty string when that cookie is absent. Translator requests always map to the
    /// loopback key with an empty cookie, and request may then be null.
    /// </summary>
    public static ClientSession GetOrCreate(HttpListenerRequest request, Request translatorRequest)
    {
        string key = string.Empty;
        string cookieValue = string.Empty;

        if (translatorRequest == null)
        {
            key = request.RemoteEndPoint.Address.ToString();
            cookieValue = request.Cookies["ZenoTB"] == null ? string.Empty : request.Cookies["ZenoTB"].ToString();
        }
        else
            key = "127.0.0.1";

        // An unspecified address is folded into the loopback key, so both share one session.
        if (key == "0.0.0.0")
            key = "127.0.0.1";

        ClientSession session = FindByKey(key);
        if (session == null)
        {
            ClientSession created = new ClientSession();
            // remoteEndPoint stays null when no HTTP request was given.
            created.remoteEndPoint = request == null ? null : request.RemoteEndPoint;
            created.ClientKey(key);
            created.Cookie(cookieValue);
            // The find and the add are done again under one lock, so two concurrent first
            // requests from the same key share the one session that was added first.
            lock (sessionsSync)
            {
                session = FindByKey(key) ?? created;
                if (session == created)
                    Sessions.Add(session);
            }
        }
        return session;
    }


    /// <summary>
    /// Compares keys with ordinal string equality and returns null when none matches.
    /// </summary>
    public static ClientSession FindByKey(string key)
    {
        return (from x in Sessions.ToArray() where x.ClientKey() == key select x).FirstOrDefault();
    }

    /// <summary>
    /// Two sessions count as sharing a connection when their Initialized and Valid flags agree and
    /// either both use TCP with the same ip and port, or both use serial with port names equal
    /// ignoring case, so COM3 and com3 match.
    /// </summary>
    public bool IsSameConnection(ClientSession other)
    {
        FPSettings theirs = other.GetSettings();
        FPSettings mine = GetSettings();
        bool sameTcp = theirs.tcp && mine.tcp && theirs.ip == mine.ip && theirs.port == mine.port;
        bool sameCom = !theirs.tcp && !mine.tcp && theirs.com.ToLower() == mine.com.ToLower();

        return theirs.Initialized == mine.Initialized && theirs.Valid == mine.Valid && (sameTcp || sameCom);
    }
    /// <summary>
    /// Frees the connection for this session by closing the transport of any other session with the
    /// same connection settings. It returns the last matching peer only if closing that peer's
    /// transport reported true; otherwise it returns null.
    /// </summary>
    internal ClientSession AcquireFromPeer()
    {
        bool dropped = false;
        ClientSession previous = null;
        // With a single session there can be no peer, so the scan is skipped.
        if (Sessions.Count > 1)
        {
            foreach (ClientSession c in Sessions.ToArray())
            {
                if (this == c || !this.IsSameConnection(c))
                    continue;

                if (c.isBusy)
                    Logger.LogDebug(this + " must set existed client (" + c + ") drop flag.");

                DateTime Start = DateTime.Now;

                // Polls every 100 ms while the peer was accessed within the last 2.5 s. The peer's
                // processLock must be free at each check; if it is held, the wait fails at once
                // instead of blocking.
                while ((DateTime.Now - c.GetLastAccess()).TotalMilliseconds < 2500)
                {
                    if (Monitor.TryEnter(c.processLock))
                    {
                        try
                        {
                            Logger.LogDebug(this + ": Entered activ client lock region (" + c + "), client usage: " +
                                  (c.GetSettings().tcp ? c.GetSettings().ip : c.GetSettings().com.ToString()));
                            var delay = DateTime.Now - Start;

                            if (delay.TotalMilliseconds > 6000) //Wait 6 seconds for last command of activ client to complete
                                throw new ProtocolException(ErrorCode2.ServWaitOtherClientCmdProcessingTimeOut, " (" + c + ").");

                            Thread.Sleep(100);
                        }
                        finally
                        {
                            Monitor.Exit(c.processLock);
                        }
                    }
                    else
                        throw new ProtocolException(ErrorCode2.ServWaitOtherClientCmdProcessingTimeOut,
                                     "(akh #1)");
                }

                // Closes the peer's transport only while holding the peer's writeLock, waiting up
                // to 3666 ms for it, so the close cannot interleave with code that holds that
                // lock.
                if (Monitor.TryEnter(c.writeLock, TimeSpan.FromMilliseconds(3666)))
                {
                    try
                    {
                        // dropped is overwritten for each matching peer, so the return value
                        // reflects only the last one processed.
                        dropped = c.CloseTransport();
                        previous = c;
                    }
                    finally
                    {
                        Monitor.Exit(c.writeLock);
                    }
                }
                else
                    throw new ProtocolException(
                        ErrorCode2.ServWaitOtherClientCmdProcessingTimeOut, "(akh #4)");
            }
        }

        if (dropped)
            return previous;
        else
            return null;
    }


    /// <summary>
    /// Blocks the caller while another thread still has this session marked busy, checking every
    /// 150 ms. Once more than 5000 ms have passed since entry it throws, which is after roughly 34
    /// sleeps.
    /// </summary>
    internal void WaitForPreviousCommand()
    {
        DateTime Start = DateTime.Now;

        while (isBusy)
        {
            Logger.LogDebug(this + " must wait other thread to finish last command.");

            if ((DateTime.Now - Start).TotalMilliseconds > 5000) //work timeout for other command is 5 sec 
                throw new ProtocolException(ErrorCode2.ServNewCmdCancelledBecousePreviousOneFromSameClientIsStillProcessing,
                             "(aki #3)");

            Thread.Sleep(150);
        }
    }
    #endregion

    /// <summary>
    /// Returns a transport for the current settings, reusing the open one when possible. Settings
    /// must be initialized, and invalid ones are validated first. Any new transport gets this
    /// session's frame logger attached.
    /// </summary>
    public ClientTransport Connect()
    {
        SetLastAccess(DateTime.Now);
        var fp = this.GetSettings();

        if (!fp.Initialized)
            throw new ProtocolException(ErrorCode2.ClientSettingsNotInitialized, "(akj #5)");

        if (!fp.Valid)
            fp.Validate();

        // Reuse needs unchanged settings, an open port, and either TCP or keepPortOpen. A serial
        // session without keepPortOpen always gets a fresh port.
        if (!fp.Changed && transport != null && transport.Port != null && transport.Port.IsOpen)
        {
            if (fp.tcp || fp.keepPortOpen)
            {
                transport.KeepPortOpen = true;
                return transport;
            }
        }

        // Cleared here so the next call can reuse the transport about to be built.
        fp.Changed = false;

        #region prepare connection

        // For serial, the old transport is closed and a new one is configured from the COM name,
        // baud rate and test flag; KeepPortOpen follows the settings.
        if (!fp.tcp)
        {
            CloseTransport();
            this.transport = new ClientTransport() { TestMode = fp.test, PortName = fp.com, BaudRate = fp.baud };
            this.AttachTransport(transport);

            this.transport.KeepPortOpen = fp.keepPortOpen;

        }
        else
        {
            // Recorded before CloseTransport clears the field, to decide whether to pause before
            // reconnecting.
            bool wasConnected = transport != null && transport.Port != null;

            CloseTransport();
            Logger.Info(this + (wasConnected ? " must wait for connection to socket..." : " can continue for connection to socket..."));
            if (wasConnected) Thread.Sleep(555); //wait 0.55 sec for other client to complete socket connect or do to other thread to close socket

            #region connect soket

            int attempt = 0;
            while (true)
            {
                var sock = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                SocketHelper.SetNoDelay(sock);
                SocketHelper.Connect(sock, fp.ip, fp.port, 6666);
                Logger.Info(this + " socket " + fp.ip + ":" + fp.port);

                // A socket that did not connect falls through past this block to the close and
                // throw below.
                if (sock.Connected)
                {
                    var buf = new byte[5];
                    int answer = 0;

                    if (!SocketHelper.IsConnected(sock))
                    {
                        SocketHelper.Close(sock);
                        throw new ProtocolException(ErrorCode2.ServSockConnectionFailed, "(1345)!");
                    }


                    SocketHelper.DiscardAvailable(sock); //wait for answer
                    SocketHelper.Send(sock, handshake); //send handshake


                    Logger.Info(this + " wait for data service...");
                    // Waits AttemptPauseMs, or 4222 when that is null, for the service's first
                    // reply. If no data arrives, the socket is closed and authentication fails.
                    if (SocketHelper.WaitForData(sock, ClientTransport.AttemptPauseMs ?? 4222) == 0)
                    {
                        SocketHelper.Close(sock);
                        throw new ProtocolException(ErrorCode2.ServTCPAuth, "(2025)!");
                    }


                    // Up to five bytes are read. Only the first is inspected, and its high nibble
                    // decides whether a password must be sent.
                    sock.Receive(buf, buf.Length, SocketFlags.None);
                    Logger.Info(this + " data received: " + buf[0].ToString("X") + " requestAuthUser" + buf[1].ToString("X"));
                    buf[0] = (byte)(buf[0] & 0xF0);
                    // For 0x50, 0x60 or 0x70, the password plus a newline is sent as ASCII,
                    // followed by another handshake byte. The first byte of the next reply then
                    // becomes answer.
                    if (buf[0] == 0x50 || buf[0] == 0x70 || buf[0] == 0x60)
                    {
                        Logger.Info(this + " authorization required");
                        string str = fp.password + '\n';
                        // The password itself is not logged; under a debugger only a masked
                        // placeholder line is written.
                        if (Debugger.IsAttached)
                            Logger.Info(this + " authorization request :[***]");
                        sock.Send(Encoding.ASCII.GetBytes(str));
                        SocketHelper.Send(sock, handshake); //send handshake

                        Logger.Info(this + " wait for service answer...");
                        if (SocketHelper.WaitForData(sock, ClientTransport.AttemptPauseMs ?? 4222) == 0)
                        {
                            SocketHelper.Close(sock);
                            throw new ProtocolException(ErrorCode2.ServTCPAuth, "(2112).");
                        }

                        sock.Receive(buf, buf.Length, SocketFlags.None);
                        answer = buf[0];
                        Logger.Info(this + " auth-services answer: " + answer.ToString("X"));
                    }


                    // The low nibble of answer holds reason bits appended to the message, with
                    // 0x01, 0x02 and 0x04 each adding a text. For example, 0x52 throws "user
                    // incorrect" followed by " wrong login;".
                    var auth_resultstr = string.Empty;

                    if ((answer & 0x0F) > 0)
                    {
                        if ((answer & 0x01) != 0)
                            auth_resultstr += " incorrect login and password;";
                        if ((answer & 0x02) != 0)
                            auth_resultstr += " wrong login;";
                        if ((answer & 0x04) != 0)
                            auth_resultstr += " number of users is limited;";
                    }

                    // Only the high nibble decides the outcome. When no password was requested,
                    // answer is still 0, so the default branch logs an obsolete service and the
                    // connection is kept. 0x60 also continues after logging, while 0x50 and 0x70
                    // close the socket and throw.
                    answer = (byte)(answer & 0xF0);

                    switch (answer)
                    {
                        case 0x40:
                        case 0x41:
                            Logger.Info(this + " connection established.");
                            break;
                        case 0x50:
                            SocketHelper.Close(sock);
                            throw new ProtocolException(ErrorCode2.ServTCPAuth, "user incorrect" + auth_resultstr);
                        case 0x60:
                            Logger.Info(this + " your license is expired." + auth_resultstr);
                            break;
                        case 0x70:
                            SocketHelper.Close(sock);
                            throw new ProtocolException(ErrorCode2.ServTCPAuth, "service error" + auth_resultstr);
                        default:
                            Logger.Info(this + " obsolete service!");
                            break;
                    }


                    // The logged-in socket is wrapped in a new transport that always keeps its
                    // port open.
                    this.transport = new ClientTransport() { TestMode = fp.test, LoggedInSocket = sock };
                    this.AttachTransport(transport);

                    this.transport.KeepPortOpen = true;

                    break;
                }

                // Reached only when the socket is not connected after SocketHelper.Connect.
                SocketHelper.Close(sock);

                if (++attempt >= 1)
                    throw new ProtocolException(ErrorCode2.ServSockConnectionFailed, "(2548).");

                Logger.LogDebug(this + " failed to connect socket attempt" + attempt);
            }

            #endregion
        }

        #endregion //prepare connection

        return transport;
    }


    /// <summary>
    /// Writes the one handshake byte through the current transport's port, so it expects Connect to
    /// have set transport.
    /// </summary>
    internal void SendKeepAlive()
    {
        transport.Port.Write(handshake, 0, 1); //handshake
    }

    public void Disconnect()
    {
        CloseTransport();
    }
    public static void DisconnectAll()
    {
        Logger.LogDebug("Try to close all active client sockets...");

        // This enumerates a copy of the shared list. Errors from each session are swallowed so one
        // failing close does not stop the rest.
        foreach (var session in Sessions.ToArray())
        {
            try
            {
                session.Disconnect();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// unsafe broadcast to all other clients
    /// </summary>
    public void DisconnectOthers()
    {
        // Skips every session whose ClientKey equals this one's, including this session itself.
        // Failures from each disconnect are ignored.
        foreach (var session in Sessions.ToArray())
            if (this.ClientKey() != session.ClientKey())
            {
                try
                {
                    session.Disconnect();
                }
                catch
                {
                }
            }
    }

    //all preconditions must be checked before calling this method!
    private bool CloseTransport()
    {
        // Returns true only when a transport with a non-null Port was disposed and cleared; a
        // transport whose Port is null is left in place and false is returned. KeepPortOpen is
        // cleared before Dispose. Errors from Dispose and from the checks are swallowed, so
        // callers get no exception from this method.
        try
        {
            if (transport != null && transport.Port != null)
            {
                Logger.LogDebug("   Close/drop socket for " + this + "...");
                transport.KeepPortOpen = false;
                try
                {
                    transport.Dispose();
                }
                catch
                {
                }
                transport = null;
                return true;
            }
        }
        catch
        {
        }
        return false;
    }
    #region dysplay logs


    /// <summary>
    /// Writes buffered incoming frames as an opening marker, the hex line and the text line, then
    /// empties both buffers. It does nothing when frame logging is off or no hex is pending.
    /// </summary>
    public void FlushLog()
    {
        if (Logger.LogFrames && pendingHex.Length > 0)
        {
            WriteLog("{ #" + this);
            WriteLog(pendingHex);
            WriteLog("  " + pendingText);

            pendingHex = pendingText = string.Empty;
        }
    }

    private string pendingText = string.Empty;//received text
    private string pendingHex = string.Empty;//received bytes as hex

    /// <summary>
    /// Gives each new transport empty buffers, so leftovers from an earlier transport are not mixed
    /// into its frames.
    /// </summary>
    private void AttachTransport(ClientTransport value)
    {
        pendingText = string.Empty;
        pendingHex = string.Empty;
        value.SetFrameHandler(new ClientTransport.FrameHandler(this.OnTransportData));
    }

    /// <summary>
    /// Acts as the transport's frame handler. Outgoing frames are logged at once and partial
    /// incoming frames are buffered. End frames and complete incoming frames flush the buffer
    /// before the closing marker is logged.
    /// </summary>
    private void OnTransportData(byte[] data, int codePage, FrameArgs kind)
    {
        if (!Logger.LogFrames)
            return;

        try
        {
            string available_hex = string.Empty;
            string available_port_row_strings = string.Empty;

            if (data != null)
            {
                // Bytes are decoded with the given code page, and NULs are dropped for the text
                // line. Each byte becomes uppercase hex without a leading zero, padded to three
                // characters, so bytes 0x0A and 0x41 give "A  41 ". Each character is trimmed and
                // padded the same way.
                var m = Encoding.GetEncoding(codePage);
                var m_str = m.GetString(data, 0, data.Length).Replace("\0", string.Empty);
                available_hex = string.Concat(data.Select(x => x.ToString("X").PadRight(3, ' ')).ToArray());
                available_port_row_strings = string.Concat(m_str.Select(x => x.ToString().Trim().PadRight(3, ' ')).ToArray());
            }

            switch (kind)
            {
                case FrameArgs.out_:
                    WriteLog("{ #" + this);
                    WriteLog(available_hex);
                    break;
                case FrameArgs.in_p:
                    pendingHex += available_hex;
                    pendingText += available_port_row_strings;
                    break;
                case FrameArgs.end:
                    FlushLog();//write everything in queue
                    WriteLog("} #" + this); //write last result
                    WriteLog(available_hex);
                    break;
                case FrameArgs.in_a:
                    FlushLog();
                    WriteLog("} #" + this);
                    WriteLog(available_hex);
                    WriteLog("  " + available_port_row_strings);
                    break;
            }
        }
        catch (Exception)
        {
            // Any error here, such as an unknown code page, is logged and not passed back to the
            // transport.
            Logger.Error("Failed to handle data in log writer");
        }
    }
    #endregion
}
