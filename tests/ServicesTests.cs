/*
 * Drives whole game rounds through scripted Run commands and checks how they meet the video,
 * interstitial, notification, share and analytics services. Results are read from the live
 * windows, the User fields, the saved PlayerData in PlayerPrefs and the text Log. CrashFar and
 * RoundNear are shared setups, and each starts from the main window's start button. Every test
 * calls Boot first except the analytics one, which builds its own entry object.
 */
using System.Collections;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using FluffyUnderware.Curvy.Controllers;
using LitJson;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Command string that clicks the main window's start button; Run takes it like any other step.
	/// </summary>
	const string Start = "click InGameMainWnd OnClickButtonStart AnchorBottom/GameObject/Table/ButtonStart";

	/// <summary>
	/// Found by name on every read rather than cached, so it follows whichever Controller object
	/// the current round has.
	/// </summary>
	static SplineController Ball { get { return GameObject.Find("Controller").GetComponent<SplineController>(); } }

	/// <summary>
	/// Decodes what the game last wrote: the hex string under the PlayerData pref is turned back
	/// into bytes and deserialized, so it does not see changes not yet saved.
	/// </summary>
	static PlayerData Saved { get { return GlobalScript.Deserialize<PlayerData>(PlayerPrefs.GetString("PlayerData").ToHexBytes()); } }

	/// <summary>
	/// The offer counts as shown only when the Continue child of the result window is active, not
	/// merely when the window exists.
	/// </summary>
	static bool Offered { get { return Window<FightFinishWnd>.Instance.transform.Find("AnchorCenter/Continue").gameObject.activeSelf; } }

	/// <summary>A round after playCount saved ones, crashing from gate 10 on, up to the result window; gives the gate hit.</summary>
	static float CrashFar(int playCount = 2)
	{
		// The saved round count decides whether the continue offer may appear: the default 2
		// allows it, while 1 withholds it, as the tests below show.
		User.TotalPlayCount = playCount;
		// Four taps, then 11 s of play before the hit; the assert below requires the ball to have
		// passed gate 10 by then.
		Run(Start, "wait 2", "tap", "tap", "tap", "tap", "wait 11");
		// Nearest gate at or ahead of the ball, allowing 1 unit behind it. For example, gates at
		// 180 and 205 with the ball at 200 keep only 205, since 180 is below 199.
		float gate = GameObject.Find("Obstacle").GetComponentsInChildren<SplineController>()
			.Select(g => g.AbsolutePosition).Where(p => p >= Ball.AbsolutePosition - 1).Min();
		// The 3 s after the hit let the result window open and settle.
		Run("hit gate", "wait 3");
		Assert.True(GameLevel.Instance.mPassIdx >= 10);
		return gate;
	}

	/// <summary>A round crashing at once, and back to the main window.</summary>
	static void RoundNear()
	{
		// One tap and an immediate hit, then 10 s for the round to end back at the main window.
		Run(Start, "wait 2", "tap", "hit gate", "wait 10");
	}

	[Fact]
	public void AWatchedVideoContinuesTheRunFromBeforeTheGate()
	{
		Boot();
		float gate = CrashFar();
		Assert.True(Offered);

		// The 10 s wait shows that the result window stays open while the video plays.
		Run("click FightFinishWnd OnClickButtonContinue", "wait 10");
		Assert.True(BaiduGameSDK.VideoIsPlaying);
		Assert.True(Window<FightFinishWnd>.Exist);

		Run("video watched");
		Assert.False(Window<FightFinishWnd>.Exist);
		// The run resumes 36 to 38 units before the crashed gate; for example, a gate at 500 puts
		// the ball between 462 and 464.
		Assert.InRange(Ball.AbsolutePosition, gate - 38, gate - 36);
		Run("wait 1");
		Assert.False(Window<InGameMainWnd>.Instance.gameObject.activeSelf);
		// A continued run is not counted as a new round.
		Assert.Equal(2, User.TotalPlayCount);
	}

	[Fact]
	public void ACutVideoResumesTheCountdownWhoseEndSavesTheRunAndGoesBack()
	{
		Boot();
		CrashFar();
		// A cut video leaves the countdown running: 2 s later the window is still open and nothing
		// has been counted.
		Run("click FightFinishWnd OnClickButtonContinue", "video cut", "wait 2");
		Assert.True(Window<FightFinishWnd>.Exist);
		Assert.Equal(2, User.TotalPlayCount);

		// The countdown ends within 8 s and closes the round, so the saved count rises to 3 and no
		// continue is recorded.
		Run("wait 8");
		Assert.Equal(3, Saved.UserAttrib.TotalPlayCount);
		Assert.False(Window<FightFinishWnd>.Exist);
		Assert.True(Window<InGameMainWnd>.Instance.gameObject.activeSelf);
		Assert.False(GameLevel.Instance.mHadContinue);
	}

	[Fact]
	public void WithoutAVideoTheContinuePressContinuesAtOnceAndAsksForOne()
	{
		Boot();
		float gate = CrashFar();
		// The press must both continue at once and leave VideoIsReady true, which is the test's
		// sign that a video was asked for.
		BaiduGameSDK.VideoIsReady = false;
		Run("click FightFinishWnd OnClickButtonContinue", "wait 2");
		Assert.True(BaiduGameSDK.VideoIsReady);
		Assert.False(Window<FightFinishWnd>.Exist);
		Assert.True(GameLevel.Instance.mHadContinue);
		// Only a lower bound is checked: without a video, the resume point is not pinned to the 36
		// to 38 window.
		Assert.True(Ball.AbsolutePosition > gate - 38);
		Assert.Equal(2, User.TotalPlayCount);
		Assert.False(Window<InGameMainWnd>.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void NoContinueOfferOnTheFirstRoundsOrBeforeGateTen()
	{
		Boot();
		// With one saved round the offer is withheld even past gate 10, and the round is saved at
		// once, making 2.
		CrashFar(1);
		Assert.False(Offered);
		Assert.Equal(2, Saved.UserAttrib.TotalPlayCount);

		// A crash before gate 10 also shows no offer, even though the count is now 2.
		Run("wait 5", Start, "wait 2", "tap", "hit gate", "wait 3");
		Assert.False(Offered);
		Assert.Equal(3, Saved.UserAttrib.TotalPlayCount);
	}

	[Fact]
	public void TheVideoOnAReopenedPlayPagePays100Gold()
	{
		Boot();
		// Two rounds from a new profile bring the count to 2, which shows the video button; after
		// one round it stays hidden, as the next test checks.
		RoundNear();
		RoundNear();
		var button = Window<PlayWnd>.Instance.transform.Find("AnchorCenter/ButtonVedio");
		Assert.True(button.gameObject.activeSelf);

		Run("click PlayWnd OnClickButtonVedio AnchorCenter/ButtonVedio", "video watched", "wait 3");
		// Starting gold is 10, so 110 means the 100 reward was paid and saved.
		Assert.Equal(110, Saved.UserAttrib.Gold);
		Assert.False(button.gameObject.activeSelf);
		// More than one child under AnimGoldParent means the coin animation has started.
		Assert.True(Window<GotExpAnimWnd>.Instance.transform.Find("AnimGoldParent").childCount > 1);
		Assert.Equal("110", Text(Window<InGameMainWnd>.Instance, "AnchorTop/GameObject/SpriteZuan/LabelZuan"));
	}

	[Fact]
	public void ThePlayPageVideoButtonFirstAsksForAVideoAndACutVideoPaysNothing()
	{
		Boot();
		RoundNear();
		Assert.False(Window<PlayWnd>.Instance.transform.Find("AnchorCenter/ButtonVedio").gameObject.activeSelf);

		// With no video ready, the button only asks for one: VideoIsReady turns true but nothing
		// plays.
		BaiduGameSDK.VideoIsReady = false;
		Run("click PlayWnd OnClickButtonVedio AnchorCenter/ButtonVedio");
		Assert.True(BaiduGameSDK.VideoIsReady);
		Assert.False(BaiduGameSDK.VideoIsPlaying);

		Run("click PlayWnd OnClickButtonVedio AnchorCenter/ButtonVedio", "video cut", "wait 3");
		// Gold stays at the starting 10 after a cut video.
		Assert.Equal(10, User.Gold);
	}

	[Fact]
	public void TheThirdRoundShowsAnInterstitialAndTheStartSetsTheNotification()
	{
		Boot();
		// Boot alone schedules this notification; 79200 s is 22 hours.
		Assert.Contains("BaiduGameSDK.displayNt: notification 1 \"异次元冲刺\" \"最高记录等待您的刷新\" in 79200 s", Log.ToString());

		// Starting from 1, the rounds make the count 2, 3 and 4. Only the round that makes it 3
		// logs getBlockView, and the single entry after the next round shows it is not repeated.
		User.TotalPlayCount = 1;
		RoundNear();
		Assert.DoesNotContain("getBlockView", Log.ToString());
		RoundNear();
		Assert.Single(Log.ToString().Split('\n'), l => l.Contains("BaiduGameSDK.getBlockView"));
		RoundNear();
		Assert.Single(Log.ToString().Split('\n'), l => l.Contains("BaiduGameSDK.getBlockView"));
	}

	[Fact]
	public void ShareCapturesTheScreenAndSharesTheScoreWithIt()
	{
		Boot();
		User.LastScore = 42;
		// The 0.1 s lets the capture finish before the share is logged.
		Run("click PlayWnd OnClickButtonShare AnchorCenter/ButtonShare", "wait 0.1");

		string png = Path.Combine(Application.persistentDataPath, "share.png");
		Assert.True(File.Exists(png));
		string log = Log.ToString();
		// The ShowPlatformList log line carries the share content as JSON after its first ": ".
		var share = JsonMapper.ToObject(log.Split('\n').First(l => l.Contains("ShareSDK.ShowPlatformList")).Split(": ", 2)[1]);
		Assert.Equal("我在异次元冲刺中获得了42分，赶紧来挑战我吧!!", (string)share["text"]);
		Assert.Equal(png, (string)share["imagePath"]);
		Assert.Contains("BaiduGameSDK.showToast: ResponseState.Success", log);

		// A file left from the earlier share is not shared again: the share waits for the new capture.
		File.WriteAllText(png, "old");
		// With no wait there is no second ShowPlatformList yet, but the capture has already
		// replaced the planted text.
		Run("click PlayWnd OnClickButtonShare AnchorCenter/ButtonShare");
		Assert.Single(Log.ToString().Split('\n'), l => l.Contains("ShareSDK.ShowPlatformList"));
		Assert.NotEqual("old", File.ReadAllText(png));
		Run("wait 0.1");
		Assert.Equal(2, Log.ToString().Split('\n').Count(l => l.Contains("ShareSDK.ShowPlatformList")));
	}

	[Fact]
	public void AShareWithoutItsScreenshotStopsAndFailedOrCancelledSharesAreShown()
	{
		Boot();
		Run("click PlayWnd OnClickButtonShare AnchorCenter/ButtonShare");
		// Deleting the capture right after the click makes the screenshot callback fail, which
		// toasts and stops the share.
		File.Delete(Path.Combine(Application.persistentDataPath, "share.png"));
		Run("wait 2");
		string log = Log.ToString();
		Assert.Contains("BaiduGameSDK.showToast: callbackShareScreenshot=False 截屏出错！", log);
		Assert.DoesNotContain("ShareSDK.ShowPlatformList", log);

		var share = MainScript.Instance.GetComponent<ShareSDK>();
		Run("click PlayWnd OnClickButtonShare AnchorCenter/ButtonShare", "wait 0.1");
		// The handler is called directly, with a fail and then a cancel, and each must produce its
		// own toast.
		share.shareHandler(2, ResponseState.Fail, PlatformType.WeChat, new Hashtable { { "msg", "offline" }, { "stack", "s" } });
		share.shareHandler(3, ResponseState.Cancel, PlatformType.WeChat, new Hashtable());
		log = Log.ToString();
		Assert.Contains("BaiduGameSDK.showToast: ResponseState.Fail fail! throwable stack = s; error msg = offline", log);
		Assert.Contains("BaiduGameSDK.showToast: ResponseState.Cancel", log);
	}

	[Fact]
	public void TheAnalyticsDemoStartsAnalyticsWithLoggingAndItsButtonsLoadScenes()
	{
		// Adding the component is enough to start analytics; the 0.1 s lets its start run.
		new GameObject("AnalyticsEntry").AddComponent<AnalyticsEntry>();
		Program.Wait(0.1f);
		Assert.Contains("Umeng.Analytics.Start", Log.ToString());
		Assert.Contains("Umeng.Analytics.SetLogEnabled(True)", Log.ToString());
		Assert.NotEqual("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		// The gui command presses the on-screen button named Game.
		Run("gui Game", "wait 0.1");
		Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
