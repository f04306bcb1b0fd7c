/*
 * Defines the item table row and a manager that, once Init runs, indexes the loaded rows by ID in
 * a dictionary that GetItem reads.
 */
using System.Collections.Generic;

using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class ItemBase // 物品表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("名称")]
	public string Name;
	[ProtoMember(3),Description("主类型")]
	public int MainType;
	[ProtoMember(4),Description("子类型")]
	public int SubType;
	[ProtoMember(5),Description("品质")]
	public int Quality;
	[ProtoMember(6),Description("需要账号等级")]
	public int Level;
	[ProtoMember(7),Description("价格")]
	public int Gold;
	[ProtoMember(8),Description("分解金币")]
	public int Decomposition;
	[ProtoMember(9),Description("合成消耗")]
	public int Synthesis;
	[ProtoMember(10),Description("模型")]
	public int Model;
}

public class ItemBaseManager : TableManagerJson<ItemBase, ItemBaseManager>
{
	public Dictionary<int, ItemBase> mItems;
	public override void Init()
	{
		mItems = new Dictionary<int, ItemBase>();
		// mItems stays null until this runs, so GetItem must not be called before Init.
		foreach (var item in itemsArray)
		{
			// Dictionary.Add throws on a repeated ID, so every row needs its own ID.
			mItems.Add(item.ID, item);
		}
	}

	public ItemBase GetItem(int key)
	{
		// An ID absent from the table gives null rather than an exception, so callers check the
		// result.
		if (mItems.ContainsKey(key))
		{
			return mItems[key];
		}
		return null;
	}
}
