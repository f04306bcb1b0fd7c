/*
 * Boots the game into its Game scene and checks the start state of a new profile, the reloading of
 * a saved one, and the window manager. The window checks use TestWnd, which records its close
 * calls in a static list that each test clears before use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartLoadsTheRoundWithTheMainWindowOnANewProfile()
	{
		Boot();

		Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(GameLevel.Instance);
		Assert.True(Window<InGameMainWnd>.Exist);
		Assert.True(new[] { Window<RoadWnd>.Exist, Window<BallWnd>.Exist, Window<PlayWnd>.Exist, Window<RankWnd>.Exist, Window<GameSettingWnd>.Exist }.All(x => x));
		Assert.False(Window<LoadingWnd>.Exist);
		Assert.False(Window<EmptyForLoadingWnd>.Exist);
		// A new profile starts at level 1 with 10 gold and role 1000.
		Assert.Equal("1", Text(Window<InGameMainWnd>.Instance, "AnchorTop/GameObject/SpriteLv/LabelLv"));
		Assert.Equal("10", Text(Window<InGameMainWnd>.Instance, "AnchorTop/GameObject/SpriteZuan/LabelZuan"));
		Assert.Equal(1000, User.Role);
	}

	[Fact]
	public void ASecondStartWithTheSameDataFolderLoadsTheSavedProfile()
	{
		Boot();
		string id = User.ID;
		User.Gold = 77;
		// Saved explicitly so the second boot can only get 77 from storage.
		PlayerDataManager.Instance.Save();

		// Resetting the loop and dropping these manager instances makes the second Boot build them
		// anew.
		EngineLoop.Reset();
		Forget<PlayerDataManager>();
		Forget<GuideManager>();
		string folder = Application.persistentDataPath;
		// Switching the folder and back around a prefs access drops the in-memory prefs, so only
		// the file on disk carries the profile.
		Application.persistentDataPath = folder + "-elsewhere";
		PlayerPrefs.HasKey("PlayerData"); // a new process: the prefs are read again from the file
		Application.persistentDataPath = folder;
		Boot();

		Assert.Equal(id, User.ID);
		Assert.Equal("77", Text(Window<InGameMainWnd>.Instance, "AnchorTop/GameObject/SpriteZuan/LabelZuan"));
	}

	/// <summary>
	/// Names of a window's direct children only.
	/// </summary>
	static IEnumerable<string> Children(Component window) { return window.transform.Cast<Transform>().Select(t => t.name); }

	class TestWnd : BaseWindow
	{
		public static readonly List<string> Calls = new List<string>();
		/// <summary>
		/// Returning true gives the opened window a ResourcesWnd child showing gold and fragments.
		/// </summary>
		public override bool ResourcesWnd { get { return true; } }
		public override void OnWindowClose() { Calls.Add("closed"); base.OnWindowClose(); }
		/// <summary>
		/// Reached by CloseAll, while Window.Close calls OnWindowClose instead, as the two tests
		/// show.
		/// </summary>
		void OnClose() { Calls.Add("OnClose"); }
	}

	[Fact]
	public void TheWindowManagerKeepsOneWindowPerTypeAndCallsBackAfterClosing()
	{
		Boot();
		TestWnd.Calls.Clear();
		var first = Window<TestWnd>.Open();
		Assert.Contains("ResourcesWnd", Children(first));
		Assert.Equal("10", Text(first, "ResourcesWnd/AnchorTopRight/LabelGold"));
		Assert.Equal("0", Text(first, "ResourcesWnd/AnchorTopRight/LabelFragment"));

		// Opening the same type again replaces the first window. The handler does not run on open,
		// so Calls stays empty until the close.
		var second = Window<TestWnd>.Open(() => TestWnd.Calls.Add("handler, open: " + Window<TestWnd>.Exist));
		Run("wait 0.1");
		Assert.False(first);
		Assert.Same(second, Window<TestWnd>.Instance);
		Assert.Single(WindowRoot.Instance.BaseWindows.OfType<TestWnd>());
		Assert.Empty(TestWnd.Calls);

		Window<TestWnd>.Close();
		// The handler runs after OnWindowClose and already sees the window as gone.
		Assert.Equal(new[] { "closed", "handler, open: False" }, TestWnd.Calls);

		// The loading cover that nothing closes closes itself after 5 s.
		GlobalScript.ShowLoadingStart();
		// Waits of 4.8 s and then 0.3 s bracket the 5 s self-close.
		Run("wait 4.8");
		Assert.True(Window<EmptyForLoadingWnd>.Exist);
		Run("wait 0.3");
		Assert.False(Window<EmptyForLoadingWnd>.Exist);
		// Closing the cover has also taken second out of the list, while its object is destroyed
		// only a moment later.
		Assert.DoesNotContain(second, WindowRoot.Instance.BaseWindows);
		Run("wait 0.1");
		Assert.False(second);
	}

	[Fact]
	public void HideShowResourcesAllAndCloseAllReachTheOpenWindows()
	{
		Boot();
		TestWnd.Calls.Clear();
		var wnd = Window<TestWnd>.Open();
		// Only windows that ask for it get the resources bar; the main window has none.
		Assert.DoesNotContain("ResourcesWnd", Children(Window<InGameMainWnd>.Instance));

		Window<TestWnd>.Hide();
		Assert.False(wnd.gameObject.activeSelf);
		Window<TestWnd>.Show();
		Assert.True(wnd.gameObject.activeSelf);

		User.Gold = 25;
		User.Gem = 3;
		// Refreshes the bars of open windows from the current User values.
		Window<InGameMainWnd>.ResourcesAll();
		Assert.Equal("25", Text(wnd, "ResourcesWnd/AnchorTopRight/LabelGold"));
		Assert.Equal("3", Text(wnd, "ResourcesWnd/AnchorTopRight/LabelFragment"));

		Window<InGameMainWnd>.CloseAll();
		Run("wait 0.1");
		// CloseAll calls OnClose but not OnWindowClose.
		Assert.Equal(new[] { "OnClose" }, TestWnd.Calls);
		Assert.Empty(WindowRoot.Instance.BaseWindows);
		Assert.False(Window<TestWnd>.Exist);
		Assert.False(Window<InGameMainWnd>.Exist);
	}
}
