// Stand-in for 2D Toolkit's sprite animation: tk2dSpriteAnimation (a library of clips), tk2dSpriteAnimationClip,
// tk2dSpriteAnimationFrame and tk2dSpriteAnimator, which plays named clips over scaled time on each engine frame,
// setting its sprite's frames and calling its frame-event and completed handlers.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>One frame of a clip: the sprite it shows and an optional event.</summary>
[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
}

/// <summary>A named clip: frames played at fps, looping or once.</summary>
[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps = 30;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public WrapMode wrapMode = WrapMode.Loop;
}

/// <summary>A library of clips.</summary>
public class tk2dSpriteAnimation : Object
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name) { return clips.FirstOrDefault(c => c != null && c.name == name); }
}

/// <summary>Plays clips of its library on the sprite of its object, advancing with Time.deltaTime.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int defaultClipId;
	public bool playAutomatically;

	/// <summary>Called when a Once clip reaches its end.</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	/// <summary>Called as a frame with triggerEvent set is reached (animator, clip, frame index).</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip _clip;
	float _time;
	int _frame = -1;
	bool _playing;
	tk2dBaseSprite _sprite;

	public tk2dBaseSprite Sprite { get { if (_sprite == null) _sprite = GetComponent<tk2dBaseSprite>(); return _sprite; } }
	public tk2dSpriteAnimationClip CurrentClip { get { return _clip; } }
	/// <summary>Seconds played into the current clip.</summary>
	public float ClipTimeSeconds { get { return _time; } }

	tk2dSpriteAnimationClip DefaultClip
	{
		get { return Library != null && defaultClipId >= 0 && defaultClipId < Library.clips.Length ? Library.clips[defaultClipId] : null; }
	}

	public bool IsPlaying(string name) { return _playing && _clip != null && _clip.name == name; }

	/// <summary>Plays the named clip from a time in seconds.</summary>
	public void PlayFrom(string name, float clipStartTime) { Begin(Find(name), clipStartTime); }

	/// <summary>Plays the named clip from a frame.</summary>
	public void PlayFromFrame(string name, int frame)
	{
		tk2dSpriteAnimationClip clip = Find(name);
		Begin(clip, frame / clip.fps);
	}

	/// <summary>Plays the current clip (or the default one) from a frame.</summary>
	public void PlayFromFrame(int frame)
	{
		tk2dSpriteAnimationClip clip = _clip ?? DefaultClip;
		if (clip != null) Begin(clip, frame / clip.fps);
	}

	/// <summary>The clip of that name in the library; a missing one plays as a blank one-frame clip (blank art).</summary>
	tk2dSpriteAnimationClip Find(string name)
	{
		tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
		return clip ?? new tk2dSpriteAnimationClip { name = name, frames = new[] { new tk2dSpriteAnimationFrame() }, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
	}

	void Begin(tk2dSpriteAnimationClip clip, float time)
	{
		_clip = clip;
		_time = time;
		_frame = (int)(time * clip.fps + 1e-4f) - 1;
		_playing = true;
		Advance(0);
	}

	void Start()
	{
		if (playAutomatically && !_playing && DefaultClip != null) Begin(DefaultClip, 0);
	}

	void Update()
	{
		if (_playing) Advance(Time.deltaTime);
	}

	/// <summary>Moves the clip on, showing each frame reached and raising its event.</summary>
	void Advance(float dt)
	{
		tk2dSpriteAnimationClip clip = _clip;
		int count = clip.frames.Length;
		if (count == 0 || clip.fps <= 0) { _playing = false; return; }
		_time += dt;
		int target = (int)(_time * clip.fps + 1e-4f);
		bool done = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && target >= count;
		if (done) target = count - 1;
		for (int f = Math.Max(_frame + 1, target - count + 1); f <= target && _playing && _clip == clip; f++)
		{
			_frame = f;
			int index = f % count;
			tk2dSpriteAnimationFrame frame = clip.frames[index];
			if (frame.spriteCollection != null && Sprite != null) Sprite.SetSprite(frame.spriteCollection, frame.spriteId);
			if (frame.triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, index);
		}
		if (done && _playing && _clip == clip)
		{
			_playing = false;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}
}
