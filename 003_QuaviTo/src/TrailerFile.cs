using System;
using System.IO;

/// <summary>
/// Allows you to work with data-block of original zfplab file.
/// </summary>
internal sealed class TrailerFile : IDisposable
{
    private Stream _innerStream;

    /// <summary>
    /// Read-only opens allow other readers; read-write opens lock the file against all other
    /// access.
    /// </summary>
    internal TrailerFile(string path, bool readOnly)
    {
        this._innerStream = File.Open(path, FileMode.Open, readOnly ? FileAccess.Read : FileAccess.ReadWrite, readOnly ? FileShare.Read : FileShare.None);
    }

    /// <summary>
    /// Trailer marker written after every appended block; each block is laid out as data, then a
    /// 4-byte length, then this marker.
    /// </summary>
    private static byte[] _paramMask = new byte[] { 0x44, 0x61, 0x6C, 0x65, 0x6B, 0x4C, 0x75, 0x63 };

    /// <summary>
    /// Level 0 returns the last appended block, level 1 the one before it, walking backwards from
    /// the end of the file.
    /// </summary>
    internal byte[] ReadEmbedded(int level)
    {
        byte[] data = new byte[_paramMask.Length];
        byte[] drt = new byte[4];
        int dlen = 0;
        _innerStream.Seek(0, SeekOrigin.End);
        for (int i = 0; i <= level; i++)
        {
            //move `input position` to the marker
            _innerStream.Seek(-_paramMask.Length, SeekOrigin.Current);
            //read the marker
            _innerStream.Read(data, 0, _paramMask.Length);
            //move `input position` back to the marker
            _innerStream.Seek(-_paramMask.Length, SeekOrigin.Current);
            //comparison
            for (int j = 0; j < _paramMask.Length; j++)
            {
                // A marker mismatch means the position is not at a block end or the level exceeds
                // the number of blocks.
                if (data[j] != _paramMask[j])
                {
                    throw new IndexOutOfRangeException("Data can't be load because data pointer is out of position. Please check data-structure of ZFPlab (specifically PlainText)");
                }
            }
            //move the `input position` to the Int32 block of data
            _innerStream.Seek(-4, SeekOrigin.Current);
            //read
            _innerStream.Read(drt, 0, 4);
            //move back
            _innerStream.Seek(-4, SeekOrigin.Current);
            //calculate length
            dlen = BitConverter.ToInt32(drt, 0);
            //move to start of byte-array
            _innerStream.Seek(-dlen, SeekOrigin.Current);
        }
        byte[] barr = new byte[dlen];
        _innerStream.Read(barr, 0, dlen);
        return barr;
    }

    /// <summary>
    /// Appends one block; the length and marker order here must match what ReadEmbedded expects.
    /// </summary>
    internal void WriteEmbedded(byte[] data)
    {
        _innerStream.Seek(0, SeekOrigin.End);
        _innerStream.Write(data, 0, data.Length);
        _innerStream.Write(BitConverter.GetBytes(data.Length), 0, 4);
        _innerStream.Write(_paramMask, 0, _paramMask.Length);
    }

    public void Dispose()
    {
        this._innerStream.Dispose();
    }
}
