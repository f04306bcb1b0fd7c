using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class DailyBase // 签到表
{
	[ProtoMember(1),Description("天数")]
	public int ID;
	[ProtoMember(2),Description("奖励")]
	public int Reward;
}

/// <summary>
/// Keyed by sign-in day, counted from 1.
/// </summary>
public class DailyBaseManager : TableManager<DailyBase, DailyBaseManager>
{
	public override long Key(DailyBase item)
	{
		return item.ID;
	}
}
