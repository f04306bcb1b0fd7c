/*
 * Declares the row type of a JSON table, mixing integer, string and array fields, and a manager
 * that finds a row by the pair of ID and Step. Because lookup matches both values, rows may share
 * an ID as long as their Step differs.
 */
using ProtoBuf;
using System.ComponentModel;

/// <summary>
/// Under TableManagerJson these ProtoMember tags play no part in loading; LitJson maps JSON
/// properties onto the public fields by name.
/// </summary>
[ProtoContract()]
public class NewGuideBase // 新手引导表
{
	[ProtoMember(1),Description("ID")]
	public int ID;
	[ProtoMember(2),Description("步骤")]
	public int Step;
	[ProtoMember(3),Description("名称")]
	public string Name;
	[ProtoMember(4),Description("引导文字")]
	public string Text;
	[ProtoMember(5),Description("前置引导")]
	public int PreGuide;
	[ProtoMember(6),Description("触发任务")]
	public int Quest;
	[ProtoMember(7),Description("触发物品")]
	public int[] Item;
	[ProtoMember(8),Description("触发物品个数")]
	public int[] ItemCount;
	[ProtoMember(9),Description("触发窗口")]
	public string Window;
	[ProtoMember(10),Description("触发控件")]
	public string Control;
	[ProtoMember(11),Description("隐藏背景")]
	public int HideBG;
	[ProtoMember(12),Description("引导完成")]
	public int Finished;
	[ProtoMember(13),Description("不能跳过")]
	public int NoSkip;
	[ProtoMember(14),Description("箭头朝向")]
	public int Arrow;
	[ProtoMember(15),Description("延迟")]
	public int Delay;
	[ProtoMember(16),Description("完成方式")]
	public int DoneType;
	[ProtoMember(17),Description("接受操作")]
	public string Operation;
	[ProtoMember(18),Description("音效")]
	public string Audio;
	[ProtoMember(19),Description("暂停")]
	public int Pause;
	[ProtoMember(20),Description("保留时间")]
	public int KeepTime;
	[ProtoMember(21),Description("不移箭头")]
	public int NoMove;
	[ProtoMember(22),Description("发送消息")]
	public string SendMessage;
	[ProtoMember(23),Description("控件激活时触发")]
	public int ControlActive;
	[ProtoMember(24),Description("取消窗口")]
	public string[] CancelWindows;
}

public class NewGuideBaseManager : TableManagerJson<NewGuideBase, NewGuideBaseManager>
{
	/// <summary>
	/// Nothing is indexed after loading, so GetItem scans itemsArray on every call.
	/// </summary>
	public override void Init()
	{
	}
	public NewGuideBase GetItem(int key, int step)
	{
		// Returns the first row whose ID and Step both match, or null when none does; with
		// duplicate pairs the earlier row wins.
		foreach (var item in itemsArray)
		{
			if (item.ID == key && item.Step == step)
			{
				return item;
			}
		}
		return null;
	}
}
