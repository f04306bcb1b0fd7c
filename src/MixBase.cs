/*
 * Declares a protobuf row type made only of integer fields, each tagged with a field number and a
 * Description label, and a manager that loads the matching table through TableManager and indexes
 * each row by its ID.
 */
using ProtoBuf;
using System.ComponentModel;

/// <summary>
/// The ProtoMember numbers identify fields in the encoded table data, so changing or reusing one
/// stops existing data from reading correctly.
/// </summary>
[ProtoContract()]
public class MixBase // 抽奖界面表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("局内属性最高等级")]
	public int MaxLevel;
	[ProtoMember(3),Description("抽一次消耗")]
	public int ChestOne;
	[ProtoMember(4),Description("倒计时时间")]
	public int CountdownTime;
	[ProtoMember(5),Description("氮气加速")]
	public int NitrogenAcceleration;
	[ProtoMember(6),Description("引擎动力")]
	public int EnginePower;
	[ProtoMember(7),Description("轮胎抓地力（百分比）")]
	public int TireGrip;
	[ProtoMember(8),Description("悬挂弹簧")]
	public int Spring;
	[ProtoMember(9),Description("最高速度")]
	public int MaximumSpeed;
	[ProtoMember(10),Description("第一名点数")]
	public int OnePoint;
	[ProtoMember(11),Description("第二名点数")]
	public int TwoPoint;
	[ProtoMember(12),Description("第三名点数")]
	public int ThreePoint;
	[ProtoMember(13),Description("第四名点数")]
	public int FourPoint;
	[ProtoMember(14),Description("未完成点数")]
	public int UnDonePoint;
	[ProtoMember(15),Description("第一名分数")]
	public int OneScore;
	[ProtoMember(16),Description("第二名分数")]
	public int TwoScore;
	[ProtoMember(17),Description("第三名分数")]
	public int ThreeScore;
	[ProtoMember(18),Description("第四名分数")]
	public int FourScore;
	[ProtoMember(19),Description("未完成分数")]
	public int UnDoneScore;
	[ProtoMember(20),Description("第一名金币")]
	public int OneGold;
	[ProtoMember(21),Description("第二名金币")]
	public int TwoGold;
	[ProtoMember(22),Description("第三名金币")]
	public int ThreeGold;
	[ProtoMember(23),Description("第四名金币")]
	public int FourGold;
}

public class MixBaseManager : TableManager<MixBase, MixBaseManager>
{
	public override long Key(MixBase item)
	{
		// Rows sharing an ID are logged at load time, and only the last of them stays reachable
		// through GetItem.
		return item.ID;
	}
}
