/*
 * Declares a row type of an ID plus string and integer arrays, and a manager that loads it through
 * TableManager and keys each row by its ID.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class RandomAI // AI表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("头像")]
	public string[] Icon;
	[ProtoMember(3),Description("简单")]
	public int[] UnitBaseIDSimple;
	[ProtoMember(4),Description("普通")]
	public int[] UnitBaseIDCommon;
	[ProtoMember(5),Description("困难")]
	public int[] UnitBaseIDDifficult;
	[ProtoMember(6),Description("道具1")]
	public int[] ItemBaseI;
	[ProtoMember(7),Description("道具2")]
	public int[] ItemBaseII;
	[ProtoMember(8),Description("道具3")]
	public int[] ItemBaseIII;
	[ProtoMember(9),Description("道具4")]
	public int[] ItemBaseIV;
	[ProtoMember(10),Description("道具5")]
	public int[] ItemBaseV;
	[ProtoMember(11),Description("局内升级类型")]
	public int[] LevelUpType;
	[ProtoMember(12),Description("局内升级等级")]
	public int[] LevelUpLv;
}

public class RandomAIManager : TableManager<RandomAI, RandomAIManager>
{
	public override long Key(RandomAI item)
	{
		// Since keys are plain IDs, GetItem(id) returns the row, or null when the ID is absent.
		return item.ID;
	}
}
