/*
 * Describes one row of the account level table, read through protobuf-net by field number, and a
 * manager that keys each row by its level.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract()]
public class AccountAttrib // 账号等级表
{
	[ProtoMember(1),Description("等级")]
	public int ID;
	[ProtoMember(2),Description("升级经验")]
	public int Exp;
	[ProtoMember(3),Description("称号")]
	public string Name;
	[ProtoMember(4),Description("升级奖励")]
	public int ClearReward;
}

/// <summary>
/// Keyed by account level.
/// </summary>
public class AccountAttribManager : TableManager<AccountAttrib, AccountAttribManager>
{
	/// <summary>
	/// Returns the int ID widened to the long key type, with nothing packed above it.
	/// </summary>
	public override long Key(AccountAttrib item)
	{
		return item.ID;
	}
}
