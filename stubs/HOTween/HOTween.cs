// Stand-in for the HOTween tween library's entry point: HOTween.To / From / Kill, the ease, loop and update types, the
// callback delegates and their TweenEvent, and the hidden object whose Update advances every tween each engine frame.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>The ease curves: standard formulas over a normalized time of 0..1.</summary>
	public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInCubic, EaseInCirc, EaseInBack, EaseOutBack, EaseInOutBack, EaseOutExpo }

	/// <summary>How a looping tween repeats: from the start again, or back and forth.</summary>
	public enum LoopType { Restart, Yoyo }

	/// <summary>Which clock advances a tween: scaled game time, or real time that ignores Time.timeScale.</summary>
	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	/// <summary>What a callback with parameters receives.</summary>
	public class TweenEvent
	{
		internal TweenEvent(ABSTweenComponent tween, object[] parms)
		{
			this.tween = tween;
			this.parms = parms;
		}

		/// <summary>The tween or sequence that raised the callback.</summary>
		public ABSTweenComponent tween { get; private set; }

		/// <summary>The parameters given along with the callback.</summary>
		public object[] parms { get; private set; }
	}

	/// <summary>Creates and controls tweens; they are advanced each frame by a hidden, persistent object.</summary>
	public static class HOTween
	{
		static readonly List<ABSTweenComponent> _tweens = new List<ABSTweenComponent>();
		static GameObject _runner;

		/// <summary>Makes sure the object that advances the tweens exists.</summary>
		public static void Init()
		{
			if (_runner != null) return;
			// A runner that existed and is gone (Engine.Reset) belonged to a finished world: its tweens go with it.
			if (!ReferenceEquals(_runner, null)) _tweens.Clear();
			_runner = new GameObject("HOTween");
			UnityEngine.Object.DontDestroyOnLoad(_runner);
			_runner.AddComponent<HOTweenRunner>();
		}

		/// <summary>Tweens the target's fields or properties from their current values to the given ones.</summary>
		public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }

		/// <summary>Sets the target's fields or properties to the given values now and tweens them back to their current ones.</summary>
		public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }

		/// <summary>To with a single field or property.</summary>
		public static Tweener To(object target, float duration, string propName, object endValue) { return To(target, duration, new TweenParms().Prop(propName, endValue)); }

		/// <summary>From with a single field or property.</summary>
		public static Tweener From(object target, float duration, string propName, object fromValue) { return From(target, duration, new TweenParms().Prop(propName, fromValue)); }

		/// <summary>Kills every tween of the target, also those inside sequences.</summary>
		public static void Kill(object target)
		{
			foreach (ABSTweenComponent t in _tweens.ToArray()) t.KillTarget(target);
		}

		static Tweener Add(Tweener t)
		{
			Init();
			_tweens.Add(t);
			return t;
		}

		internal static void Add(Sequence s)
		{
			Init();
			_tweens.Add(s);
		}

		internal static void Remove(ABSTweenComponent t) { _tweens.Remove(t); }

		internal static void Update()
		{
			foreach (ABSTweenComponent t in _tweens.ToArray())
				t.Advance(t.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
		}

		/// <summary>The eased fraction for a normalized time t.</summary>
		internal static float Ease(EaseType ease, float t)
		{
			const float s = 1.70158f, s2 = s * 1.525f;
			switch (ease)
			{
				case EaseType.EaseInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
				case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
				case EaseType.EaseInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
				case EaseType.EaseInCubic: return t * t * t;
				case EaseType.EaseInCirc: return 1 - (float)Math.Sqrt(Math.Max(0, 1 - t * t));
				case EaseType.EaseInBack: return t * t * ((s + 1) * t - s);
				case EaseType.EaseOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case EaseType.EaseOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
				case EaseType.EaseInOutBack:
					t *= 2;
					if (t < 1) return 0.5f * t * t * ((s2 + 1) * t - s2);
					t -= 2;
					return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
				default: return t;
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	/// <summary>The callback types a tween or sequence can call.</summary>
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	/// <summary>The hidden, persistent object whose Update advances every tween.</summary>
	internal sealed class HOTweenRunner : MonoBehaviour
	{
		void Update() { HOTween.Update(); }
	}
}
