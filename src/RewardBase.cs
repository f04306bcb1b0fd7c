/*
 * Declares a row type keyed by RewardID, holding two text fields, two integers and a string array,
 * and a manager that loads it through TableManager.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class RewardBase // 奖励表
{
	[ProtoMember(1),Description("奖励ID")]
	public int RewardID;
	[ProtoMember(2),Description("奖励名称")]
	public string RewardName;
	[ProtoMember(3),Description("奖励描述")]
	public string RewardDesc;
	[ProtoMember(4),Description("游戏币")]
	public int Gold;
	[ProtoMember(5),Description("经验")]
	public int Exp;
	[ProtoMember(6),Description("道具")]
	public string[] Items;
}

public class RewardBaseManager : TableManager<RewardBase, RewardBaseManager>
{
	public override long Key(RewardBase item)
	{
		return item.RewardID;
	}
}
