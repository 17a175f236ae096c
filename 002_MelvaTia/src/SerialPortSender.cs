/*
 * Thin wrapper over System.IO.Ports.SerialPort that opens the port when constructed, writes byte
 * frames and polls for incoming bytes. QuanorioSendingHandler drives it and calls Stop to close
 * the port once an exchange ends.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Text;

namespace MelvaTia
{
    public class SerialPortSender
    {
        private bool _continue;
        private readonly SerialPort _serialPort;
        private ILogger _log;

        public SerialPortSender(string comPortName, ILogger logger)
        {
            _log = logger;
            // Fixed settings: 115200 baud, no parity, 8 data bits and one stop bit. The 9,000,000
            // ms read and write timeouts equal 150 minutes; WaitForMessage applies its own
            // timeout.
            _serialPort = new SerialPort
            {
                PortName = comPortName,
                BaudRate = 115200,
                Parity = Parity.None,
                DataBits = 8,
                StopBits = StopBits.One,
                ReadTimeout = 9000000,
                WriteTimeout = 9000000
            };
            _serialPort.Open();
            _continue = true;
        }

        public SerialPortSender(string comPortName, int baudRate, Parity parity, int dataBits, StopBits stopBits, ILogger logger)
        {
            _log = logger;
            _serialPort = new SerialPort
            {
                PortName = comPortName,
                BaudRate = baudRate,
                Parity = parity,
                DataBits = dataBits,
                StopBits = stopBits,
                ReadTimeout = 9000000,
                WriteTimeout = 9000000
            };
            _serialPort.Open();
            _continue = true;
        }

        /// <summary>
        /// Blocks on ReadLine, up to the read timeout per line, and logs each line while _continue
        /// is set.
        /// </summary>
        public void Read()
        {
            while (_continue)
            {
                var message = _serialPort.ReadLine();
                _log.Debug(message);
            }
        }

        /// <summary>
        /// Reopens the port if it was closed, then writes the whole array and logs it as hex.
        /// </summary>
        public void SendMessage(byte[] message)
        {
            if (!_serialPort.IsOpen)
            {
                _serialPort.Open();
            }
            _log.Debug("Sending data: " + ByteArrayToString(message));
            _serialPort.Write(message, 0, message.Length);
        }

        /// <summary>
        /// Busy-polls BytesToRead without sleeping and returns everything buffered at the first
        /// non-empty check, which may be only part of a frame. Throws TimeoutException once more
        /// than timeout milliseconds pass with nothing to read.
        /// </summary>
        public byte[] WaitForMessage(int timeout)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            while (true)
            {
                var len = _serialPort.BytesToRead;
                if (len > 0)
                {
                    var singleResponse = new byte[len];
                    _serialPort.Read(singleResponse, 0, len);
                    _log.Debug("Received data: " + ByteArrayToString(singleResponse));
                    return singleResponse;
                }

                if (stopWatch.ElapsedMilliseconds > timeout)
                    throw new TimeoutException();
            }
        }

        /// <summary>
        /// Closing only an open port makes repeated calls do nothing.
        /// </summary>
        public void Stop()
        {
            if (_serialPort.IsOpen)
            {
                _serialPort.Close();
            }
        }

        /// <summary>
        /// Formats bytes for the debug log: a leading line break, then lowercase hex pairs each
        /// followed by a space, with a line break after every eighth byte. For example, 10 bytes
        /// print as a line of 8 and a line of 2.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            var ret = new StringBuilder();
            ret.AppendLine();
            var i = 0;
            foreach (var b in ba)
            {
                i++;
                ret.AppendFormat("{0:x2}", b);
                ret.Append(' ');
                if (i > 7)
                {
                    i = 0;
                    ret.AppendLine();
                }
            }
            return ret.ToString();
        }

    }
}
