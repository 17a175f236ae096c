using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;

namespace Sybedor
{
    /// <summary>
    /// A TCP link to the bank host that the pinpad asks for. Received bytes are raised through
    /// OnSocketData from a reader thread; OnSocketClosed is raised when the far end closes or the
    /// link fails, not after Close.
    /// </summary>
    public class SimpleSocket
    {
        public delegate void SocketDataHandler(byte[] data);
        public delegate void SocketClosedHandker();

        public event SocketDataHandler OnSocketData;
        public event SocketClosedHandker OnSocketClosed;

        private TcpClient client;
        private Stream stream;
        private volatile bool closed;

        /// <summary>
        /// serverName is the name the TLS certificate is checked against; empty means host.
        /// </summary>
        public void Connect(string host, int port, string serverName)
        {
            client = new TcpClient();
            client.Connect(host, port);
            stream = OpenStream(client.GetStream(), String.IsNullOrEmpty(serverName) ? host : serverName);
            new Thread(readLoop) { IsBackground = true }.Start();
        }

        protected virtual Stream OpenStream(NetworkStream network, string serverName)
        {
            return network;
        }

        public void Write(byte[] data, int offset, int count)
        {
            stream.Write(data, offset, count);
        }

        public void Close()
        {
            closed = true;
            if (client != null)
                client.Close();
        }

        private void readLoop()
        {
            byte[] buf = new byte[4096];
            try
            {
                int n;
                while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                    if (OnSocketData != null)
                        OnSocketData(SharedExtension.SubArray(buf, 0, n));
            }
            catch { }
            if (!closed && OnSocketClosed != null)
                OnSocketClosed();
        }
    }

    /// <summary>
    /// The same link over TLS, with the system's certificate checks.
    /// </summary>
    public class SecureSocket : SimpleSocket
    {
        protected override Stream OpenStream(NetworkStream network, string serverName)
        {
            SslStream ssl = new SslStream(network);
            ssl.AuthenticateAsClient(serverName);
            return ssl;
        }
    }
}
