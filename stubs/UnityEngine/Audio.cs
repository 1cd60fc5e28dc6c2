// Stand-in for the engine's (UnityEngine's) sound: clips with a name and length, sources that keep what they play
// (printing one line with the clip's name each time a sound starts) and the listener.
using System;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		/// <summary>Length in seconds; 1 unless the host sets it.</summary>
		public float length { get; set; } = 1;
	}

	public partial class AudioSource : Behaviour
	{
		[SerializeField] bool _playing;
		[SerializeField] float _start, _oneShotEnd = -1;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public int priority { get; set; } = 128;

		static float Now { get { return Time.realtimeSinceStartup; } }
		float Length { get { return clip == null ? 0 : clip.length / Math.Max(Math.Abs(pitch), 1e-3f); } }

		/// <summary>Starts the clip from the beginning, printing "Sound: name".</summary>
		public void Play()
		{
			if (clip == null) return;
			_playing = true;
			_start = Now;
			Debug.Log("Sound: " + clip.name);
		}

		public void Stop() { _playing = false; _oneShotEnd = -1; }

		/// <summary>Plays a clip over whatever plays, printing "Sound: name".</summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
		{
			if (oneShot == null) return;
			_oneShotEnd = Math.Max(_oneShotEnd, Now + oneShot.length / Math.Max(Math.Abs(pitch), 1e-3f));
			Debug.Log("Sound: " + oneShot.name);
		}

		/// <summary>Whether the clip (or a one-shot) still sounds: a clip that does not loop ends after its length.</summary>
		public bool isPlaying
		{
			get
			{
				if (_oneShotEnd > Now) return true;
				if (_playing && !loop && Now - _start >= Length) _playing = false;
				return _playing;
			}
		}

		/// <summary>Seconds into the clip.</summary>
		public float time
		{
			get
			{
				if (!isPlaying || clip == null) return 0;
				float t = (Now - _start) * Math.Abs(pitch);
				return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
			}
			set { _start = Now - value / Math.Max(Math.Abs(pitch), 1e-3f); }
		}
	}
}
