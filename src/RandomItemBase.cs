/*
 * Declares a row type with ID, Type, Weights and Prefab fields, and a manager that keys its rows
 * by ID through TableManager.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class RandomItemBase
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("类型")]
	public int Type;
	[ProtoMember(3),Description("权重")]
	public int Weights;
	[ProtoMember(4),Description("预设体")]
	public string Prefab;
}

public class RandomItemBaseManager : TableManager<RandomItemBase, RandomItemBaseManager>
{
	public override long Key(RandomItemBase item)
	{
		return item.ID;
	}
}
