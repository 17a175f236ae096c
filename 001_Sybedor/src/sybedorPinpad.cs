/*
 * Drives a pinpad over a serial port using framed binary messages: a '>' start byte, a code byte,
 * a status byte, a big-endian 16-bit payload length, the payload and one XOR checksum byte.
 * Callers send through sendCommand, which builds the frame under cmdLock and then blocks on the
 * cmdAnswer monitor until the receive side has copied the reply into cmdBuf. The receive side runs
 * from SerialPort.DataReceived, or from a polling thread on Mono. It appends bytes to rxBuf,
 * resynchronises on '>', and splits complete frames into command replies (code byte 0) and
 * unsolicited events passed to listeners. connect must succeed before any command, because
 * _sendCommand refuses to send while connected is false, and Disconnect wakes any caller still
 * waiting.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;

namespace Sybedor
{
    /// <summary>
    /// Carries the status byte of a reply frame as PPErrors so callers such as sendCommand can
    /// branch on specific codes, for example retrying on DT_PPAD_EDEVICE_BUSY.
    /// </summary>
    public class PinpadException : Exception
    {
        public PPErrors errorCode { get; private set; }        

        /// <summary>
        /// The int is cast straight to PPErrors, so a status value with no named member still gives
        /// an exception carrying that numeric code.
        /// </summary>
        public PinpadException(int nativeCode) : base(Sybedor.Language.GetPinPadError((PPErrors)nativeCode))
        {
            errorCode = (PPErrors)nativeCode;
        }
        public PinpadException(String message, PPErrors code) : base(message)
        {
            errorCode = code;
        }
    }
   
    /// <summary>
    /// Instances are built only through the protected constructors, from an existing SerialPort or
    /// from a port name handed to DTDevice.
    /// </summary>
    public class Pinpad : DTDevice
    {
        /// <summary>
        /// Filled by getDeviceInfo from four little-endian reply bytes, and only when the device
        /// reports application firmware.
        /// </summary>
        public uint serial;
        /// <summary>
        /// First byte of the device info reply; turnOff and restart compare it with the
        /// FIRMWARE_TYPE_ constants to pick a command, and it stays 0 until getDeviceInfo runs.
        /// </summary>
        public int firmwareType;
        public uint rsaFirmwareKeyVersion;
        public uint rsaApplicationKeyVersion;
        public uint rsaKeyKeyVersion;
        /// <summary>
        /// Any non-zero value makes _sendCommand refuse to send and makes commWait abort a pending
        /// wait with TimeoutException.
        /// </summary>
        public int activeSensors;
        /// <summary>
        /// Length of the reply frame most recently copied into cmdBuf by the receive handler; 0
        /// means no reply yet, and it is reset before and after every command.
        /// </summary>
        protected int cmdLen;
        /// <summary>
        /// Count of valid bytes at the start of rxBuf; read and written under lock(rxBuf).
        /// </summary>
        protected int rxLen = 0;

        /// <summary>
        /// Collects payloads of EVENT_BTDATA frames in arrival order.
        /// </summary>
        private List<byte> btReadBuf = new List<byte>();
        /// <summary>
        /// Holds one complete reply frame, header and checksum included, for _sendCommand to read.
        /// </summary>
        protected byte[] cmdBuf = new byte[8192];
        /// <summary>
        /// Receive accumulator; frames are consumed from the front by shifting the remainder down,
        /// so a partial frame stays at offset 0 until the rest arrives.
        /// </summary>
        protected byte[] rxBuf = new byte[8192];

        /// <summary>
        /// Header bytes before the payload: start byte, code, status and two length bytes; a whole
        /// frame is HDR_SIZE_PPAD + payload length + 1 checksum byte.
        /// </summary>
        const int HDR_SIZE_PPAD = 5;
        public const int FIRMWARE_TYPE_FIRMWARE = 0x11;
        public const int FIRMWARE_TYPE_APPLICATION = 0x12;
        public const int FIRMWARE_TYPE_LOADER = 0x13;
        public const int FIRMWARE_TYPE_HSM = 0x30;
        public const int FIRMWARE_TYPE_TEST_LOADER = 0x31;

        /// <summary>
        /// Monitor that the receive handler and Disconnect pulse to wake a caller blocked in
        /// commWait.
        /// </summary>
        object cmdAnswer = new object();

        /// <summary>
        /// Event codes arrive in byte 1 of a frame; any non-zero value there marks an unsolicited
        /// event rather than a command reply.
        /// </summary>
        private const int EVENT_BTDATA = 0x09;
        private const int EVENT_EMV_DATA = 0x0b;
        private const int EVENT_BORICA_DATA = 0x0e;
        private const int EVENT_BORICA_INTERNET_DATA = 0x0f;

        /// <summary>
        /// Raised synchronously on the receive thread for event code 0xa0 while rxBuf is locked, so
        /// a slow listener holds up processing of later frames.
        /// </summary>
        public event PassThroughDataEventHandler onPassThroughData;
        /// <summary>
        /// onBoricaData, onBoricaInternetData and onEMVData are raised on thread pool threads with
        /// a fresh copy of the payload, so their listeners may run concurrently and out of order.
        /// </summary>
        public event PassThroughDataEventHandler onBoricaData;
        public event PassThroughDataEventHandler onBoricaInternetData;
        public event PassThroughDataEventHandler onEMVData;

        public delegate void PassThroughDataEventHandler(byte[] data);
        public delegate void BoricaDataEventHandler(byte[] data);
        public delegate void BoricaInternetDataEventHandler(byte[] data);
        public delegate void EMVDataEventHandler(byte[] data);

        /// <summary>
        /// Values start at 0 in declaration order, DT_SYSINFO_ALL being 0 and DT_SYSINFO_AP_VER 4.
        /// </summary>
        public enum DTSYSINFO 
        {
       	    DT_SYSINFO_ALL,
       	    DT_SYSINFO_HARDWARE_VER,
       	    DT_SYSINFO_ASIC_VER,
       	    DT_SYSINFO_FW_VER,
       	    DT_SYSINFO_AP_VER
        }

        /// <summary>
        /// System info.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct sysInfoEx
        {
            /// <summary>
            /// With Pack = 1, four 16-byte arrays and seventeen uints, the marshalled layout is 132
            /// bytes with no padding: the arrays sit at offsets 0, 16, 32 and 48, and hardware_ver
            /// at 64.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] usip_serial;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ld_name;      /*!< Loader name */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] fw_name;      /*!< Firmware name */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ap_name;      /*!< Application name */
            public uint hardware_ver;   /*!< Hardware version */
            public uint usip_ver;       /*!< USIP Firmware version */
            public uint usip_loader_ver;/*!< USIP Loader version */
            public uint usip_hal_ver;   /*!< USIP HAL version */
            public uint ld_ver;         /*!< Loader version */
            public uint fw_ver;         /*!< Firmware version */
            public uint ap_ver;         /*!< Application version */
            public uint pinpad_serial;  /*!< Serial number */
            public uint codesize;       /*!< Code size of the device */
            public uint datasize;       /*!< Data size of the device */
            public uint flashsize;      /*!< FLASH size memory of the device */
            public uint fldatavirt;     /*!< Virtual memory of the device */
            public uint usbadd;         /*!< Rounted value of the device */
            public uint prompts_ver;    /*!< Prompts version */
            public uint pkfa_ver;       /*!< PK firmware parameters version */
            public uint pkaa_ver;       /*!< PK agency parameters version */
            public uint pkka_ver;       /*!< PK Sybedor parameters version */
        }
        
        /// <summary>
        /// System info.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct sysInfoEx_
        {
            /// <summary>
            /// Same Pack = 1 rule but a different order, 96 bytes in all: usip_ver at 16,
            /// pinpad_serial at 28, ld_name at 32, ld_ver at 48, fw_name at 52, fw_ver at 68 and
            /// pkka_ver at 92.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] usip_serial;
            public uint usip_ver;    /*!< USIP Firmware version */
            public uint usip_loader_ver;    /*!< USIP Loader version */
            public uint usip_hal_ver;    /*!< USIP HAL version */
            public uint pinpad_serial;/*!< Serial number */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ld_name;/*!< Loader name */
            public uint ld_ver;/*!< Loader version */
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] fw_name;    /*!< Firmware name */
            public uint fw_ver;    /*!< Firmware version */
            public uint hardware_ver;    /*!< Hardware version */
            public uint prompts_ver;/*!< Prompts version */
            public uint emv1_ver; /*!< EMV Parameters version  */
            public uint pkfa_ver;    /*!< PK firmware parameters version */
            public uint pkaa_ver;    /*!< PK agency parameters version */
            public uint pkka_ver;    /*!< PK Sybedor parameters version */
        }
        
         protected Pinpad(SerialPort port)
            : base(port)
        {
        }

        protected Pinpad(string portName)
            : base(portName)
        {
        }

        static void ConnectAndExecute(object comPortName, bool keepConnection, Action<Pinpad> onSuccess)
        {
            // Forwards to the generic DTDevice helper with Pinpad as the device type.
            DTDevice.ConnectAndExecute<Pinpad>(comPortName, keepConnection, onSuccess);
        }

        public override void Connect()
        {
            // Opens the link at 115200 baud; connect is virtual so a derived type can choose
            // another rate.
            connect(115200);
        }

        protected virtual void connect(int baudrate)
        {
            // Receive state is reset before the handler is attached, so bytes left from an earlier
            // session cannot be parsed as a frame.
            lock(rxBuf)
            {
                rxLen = 0;
            }

            connected = false;
            // Cleared so identity read in a previous session does not survive a reconnect.
            cpuSerial = null;
            try
            {
                // If configuring the port fails and a port is assigned, it is closed and reopened
                // with 100 ms pauses and configured once more; a second failure propagates to the
                // caller.
                setPort(baudrate, 300, true);
            } catch
            {
                if (com != null)
                {
                    com.Close();
                    System.Threading.Thread.Sleep(100);
                    com.Open();
                    System.Threading.Thread.Sleep(100);
                    setPort(baudrate, 300, true);
                }
            }

            com.DataReceived += com_OnDataReceived;
            // Mono never raises DataReceived, so there the same handler is fed by polling.
            if (Type.GetType("Mono.Runtime") != null)
                new Thread(pollPort) { IsBackground = true }.Start(++pollRound);

            // The device must answer the info request on both passes; on a miss the port is reset
            // if still assigned, the object disconnected and TimeoutException thrown.
            for (int i = 0; i < 2; i++)
            {
                if (!isPresent())
                {
                    if (com != null)
                    {
                        com.Close();
                        System.Threading.Thread.Sleep(100);
                        com.Open();
                        System.Threading.Thread.Sleep(100);
                        setPort(baudrate, 300, true);
                        Disconnect();
                    }
                    throw new TimeoutException("Failed to connect to device");
                }
            }

            // Set only after both probes succeed; isPresent sets it temporarily so its own command
            // can get through.
            connected = true;
        }

        protected static string GetString(byte[] buf)
        {
            return GetString(buf, 0, buf.Length);
        }
        
        /// <summary>
        /// Decodes ASCII up to the first zero byte within the range and trims whitespace; for
        /// example bytes 41 42 00 43 give "AB", and a range with no zero is decoded whole.
        /// </summary>
        public static string GetString(byte[] buf, int offset, int length)
        {
            int len = length;
            for (int i = 0; i < length; i++)
            {
                if (buf[offset + i] == 0)
                {
                    len = i;
                    break;
                }
            }
            return System.Text.Encoding.ASCII.GetString(buf, offset, len).Trim();
        }

        public override void Disconnect()
        {
            Disconnect(false);
        }

        /// <summary>
        /// Optionally asks the device to restart, then stops receiving, closes the port only when
        /// internalCom is set, and wakes any commWait so it fails with "Operation aborted"; every
        /// exception is swallowed.
        /// </summary>
        protected void Disconnect(Boolean restart)
        {
            try
            {
                if (restart)
                {
                    this.restart();
                }

                connected = false;
                if (com != null)
                {
                    com.DataReceived -= com_OnDataReceived;
                    // Invalidates the running Mono polling thread, whose token no longer matches.
                    pollRound++;
                    if (internalCom)
                    {
                        com.Close();
                        com = null;
                    }
                }
                // The pulse comes after connected is set false, so the woken waiter sees the
                // disconnect rather than waiting out its timeout.
                lock (cmdAnswer)
                {
                    Monitor.Pulse(cmdAnswer);
                }
            }
            catch { }
        }

        /// <summary>
        /// Probes with a forced info request under a 300 ms read timeout; connected is set first
        /// because _sendCommand refuses to send otherwise. Success drains stray input and restores
        /// the read timeout, while any failure disconnects and returns false.
        /// </summary>
        private bool isPresent()
        {
            try
            {
                var oldReadTimeout = com.ReadTimeout;
                com.ReadTimeout = 300;
                connected = true;
                getDeviceInfo(true);
                clearReceive();
                com.ReadTimeout = oldReadTimeout;
                return true;
            }
            catch (Exception)
            {
                Disconnect();
            }
            return false;
        }

        /// <summary>
        /// Drops everything pending: the driver buffers, the reply length and the rxBuf contents,
        /// then reads and discards bytes until a 50 ms read times out. ReadTimeout is left at 50,
        /// so a caller needing another value restores it, as isPresent does.
        /// </summary>
        private void clearReceive()
        {
            com.DiscardInBuffer();
            com.DiscardOutBuffer();
            
            lock (cmdLock)
            {
                cmdLen = 0;
            }

            lock (rxBuf)
            {
                rxLen = 0;
            }
            
            try
            {
                com.ReadTimeout = 50;
                while (true)
                {
                    com.ReadByte();
                }
            }
            catch { }
        }

        /// <summary>
        /// Drops every byte before the first '&gt;', or all rxLen bytes when there is none. When at
        /// least four bytes start at that '&gt;' and they begin '&gt;' '&gt;' 0x12, the first
        /// '&gt;' is dropped too. Example: 00 7F 3E 01 00 00 loses two bytes, leaving 3E 01 00 00.
        /// </summary>
        private void CleanIncoming()
        {
            var toRemoveCount = 0;
            for (int i = 0; i < rxLen; i++)
            {
                if (rxBuf[i] == '>')
                {
                    var restLength = rxLen - i;
                    var haveHeader = restLength >= 4;
                    var isPacket = haveHeader && rxBuf[i + 1] == '>' && rxBuf[i + 2] == 0x12;
                    if (!isPacket)
                    {
                        //no header or not packet - remove all until now
                        break;
                    }
                    toRemoveCount++;
                    break;
                }
                toRemoveCount++;
            }

            if (toRemoveCount > 0)
            {
                Array.Copy(rxBuf, toRemoveCount, rxBuf, 0, rxLen - toRemoveCount);
                rxLen -= toRemoveCount;
            }
        }

        /// <summary>
        /// Returns the payload length of the frame at rxBuf[0], or -1 when fewer than five bytes
        /// are buffered, the first byte is not '&gt;', or the frame is still incomplete. Example:
        /// header 3E 00 00 00 03 needs 5 + 3 + 1 = 9 bytes before 3 is returned.
        /// </summary>
        private int GetPacketLength()
        {
            if (rxLen < HDR_SIZE_PPAD)
            {
                return -1;
            }
            //Packet should starts with ">"
            if (rxBuf[0] != '>')
            {
                return -1;
            }

            int len = (rxBuf[3] << 8) | rxBuf[4];
            //Calculate expected message length
            int expectedPacketSize = HDR_SIZE_PPAD + len + 1;

            //Check if not corrupted. Clear if so
            if (len > 2048)
            {
                // A length over 2048 counts as corruption: the start byte is zeroed so the next
                // CleanIncoming discards it and resynchronises on a later '>', and the large
                // length is returned so the caller skips the frame.
                rxBuf[0] = 0;
                return len;
            }
            //Command is not full
            if (rxLen < expectedPacketSize)
            {
                return -1;
            }

            return len;
        }

        /// <summary>
        /// Routes an event payload by its code; the Borica internet check reads rxBuf[1], the same
        /// byte the caller passed as code.
        /// </summary>
        private void ProcessEvent(int code, byte[] packet)
        {
            if (code == EVENT_BORICA_DATA && onBoricaData != null)
            {
                // The lambda reads the event again with ?. because a listener may unsubscribe
                // between the check and the pool thread running.
                System.Threading.ThreadPool.QueueUserWorkItem((object o) =>
                	{
                        onBoricaData?.Invoke(packet);
                    }
                );
            }
        
            if (rxBuf[1] == EVENT_BORICA_INTERNET_DATA && onBoricaInternetData != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem((object o) =>
                	{
                        onBoricaInternetData?.Invoke(packet);
                    }
                );
            }


            // BT data is not raised as an event; it is appended to btReadBuf on the receive
            // thread.
            if (code == EVENT_BTDATA)
            {
                btReadBuf.AddRange(packet);
            }
            
            if (code == 0xa0 && onPassThroughData != null)
            {
                onPassThroughData.Invoke(packet);
            }
                
            if (code == EVENT_EMV_DATA && onEMVData != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem((object o) =>
                	{
                        onEMVData?.Invoke(packet);
                    }
                );
            }
        }

        /// <summary>
        /// Removes length bytes from the front of rxBuf by shifting the rest down; length must not
        /// exceed rxLen.
        /// </summary>
        private void ConsumeData(int length)
        {
            Array.Copy(rxBuf, length, rxBuf, 0, rxLen - length);
            rxLen -= length;
        }
        
        /// <summary>
        /// Reads what the port holds into the free tail of rxBuf, then extracts complete frames in
        /// a loop until none is left. All of it runs under lock(rxBuf), and any exception is
        /// swallowed so a read error cannot escape the port's event thread.
        /// </summary>
        void com_OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                lock (rxBuf)
                {
                    // Reads at most the space still free in rxBuf.
                    var readBytesCount = com.Read(rxBuf, rxLen, rxBuf.Length - rxLen);
                    if (readBytesCount <= 0)
                    {
                        return;
                    }

                    rxLen += readBytesCount;

                    while (true)
                    {
                        //Clean data until start sign '>'
                        CleanIncoming();

                        var len = GetPacketLength();
                        if (len < 0)
                        {
                            break;
                        }

                        //If not corrupted - process
                        if (len <= 2048)
                        {
                            // Frames over 2048 are not consumed here; the loop goes round and
                            // CleanIncoming drops them from the zeroed start byte. Example:
                            // payload length 3 gives dataLen 9.
                            int dataLen = HDR_SIZE_PPAD + len + 1;
                            if (rxBuf[1] == 0) //command incoming
                            {
                                // The whole frame is copied so _sendCommand can read the status
                                // and length bytes; cmdLen is set before the pulse so the woken
                                // waiter sees it.
                                Array.Copy(rxBuf, 0, cmdBuf, 0, dataLen);
                                cmdLen = dataLen;
                                lock (cmdAnswer)
                                {
                                    Monitor.Pulse(cmdAnswer);
                                }
                            }
                            else //event incoming
                            {
                                // The event gets its own copy of the payload because rxBuf is
                                // shifted as soon as the frame is consumed.
                                byte[] packet = new byte[len];
                                Array.Copy(rxBuf, HDR_SIZE_PPAD, packet, 0, len);
                                try { ProcessEvent(rxBuf[1], packet); }
                                catch { /* a failing listener must not leave the frame unconsumed */ }
                            }
                            ConsumeData(dataLen);
                        }
                    }
                }
            }
            catch
            {
                /* avoid app crash */
            }
        }

        /// <summary>
        /// Generation token for the Mono polling thread; volatile so that thread sees increments
        /// made by connect and Disconnect.
        /// </summary>
        private volatile int pollRound;

        /// <summary>
        /// Calls the DataReceived handler whenever bytes are waiting and sleeps 5 ms otherwise,
        /// until its round is superseded or the port closes; an exception ends the thread quietly.
        /// </summary>
        private void pollPort(object round)
        {
            try
            {
                while ((int)round == pollRound && com.IsOpen)
                {
                    if (com.BytesToRead > 0)
                        com_OnDataReceived(com, null);
                    else
                        Thread.Sleep(5);
                }
            }
            catch { }
        }

        /// <summary>
        /// Blocks until the receive handler has stored a reply of at least count bytes, or time ms
        /// pass. Each wake, by pulse or timeout, checks activeSensors and connected before cmdLen,
        /// so a Disconnect ends the wait at once. Every failure throws TimeoutException.
        /// </summary>
        private bool commWait(int count, long time)
        {
            if (cmdLen >= count)
                return true;

            // Each Monitor.Wait is given the full time while the loop ends at the deadline, so a
            // wait that starts just before the deadline can run past it by up to time.
            for (var waitUntilTicks = Environment.TickCount + (int)time; Environment.TickCount < waitUntilTicks;)
            {
                lock (cmdAnswer)
                {
                    Monitor.Wait(cmdAnswer, TimeSpan.FromMilliseconds(time));
                }
                if (activeSensors != 0)
                    throw new TimeoutException("Operation aborted, sensor activated");

                if (!connected)
                    throw new TimeoutException("Operation aborted");

                if (cmdLen >= count)
                    return true;
            }
            throw new TimeoutException("Error waiting for data");
        }

        /******************
         *      COMMON    *
         ******************/
        public byte[] sendCommand(int command, byte[] data)
        {
            // A subCommand of -1 means none, so no subcommand byte is sent.
            return sendCommand(command, -1, data);
        }

        public byte[] sendCommand(int command, int subCommand)
        {
            // Sends only the subcommand byte, with no data.
            return sendCommand(command, subCommand, null, 0);
        }

        public byte[] sendCommand(int command, byte[] data, int timeout)
        {
            // data must not be null here, since its Length is read directly.
            return sendCommand(command, -1, data, data.Length, timeout);
        }

        public byte[] sendCommand(int command, int subCommand, byte[] data)
        {
            // A null data sends no data bytes.
            int len = (data != null) ? data.Length : 0;
            return sendCommand(command, subCommand, data, len);
        }

        public byte[] sendCommand(int command, int subCommand, byte[] data, int length)
        {
            // Default of 5000 ms for both the write and the reply wait.
            const int timeout = 5000;
            return sendCommand(command, subCommand, data, length, timeout);
        }
        
        public byte[] sendCommand(int command, int subCommand, byte[] data, int length, int timeout)
        {
            // Retries every 100 ms while the device answers DT_PPAD_EDEVICE_BUSY, until 30 s have
            // passed since the first try; the busy exception is then rethrown. Any other
            // PinpadException, and any other exception type, propagates on the first try.
            var endTime = Environment.TickCount + 30 * 1000;
            while (true)
            {
                try
                {
                    return _sendCommand(command, subCommand, data, length, timeout);
                } 
                catch (PinpadException e)
                {
                    if (Environment.TickCount > endTime)
                        throw;
                    
                    if (e.errorCode == PPErrors.DT_PPAD_EDEVICE_BUSY)
                    {

                        Thread.Sleep(100);
                        continue;
                    }
                    throw;
                }                
            }
        }
        
        private byte[] _sendCommand(int command, int subCommand, byte[] data, int length, int timeout)
        {
            // cmdLock allows one command in flight at a time, so cmdBuf holds that command's
            // reply.
            lock (cmdLock)
            {
                cmdLen = 0;

                try
                {
                    // Both refusals throw MissingMemberException, which sendCommand does not
                    // retry.
                    if (activeSensors != 0)
                        throw new MissingMemberException("Sensors activated");

                    if (!connected)
                        throw new MissingMemberException("Device not connected");

                    // Sized for header, an optional subcommand byte, data and checksum; without a
                    // subcommand the last byte is not sent, because only pos bytes are written.
                    byte[] cmd = new byte[6 + length + 1];

                    //prepare data to send
                    int pos = 0;
                    cmd[pos++] = 0x3e; //0x3e - '>' start of Master->Slave message
                    cmd[pos++] = (byte)command;
                    cmd[pos++] = 0;
                    // The length field counts the subcommand byte; for example subcommand 0x16
                    // with two data bytes gives 3, sent as 00 03.
                    int payloadLen = (subCommand == -1 ? 0 : 1) + length;
                    cmd[pos++] = (byte)(payloadLen >> 8);
                    cmd[pos++] = (byte)(payloadLen);
                    if (subCommand != -1)
                        cmd[pos++] = (byte)subCommand;

                    if (length > 0)
                    {
                        Array.Copy(data, 0, cmd, pos, length);
                        pos += length;
                    }
                    
                    // Checksum is the XOR of every byte before it, start byte included. Example:
                    // command 0x36, subcommand 0x01, no data: 3E^36^00^00^01^01 = 0x08, so the
                    // frame is 3E 36 00 00 01 01 08.
                    byte lc = 0;
                    for (int i = 0; i < pos; i++)
                        lc ^= cmd[i];

                    cmd[pos++] = lc;

                    com.WriteTimeout = timeout;
                    com.Write(cmd, 0, pos);

                    // Waits only for a header's worth, which is enough because the receive handler
                    // stores whole frames, so once cmdLen is set the full payload is present.
                    commWait(HDR_SIZE_PPAD, timeout);

                    //get response data
                    UInt16 recvlen = (UInt16)((cmdBuf[3] << 8) + cmdBuf[4]);
                    // A non-zero status byte becomes a PinpadException carrying that code.
                    if (cmdBuf[2] != 0)
                    {
                        throw new PinpadException(cmdBuf[2] & 0xFF);
                    }

                    // The checksum byte after the payload is not copied.
                    byte[] recvData = new byte[recvlen];
                    Array.Copy(cmdBuf, HDR_SIZE_PPAD, recvData, 0, recvlen);

                    return recvData;
                } 
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Cleared on every exit so cmdLen never reports a reply that has already been
                    // read.
                    cmdLen = 0;
                }
            }
        }

        // Supported commands
        private byte[] getHWInfo()
        {
            // Drains pending input first so a stale frame cannot be taken as the reply; this
            // leaves ReadTimeout at 50 ms.
            clearReceive();
            return sendCommand(0x36, 0x0A, null);
        }

        public static string Ver2String(int ver)
        {
            // The cast keeps the bit pattern, so a negative int prints its top byte as a value
            // above 127.
            return Ver2String((uint) ver);
        }

        public static string Ver2String(uint ver)
        {
            return	((ver >> 24) & 0xFF).ToString("D2") + '.' +
                    ((ver >> 16) & 0xFF).ToString("D2") + '.' +
                    ((ver >> 8) & 0xFF).ToString("D2") + '.' +
                    ((ver >> 0) & 0xFF).ToString("D2");
        }

        /// <summary>
        /// Sends command 1 with a 500 ms timeout unless a cached serial exists and force is false.
        /// Only application firmware replies are parsed: byte 0 type, 1–4 app version, 5–20
        /// firmware name, 21–36 CPU serial, 37–40 serial, 41–44 key version, then an optional model
        /// name.
        /// </summary>
        private void getDeviceInfo(Boolean force)
        {
            if (cpuSerial == null || force)
            {
                modelNumber = "";
                byte[] recvData = sendCommand(1, -1, null, 0, 500);

                // For other firmware types cpuSerial stays this fresh unfilled array and the other
                // fields keep their earlier values, apart from modelNumber, which was cleared
                // above.
                cpuSerial = new byte[16];

                int pos = 0;

                firmwareType = recvData[pos++] & 0xff;
                if (firmwareType == FIRMWARE_TYPE_APPLICATION)
                {
                    appVersion = recvData[pos + 3] << 24 | recvData[pos + 2] << 16 | recvData[pos + 1] << 8 | recvData[pos];
                    appVersionString = Ver2String(appVersion);
                    pos += 4;

                    firmwareName = GetString(recvData, pos, 16);
                    pos += 16;

                    Array.Copy(recvData, pos, cpuSerial, 0, 16);
                    pos += 16;

                    serial = (UInt32)(recvData[pos + 3] << 24 | recvData[pos + 2] << 16 | recvData[pos + 1] << 8 | recvData[pos]);
                    pos += 4;

                    rsaKeyKeyVersion = (UInt32)(recvData[pos + 3] << 24 | recvData[pos + 2] << 16 | recvData[pos + 1] << 8 | recvData[pos]);
                    pos += 4;
                    // modelNumber - added later version of DUP
                    if (recvData.Length > pos)
                    {
                        // Takes whatever is left, capped at 16 bytes, so shorter or longer replies
                        // still parse.
                        Int32 len = Math.Min(16, recvData.Length - pos);
                        modelNumber = GetString(recvData, pos, len);
                        pos += len;
                    }

                }
                cpuSerialString = Utils.HexToString(cpuSerial);
            }
        }

        public void turnOff()
        {
            // Loader firmware powers off through command 6 with argument 1; every other type,
            // including an unread firmwareType of 0, uses command 0x36 subcommand 0x0B.
            if (firmwareType == FIRMWARE_TYPE_LOADER)
            {
                byte[] cmd = new byte[] { 0x01 };
                sendCommand(6, -1, cmd, cmd.Length);
            }
            else
            {
                sendCommand(54, 0x0B, null);
            }
        }

        public void restart()
        {
            // Loader, firmware and test-loader types use command 6 with argument 2, others command
            // 0x36 subcommand 0x0C. Failures are swallowed so Disconnect(true) can go on to close
            // the port.
            try
            {
                if (firmwareType == FIRMWARE_TYPE_LOADER ||
                    firmwareType == FIRMWARE_TYPE_FIRMWARE ||
                    firmwareType == FIRMWARE_TYPE_TEST_LOADER)
                {
                    byte[] cmd = new byte[] { 0x02 };
                    sendCommand(6, -1, cmd, cmd.Length);
                }
                else
                {
                    sendCommand(0x36, 0x0C, null);
                }
            }
            catch { /* avoid crash */ }
        }

        public DateTime rtcGetDateTime()
        {
            // Reply bytes are year offset from 2000, month, day, hour, minute and second;
            // out-of-range values make the DateTime constructor throw.
            var recvData = sendCommand(0x36, 1, null);
            return new DateTime(
    recvData[0] + 2000, recvData[1],
    recvData[2], recvData[3],
    recvData[4], recvData[5]);
        }

        public void rtcSetCurrentDateTime()
        {
            // Sends local time, not UTC.
            rtcSetDateTime(DateTime.Now);
        }

        public void rtcSetDateTime(DateTime date)
        {
            // Inverse of rtcGetDateTime; the year must lie in 2000–2255 to fit its single byte.
            byte[] cmd = new byte[6];
            cmd[0] = (byte)(date.Year - 2000);
            cmd[1] = (byte)date.Month;
            cmd[2] = (byte)date.Day;
            cmd[3] = (byte)date.Hour;
            cmd[4] = (byte)date.Minute;
            cmd[5] = (byte)date.Second;
            sendCommand(0x36, 2, cmd, cmd.Length);
        }

        // Play beep for "duration" in ms with "freq" in Hz freq
        private void playBeep(Int32 freq, Int32 duration)
        {
            // Frequency and duration go as 16-bit little-endian pairs; for example 2000 Hz is D0
            // 07 and 500 ms is F4 01.
            sendCommand(0x36, 3, new byte[] { (byte)(freq), (byte)(freq >> 8), (byte)(duration), (byte)(duration >> 8), 0x32 });
        }

        private void sysSetMenuMode(Boolean enabled)
        {
            // Sends 0 to enable menu mode and 1 to disable it, the reverse of the backlight flag.
            sendCommand(0x36, 0x16, new byte[] { SETTINGS_MENU_MODE, (byte)((enabled) ? 0 : 1) });
        }

        // Set Auto off time in minutes
        private void sysSetAutoOffTimeMin(Int32 minutes)
        {
            // Minutes go as a 16-bit little-endian value; for example 300 gives 2C 01.
            sendCommand(0x36, 0x16, new byte[] { SETTINGS_AUTO_OFF_TIME, (byte)(minutes), (byte)(minutes >> 8) });
        }

        private void sysSetBatteryWarningLevelPercent(Int32 percent)
        {
            // Only the low byte of percent is sent, so values above 255 wrap.
            sendCommand(0x36, 0x16, new byte[] { SETTINGS_BATTERY_WARNING, (byte)percent });
        }

        /// <summary>
        /// Setting identifiers, sent as the first data byte of command 0x36 subcommand 0x16.
        /// </summary>
        private const int SETTINGS_MENU_MODE = 0x01;
        private const int SETTINGS_BATTERY_WARNING = 0x02;
        private const int SETTINGS_AUTO_OFF_TIME = 0x03;
        private const int SETTINGS_BACKLIGHT_ENABLE = 0x04;
        private const int SETTINGS_DISPLAY_INVERT = 0x05;
        private const int SETTINGS_CHARGE_CURRENT = 0x06;

        void sysSetBacklightEnabled(Boolean enabled)
        {
            // Sends 1 to enable and 0 to disable.
            sendCommand(0x36, 0x16, new byte[] { (SETTINGS_BACKLIGHT_ENABLE), (byte)((enabled) ? 1 : 0) });
        }

    }//class

    /// <summary>
    /// Plain data holder; ModelName and SerialNumber start empty, while the other fields start
    /// null.
    /// </summary>
    public class PinPadInfo
    {
        public string ModelName = "";
        public string SerialNumber = "";
        public string FirmwareVersion;
        public string TerminalID;
        // Menu at current transaction state (moment when was requested).
        public TerminalMenu Menu;
    }

public class PinPadStatus
{
    public Reversal Rvrsl;
    /// <summary>
    /// Daily closing is required after 24 hours.
    /// </summary>
    public bool EndOfDayRequred;
}

} //namespace
