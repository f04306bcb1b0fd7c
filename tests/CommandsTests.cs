/*
 * Drives the player-data command handler the way the game sends requests, one command per call,
 * and checks both the answer string and the stored save after each. The constructor builds the
 * startup scene and sends the in-game command, so each test starts with a loaded profile. Send
 * then asserts that an empty answer came with a save matching the data in memory, and that any
 * other answer left the stored save as it was. The tests trace shop, equipment, car, record,
 * quest, talent, reward, experience and task rules through these answers and the user attributes.
 */
using System;
using UnityEngine;
using Xunit;

public class CommandsTests : GameTest
{
	public CommandsTests()
	{
		Program.BuildStartupScene();
		Send(new RequestInGameCmd());
	}

	static PlayerDataManager Pdm => PlayerDataManager.Instance;

	// The class names the op code. A success is saved; an error leaves the save as it was.
	static string Send(RequestCmd cmd)
	{
		// The save is read before the command so that an error answer can be compared with the
		// save as it stood.
		string before = PlayerPrefs.GetString("PlayerData"), answer = null;
		// The op code is parsed from the command's class name, so a command class whose name is
		// not an EOpCode value throws here. The answer arrives through the callback and stays null
		// if the callback does not run during Register.
		Pdm.Register((EOpCode)Enum.Parse(typeof(EOpCode), cmd.GetType().Name), cmd, e => answer = e);
		// An empty answer is a success and needs the save to equal the live data. Any other
		// answer, null included, needs the stored string unchanged.
		Assert.True(answer == "" ? Saved() : PlayerPrefs.GetString("PlayerData") == before);
		return answer;
	}

	/// <summary>
	/// Compares the hex form of the serialized live data with the stored string, so any change made
	/// in memory but not saved gives false.
	/// </summary>
	static bool Saved() { return GlobalScript.ToHexString(GlobalScript.Serialize(Pdm.Data)) == PlayerPrefs.GetString("PlayerData"); }
	static void Is(string answer, RequestCmd cmd) { Assert.Equal(answer, Send(cmd)); }
	static void Ok(RequestCmd cmd) { Is("", cmd); }
	/// <summary>
	/// The answer given below for IDs with no table row, such as 9999.
	/// </summary>
	const string NoRow = "找不到表格数据";

	static Item Pack(int id) { return Pdm.BackPack.FindItemWaitBase(id); }

	[Fact]
	public void BoughtAndWornBallIsSavedAndLoaded()
	{
		User.Gold = 150;
		Ok(new RequestBuyCmd { ID = 1001 });
		Ok(new RequestEquipmentCmd { ID = 1001 });
		Forget<PlayerDataManager>();
		// The manager was forgotten, so the in-game command rebuilds it from the stored PlayerData
		// and the checks below read the reloaded save.
		Send(new RequestInGameCmd());
		// 150 gold less the purchase leaves 50, and wearing 1001 took 1000 off.
		Assert.Equal("50 True False", User.Gold + " " + Pack(1001).Attrib.PlayerEquiped + " " + Pack(1000).Attrib.PlayerEquiped);
		// A reloaded item has its ItemBase set again, not just its ID.
		Assert.NotNull(Pack(1001).ItemBase);
	}

	[Fact]
	public void EquipmentTogglesOnePerSubType()
	{
		// Each refusal has a different cause: 1001 is not in the bag, 5000 is not equipment, and
		// 2001 needs a higher account level (it goes through at level 2 below).
		Is("找不到该物品", new RequestEquipmentCmd { ID = 1001 });
		Pdm.BackPack.AddItem(5000, 1);
		Is("该物品并不是装备", new RequestEquipmentCmd { ID = 5000 });
		Pdm.BackPack.AddItem(2001, 1);
		Is("等级不足", new RequestEquipmentCmd { ID = 2001 });
		// Sending the command for a worn item takes it off; a second send puts it back on.
		Ok(new RequestEquipmentCmd { ID = 1000 });
		Assert.False(Pack(1000).Attrib.PlayerEquiped);
		Ok(new RequestEquipmentCmd { ID = 1000 });
		Assert.True(Pack(1000).Attrib.PlayerEquiped);
		User.AccountLevel = 2;
		Ok(new RequestEquipmentCmd { ID = 2001 });
		// 1000 and 2001 stay worn together, so the one-at-a-time rule does not hold across
		// subtypes.
		Assert.Equal(new[] { 1000, 2001 }, Pdm.BackPack.FindEquipItems().ConvertAll(x => x.Base));
	}

	[Fact]
	public void ShopChargesAndAChestDuplicateTurnsToGold()
	{
		Is(NoRow, new RequestBuyCmd { ID = 9999 });
		// The starting gold is below the 100 that 1001 cost above (150 became 50).
		Is("金币不足", new RequestBuyCmd { ID = 1001 });
		Is("金币不足", new RequestChest { ID = 1001 });
		User.Gold = 200;
		Ok(new RequestChest { ID = 1004 });
		Ok(new RequestChest { ID = 1004 });
		// Two chests of 1004 from 200 gold leave 30 and still only one 1004 in the bag, because
		// the second draw is a duplicate and is paid back in gold rather than stacked.
		Assert.Equal("30 1", User.Gold + " " + Pack(1004).Num);
		Is(NoRow, new RequestSynthesis { ID = 9999 });
		User.Gem = 9;
		Is("碎片不足", new RequestSynthesis { ID = 1002 });
		User.Gem = 12;
		Ok(new RequestSynthesis { ID = 1002 });
		// 12 gems less the synthesis cost leave 2, so 1002 costs 10 gems, and 9 was too few.
		Assert.Equal("2 1", User.Gem + " " + Pack(1002).Num);
	}

	[Fact]
	public void CarsAreChosenAndLevelledWithGems()
	{
		Is("没有找到该车辆", new RequestEquipmentCarCmd { ID = 5000 });
		Is("该物品并不是车辆", new RequestEquipmentCarCmd { ID = 1000 });
		Is("没有找到该车辆", new RequestLevelUp { ID = 5000 });
		Is("该物品并不是车辆", new RequestLevelUp { ID = 1000 });
		Pdm.BackPack.AddItem(5000, 1);
		Ok(new RequestEquipmentCarCmd { ID = 5000 });
		Assert.Equal(5000, User.Role);
		User.Gem = 25;
		Ok(new RequestLevelUp { ID = 5000 });
		// The first level-up takes 25 to 15, a cost of 10. The second costs more than 15, and from
		// 20 it leaves 0, a cost of 20. After that the car reports level 2 and the top-level
		// answer.
		Assert.Equal(15, User.Gem);
		Is("美元不足", new RequestLevelUp { ID = 5000 });
		User.Gem = 20;
		Ok(new RequestLevelUp { ID = 5000 });
		Is("车辆已经满级", new RequestLevelUp { ID = 5000 });
		Assert.Equal("2 0", Pack(5000).Attrib.Level + " " + User.Gem);
	}

	[Fact]
	public void RecordsKeepBestsAndPayTheClearRewardOnce()
	{
		var records = Pdm.PveRecords.List;
		// Times 900, 800 and 950 leave 800, so a lower time is kept as the best and a worse one
		// does not overwrite it.
		foreach (var time in new[] { 900, 800, 950 }) Ok(new RequestBestTimeCmd { ID = 4000, Time = time });
		Ok(new RequestClickLevelSetupCmd { ID = 4000 });
		Ok(new RequestClickLevelSetupCmd { ID = 4001 });
		// 4001 had no record before, and the click made one flagged as new.
		Assert.Equal("800 1 1", records[4000].Time + " " + records[4000].IsNew + " " + records[4001].IsNew);
		Is(NoRow, new RequestSyncLevelCmd { ID = 9999, Rank = 1 });
		Ok(new RequestSyncLevelCmd { ID = 4000, Rank = 1, Difficulty = 2 });
		Is("找不到副本数据", new RequestClearRewardCmd { ID = 4100 });
		foreach (var rank in new[] { 2, 3 }) Ok(new RequestSyncLevelCmd { ID = 4100, Rank = rank, Difficulty = 1 });
		// Difficulty holds the best rank for each difficulty index: ranks 2 then 3 on difficulty 1
		// leave 2 at index 1.
		Assert.Equal(new[] { 0, 2, 0 }, records[4100].Difficulty);
		Is("未达到第一名", new RequestClearRewardCmd { ID = 4100, Difficulty = 1 });
		Ok(new RequestSyncLevelCmd { ID = 4100, Rank = 1, Difficulty = 1 });
		Assert.Equal(new[] { 0, 1, 0 }, records[4100].Difficulty);
		Assert.Equal(10 + 60 + 30 + 100, User.Gold);
		Is(NoRow, new RequestClearRewardCmd { ID = 9999 });
		// 4000 has a synced record at difficulty 2, yet the claim is answered as a missing table
		// row, so a record alone does not make a claim valid.
		Is(NoRow, new RequestClearRewardCmd { ID = 4000, Difficulty = 2 });
		User.AccountLevel = 10;
		Ok(new RequestClearRewardCmd { ID = 4100, Difficulty = 1 });
		Assert.Equal(new[] { false, true, false }, records[4100].ClearReward);
		// Gold goes from 200 to 400, so this clear reward pays 200 gold, along with the Exp and
		// the item 3000.
		Assert.Equal("400 50 1", User.Gold + " " + User.Exp + " " + Pack(3000).Num);
		// The flag set by the first claim blocks the second.
		Is("该关卡已领取过通过奖励", new RequestClearRewardCmd { ID = 4100, Difficulty = 1 });
	}

	[Fact]
	public void InfoQuestsAndTalentsOncePerPoint()
	{
		Ok(new RequestChangeUserInfoCmd { Name = "Ann", Icon = "11女" });
		Assert.Equal("Ann|11女", User.Name + "|" + User.Icon);
		Ok(new RequestComplteQuestCmd(7));
		Send(new RequestComplteQuestCmd(7));
		// The second completion of quest 7 adds no second entry; its answer is not checked.
		Assert.Single(Pdm.Quests.List, q => q.ID == 7);
		Is(NoRow, new RequestUpTalent { ID = 99 });
		Ok(new RequestUpTalent { ID = 1 });
		Is("无法重复升级天赋", new RequestUpTalent { ID = 1 });
		// Talent 2 is refused for lack of points at level 1; level 2 gives the point it needs.
		Is("天赋点不足", new RequestUpTalent { ID = 2 });
		User.AccountLevel = 2;
		Ok(new RequestUpTalent { ID = 2 });
		Assert.Equal(new[] { 1, 2 }, Pdm.Data.TalentDatas.List);
	}

	[Fact]
	public void RewardsAndExpClimbSeveralLevels()
	{
		// A null reward is accepted and changes nothing.
		Pdm.AddRewardBase(null);
		Pdm.AddRewardBase(RewardBaseManager.Instance.GetItem(207));
		Assert.Equal("60 10 1", User.Gold + " " + User.Exp + " " + Pack(1002).Num);
		Assert.False(Pdm.AddExp(9, true));
		Assert.False(Window<WaitLevelUpWnd>.Exist);
		// Each level of one call costs its own Exp: 20 for level 1, then 40 for level 2.
		Assert.True(Pdm.AddExp(41, true));
		// The reward gave 10 Exp; 10 + 9 + 41 = 60 pays 20 and then 40, so the player reaches
		// level 3 with 0 left, and the level rewards bring gold to 310 and add item 2002.
		Assert.Equal("3 0 310", User.AccountLevel + " " + User.Exp + " " + User.Gold);
		Assert.NotNull(Pack(2002));
		Assert.True(Window<WaitLevelUpWnd>.Exist);
		User.AccountLevel = 10;
		// At level 10 no level is gained and the call returns false, yet the 500 Exp is kept.
		Assert.False(Pdm.AddExp(500, false));
		Assert.Equal(500, User.Exp);
	}

	[Fact]
	public void CurrentTaskRollCostAndGuidesOnce()
	{
		var task = Pdm.CurrentTask();
		Assert.Equal(1, task.ID);
		// Until its Count changes, the same task object comes back.
		Assert.Same(task, Pdm.CurrentTask());
		// Count 3 finishes task 1, so the next call moves on to task 2.
		task.Count = 3;
		Assert.Equal(2, Pdm.CurrentTask().ID);
		// Each task is finished by copying the table's Count into it, until CurrentTask returns
		// null.
		for (var t = Pdm.CurrentTask(); t != null; t = Pdm.CurrentTask()) t.Count = TaskManager.Instance.GetItem(t.ID).Count;
		Assert.Null(Pdm.CurrentTask());
		Assert.Equal(10, Pdm.Tasks.List.Count);
		Assert.Equal(10, Pdm.GetRandomABallGold());
		User.RollCount = 2;
		// The roll price is 10 on a fresh profile and 30 with RollCount 2.
		Assert.Equal(30, Pdm.GetRandomABallGold());
		Assert.True(Pdm.RequestGuideFinish(1));
		Assert.False(Pdm.RequestGuideFinish(1));
		// After the task, roll and guide calls, the data in memory still matches the save.
		Assert.True(Saved());
	}
}
