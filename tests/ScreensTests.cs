/*
 * Checks the menu screens: bottom-bar paging, ball draws and choice, roads, the play and
 * statistics pages, settings and music, level-up, daily sign-in, the tutorial and flying reward
 * icons. Page turns a button name into a click command through Bar. Saved reads the profile back
 * from the hex pref. Restart saves, resets the engine loop, drops the PlayerDataManager and
 * GuideManager instances and boots again, so a page can be checked as built from the saved
 * profile. Tests that change the profile before a check call Restart, because the pages show what
 * is loaded at boot.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreensTests : GameTest
{
	/// <summary>
	/// The button name fills both placeholders: the OnClickButton handler name and the button's
	/// path.
	/// </summary>
	const string Bar = "click InGameMainWnd OnClickButton{0} AnchorBottom/GameObject/Table/Button{0}";
	const string Grid = "AnchorCenter/Scroll View/ItemGrid/";

	public ScreensTests() { PlayerPrefs.SetString("Language", "English"); }

	static string Page(string name) { return string.Format(Bar, name); }

	static PlayerData Saved() { return GlobalScript.Deserialize<PlayerData>(GlobalScript.ToHexBytes(PlayerPrefs.GetString("PlayerData"))); }

	/// <summary>Saves the profile and starts the game again on it.</summary>
	static void Restart()
	{
		// Save must come first: Forget discards the in-memory manager, so anything unsaved would
		// be lost when Boot reloads from the pref.
		PlayerDataManager.Instance.Save();
		EngineLoop.Reset();
		Forget<PlayerDataManager>();
		Forget<GuideManager>();
		Boot();
	}

	static bool Active(Component window, string path) { return window.transform.Find(path).gameObject.activeSelf; }

	[Fact]
	public void BottomButtonsSwitchPages()
	{
		Boot();
		var main = Window<InGameMainWnd>.Instance;
		// On the Rank page the chosen button widens to 330 against 190 for the others. Its mark is
		// shown, the scroll bar sits at 0.75 and the grid at -200, and the black backdrop fades to
		// 0.7.
		Run(Page("Rank"), "wait 0.5");

		const string table = "AnchorBottom/GameObject/Table/";
		Assert.Equal(330, Find<UIWidget>(main, table + "ButtonRank/Background").width);
		Assert.Equal(190, Find<UIWidget>(main, table + "ButtonStart/Background").width);
		Assert.Equal(1f, Find<UISprite>(main, table + "ButtonRank/Icon/IconMark").alpha);
		Assert.Equal(0.5f, main.transform.Find(table + "ButtonStart/Icon").localScale.x, 3);
		Assert.Equal(995f, main.transform.Find(table + "ButtonSetup").localPosition.x, 1);
		Assert.Equal(0.75f, Find<UIScrollBar>(main, "AnchorBottom/GameObject/HScrollBar").value, 3);
		Assert.Equal(-200f, main.transform.Find("HScrollView/GridWnd").localPosition.x, 1);
		Assert.Equal(0.7f, Find<UISprite>(main, "AnchorCenter/BlackBg").alpha, 3);

		// On the Ball page the scroll bar moves to 0.25, the grid to 200 and the backdrop to fully
		// clear.
		Run(Page("Ball"), "wait 0.5");
		Assert.Equal(0.25f, Find<UIScrollBar>(main, "AnchorBottom/GameObject/HScrollBar").value, 3);
		Assert.Equal(200f, main.transform.Find("HScrollView/GridWnd").localPosition.x, 1);
		Assert.Equal(0f, Find<UISprite>(main, "AnchorCenter/BlackBg").alpha, 3);
	}

	[Fact]
	public void BallPageDrawsChoosesAndLevelsUp()
	{
		Boot();
		// Gold 30 covers a draw, which ends the counter at 20, so one draw costs 10. Half a second
		// in, the label is still counting down between 11 and 19.
		User.Gold = 30;
		var main = Window<InGameMainWnd>.Instance;
		var balls = Window<BallWnd>.Instance;
		Run(Page("Ball"));
		Assert.Equal("1/10", Text(balls, "AnchorCenter/LabelName/Label"));
		Assert.False(Active(balls, Grid + "1000/SpriteLock"));
		Assert.True(Active(balls, Grid + "1001/SpriteLock"));

		Run("click BallWnd OnClickRandomBall", "wait 0.5");
		int counting = int.Parse(Text(main, "AnchorTop/GameObject/SpriteZuan/LabelZuan"));
		Assert.InRange(counting, 11, 19);
		Run("wait 6");
		var draw = Window<RandomBallWnd>.Instance;
		// The draw gives 10 exp, moves the level bar to 0.5 and adds a second owned ball (2/10).
		Assert.Equal("10", Text(draw, "AnchorCenter/Reward/LabelExp"));
		Assert.True(Active(draw, "AnchorCenter/ButtonClose"));
		Assert.Equal("20", Text(main, "AnchorTop/GameObject/SpriteZuan/LabelZuan"));
		Assert.Equal(0.5f, Find<UISlider>(main, "AnchorTop/GameObject/SpriteLv/Slider").value, 3);
		Assert.Equal("2/10", Text(balls, "AnchorCenter/LabelName/Label"));
		// The won ball becomes the role, and its model under QiuModel is shown.
		int won = User.Role;
		Assert.NotEqual(1000, won);
		var ballInPlay = GameObject.Find("Controller").transform.Find("QiuModel");
		Assert.True(ballInPlay.Find(won.ToString()).gameObject.activeSelf);

		// Choosing the owned ball 1000 saves Role 1000 and swaps the shown model; the random
		// toggle saves RandBall as 1.
		Run("click BallWnd OnClickButtonCar " + Grid + "1000/Button", "click BallWnd OnClickToggleRandom AnchorBottom/SpriteBottom/ToggleRandom");
		Assert.Equal(1000, Saved().UserAttrib.Role);
		Assert.True(ballInPlay.Find("1000").gameObject.activeSelf);
		Assert.False(ballInPlay.Find(won.ToString()).gameObject.activeSelf);
		Assert.Equal(1, Saved().UserAttrib.RandBall);

		// A second draw's exp takes the account to level 2, and the level-up window opens once the
		// draw window is closed.
		Run("click RandomBallWnd OnClickButtonClose", "click BallWnd OnClickRandomBall", "wait 6", "click RandomBallWnd OnClickButtonClose");
		Assert.Equal(2, User.AccountLevel);
		Assert.True(Window<LevelUpWnd>.Exist);
	}

	[Fact]
	public void DrawIsRefusedWhenGoldIsShort()
	{
		Boot();
		// Gold 9 is below the draw cost of 10, so an error shows and no gold is spent. RollCount
		// stays 0 and the draw window never opens.
		User.Gold = 9;
		Run(Page("Ball"), "click BallWnd OnClickRandomBall", "wait 1");

		Assert.Equal("钻石不够", Text(Window<ErrorWnd>.Instance, "AnchorCenter/LabelContent"));
		Assert.False(Window<RandomBallWnd>.Exist);
		Assert.Equal(9, User.Gold);
		Assert.Equal(0, User.RollCount);

		// A draw of a quality that no ball has gives nothing and costs nothing.
		var chest = ChestRandomManager.Instance.GetItem(1);
		int[] weights = chest.Random;
		// Weights are set so only the last quality can come up, then restored right after the
		// click so the shared table row is not left changed.
		chest.Random = new[] { 0, 0, 0, 0, 0, 1 };
		User.Gold = 100;
		Run("click BallWnd OnClickRandomBall");
		chest.Random = weights;
		Assert.Equal(100, User.Gold);
		Assert.False(Window<RandomBallWnd>.Exist);
	}

	[Fact]
	public void RoadPageChoosesAnOwnedRoad()
	{
		Boot();
		var roads = Window<RoadWnd>.Instance;
		Assert.Equal("1/5", Text(roads, "AnchorCenter/LabelName/Label"));
		Assert.False(Active(roads, Grid + "2000/SpriteLock"));
		Assert.True(Active(roads, Grid + "2001/SpriteLock"));

		// Road 2001 is added to the backpack first so that it is owned when chosen.
		PlayerDataManager.Instance.BackPack.AddItem(2001, 1);
		Run(Page("Road"), "click RoadWnd OnClickButtonRoad " + Grid + "2001/Button", "click RoadWnd OnClickToggleRandom AnchorBottom/SpriteBottom/ToggleRandom");

		Assert.Equal(2001, Saved().UserAttrib.Road);
		Assert.Equal(1, Saved().UserAttrib.RandRoad);
		var generators = GameObject.Find("Generators").transform;
		// Choosing road 2001 gives the first generator's line the material named "2".
		Assert.Equal("2", generators.GetChild(0).Find("Line").GetComponent<MeshRenderer>().sharedMaterial.name);
	}

	[Fact]
	public void UnownedBallOrRoadCannotBeChosen()
	{
		Boot();
		// On a fresh profile ball 1005 and road 2003 are locked, so both clicks leave the role,
		// road and shown model unchanged.
		Run("click BallWnd OnClickButtonCar " + Grid + "1005/Button", "click RoadWnd OnClickButtonRoad " + Grid + "2003/Button");

		Assert.Equal(1000, User.Role);
		Assert.Equal(2000, User.Road);
		Assert.True(GameObject.Find("Controller").transform.Find("QiuModel/1000").gameObject.activeSelf);
	}

	[Fact]
	public void PlayPageShowsScoresAndTheCurrentChallenge()
	{
		Boot();
		User.LastScore = 20;
		User.BestScore = 30;
		PlayerDataManager.Instance.CurrentTask().Count = 2;
		Restart();

		var play = Window<PlayWnd>.Instance;
		Assert.Equal("20", Text(play, "AnchorCenter/LabelScore/Label"));
		Assert.Equal("30", Text(play, "AnchorCenter/LabelScoreBest/Label"));
		Assert.Equal("Beat 7% of players", Text(play, "AnchorCenter/LabelScore/LabelJiBai"));
		Assert.Equal("Challenge 1", Text(play, "AnchorBottom/GameObject/SpriteTask/LabelName"));
		Assert.Equal("Finish 3 runs (2/3)", Text(play, "AnchorBottom/GameObject/SpriteTask/LabelDesc"));
		// The slider shows the task count over its target, 2 of 3.
		Assert.Equal(2f / 3, Find<UISlider>(play, "AnchorBottom/GameObject/SpriteTask/Slider").value, 3);
	}

	[Fact]
	public void AllChallengesClearedShowsTheClearedText()
	{
		Boot();
		User.LastScore = 400;
		PlayerDataManager.Instance.Tasks.List.Clear();
		// Every task is entered at its required count, so the page shows the cleared state. With
		// last score 400, the beat line reads 100%.
		foreach (var task in TaskManager.Instance.GetAllItem()) PlayerDataManager.Instance.Tasks.List.Add(new TaskItemData(task.Id, task.Count));
		Restart();

		var play = Window<PlayWnd>.Instance;
		Assert.Equal("All Done", Text(play, "AnchorBottom/GameObject/SpriteTask/LabelName"));
		Assert.Equal("You have cleared every challenge!", Text(play, "AnchorBottom/GameObject/SpriteTask/LabelDesc"));
		Assert.Equal(1f, Find<UISlider>(play, "AnchorBottom/GameObject/SpriteTask/Slider").value);
		Assert.Equal("Beat 100% of players", Text(play, "AnchorCenter/LabelScore/LabelJiBai"));
		Assert.Equal("10/10", Text(Window<RankWnd>.Instance, "Scroll View/Process/Grid/LabelTiaoZhan/Label"));
	}

	[Fact]
	public void StatisticsPageShowsProgressAndScores()
	{
		Boot();
		// The bars scale the buffered scores 5, 20 and 10 so that the best, 20, is 200 high,
		// giving 50, 200 and 100. The unused fourth bar is 0. The average shows 35 / 3 = 11.67 cut
		// to 11.
		User.ScoreBuffer.AddRange(new[] { 5, 20, 10 });
		User.TotalPlayCount = 3;
		User.TotalScore = 35;
		User.BestScore = 20;
		PlayerDataManager.Instance.CurrentTask().Count = 3;
		// Owning 1002 and 2001 as well as the defaults gives 2 of 10 balls and 2 of 5 roads; task
		// 1 at its target of 3 gives one challenge of 10.
		PlayerDataManager.Instance.BackPack.AddItem(1002, 1);
		PlayerDataManager.Instance.BackPack.AddItem(2001, 1);
		Restart();

		var rank = Window<RankWnd>.Instance;
		Assert.Equal("20%", Text(rank, "Scroll View/Process/SpritePercent/Label"));
		Assert.Equal("1/10", Text(rank, "Scroll View/Process/Grid/LabelTiaoZhan/Label"));
		Assert.Equal("2/10", Text(rank, "Scroll View/Process/Grid/LabelBall/Label"));
		Assert.Equal("2/5", Text(rank, "Scroll View/Process/Grid/LabelRoad/Label"));
		var bars = Enumerable.Range(0, 4).Select(i => Find<UISprite>(rank, "Scroll View/Rank/Grid/Bar" + i).height);
		Assert.Equal(new[] { 50, 200, 100, 0 }, bars);
		Assert.Equal("20", Text(rank, "Scroll View/Rank/LabelScore"));
		Assert.Equal(-180f, rank.transform.Find("Scroll View/Rank/LabelScore").localPosition.x);
		var totals = new[] { "LabelGameCount", "LabelTotalScore", "LabelHighScore", "LabelAverageScroe" }.Select(l => Text(rank, "Scroll View/Desc/Grid/" + l + "/Label"));
		Assert.Equal(new[] { "3", "35", "20", "11" }, totals);
	}

	[Fact]
	public void SettingsToggleSoundAndMusicAndTheMusicFollows()
	{
		Boot();
		Run("wait 2");
		var music = MainScript.Instance.GetComponent<AudioSource>();
		// The music volume of 0.35 matches the profile's SoundVolume of 35.
		Assert.Equal("mainbg", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.Equal(0.35f, music.volume, 3);
		// Music played again during a fade-out keeps playing: the old fade no longer stops it.
		MainScript.Instance.StopBackgroundMusic();
		MainScript.Instance.PlayBackgroundMusic("mainbg");
		Run("wait 2");
		Assert.True(music.isPlaying);
		Assert.Equal(0.35f, music.volume, 3);

		// Turning music and sound off drops the music and NGUI sound volumes to 0 and saves
		// SoundVolume 0. Turning music back on restores 0.35 and saves 35.
		Run(Page("Setup"), "click GameSettingWnd OnClickToggleMusic AnchorCenter/ToggleMusic", "click GameSettingWnd OnClickToggleSound AnchorCenter/ToggleSound");
		Assert.Equal(0f, music.volume);
		Assert.Equal(0, Saved().UserAttrib.SoundVolume);
		Assert.Equal(0f, NGUITools.soundVolume);
		Run("click GameSettingWnd OnClickToggleMusic AnchorCenter/ToggleMusic");
		Assert.Equal(0.35f, music.volume, 3);
		Assert.Equal(35, Saved().UserAttrib.SoundVolume);
		Run("click GameSettingWnd OnClickButtonClose");
		Assert.False(Window<GameSettingWnd>.Exist);

		// Starting a round fades the music: partway through it is between full and silent, and 0.7
		// seconds later it has stopped.
		Run(Page("Start"), "wait 0.5", Page("Start"), "wait 0.4");
		Assert.InRange(music.volume, 0.01f, 0.34f);
		Run("wait 0.7");
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void LevelUpAfterARoundShowsTheUnlockedRoad()
	{
		Boot();
		// Exp 19 is one short of what this round's exp needs for level 2. Ten exp icons fly while
		// the wait window shows, before the level-up window opens.
		User.Exp = 19;
		Run(Page("Start"), "wait 1.2", "tap", "tap", "tap", "tap", "wait 6", "hit gate", "wait 6");
		Assert.Equal(2, User.AccountLevel);
		Assert.True(Window<WaitLevelUpWnd>.Exist);
		var icons = Window<GotExpAnimWnd>.Instance.transform.Find("AnimExpParent");
		Assert.Equal(10, icons.Cast<Transform>().Count(t => t.gameObject.activeSelf));

		Run("wait 2");
		Assert.False(Window<WaitLevelUpWnd>.Exist);
		var up = Window<LevelUpWnd>.Instance;
		Assert.Equal("Lv.2", Text(up, "AnchorCenter/LabelLv"));
		Assert.Equal("Apprentice", Text(up, "AnchorCenter/LabelLv/LabelName"));
		Run("wait 2");
		// Reaching level 2 sets the road to 2001.
		Assert.Equal(2001, User.Road);
		var main = Window<InGameMainWnd>.Instance;
		Assert.True(Active(up, "AnchorCenter/ButtonClose"));

		User.Gold += 5; // the close refreshes the counters from the profile
		Run("click LevelUpWnd OnClickButtonClose AnchorCenter/ButtonClose");
		Assert.False(Window<LevelUpWnd>.Exist);
		// Closing the window reads the counters from the profile, so the extra 5 gold shows, and
		// the bar is Exp over 40 at level 2.
		Assert.Equal("115", Text(main, "AnchorTop/GameObject/SpriteZuan/LabelZuan"));
		Assert.Equal("2", Text(main, "AnchorTop/GameObject/SpriteLv/LabelLv"));
		Assert.Equal(User.Exp / 40f, Find<UISlider>(main, "AnchorTop/GameObject/SpriteLv/Slider").value, 3);
	}

	[Fact]
	public void DailySignInOnANewDay()
	{
		Boot();
		// A last sign-in dated yesterday makes the restart sign in: count 1, gold from the
		// new-profile 10 up to 35, exp 12.
		User.LastSigninTime = DateTime.Now.AddDays(-1).Ticks;
		Restart();

		Assert.Equal(1, User.SigninCount);
		Assert.Equal(35, User.Gold);
		Assert.Equal(12, User.Exp);
		var daily = Window<DailyWnd>.Instance;
		var days = Find<UIGrid>(daily, "AnchorCenter/Grid").GetChildList();
		Assert.Equal(new[] { "Day 1", "Day 2", "Day 3", "Day 4", "Day 5" }, days.Select(d => Text(d, "LabelDay")));
		Assert.Equal("Today", Text(days[0], "LabelDay/LabelToday"));
		Assert.True(Active(days[0], "LabelDay/SpriteCheck"));
		Assert.Equal("Tomorrow", Text(days[1], "LabelDay/LabelToday"));
		Assert.False(Active(days[1], "LabelDay/SpriteCheck"));
		Assert.False(Active(days[2], "LabelDay/LabelToday"));
		Assert.Equal("+30", Text(days[1], "LabelDay/LabelGold"));
		// The close button stays hidden until about three seconds have passed.
		Assert.False(Active(daily, "AnchorCenter/ButtonClose"));

		Run("wait 3");
		Assert.True(Active(daily, "AnchorCenter/ButtonClose"));
		Run("click DailyWnd OnClickButtonClose AnchorCenter/ButtonClose");
		Assert.False(Window<DailyWnd>.Exist);

		// From the sixth day the window shows days 6-10, each with its own reward.
		User.SigninCount = 5;
		User.LastSigninTime = DateTime.Now.AddDays(-1).Ticks;
		Restart();
		var day6 = Find<UIGrid>(Window<DailyWnd>.Instance, "AnchorCenter/Grid").GetChildList()[0];
		Assert.Equal("Day 6", Text(day6, "LabelDay"));
		Assert.Equal("+50", Text(day6, "LabelDay/LabelGold"));
	}

	[Fact]
	public void TutorialPointsPassesOnAndEndsForGood()
	{
		Boot();
		var guide = Window<GuideWnd>.Instance;
		// The guide first points at a copy of the Ball button. Clicking it opens the Ball page,
		// scroll bar at 0.25, and the guide moves on to the Start button.
		Assert.Equal("Tap here to pick your ball", Text(guide, "Arrow/Arrow1"));
		Assert.True(guide.transform.Find("ButtonBall(Clone)"));

		Run("click GuideWnd OnClick ButtonBall(Clone)", "wait 0.5");
		Assert.Equal(0.25f, Find<UIScrollBar>(Window<InGameMainWnd>.Instance, "AnchorBottom/GameObject/HScrollBar").value, 3);
		guide = Window<GuideWnd>.Instance;
		Assert.Equal("Tap here to start", Text(guide, "Arrow/Arrow1"));
		Assert.True(guide.transform.Find("ButtonStart(Clone)"));

		// Skipping closes the guide and saves guide 1, so it does not come back after a restart.
		Run("click GuideWnd OnSkipClicked ButtonSkip");
		Assert.False(Window<GuideWnd>.Exist);
		Assert.Contains(Saved().Guides.List, g => g.ID == 1);
		Restart();
		Assert.False(Window<GuideWnd>.Exist);
	}

	[Fact]
	public void FlyingIconsLeaveTogetherForTheirTarget()
	{
		Boot();
		var anim = Window<GotExpAnimWnd>.Open();
		var to = new Vector3(0.5f, 0.8f, 0);
		// All ten icons are still more than 0.5 away after 1.4 seconds and all within 0.01 of the
		// target 0.7 seconds later, so they set off and arrive together.
		anim.SetAnimGoldPosition(Vector3.zero, to, 10);
		Run("wait 1.4");
		var icons = anim.transform.Find("AnimGoldParent").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
		Assert.Equal(10, icons.Count);
		Assert.All(icons, t => Assert.True(Vector3.Distance(t.position, to) > 0.5f));
		Run("wait 0.7");
		Assert.All(icons, t => Assert.True(Vector3.Distance(t.position, to) < 0.01f));
	}
}
