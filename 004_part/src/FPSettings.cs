using System.Globalization;

namespace ZFPlabTranslator.Server
{
    /// <summary>
    /// A client's printer connection (Port.GetSettings): a serial port at a baud rate, or TCP to an
    /// address and port with a password. The string members take the values as a URL gives them.
    /// </summary>
    internal sealed class FPSettings
    {
        /// <summary>An unused serial port is closed after this many seconds, checked every ReleaseCOMChecInterval s.</summary>
        internal static int ReleaseCOMInactiveTimeOut = 10;
        internal static int ReleaseCOMChecInterval = 1;

        internal ClientSession session;
        internal string com;
        internal int baud = 115200;
        internal bool tcp;
        internal string ip;
        internal int port;
        internal string password = string.Empty;
        internal bool keepPortOpen;
        internal bool keepPortOpenAlways;
        internal bool test;
        internal string defVer = ConfigPaths.DefaultVersion;
        internal string servVer = typeof(FPSettings).Assembly.GetName().Version.ToString();
        internal string ClientID = string.Empty;
        internal bool Initialized;
        internal bool Valid;
        internal bool Changed;

        internal string _baud { get { return baud.ToString(CultureInfo.InvariantCulture); } set { baud = int.Parse(value, CultureInfo.InvariantCulture); } }
        internal string _tcp { get { return tcp ? "1" : "0"; } set { tcp = value.Trim() == "1"; } }
        internal string _port { get { return port.ToString(CultureInfo.InvariantCulture); } set { port = int.Parse(value, CultureInfo.InvariantCulture); } }
        internal string _keepPortOpen { get { return keepPortOpen ? "1" : "0"; } set { keepPortOpen = value.Trim() == "1"; } }
        internal string _keepPortOpenAlways { get { return keepPortOpenAlways ? "1" : "0"; } set { keepPortOpenAlways = value.Trim() == "1"; } }

        /// <summary>A serial setting needs a port name and baud rate, a TCP one an address and port.</summary>
        internal void Validate()
        {
            this.Valid = this.tcp ? !string.IsNullOrEmpty(this.ip) && this.port > 0 : !string.IsNullOrEmpty(this.com) && this.baud > 0;
            if (!this.Valid)
                throw new ProtocolException(ErrorCode2.ClientArgValueWrongFormat, this.ToString());
        }

        public override string ToString()
        {
            return this.tcp ? this.ip + ":" + this.port : this.com + ":" + this.baud;
        }
    }
}
