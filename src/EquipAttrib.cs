/*
 * Holds the equipment stat row and its table manager. Each row is read by protobuf field number
 * and stored under the ID of the item it belongs to.
 */
using ProtoBuf;
using System.ComponentModel;

/// <summary>
/// Stat names match AttribHelper.AttribNames, which reads them by reflection.
/// </summary>
[ProtoContract()]
public class EquipAttrib // 装备属性表
{
	/// <summary>
	/// The ProtoMember numbers, not field names or order, tie each field to the serialized table,
	/// so renumbering breaks loading of existing data.
	/// </summary>
	[ProtoMember(1),Description("物品ID")]
	public int ID;
	[ProtoMember(2),Description("氮气加速")]
	public int NitrogenAcceleration;
	[ProtoMember(3),Description("引擎动力")]
	public int EnginePower;
	[ProtoMember(4),Description("轮胎抓地力（百分比）")]
	public int TireGrip;
	[ProtoMember(5),Description("悬挂弹簧")]
	public int Spring;
	[ProtoMember(6),Description("最高速度")]
	public int MaximumSpeed;
	[ProtoMember(7),Description("获得氮气倍数")]
	public int NitrogenMultiple;
	[ProtoMember(8),Description("获得分数倍数")]
	public int FractionMultiple;
	[ProtoMember(9),Description("获得经验倍数")]
	public int RewardExpMultiple;
	[ProtoMember(10),Description("获得金币倍数")]
	public int RewardGoldMultiple;
}

/// <summary>
/// Keyed by ItemBase ID.
/// </summary>
public class EquipAttribManager : TableManager<EquipAttrib, EquipAttribManager>
{
	/// <summary>
	/// Unlike keys that pack a second value into the high 32 bits, this one is the plain ID.
	/// </summary>
	public override long Key(EquipAttrib item)
	{
		return item.ID;
	}
}
