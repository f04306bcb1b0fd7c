/*
 * Declares a row type of an ID, four string fields and an integer Time, and a manager that loads
 * it through TableManager and keys rows by ID.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class SkillBase // 道具表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("介绍")]
	public string Name;
	[ProtoMember(3),Description("图标")]
	public string Icon;
	[ProtoMember(4),Description("描述说明")]
	public string Desc;
	[ProtoMember(5),Description("特效")]
	public string Effect;
	[ProtoMember(6),Description("持续时间")]
	public int Time;
}

public class SkillBaseManager : TableManager<SkillBase, SkillBaseManager>
{
	public override long Key(SkillBase item)
	{
		return item.ID;
	}
}
