using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Xml;
using System.Xml.Linq;

/// <summary>Socket steps of the TCP login and the XML helpers of the server's files.</summary>
internal static class SocketHelper
{
    internal static void SetNoDelay(Socket socket)
    {
        socket.NoDelay = true;
    }

    /// <summary>Connects within the timeout (ms); a failure leaves the socket unconnected.</summary>
    internal static void Connect(Socket socket, string ip, int port, int timeout)
    {
        try
        {
            IAsyncResult result = socket.BeginConnect(ip, port, null, null);
            if (result.AsyncWaitHandle.WaitOne(timeout))
                socket.EndConnect(result);
        }
        catch (Exception ex)
        {
            Logger.Warning(ip + ":" + port + " " + ex.Message);
        }
    }

    /// <summary>True while the socket is connected and not closed by the other side.</summary>
    internal static bool IsConnected(Socket socket)
    {
        return socket.Connected && !(socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0);
    }

    internal static void Send(Socket socket, byte[] data)
    {
        socket.Send(data);
    }

    /// <summary>Waits up to timeout ms for data; returns the bytes available, 0 when none came.</summary>
    internal static int WaitForData(Socket socket, int timeout)
    {
        return socket.Poll(timeout * 1000, SelectMode.SelectRead) ? socket.Available : 0;
    }

    /// <summary>Drops what arrived before the ping, so the next read is its answer.</summary>
    internal static void DiscardAvailable(Socket socket)
    {
        byte[] buffer = new byte[256];
        while (socket.Available > 0)
            socket.Receive(buffer);
    }

    internal static void Close(Socket socket)
    {
        try
        {
            socket.Close();
        }
        catch
        {
        }
    }

    internal static string readXAttribute(XElement element, string name)
    {
        return (string)element.Attribute(name);
    }

    /// <summary>The attribute, else the child element of that name; empty when there is neither.</summary>
    internal static string readXElement(XElement element, string name)
    {
        return (string)element.Attribute(name) ?? (string)element.Element(name) ?? string.Empty;
    }

    internal static XElement ToXElement(IEnumerable<string> values, string name)
    {
        return new XElement(name, values.Select(value => new XElement("Value", value)));
    }

    /// <summary>An element with one child per public property of the value.</summary>
    internal static XElement ToXElement(object value, string name = null)
    {
        Type type = value.GetType();
        return new XElement(name ?? type.Name.Split('`')[0], type.IsPrimitive ? value : (object)type.GetProperties().Select(p => new XElement(p.Name, p.GetValue(value, null))));
    }

    internal static string GetDetails(Exception ex)
    {
        return ex.ToString();
    }

    internal static string GetStackTrace(Exception ex)
    {
        return ex.StackTrace;
    }

    /// <summary>Drops characters XML cannot carry (device bytes in messages).</summary>
    internal static string Escape(string text)
    {
        return new string(text.Where(XmlConvert.IsXmlChar).ToArray());
    }

    internal static bool TryParseDecimal(string text, out decimal value)
    {
        return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
    }
}
