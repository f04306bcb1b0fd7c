using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class DefaultPlayerEquip // 初始装备表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("职业")]
	public int Role;
	[ProtoMember(3),Description("物品")]
	public int Item;
	[ProtoMember(4),Description("数量")]
	public int Number;
	[ProtoMember(5),Description("是否装备")]
	public int Equiped;
}

/// <summary>
/// Role sits in the high 32 bits of the key, so ForEach(role, ...) visits one role's rows.
/// </summary>
public class DefaultPlayerEquipManager : TableManager<DefaultPlayerEquip, DefaultPlayerEquipManager>
{
	public override long Key(DefaultPlayerEquip item)
	{
		return ((long)item.Role << 32) + item.ID;
	}
}
