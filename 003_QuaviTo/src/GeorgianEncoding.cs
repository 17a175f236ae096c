using System.Text;

/// <summary>
/// Single-byte Georgian code page of the printers (GEOSTD8 layout): bytes 0xC0-0xE0 are the
/// Mkhedruli letters U+10D0-U+10F0, every other byte is code page 1252.
/// </summary>
public sealed class GeorgianEncoding : Encoding
{
    private static readonly Encoding Latin = Encoding.GetEncoding(1252);

    public override int GetByteCount(char[] chars, int index, int count)
    {
        return count;
    }

    public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
    {
        for (int i = 0; i < charCount; i++)
        {
            char c = chars[charIndex + i];
            bytes[byteIndex + i] = c >= '\u10D0' && c <= '\u10F0' ? (byte)(0xC0 + c - '\u10D0') : Latin.GetBytes(new[] { c })[0];
        }
        return charCount;
    }

    public override int GetCharCount(byte[] bytes, int index, int count)
    {
        return count;
    }

    public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
    {
        for (int i = 0; i < byteCount; i++)
        {
            byte b = bytes[byteIndex + i];
            chars[charIndex + i] = b >= 0xC0 && b <= 0xE0 ? (char)('\u10D0' + b - 0xC0) : Latin.GetChars(new[] { b })[0];
        }
        return byteCount;
    }

    public override int GetMaxByteCount(int charCount)
    {
        return charCount;
    }

    public override int GetMaxCharCount(int byteCount)
    {
        return byteCount;
    }
}
