// Stand-in for HOTween's parameter builders, TweenParms and SequenceParms: the fluent settings of a tween or sequence
// (properties, ease, delay, loops, update type, completion callback), read when the tween is created.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	/// <summary>Settings shared by tweens and sequences.</summary>
	public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
	{
		internal int loops = 1;
		internal LoopType loopType;
		internal readonly Callback onComplete = new Callback();

		/// <summary>Plays the tween this many times (-1: forever), restarting or going back and forth.</summary>
		public T Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return (T)this;
		}

		/// <summary>Called when the tween ends, by playing out or by Complete.</summary>
		public T OnComplete(TweenDelegate.TweenCallback f) { onComplete.Set(f, null, null); return (T)this; }
		public T OnComplete(TweenDelegate.TweenCallbackWParms f, params object[] parms) { onComplete.Set(null, f, parms); return (T)this; }
	}

	/// <summary>The settings of a Tweener: which fields or properties go to which values, and how.</summary>
	public class TweenParms : ABSTweenComponentParms<TweenParms>
	{
		internal readonly List<PlugProp> props = new List<PlugProp>();
		internal EaseType ease = EaseType.EaseOutExpo;
		internal float delay;
		internal bool speedBased;
		internal UpdateType updateType;

		/// <summary>Tweens the named field or property to the value (or by it, when relative).</summary>
		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			props.Add(new PlugProp(propName, endVal, isRelative));
			return this;
		}
		public TweenParms Prop(string propName, object endVal) { return Prop(propName, endVal, false); }

		/// <summary>The ease curve (EaseOutExpo when not set).</summary>
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }

		/// <summary>Seconds to wait before starting.</summary>
		public TweenParms Delay(float delay) { this.delay = delay; return this; }

		/// <summary>Treats the duration as a speed in units per second.</summary>
		public TweenParms SpeedBased() { speedBased = true; return this; }

		/// <summary>Which clock advances the tween.</summary>
		public TweenParms UpdateType(UpdateType updateType) { this.updateType = updateType; return this; }
	}

	/// <summary>The settings of a Sequence.</summary>
	public class SequenceParms : ABSTweenComponentParms<SequenceParms> { }
}

namespace Holoville.HOTween.Core
{
	/// <summary>One callback slot: a plain callback, or one with parameters that receives a TweenEvent.</summary>
	internal sealed class Callback
	{
		TweenDelegate.TweenCallback _plain;
		TweenDelegate.TweenCallbackWParms _withParms;
		object[] _parms;

		internal void Set(TweenDelegate.TweenCallback plain, TweenDelegate.TweenCallbackWParms withParms, object[] parms)
		{
			_plain = plain;
			_withParms = withParms;
			_parms = parms;
		}

		internal void Call(ABSTweenComponent tween)
		{
			try
			{
				if (_plain != null) _plain();
				if (_withParms != null) _withParms(new TweenEvent(tween, _parms));
			}
			catch (System.Exception e) { UnityEngine.Debug.LogException(e); }
		}
	}
}
