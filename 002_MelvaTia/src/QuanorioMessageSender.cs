/*
 * Public entry point that runs one request-reply exchange with the device over a serial port. Each
 * call first reserves the port name in a static set shared by every instance, polling until it
 * succeeds. It then opens a fresh SerialPortSender, lets QuanorioSendingHandler send the frame and
 * read the reply, and releases the name in finally. The typed methods wrap the raw reply in the
 * matching response class. The Async variants run the same calls on a Task and deliver the result
 * to a callback.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelvaTia.Entity;

namespace MelvaTia
{
    public class QuanorioMessageSender
    {
        private readonly ILogger _log;
        private readonly string _comPortName;
        /// <summary>
        /// _timeout bounds the wait for the reply frame and _ackTimeout the wait for the
        /// acknowledgement. Both default to 60000 ms and are copied into the handler when it is
        /// built.
        /// </summary>
        private int _timeout;
        private int _ackTimeout;

        /// <summary>
        /// Set only by the constructors that take baud rate, parity, data bits and stop bits;
        /// otherwise getSerialPortSender uses SerialPortSender's fixed defaults.
        /// </summary>
        private bool _specifyComPortSettings = false;
        private int _baudRate;
        private Parity _parity;
        private int _dataBits;
        private StopBits _stopBits;

        /// <summary>
        /// Holds the timeouts and runs the exchange; one instance is reused for every transaction
        /// of this sender.
        /// </summary>
        private QuanorioSendingHandler _sendingHandler;

        /// <summary>
        /// Tries log4net first and falls back to console output if creating Logger throws. The
        /// timeouts stay at the 60000 ms defaults set by the chained private constructor.
        /// </summary>
        public QuanorioMessageSender(string comPortName): this()
        {
            try
            {
                _log = new Logger();
            }
            catch (Exception e)
            {
                _log = new ConsoleLoger();
                _log.Error("Cannot initialize log4net logger: " + e);
            }
            _comPortName = comPortName;

            _comPortName = comPortName;
            // A failure to build the handler is logged, not thrown.
            try
            {
                _sendingHandler = new QuanorioSendingHandler(_log, _ackTimeout, comPortName,
                    _timeout);
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
            }
        }

        /// <summary>
        /// Uses the caller's logger as given, with the default timeouts.
        /// </summary>
        public QuanorioMessageSender(string comPortName, ILogger logger) : this()
        {
            _log = logger;
            _comPortName = comPortName;
            try
            {
                _sendingHandler = new QuanorioSendingHandler(_log, _ackTimeout, comPortName,
                    _timeout);
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
            }
        }

        /// <summary>
        /// Here timeout comes before ackTimeout, unlike the constructors that take port settings.
        /// </summary>
        public QuanorioMessageSender(string comPortName, int timeout, int ackTimeout) : this()
        {
            _ackTimeout = ackTimeout;
            _timeout = timeout;
            try
            {
                _log = new Logger();
            }
            catch (Exception e)
            {
                _log = new ConsoleLoger();
                _log.Error("Cannot initialize log4net logger: " + e);
            }
            _comPortName = comPortName;
            _comPortName = comPortName;
            try
            {
                _sendingHandler = new QuanorioSendingHandler(_log, _ackTimeout, comPortName,
                    _timeout);
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
            }
        }
        public QuanorioMessageSender(string comPortName, int timeout, int ackTimeout, ILogger logger) : this()
        {
            _ackTimeout = ackTimeout;
            _timeout = timeout;
            _log = logger;
            _comPortName = comPortName;
            try
            {
                _sendingHandler = new QuanorioSendingHandler(_log, _ackTimeout, comPortName,
                    _timeout);
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
            }
        }

        /// <summary>
        /// Takes ackTimeout before timeout, the reverse of the three-argument constructor. Every
        /// transaction then opens the port with these settings instead of the defaults.
        /// </summary>
        public QuanorioMessageSender(string comPortName, int ackTimeout, int timeout, int baudRate, Parity parity, int dataBits, StopBits stopBits) : this()
        {
            _specifyComPortSettings = true;
            _ackTimeout = ackTimeout;
            _timeout = timeout;
            _baudRate = baudRate;
            _parity = parity;
            _dataBits = dataBits;
            _stopBits = stopBits;
            try
            {
                _log = new Logger();
            }
            catch (Exception e)
            {
                _log = new ConsoleLoger();
                _log.Error("Cannot initialize log4net logger: " + e);
            }
            _comPortName = comPortName;
            _comPortName = comPortName;
            try
            {
                _sendingHandler = new QuanorioSendingHandler(_log, _ackTimeout, comPortName,
                    _timeout);
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
            }
        }

        /// <summary>
        /// Same as the previous constructor, but with the caller's logger.
        /// </summary>
        public QuanorioMessageSender(string comPortName, int ackTimeout, int timeout, int baudRate, Parity parity, int dataBits, StopBits stopBits, ILogger logger) : this()
        {
            _specifyComPortSettings = true;
            _ackTimeout = ackTimeout;
            _timeout = timeout;
            _baudRate = baudRate;
            _parity = parity;
            _dataBits = dataBits;
            _stopBits = stopBits;
            _log = logger;
            _comPortName = comPortName;
            try
            {
                _sendingHandler = new QuanorioSendingHandler(_log, _ackTimeout, comPortName,
                    _timeout);
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
            }
        }

        /// <summary>
        /// Runs through this() before every public constructor's body, setting both timeouts to
        /// 60000 ms; the bodies may then overwrite them.
        /// </summary>
        private QuanorioMessageSender()
        {
            _timeout = 60000;
            _ackTimeout = 60000;
        }

        /// <summary>
        /// Static, so it serializes transactions on the same port name across all sender instances
        /// in the process, not only calls on this one.
        /// </summary>
        static ConcurrentHashSet<string> comPortNameSet = new ConcurrentHashSet<string>();
        /// <summary>
        /// Sends any message and returns the raw parsed reply. Errors are logged and rethrown. The
        /// port name is released in finally on success and failure alike, so a failed call does not
        /// block later ones.
        /// </summary>
        public QuanorioMessage MakeTransaction(QuanorioMessage request)
        {
            try
            {
                // Polls once a second until this call reserves the port; Add fails while another
                // transaction holds it, so checking and reserving are one step.
                while (!comPortNameSet.Add(_comPortName))
                {
                    Thread.Sleep(1000);
                }
                // A new sender opens the port in its constructor, and ProcessTransaction closes it
                // when done, so the port is open only during one exchange.
                var sender = getSerialPortSender();
                return _sendingHandler.ProcessTransaction(sender, request, 0);
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
                throw;
            }
            finally
            {
                comPortNameSet.Remove(_comPortName);
            }

        }

        /// <summary>
        /// Same flow as MakeTransaction, copying the reply's tags into a SaleResponse.
        /// </summary>
        public SaleResponse MakeSaleTransaction(SaleRequest request)
        {
            SerialPortSender sender = null;
            try
            {
                _log.Debug("123123");
                while (!comPortNameSet.Add(_comPortName))
                {
                    Thread.Sleep(1000);
                }
                sender = getSerialPortSender();
                return new SaleResponse(_sendingHandler.ProcessTransaction(sender, request, 0));
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
                throw;
            }
            finally
            {
                comPortNameSet.Remove(_comPortName);
            }
        }

        /// <summary>
        /// Same flow, wrapping the reply in a VoidResponse.
        /// </summary>
        public VoidResponse MakeVoidTransaction(VoidRequest request)
        {
            try
            {
                while (!comPortNameSet.Add(_comPortName))
                {
                    Thread.Sleep(1000);
                }
                var sender = getSerialPortSender();
                return new VoidResponse(_sendingHandler.ProcessTransaction(sender, request, 0));
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
                throw;
            }
            finally
            {
                comPortNameSet.Remove(_comPortName);
            }
        }

        /// <summary>
        /// Same flow, wrapping the reply in a SaleCashBackResponse, whose CashBackAmount needs tag
        /// F102 in the reply.
        /// </summary>
        public SaleCashBackResponse MakeSaleCashBackTransaction(SaleCashBackRequest request)
        {
            try
            {
                while (!comPortNameSet.Add(_comPortName))
                {
                    Thread.Sleep(1000);
                }
                var sender = getSerialPortSender();
                return new SaleCashBackResponse(_sendingHandler.ProcessTransaction(sender, request, 0));
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
                throw;
            }
            finally
            {
                comPortNameSet.Remove(_comPortName);
            }

        }

        /// <summary>
        /// Same conversion as QuanorioMessage.HexStringToByteArray: two hex digits per byte, so the
        /// input needs an even length.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        /// <summary>
        /// Starts the transaction on a new Task and returns at once. If the call fails, the
        /// exception has already been logged by MakeTransaction. The task then ends faulted, the
        /// callback is not called, and nothing here observes the exception.
        /// </summary>
        public void MakeTransactionAsync(QuanorioMessage request, Action<QuanorioMessage> callback)
        {
            var task = new Task(() =>
            {
                var response = MakeTransaction(request);
                callback(response);
            });
            task.Start();
        }

        /// <summary>
        /// Sale variant; failures behave as described for MakeTransactionAsync.
        /// </summary>
        public void MakeSaleTransactionAsync(SaleRequest request, Action<SaleResponse> callback)
        {
            var task = new Task(() =>
            {
                var response = MakeSaleTransaction(request);
                callback(response);
            });
            task.Start();
        }

        public void MakeVoidTransactionAsync(VoidRequest request, Action<VoidResponse> callback)
        {
            var task = new Task(() =>
            {
                var response = MakeVoidTransaction(request);
                callback(response);
            });
            task.Start();
        }

        public void MakeSaleCashBackTransactionAsync(SaleCashBackRequest request, Action<SaleCashBackResponse> callback)
        {
            var task = new Task(() =>
            {
                var response = MakeSaleCashBackTransaction(request);
                callback(response);
            });
            task.Start();
        }

        /// <summary>
        /// The exception handler also receives exceptions thrown by the callback itself, since both
        /// calls sit in the same try.
        /// </summary>
        public void MakeTransactionAsync(QuanorioMessage request, Action<QuanorioMessage> callback, Action<Exception> exceptionHandler)
        {
            var task = new Task(() =>
            {
                try
                {
                    var response = MakeTransaction(request);
                    callback(response);
                }
                catch (Exception e)
                {
                    exceptionHandler(e);
                }
            });
            task.Start();
        }

        public void MakeSaleTransactionAsync(SaleRequest request, Action<SaleResponse> callback, Action<Exception> exceptionHandler)
        {
            var task = new Task(() =>
            {
                try
                {
                    var response = MakeSaleTransaction(request);
                    callback(response);
                }
                catch (Exception e)
                {
                    exceptionHandler(e);
                }
            });
            task.Start();
        }

        public void MakeVoidTransactionAsync(VoidRequest request, Action<VoidResponse> callback, Action<Exception> exceptionHandler)
        {
            var task = new Task(() =>
            {
                try
                {
                    var response = MakeVoidTransaction(request);
                    callback(response);
                }
                catch (Exception e)
                {
                    exceptionHandler(e);
                }
            });
            task.Start();
        }

        public void MakeSaleCashBackTransactionAsync(SaleCashBackRequest request, Action<SaleCashBackResponse> callback, Action<Exception> exceptionHandler)
        {
            var task = new Task(() =>
            {
                try
                {
                    var response = MakeSaleCashBackTransaction(request);
                    callback(response);
                }
                catch (Exception e)
                {
                    exceptionHandler(e);
                }
            });
            task.Start();
        }

        /// <summary>
        /// Uses the stored port settings when a settings constructor was used. Otherwise it uses
        /// SerialPortSender's defaults: 115200 baud, no parity, 8 data bits and one stop bit. The
        /// port opens in the constructor, so a busy or missing port throws here, inside the
        /// reserved section.
        /// </summary>
        private SerialPortSender getSerialPortSender()
        {
            if (_specifyComPortSettings)
            {
                return new SerialPortSender(_comPortName, _baudRate, _parity, _dataBits, _stopBits, _log);
            }
            return new SerialPortSender(_comPortName, _log);

        }
    }
}
