// Stand-in for the Unity engine's player loop: the host (player/ or a test) calls Frame to run one
// frame: Start, Update, coroutines, LateUpdate, OnGUI, then the destroys that are due. An exception
// inside one message is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static readonly List<Action> endOfFrame = new List<Action>();

		/// <summary>Runs one frame that lasts the given real seconds.</summary>
		public static void Frame(float seconds)
		{
			Time.Advance(seconds);
			Input.BeginFrame();
			RunStarts();
			// No FixedUpdate is ever sent. Unity calls it on its fixed timestep.
			Broadcast("Update");
			RunCoroutines();
			Broadcast("LateUpdate");
			// OnGUI runs once per frame here. Unity calls it at least twice a frame, once for each
			// GUI event such as layout and repaint.
			Broadcast("OnGUI");
			GUI.EndFrame();
			foreach (var action in endOfFrame.ToArray()) { endOfFrame.Remove(action); action(); }
			foreach (var pair in pendingDestroys.ToArray())
				if (pair.Value <= Time.time)
				{
					pendingDestroys.Remove(pair);
					DestroyNow(pair.Key);
				}
		}

		/// <summary>Destroys every object and forgets all pending work: a new, empty world for a test.</summary>
		public static void Reset()
		{
			foreach (var go in roots.ToArray()) DestroyNow(go);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			endOfFrame.Clear();
			Time.Reset();
			Input.ResetInputAxes();
			SceneManagement.SceneManager.Reset();
		}

		static void RunStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (var mb in behaviours.ToArray())
				{
					if (mb.started || !mb.enabled || !mb.gameObject.Live) continue;
					mb.started = true;
					again = true;
					var m = FindMethod(mb.GetType(), "Start");
					if (m == null) continue;
					object result = Call(mb, m, null);
					if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.Live)
					Invoke(mb, message, null);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[key] = m;
		}

		/// <summary>Calls a message method if the behaviour has it; true when it had one.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object value)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			var args = m.GetParameters().Length == 1 ? new[] { value } : null;
			var result = Call(mb, m, args);
			if (result is IEnumerator && name != "OnGUI") StartCoroutine(mb, (IEnumerator)result);
			return true;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void Wake(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.awoken) return;
			mb.awoken = true;
			behaviours.Add(mb);
			Invoke(mb, "Awake", null);
			if (mb.enabled && !mb.destroyed && mb.gameObject.Live) Invoke(mb, "OnEnable", null);
		}

		internal static void ActivationChanged(GameObject go, bool live)
		{
			foreach (var c in go.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (live && !mb.awoken) Wake(mb);
				else if (mb.awoken && mb.enabled) Invoke(mb, live ? "OnEnable" : "OnDisable", null);
				if (!live) coroutines.RemoveAll(co => co.owner == mb);
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, live);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var go = obj as GameObject;
			if (go == null)
			{
				var c = (Component)obj;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Retire(c);
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (var c in go.components.ToArray()) Retire(c);
			go.destroyed = true;
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			roots.Remove(go);
		}

		static void Retire(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.Live) Invoke(mb, "OnDisable", null);
				Invoke(mb, "OnDestroy", null);
				behaviours.Remove(mb);
				coroutines.RemoveAll(co => co.owner == mb);
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// This starts even when the owner's game object is inactive. Unity refuses and logs an
			// error in that case.
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (!Ready(co.waiting, co.since)) continue;
				Step(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		static bool Ready(object waiting, float since)
		{
			if (waiting is WaitForSeconds) return Time.time - since >= ((WaitForSeconds)waiting).seconds;
			if (waiting is WaitUntil) return ((WaitUntil)waiting).predicate();
			if (waiting is AsyncOperation) return ((AsyncOperation)waiting).isDone;
			if (waiting is Coroutine) return ((Coroutine)waiting).done;
			return true;
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				var top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					co.stack.Clear();
					break;
				}
				if (!more) { co.stack.Pop(); continue; }
				if (top.Current is IEnumerator) { co.stack.Push((IEnumerator)top.Current); continue; }
				co.waiting = top.Current;
				co.since = Time.time;
				return;
			}
			co.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waiting;
		internal float since;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitUntil
	{
		internal Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
