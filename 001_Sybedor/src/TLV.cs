using System;
using System.Collections.Generic;

namespace Sybedor
{
    /// <summary>
    /// One BER-TLV item. The tag number is its encoded bytes read big-endian (0x9A, 0x9F21,
    /// 0xDF01): a first byte whose low five bits are all set is followed by further tag bytes,
    /// each but the last with its top bit set. A length below 0x80 is one byte; a longer one is
    /// 0x80 plus the count of big-endian length bytes that follow (0x81 0xC8 for 200).
    /// </summary>
    public class TLV
    {
        public int tag;
        public byte[] value;

        public TLV(int tag, byte[] value)
        {
            this.tag = tag;
            this.value = value;
        }

        /// <summary>
        /// The value read as a big-endian unsigned number; an empty value gives 0.
        /// </summary>
        public int IntValue
        {
            get
            {
                int ret = 0;
                foreach (byte b in value)
                    ret = (ret << 8) | b;
                return ret;
            }
        }

        public static TLV findLastTag(int tag, TLV[] tags)
        {
            return Array.FindLast(tags, t => t.tag == tag);
        }

        public static TLV tlvWithInt(int tag, int value, int size)
        {
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++)
                data[i] = (byte)(value >> (8 * (size - 1 - i)));
            return new TLV(tag, data);
        }

        private static void addTag(List<byte> buf, ulong tag)
        {
            int n = 1;
            while (n < 8 && (tag >> (8 * n)) != 0)
                n++;
            for (int i = n - 1; i >= 0; i--)
                buf.Add((byte)(tag >> (8 * i)));
        }

        public static byte[] makeTagList(ulong[] tags)
        {
            List<byte> buf = new List<byte>();
            foreach (ulong tag in tags)
                addTag(buf, tag);
            return buf.ToArray();
        }

        public static byte[] encodeTags(TLV[] tags)
        {
            List<byte> buf = new List<byte>();
            foreach (TLV t in tags)
            {
                addTag(buf, (ulong)(uint)t.tag);
                int len = t.value.Length;
                if (len < 0x80)
                    buf.Add((byte)len);
                else
                {
                    int n = len > 0xFFFFFF ? 4 : len > 0xFFFF ? 3 : len > 0xFF ? 2 : 1;
                    buf.Add((byte)(0x80 | n));
                    for (int i = n - 1; i >= 0; i--)
                        buf.Add((byte)(len >> (8 * i)));
                }
                buf.AddRange(t.value);
            }
            return buf.ToArray();
        }

        /// <summary>
        /// Reads one tag number at pos, as makeTagList writes it; used for tag lists too.
        /// </summary>
        public static int readTag(byte[] data, ref int pos)
        {
            int tag = data[pos++];
            if ((tag & 0x1F) == 0x1F)
            {
                byte b;
                do
                {
                    b = data[pos++];
                    tag = (tag << 8) | b;
                } while ((b & 0x80) != 0);
            }
            return tag;
        }

        public static TLV[] decodeTags(byte[] data)
        {
            return decodeTags(data, 0, data.Length);
        }

        /// <summary>
        /// A truncated item at the end throws IndexOutOfRangeException or ArgumentException.
        /// </summary>
        public static TLV[] decodeTags(byte[] data, int offset, int length)
        {
            List<TLV> ret = new List<TLV>();
            int pos = offset, end = offset + length;
            while (pos < end)
            {
                int tag = readTag(data, ref pos);
                int len = data[pos++];
                if ((len & 0x80) != 0)
                {
                    int n = len & 0x7F;
                    len = 0;
                    while (n-- > 0)
                        len = (len << 8) | data[pos++];
                }
                if (pos + len > end)
                    throw new ArgumentException("TLV length past the end of data");
                byte[] value = new byte[len];
                Array.Copy(data, pos, value, 0, len);
                pos += len;
                ret.Add(new TLV(tag, value));
            }
            return ret.ToArray();
        }
    }
}
