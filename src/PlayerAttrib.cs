/*
 * Declares a row type identified by ID and Level together, and a manager that packs both into one
 * long key so either a single row or all levels of one ID can be fetched.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class PlayerAttrib // 车属性表
{
	[ProtoMember(1),Description("职业ID")]
	public int ID;
	[ProtoMember(2),Description("等级")]
	public int Level;
	[ProtoMember(3),Description("氮气加速")]
	public int NitrogenAcceleration;
	[ProtoMember(4),Description("引擎动力")]
	public int EnginePower;
	[ProtoMember(5),Description("轮胎抓地力（百分比）")]
	public int TireGrip;
	[ProtoMember(6),Description("悬挂弹簧")]
	public int Spring;
	[ProtoMember(7),Description("最高速度")]
	public int MaximumSpeed;
	[ProtoMember(8),Description("获得氮气倍数")]
	public int NitrogenMultiple;
	[ProtoMember(9),Description("获得分数倍数")]
	public int FractionMultiple;
	[ProtoMember(10),Description("获得经验倍数")]
	public int RewardExpMultiple;
	[ProtoMember(11),Description("获得金币倍数")]
	public int RewardGoldMultiple;
	[ProtoMember(12),Description("触发下一个寻路点距离")]
	public int NextWaypointPassRadius;
	[ProtoMember(13),Description("喷射概率")]
	public int NitrogenProbability;
	[ProtoMember(14),Description("升级消耗美元")]
	public int UseGem;
	[ProtoMember(15),Description("描述")]
	public string Desc;
}

public class PlayerAttribManager : TableManager<PlayerAttrib, PlayerAttribManager>
{
	public override long Key(PlayerAttrib item)
	{
		// ID fills the upper 32 bits and Level the lower ones: ID 3, Level 5 gives 3 × 4294967296
		// + 5 = 12884901893, and GetItems(3) then spans every non-negative Level of ID 3.
		return ((long)item.ID << 32) + item.Level;
	}

	public PlayerAttrib GetItem(int key1, int key2)
	{
		// This must pack the two values exactly as Key does, or lookups miss.
		return GetItem(((long)key1 << 32) + key2);
	}
}
