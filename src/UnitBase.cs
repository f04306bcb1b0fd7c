/*
 * Declares a JSON-loaded row type of an ID and string fields, and a manager that fills a
 * dictionary keyed by ID in Init and returns null from GetItem for unknown IDs.
 */
using System.Collections.Generic;

using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class UnitBase // 物体表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("名称")]
	public string Name;
	[ProtoMember(3),Description("描述")]
	public string Desc;
	[ProtoMember(4),Description("图标")]
	public string Icon;
	[ProtoMember(5),Description("预置物")]
	public string Prefab;
	[ProtoMember(6),Description("展示预置物")]
	public string ShowPrefab;
}

public class UnitBaseManager : TableManagerJson<UnitBase, UnitBaseManager>
{
	public Dictionary<int, UnitBase> mItems;
	public override void Init()
	{
		mItems = new Dictionary<int, UnitBase>();
		foreach (var item in itemsArray)
		{
			// A repeated ID makes Add throw, so Init stops at that row.
			mItems.Add(item.ID, item);
		}
	}

	public UnitBase GetItem(int key)
	{
		if (mItems.ContainsKey(key))
		{
			return mItems[key];
		}
		return null;
	}
}
