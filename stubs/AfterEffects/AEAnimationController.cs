// Stand-in for the After Effects importer's animation controller: plays named clips, each an animation on a child
// object, with a queue and a default clip.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one of its clips at a time: the current clip's animation object is active and the others are not. When a
/// clip ends by playing, the next queued clip plays (looping if it was queued so), else the default clip when
/// returnToDefault is set, else the last frame stays. Starts with the default clip (the first one if none is set) as it
/// is first enabled.
/// </summary>
public class AEAnimationController : MonoBehaviour
{
	#region Fields

	public List<AEClipTemplate> clips = new List<AEClipTemplate>();
	/// <summary>Played again when a clip ends, while returnToDefault is set.</summary>
	public bool returnToDefault = true;
	[SerializeField] AEClipTemplate _defaultClip;
	AEClipTemplate _currentClip;
	bool _loopCurrent;
	readonly List<KeyValuePair<AEClipTemplate, bool>> _queue = new List<KeyValuePair<AEClipTemplate, bool>>();

	/// <summary>Raised when another clip becomes the current one.</summary>
	public event Action<AEAnimationController> OnAnimationChange;

	#endregion

	#region Properties

	public AEClipTemplate defaultClip { get { return _defaultClip; } set { _defaultClip = value; } }
	public AEClipTemplate currentClip { get { return _currentClip; } }

	#endregion

	#region Custom Methods

	protected virtual void Awake()
	{
		// A clone holds its own copies of the clips, so the default clip is found again by name.
		_defaultClip = (_defaultClip != null ? GetClipByName(_defaultClip.name) : null) ?? (clips.Count > 0 ? clips[0] : null);
		foreach (AEClipTemplate clip in clips) ShowClip(clip, false);
	}

	protected virtual void OnEnable()
	{
		if (_currentClip == null) PlayDefault();
	}

	protected virtual void Start()
	{
		if (_currentClip == null) PlayDefault();
	}

	protected virtual void Update()
	{
		if (_currentClip == null || !_currentClip.anim.completed) return;
		if (_queue.Count > 0)
		{
			KeyValuePair<AEClipTemplate, bool> next = _queue[0];
			_queue.RemoveAt(0);
			PlayClip(next.Key, 0, true);
			_loopCurrent = next.Value;
		}
		else if (_loopCurrent) PlayClip(_currentClip, 0, true);
		else if (returnToDefault && _defaultClip != null) PlayClip(_defaultClip, 0, true);
	}

	/// <summary>
	/// Plays the clip from its start; a clip already playing goes on unless restart. clearQueue drops the queued
	/// clips; queue adds the clip to the queue instead.
	/// </summary>
	public void Play(string name, bool restart = false, bool clearQueue = true, bool queue = false)
	{
		if (queue) AddToQueue(name);
		else PlayFromFrame(name, 0, restart, clearQueue);
	}

	/// <summary>Plays the clip from the frame; a clip already playing goes on unless restart.</summary>
	public void PlayFromFrame(string name, int frame, bool restart = false) { PlayFromFrame(name, frame, restart, true); }

	void PlayFromFrame(string name, int frame, bool restart, bool clearQueue)
	{
		AEClipTemplate clip = GetClipByName(name);
		if (clip == null)
		{
			Debug.LogWarning("AEAnimationController " + this.name + " has no clip " + name);
			return;
		}
		if (clearQueue) _queue.Clear();
		_loopCurrent = false;
		PlayClip(clip, frame, restart);
	}

	/// <summary>Plays the default clip.</summary>
	public void PlayDefault(bool restart = false)
	{
		_queue.Clear();
		_loopCurrent = false;
		if (_defaultClip != null) PlayClip(_defaultClip, 0, restart);
	}

	/// <summary>Plays the clip after the ones queued, when the current clip ends.</summary>
	public void AddToQueue(string name, bool clearQueue = false, bool loop = false)
	{
		if (clearQueue) _queue.Clear();
		AEClipTemplate clip = GetClipByName(name);
		if (clip != null) _queue.Add(new KeyValuePair<AEClipTemplate, bool>(clip, loop));
	}

	public AEClipTemplate GetClipByName(string name) { return clips.Find(c => c.name == name); }
	public bool ContainsClip(string name) { return GetClipByName(name) != null; }

	void PlayClip(AEClipTemplate clip, int frame, bool restart)
	{
		if (!restart && clip == _currentClip && clip.anim.isPlaying) return;
		if (clip != _currentClip) ChangeClip(clip);
		int start = clip.anim.PlayBackwards && frame == 0 ? clip.anim.lastFrame : frame;
		clip.anim.GoToAndPlay(start);
	}

	/// <summary>Makes the clip the current one: shows its animation, hides the previous one, raises OnAnimationChange.</summary>
	protected virtual void ChangeClip(AEClipTemplate clip)
	{
		if (_currentClip != null && _currentClip.anim != clip.anim) ShowClip(_currentClip, false);
		_currentClip = clip;
		ShowClip(clip, true);
		if (OnAnimationChange != null) OnAnimationChange(this);
	}

	void ShowClip(AEClipTemplate clip, bool show)
	{
		if (clip.anim != null && clip.anim.gameObject != gameObject) clip.anim.gameObject.SetActive(show);
	}

	#endregion
}
