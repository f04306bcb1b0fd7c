/*
 * Two base classes load a table named after the row type from the Table folder. TableManager
 * unmasks the bytes, inflates them with Zlib, deserializes an array with protobuf and maps each
 * subclass-defined Key to its index; TableManagerJson parses the text as a JSON array and then
 * runs the subclass's Init. If the asset is missing, both log an error and keep no rows.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using ProtoBuf;

public abstract class TableManager<T, U> : Singleton<U>
{
	[ProtoContract]
	private class ItemArray
	{
		[ProtoMember(1)]
		public T[] Items;
	}

	public delegate bool CallbackHandler(T item);

	public abstract long Key(T item);

	private ItemArray mItemArray;
	private SortedDictionary<long, int> mItemMap = new SortedDictionary<long, int>();

	internal TableManager()
	{
		var tableName = typeof(T).ToString();
		var textAsset = ResourcesManager.Load<TextAsset>("Table", tableName);
		if (textAsset == null)
		{
			Debug.LogErrorFormat("TableManager: 找不到表格数据数据[{0}]", tableName);
			return;
		}
		var data = textAsset.bytes;
		// The last byte is the mask: every earlier byte is XORed with it, and the mask byte itself
		// stays in the buffer handed to Zlib.
		var encode = data[data.Length - 1];
		for (int i = 0; i < data.Length - 1; i++)
		{
			data[i] ^= encode;
		}
		data = Zlib.DeCompress(data);
		mItemArray = GlobalScript.Deserialize<ItemArray>(data);
		for (var i = 0; i < mItemArray.Items.Length; i++)
		{
			var key = this.Key(mItemArray.Items[i]);
			// A duplicate key is logged with the array index rather than an ID, and the later row
			// overwrites the map entry.
			if (mItemMap.ContainsKey(key))
			{
				Debug.LogErrorFormat("TableManager: 存在重复Key表格数据[{0}] ID[{1}]", tableName, i);
			}
			mItemMap[key] = i;
		}
	}

	public T GetItem(long key)
	{
		int index = 0;
		if (mItemMap.TryGetValue(key, out index))
		{
			return mItemArray.Items[index];
		}
		return default(T);
	}

	public T[] GetAllItem()
	{
		return mItemArray.Items;
	}

	public System.ArraySegment<T> GetItems(int key)
	{
		// Matching keys lie in [key << 32, (key + 1) << 32); both scans need Items sorted
		// ascending by Key, and they yield an empty segment when nothing matches.
		var l = (long)key << 32;
		var r = (long)(key + 1) << 32;
		var begin = 0;
		var length = 0;
		var array = mItemArray.Items;
		while (begin < array.Length && Key(array[begin]) < l) { begin++; }
		while (begin + length < array.Length && Key(array[begin + length]) < r) { length++; }
		return new System.ArraySegment<T>(array, begin, length);
	}

	public void ForEach(int key, CallbackHandler handler)
	{
		var items = GetItems(key);
		for (int i = 0; i < items.Count; ++i)
		{
			var item = items.Array[items.Offset + i];
			if (!handler(item))
				break;
		}
	}
}


public abstract class TableManagerJson<T, U> : Singleton<U>
{
	public T[] itemsArray;
	public abstract void Init();

	public TableManagerJson()
	{
		var tableName = typeof(T).ToString();
		var textAsset = ResourcesManager.Load<TextAsset>("Table", tableName);
		if (textAsset == null)
		{
			Debug.LogErrorFormat("TableManager: 找不到表格数据数据[{0}]", tableName);
			return;
		}
		itemsArray = JsonMapper.ToObject<T[]>(textAsset.text);
		Init();
	}

	public T[] GetAllItem()
	{
		return itemsArray;
	}
}
