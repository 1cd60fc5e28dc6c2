using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds, each on its own AudioSource under this object, in groups (sound
/// effects and music) whose volume and mute apply to every sound in them. A sound may have an id
/// to fade, stop or check it by; a delay starts it later. Clips are given, or found by name among
/// the preloaded clips (RequiredAudio adds them) or else under Resources/Audio/SFX, or loaded from
/// a Resources path. The object is made on first use and kept across scenes; the mutes are kept
/// in PlayerPrefs.
/// </summary>
public class GFAudioManager : MonoBehaviour
{

#region Fields

	public const string SFX_GROUP = "sfx";
	public const string MUSIC_GROUP = "music";

	/// <summary>
	/// Where PlayClip looks for a clip name that is not preloaded.
	/// </summary>
	public const string RESOURCES_FOLDER = "Audio/SFX/";

	private const string MUTE_PREFS_KEY = "GFAudioManager_muted_";

	/// <summary>
	/// One playing (or waiting) sound.
	/// </summary>
	private class Sound
	{
		public AudioSource source;
		public string id;
		public string group;
		public float volume;
		public float delay;
		public bool started;

		public bool isFading;
		public float fadeFrom;
		public float fadeTo;
		public float fadeTime;
		public float fadeElapsed;
		public bool stopAfterFade;
	}

	private List<Sound> _sounds = new List<Sound>();
	private Dictionary<string, AudioClip> _preloadedClips = new Dictionary<string, AudioClip>();
	private Dictionary<string, float> _groupVolumes = new Dictionary<string, float>();
	private Dictionary<string, bool> _groupMutes = new Dictionary<string, bool>();

	private static GFAudioManager _instance;

#endregion

#region Properties

	public static GFAudioManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GFAudioManager");
				_instance = go.AddComponent<GFAudioManager>();
			}
			return _instance;
		}
	}

#endregion

#region Custom Methods

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Reads the saved mutes of the two groups.
	/// </summary>
	public void Init()
	{
		_groupMutes[SFX_GROUP] = PlayerPrefs.GetInt(MUTE_PREFS_KEY + SFX_GROUP, 0) == 1;
		_groupMutes[MUSIC_GROUP] = PlayerPrefs.GetInt(MUTE_PREFS_KEY + MUSIC_GROUP, 0) == 1;
		RefreshVolumes();
	}

	public void AddPreloadedClip(AudioClip clip, string clipName)
	{
		if (clip != null)
		{
			_preloadedClips[clipName] = clip;
		}
	}

	public void RemovePreloadedClip(string clipName)
	{
		_preloadedClips.Remove(clipName);
	}

	public AudioSource PlayClip(AudioClip clip, float volume = 1f, bool loop = false, float delay = 0f, int priority = 128, string group = SFX_GROUP)
	{
		return PlayClip(clip, string.Empty, volume, loop, delay, priority, group);
	}

	/// <summary>
	/// Plays a clip and returns its AudioSource (null for no clip). The id, when not empty, is
	/// what FadeTo, FadeOut, StopById and IsPlaying find it by.
	/// </summary>
	public AudioSource PlayClip(AudioClip clip, string id, float volume = 1f, bool loop = false, float delay = 0f, int priority = 128, string group = SFX_GROUP)
	{
		if (clip == null)
		{
			return null;
		}

		GameObject go = new GameObject("Sound " + clip.name);
		go.transform.parent = transform;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.priority = priority;

		Sound sound = new Sound();
		sound.source = source;
		sound.id = id ?? string.Empty;
		sound.group = group ?? string.Empty;
		sound.volume = volume;
		sound.delay = delay;
		_sounds.Add(sound);

		ApplyVolume(sound);
		if (delay <= 0f)
		{
			StartSound(sound);
		}
		return source;
	}

	public AudioSource PlayClip(string clipName, float volume = 1f, bool loop = false, float delay = 0f, int priority = 128, string group = SFX_GROUP)
	{
		return PlayClip(FindClip(clipName), string.Empty, volume, loop, delay, priority, group);
	}

	/// <summary>
	/// Plays a clip found by name: a preloaded clip, else one under Resources/Audio/SFX.
	/// </summary>
	public AudioSource PlayClip(string clipName, string id, float volume = 1f, bool loop = false, float delay = 0f, int priority = 128, string group = SFX_GROUP)
	{
		return PlayClip(FindClip(clipName), id, volume, loop, delay, priority, group);
	}

	/// <summary>
	/// Loads a clip from a Resources path (such as "Audio/SFX/sfx_name") and plays it once.
	/// </summary>
	public AudioSource PlayClipFromResources(string path, string group = SFX_GROUP, string id = "")
	{
		AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogWarning("GFAudioManager: no clip at " + path);
			return null;
		}
		return PlayClip(clip, id, 1f, false, 0f, 128, group);
	}

	/// <summary>
	/// True while a sound with that id plays or waits for its delay.
	/// </summary>
	public bool IsPlaying(string id)
	{
		for (int i = 0, count = _sounds.Count; i < count; i++)
		{
			Sound sound = _sounds[i];
			if (sound.id == id && (!sound.started || (sound.source != null && sound.source.isPlaying)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves the volume of the sounds with that id to volume over time seconds (real time, so it
	/// also runs while the game is paused).
	/// </summary>
	public void FadeTo(string id, float volume, float time)
	{
		for (int i = 0, count = _sounds.Count; i < count; i++)
		{
			if (_sounds[i].id == id)
			{
				StartFade(_sounds[i], volume, time, false);
			}
		}
	}

	/// <summary>
	/// Fades the sounds with that id to silence and then stops them.
	/// </summary>
	public void FadeOut(string id, float time)
	{
		for (int i = 0, count = _sounds.Count; i < count; i++)
		{
			if (_sounds[i].id == id)
			{
				StartFade(_sounds[i], 0f, time, true);
			}
		}
	}

	/// <summary>
	/// Fades every sound of the group to silence and then stops it.
	/// </summary>
	public void FadeOutGroup(string group, float time)
	{
		for (int i = 0, count = _sounds.Count; i < count; i++)
		{
			if (_sounds[i].group == group)
			{
				StartFade(_sounds[i], 0f, time, true);
			}
		}
	}

	public void StopById(string id)
	{
		for (int i = _sounds.Count - 1; i >= 0; i--)
		{
			if (_sounds[i].id == id)
			{
				RemoveSound(i);
			}
		}
	}

	public void StopAll()
	{
		for (int i = _sounds.Count - 1; i >= 0; i--)
		{
			RemoveSound(i);
		}
	}

	/// <summary>
	/// Sets the volume (0 to 1) that every sound of the group is played at.
	/// </summary>
	public void SetGroupVolume(string group, float volume)
	{
		_groupVolumes[group] = Mathf.Clamp01(volume);
		RefreshVolumes();
	}

	public float GetGroupVolume(string group)
	{
		float volume;
		return _groupVolumes.TryGetValue(group, out volume) ? volume : 1f;
	}

	/// <summary>
	/// Silences (or unsilences) the group; the choice is kept for the next start.
	/// </summary>
	public void MuteGroup(string group, bool mute)
	{
		_groupMutes[group] = mute;
		PlayerPrefs.SetInt(MUTE_PREFS_KEY + group, mute ? 1 : 0);
		RefreshVolumes();
	}

	public bool IsGroupMuted(string group)
	{
		bool muted;
		return _groupMutes.TryGetValue(group, out muted) && muted;
	}

	void Update()
	{
		for (int i = _sounds.Count - 1; i >= 0; i--)
		{
			Sound sound = _sounds[i];
			if (sound.source == null)
			{
				_sounds.RemoveAt(i);
				continue;
			}

			if (!sound.started)
			{
				sound.delay -= Time.deltaTime;
				if (sound.delay <= 0f)
				{
					StartSound(sound);
				}
				continue;
			}

			if (sound.isFading)
			{
				sound.fadeElapsed += Time.unscaledDeltaTime;
				float t = sound.fadeTime > 0f ? Mathf.Clamp01(sound.fadeElapsed / sound.fadeTime) : 1f;
				sound.volume = Mathf.Lerp(sound.fadeFrom, sound.fadeTo, t);
				if (t >= 1f)
				{
					sound.isFading = false;
					if (sound.stopAfterFade)
					{
						RemoveSound(i);
						continue;
					}
				}
				ApplyVolume(sound);
			}

			if (!sound.source.isPlaying)
			{
				RemoveSound(i);
			}
		}
	}

	private AudioClip FindClip(string clipName)
	{
		AudioClip clip;
		if (clipName != null && _preloadedClips.TryGetValue(clipName, out clip) && clip != null)
		{
			return clip;
		}

		clip = Resources.Load(RESOURCES_FOLDER + clipName, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogWarning("GFAudioManager: no clip named " + clipName);
		}
		return clip;
	}

	private void StartSound(Sound sound)
	{
		sound.started = true;
		sound.source.Play();
	}

	private void StartFade(Sound sound, float volume, float time, bool stopAfterFade)
	{
		sound.isFading = true;
		sound.fadeFrom = sound.volume;
		sound.fadeTo = volume;
		sound.fadeTime = time;
		sound.fadeElapsed = 0f;
		sound.stopAfterFade = stopAfterFade;
	}

	private void RemoveSound(int index)
	{
		Sound sound = _sounds[index];
		_sounds.RemoveAt(index);
		if (sound.source != null)
		{
			sound.source.Stop();
			Destroy(sound.source.gameObject);
		}
	}

	private void RefreshVolumes()
	{
		for (int i = 0, count = _sounds.Count; i < count; i++)
		{
			ApplyVolume(_sounds[i]);
		}
	}

	private void ApplyVolume(Sound sound)
	{
		if (sound.source == null)
		{
			return;
		}
		sound.source.volume = IsGroupMuted(sound.group) ? 0f : sound.volume * GetGroupVolume(sound.group);
	}

#endregion

}
