/*
 * Runs the device handshake for one transaction. It sends the request frame and expects an ACK
 * byte. It then reads bytes until a whole reply frame parses and answers it with ACK; on a bad CRC
 * it sends NACK and reads afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelvaTia.Entity;
using MelvaTia.Exceptions;

namespace MelvaTia
{
    internal class QuanorioSendingHandler
    {
        private readonly ILogger _log;

        private readonly string _comPortName;

        public int Timeout { get; set; }
        public int AckTimeout { get; set; }

        public QuanorioSendingHandler(ILogger log, int ackTimeout, string comPortName, int timeout)
        {
            _log = log;
            AckTimeout = ackTimeout;
            _comPortName = comPortName;
            Timeout = timeout;
        }

        /// <summary>
        /// tryNumber counts resends: any first byte other than ACK resends the frame. A request is
        /// therefore sent at most four times (tries 0 to 3) before the port is closed and
        /// DataSendingError is thrown. A timeout while waiting is not retried. Each recursion level
        /// logs and rethrows, and closes the port in finally.
        /// </summary>
        public QuanorioMessage ProcessTransaction(SerialPortSender serialPortSender, QuanorioMessage request, int tryNumber)
        {
            try
            {
                serialPortSender.SendMessage(request.BuildMessage());

                var response = serialPortSender.WaitForMessage(AckTimeout);
                if (response[0] != (byte) QuanorioMessage.Constants.Ack)
                {
                    if (tryNumber < 3)
                    {
                        return ProcessTransaction(serialPortSender, request, ++tryNumber);
                    }
                    serialPortSender.Stop();
                    throw new DataSendingError();

                }

                // Bytes that came after the ACK in the same read are the start of the reply.
                return SendAckAndReceiveResponse(serialPortSender, 0, response.Skip(1).ToArray());


            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
                throw;
            }
            finally
            {
                serialPortSender?.Stop();
            }
        }

        /// <summary>
        /// Bytes are accumulated because WaitForMessage returns whatever has arrived so far. A
        /// DataParseException means the frame is still incomplete, so the loop reads again with
        /// Timeout. Leftover bytes from the ACK read are tried first without a read. A bad CRC
        /// sends NACK and restarts with an empty buffer: three NACKs are sent (tries 0 to 2), and
        /// the call at try 3 throws DataSendingError.
        /// </summary>
        public QuanorioMessage SendAckAndReceiveResponse(SerialPortSender serialPortSender, int tryNumber, byte[] received = null)
        {
            var ackData = new byte[] { (byte)QuanorioMessage.Constants.Ack };
            var nackData = new byte[] { (byte)QuanorioMessage.Constants.Nack };
            if (tryNumber < 3)
            {
                try
                {
                    QuanorioMessage message = null;
                    var res = new List<byte>(received ?? new byte[0]);
                    var messageRead = false;
                    while (!messageRead)
                    {
                        if (res.Count == 0 || received == null)
                            res.AddRange(serialPortSender.WaitForMessage(Timeout));
                        received = null;
                        try
                        {
                            message = new QuanorioMessage(res.ToArray());
                            messageRead = true;
                        }
                        catch (DataParseException)
                        {
                        }
                    }

                    serialPortSender.SendMessage(ackData);
                    return message;
                }
                catch (CalculateCrcException)
                {
                    serialPortSender.SendMessage(nackData);
                    return SendAckAndReceiveResponse(serialPortSender, ++tryNumber);

                }
            }
            throw new DataSendingError();
        }
    }
}
