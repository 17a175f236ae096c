/*
 * Drives a card-payment pinpad over its serial link. It starts and ends transactions, reads
 * receipt and report tags as TLV, and relays the pinpad's network traffic to a bank host. Every
 * command goes through BoricaCommand or BoricaInetCommand into sendCommand with a 10-second
 * timeout. The constructors subscribe to three pinpad events: transaction results, internet socket
 * requests and EMV status frames. Connect must run before any network relay so that mtu holds the
 * device's chunk size. StartTransaction ends any earlier transaction, remembers the type for the
 * completion event and arms a 60-second timer that ends the transaction again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;

namespace Sybedor
{
    public class CalleBex : Pinpad
    {
        public delegate void OnTransactionCompleteEventHandler(TLV[] data);

        public delegate void OnIntermediateTransactionCompleteEventHandler(TLV[] data);

        public delegate void OnSendLogDataEventHandler(TLV[] data);

        /// <summary>
        /// Receives the status decoded from an EMV status frame by CalleBex_onEMVData; an id with
        /// no mapping arrives as NONE.
        /// </summary>
        public delegate void ОnTransactionStatusMessageEventHandler(EMV_UI_STATUS_MESSAGE message);

        /// <summary>
        /// sslsocket is created when the pinpad asks for SOCKET_TYPE_TCP_SSL, simplesocket for any
        /// other type; writes go to sslsocket whenever it is set.
        /// </summary>
        private SecureSocket sslsocket;
        private SimpleSocket simplesocket;

        /// <summary>
        /// Socket type codes read from byte 2 of an open-socket request; only TCP_SSL is tested, so
        /// every other value, including 2 and 4, gets a plain socket.
        /// </summary>
        public const int SOCKET_TYPE_TCP = 1;
        public const int SOCKET_TYPE_UDP = 2;
        public const int SOCKET_TYPE_TCP_SSL = 3;
        public const int SOCKET_TYPE_UDP_SSL = 4;

        /// <summary>
        /// Created by StartTransaction after the start command succeeds, and stopped and set to
        /// null by EndTransaction.
        /// </summary>
        private Timer TransactionTimer;
        /// <summary>
        /// Set by StartTransaction and added as tag DF10 to the final tags that
        /// OnTransactionComplete receives.
        /// </summary>
        private BORICA_TRANSACTION_TYPE lastTransactionType;

        public event OnTransactionCompleteEventHandler OnTransactionComplete;

        public event OnIntermediateTransactionCompleteEventHandler OnIntermediateTransactionComplete;

        public event OnSendLogDataEventHandler OnSendLogData;

        public event ОnTransactionStatusMessageEventHandler ОnTransactionStatusMessage;

        /// <summary>
        /// Command classes passed to sendCommand; the sub-command number and payload follow in each
        /// call.
        /// </summary>
        public static int BORICA_COMMAND = 0x3D;
        public static int BORICA_INET_COMMAND = 0x40;

        /// <summary>
        /// Each value is the hex tag in the constant's name written in decimal, for example 154 is
        /// 0x9A and 57187 is 0xDF63.
        /// </summary>
        private const int TAG_9A_TRANSACTION_DATE = 154;
        private const int TAG_9F21_TRANSACTION_TIME = 40737;
        private const int TAG_81_AMOUNT_AUTHORIZED_BINARY = 129;
        private const int TAG_9F04_AMOUNT_OTHER_BINARY = 40708;
        private const int TAG_DF01_TRANSACTION_REFERENCE_NUMBER = 57089;
        private const int TAG_DF02_TRANSACTION_AUTHORIZATION_NUMBER = 57090;
        private const int TAG_DF63_SERVICE = 57187;

        /// <summary>
        /// Largest payload per inet data command; it starts at 1024 and Connect replaces it with
        /// the value the device reports.
        /// </summary>
        private int mtu = 1024;

        /// <summary>
        /// Both constructors attach the same three handlers, so events are routed identically
        /// whether the port was passed in or opened by name.
        /// </summary>
        public CalleBex(SerialPort port)
            : base(port)
        {
            this.onBoricaData += new PassThroughDataEventHandler(Borica_onBoricaData);
            this.onBoricaInternetData += new PassThroughDataEventHandler(Borica_onBoricaInternetData);

            this.onEMVData += new PassThroughDataEventHandler(CalleBex_onEMVData);
        }

        public CalleBex(string portName)
            : base(portName)
        {
            this.onBoricaData += new PassThroughDataEventHandler(Borica_onBoricaData);
            this.onBoricaInternetData += new PassThroughDataEventHandler(Borica_onBoricaInternetData);

            this.onEMVData += new PassThroughDataEventHandler(CalleBex_onEMVData);
        }

        /// <summary>
        /// getMaxMTU sends a pinpad command, so it can only run after base.Connect has succeeded.
        /// </summary>
        public override void Connect()
        {
            base.Connect();
            mtu = getMaxMTU();
        }

        /// <summary>
        /// Sends inet sub-command 3 and reads a big-endian 16-bit reply; bytes 0x05, 0xDC give
        /// 1500.
        /// </summary>
        private int getMaxMTU()
        {
            byte[] response = BoricaInetCommand(3, null);
            return (response[0] << 8) | (response[1]);
        }

        /// <summary>
        /// Closes and clears whichever socket field is set; when neither is set it does nothing.
        /// </summary>
        private void SocketDisconnect()
        {
            if (sslsocket != null)
            {
                sslsocket.Close();
                sslsocket = null;
            }
            if (simplesocket != null)
            {
                simplesocket.Close();
                simplesocket = null;
            }
        }

        private void Log(string text)
        {
        }

        /// <summary>
        /// Handles only frames whose first byte is 0x82, and only when a status subscriber exists.
        /// The message id is big-endian in bytes 4 and 5: bytes 0x00, 0x15 give 0x0015 and map to
        /// PRESENT_CARD. The surrounding catch swallows both an index error from a short frame and
        /// any exception thrown by the subscriber.
        /// </summary>
        private void CalleBex_onEMVData(byte[] data)
        {
            if ((data[0] == 0x82) && (ОnTransactionStatusMessage != null))
            {
                try
                {
                    int messageID = (data[4] << 8) | data[5];
                    EMV_UI_STATUS_MESSAGE message;
                    switch (messageID)
		            {
                        case 0x0000:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_NOT_WORKING;
                            break;
                        case 0x0003:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_APPROVED;
                            break;
                        case 0x0007:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_DECLINED;
                            break;
                        case 0x0009:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_ENTER_PIN;
                            break;
                        case 0x000F:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_ERROR_PROCESSING;
                            break;
                        case 0x0010:
                            message = EMV_UI_STATUS_MESSAGE.REMOVE_CARD;
                            break;
                        case 0x0013:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_TRY_AGAIN;
                            break;
                        case 0x0014:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_IDLE;
                            break;
                        case 0x0015:
                            message = EMV_UI_STATUS_MESSAGE.PRESENT_CARD;
                            break;
                        case 0x0016:
                            message = EMV_UI_STATUS_MESSAGE.PROCESSING;
                            break;
                        case 0x0017:
                            message = EMV_UI_STATUS_MESSAGE.CARD_OK_REMOVE_CARD;
                            break;
                        case 0x0018:
                            message = EMV_UI_STATUS_MESSAGE.TRY_OTHER_INTERFACE;
                            break;
                        case 0x0019:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_CARD_COLLISION;
                            break;
                        case 0x001A:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_SIGN_APPROVED;
                            break;
                        case 0x001B:
                            message = EMV_UI_STATUS_MESSAGE.ONLINE_AUTHORIZATION;
                            break;
                        case 0x001C:
                            message = EMV_UI_STATUS_MESSAGE.TRY_OTHER_CARD;
                            break;
                        case 0x001D:
                            message = EMV_UI_STATUS_MESSAGE.INSERT_CARD;
                            break;
                        case 0x001E:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_CLEAR_DISPLAY;
                            break;
                        case 0x0020:
                            message = EMV_UI_STATUS_MESSAGE.SEE_PHONE;
                            break;
                        case 0x0021:
                            message = EMV_UI_STATUS_MESSAGE.PRESENT_CARD_AGAIN;
                            break;
                        case 0x0022:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_CARD_REMOVED;
                            break;
                        case 0x0023:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_ENTER_PIN_SUCCESS;
                            break;
                        case 0x0024:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_ENTER_PIN_BYPASS;
                            break;
                        case 0x0025:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_PARTIAL_APPROVAL;
                            break;
                        case 0x00F0:
                            message = EMV_UI_STATUS_MESSAGE.USE_CHIP_READER;
                            break;
                        case 0x00F1:
                            message = EMV_UI_STATUS_MESSAGE.TRY_ANOTHER_CARD;
                            break;
                        case 0x00FF:
                            message = EMV_UI_STATUS_MESSAGE.PAY_CL_UI_NA;
                            break;
                        case 0x00F2:
                            message = EMV_UI_STATUS_MESSAGE.START_SELECTING_CHIP_APP;
                            break;
                        case 0x00F3:
                            message = EMV_UI_STATUS_MESSAGE.START_ENTERING_PIN;
                            break;
                        case 0x00F4:
                            message = EMV_UI_STATUS_MESSAGE.WRONG_PIN_ENTER_IT_AGAIN;
                            break;
                        case 0x00F5:
                            message = EMV_UI_STATUS_MESSAGE.ENTER_PIN_LAST_TRY;
                            break;
                        case 0x00F6:
                            message = EMV_UI_STATUS_MESSAGE.PIN_OK;
                            break;
                        // Any id not listed, including gaps such as 0x0001, becomes NONE instead
                        // of an error.
                        default:
                            message = EMV_UI_STATUS_MESSAGE.NONE;
                            break;
		            }
                    ОnTransactionStatusMessage(message);
                }
                catch
	            { }
            }
        }

        /// <summary>
        /// data[0] picks the request kind: 1 opens a socket, 2 closes it and 3 forwards payload to
        /// it. Each kind is answered with inet sub-command 2, whose first byte repeats the request
        /// kind and whose second byte is 0 on success. An open request is read as socket type at
        /// byte 2, IPv4 address at bytes 3 to 6, then the big-endian port and delay.
        /// </summary>
        private void Borica_onBoricaInternetData(byte[] data)
        {
            // pos starts at 1 and is incremented again before the first read, so byte 1 of an open
            // request is skipped.
            int pos = 1;
            if (data[0] == 1)
            {
                Log("InternetEvent: open socket");
                pos++;
                int socketType = data[pos++];
                // Builds a dotted-decimal IPv4 string from four bytes, one decimal number per
                // byte.
                String host = (data[pos+0]).ToString() + '.' + (data[pos+1]).ToString() + '.' + (data[pos+2]).ToString() + '.' + (data[pos+3]).ToString();
                pos += 4;

                // Big-endian port: bytes 0x01, 0xBB give 443.
                int port = (data[pos] << 8) | data[pos+1];
                pos += 2;

                int delay = (data[pos] << 8) | data[pos + 1];
                pos += 2;

                // Both socket kinds route their data and close events into the same two handlers,
                // so host replies reach the pinpad the same way whatever the type.
                if (socketType == SOCKET_TYPE_TCP_SSL)
                {
                    sslsocket = new SecureSocket();
                    sslsocket.OnSocketData += new SecureSocket.SocketDataHandler(Socket_OnSocketData);
                    sslsocket.OnSocketClosed += new SecureSocket.SocketClosedHandker(Socket_OnSocketClosed);
                }
                else
                {
                    simplesocket = new SimpleSocket();
                    simplesocket.OnSocketData += new SimpleSocket.SocketDataHandler(Socket_OnSocketData);
                    simplesocket.OnSocketClosed += new SimpleSocket.SocketClosedHandker(Socket_OnSocketClosed);
                }

                try
                {
                    if (sslsocket != null) { sslsocket.Connect(host, port, ""); }
                    else { simplesocket.Connect(host, port, ""); }
                    // The success reply carries the current mtu big-endian so the pinpad knows the
                    // chunk size; with mtu 1024 the payload is 1, 0, 4, 0.
                    BoricaInetCommand(2, new byte[] { 1, 0, (byte)(mtu >> 8), (byte)mtu });
                }
                catch (Exception)
                {
                    // Failure reply 1, 1; it has its own try so that a failed reply does not stop
                    // the cleanup below.
                    try { BoricaInetCommand(2, new byte[] { 1, 1 }); }
                    catch { }
                    // Because the fields are cleared first, the following SocketDisconnect finds
                    // nothing to close.
                    sslsocket = null;
                    simplesocket = null;
                    SocketDisconnect();
                }
            }

            // Closes whatever socket is open and then acknowledges with 2, 0, even when nothing
            // was open.
            if (data[0] == 2) //Close socket
            {
                Log("InternetEvent: close socket");
                SocketDisconnect();
                try { BoricaInetCommand(2, new byte[] { 2, 0 }); }
                catch { }
            }

            // Bytes 0 and 1 are the header, and the payload starts at offset 2. A data event with
            // no open socket, or one still opening or already closed, is dropped.
            if (data[0] == 3)
            {
                Log("InternetEvent: data");
                try
                {
                    if(sslsocket!=null)
                        sslsocket.Write(data, 2, data.Length - 2);
                    else if (simplesocket != null)
                        simplesocket.Write(data, 2, data.Length - 2);
                }
                catch { }
                // The 3, 0 acknowledgement is sent whether or not the write succeeded.
                try { BoricaInetCommand(2, new byte[] { 3, 0 }); }
                catch { }
            }
        }

        /// <summary>
        /// Drops the local socket when the host side closes; no message is sent to the pinpad here.
        /// </summary>
        private void Socket_OnSocketClosed()
        {
            SocketDisconnect();
        }

        /// <summary>
        /// Bank host data is split into chunks of at most mtu bytes. For example, 2500 bytes with
        /// mtu 1024 go out as 1024, 1024 and 452. A busy error aborts the rest of the data. Any
        /// other pinpad error retries the same chunk after 10 ms, for up to 30 seconds in all. All
        /// errors end up swallowed.
        /// </summary>
        private void Socket_OnSocketData(byte[] data)
        {
            try
            {
                // The 30-second deadline in TickCount milliseconds covers all chunks together, not
                // each chunk.
                var endTime = Environment.TickCount + 30 * 1000;
                int cur = 0;
                while (cur < data.Length)
                {
                    int part = Math.Min(mtu, data.Length - cur);
                    try
                    {
                        // Inet sub-command 1 carries raw host bytes to the pinpad.
                        BoricaInetCommand(1, SharedExtension.SubArray(data, cur, part));
                    }
                    catch (PinpadException p)
                    {
                        if (p.errorCode == PPErrors.DT_PPAD_EDEVICE_BUSY || Environment.TickCount > endTime)
                        {
                            throw;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(10);
                            continue;
                        }
                    }
                    cur += part;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// data[0] picks the event: 1 is the final result, 2 an intermediate result and 16 log
        /// data; the rest of the frame is TLV. For a final result the receipt tags read from the
        /// pinpad come first, the frame's own tags follow, and DF10 with lastTransactionType is
        /// last. A lookup that takes the last match, such as TLV.findLastTag, therefore sees the
        /// final values over the receipt ones.
        /// </summary>
        private void Borica_onBoricaData(byte[] data)
        {
            if (data[0] == 1 && OnTransactionComplete != null)
            {
                // Sends a full receipt-tag request to the pinpad from inside this event handler;
                // if it throws, OnTransactionComplete is not raised.
                TLV[] intermediate = GetReceiptTags_AllWithTLV();
                List<TLV> tags = new List<TLV>();
                TLV[] finaltags = TLV.decodeTags(data, 1, data.Length - 1);
                tags.AddRange(intermediate);
                tags.AddRange(finaltags);

                // Encodes the remembered transaction type as a 2-byte integer under tag DF10.
                tags.Add(TLV.tlvWithInt((int)BORICA_TAGS.TAG_DF10_TRANSACTION_TYPE, (int)lastTransactionType, 2));
                OnTransactionComplete(tags.ToArray());
            }

            if (data[0] == 2 && OnIntermediateTransactionComplete != null)
            {
                OnIntermediateTransactionComplete(TLV.decodeTags(SharedExtension.SubArray(data, 1, data.Length - 1)));
            }
            if (data[0] == 16 && OnSendLogData != null)
            {
                OnSendLogData(TLV.decodeTags(SharedExtension.SubArray(data, 1, data.Length - 1)));
            }
        }

        /// <summary>
        /// A null payload is sent with length 0; the return value is the response payload from
        /// sendCommand.
        /// </summary>
        protected byte[] BoricaCommand(int command, byte[] data)
        {
            return sendCommand(BORICA_COMMAND, command, data, data != null ? data.Length : 0, 10000);
        }

        protected byte[] BoricaInetCommand(int command, byte[] data)
        {
            return sendCommand(BORICA_INET_COMMAND, command, data, data != null ? data.Length : 0, 10000);
        }

        /// <summary>
        /// Stops and drops the timer before sending sub-command 0x03, so the timer is already gone
        /// even if that command throws. StartTransaction calls this before every start, so it also
        /// runs when no transaction is in progress.
        /// </summary>
        public void EndTransaction()
        {
            if (TransactionTimer != null)
            {
                TransactionTimer.Stop();
                TransactionTimer = null;
            }
            BoricaCommand(0x03, null);
        }

        public void PinPad_Ping()
        {
            BoricaCommand(0, null);
        }

        /// <summary>
        /// The start payload is the transaction type byte followed by the TLV bytes from
        /// buildTransaction. The timer is created only after command 0x01 returns, so a failed
        /// start leaves no timer running.
        /// </summary>
        private void StartTransaction(BORICA_TRANSACTION_TYPE transactionType, byte[] data)
        {
            // Set before the end and start commands, so it holds the new type even if either of
            // them throws.
            lastTransactionType = transactionType;
            EndTransaction(); // end previous trasaction

            List<byte> bdata = new List<byte>();
            bdata.Add((byte)transactionType);
            if (data != null)
                bdata.AddRange(data);

            BoricaCommand(0x01, bdata.ToArray());
            // This is a Windows Forms timer, so it fires only on a thread that pumps messages.
            // When it ticks, the transaction is ended. If ending fails, subscribers get a
            // completion with null data instead of tags.
            TransactionTimer = new System.Windows.Forms.Timer();
            TransactionTimer.Interval = 60000; // 60 sec transaction max timeout
            TransactionTimer.Tick += new EventHandler(TransactionTimer_Tick);
            TransactionTimer.Start();
        }

        /// <summary>
        /// EndTransaction stops the timer before its command, so this tick fires once even when
        /// that command fails.
        /// </summary>
        private void TransactionTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                EndTransaction();
            }
            catch
            {
                if (OnTransactionComplete != null)
                    OnTransactionComplete(null);
            }
        }

        /// <summary>
        /// Passes the tag-list bytes through unchanged and returns the undecoded reply; null sends
        /// an empty request.
        /// </summary>
        public byte[] GetReceiptTags(byte[] tags)
        {
            List<byte> bdata = new List<byte>();
            if (tags != null)
                bdata.AddRange(tags);

            return BoricaCommand(0x02, bdata.ToArray());
        }

        /// <summary>
        /// Enum values are widened to ulong so TLV.makeTagList can encode tags of any length; the
        /// reply is decoded into TLV objects.
        /// </summary>
        public TLV[] GetReceiptTags_AsTLV(BORICA_TAGS[] tags)
        {
            byte[] btags = TLV.makeTagList(Array.ConvertAll(tags, value => (ulong)value));
            byte[] tagsresponse = BoricaCommand(0x02, btags);
            TLV[] ret = TLV.decodeTags(tagsresponse);
            DebugPrintTags(tags, ret, "GetReceiptTags");
            return ret;
        }

        /// <summary>
        /// Asks for every BORICA_TAGS value in one request.
        /// </summary>
        public TLV[] GetReceiptTags_AllWithTLV()
        {
            List<BORICA_TAGS> tags = new List<BORICA_TAGS>();

            foreach (BORICA_TAGS val in Enum.GetValues(typeof(BORICA_TAGS)))
            {
                tags.Add(val);
            }
            return GetReceiptTags_AsTLV(tags.ToArray());
        }

        /// <summary>
        /// Packs the date as three BCD bytes, year, month and day, with the year reduced to its
        /// last two digits: year digits 31 become 0x31 and month 12 becomes 0x12.
        /// </summary>
        private TLV buildDate(DateTime date)
        {
            List<byte> Data = new List<byte>();
            byte val = (byte)((date.Year / 10 % 10) << 4);
            val |= (byte)(date.Year % 10);
            Data.Add(val);
            val = (byte)((date.Month / 10 % 10) << 4);
            val |= (byte)(date.Month % 10);
            Data.Add(val);
            val = (byte)((date.Day / 10 % 10) << 4);
            val |= (byte)(date.Day % 10);
            Data.Add(val);
            return new TLV(TAG_9A_TRANSACTION_DATE, Data.ToArray());
        }

        /// <summary>
        /// Packs the time as three BCD bytes: 14:05:09 becomes 0x14, 0x05, 0x09.
        /// </summary>
        private TLV buildTime(DateTime date)
        {
            List<byte> Data = new List<byte>();
            byte val = (byte)((date.Hour / 10 % 10) << 4);
            val |= (byte)(date.Hour % 10);
            Data.Add(val);
            val = (byte)((date.Minute / 10 % 10) << 4);
            val |= (byte)(date.Minute % 10);
            Data.Add(val);
            val = (byte)((date.Second / 10 % 10) << 4);
            val |= (byte)(date.Second % 10);
            Data.Add(val);
            return new TLV(TAG_9F21_TRANSACTION_TIME, Data.ToArray());
        }

        /// <summary>
        /// Four bytes, big-endian, in hundredths as produced by ConvertStringToInt: 1250 becomes 00
        /// 00 04 E2.
        /// </summary>
        private TLV buildAmount(int amount)
        {
            byte[] Data = new byte[4];
            Data[0] = (byte)((amount >> 24) & 0xFF);
            Data[1] = (byte)((amount >> 16) & 0xFF);
            Data[2] = (byte)((amount >> 8) & 0xFF);
            Data[3] = (byte)((amount) & 0xFF);
            return new TLV(TAG_81_AMOUNT_AUTHORIZED_BINARY, Data);
        }

        /// <summary>
        /// Same 4-byte big-endian layout as buildAmount, under the other-amount tag.
        /// </summary>
        private TLV buildAmountOther(int amount)
        {
            byte[] Data = new byte[4];
            Data[0] = (byte)((amount >> 24) & 0xFF);
            Data[1] = (byte)((amount >> 16) & 0xFF);
            Data[2] = (byte)((amount >> 8) & 0xFF);
            Data[3] = (byte)((amount) & 0xFF);
            return new TLV(TAG_9F04_AMOUNT_OTHER_BINARY, Data);
        }

        /// <summary>
        /// Encoding.ASCII turns any character outside ASCII into '?'.
        /// </summary>
        private TLV buildReferenceNumber(string referenceNumber)
        {
            byte[] Data = System.Text.Encoding.ASCII.GetBytes(referenceNumber);
            return new TLV(TAG_DF01_TRANSACTION_REFERENCE_NUMBER, Data);
        }

        /// <summary>
        /// Same 4-byte layout as the amounts, under tag DF63.
        /// </summary>
        private TLV buildTip(int tip)
        {
            byte[] Data = new byte[4];
            Data[0] = (byte)((tip >> 24) & 0xFF);
            Data[1] = (byte)((tip >> 16) & 0xFF);
            Data[2] = (byte)((tip >> 8) & 0xFF);
            Data[3] = (byte)((tip) & 0xFF);
            return new TLV(TAG_DF63_SERVICE, Data);
        }

        private TLV buildAuthorizationID(string authorizationNumber)
        {
            byte[] Data = System.Text.Encoding.ASCII.GetBytes(authorizationNumber);
            return new TLV(TAG_DF02_TRANSACTION_AUTHORIZATION_NUMBER, Data);
        }

        /// <summary>
        /// The date tag is always first, followed in order by amount, other amount, reference
        /// number, authorization number and tip. Zero or negative numbers and null or empty strings
        /// add no tag. With a tip the authorized amount includes it: amount 1000 and tip 150 give
        /// tag 81 = 1150 and DF63 = 150.
        /// </summary>
        private byte[] buildTransaction(int amount, int amountOther, string code, string autorizationID, int tip)
        {
            List<TLV> tags = new List<TLV>();
            tags.Add(buildDate(DateTime.Now));

            if (amount > 0)
            {
                if (tip > 0)
                    tags.Add(buildAmount(amount + tip));
                else
                    tags.Add(buildAmount(amount));
            }

            if (amountOther > 0)
                tags.Add(buildAmountOther(amountOther));

            if (!String.IsNullOrEmpty(code))
                tags.Add(buildReferenceNumber(code));

            if (!String.IsNullOrEmpty(autorizationID))
                tags.Add(buildAuthorizationID(autorizationID));

            if (tip > 0)
                tags.Add(buildTip(tip));

            return TLV.encodeTags(tags.ToArray());
        }

        /// <summary>
        /// Converts a decimal string to hundredths. "12.5" gives 1200 + 50 = 1250, "12,345" gives
        /// 1200 + 34 = 1234 because extra digits are cut, not rounded, and "7" gives 700. An empty
        /// string gives 0. Either separator is accepted, parts after the second are ignored, and a
        /// leading separator, as in ".5", leaves an empty integer part that Int32.Parse rejects
        /// with FormatException.
        /// </summary>
        private int ConvertStringToInt(string param)
        {
            if (param == "")
                return 0;
            if (param.Contains(".")||param.Contains(","))
            {
                string[] parts = param.Split('.', ',');
                int left = Int32.Parse(parts[0])*100;
                int right = Int32.Parse(parts[1].PadRight(2, '0').Substring(0, 2));
                return left + right;
            }
            else
                return Int32.Parse(param)*100;
        }

        #region Server methods

        /// <summary>
        /// Builds the TLV payload from the arguments and starts the transaction of the given type.
        /// </summary>
        public void StartTransaction(BORICA_TRANSACTION_TYPE transactionType, int amount, int amountOther, string code,
            string autorizationID, int tip)
        {
            StartTransaction(transactionType, buildTransaction(amount, amountOther, code, autorizationID, tip));
        }

        /// <summary>
        /// Any '-' in the amount throws ArgumentException; its text is English when
        /// Language.GetCurrentLanguage returns 0 and localized otherwise.
        /// </summary>
        public void StartPurchase(string amount)
        {
            if (amount.Contains("-"))
            {
                if (Language.GetCurrentLanguage() == 0)
                {
                    throw new ArgumentException("Invalid amount");

                }
                else
                {
                    throw new ArgumentException("Невалиден параметър 'amount'");
                }
            }
            StartTransaction(BORICA_TRANSACTION_TYPE.PURCHASE, ConvertStringToInt(amount), 0, "", "", 0);
        }

        /// <summary>
        /// Both strings are checked before either is parsed; the tip is added into the authorized
        /// amount by buildTransaction.
        /// </summary>
        public void StartPurchaseGratuity(string amount, string tip)
        {
            if (amount.Contains("-"))
            {
                if (Language.GetCurrentLanguage() == 0)
                {
                    throw new ArgumentException("Invalid amount");

                }
                else
                {
                    throw new ArgumentException("Невалиден параметър 'amount'");
                }
            }
            if (tip.Contains("-"))
            {
                if (Language.GetCurrentLanguage() == 0)
                {
                    throw new ArgumentException("Invalid tip");

                }
                else
                {
                    throw new ArgumentException("Невалиден параметър 'tip'");
                }
            }
            StartTransaction(BORICA_TRANSACTION_TYPE.PURCHASE, ConvertStringToInt(amount), 0, "", "", ConvertStringToInt(tip));
        }

        /// <summary>
        /// The cashback value goes into the other-amount tag.
        /// </summary>
        public void StartPurchaseCashback(string amount, string amountOther)
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.PURCHASE_CASHBACK, ConvertStringToInt(amount), ConvertStringToInt(amountOther), "", "", 0);
        }

        public void StartAuthorization(string amount)
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.AUTHORIZATION, ConvertStringToInt(amount), 0, "", "", 0);
        }

        /// <summary>
        /// Reference number and authorization code become ASCII tags DF01 and DF02; empty values
        /// add no tag.
        /// </summary>
        public void StartPurchaseCode(string amount, string referenceNumber, string authorizationCode)
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.PURCHASE_CODE, ConvertStringToInt(amount), 0, referenceNumber, authorizationCode, 0);
        }

        public void StartVoidPurchase(string amount, string referenceNumber, string authorizationCode)
        {
            if (amount.Contains("-"))
            {
                if (Language.GetCurrentLanguage() == 0)
                {
                    throw new ArgumentException("Invalid amount");

                }
                else
                {
                    throw new ArgumentException("Невалиден параметър 'amount'");
                }
            }
            StartTransaction(BORICA_TRANSACTION_TYPE.VOID_PURCHASE, ConvertStringToInt(amount), 0, referenceNumber, authorizationCode, 0);
        }

        /// <summary>
        /// Uses VOID_PURCHASE, the same type as StartVoidPurchase; only the tip tag and the tip
        /// added into the amount differ.
        /// </summary>
        public void StartVoidPurchaseGratuity(string amount, string referenceNumber, string authorizationCode, string tip)
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.VOID_PURCHASE, ConvertStringToInt(amount), 0, referenceNumber, authorizationCode, ConvertStringToInt(tip));
        }

        /// <summary>
        /// Also uses VOID_PURCHASE; the cashback goes into the other-amount tag.
        /// </summary>
        public void StartVoidCashback(string amount, string cashback, string referenceNumber, string authorizationCode)
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.VOID_PURCHASE, ConvertStringToInt(amount), ConvertStringToInt(cashback), referenceNumber, authorizationCode, 0);
        }

        public void StartVoidAuthorization(string amount, string referenceNumber, string authorizationCode)
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.VOID_AUTHORIZATION, ConvertStringToInt(amount), 0, referenceNumber, authorizationCode, 0);
        }

        /// <summary>
        /// The report is read before the end-of-day transaction starts, so it lists the batch as it
        /// stood before closing. The method returns once the start is sent, and the result arrives
        /// later through OnTransactionComplete.
        /// </summary>
        public TLV[][] StartEndOfDay()
        {
            TLV[][] report = StartReport();
            StartTransaction(BORICA_TRANSACTION_TYPE.END_OF_DAY, 0, 0, "", "", 0);
            return report;
        }

        public void StartTestConnection()
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.TEST_CONNECTION, 0, 0, "", "", 0);
        }

        public void StartTMSUpdate()
        {
            StartTransaction(BORICA_TRANSACTION_TYPE.TERMINAL_UPDATE, 0, 0, "", "", 0);
        }

        /// <summary>
        /// Reads fixed offsets from the reply: model name at 0 to 19, serial at 20 to 29,
        /// big-endian version at 30 to 33, terminal id at 34 to 41 and the menu byte at 42.
        /// </summary>
        public PinPadInfo GetPinPadInfo()
        {
            byte[] result = BoricaCommand(0x06, null);
            PinPadInfo info = new PinPadInfo();
            info.ModelName = GetString(result, 0, 20);
            info.SerialNumber = GetString(result, 20, 10);
            int ver = (result[30] << 24) | (result[31] << 16) | (result[32] << 8) | (result[33]);
            info.FirmwareVersion = Ver2String(ver);
            info.TerminalID = GetString(result, 34, 8);
            info.Menu = (TerminalMenu)result[42];

            return info;
        }

        //06 22 u8 (retval) ; u8str (TName) 20 bytes # name of terminal model 
        //                  ; u8str (SerialNo) 10 bytes 
        //                  ; u32 (FirmwareVersion)
        //                  ; u8str (TId) 8 bytes # terminal id 
        //                  ; u8 (EnableMenu) #Enable User menu by Card=0/Manual=1

        public TLV[][] GetAllTransactionsReport_WithTLV()
        {
            // Asks for FIRST_RECORD once and then NEXT_RECORDS until the pinpad reports
            // DT_PPAD_ENO_DATA, which ends the loop. An empty batch returns an empty array. Any
            // other pinpad error propagates, and the records collected so far are lost.
            List<TLV[]> trs = new List<TLV[]>();
            TRANSACTION_RECORD_TYPE rtype = TRANSACTION_RECORD_TYPE.FIRST_RECORD;
            while (true)
            {
                try
                {
                    TLV[] report = GetReportTags_AllWithTLV(rtype);

                    rtype = TRANSACTION_RECORD_TYPE.NEXT_RECORDS;
                    trs.Add(report);
                }
                catch (PinpadException inner)
                {
                    if (inner.errorCode == PPErrors.DT_PPAD_ENO_DATA)
                        break;
                    else
                        throw;
                }
            }
            return trs.ToArray();
        }

        /// <summary>
        /// Walks the records the same way as GetAllTransactionsReport_WithTLV but keeps only some
        /// of them.
        /// </summary>
        public TLV[][] StartReport()
        {
            List<TLV[]> trs = new List<TLV[]>();
            TRANSACTION_RECORD_TYPE rtype = TRANSACTION_RECORD_TYPE.FIRST_RECORD;
            while (true)
            {
                try
                {
                    TLV[] report = GetReportTags_AllWithTLV(rtype);
                    // rtype advances before the filters below, so a skipped record does not make
                    // the next call ask for FIRST_RECORD again.
                    rtype = TRANSACTION_RECORD_TYPE.NEXT_RECORDS;
                    // A record is kept only if its status tag 57093 is 0, its remark tag 57106 is
                    // present and not 1, and its transaction type tag, if any, is not 5 or 9.
                    TLV stat = TLV.findLastTag((int)BORICA_TAGS.TAG_DF05_TRANSACTION_RESULT, report);
                    if (stat == null)
                        continue;

                    if (stat.IntValue != 0)
                        continue;

                    TLV remark = TLV.findLastTag((int)BORICA_TAGS.TAG_DF12_REMARK, report);
                    if (remark == null)
                        continue;
                    if (remark.IntValue == 1)
                        continue;

                    TLV transType = TLV.findLastTag((int)BORICA_TAGS.TAG_DF10_TRANSACTION_TYPE, report);
                    if (transType != null && (transType.IntValue == (int)BORICA_TRANSACTION_TYPE.AUTHORIZATION || transType.IntValue == (int)BORICA_TRANSACTION_TYPE.VOID_AUTHORIZATION))
                        continue;

                    trs.Add(report);
                }
                catch (PinpadException inner)
                {
                    if (inner.errorCode == PPErrors.DT_PPAD_ENO_DATA)
                        break;
                    else
                        throw;
                }
            }

            return trs.ToArray();
        }

        /// <summary>
        /// Requests every BORICA_TAGS value for the record chosen by type.
        /// </summary>
        public TLV[] GetReportTags_AllWithTLV(TRANSACTION_RECORD_TYPE type)
        {
            List<BORICA_TAGS> tags = new List<BORICA_TAGS>();

            foreach (BORICA_TAGS val in Enum.GetValues(typeof(BORICA_TAGS)))
            {
                tags.Add(val);
            }
            return GetReportTags(type, tags.ToArray());
        }

        /// <summary>
        /// The request is the record type as two big-endian bytes followed by the encoded tag list,
        /// sent as sub-command 0x04.
        /// </summary>
        public TLV[] GetReportTags(TRANSACTION_RECORD_TYPE type, BORICA_TAGS[] tags)
        {
            int val = (int)type;
            byte[] cmd = new byte[] { (byte)(val >> 8), (byte)(val) };
            byte[] tagBuffer = TLV.makeTagList(Array.ConvertAll(tags, value => (ulong)value));

            List<byte> request = new List<byte>();
            request.AddRange(cmd);
            request.AddRange(tagBuffer);
            TLV[] tlvs=TLV.decodeTags(BoricaCommand(0x04, request.ToArray()));
            DebugPrintTags(tags, tlvs, "GetReportTags");
            return tlvs;
        }

        private void DebugPrintTags(BORICA_TAGS[] requested, TLV[] tags, string message)
        {
        }

        /// <summary>
        /// The count is a big-endian 16-bit value from the first two bytes of the reply.
        /// </summary>
        public int GetReportRecordsCnt()
        {
            byte[] result = BoricaCommand(0x05, null);
            return (result[0] << 8) | (result[1]);
        }

        /// <summary>
        /// Six bytes with the year as an offset from 2000, so byte value 30 gives year 2030.
        /// Out-of-range fields make the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public DateTime GetDateTime()
        {
            byte[] result = BoricaCommand(0x07, null);
            return new DateTime(result[0] + 2000, result[1], result[2], result[3], result[4], result[5]);
        }

        /// <summary>
        /// Calls rtcSetDateTime with the local clock, not SetDateTime below.
        /// </summary>
        public void SetCurrentDateTime()
        {
            rtcSetDateTime(DateTime.Now);
        }

        /// <summary>
        /// Uses the layout GetDateTime reads. The year is stored as a one-byte offset from 2000, so
        /// only years 2000 to 2255 come back unchanged.
        /// </summary>
        public void SetDateTime(DateTime date)
        {
            byte[] cmd = new byte[6];

            cmd[0] = (byte)(date.Year - 2000);
            cmd[1] = (byte)date.Month;
            cmd[2] = (byte)date.Day;
            cmd[3] = (byte)date.Hour;
            cmd[4] = (byte)date.Minute;
            cmd[5] = (byte)date.Second;

            BoricaCommand(0x08, cmd);
        }

        /// <summary>
        /// Byte 0 gives the reversal state; 0x52 and 0x43 are the ASCII letters R and C in the enum
        /// names. Any other value leaves Rvrsl at its default. A nonzero byte 1 means end of day is
        /// required.
        /// </summary>
        public PinPadStatus GetPinPadStatus()
        {
            byte[] result = BoricaCommand(0x1A, null);
            PinPadStatus status = new PinPadStatus();
            switch (result[0])
            {
                case 0x00: status.Rvrsl = Reversal.NoReversal; break;
                case 0x52: status.Rvrsl = Reversal.Reversal_R; break;
                case 0x43: status.Rvrsl = Reversal.HangTransaction_C; break;
            }
            status.EndOfDayRequred = (result[1] != 0);
            return status;
        }

        /// <summary>
        /// The request is the transaction number as four big-endian bytes followed by the tag list,
        /// sent as sub-command 0x24.
        /// </summary>
        public TLV[] GetReportTagsByStan(int transactionNum, BORICA_TAGS[] boricaTags)
        {
            byte[] param = new byte[] { (byte)(transactionNum >> 24), (byte)(transactionNum >> 16), (byte)(transactionNum >> 8), (byte)(transactionNum) };
            byte[] data = TLV.makeTagList(Array.ConvertAll(boricaTags, value => (ulong)value));

            List<byte> request = new List<byte>();
            request.AddRange(param);
            request.AddRange(data);

            return TLV.decodeTags(BoricaCommand(0x24, request.ToArray()));
        }

        /// <summary>
        /// Sends the password as ASCII bytes as the whole payload of sub-command 0x0B.
        /// </summary>
        public void DeleteBatch(string password)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(password);
            BoricaCommand(0x0B, data);
        }

        #endregion
    }
}
