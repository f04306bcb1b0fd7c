using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in a new, empty world with its own data folder, a fresh profile manager and
/// tutorial manager, and the game's log captured in Log. Boot starts the game as the player does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter Log = new StringWriter();

	protected GameTest()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ball-test-" + Guid.NewGuid().ToString("N"));
		Forget<PlayerDataManager>();
		Forget<GuideManager>();
		BaiduGameSDK.VideoIsReady = false;
		Debug.output = Log;
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Debug.output = Console.Error;
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}

	protected static void Forget<T>()
	{
		typeof(Singleton<T>).GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	/// <summary>Starts the game as the player does and lets it load the round's level.</summary>
	protected static void Boot()
	{
		Program.BuildStartupScene();
		Program.Wait(2);
	}

	/// <summary>Player commands, each followed by one frame.</summary>
	protected static void Run(params string[] commands)
	{
		foreach (var command in commands) Program.Execute(command);
	}

	protected static UserAttrib User { get { return PlayerDataManager.Instance.UserAttrib; } }

	protected static T Find<T>(Component window, string path) where T : Component
	{
		return window.transform.Find(path).GetComponent<T>();
	}

	protected static string Text(Component window, string path) { return Find<UILabel>(window, path).text; }
}
