// Stand-in for the engine's (UnityEngine's) sound: clips with a name and length, sources that keep what they play
// (printing one line with the clip's name each time a sound starts).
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
		[SerializeField] float _start;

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

		public void Stop() { _playing = false; }

		/// <summary>Whether the clip still sounds: a clip that does not loop ends after its length.</summary>
		public bool isPlaying
		{
			get
			{
				if (_playing && !loop && Now - _start >= Length) _playing = false;
				return _playing;
			}
		}
	}
}
