using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 玩家存档. Saved as protobuf, so field numbers must not change. Members start at their zero
/// values (protobuf-net does not write zeros, so a non-zero default would come back after load),
/// and sub-objects exist from the start, so a new PlayerData can be filled in at once.
/// </summary>
[ProtoContract]
public class PlayerData
{
    [ProtoMember(1)]
    public UserAttrib UserAttrib = new UserAttrib();
    [ProtoMember(2)]
    public MainAttrib MainAttrib = new MainAttrib();
    [ProtoMember(3)]
    public Packages Packages = new Packages();
    [ProtoMember(4)]
    public PveRecords PveRecords = new PveRecords();
    [ProtoMember(5)]
    public Quests Quests = new Quests();
    [ProtoMember(6)]
    public TaskDatas Tasks = new TaskDatas();
    [ProtoMember(7)]
    public Guides Guides = new Guides();
    [ProtoMember(8)]
    public TalentDatas TalentDatas = new TalentDatas();

    /// <summary>
    /// Rebuilds what is not saved (each item's ItemBase); call after load or after adding items.
    /// </summary>
    public void Init()
    {
        Packages.BackPack.Init();
    }
}

//账号属性
[ProtoContract]
public class UserAttrib
{
    [ProtoMember(1)]
    public string ID;
    [ProtoMember(2)]
    public string Name;
    //当前使用的球(UnitBase/ItemBase ID)
    [ProtoMember(3)]
    public int Role;
    [ProtoMember(4)]
    public int Level;
    //账号等级
    [ProtoMember(5)]
    public int AccountLevel;
    //当前等级的经验
    [ProtoMember(6)]
    public int Exp;
    [ProtoMember(7)]
    public int Gold;
    [ProtoMember(8)]
    public int Gem;
    [ProtoMember(9)]
    public string Icon;
    [ProtoMember(10)]
    public int MapPoint;
    //累计签到天数
    [ProtoMember(11)]
    public int SigninCount;
    //上次签到时间 DateTime.Ticks (本地时间)
    [ProtoMember(12)]
    public long LastSigninTime;
    //音量 0..100
    [ProtoMember(13)]
    public int SoundVolume;
    //当前使用的赛道(ItemBase ID)
    [ProtoMember(14)]
    public int Road;
    //新手提示 0 未变道 1 已变道 2 已完成一局
    [ProtoMember(15)]
    public int NewerTip;
    //抽球次数
    [ProtoMember(16)]
    public int RollCount;
    //每局随机球 1/0
    [ProtoMember(17)]
    public int RandBall;
    //每局随机赛道 1/0
    [ProtoMember(18)]
    public int RandRoad;
    [ProtoMember(19)]
    public int LastScore;
    [ProtoMember(20)]
    public int BestScore;
    [ProtoMember(21)]
    public int TotalPlayCount;
    [ProtoMember(22)]
    public int TotalScore;
    //最近若干局分数, 旧的在前
    [ProtoMember(23)]
    public List<int> ScoreBuffer = new List<int>();
}

//主属性
[ProtoContract]
public class MainAttrib
{
    [ProtoMember(1)]
    public int NitrogenAcceleration;
    [ProtoMember(2)]
    public int EnginePower;
    [ProtoMember(3)]
    public int TireGrip;
    [ProtoMember(4)]
    public int Spring;
    [ProtoMember(5)]
    public int MaximumSpeed;
}

[ProtoContract]
public class Packages
{
    //背包
    [ProtoMember(1)]
    public Package BackPack = new Package();
}

//副本记录, 按关卡ID
[ProtoContract]
public class PveRecords
{
    [ProtoMember(1)]
    public Dictionary<int, PveRecordData> List = new Dictionary<int, PveRecordData>();
}

[ProtoContract]
public class PveRecordData
{
    //关卡ID
    [ProtoMember(1)]
    public int ID;
    //最佳时间, 0为没有记录
    [ProtoMember(2)]
    public int Time;
    //每个难度的最好名次, 0为未玩过
    [ProtoMember(3)]
    public int[] Difficulty;
    //每个难度是否领取了通关奖励
    [ProtoMember(4)]
    public bool[] ClearReward;
    //是否点开过
    [ProtoMember(5)]
    public int IsNew;

    // Arrays stay null here: protobuf-net appends to an existing array when loading.
    private PveRecordData()
    {
    }

    public PveRecordData(int id, int time, int[] difficulty, bool[] clearReward, int isNew)
    {
        ID = id;
        Time = time;
        Difficulty = difficulty;
        ClearReward = clearReward;
        IsNew = isNew;
    }
}

//已完成的任务对话
[ProtoContract]
public class Quests
{
    [ProtoMember(1)]
    public List<QuestInfo> List = new List<QuestInfo>();
}

[ProtoContract]
public class QuestInfo
{
    [ProtoMember(1)]
    public int ID;

    private QuestInfo()
    {
    }

    public QuestInfo(int id)
    {
        ID = id;
    }
}

//挑战进度
[ProtoContract]
public class TaskDatas
{
    [ProtoMember(1)]
    public List<TaskItemData> List = new List<TaskItemData>();
}

[ProtoContract]
public class TaskItemData
{
    //Task表ID
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public int Count;

    private TaskItemData()
    {
    }

    public TaskItemData(int id, int count)
    {
        ID = id;
        Count = count;
    }
}

//已完成的新手引导
[ProtoContract]
public class Guides
{
    [ProtoMember(1)]
    public List<GuideInfo> List = new List<GuideInfo>();
}

[ProtoContract]
public class GuideInfo
{
    [ProtoMember(1)]
    public int ID;

    private GuideInfo()
    {
    }

    public GuideInfo(int id)
    {
        ID = id;
    }
}

//已学天赋ID
[ProtoContract]
public class TalentDatas
{
    [ProtoMember(1)]
    public List<int> List = new List<int>();
}
