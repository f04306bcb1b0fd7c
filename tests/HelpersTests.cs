using System;
using System.IO;
using System.Linq;
using MagicalFX;
using PathologicalGames;
using UnityEngine;
using Xunit;
using Slot = InvBaseItem.Slot;
using static AttribHelper;

public class HelpersTests : GameTest
{
	/// <summary>
	/// Registers the in-game command directly and ignores its answer, so a profile exists without
	/// building the startup scene.
	/// </summary>
	static void NewProfile() { PlayerDataManager.Instance.Register(EOpCode.RequestInGameCmd, new RequestInGameCmd(), e => { }); }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f); }
	/// <summary>
	/// Compares the facing direction rather than the quaternions, so two rotations that point the
	/// same way both pass.
	/// </summary>
	static void Turned(Vector3 euler, Component c) { Near(Quaternion.Euler(euler) * Vector3.forward, c.transform.forward); }
	void Logged(string text) { Assert.Contains(text, Log.ToString()); }
	static void Frames(int count) { for (int i = 0; i < count; i++) EngineLoop.Frame(1 / 60f); }
	/// <summary>
	/// Reads, in order, each attribute named in AttribNames as an int, so the arrays below follow
	/// that order.
	/// </summary>
	static int[] Stats(object attrib) { return AttribNames.Select(n => GetAttribValue<int>(attrib, n)).ToArray(); }

	[Fact]
	public void AttribEquipAddsItemsAndTalentsToACopy()
	{
		NewProfile();
		Assert.Equal("轮胎抓地力（百分比）", GetAttribDesc<PlayerAttrib>("TireGrip"));
		// An unknown attribute name gives an empty description and a value of 0, and so does a
		// null object.
		Assert.Empty(GetAttribDesc<PlayerAttrib>("No"));
		var role = PlayerAttribManager.Instance.GetItem(1000, 1);
		Assert.Equal(0, GetAttribValue<int>(role, "No") + GetAttribValue<int>(null, "Spring"));
		var road = CalcEquipAttrib(EquipAttribManager.Instance.GetItem(2004));
		// AttribMerger adds the talent into its first argument and returns that same object.
		Assert.Same(road, AttribMerger(road, CalcEquipAttrib(TalentBaseManager.Instance.GetItem(3))));
		Assert.Equal(new[] { 0, 5, 10, 5, 0, 0, 1, 2, 2 }, Stats(road));
		PlayerDataManager.Instance.Data.TalentDatas.List.Add(1);
		// role 1000 level 1 + ball 1000 + road 2000 + talent 1
		Assert.Equal(new[] { 16, 21, 56, 10, 111, 2, 1, 1, 1 }, Stats(AttribEquip(role, PlayerDataManager.Instance.Data)));
		// The role itself still holds its table values, so AttribEquip sums into a copy.
		Assert.Equal(new[] { 10, 20, 55, 10, 110, 1, 1, 1, 1 }, Stats(role));
	}

	[Fact]
	public void RaceSeriesMakesOpponentsAndRanksRacers()
	{
		SceneHelper.Clear();
		Assert.True(SceneHelper.SetDifficulty(2, 1));
		var ai = SceneHelper.PlayerDataList;
		// Difficulty 2 gives two opponents, roles 5000 and 5001, both at level 3.
		Assert.Equal(new[] { "5000/3", "5001/3" }, ai.Select(p => p.UserAttrib.Role + "/" + p.UserAttrib.Level));
		Assert.All(ai, p => Assert.NotEmpty(p.UserAttrib.Name));
		Assert.All(ai, p => Assert.Equal(5, p.Packages.BackPack.FindEquipItems().Count(i => i.ItemBase != null)));
		// A refused difficulty still empties the same opponent list and stores difficulty 1.
		Assert.False(SceneHelper.SetDifficulty(1, 99));
		Assert.Empty(ai);
		Assert.Equal(1, SceneHelper.Difficulty);
		SceneHelper.CurrentScene = LevelSetupManager.Instance.GetItem(4100);
		SceneHelper.Round = 2;
		// Round 2 sorts on Times[1], the second entry of each pair; every first entry is the same
		// 50.
		int[] times = { 300, 0, 100, -1, 200 }, points = { 1, 9, 5, 7, 3 };
		SceneHelper.Map.AddRange(times.Select((t, i) => new ScenePlayerData { Times = new[] { 50, t }, Point = points[i] }));
		SceneHelper.SortData();
		// Positive times come first in ascending order, followed by 0 and then -1.
		Assert.Equal(new[] { 100, 200, 300, 0, -1 }, SceneHelper.Map.Select(m => m.Times[1]));
		SceneHelper.Round = 1;
		SceneHelper.SortLastData();
		// With Round 1, SortLastData leaves time 300 in the third place.
		Assert.Equal(300, SceneHelper.Map[2].Times[1]);
		SceneHelper.Round = 2;
		SceneHelper.SortLastData();
		// With Round 2, SortLastData orders the racers by points, highest first.
		Assert.Equal(new[] { 9, 7, 5, 3, 1 }, SceneHelper.Map.Select(m => m.Point));
		SceneHelper.Clear();
		// Clear resets the round, the difficulty and the map but keeps the current scene.
		Assert.Equal("1 0 0 4100", SceneHelper.Round + " " + SceneHelper.Difficulty + " " + SceneHelper.Map.Count + " " + SceneHelper.CurrentScene.ID);
	}

	[Fact]
	public void LoadSceneBuildsTheLevelOfItsType()
	{
		Boot();
		LoadingHelper.LoadScene(1002);
		Program.Wait(1);
		Assert.True(LoginLevel.Instance && BaseLevel.Instance == LoginLevel.Instance && !Window<LoadingWnd>.Exist);
		int started = 0;
		CityLevel.StartHandler = () => started++;
		LoadingHelper.LoadScene(1003);
		Program.Wait(1);
		// After one second the first load of 1003 has not shown the main window.
		Assert.False(Window<InGameMainWnd>.Exist);
		LoadingHelper.LoadScene(1003);
		Program.Wait(1);
		// After the second request, StartHandler has run exactly once.
		Assert.Equal(1, started);
		Assert.True(Window<InGameMainWnd>.Exist && CityLevel.Instance && BaseLevel.Instance == CityLevel.Instance);
		SceneHelper.CurrentScene = LevelSetupManager.Instance.GetItem(4100);
		LoadingHelper.LoadNextScene();
		Program.Wait(1);
		// From setup 4100 the next scene is 4001, which builds a game level.
		Assert.Equal(4001, SceneHelper.CurrentScene.ID);
		Assert.True(GameLevel.Instance && BaseLevel.Instance == GameLevel.Instance);
		LoadingHelper.LoadScene(99);
		Logged("找不到表格数据SceneAttrib[99]");
	}

	[Fact]
	public void LevelClockAndSpawnsReportingAMissingUnit()
	{
		NewProfile();
		var level = new GameObject("Level").AddComponent<LoginLevel>();
		// Each step runs its action and then advances half a second.
		Action<Action> frame = step => { step(); EngineLoop.Frame(0.5f); };
		frame(() => { });
		frame(level.OnFight);
		frame(level.OnComplete);
		frame(level.OnWin);
		frame(() => { level.OnFight(); Time.timeScale = 0.5f; });
		frame(level.OnLose);
		// 1.25 s is two unscaled half-second frames plus one frame at time scale 0.5, adding 0.25.
		Assert.Equal(1.25f, level.LevelTime, 3);
		User.Role = 5000;
		level.StartCoroutine(level.SpawnLocalPlayer());
		level.SpawnOffineLocalPlayer();
		// Both spawn paths log the missing UnitBase row for role 5000 instead of throwing.
		Logged("BaseLevel: 找不到表格数据UnitBase[5000]");
		Logged("OfflineTurbulenceLevel: 找不到表格数据UnitBase[5000]");
	}

	[Fact]
	public void TalkWindowTypesLinesThenCompletesItsQuest()
	{
		Boot();
		var talk = Window<TalkWnd>.Open();
		talk.Bind(TalkBaseManager.Instance.GetItem(1));
		// Opening the talk window stops game time.
		Assert.Equal(0f, Time.timeScale);
		const string at = "AnchorBottomLeft/";
		Func<string> line = () => Text(talk, at + "LabelName") + ":" + Find<UISprite>(talk, at + "SpriteIcon").spriteName + ":" + Text(talk, at + "LabelText");
		Assert.Equal(User.Name + ":10男:", line());
		// The text is typed out over time even though the time scale is 0.
		EngineLoop.Frame(0.22f);
		Assert.EndsWith(":这是哪里", line());
		// A click mid-line completes the line; the next click moves to the next speaker.
		talk.SendMessage("OnClickButtonNext");
		Assert.EndsWith(":这是哪里？好多发光的数字门……", line());
		talk.SendMessage("OnClickButtonNext");
		Assert.Equal("教练:npc_coach:", line());
		for (int i = 0; i < 3; i++) talk.SendMessage("OnClickButtonNext");
		// The quest is not completed until the final click.
		Assert.Empty(PlayerDataManager.Instance.Quests.List);
		talk.SendMessage("OnClickButtonNext");
		// The close happens on the frame after that click, which also restores the time scale.
		EngineLoop.Frame(0.1f);
		Assert.Equal(1, PlayerDataManager.Instance.Quests.List.Single().ID);
		Assert.False(Window<TalkWnd>.Exist || Window<EmptyForLoadingWnd>.Exist);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RewardMessageAndErrorWindows()
	{
		const string c = "AnchorCenter/";
		Boot();
		Localization.language = "English";
		var reward = Window<RewardWnd>.Open();
		Func<string> rows = () => Text(reward, c + "LabelName") + " " + string.Join(" ", Find<UIGrid>(reward, c + "ItemGrid").GetChildList().Select(r => r.GetComponent<UILabel>().text));
		reward.BindRewardBase(RewardBaseManager.Instance.GetItem(201));
		// Each reward row is one label under the grid, and the title comes from the reward row.
		Assert.Equal("签到第1天 金币: 25 经验: 12", rows());
		reward.BindRewardBase(RewardBaseManager.Instance.GetItem(102));
		Assert.Equal("升级奖励2 金币: 100", rows());
		var msg = Window<MessageWnd>.Open();
		Func<string> look = () => Text(msg, c + "LabelTitle") + "|" + Text(msg, c + "LabelContent") + "|"
			+ msg.transform.Find(c + "ItemGrid/ButtonConfirm").gameObject.activeSelf + msg.transform.Find(c + "ItemGrid/ButtonCancel").gameObject.activeSelf;
		msg.SetMessage("ui_quality_rare", EMessageStyle.OK);
		// The OK style shows only the confirm button.
		Assert.EndsWith("|Rare|TrueFalse", look());
		msg.SetMessage("ui_title_lv1", "ui_title_level", EMessageStyle.CANCLE, 3);
		// The title and content keys are localised, and the extra argument fills the level text.
		Assert.Equal("Rookie|Lv.3|FalseFalse", look());
		msg.SetMessage("ui_loading");
		// With no style given, both buttons show.
		Assert.EndsWith("|TrueTrue", look());
		string done = "";
		msg.ConfirmHandler = () => done += "ok ";
		msg.OnClickButtonConfirm();
		// Confirming runs the handler and closes the message window.
		Assert.False(Window<MessageWnd>.Exist);
		Window<MessageWnd>.Open().CancleHandler = () => done += "cancel ";
		Window<MessageWnd>.Instance.OnClickButtonCancle();
		var error = Window<ErrorWnd>.Open();
		error.SetMessage("ui_score_desc", 42);
		Assert.Equal("Beat 42% of players", Text(error, c + "LabelContent"));
		error.ConfirmHandler = () => done += "error";
		error.OnClickButtonConfirm();
		// The cancel and error buttons close their windows in the same way, and each handler runs
		// once.
		Assert.False(Window<MessageWnd>.Exist || Window<ErrorWnd>.Exist);
		Assert.Equal("ok cancel error", done);
	}

	[Fact]
	public void UIHelperTextsAndLayerMasks()
	{
		Assert.Equal(Color.HSVToRGB(184f / 359f, 1, 1), UIHelper.GetQualityColor(4));
		// Quality 0 gets the same colour as quality 1.
		Assert.Equal(UIHelper.GetQualityColor(1), UIHelper.GetQualityColor(0));
		Assert.Equal("FF0000 FFFFFF", UIHelper.GetQualityColorString(3) + " " + UIHelper.GetQualityColorString(0));
		// Quality 6 falls back to the normal name.
		Assert.Equal("ui_quality_legendary ui_quality_normal", UIHelper.GetQualityName(5) + " " + UIHelper.GetQualityName(6));
		Assert.Equal("[反向][黑夜]X", UIHelper.GetLevelSetupName(new LevelSetup { Name = "X", Reverse = 1, Night = 1 }));
		// 3723500 ms is 1 h (3600000) + 2 min (120000) + 3.5 s (3500).
		Assert.Equal("01:02:03.500", UIHelper.GetTime(3723500));
		Assert.Equal(0x30, LayerMaskHelper.GetLayerMask("UI", "Water", "Unit") + LayerMaskHelper.UnitLayerMask);
		// Both checks fit a test of the bit 1 << layer: 0x20 lies within 0x30, while 0x100 does
		// not.
		Assert.True(LayerMaskHelper.CompareLayer(5, 0x30) && !LayerMaskHelper.CompareLayer(8, 0x30));
	}

	[Fact]
	public void ResourcesManagerPrefersTheRegisteredBundle()
	{
		var folder = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "bundle")).FullName;
		File.WriteAllText(Path.Combine(folder, "FS.prefab"), "{\"name\": \"FS\"}");
		ResourcesManager.OnAssetBundle("BundleModel", AssetBundle.LoadFromFile(folder));
		// The bundle's FS prefab has only a name, so it has no children.
		Assert.Equal(0, ResourcesManager.Load<GameObject>("BundleModel", "FS").transform.childCount);
		// A bundle loads with blank placeholders turned off, so a missing asset gives null.
		Assert.Null(ResourcesManager.Load<GameObject>("BundleModel", "Missing"));
		// A bundle name that was never registered falls back to Resources, whose FS prefab has a
		// Cube child.
		Assert.Equal("Cube", ResourcesManager.Load<GameObject>("NoBundle", "FS").transform.GetChild(0).name);
	}

	[Fact]
	public void PoolPrefabHelperUsesPoolEffectElseResources()
	{
		var parent = new GameObject("Parent").transform;
		parent.position = new Vector3(5, 0, 0);
		// With no PoolEffect object, the prefab comes from Resources.
		var fs = PoolPrefabHelper.SpawnPrefab("FS", new Vector3(1, 2, 3));
		Assert.Equal("Cube", fs.GetChild(0).name);
		Near(new Vector3(1, 2, 3), fs.position);
		var child = PoolPrefabHelper.SpawnPrefab("FS", Vector3.right, Quaternion.identity, parent);
		Assert.Same(parent, child.parent);
		// The parent sits at x 5, yet the child keeps the world position it was given.
		Near(Vector3.right, child.position);
		PoolPrefabHelper.DespawnPrefab(fs);
		PoolPrefabHelper.DespawnPrefab(child, 1f);
		EngineLoop.Frame(0.5f);
		// A despawn with no delay destroys the object by the next frame, while the one-second
		// delay keeps the child alive at 0.5 s.
		Assert.True(!fs && child);
		EngineLoop.Frame(0.6f);
		Assert.False(child);
		// Once a pool named PoolEffect exists, spawns come from it and are parented under it.
		var pool = new GameObject("PoolEffect").AddComponent<SpawnPool>();
		pool.prefabPools["FX"] = new GameObject("FX").transform;
		var fx = PoolPrefabHelper.SpawnPrefab("FX", Vector3.right);
		Assert.Same(pool.transform, fx.parent);
		// With the pool present, a name the pool lacks gives null.
		Assert.Null(PoolPrefabHelper.SpawnPrefab("Nope", Vector3.zero));
		PoolPrefabHelper.DespawnPrefab(fx);
		// A pooled object is deactivated on despawn rather than destroyed.
		Assert.False(fx.gameObject.activeSelf);
		// The next spawn reuses that same object, activates it and moves it under the given
		// parent.
		Assert.Same(fx, PoolPrefabHelper.SpawnPrefab("FX", Vector3.zero, Quaternion.identity, parent));
		Assert.True(fx.gameObject.activeSelf && fx.parent == parent);
		PoolPrefabHelper.DespawnPrefab(fx, 1f);
		EngineLoop.Frame(0.5f);
		Assert.True(fx.gameObject.activeSelf);
		EngineLoop.Frame(0.6f);
		// After the delay, the pooled object is deactivated and moved back under the pool.
		Assert.True(fx && !fx.gameObject.activeSelf && fx.parent == pool.transform);
	}

	[Fact]
	public void UserDataHexDeepCopyAndItems()
	{
		var row = new GameObject("Row");
		Assert.Equal(0, row.GetUserData<int>());
		row.SetUserData(5);
		// A second SetUserData replaces the first value.
		row.SetUserData(7);
		Assert.Equal(7, row.GetUserData<int>());
		var label = new GameObject("Label").AddComponent<UILabel>();
		label.transform.SetParent(row.transform, false);
		Assert.Same(label, row.transform.GetComponent<UILabel>("Label"));
		Assert.Null(row.transform.GetComponent<UILabel>("Missing"));
		Assert.Equal("0aff", new byte[] { 0x0A, 0xFF }.ToHexString());
		// The hex text is lower case, and an odd trailing digit is dropped when reading back.
		Assert.Equal(new byte[] { 0x0A, 0xFF }, "0aff1".ToHexBytes());
		var pack = new Package();
		pack.AddItem(1000, 2);
		GlobalScript.DeepCopy(pack).AddItem(1000, 1);
		// Adding to the copy leaves the original count at 2, and a fresh copy also reads 2.
		Assert.Equal("2 2", pack.Items[1].Num + " " + GlobalScript.DeepCopy(pack).Items[1].Num);
		var ball = new Item { Base = 1002 };
		// Before Init the item has no base loaded, so it cannot become an equipment item.
		Assert.Null(ball.ToEquipItem());
		Assert.True(ball.Init());
		Assert.Equal(2, ball.ToEquipItem().EquipAttrib.NitrogenAcceleration);
		var car = new Item { Base = 5000 };
		car.Init();
		// A car initialises but is not equipment, so it has no EquipAttrib.
		Assert.Null(car.ToEquipItem());
		Assert.Null(new EquipItem(car).EquipAttrib);
		// An unknown base makes Init return false and logs the missing ItemBase row.
		Assert.False(new Item { Base = 9999 }.Init());
		Logged("ItemBase[9999]");
	}

	[Fact]
	public void EquipItemsAndEquipRandomItem()
	{
		var db = new GameObject("Db").AddComponent<InvDatabase>();
		db.items.Add(new InvBaseItem { id = 1, name = "Sword", slot = Slot.Weapon, minItemLevel = 2, maxItemLevel = 4 });
		db.items.Add(new InvBaseItem { id = 2, name = "Shield", slot = Slot.Shield });
		var npc = new GameObject("Npc");
		npc.AddComponent<EquipItems>().itemIDs = new[] { 1, 2, 99 };
		// EquipItems acts on its first frame: it equips the IDs it can resolve, logs the one it
		// cannot, and then removes itself.
		EngineLoop.Frame(0.1f);
		var worn = npc.GetComponent<InvEquipment>();
		var sword = worn.GetItem(Slot.Weapon);
		Assert.Equal("Sword Shield", sword.name + " " + worn.GetItem(Slot.Shield).name);
		// The item level is drawn between the item's min and max.
		Assert.InRange(sword.itemLevel, 2, 4);
		Logged("Can't resolve the item ID of 99");
		Assert.Null(npc.GetComponent<EquipItems>());
		var button = new GameObject("Button").AddComponent<EquipRandomItem>();
		button.equipment = new GameObject("Hero").AddComponent<InvEquipment>();
		button.SendMessage("OnClick");
		// One click equips exactly one of the two items.
		Assert.Single(new[] { Slot.Weapon, Slot.Shield }, s => button.equipment.GetItem(s) != null);
	}

	[Fact]
	public void EquipmentAndStorageSlotsSwapTheirItems()
	{
		var worn = new GameObject("Hero").AddComponent<InvEquipment>();
		var sword = new InvGameItem(1, new InvBaseItem { name = "Sword", slot = Slot.Weapon });
		worn.Equip(sword);
		var hand = new GameObject("Hand").AddComponent<UIEquipmentSlot>();
		hand.equipment = worn;
		hand.slot = Slot.Weapon;
		hand.label = new GameObject("HandLabel").AddComponent<UILabel>();
		var cell = new GameObject("Cell").AddComponent<UIStorageSlot>();
		cell.storage = new GameObject("Bag").AddComponent<UIItemStorage>();
		cell.slot = 2;
		cell.label = new GameObject("CellLabel").AddComponent<UILabel>();
		EngineLoop.Frame(0.1f);
		Assert.Equal("Sword|", hand.label.text + "|" + cell.label.text);
		hand.SendMessage("OnClick");
		// Clicking the hand picks the sword up, and clicking the cell puts it into storage slot 2.
		cell.SendMessage("OnClick");
		// The labels show the change only after a frame.
		EngineLoop.Frame(0.1f);
		Assert.Null(worn.GetItem(Slot.Weapon));
		Assert.Same(sword, cell.storage.GetItem(2));
		Assert.Equal("|Sword", hand.label.text + "|" + cell.label.text);
	}

	[Fact]
	public void AttachmentPointKeepsOneCopy()
	{
		var point = new GameObject("Point").AddComponent<InvAttachmentPoint>();
		point.transform.position = new Vector3(1, 2, 3);
		var prefab = new GameObject("Sword");
		var sword = point.Attach(prefab);
		Assert.Same(point.transform, sword.transform.parent);
		Near(Vector3.zero, sword.transform.localPosition);
		// Attaching the same prefab again returns the copy already attached.
		Assert.Same(sword, point.Attach(prefab));
		var axe = point.Attach(new GameObject("Axe"));
		point.gameObject.AddComponent<EquipSlot>().EquipObject = axe;
		EngineLoop.Frame(0.1f);
		// Attaching a different prefab destroys the earlier copy by the next frame; the axe stays
		// because EquipSlot holds it.
		Assert.True(!sword && axe == point.GetComponent<EquipSlot>().EquipObject);
		point.Attach(null);
		EngineLoop.Frame(0.1f);
		// Attaching null removes the current copy.
		Assert.Equal(0, point.transform.childCount);
	}

	[Fact]
	public void LightScriptsFadeAndDestroyTheObject()
	{
		var flash = new GameObject("Flash").AddComponent<Light>();
		flash.gameObject.AddComponent<lightScript>();
		var glow = new GameObject("Glow").AddComponent<Light>();
		glow.gameObject.AddComponent<lightScriptLong>();
		Frames(1);
		// One 1/60 s frame takes 0.294 off the flash, a rate of 17.64 per second; the long glow
		// loses 0.075 per such frame, 4.5 per second.
		Assert.Equal(7 - 0.294f, flash.intensity, 3);
		Frames(60);
		// Within the first 61 frames the flash object is destroyed while the glow lives on; ten
		// frames more end the glow too.
		Assert.True(!flash.gameObject && glow.gameObject);
		Frames(10);
		Assert.False(glow.gameObject);

		// The fade follows time, not frames: three frames at 30 fps take what six at 60 fps take.
		flash = new GameObject("Flash").AddComponent<Light>();
		flash.gameObject.AddComponent<lightScript>();
		glow = new GameObject("Glow").AddComponent<Light>();
		glow.gameObject.AddComponent<lightScriptLong>();
		for (int i = 0; i < 3; i++) EngineLoop.Frame(1 / 30f);
		Assert.Equal(7 - 6 * 0.294f, flash.intensity, 3);
		Assert.Equal(5 - 6 * 0.075f, glow.intensity, 3);
	}

	[Fact]
	public void MouseLookTurnsWithinItsLimits()
	{
		var both = new GameObject("Both").AddComponent<MouseLook>();
		var yaw = new GameObject("Yaw").AddComponent<MouseLook>();
		yaw.axes = MouseLook.RotationAxes.MouseX;
		var pitch = new GameObject("Pitch").AddComponent<MouseLook>();
		pitch.axes = MouseLook.RotationAxes.MouseY;
		pitch.transform.localEulerAngles = new Vector3(0, 40, 0);
		Input.SetAxis("Mouse X", 1);
		Input.SetAxis("Mouse Y", 3);
		Frames(2);
		// Each unit of axis turns 15 degrees in each of these frames: yaw is 2 × 1 × 15 = 30, and
		// pitch would be 2 × 3 × 15 = 90 but is held at the limit of 60.
		Turned(new Vector3(-60, 30, 0), both);
		Turned(new Vector3(0, 30, 0), yaw);
		// The pitch-only object keeps its starting yaw of 40.
		Turned(new Vector3(-60, 40, 0), pitch);
		Input.SetAxis("Mouse Y", -1);
		Frames(1);
		// Mouse Y of -1 brings the pitch back 15 degrees to -45, and the yaw goes on to 45.
		Turned(new Vector3(-45, 45, 0), both);
	}

	[Fact]
	public void RaisingWallSpawnsItsSkillCentred()
	{
		var skill = new GameObject("Skill");
		skill.AddComponent<FX_SpawnDirection>().Number = 5;
		var wall = new GameObject("Wall").AddComponent<RaisingWall>();
		wall.transform.position = new Vector3(10, 0, 0);
		wall.Skill = skill;
		new GameObject("Plain").AddComponent<RaisingWall>().Skill = new GameObject("Bolt");
		EngineLoop.Frame(0.1f);
		var spawned = GameObject.Find("Skill(Clone)").transform;
		// With Number 5 the clone sits 5 further along x than the plain skill's: offsets of (-2,
		// 0, 2) against (-7, 0, 2).
		Near(new Vector3(8, 0, 2), spawned.position);
		Near(Vector3.right, spawned.forward);
		Near(new Vector3(-7, 0, 2), GameObject.Find("Bolt(Clone)").transform.position);
	}

	[Fact]
	public void TriggersReportToTheRound()
	{
		Boot();
		Localization.language = "English";
		Run("click InGameMainWnd OnClickButtonStart AnchorBottom/GameObject/Table/ButtonStart");
		// The start button leads into the round, so the triggers below report to a running
		// GameLevel.
		Program.Wait(1.5f);
		var ball = new GameObject("Ball").AddComponent<Collider>();
		var pickup = new GameObject("Pickup").AddComponent<TriggerEat>();
		pickup.SendMessage("OnTriggerEnter", ball);
		Assert.Equal(1, GameLevel.Instance.mEatCount);
		// Eating counts the pickup and deactivates it.
		Assert.False(pickup.gameObject.activeSelf);
		var marker = new GameObject("Marker").AddComponent<TriggerBestScore>();
		marker.mBestScoreType = 1;
		marker.SendMessage("OnTriggerEnter", ball);
		Assert.Equal("New best score!", Text(Window<FightMainWnd>.Instance, "AnchorCenter/Label"));
		new GameObject("Gate").AddComponent<TriggerObstacle>().SendMessage("OnTriggerEnter", ball);
		Program.Wait(3);
		// The obstacle ends the round, and the finish window opens within three seconds.
		Assert.True(Window<FightFinishWnd>.Exist);
	}
}
