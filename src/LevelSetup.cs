/*
 * Describes one level row and a manager that, when Init runs, copies the loaded rows into a
 * dictionary keyed by ID for GetItem.
 */
using System.Collections.Generic;

using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class LevelSetup // 关卡表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("名称")]
	public string Name;
	[ProtoMember(3),Description("场景")]
	public string Scene;
	[ProtoMember(4),Description("类型")]
	public int Type;
	[ProtoMember(5),Description("系列关卡")]
	public int[] Scenes;
	[ProtoMember(6),Description("通关奖励")]
	public int ClearReward;
	[ProtoMember(7),Description("反向")]
	public int Reverse;
	[ProtoMember(8),Description("黑夜")]
	public int Night;
}

public class LevelSetupManager : TableManagerJson<LevelSetup, LevelSetupManager>
{
	public Dictionary<int, LevelSetup> mItems;
	public override void Init()
	{
		mItems = new Dictionary<int, LevelSetup>();
		foreach (var item in itemsArray)
		{
			// A repeated level ID makes Add throw and leaves Init partly done.
			mItems.Add(item.ID, item);
		}
	}

	public LevelSetup GetItem(int key)
	{
		// A level ID not in the table yields null, so callers must check before use.
		if (mItems.ContainsKey(key))
		{
			return mItems[key];
		}
		return null;
	}
}
