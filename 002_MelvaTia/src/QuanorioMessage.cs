/*
 * Holds one protocol message as a dictionary from lowercase hex tag keys to raw value bytes. It
 * converts that dictionary to and from the wire frame: STX, a two-byte payload length, the
 * payload, ETX and a two-byte CRC of the payload, with multi-byte numbers high byte first. The
 * payload is a run of entries, each made of a two-byte tag, a two-byte length and the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelvaTia.Exceptions;

namespace MelvaTia
{
    public class QuanorioMessage
    {
        /// <summary>
        /// Keys are lowercase hex of the tag bytes, so F1 01 is "f101"; every lookup lowercases its
        /// argument to match.
        /// </summary>
        internal Dictionary<string, byte[]> TagDictionary { get; set; }

        public enum Constants
        {
            Stx = 0x02,
            Etx = 0x03,
            Ack = 0x06,
            Nack = 0x15
        }

        /// <summary>
        /// Example: length bytes 00 0A give a 10-byte payload at indexes 3 to 12, the ETX slot at
        /// 13 and the CRC at 14 and 15. Only the length and CRC are checked, not the STX and ETX
        /// bytes. A CRC mismatch stays a CalculateCrcException. Any other failure, such as a frame
        /// shorter than its length says, becomes a DataParseException.
        /// </summary>
        public QuanorioMessage(byte[] data)
        {
            try
            {
                TagDictionary = new Dictionary<string, byte[]>();
                var len = new[] {data[1], data[2]};

                var pkgLen = BitConverter.ToUInt16(len.Reverse().ToArray(), 0);

                var payload = new byte[pkgLen];
                Array.Copy(data, 3, payload, 0, pkgLen);

                var crc = new[] { data[pkgLen + 4], data[pkgLen + 5] };
                var calcCrc = CalculateCrc16(payload);
                var pkgCrc = BitConverter.ToUInt16(crc.Reverse().ToArray(), 0);
                if (!calcCrc.Equals(pkgCrc))
                {
                    throw new CalculateCrcException();
                }

                ParseTagData(payload);
            }
            catch (CalculateCrcException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DataParseException(e);
            }
        }

        /// <summary>
        /// Removes one entry from the front and recurses on the rest. A duplicate tag, or a length
        /// running past the data, throws; the constructor turns either into DataParseException.
        /// </summary>
        private void ParseTagData(byte[] tagsDataB)
        {
            if (tagsDataB != null && tagsDataB.Length != 0)
            {
                var tag = new byte[2];
                var len = new byte[2];
                Array.Copy(tagsDataB, 0, tag, 0, 2);
                Array.Copy(tagsDataB, 2, len, 0, 2);

                var pkgLen = BitConverter.ToUInt16(len.Reverse().ToArray(), 0);

                var value = new byte[pkgLen];
                Array.Copy(tagsDataB, 4, value, 0, pkgLen);

                var tagS = ByteArrayToString(tag);
                TagDictionary.Add(tagS.ToLower(), value);

                // Example: 12 bytes holding a 3-byte value leave 12 - (2 + 2 + 3) = 5 bytes for
                // the next call.
                var remainingLength = tagsDataB.Length - (tag.Length + len.Length + pkgLen);
                var remainder = new byte[remainingLength];
                Array.Copy(tagsDataB, (tag.Length + len.Length + pkgLen), remainder, 0, remainingLength);
                ParseTagData(remainder);

            }
        }

        public QuanorioMessage()
        {
            TagDictionary = new Dictionary<string, byte[]>();
        }

        public void AddTagHex(string tag, string value)
        {
            if (!string.IsNullOrEmpty(tag) && tag.Length <= 4 && !string.IsNullOrEmpty(value) && value.Length < int.MaxValue)
            {
                TagDictionary.Add(tag.ToLower(), HexStringToByteArray(value));
            }
        }

        /// <summary>
        /// Null or empty values and tags over four characters are skipped without error; a tag
        /// already present throws ArgumentException.
        /// </summary>
        public void AddTag(string tag, byte[] value)
        {
            if (!string.IsNullOrEmpty(tag) && tag.Length <= 4 && value != null && value.Length != 0 && value.Length < int.MaxValue)
            {
                TagDictionary.Add(tag.ToLower(), value);
            }
        }

        /// <summary>
        /// One- or two-byte tags are keyed by their hex, so F0 04 becomes "f004".
        /// </summary>
        public void AddTag(byte[] tag, byte[] value)
        {
            if (tag != null && tag.Length != 0 && tag.Length <= 2 && value != null && value.Length != 0 && value.Length < int.MaxValue)
            {
                TagDictionary.Add(ByteArrayToString(tag).ToLower(), value);
            }
        }

        public string GetTagValueHexS(string tag)
        {
            if (tag != null && TagDictionary.ContainsKey(tag.ToLower()))
                return ByteArrayToString(TagDictionary[tag.ToLower()]);

            return null;
        }

        public void RemoveTag(string tag)
        {
            if (tag != null)
                TagDictionary.Remove(tag.ToLower());
        }
        

        /// <summary>
        /// Returns the stored array itself, or null when absent.
        /// </summary>
        public byte[] GetTagValue(string tag)
        {
            if (TagDictionary.ContainsKey(tag.ToLower()))
                return TagDictionary[tag.ToLower()];

            return null;
        }

        /// <summary>
        /// Each key is turned back into tag bytes, so keys must be even-length hex. Lengths are
        /// written as two bytes, keeping only their low 16 bits.
        /// </summary>
        public byte[] BuildMessage()
        {
            var payload = new List<byte>();
            foreach (var item in TagDictionary)
            {
                var tag = HexStringToByteArray(item.Key);
                var len = Get2BytesOfInt(item.Value.Length);

                payload.AddRange(tag);
                payload.AddRange(len);
                payload.AddRange(item.Value);
            }

            var payloadLen = Get2BytesOfInt(payload.Count);

            var crc = Get2BytesOfInt(CalculateCrc16(payload.ToArray()));

            var pkg = new List<byte> { (byte)Constants.Stx };
            pkg.AddRange(payloadLen);
            pkg.AddRange(payload);
            pkg.Add((byte)Constants.Etx);
            pkg.AddRange(crc);


            return pkg.ToArray();
        }

        /// <summary>
        /// Odd-length input throws ArgumentOutOfRangeException on the last digit; non-hex
        /// characters throw FormatException.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        public static string ByteArrayToString(byte[] ba)
        {
            var hex = new StringBuilder(ba.Length * 2);
            foreach (var b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// For each data bit, most significant first: shift left, XOR 0x8005 if bit 15 was set,
        /// then XOR 0x8005 again if the data bit is one. Masking only at the end gives the same low
        /// 16 bits, since higher bits never shift down. An empty array gives 0. Building frames and
        /// checking them both use this method.
        /// </summary>
        public static int CalculateCrc16(byte[] bytes)
        {
            var j = 0;
            var crc = 0;
            
            for (var i = 0; i < bytes.Length; i++)
            {
                j = 0x80;
                for (; j != 0; j >>= 1)
                {
                    if ((crc & 0x8000) != 0)
                    {
                        crc = (crc << 1) ^ 0x8005;
                    }
                    else
                    {
                        crc <<= 1;
                    }
                    if ((bytes[i] & j) != 0)
                    {
                        crc = (crc ^ 0x8005);
                    }
                }
            }

            crc = crc & 0xFFFF;

            return crc;
        }

        /// <summary>
        /// Returns the low 16 bits, high byte first: 300 (0x012C) gives 01 2C, and 70000 (0x11170)
        /// gives 11 70.
        /// </summary>
        private byte[] Get2BytesOfInt(int number)
        {
            var bytes = BitConverter.GetBytes(number);

            Array.Reverse(bytes);

            var result = new byte[2];
            Array.Copy(bytes, 2, result, 0, 2);

            return result;
        }

        /// <summary>
        /// Returns null only for an absent tag; a null tag throws.
        /// </summary>
        public string GetTagValueS(string tag)
        {
            try
            {
                return Encoding.ASCII.GetString(TagDictionary[tag.ToLower()]);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var tag in TagDictionary)
            {
                sb.AppendLine();
                sb.Append(tag.Key).Append(": ")
                    .Append(ByteArrayToString(tag.Value));
            }

            return sb.ToString();
        }
    }
}
