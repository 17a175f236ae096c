/*
 * Base for serial devices. It holds the SerialPort and the device identity fields, and leaves
 * Connect and Disconnect to subclasses. ConnectAndExecute opens a port by name, builds the device
 * through a constructor that takes a SerialPort, connects it and runs a callback. The port and
 * device are released afterwards unless keepConnection is set, or at once if a step fails.
 */
using System;
using System.IO.Ports;

namespace Sybedor
{
    public class DeviceException : Exception
    {
    }

    public abstract class DTDevice
    {
        public bool connected;

        /// <summary>
        /// True only when the string constructor opened the port itself.
        /// </summary>
        protected bool internalCom = false;

        protected int loaderVersion;

        protected string loaderVersionString;

        protected int firmwareVersion;

        protected string firmwareVersionString;

        protected int appVersion;

        protected string appVersionString;

        protected string firmwareName;

        protected string modelNumber;

        protected byte[] cpuSerial;

        protected string cpuSerialString;

        protected object cmdLock = new object();

        public SerialPort com;

        public abstract void Connect();

        public abstract void Disconnect();

        /// <summary>
        /// Requires com to be set. The write timeout is fixed at 1000 ms, while the read timeout
        /// comes from the caller.
        /// </summary>
        protected void setPort(int speed, int timeout, bool twoStopBits)
        {
            com.NewLine = "\r\n";
            com.BaudRate = speed;
            com.StopBits = twoStopBits ? StopBits.Two : StopBits.One;
            com.Parity = Parity.None;
            com.Handshake = Handshake.None;
            com.WriteTimeout = 1000; //write timeout 1000ms
            com.ReadTimeout = timeout; // read(cmd output) operation timeout in ms
        }

        protected DTDevice(SerialPort port)
        {
            com = port;
            internalCom = false;
        }

        /// <summary>
        /// Opens the port at once; a null or empty name throws before any port is created.
        /// </summary>
        protected DTDevice(string comPortName)
        {
            if (String.IsNullOrEmpty(comPortName))
                throw new Exception("No serial port selected");
            else
            {
                com = new SerialPort(comPortName);
                com.Open();
                internalCom = true;
            }
        }

        /// <summary>
        /// T needs a public constructor taking a SerialPort, because Activator finds it by argument
        /// type. comPortName is cast to String, so a value of another type throws
        /// InvalidCastException inside the try. On any failure CleanUp disconnects the device,
        /// closes the port and the exception is rethrown.
        /// </summary>
        protected static void ConnectAndExecute<T>(object comPortName, bool keepConnection, Action<T> onSuccess)
            where T : DTDevice
        {
            T device = null;
            SerialPort port = null;

            Action CleanUp = () =>
            {
                if (device != null)
                    device.Disconnect();
                device = null;

                if (port != null)
                    port.Close();
                port = null;
            };

            try
            {
                if (String.IsNullOrEmpty((String)comPortName))
                    throw new Exception("No serial port selected");
                else
                {
                    port = new SerialPort((String)comPortName);
                    port.Open();
                }

                device = (T)Activator.CreateInstance(typeof(T), port);
                device.Connect();

                onSuccess(device);

                // With keepConnection set, the open port is reachable only through the device
                // handed to onSuccess.
                if (!keepConnection)
                {
                    CleanUp();
                }
            }
            catch (Exception ex)
            {
                CleanUp();
                throw ex;
            }
        }
    }
}
