// Packs src/Tables/<Type>.json into src/Resources/<Type>.bytes the way TableManager reads them:
// the rows (sorted by the manager's Key) as protobuf field 1, zlib-compressed, every byte xored
// with a key byte that is appended last. Run from the repository root, or pass its path.
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using LitJson;
using ProtoBuf;

[ProtoContract]
public class Table<T>
{
    [ProtoMember(1)]
    public T[] Items;
}

public static class Program
{
    const byte XorKey = 0x5A;

    public static int Main(string[] args)
    {
        string root = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
        Assembly game = typeof(PlayerData).Assembly;
        string[] sources = Directory.GetFiles(Path.Combine(root, "src", "Tables"), "*.json");
        Array.Sort(sources, StringComparer.Ordinal);
        foreach (string path in sources)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            Type rowType = game.GetType(name);
            Type managerType = game.GetType(name + "Manager");
            if (rowType == null || managerType == null)
            {
                Console.Error.WriteLine("TablePacker: no row type or manager for " + name);
                return 1;
            }

            // JsonMapper.ToObject<T[]>(json) for the row type.
            MethodInfo toObject = typeof(JsonMapper).GetMethod("ToObject", 1, new[] { typeof(string) });
            var rows = (Array)toObject.MakeGenericMethod(rowType.MakeArrayType()).Invoke(null, new object[] { File.ReadAllText(path) });

            // The manager's constructor would load the table, so Key is called on a bare instance.
            object manager = RuntimeHelpers.GetUninitializedObject(managerType);
            MethodInfo key = managerType.GetMethod("Key");
            var keys = new long[rows.Length];
            for (int i = 0; i < rows.Length; i++)
                keys[i] = (long)key.Invoke(manager, new[] { rows.GetValue(i) });
            Array.Sort(keys, rows);

            object table = Activator.CreateInstance(typeof(Table<>).MakeGenericType(rowType));
            table.GetType().GetField("Items").SetValue(table, rows);

            var packed = new MemoryStream();
            using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
                Serializer.NonGeneric.Serialize(zlib, table);
            byte[] data = packed.ToArray();
            for (int i = 0; i < data.Length; i++)
                data[i] ^= XorKey;

            string output = Path.Combine(root, "src", "Resources", name + ".bytes");
            using (var file = File.Create(output))
            {
                file.Write(data, 0, data.Length);
                file.WriteByte(XorKey);
            }
            Console.WriteLine("{0}: {1} rows -> {2}", name, rows.Length, output);
        }
        return 0;
    }
}
