/*
 * Declares a JSON-loaded row type and a manager that indexes its rows by ID in a dictionary built
 * once in Init.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class TaskType // 任务类型表
{
	[ProtoMember(1),Description("任务ID")]
	public int ID;
	[ProtoMember(2),Description("任务描述")]
	public string Desc;
	[ProtoMember(3),Description("任务类型")]
	public int Type;
}

public class TaskTypeManager : TableManagerJson<TaskType, TaskTypeManager>
{
	public Dictionary<int, TaskType> mItems;
	public override void Init()
	{
		mItems = new Dictionary<int, TaskType>();
		foreach (var item in itemsArray)
		{
			mItems.Add(item.ID, item);
		}
	}

	public TaskType GetItem(int key)
	{
		// An unknown ID gives null instead of an exception.
		if (mItems.ContainsKey(key))
		{
			return mItems[key];
		}
		return null;
	}
}
