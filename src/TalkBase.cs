/*
 * Declares a row type keyed by QuestID, with integer fields and four arrays, and a manager that
 * loads it through TableManager.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class TalkBase // 任务对话表
{
	[ProtoMember(1),Description("任务ID")]
	public int QuestID;
	[ProtoMember(2),Description("前置任务")]
	public int PreQuest;
	[ProtoMember(3),Description("触发条件")]
	public int Condition;
	[ProtoMember(4),Description("触发场景")]
	public int TriggerLevel;
	[ProtoMember(5),Description("限制场景")]
	public int LimitLevel;
	[ProtoMember(6),Description("头像")]
	public string[] Icon;
	[ProtoMember(7),Description("名称")]
	public string[] Name;
	[ProtoMember(8),Description("居左居右")]
	public int[] LeftRight;
	[ProtoMember(9),Description("内容")]
	public string[] Text;
}

public class TalkBaseManager : TableManager<TalkBase, TalkBaseManager>
{
	public override long Key(TalkBase item)
	{
		// QuestID is the key, so only one row per quest stays reachable; a repeat is logged and
		// the later row replaces it.
		return item.QuestID;
	}
}
