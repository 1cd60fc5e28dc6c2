using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Bell mini-game of Amethyst's purple puma. One bell at a time, a ring closes in on the bell over ringTime
/// seconds; a tap within hitWindow seconds of the ring reaching the bell rings it. A tap outside the window, or
/// none, misses that bell. numBellsHit (0 to the number of bells) picks the puma's attack.
/// </summary>
public class AmethystPurplePumaGUI : MonoBehaviour
{
	#region Fields

	public Animator animator;
	public List<tk2dSprite> bells = new List<tk2dSprite>();
	/// <summary>
	/// One ring per bell, in the same order.
	/// </summary>
	public List<Transform> rings = new List<Transform>();
	public float ringTime = 1f;
	public float ringStartScale = 3f;
	public float hitWindow = 0.15f;
	/// <summary>
	/// Pause between one bell's result and the next ring.
	/// </summary>
	public float bellDelay = 0.25f;
	public Color missColor = new Color(0.4f, 0.4f, 0.4f, 1f);

	public AudioClip bellSound;
	public AudioClip missSound;

	private int _numBellsHit;

	#endregion

	#region Properties

	/// <summary>
	/// Bells rung in the last run of DoIt.
	/// </summary>
	public int numBellsHit
	{
		get { return _numBellsHit; }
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
	/// A pooled GUI starts each use with plain bells and no rings.
	/// </summary>
	void OnEnable()
	{
		_numBellsHit = 0;

		for(int i = 0; i < bells.Count; i++)
		{
			bells[i].color = Color.white;
			bells[i].transform.localScale = Vector3.one;
		}

		for(int i = 0; i < rings.Count; i++)
		{
			rings[i].gameObject.SetActive(false);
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
	/// Plays the bells one after another, counts the ones rung, then plays the outro.
	/// </summary>
	public IEnumerator DoIt()
	{
		_numBellsHit = 0;

		for(int i = 0; i < bells.Count; i++)
		{
			Transform ring = i < rings.Count ? rings[i] : null;
			if(ring != null)
			{
				ring.localScale = new Vector3(ringStartScale, ringStartScale, 1f);
				ring.gameObject.SetActive(true);
			}

			// The ring keeps closing past the bell until the window shuts.
			bool isHit = false;
			float time = 0f;
			while(time <= ringTime + hitWindow)
			{
				if(Input.GetMouseButtonDown(0))
				{
					isHit = Mathf.Abs(time - ringTime) <= hitWindow;
					break;
				}

				if(ring != null)
				{
					float scale = Mathf.Max(0f, ringStartScale - (ringStartScale - 1f) * time / ringTime);
					ring.localScale = new Vector3(scale, scale, 1f);
				}

				time += Time.deltaTime;
				yield return null;
			}

			if(ring != null)
			{
				ring.gameObject.SetActive(false);
			}

			if(isHit)
			{
				_numBellsHit++;
				GFAudioManager.instance.PlayClip(bellSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
				HOTween.To(bells[i].transform, bellDelay * 0.5f, new TweenParms().Prop("localScale", new Vector3(1.3f, 1.3f, 1f)).Loops(2, LoopType.Yoyo));
			}
			else
			{
				bells[i].color = missColor;
				GFAudioManager.instance.PlayClip(missSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
			}

			yield return new WaitForSeconds(bellDelay);
		}

		Debug.Log("Purple puma: " + _numBellsHit + " bells");

		yield return new WaitForSeconds(0.25f);

		if(animator != null)
		{
			animator.Play("Outro");
		}

		yield return new WaitForSeconds(0.25f);
	}

	#endregion
}
