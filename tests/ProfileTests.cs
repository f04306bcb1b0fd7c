/*
 * Checks that the player profile survives a save and reload, that table rows come back through
 * their singleton managers, and that texts appear in the chosen language. The profile tests boot
 * the game or start empty, fill PlayerDataManager's data, and save it to the "PlayerData" pref as
 * hex. They then reload it with Load, which registers a RequestInGameCmd handler and fails the
 * test on any reported error. Round trips are judged by comparing JSON of every field before and
 * after. Language tests set or derive the "Language" pref before Boot runs.
 */
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
	static PlayerDataManager Manager { get { return PlayerDataManager.Instance; } }

	/// <summary>
	/// IncludeFields makes public fields take part as well as properties, so two profiles count as
	/// equal only when every serialized field matches.
	/// </summary>
	static string Json(PlayerData data) { return JsonSerializer.Serialize(data, new JsonSerializerOptions { IncludeFields = true }); }

	/// <summary>
	/// The error callback asserts an empty message, so a load that reports any error fails the test
	/// here rather than at a later assertion.
	/// </summary>
	static void Load() { Manager.Register(EOpCode.RequestInGameCmd, new RequestInGameCmd(), err => Assert.Equal(string.Empty, err)); }

	static PlayWnd Play { get { return Window<PlayWnd>.Instance; } }

	[Fact]
	public void AProfileSavedAsHexComesBackEqual()
	{
		Boot();
		var data = Manager.Data;
		data.UserAttrib.ScoreBuffer.AddRange(new[] { 12, 0, 30 });
		data.UserAttrib.BestScore = 30;
		Manager.BackPack.AddItem(1002, 2).Attrib.Level = 3;
		data.PveRecords.List.Add(4000, new PveRecordData(4000, 95, new[] { 1, 0, 3 }, new[] { true, false, false }, 1));
		data.Tasks.List.Add(new TaskItemData(1, 2));
		data.Guides.List.Add(new GuideInfo(1));
		data.Quests.List.Add(new QuestInfo(5));
		data.TalentDatas.List.Add(7);
		// The snapshot is taken before Save so the comparison covers exactly the data as filled in
		// above.
		string before = Json(data);
		Manager.Save();

		// The pattern accepts only a non-empty run of lowercase two-digit hex pairs, one pair per
		// byte.
		Assert.Matches("^([0-9a-f]{2})+$", PlayerPrefs.GetString("PlayerData"));
		Load();
		// NotSame proves Load built a new Data object, so the JSON match below really tests
		// deserialization and not the object already in memory.
		Assert.NotSame(data, Manager.Data);
		Assert.Equal(before, Json(Manager.Data));
	}

	[Fact]
	public void TheTablesLoadThroughTheirManagers()
	{
		var car = Singleton<PlayerAttribManager>.Instance.GetItem(1000, 2);
		Assert.Equal(new[] { 40, 120, 20 }, new[] { car.EnginePower, car.MaximumSpeed, car.UseGem });
		Assert.Equal(new[] { "5000/0", "5000/1", "5000/2" }, Singleton<PlayerAttribManager>.Instance.GetItems(5000).Select(r => r.ID + "/" + r.Level));
		var items = new System.Collections.Generic.List<int>();
		// Returning true keeps ForEach going, so both default equipment entries for 1000 are
		// collected in order.
		Singleton<DefaultPlayerEquipManager>.Instance.ForEach(1000, e => { items.Add(e.Item); return true; });
		Assert.Equal(new[] { 1000, 2000 }, items);
		Assert.Equal(10, Singleton<RandomNameManager>.Instance.GetAllItem().Length);

		Assert.Equal("蓝冰球", Singleton<ItemBaseManager>.Instance.GetItem(1002).Name);
		Assert.Equal(2, Singleton<ItemBaseManager>.Instance.GetItem(1002).Quality);
		Assert.Equal("AnchorBottom/GameObject/Table/ButtonStart", Singleton<NewGuideBaseManager>.Instance.GetItem(1, 2).Control);
	}

	[Fact]
	public void MissingTableKeysGiveNothingAndForEachStopsOnFalse()
	{
		// Absent keys give null from GetItem and an empty collection from GetItems rather than an
		// exception.
		Assert.Null(Singleton<ItemBaseManager>.Instance.GetItem(42));
		Assert.Null(Singleton<PlayerAttribManager>.Instance.GetItem(1000, 4));
		Assert.Null(Singleton<NewGuideBaseManager>.Instance.GetItem(1, 3));
		Assert.Equal(0, Singleton<PlayerAttribManager>.Instance.GetItems(1001).Count);
		int visits = 0;
		// The increment runs first, so on the first entry visits becomes 1 and 1 < 1 is false;
		// ForEach must stop there even though 1000 has two entries.
		Singleton<DefaultPlayerEquipManager>.Instance.ForEach(1000, e => ++visits < 1);
		Assert.Equal(1, visits);
	}

	[Fact]
	public void ANewProfileIsMadeSavedAtOnceAndLoadedByTheNextRequest()
	{
		// With no saved profile, the request makes a new one with a name from the random-name
		// table, the defaults below and equipment 1000 and 2000.
		Load();
		Assert.Contains(User.Name, Singleton<RandomNameManager>.Instance.GetAllItem().Select(n => n.Name));
		Assert.Equal(new[] { 1000, 1, 1, 10, 0, 35, 2000 }, new[] { User.Role, User.Level, User.AccountLevel, User.Gold, User.Gem, User.SoundVolume, User.Road });
		var main = Manager.MainAttrib;
		Assert.Equal(new[] { 10, 20, 55, 10, 110 }, new[] { main.NitrogenAcceleration, main.EnginePower, main.TireGrip, main.Spring, main.MaximumSpeed });
		Assert.Equal(new[] { 1000, 2000 }, Manager.BackPack.FindEquipItems().Select(i => i.Base).OrderBy(b => b));
		string saved = PlayerPrefs.GetString("PlayerData");
		// The new profile is written at once, as the hex of GlobalScript.Serialize over the live
		// data.
		Assert.Equal(GlobalScript.Serialize(Manager.Data).ToHexString(), saved);

		string id = User.ID;
		// Gold is changed only in memory, so reading 10 back proves the reload comes from the
		// pref, and the unchanged string shows reloading does not rewrite it.
		User.Gold = 999;
		Load();
		Assert.Equal(id, User.ID);
		Assert.Equal(10, User.Gold);
		Assert.Equal(1000, Manager.BackPack.FindEquipItemWaitSub(1).Base);
		Assert.Equal(saved, PlayerPrefs.GetString("PlayerData"));
	}

	[Fact]
	public void TextsShowInTheSavedLanguageWithTheTaskTargets()
	{
		PlayerPrefs.SetString("Language", "English");
		Boot();
		Assert.Equal("Challenge 1", Text(Play, "AnchorBottom/GameObject/SpriteTask/LabelName"));
		Assert.Equal("Finish 3 runs (0/3)", Text(Play, "AnchorBottom/GameObject/SpriteTask/LabelDesc"));

		Manager.Tasks.List.Clear();
		// Each of the first six tasks is entered at its required count, so the window moves on to
		// the seventh, and OnWindowReopen makes it redraw the label.
		foreach (var task in Singleton<TaskManager>.Instance.GetAllItem().Take(6)) Manager.Tasks.List.Add(new TaskItemData(task.Id, task.Count));
		Play.OnWindowReopen();
		Assert.Equal("Score between 20 and 25, 1 times in a row (0/1)", Text(Play, "AnchorBottom/GameObject/SpriteTask/LabelDesc"));
	}

	[Fact]
	public void WithoutASavedLanguageTheSystemsIsTakenAndAMissingKeyGivesTheKey()
	{
		var culture = CultureInfo.CurrentUICulture;
		// Only Boot runs under zh-CN, and finally restores the culture even if Boot throws so
		// later tests keep their own.
		try
		{
			CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
			Boot();
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
		Assert.Equal("ChineseSimplified", PlayerPrefs.GetString("Language"));
		Assert.Equal("挑战 1", Text(Play, "AnchorBottom/GameObject/SpriteTask/LabelName"));
		Assert.Equal("完成3局游戏 (0/3)", Text(Play, "AnchorBottom/GameObject/SpriteTask/LabelDesc"));
		// A key with no text returns the key itself.
		Assert.Equal("ui_no_such_text", Localization.Get("ui_no_such_text"));
	}
}
