/*
 * Static helpers for opening and closing the loading window, protobuf-net byte serialization and
 * deep copying, and byte-to-hex conversion in both directions.
 */
using System;
using System.IO;
using ProtoBuf;
using System.Text;

/// <summary>
/// 全局静态方法
/// </summary>
public static class GlobalScript {

    public static void ShowLoadingStart()
    {
        Window<EmptyForLoadingWnd>.Open();
    }

    public static void ShowLoadingEnd()
    {
        Window<EmptyForLoadingWnd>.Close();
    }

    public static byte[] Serialize<T>(T instance)
    {
        MemoryStream ms = new MemoryStream();
        Serializer.Serialize<T>(ms, instance);
        return ms.ToArray();
    }

    public static T Deserialize<T>(byte[] buffer)
    {
        MemoryStream ms = new MemoryStream(buffer);
        return Serializer.Deserialize<T>(ms);
    }

    /// <summary>
    /// The copy is a serialize-then-deserialize round trip, so only members protobuf-net serializes
    /// carry over to the result.
    /// </summary>
    public static T DeepCopy<T>(T instance)
    {
        MemoryStream ms = new MemoryStream();
        Serializer.Serialize<T>(ms, instance);
        byte[] buf = ms.ToArray();

        ms = new MemoryStream(buf);
        return Serializer.Deserialize<T>(ms);
    }

    public static string ToHexString(this byte[] hex)
    {
        if (hex == null)
            return null;

        if (hex.Length == 0)
            return string.Empty;

        StringBuilder s = new StringBuilder();
        // "x2" gives two lowercase digits per byte, e.g. 10 becomes "0a".
        foreach (byte b in hex)
            s.Append(b.ToString("x2"));
        return s.ToString();
    }

    public static byte[] ToHexBytes(this string hex)
    {
        if (hex == null)
            return null;

        if (hex.Length == 0)
            return new byte[0];

        // An odd length drops the last character: "abc" gives l = 1 and the single byte 0xab.
        int l = hex.Length / 2;
        var b = new byte[l];
        for (int i = 0; i != l; ++i)
            b[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
        return b;
    }

}
