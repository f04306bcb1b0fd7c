// Stand-in for DOTween (DG.Tweening), the tween library: value tweens, delayed calls and Transform
// moves, advanced every frame by a hidden "[DOTween]" object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum Ease { Linear, OutQuad, OutSine, OutCirc, OutBack }

	/// <summary>A running animation: after its duration it sets its end value and fires OnComplete once.</summary>
	public class Tween
	{
		internal object id;
		internal Ease ease = Ease.OutQuad;
		internal float duration, elapsed;
		internal bool ignoreTimeScale, paused, done, started;
		internal TweenCallback onComplete;
		internal Action begin;              // reads the start value on the first step
		internal Action<float> apply;       // sets the value for an eased progress 0..1
		internal UnityEngine.Object target; // a shortcut's transform; null for virtual tweens
		internal bool hasTarget;

		internal bool TargetLost { get { return hasTarget && !target; } }

		internal void Step(float dt)
		{
			if (TargetLost) { DOTween.Remove(this); return; }
			if (!started) { started = true; begin?.Invoke(); }
			elapsed += dt;
			if (elapsed >= duration) Finish();
			else apply?.Invoke(DOTween.Evaluate(ease, elapsed / duration));
		}

		/// <summary>Marks the tween done first, so callbacks that kill or complete tweens never reach it again.</summary>
		internal void Finish()
		{
			DOTween.Remove(this);
			if (TargetLost) return;
			if (!started) { started = true; begin?.Invoke(); }
			elapsed = duration;
			apply?.Invoke(1);
			onComplete?.Invoke();
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent runner;

		internal static T Add<T>(T t) where T : Tween
		{
			if (!runner)
			{
				tweens.Clear(); // tweens of a world whose runner was destroyed are gone with it
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Remove(Tween t)
		{
			t.done = true;
			tweens.Remove(t);
		}

		internal static void Update()
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.done || t.paused) continue;
				try { t.Step(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		public static void Kill(object id)
		{
			if (id == null) return;
			foreach (var t in tweens.ToArray())
				if (Equals(t.id, id)) Remove(t);
		}

		/// <summary>With complete, every unfinished tween jumps to its end and fires OnComplete.</summary>
		public static void KillAll(bool complete = false)
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.done) continue;
				if (complete) t.Finish();
				else Remove(t);
			}
		}

		public static void Pause(object id) { SetPaused(id, true); }
		public static void Play(object id) { SetPaused(id, false); }

		static void SetPaused(object id, bool paused)
		{
			foreach (var t in tweens)
				if (Equals(t.id, id)) t.paused = paused;
		}

		/// <summary>Eased progress for a linear progress t in 0..1.</summary>
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.OutCirc: t -= 1; return (float)Math.Sqrt(1 - t * t);
				case Ease.OutBack: const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1;
				default: return t * (2 - t); // OutQuad, DOTween's default ease
			}
		}
	}

	/// <summary>The frame hook on the "[DOTween]" object.</summary>
	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(); }
	}

	public static class DOVirtual
	{
		/// <summary>Calls back every step with the eased value between from and to.</summary>
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			return DOTween.Add(new Tweener { duration = duration, apply = e => onVirtualUpdate(from + (to - from) * e) });
		}

		/// <summary>Calls back once after delay seconds, of real time when ignoreTimeScale is true.</summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = false)
		{
			return DOTween.Add(new Tween { duration = delay, ease = Ease.Linear, ignoreTimeScale = ignoreTimeScale, onComplete = callback });
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return Move(target, duration, () => from = target.localPosition,
				e => target.localPosition = from + (endValue - from) * e);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return Move(target, duration, () => from = target.position,
				e => target.position = from + (endValue - from) * e);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			float from = 0;
			return Move(target, duration, () => from = target.localPosition.y, e =>
			{
				var p = target.localPosition;
				p.y = from + (endValue - from) * e;
				target.localPosition = p;
			});
		}

		static Tweener Move(Transform target, float duration, Action begin, Action<float> apply)
		{
			return DOTween.Add(new Tweener { duration = duration, begin = begin, apply = apply, target = target, hasTarget = true });
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
	}
}
