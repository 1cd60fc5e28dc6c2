// Stand-in for the engine's (UnityEngine's) Animation and Animator: nothing moves, but an Animation's clips play over
// (scaled) time, so that what the code reads back (isPlaying, a clip's state and time) behaves as in the engine; an
// Animator keeps only its speed, as nothing reads its state back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public partial class AnimationClip : Object
	{
		/// <summary>Length in seconds; 1 unless the host sets it.</summary>
		public float length { get; set; } = 1;
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>The playing state of one clip of an Animation: its time runs with Time.time times its speed.</summary>
	[Serializable]
	public class AnimationState
	{
		internal AnimationClip _clip;
		internal string _name;
		internal bool _enabled;
		internal float _time, _stamp, _speed = 1;

		public AnimationClip clip { get { return _clip; } }
		public float length { get { return _clip.length; } }
		public WrapMode wrapMode { get { return _clip.wrapMode; } }
		public float speed { get { return _speed; } set { Fold(); _speed = value; } }

		/// <summary>Seconds into the clip.</summary>
		public float time { get { return _enabled ? _time + (Time.time - _stamp) * _speed : _time; } set { _time = value; _stamp = Time.time; } }
		public float normalizedTime { get { return length > 0 ? time / length : 1; } set { time = value * length; } }

		void Fold() { _time = time; _stamp = Time.time; }

		/// <summary>When a clip that plays once reaches its end: the Time.time of it, or +infinity.</summary>
		internal float EndTime
		{
			get
			{
				WrapMode w = wrapMode;
				if (!_enabled || w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || _speed == 0) return float.PositiveInfinity;
				return _stamp + ((_speed > 0 ? length : 0) - _time) / _speed;
			}
		}
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> _states = new List<AnimationState>();
		[SerializeField] List<string> _queue = new List<string>();

		/// <summary>The default clip.</summary>
		public AnimationClip clip { get; set; }

		/// <summary>Adds a clip under a name (the host's way to give clips and lengths).</summary>
		public void AddClip(AnimationClip newClip, string newName)
		{
			_states.RemoveAll(s => s._name == newName);
			_states.Add(new AnimationState { _clip = newClip, _name = newName });
		}

		/// <summary>The state of a clip by name; a clip not given is made blank (1 s long).</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = _states.FirstOrDefault(x => x._name == name);
				if (s == null)
				{
					AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					AddClip(c, name);
					s = _states[_states.Count - 1];
				}
				return s;
			}
		}

		public AnimationClip GetClip(string name) { return this[name].clip; }

		/// <summary>Plays the default clip.</summary>
		public bool Play() { return clip != null && Play(clip.name); }

		/// <summary>Plays a clip from its start, stopping the others.</summary>
		public bool Play(string animation)
		{
			_queue.Clear();
			Start(animation, Time.time);
			return true;
		}

		/// <summary>Plays a clip after those playing and queued end.</summary>
		public void PlayQueued(string animation)
		{
			if (isPlaying) _queue.Add(animation);
			else Play(animation);
		}

		public void Stop()
		{
			_queue.Clear();
			foreach (AnimationState s in _states) { s._enabled = false; s.time = 0; }
		}

		public bool isPlaying { get { Refresh(); return _states.Any(s => s._enabled); } }

		public IEnumerator GetEnumerator() { return _states.ToList().GetEnumerator(); }

		void Start(string name, float at)
		{
			AnimationState state = this[name];
			foreach (AnimationState s in _states) { s._enabled = false; s._time = 0; }
			state._enabled = true;
			state._time = state._speed < 0 ? state.length : 0;
			state._stamp = at;
		}

		/// <summary>Ends the clips that played to their end, and starts queued ones at the moment the previous ended.</summary>
		void Refresh()
		{
			while (true)
			{
				float end = _states.Select(s => s.EndTime).DefaultIfEmpty(float.PositiveInfinity).Min();
				if (end > Time.time) return;
				foreach (AnimationState s in _states.Where(s => s.EndTime <= end).ToList()) { s._enabled = false; s._time = 0; }
				if (_queue.Count == 0) return;
				string next = _queue[0];
				_queue.RemoveAt(0);
				Start(next, end);
			}
		}
	}

	/// <summary>Nothing reads an Animator's state back, so it keeps only its speed.</summary>
	public partial class Animator : Behaviour
	{
		/// <summary>Playback speed, kept as set.</summary>
		public float speed { get; set; } = 1;

		/// <summary>Goes to a state by name (or at a normalized time).</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }

		/// <summary>Moves the state's time by hand (as when the time scale is 0).</summary>
		public void Update(float deltaTime) { }
	}
}
