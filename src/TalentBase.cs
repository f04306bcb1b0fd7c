/*
 * Declares a row type with an ID, a Type, an integer array PrePose, name and icon strings, a point
 * cost and several integer stat fields, plus a manager that keys rows by ID through TableManager.
 */
using System;

using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class TalentBase // 天赋表
{
	[ProtoMember(1),Description("天赋ID")]
	public int ID;
	[ProtoMember(2),Description("类型")]
	public int Type;
	[ProtoMember(3),Description("前置天赋")]
	public int[] PrePose;
	[ProtoMember(4),Description("名称")]
	public string Name;
	[ProtoMember(5),Description("升级消耗天赋点")]
	public int Point;
	[ProtoMember(6),Description("图标")]
	public string Icon;
	[ProtoMember(7),Description("氮气加速")]
	public int NitrogenAcceleration;
	[ProtoMember(8),Description("引擎动力")]
	public int EnginePower;
	[ProtoMember(9),Description("轮胎抓地力（百分比）")]
	public int TireGrip;
	[ProtoMember(10),Description("悬挂弹簧")]
	public int Spring;
	[ProtoMember(11),Description("最高速度")]
	public int MaximumSpeed;
	[ProtoMember(12),Description("获得氮气倍数")]
	public int NitrogenMultiple;
	[ProtoMember(13),Description("获得分数倍数")]
	public int FractionMultiple;
	[ProtoMember(14),Description("获得经验倍数")]
	public int RewardExpMultiple;
	[ProtoMember(15),Description("获得金币倍数")]
	public int RewardGoldMultiple;
}

public class TalentBaseManager : TableManager<TalentBase, TalentBaseManager>
{
	public override long Key(TalentBase item)
	{
		// With plain ID keys, GetItem(id) finds a row directly, and a duplicate ID leaves only the
		// last such row reachable.
		return item.ID;
	}
}
