// Stand-in for HOTween's tweens: Tweener (interpolates fields or properties of one target) and Sequence (plays tweens
// at set times on one timeline), with their shared timing of delay, loops, yoyo, completion callback, Complete, Kill
// and waiting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	/// <summary>What tweens and sequences share: a timeline of one or more loops, played by the frame clock or by a sequence.</summary>
	public abstract class ABSTweenComponent
	{
		internal int loops = 1;
		internal LoopType loopType;
		internal UpdateType updateType;
		internal float delay;
		internal Sequence sequence;
		internal bool killed;
		internal Callback onComplete;
		protected float _duration;
		protected bool _isPaused;
		float _delayLeft, _elapsed, _lastTime = -1, _position;
		bool _started, _isComplete;

		internal void Setup<T>(ABSTweenComponentParms<T> parms, float delay) where T : ABSTweenComponentParms<T>
		{
			loops = parms.loops;
			loopType = parms.loopType;
			onComplete = parms.onComplete;
			this.delay = _delayLeft = delay;
		}

		/// <summary>The length of one loop in seconds, without the delay.</summary>
		public float duration { get { return _duration; } }

		/// <summary>True once the tween has played all its loops, or been completed.</summary>
		public bool isComplete { get { return _isComplete; } }

		/// <summary>The time reached within the current loop, in seconds.</summary>
		public float position { get { return _position; } }

		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : _duration * Math.Max(loops, 1); } }

		/// <summary>Plays (resumes) the tween.</summary>
		public void Play() { _isPaused = false; }

		/// <summary>Stops the tween for good, leaving the values where they are.</summary>
		public void Kill()
		{
			if (killed) return;
			killed = true;
			HOTween.Remove(this);
			Killed();
		}

		/// <summary>Jumps to the end of the last loop and calls OnComplete (not for endless loops).</summary>
		public void Complete()
		{
			if (killed || _isComplete || loops < 0) return;
			_delayLeft = 0;
			Seek(float.MaxValue);
		}

		/// <summary>A coroutine that ends when the tween completes or is killed.</summary>
		public IEnumerator WaitForCompletion()
		{
			while (!_isComplete && !killed) yield return null;
		}

		/// <summary>Advances a free-standing tween by the frame's time.</summary>
		internal void Advance(float dt)
		{
			if (killed || _isComplete || _isPaused) return;
			if (_delayLeft > 0)
			{
				_delayLeft -= dt;
				if (_delayLeft > 0) return;
				dt = -_delayLeft;
				_delayLeft = 0;
			}
			_elapsed += dt;
			Seek(_elapsed);
		}

		/// <summary>Puts the tween at a time since its start, across loops, calling OnComplete at the end.</summary>
		internal void Seek(float time)
		{
			if (killed) return;
			if (IsDead()) { Kill(); return; }
			if (!_started)
			{
				if (time <= 0) return;
				_started = true;
				if (!Startup()) { Kill(); return; }
			}
			float full = fullDuration;
			bool done = time >= full;
			time = Math.Max(0, Math.Min(time, full));
			if (time == _lastTime) return;
			_lastTime = time;
			int loop;
			float pos;
			if (done) { loop = Math.Max(loops, 1) - 1; pos = _duration; }
			else
			{
				loop = _duration > 0 ? (int)(time / _duration) : 0;
				pos = time - loop * _duration;
			}
			_position = pos;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = _duration - pos;
			if (!Apply(pos)) { Kill(); return; }
			if (!done) { _isComplete = false; return; }
			if (_isComplete) return;
			_isComplete = true;
			if (sequence == null) HOTween.Remove(this);
			onComplete.Call(this);
		}

		/// <summary>Prepares the values when first played; false when it cannot run.</summary>
		protected virtual bool Startup() { return true; }

		/// <summary>Sets the values for a position within one loop; false when it cannot run.</summary>
		protected abstract bool Apply(float pos);

		protected virtual bool IsDead() { return false; }
		protected virtual void Killed() { }
		internal virtual void KillTarget(object target) { }
	}

	/// <summary>A tween of one target's named fields or properties.</summary>
	public class Tweener : ABSTweenComponent
	{
		readonly object _target;
		readonly List<PlugProp> _props;
		readonly EaseType _ease;
		readonly bool _speedBased;

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			_target = target;
			_duration = duration;
			Setup(parms, parms.delay);
			updateType = parms.updateType;
			_ease = parms.ease;
			_speedBased = parms.speedBased;
			_props = parms.props.Select(p => p.Bind(target, isFrom)).Where(p => p != null).ToList();
		}

		protected override bool IsDead() { return _target == null || _target is UnityEngine.Object && (UnityEngine.Object)_target == null; }

		protected override bool Startup()
		{
			try
			{
				foreach (PlugProp p in _props) p.Startup();
				if (_speedBased) _duration = _duration > 0 ? _props.Max(p => p.Distance()) / _duration : 0;
				return true;
			}
			catch (Exception e) { UnityEngine.Debug.LogException(e); return false; }
		}

		protected override bool Apply(float pos)
		{
			float t = HOTween.Ease(_ease, _duration > 0 ? pos / _duration : 1);
			try { foreach (PlugProp p in _props) p.Apply(t); return true; }
			catch (Exception e) { UnityEngine.Debug.LogException(e); return false; }
		}

		internal override void KillTarget(object target) { if (ReferenceEquals(target, _target)) Kill(); }
	}

	/// <summary>Tweens placed at times on one timeline, played together; created paused until Play.</summary>
	public class Sequence : ABSTweenComponent
	{
		readonly List<KeyValuePair<float, ABSTweenComponent>> _items = new List<KeyValuePair<float, ABSTweenComponent>>();

		/// <summary>An empty sequence, paused.</summary>
		public Sequence() : this(new SequenceParms()) { }
		public Sequence(SequenceParms parms)
		{
			Setup(parms, 0);
			_isPaused = true;
			HOTween.Add(this);
		}

		/// <summary>Places a tween (or sequence) on the timeline at a time; the sequence now plays it.</summary>
		public void Insert(float time, ABSTweenComponent tween)
		{
			HOTween.Remove(tween);
			tween.sequence = this;
			_items.Add(new KeyValuePair<float, ABSTweenComponent>(time, tween));
			_duration = Math.Max(_duration, time + tween.delay + tween.fullDuration);
		}

		protected override bool Apply(float pos)
		{
			foreach (var item in _items.ToArray()) item.Value.Seek(pos - item.Key - item.Value.delay);
			return true;
		}

		protected override void Killed() { foreach (var item in _items) item.Value.Kill(); }

		internal override void KillTarget(object target) { foreach (var item in _items.ToArray()) item.Value.KillTarget(target); }
	}
}
