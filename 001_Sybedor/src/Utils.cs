using System;
using System.Text;

namespace Sybedor
{
    public static class Utils
    {
        /// <summary>
        /// Upper-case hex, two digits a byte, no separators: { 0x0A, 0xFF } gives "0AFF".
        /// </summary>
        public static string HexToString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }

    public static class SharedExtension
    {
        public static byte[] SubArray(this byte[] data, int index, int length)
        {
            byte[] ret = new byte[length];
            Array.Copy(data, index, ret, 0, length);
            return ret;
        }
    }
}
