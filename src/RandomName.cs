/*
 * Declares an ID-and-string row type and a manager that loads it and looks rows up by ID.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class RandomName // 名称表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("名称")]
	public string Name;
}

public class RandomNameManager : TableManager<RandomName, RandomNameManager>
{
	public override long Key(RandomName item)
	{
		return item.ID;
	}
}
