/*
 * Declares a row type loaded from JSON and a manager whose Init copies the rows into a dictionary
 * keyed by Id for lookup.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class Task // 任务表
{
	[ProtoMember(1),Description("关卡id")]
	public int Id;
	[ProtoMember(2),Description("奖励Id")]
	public int RewardId;
	[ProtoMember(3),Description("任务名")]
	public string Name;
	[ProtoMember(4),Description("任务目标")]
	public int Type;
	[ProtoMember(5),Description("目标数量")]
	public int Target;
	[ProtoMember(6),Description("目标数量2")]
	public int Target2;
	[ProtoMember(7),Description("完成次数")]
	public int Count;
}

public class TaskManager : TableManagerJson<Task, TaskManager>
{
	public Dictionary<int, Task> mItems;
	public override void Init()
	{
		mItems = new Dictionary<int, Task>();
		foreach (var item in itemsArray)
		{
			// Dictionary.Add throws on a repeated Id, which ends Init and with it the manager's
			// constructor.
			mItems.Add(item.Id, item);
		}
	}

	public Task GetItem(int key)
	{
		if (mItems.ContainsKey(key))
		{
			return mItems[key];
		}
		return null;
	}
}
