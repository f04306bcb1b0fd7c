// The start: does the host's part and no more. It builds the startup scene the game expects, starts
// it, runs frames on a steady clock and reads a person's commands from standard input.
using System;
using System.IO;
using System.Linq;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;

public static class Program
{
	const float Step = 1f / 30;

	public static void Main(string[] args)
	{
		int data = Array.IndexOf(args, "--data");
		if (data >= 0) Application.persistentDataPath = Path.GetFullPath(args[data + 1]);
		bool demo = args.Contains("--demo");

		if (demo)
			new GameObject("AnalyticsEntry").AddComponent<AnalyticsEntry>();
		else
			BuildStartupScene();
		Wait(2);

		Console.WriteLine("Ready. Commands: show, click <Window> <Handler> [<sender path>], tap, hit gate|pickup|marker, video watched|cut, gui <label>, wait <seconds>, quit");
		string line;
		while ((line = Console.ReadLine()) != null && Execute(line)) { }
	}

	/// <summary>Runs one command and then one frame; false for quit.</summary>
	public static bool Execute(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		if (words[0] == "quit") return false;
		try
		{
			Run(words);
		}
		catch (Exception e)
		{
			Console.WriteLine("! " + e.Message);
		}
		EngineLoop.Frame(Step);
		return true;
	}

	/// <summary>An object with MainScript, AudioSource and ShareSDK; a WindowRoot whose children are the
	/// UI (holding the UI camera) and the HUD, scaled as NGUI's root scales a 1280-high screen.</summary>
	public static void BuildStartupScene()
	{
		var root = new GameObject("WindowRoot");
		root.transform.localScale = Vector3.one * (2f / Screen.height);
		var ui = new GameObject("UI");
		ui.transform.SetParent(root.transform, false);
		var camera = ui.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1;
		ui.AddComponent<UICamera>();
		new GameObject("HUD").transform.SetParent(root.transform, false);
		root.AddComponent<WindowRoot>();

		var main = new GameObject("MainScript");
		main.AddComponent<AudioSource>();
		main.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
		main.AddComponent<MainScript>();
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
			case "show": Show(); break;
			case "click": Click(words[1], words[2], words.Length > 3 ? words[3] : null); break;
			case "tap": Input.Press(0); break;
			case "hit": Hit(words[1]); break;
			case "video": BaiduGameSDK.EndVideo(words[1] == "watched"); break;
			case "gui": GUI.Press(string.Join(" ", words.Skip(1))); break;
			case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			default: Console.WriteLine("? unknown command " + words[0]); break;
		}
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Step)); i++) EngineLoop.Frame(Step);
	}

	/// <summary>What a press on a button does: the sender gets OnClick (a UIToggle flips, a wired
	/// UIButtonMessage sends), then the window gets the handler with the sender, as the prefab's
	/// UIButtonMessage would send it, unless the sender already sent it.</summary>
	static void Click(string window, string handler, string path)
	{
		var wnd = WindowRoot.Instance.BaseWindows.FirstOrDefault(w => w && w.name == window);
		if (!wnd) throw new ArgumentException("no open window " + window);
		var sender = path == null ? wnd.transform : wnd.transform.Find(path);
		if (!sender) throw new ArgumentException("no " + path + " under " + window);
		sender.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		bool wired = sender.GetComponents<UIButtonMessage>().Any(m => m.enabled && m.target && m.functionName == handler);
		if (handler != "OnClick" && !wired) wnd.gameObject.SendMessage(handler, sender.gameObject);
	}

	/// <summary>The physics host's report: the ball touches the next gate, pickup or best-score marker
	/// ahead of it.</summary>
	static void Hit(string what)
	{
		var ball = GameObject.Find("Controller").GetComponent<SplineController>();
		var triggers = what == "gate" ? Live<TriggerObstacle>() : what == "pickup" ? Live<TriggerEat>() : Live<TriggerBestScore>();
		var next = triggers.Select(t => new { t, at = Controller(t) })
			.Where(x => x.at && x.at.AbsolutePosition >= ball.AbsolutePosition - 1)
			.OrderBy(x => x.at.AbsolutePosition).FirstOrDefault();
		if (next == null) throw new ArgumentException("no " + what + " ahead");
		Console.WriteLine("The ball touches the " + what + " at " + next.at.AbsolutePosition.ToString("F1"));
		next.t.gameObject.SendMessage("OnTriggerEnter", ball.transform.Find("QiuModel").GetComponent<Collider>());
	}

	static MonoBehaviour[] Live<T>() where T : MonoBehaviour
	{
		var gates = GameObject.Find("Obstacle");
		return gates ? gates.GetComponentsInChildren<T>() : new MonoBehaviour[0];
	}

	static SplineController Controller(Component c)
	{
		SplineController found;
		for (var t = c.transform; t != null; t = t.parent)
			if (t.TryGetComponent(out found)) return found;
		return null;
	}

	static void Show()
	{
		Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		if (GUI.buttons.Count > 0) Console.WriteLine("gui: " + string.Join(" | ", GUI.buttons));
		if (!WindowRoot.Instance) return;
		foreach (var wnd in WindowRoot.Instance.BaseWindows.Where(w => w && w.gameObject.activeInHierarchy))
		{
			Console.WriteLine("[" + wnd.name + "] " + string.Join(" ", wnd.GetType()
				.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.Where(m => (m.Name.StartsWith("OnClick") || m.Name.EndsWith("Clicked")) && m.DeclaringType != typeof(BaseWindow)).Select(m => m.Name).Distinct()));
			ShowWidgets(wnd.transform, wnd.transform);
		}
		if (GameLevel.Instance)
		{
			var ball = GameObject.Find("Controller").GetComponent<SplineController>();
			Console.WriteLine(string.Format("round: ball at {0:F1} speed {1:F1}, score {2}, pickups {3}, lane changes {4}",
				ball.AbsolutePosition, ball.Speed, GameLevel.Instance.mPassIdx, GameLevel.Instance.mEatCount, GameLevel.Instance.mChangeRoadCount));
		}
	}

	/// <summary>The visible labels with their text, and the sliders and toggles with their values, of
	/// one window (its child windows are shown on their own).</summary>
	static void ShowWidgets(Transform window, Transform t)
	{
		if (!t.gameObject.activeSelf || (t != window && t.TryGetComponent(out BaseWindow _))) return;
		string path = t == window ? window.name : Hierarchy(t, window);
		UILabel label;
		if (t.TryGetComponent(out label) && !string.IsNullOrEmpty(label.text) && label.alpha > 0) Console.WriteLine("  " + path + ": " + label.text);
		UISlider slider;
		if (t.TryGetComponent(out slider)) Console.WriteLine("  " + path + " = " + slider.value.ToString("F2"));
		UIToggle toggle;
		if (t.TryGetComponent(out toggle)) Console.WriteLine("  " + path + " = " + (toggle.value ? "on" : "off"));
		foreach (Transform child in t) ShowWidgets(window, child);
	}

	static string Hierarchy(Transform t, Transform window)
	{
		return t.parent == window ? t.name : Hierarchy(t.parent, window) + "/" + t.name;
	}
}
