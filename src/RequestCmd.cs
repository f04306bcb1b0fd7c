//命令标记接口
public interface ICommand
{
}

/// <summary>
/// Has one member per request class below, with the same name and in the same order. Members take
/// the values 0 through 13 by position, so inserting one shifts every later value.
/// </summary>
public enum EOpCode
{
    RequestInGameCmd,
    RequestEquipmentCmd,
    RequestBuyCmd,
    RequestEquipmentCarCmd,
    RequestChangeUserInfoCmd,
    RequestBestTimeCmd,
    RequestSyncLevelCmd,
    RequestChest,
    RequestSynthesis,
    RequestClearRewardCmd,
    RequestLevelUp,
    RequestClickLevelSetupCmd,
    RequestComplteQuestCmd,
    RequestUpTalent,
}

/// <summary>
/// Adds nothing to ICommand; it only marks a command as a request, so a parameter can be typed to
/// accept any request class.
/// </summary>
public abstract class RequestCmd : ICommand
{
}

//进入游戏(读取或新建存档)
public class RequestInGameCmd : RequestCmd
{
}

//穿脱装备, ID为物品表ID
public class RequestEquipmentCmd : RequestCmd
{
    public int ID;
}

//购买物品
public class RequestBuyCmd : RequestCmd
{
    public int ID;
}

//切换车辆
public class RequestEquipmentCarCmd : RequestCmd
{
    public int ID;
}

public class RequestChangeUserInfoCmd : RequestCmd
{
    /// <summary>
    /// Both are strings, the same types as UserAttrib.Name and UserAttrib.Icon in the save data.
    /// </summary>
    public string Name;
    public string Icon;
}

//关卡最佳时间(毫秒)
public class RequestBestTimeCmd : RequestCmd
{
    public int ID;
    public int Time;
}

//关卡名次, Difficulty 为 0..2
public class RequestSyncLevelCmd : RequestCmd
{
    public int ID;
    public int Rank;
    public int Difficulty;
}

//抽奖, ID为抽中的物品
public class RequestChest : RequestCmd
{
    public int ID;
}

//碎片合成
public class RequestSynthesis : RequestCmd
{
    public int ID;
}

//领取通关奖励
public class RequestClearRewardCmd : RequestCmd
{
    public int ID;
    public int Difficulty;
}

//车辆升级
public class RequestLevelUp : RequestCmd
{
    public int ID;
}

public class RequestClickLevelSetupCmd : RequestCmd
{
    public int ID;
}

//完成任务对话
public class RequestComplteQuestCmd : RequestCmd
{
    public int ID;

    /// <summary>
    /// Declaring this constructor removes the parameterless one, so unlike the other requests this
    /// one must be given its ID when created.
    /// </summary>
    public RequestComplteQuestCmd(int id)
    {
        ID = id;
    }
}

//学习天赋
public class RequestUpTalent : RequestCmd
{
    public int ID;
}
