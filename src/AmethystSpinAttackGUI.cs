using UnityEngine;
using System.Collections;

/// <summary>
/// How well the player tapped during the spin attack's mini-game.
/// </summary>
public enum AmethystSpinAttackRating
{
	Normal,
	Good,
	Great
}

/// <summary>
/// Tap-tap mini-game of Amethyst's spin attack. For tapTime seconds every tap revs the ball up: it raises
/// Tapped and fills the meter. The number of taps sets the rating: greatTaps or more is Great, goodTaps or more
/// is Good, anything less is Normal.
/// </summary>
public class AmethystSpinAttackGUI : MonoBehaviour
{
	#region Fields

	public Animator animator;
	/// <summary>
	/// Scaled along x from 0 (no taps) to 1 (greatTaps taps).
	/// </summary>
	public Transform meterFill;
	/// <summary>
	/// Shows the seconds left while tapping, then the rating.
	/// </summary>
	public tk2dTextMesh label;
	public float tapTime = 3f;
	public int goodTaps = 12;
	public int greatTaps = 20;
	/// <summary>
	/// How long the rating stays on screen after the time runs out.
	/// </summary>
	public float ratingTime = 0.5f;

	public AudioClip tapSound;
	public AudioClip goodSound;
	public AudioClip greatSound;

	private int _numTaps;
	private AmethystSpinAttackRating _rating = AmethystSpinAttackRating.Normal;

	/// <summary>
	/// Raised on each tap counted by the mini-game.
	/// </summary>
	public event System.Action Tapped;

	#endregion

	#region Properties

	/// <summary>
	/// The rating of the last run of DoIt; Normal until one has ended.
	/// </summary>
	public AmethystSpinAttackRating rating
	{
		get { return _rating; }
	}

	#endregion

	#region Custom Methods

	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}
	}

	/// <summary>
	/// A pooled GUI starts each use empty.
	/// </summary>
	void OnEnable()
	{
		_numTaps = 0;
		_rating = AmethystSpinAttackRating.Normal;
		RefreshMeter();

		if(label != null)
		{
			label.text = string.Empty;
		}
	}

	/// <summary>
	/// Shows the GUI with its intro.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);

		if(animator != null)
		{
			animator.Play("Intro");
		}
	}

	/// <summary>
	/// Plays the outro. The caller pools the GUI when done with it.
	/// </summary>
	public void Hide()
	{
		if(animator != null)
		{
			animator.Play("Outro");
		}
	}

	/// <summary>
	/// Counts taps for tapTime seconds, then rates them and shows the rating for ratingTime seconds.
	/// </summary>
	public IEnumerator DoIt()
	{
		_numTaps = 0;
		_rating = AmethystSpinAttackRating.Normal;
		RefreshMeter();

		float timeLeft = tapTime;
		while(timeLeft > 0f)
		{
			if(Input.GetMouseButtonDown(0))
			{
				_numTaps++;
				RefreshMeter();

				GFAudioManager.instance.PlayClip(tapSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

				if(Tapped != null)
				{
					Tapped();
				}
			}

			if(label != null)
			{
				label.text = Mathf.CeilToInt(timeLeft).ToString();
			}

			timeLeft -= Time.deltaTime;
			yield return null;
		}

		if(_numTaps >= greatTaps)
		{
			_rating = AmethystSpinAttackRating.Great;
			GFAudioManager.instance.PlayClip(greatSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}
		else if(_numTaps >= goodTaps)
		{
			_rating = AmethystSpinAttackRating.Good;
			GFAudioManager.instance.PlayClip(goodSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}
		else
		{
			_rating = AmethystSpinAttackRating.Normal;
		}

		if(label != null)
		{
			label.text = _rating.ToString().ToUpper() + "!";
		}

		Debug.Log("Spin attack: " + _numTaps + " taps, " + _rating);

		yield return new WaitForSeconds(ratingTime);
	}

	private void RefreshMeter()
	{
		if(meterFill == null)
		{
			return;
		}

		Vector3 scale = meterFill.localScale;
		scale.x = greatTaps > 0 ? Mathf.Clamp01((float)_numTaps / greatTaps) : 1f;
		meterFill.localScale = scale;
	}

	#endregion
}
