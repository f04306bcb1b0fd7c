using System.IO;
using System.IO.Compression;

public static class Zlib
{
    /// <summary>
    /// Inflates one zlib stream; bytes after its end (TableManager's key byte) are ignored.
    /// </summary>
    public static byte[] DeCompress(byte[] data)
    {
        using (var input = new MemoryStream(data))
        using (var zlib = new ZLibStream(input, CompressionMode.Decompress))
        using (var output = new MemoryStream())
        {
            zlib.CopyTo(output);
            return output.ToArray();
        }
    }
}
