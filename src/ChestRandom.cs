using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class ChestRandom // 抽奖品质权重表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("各品质权重")]
	public int[] Random;
}

/// <summary>
/// Random[i] is the weight of quality i + 1.
/// </summary>
public class ChestRandomManager : TableManager<ChestRandom, ChestRandomManager>
{
	public override long Key(ChestRandom item)
	{
		return item.ID;
	}
}
