// Stand-in for the After Effects importer's animation component: builds its layer sprites from the composition data
// the scene gives it, and plays its frames over time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>An animation's exported data.</summary>
[Serializable]
public class AEAnimationData
{
	public AECompositionTemplate composition = new AECompositionTemplate();
}

/// <summary>A composition's size in pixels, its length and frame time, and its layers.</summary>
[Serializable]
public class AECompositionTemplate
{
	public float width;
	public float height;
	public int totalFrames = 1;
	public float frameDuration = 1f / 30f;
	public List<AELayerTemplate> layers = new List<AELayerTemplate>();
}

/// <summary>
/// An animation of layer sprites. Its sprites are built on Awake when its data has layers. While playing, each
/// Update moves the time on by Time.deltaTime (back when PlayBackwards), poses the sprites on every frame passed
/// and raises OnEnterFrame with it; at the end it wraps when loop is set, else stops on the last frame shown.
/// </summary>
public class AfterEffectAnimation : MonoBehaviour
{
	#region Fields

	public List<AESprite> sprites = new List<AESprite>();
	public List<AELayerTemplate> spriteLayers = new List<AELayerTemplate>();
	/// <summary>Starts over at the end instead of stopping.</summary>
	public bool loop;
	public bool PlayBackwards;
	public float opacity = 1f;
	public float timeScale = 1f;
	public int currentFrame;
	[SerializeField] protected AEAnimationData _animationData = new AEAnimationData();
	[SerializeField] protected GameObject _spritesHolder;
	protected GameObject zIndexHolder;
	float _time;
	bool _isPlaying;
	/// <summary>Set when the animation reached its end by playing; cleared when it plays or stops.</summary>
	internal bool completed;

	/// <summary>Raised with each frame entered while playing.</summary>
	public event Action<int> OnEnterFrame;

	#endregion

	#region Properties

	/// <summary>The composition data, set by the scene before the animation wakes.</summary>
	public AEAnimationData animationData { get { return _animationData; } set { _animationData = value; } }
	public GameObject spritesHolder { get { return _spritesHolder; } }
	public bool isPlaying { get { return _isPlaying; } }
	public float frameDuration { get { return _animationData.composition.frameDuration; } }
	public int totalFrames { get { return _animationData.composition.totalFrames; } }
	public int lastFrame { get { return totalFrames - 1; } }
	/// <summary>Seconds from the first frame to the end.</summary>
	public float duration { get { return totalFrames * frameDuration; } }
	/// <summary>Seconds left to play from the current frame.</summary>
	public float actualDuration { get { return (PlayBackwards ? currentFrame + 1 : totalFrames - currentFrame) * frameDuration; } }
	/// <summary>Seconds from the first frame to the current time.</summary>
	public float currentTime { get { return _time; } }

	#endregion

	#region Custom Methods

	protected virtual void Awake()
	{
		if (_spritesHolder == null && _animationData.composition.layers.Count > 0) InitSprites();
	}

	protected virtual void Update()
	{
		if (_isPlaying) Advance(Time.deltaTime * timeScale);
	}

	void Advance(float dt)
	{
		int from = currentFrame;
		_time = Mathf.Max(0, _time + (PlayBackwards ? -dt : dt));
		int to = PlayBackwards && _time == 0 ? -1 : Mathf.FloorToInt(_time / frameDuration + 0.0001f);
		int step = to > from ? 1 : -1;
		for (int f = from; f != to && _isPlaying; )
		{
			f += step;
			if (f > lastFrame || f < 0)
			{
				if (!loop)
				{
					_isPlaying = false;
					completed = true;
					_time = PlayBackwards ? 0 : duration;
					break;
				}
				int wrap = f < 0 ? totalFrames : -totalFrames;
				f += wrap;
				to += wrap;
				_time += wrap * frameDuration;
			}
			ShowFrame(f, step < 0);
			if (OnEnterFrame != null) OnEnterFrame(f);
		}
	}

	void ShowFrame(int frame, bool forced)
	{
		currentFrame = frame;
		foreach (AESprite s in sprites)
		{
			if (forced) s.GoToFrameForced(frame);
			else s.GoToFrame(frame);
		}
	}

	/// <summary>Shows the frame and plays on from it.</summary>
	public virtual void GoToAndPlay(float frame)
	{
		GoToAndStop(frame);
		_isPlaying = true;
		if (OnEnterFrame != null) OnEnterFrame(currentFrame);
	}

	/// <summary>Shows the frame (an index, clamped to the animation) and stops there.</summary>
	public virtual void GoToAndStop(float frame)
	{
		_isPlaying = false;
		completed = false;
		int f = Mathf.Clamp((int)frame, 0, Math.Max(0, lastFrame));
		_time = f * frameDuration;
		ShowFrame(f, true);
	}

	/// <summary>Stops where it is, or on the first frame.</summary>
	public void Stop(bool goToFirstFrame = false)
	{
		if (goToFirstFrame) GoToAndStop(0);
		_isPlaying = false;
		completed = false;
	}

	/// <summary>Poses every sprite on the current frame.</summary>
	public void OnEditorFrameChange() { ShowFrame(currentFrame, true); }

	public AESprite GetSpriteByLayerId(int id) { return sprites.Find(s => s.layerId == id); }

	/// <summary>Gives every sprite the colour.</summary>
	public void SetColor(Color c)
	{
		foreach (AESprite s in sprites) s.SetColor(c);
	}

	/// <summary>Builds the sprites from the composition's layers (done by the subclasses).</summary>
	protected virtual void InitSprites() { }

	protected virtual AEFootage CreateFootage() { return AESprite.Create<AEFootage>("AEFootage"); }
	protected virtual AEComposition CreateComposition() { return AESprite.Create<AEComposition>("AEComposition"); }

	#endregion
}
