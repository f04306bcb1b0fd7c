/*
 * Owns the single PlayerData save and applies game requests to it locally. Register switches on
 * the op code, checks the request against table managers, changes the data and answers through the
 * response callback. Successful requests also write the whole save to PlayerPrefs as hex of the
 * serialized object. RequestInGameCmd loads or creates the save and must run first, because the
 * shortcut properties dereference mData without a check. AddRewardBase and AddExp modify the same
 * data and call each other when a level up pays a reward.
 */
using UnityEngine;

using System;

public class PlayerDataManager : Singleton<PlayerDataManager>
{
    /// <summary>
    /// Null until OnPlayerData or RequestInGameCmd sets it, and again after Clear.
    /// </summary>
    private PlayerData mData;
    public PlayerData Data
    {
        get { return mData; }
    }

    public UserAttrib UserAttrib
    {
        get { return mData.UserAttrib; }
    }

    public MainAttrib MainAttrib
    {
        get { return mData.MainAttrib; }
    }

    public Package BackPack
    {
        get { return mData.Packages.BackPack; }
    }


    public PveRecords PveRecords
    {
        get { return mData.PveRecords; }
    }

    public Quests Quests
    {
        get { return mData.Quests; }
    }

    public TaskDatas Tasks
    {
        get { return mData.Tasks; }
    }

    public Guides Guides
    {
        get { return mData.Guides; }
    }

    /// <summary>
    /// The stored value is DateTime ticks, as written from DateTime.Now.Ticks when a save is
    /// created.
    /// </summary>
    public DateTime LastSigninTime
    {
        get { return new System.DateTime(mData.UserAttrib.LastSigninTime); }
    }

    /// <summary>
    /// Replaces the whole save and runs Init on it before any other use.
    /// </summary>
    public void OnPlayerData(PlayerData data)
    {
        mData = data;
        mData.Init();
    }

    public void OnUserAttrib(UserAttrib data)
    {
        mData.UserAttrib = data;
    }

    public void OnMainAttrib(MainAttrib data)
    {
        mData.MainAttrib = data;
    }

    /// <summary>
    /// Replaces the backpack and runs its Init.
    /// </summary>
    public void OnBackPack(Package data, bool equip)
    {
        mData.Packages.BackPack = data;
        mData.Packages.BackPack.Init();
    }

    public void OnPveRecords(PveRecords data)
    {
        mData.PveRecords = data;
    }

    public void Clear()
    {
        mData = null;
    }

    /// <summary>
    /// Every case reports failure through response and returns before the final save. Only requests
    /// that reach their break are persisted.
    /// </summary>
    public void Register(EOpCode code, RequestCmd request, MainScript.OnResponse response)
    {
        switch (code)
        {
            case EOpCode.RequestInGameCmd:
                {
                    // An empty value under the "PlayerData" key means no save exists yet, so a
                    // fresh profile is built.
                    string value = PlayerPrefs.GetString("PlayerData");
                    if (string.IsNullOrEmpty(value))
                    {
                        mData = new PlayerData();
                        UserAttrib.ID = System.Guid.NewGuid().ToString();
                        // Random.Range with int bounds excludes the upper bound, so any row of the
                        // name table can be picked.
                        UserAttrib.Name = Singleton<RandomNameManager>.Instance.GetAllItem()[UnityEngine.Random.Range(0, Singleton<RandomNameManager>.Instance.GetAllItem().Length)].Name;
                        UserAttrib.Role = 1000;
                        UserAttrib.Level = 1;
                        UserAttrib.AccountLevel = 1;
                        UserAttrib.Gold = 10;
                        UserAttrib.Gem = 0;
                        UserAttrib.Icon = "10男";
                        UserAttrib.MapPoint = 1;
                        UserAttrib.SigninCount = 0;
                        UserAttrib.LastSigninTime = System.DateTime.Now.Ticks;
                        // Stored as a percentage; MainScript fades music to 0.35 for this value.
                        UserAttrib.SoundVolume = 35;
                        UserAttrib.Road = 2000;
                        UserAttrib.NewerTip = 0;

                        // Copies the stats of role 1000 at level 1 from the PlayerAttrib table;
                        // without that row the MainAttrib defaults stay.
                        var attrib = Singleton<PlayerAttribManager>.Instance.GetItem(UserAttrib.Role, UserAttrib.Level);
                        if (attrib != null)
                        {
                            MainAttrib.NitrogenAcceleration = attrib.NitrogenAcceleration;
                            MainAttrib.EnginePower = attrib.EnginePower;
                            MainAttrib.TireGrip = attrib.TireGrip;
                            MainAttrib.Spring = attrib.Spring;
                            MainAttrib.MaximumSpeed = attrib.MaximumSpeed;
                        }
                        // Adds the default equipment of role 1000. Rows with Item 0 or an item
                        // missing from the item table are skipped, and each added item takes its
                        // Equiped state from the row.
                        Singleton<DefaultPlayerEquipManager>.Instance.ForEach(1000, (defaultEquip) =>
                        {
                            if (defaultEquip.Item == 0)
                            {
                                return true;
                            }
                            var itemBase = Singleton<ItemBaseManager>.Instance.GetItem(defaultEquip.Item);
                            if (itemBase == null)
                            {
                                return true;
                            }
                            Item item = BackPack.AddItem(defaultEquip.Item, defaultEquip.Number);
                            item.Attrib.Equiped = defaultEquip.Equiped;
                            return true;
                        });

                        // The new profile is written immediately, before Init, and written again
                        // after this switch.
                        value = GlobalScript.ToHexString(GlobalScript.Serialize(mData));

                        PlayerPrefs.SetString("PlayerData", value);
                    }
                    else
                    {
                        mData = GlobalScript.Deserialize<PlayerData>(GlobalScript.ToHexBytes(value));
                    }

                    // Both new and loaded saves are initialised before success is reported.
                    mData.Init();

                    response(string.Empty);

                    break;
                }
            // Toggles equipment after checking that the item exists, is Equipment, and its level
            // does not exceed AccountLevel. Equipping first takes off the item
            // FindEquipItemWaitSub returns for the same sub type.
            case EOpCode.RequestEquipmentCmd:
                {
                    RequestEquipmentCmd cmd = request as RequestEquipmentCmd;
                    Item item = BackPack.FindItemWaitBase(cmd.ID);
                    if (item == null)
                    {
                        response("找不到该物品");
                        return;
                    }
                    if (item.ItemBase.MainType != (int)ItemType.Equipment)
                    {
                        response("该物品并不是装备");
                        return;
                    }
                    if (item.ItemBase.Level > UserAttrib.AccountLevel)//账号等级不足
                    {
                        response("等级不足");
                        return;
                    }
                    if (item.Attrib.PlayerEquiped)
                        item.Attrib.Equiped = (int)PlayerEquipeState.Take_Off;
                    else
                    {
                        Item oldItem = BackPack.FindEquipItemWaitSub(item.ItemBase.SubType);
                        if (oldItem != null)
                        {
                            oldItem.Attrib.Equiped = (int)PlayerEquipeState.Take_Off;
                        }
                        item.Attrib.Equiped = (int)PlayerEquipeState.Put_On;
                    }
                    response(string.Empty);
                    break;
                }
            // Buying deducts the item's gold price, adds one item and refreshes the resource
            // display.
            case EOpCode.RequestBuyCmd:
                {
                    RequestBuyCmd cmd = request as RequestBuyCmd;
                    var itemBase = Singleton<ItemBaseManager>.Instance.GetItem(cmd.ID);
                    if (itemBase == null)
                    {
                        response("找不到表格数据");
                        return;
                    }
                    if (UserAttrib.Gold < itemBase.Gold)
                    {
                        response("金币不足");
                        return;
                    }
                    UserAttrib.Gold -= itemBase.Gold;
                    BackPack.AddItem(cmd.ID, 1);
                    Window<InGameMainWnd>.ResourcesAll();
                    response(string.Empty);
                    break;
                }
            // Selecting a car stores the requested ID as Role after checking the backpack holds a
            // Car item under it.
            case EOpCode.RequestEquipmentCarCmd:
                {
                    RequestEquipmentCarCmd cmd = request as RequestEquipmentCarCmd;
                    Item item = BackPack.FindItemWaitBase(cmd.ID);
                    if (item == null)
                    {
                        response("没有找到该车辆");
                        return;
                    }

                    if (item.ItemBase.MainType != (int)ItemType.Car)
                    {
                        response("该物品并不是车辆");
                        return;
                    }

                    UserAttrib.Role = cmd.ID;

                    response(string.Empty);
                    break;
                }
            // Name and icon are copied without any check.
            case EOpCode.RequestChangeUserInfoCmd:
                {
                    RequestChangeUserInfoCmd cmd = request as RequestChangeUserInfoCmd;

                    UserAttrib.Name = cmd.Name;
                    UserAttrib.Icon = cmd.Icon;

                    response(string.Empty);
                    break;
                }
            // Lower time is better and 0 means no time yet. A stored 52 is replaced by 48 but kept
            // against 60, and a stored 0 takes any time. A missing record is created with three
            // difficulty slots.
            case EOpCode.RequestBestTimeCmd:
                {
                    RequestBestTimeCmd cmd = request as RequestBestTimeCmd;
                    PveRecordData record = null;
                    PveRecords.List.TryGetValue(cmd.ID, out record);
                    if (record != null)
                    {
                        if (record.Time == 0 || cmd.Time < record.Time)
                        {
                            record.Time = cmd.Time;
                        }
                    }
                    else
                    {
                        record = new PveRecordData(cmd.ID, cmd.Time, new int[3], new bool[3], 0);

                        PveRecords.List.Add(cmd.ID, record);
                    }
                    response(string.Empty);
                    break;
                }
            // Mix levels pay gold by rank 1–4 from the first MixBase row on every sync, whether or
            // not the rank improves. Other ranks pay nothing.
            case EOpCode.RequestSyncLevelCmd:
                {
                    RequestSyncLevelCmd cmd = request as RequestSyncLevelCmd;

                    LevelSetup levelSetup = Singleton<LevelSetupManager>.Instance.GetItem(cmd.ID);
                    if (levelSetup == null)
                    {
                        response("找不到表格数据");
                        return;
                    }

                    if (levelSetup.Type == (int)LevelType.Mix)
                    {
                        switch (cmd.Rank)
                        {
                            case 1:
                                UserAttrib.Gold += Singleton<MixBaseManager>.Instance.GetAllItem()[0].OneGold;
                                break;
                            case 2:
                                UserAttrib.Gold += Singleton<MixBaseManager>.Instance.GetAllItem()[0].TwoGold;
                                break;
                            case 3:
                                UserAttrib.Gold += Singleton<MixBaseManager>.Instance.GetAllItem()[0].ThreeGold;
                                break;
                            case 4:
                                UserAttrib.Gold += Singleton<MixBaseManager>.Instance.GetAllItem()[0].FourGold;
                                break;
                        }
                    }
                    PveRecordData record = null;
                    PveRecords.List.TryGetValue(cmd.ID, out record);

                    if (record != null)
                    {
                        // Lower rank is better and 0 means unset; with stored 3, rank 2 replaces
                        // it. Difficulty indexes a three-slot array, so it must be 0–2.
                        if (record.Difficulty[cmd.Difficulty] == 0 || cmd.Rank < record.Difficulty[cmd.Difficulty])
                        {
                            record.Difficulty[cmd.Difficulty] = cmd.Rank;
                        }
                    }
                    else
                    {
                        record = new PveRecordData(cmd.ID, 0, new int[3], new bool[3], 0);
                        record.Difficulty[cmd.Difficulty] = cmd.Rank;

                        PveRecords.List.Add(cmd.ID, record);
                    }

                    response(string.Empty);
                    break;
                }
            // The chest cost is deducted first. An item already owned is turned into its
            // Decomposition gold; otherwise one is added.
            case EOpCode.RequestChest:
                {
                    RequestChest cmd = request as RequestChest;

                    int costGold = Singleton<MixBaseManager>.Instance.GetAllItem()[0].ChestOne;
                    if (UserAttrib.Gold < costGold)
                    {
                        response("金币不足");
                        return;
                    }
                    UserAttrib.Gold -= costGold;

                    if (BackPack.ExistItemWaitBase(cmd.ID))
                    {
                        UserAttrib.Gold += Singleton<ItemBaseManager>.Instance.GetItem(cmd.ID).Decomposition;
                    }
                    else
                    {
                        BackPack.AddItem(cmd.ID, 1);
                    }
                    Window<InGameMainWnd>.ResourcesAll();
                    response(string.Empty);
                    break;
                }
            // Synthesis costs Gem equal to the item's Synthesis value and adds one item.
            case EOpCode.RequestSynthesis:
                {
                    RequestSynthesis cmd = request as RequestSynthesis;

                    ItemBase itemBase = Singleton<ItemBaseManager>.Instance.GetItem(cmd.ID);
                    if (itemBase == null)
                    {
                        response("找不到表格数据");
                        return;
                    }
                    if (UserAttrib.Gem < itemBase.Synthesis)
                    {
                        response("碎片不足");
                        return;
                    }

                    UserAttrib.Gem -= itemBase.Synthesis;
                    BackPack.AddItem(cmd.ID, 1);

                    Window<InGameMainWnd>.ResourcesAll();
                    response(string.Empty);
                    break;
                }
            // The clear reward needs the level row, its reward row, a record with rank 1 on that
            // difficulty, and no earlier claim. It is marked claimed before being paid.
            case EOpCode.RequestClearRewardCmd:
                {
                    RequestClearRewardCmd cmd = request as RequestClearRewardCmd;

                    LevelSetup level = Singleton<LevelSetupManager>.Instance.GetItem(cmd.ID);
                    if (level == null)
                    {
                        response("找不到表格数据");
                        return;
                    }

                    RewardBase rewardBase = Singleton<RewardBaseManager>.Instance.GetItem(level.ClearReward);
                    if (rewardBase == null)
                    {
                        response("找不到表格数据");
                        return;
                    }
                    PveRecordData record;
                    PveRecords.List.TryGetValue(cmd.ID, out record);
                    if (record == null)
                    {
                        response("找不到副本数据");
                        return;
                    }
                    if (record.Difficulty[cmd.Difficulty] != 1)
                    {
                        response("未达到第一名");
                        return;
                    }
                    if (record.ClearReward[cmd.Difficulty])
                    {
                        response("该关卡已领取过通过奖励");
                        return;
                    }
                    record.ClearReward[cmd.Difficulty] = true;
                    AddRewardBase(rewardBase);
                    response(string.Empty);
                    break;
                }
            // The cost comes from the current level's row, and the next level's row must exist.
            // For example, raising a car from level 3 to 4 costs the UseGem of row (base, 3).
            case EOpCode.RequestLevelUp:
                {
                    RequestLevelUp cmd = request as RequestLevelUp;

                    Item item = BackPack.FindItemWaitBase(cmd.ID);
                    if (item == null)
                    {
                        response("没有找到该车辆");
                        return;
                    }

                    if (item.ItemBase.MainType != (int)ItemType.Car)
                    {
                        response("该物品并不是车辆");
                        return;
                    }

                    PlayerAttrib currentAttrib = Singleton<PlayerAttribManager>.Instance.GetItem(item.Base, item.Attrib.Level);
                    PlayerAttrib nextAttrib = Singleton<PlayerAttribManager>.Instance.GetItem(item.Base, item.Attrib.Level + 1);
                    if (nextAttrib == null)
                    {
                        response("车辆已经满级");
                        return;
                    }

                    if (UserAttrib.Gem < currentAttrib.UseGem)
                    {
                        response("美元不足");
                        return;
                    }
                    UserAttrib.Gem -= currentAttrib.UseGem;
                    item.Attrib.Level += 1;

                    Window<InGameMainWnd>.ResourcesAll();
                    response(string.Empty);
                    break;
                }
            // Sets IsNew to 1 on the level's record, creating the record when missing.
            case EOpCode.RequestClickLevelSetupCmd:
                {
                    RequestClickLevelSetupCmd cmd = request as RequestClickLevelSetupCmd;
                    PveRecordData record = null;
                    PveRecords.List.TryGetValue(cmd.ID, out record);

                    if (record != null)
                    {
                        record.IsNew = 1;
                    }
                    else
                    {
                        record = new PveRecordData(cmd.ID, 0, new int[3], new bool[3], 1);

                        PveRecords.List.Add(cmd.ID, record);
                    }
                    response(string.Empty);
                    break;
                }
            // Adds a completion entry once; repeats change nothing. GuideManager.QuestFinished
            // reads these entries.
            case EOpCode.RequestComplteQuestCmd:
                {
                    RequestComplteQuestCmd cmd = request as RequestComplteQuestCmd;

                    QuestInfo info = Quests.List.Find((x) =>
                    {
                        return x.ID == cmd.ID;
                    });
                    if (info == null)
                    {
                        info = new QuestInfo(cmd.ID);
                        Quests.List.Add(info);
                    }
                    
                    response(string.Empty);
                    break;
                }
            // Each account level grants one talent point. For example, AccountLevel 3 with 2
            // talents taken leaves one, and the same talent can't be taken twice.
            case EOpCode.RequestUpTalent:
                {
                    RequestUpTalent cmd = request as RequestUpTalent;

                    TalentBase talentBase = Singleton<TalentBaseManager>.Instance.GetItem(cmd.ID);
                    if (talentBase == null)
                    {
                        response("找不到表格数据");
                        return;
                    }

                    if (mData.TalentDatas.List.Contains(talentBase.ID))
                    {
                        response("无法重复升级天赋");
                        return;
                    }

                    int count = mData.UserAttrib.AccountLevel - mData.TalentDatas.List.Count;
                    if (count <= 0)
                    {
                        response("天赋点不足");
                        return;
                    }

                    mData.TalentDatas.List.Add(talentBase.ID);

                    response(string.Empty);
                    break;
                }

        }

        // Reached only after a successful request, since every failure path returns before this
        // point.
        PlayerPrefs.SetString("PlayerData", GlobalScript.ToHexString(GlobalScript.Serialize(mData)));
    }

    /// <summary>
    /// Same encoding as Register uses, so Register can deserialize it on the next start.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString("PlayerData", GlobalScript.ToHexString(GlobalScript.Serialize(mData)));
    }

    /// <summary>
    /// Both buffs are 0, so the per-mille terms add nothing. With a goldBuff of 50, Gold 100 would
    /// pay 105. Exp goes through AddExp, which can level up and pay further rewards.
    /// </summary>
    public void AddRewardBase(RewardBase rewardBase)
    {
        if (rewardBase == null)
            return;

        int expBuff = 0;
        int goldBuff = 0;

        if (rewardBase.Gold > 0)
        {
            mData.UserAttrib.Gold += rewardBase.Gold + Mathf.FloorToInt(rewardBase.Gold * goldBuff * 0.001f);
        }
        if (rewardBase.Exp > 0)
        {
            AddExp(rewardBase.Exp + Mathf.FloorToInt(rewardBase.Exp * expBuff * 0.001f), true);
        }
        if (rewardBase.Items != null)
        {
            for (int i = 0; i < rewardBase.Items.Length; ++i)
            {
                // Items is a flat list of ID and count pairs; the ++i consumes the count. For
                // example ["1001","2","1005","1"] adds two of 1001 and one of 1005.
                BackPack.AddItem(int.Parse(rewardBase.Items[i]), int.Parse(rewardBase.Items[++i]));
            }
        }
    }

    /// <summary>
    /// Adds the experience and then levels up while it covers the current level's cost and a next
    /// row exists. For example, costs of 100 and 150 turn 300 at level 1 into 50 at level 3. Each
    /// new level pays its ClearReward. Returns false when the current level has no row, though the
    /// experience is still added.
    /// </summary>
    public bool AddExp(int value, bool upLevelWnd)
    {
        mData.UserAttrib.Exp += value;
        AccountAttrib accountAttrib = Singleton<AccountAttribManager>.Instance.GetItem(mData.UserAttrib.AccountLevel);
        if (accountAttrib == null)
        {
            return false;
        }
        bool levelUp = false;

        // Each level is charged its own cost: after a level up the next level's row is used.
        while (mData.UserAttrib.Exp >= accountAttrib.Exp)
        {
            AccountAttrib newaccountAttrib = Singleton<AccountAttribManager>.Instance.GetItem(mData.UserAttrib.AccountLevel + 1);
            if (newaccountAttrib != null)
            {
                mData.UserAttrib.Exp -= accountAttrib.Exp;
                mData.UserAttrib.AccountLevel++;

                AddRewardBase(Singleton<RewardBaseManager>.Instance.GetItem(newaccountAttrib.ClearReward));
                accountAttrib = newaccountAttrib;

                levelUp = true;
            }
            else
            {
                break;
            }
        }

        if (levelUp && upLevelWnd)
        {
            // The level-up window opens only when the caller asks for it and at least one level
            // was gained.
            Window<WaitLevelUpWnd>.Open();
        }
        return levelUp;
    }

    /// <summary>
    /// Walks the task table in order and returns the first task whose progress is below its target.
    /// The first task without progress gets a new zero entry, which is returned but not saved.
    /// Returns null once every task is complete.
    /// </summary>
    public TaskItemData CurrentTask()
    {
        Task[] tasks = Singleton<TaskManager>.Instance.GetAllItem();
        for (int i = 0; i < tasks.Length; ++i)
        {
            Task taskBase = tasks[i];
            TaskItemData data = Tasks.List.Find((x) =>
            {
                return x.ID == taskBase.Id;
            });
            if (data != null)
            {
                if (data.Count >= taskBase.Count)
                    continue;

                return data;
            }

            data = new TaskItemData(taskBase.Id, 0);
            Tasks.List.Add(data);

            return data;
        }

        return null;
    }
    /// <summary>
    /// For example RollCount 2 gives (2 + 1) * 10 = 30.
    /// </summary>
    public int GetRandomABallGold()
    {
        return (Singleton<PlayerDataManager>.Instance.UserAttrib.RollCount+1) * 10;
    }

    /// <summary>
    /// Returns false when the guide is already recorded; otherwise adds it and saves at once.
    /// </summary>
    public bool RequestGuideFinish(int id)
    {
        GuideInfo info = Guides.List.Find((x) =>
        {
            return x.ID == id;
        });

        if (info != null)
            return false;

        info = new GuideInfo(id);

        Guides.List.Add(info);

        Save();

        return true;
    }
}
