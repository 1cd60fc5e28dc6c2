/*
 * Shows a character's face and a capped star counter in the battle GUI. The face changes for one
 * second when another party member takes damage, deals damage or dies, then returns to the stored
 * emotion. _curStarCount holds the real total and displayCount is what is shown. AddStars updates
 * the total at once while a coroutine counts the display up one star at a time. A new call stops
 * the running sequence and snaps the display to the total first. Both counts are capped at
 * maxStarCount, and the counter switches to a highlight colour at the cap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class StevenGUI : MonoBehaviour {
	public tk2dSprite faceSprite;

	public tk2dSprite starSprite;
	public tk2dTextMesh xText;
	public tk2dTextMesh starCountText;
	public Animator starCountAnimator;
	public tk2dAnimationAdapter starCountAnimationAdapter;
	
	public tk2dTextMesh starAddText;
	public Animator starAddAnimator;
	
	private List<PlayerCharacter> party;
	
	static private Dictionary<CharacterEmotion, string> faceSpriteNames = new Dictionary<CharacterEmotion, string>() {
		{CharacterEmotion.Default, "gui_charbox_steven1"},
		{CharacterEmotion.Happy, "gui_charbox_steven1" },
		{CharacterEmotion.Sad, "gui_charbox_steven4" },
		{CharacterEmotion.Crying, "gui_charbox_steven2" },
		{CharacterEmotion.Crazy, "gui_charbox_steven3" },
	};
	
	private PlayerCharacter _steven;
	
	private CharacterEmotion _curEmotion = CharacterEmotion.Default;
	private IEnumerator _emotionEnumerator;
	
	// adding/removing animation stuff
	public AudioClip starCount1Sound;
	public AudioClip starCount3Sound;
	public AudioClip starCount5Sound;
	
	public float countDelay = 0.25f;
	
	private IEnumerator _addStarsEnumerator;
	
	private int _curStarCount;
	private int _displayCount;
	
	private Tweener _bounceTween;
	
	private int _maxStarCount = 9;
	static private Color maxStarCountColor = new Color(1, 0.8117647f, 0.26666668f, 1);
	
	void Awake() {
		// Seeds both counts from the text mesh's starting text, which must parse as an integer or
		// Awake throws.
		_displayCount = _curStarCount = int.Parse(starCountText.text);
	}
	void Start() {
		// On first activation OnEnable runs before Start while party is still null, so Start makes
		// the first hookup and OnEnable only handles later re-enables.
		party = GameController.instance.party;
		
		int count = party.Count;
		for (int i = 0; i < count; i++) {
			// The character itself is skipped so its face reacts only to others. If steven has not
			// been set by Start, no member matches and every member is hooked.
			if (party[i] == _steven) {
				continue;
			}

			// connect delegates
			party[i].battleChar.DamageDealt += HandleOnDamageDealt;
			party[i].battleChar.DealDamage += HandleOnDealDamage;
			party[i].battleChar.Death += HandleOnDeath;
		}
	}
	
	void OnEnable() {
		if (party != null) {
			int count = party.Count;
			for (int i = 0; i < count; i++) {
				if (party[i] == _steven) {
					continue;
				}

				// connect delegates
				party[i].battleChar.DamageDealt += HandleOnDamageDealt;
				party[i].battleChar.DealDamage += HandleOnDealDamage;
				party[i].battleChar.Death += HandleOnDeath;
			}			
		}
	}
	void OnDisable() {
		if (party != null) {
			int count = party.Count;
			for (int i = 0; i < count; i++) {
				if (party[i] == _steven) {
					continue;
				}

				// disconnect delegates
				party[i].battleChar.DamageDealt -= HandleOnDamageDealt;
				party[i].battleChar.DealDamage -= HandleOnDealDamage;
				party[i].battleChar.Death -= HandleOnDeath;
			}
		}
	}
	
	// PUBLIC METHODS //////////////////////////////////////////// PUBLIC METHODS //
	public PlayerCharacter steven {
		get { return _steven; }
		set {
			if (value == _steven) {
				return;
			}
			_steven = value;
			
			Refresh();
		}
	}
	
	public int maxStarCount {
		get { return _maxStarCount; }
		set {
			if (value == _maxStarCount) return;
			_maxStarCount = value;
			// Lowering the cap clamps the real total as well.
			_curStarCount = Mathf.Min(_curStarCount, _maxStarCount);
			int count = _displayCount;
			// Setting -1 first gets past the equality guard in displayCount, so the same number is
			// reapplied and its colour rechecked against the new cap. For example, showing 9 with
			// the cap raised from 9 to 12 turns the counter back to white.
			_displayCount = -1;
			displayCount = count; // this will set the color correctly
		}
	}
	
	public int  displayCount {
		get { return _displayCount; }
		set {
			if (value == _displayCount) return;
			// Values above the cap are clamped, so displayCount++ at the cap leaves the shown
			// number where it is.
			_displayCount = Mathf.Min(value, _maxStarCount);
			starCountText.text = _displayCount.ToString();
			
			Color newColor = _displayCount.Equals(_maxStarCount) ? maxStarCountColor : Color.white;
			xText.color = newColor;
			starCountAnimationAdapter.color = newColor;
		}
	}
	
	public void SetStarCount(int amount) {
	
		if (_addStarsEnumerator != null) {
			// A sequence stopped mid-way would leave the display behind the total and the +N label
			// visible, so both are fixed before the new value is applied.
			StopCoroutine(_addStarsEnumerator);
			displayCount = _curStarCount;
			starAddText.gameObject.SetActive(false);
		}
		
		_curStarCount = displayCount = Mathf.Min(amount, _maxStarCount);
	}
	
	public void AddStars(int amount) {
	
		if (_addStarsEnumerator != null) {
			// Without this snap, the new sequence would count up from a stale display and end
			// short of the total.
			StopCoroutine(_addStarsEnumerator);
			displayCount = _curStarCount;
		}
		
		// The total is capped here, while the sequence counts the full amount until the display
		// hits the cap. At 7 of 9, AddStars(5) stores 9 and shows two steps, leaving 3 on the
		// label, which then fades.
		_curStarCount = Mathf.Min(_curStarCount + amount, _maxStarCount);
		_addStarsEnumerator = AddStarsSequence(amount);
		StartCoroutine(_addStarsEnumerator);
	}
	
	public void BounceStarCounter(int count=2) {
		
		if (_bounceTween != null) {
			// Finishes any bounce in progress rather than stacking a second scale tween on the
			// same adapter.
			_bounceTween.Complete();
		}
		
		starCountAnimator.enabled = false;
		
		_bounceTween = HOTween.To(starCountAnimationAdapter, 0.2f, new TweenParms()
			.Prop("scale", new Vector3(2.5f, 2.5f, 1))
			.Loops(count*2, LoopType.Yoyo)
			.Ease(EaseType.EaseOutSine)
			.OnComplete(()=>{
				_bounceTween = null;
				starCountAnimator.enabled = true;
			}));
	}

	// EVENT HANDLERS ///////////////////////////////////////////////////////////////
	
	// PRIVATE METHODS ///////////////////////////////////////////// PRIVATE METHODS //
	
	private IEnumerator AddStarsSequence(int amount) {
		
		starAddText.gameObject.SetActive(true);
		starAddText.text = amount.ToString();
		starAddAnimator.Play("Intro");
		
		yield return new WaitForSeconds(0.5f);
		
		if (_bounceTween != null) {
			_bounceTween.Complete();
		}
		
		// The sound is picked by size: 5 or more stars, 3 to 4, otherwise the single-star clip.
		GFAudioManager.instance.PlayClip(amount >= 5 ? starCount5Sound : amount >= 3 ? starCount3Sound : starCount1Sound);
		
		while (amount > 0 && _displayCount < _maxStarCount) {
			amount--;
			starAddText.text = amount.ToString();
			displayCount++;
			// Restarts the bounce clip from time 0 on every step.
			starCountAnimator.Play("Bounce", -1, 0);
			yield return new WaitForSeconds(countDelay);
		}
		
		// Stars left over mean the cap was reached, and the label keeps showing the leftover
		// number while it fades.
		if (amount > 0) {
			starAddAnimator.Play("Fade");
			yield return new WaitForSeconds(1.5f);
		} else {
			starAddAnimator.Play("Default");
		}
		starAddText.gameObject.SetActive(false);
		// Clearing the reference tells SetStarCount and AddStars that there is no sequence left to
		// stop.
		_addStarsEnumerator = null;
	}
	
	private void Refresh() {
		_curEmotion = CharacterEmotion.Default;
		// Any change of character resets the face to Default and drops the stored emotion.
		faceSprite.SetSprite(faceSpriteNames[CharacterEmotion.Default]);
	}
	
	private void HandleOnDamageDealt(int amount, bool blocked) {
		if (_emotionEnumerator != null) {
			// The previous flash is stopped first so its timed reset cannot cut this one short.
			// The other two handlers follow the same pattern.
			StopCoroutine(_emotionEnumerator);
		}
		_emotionEnumerator = ShowEmotion(CharacterEmotion.Sad, 1);
		StartCoroutine(_emotionEnumerator);
	}
	
	private void HandleOnDealDamage(int amount, bool critical) {
		if (_emotionEnumerator != null) {
			StopCoroutine(_emotionEnumerator);
		}
		_emotionEnumerator = ShowEmotion(CharacterEmotion.Crazy, 1);
		StartCoroutine(_emotionEnumerator);
	}
	
	private void HandleOnDeath(BattleCharacter character) {
		if (_emotionEnumerator != null) {
			StopCoroutine(_emotionEnumerator);
		}
		_emotionEnumerator = ShowEmotion(CharacterEmotion.Crying, 1);
		StartCoroutine(_emotionEnumerator);
	}
	
	/// <summary>
	/// A time of -1 makes the emotion stick by storing it in _curEmotion. Any other time shows it
	/// for that many seconds and then restores the stored emotion. All the handlers pass 1.
	/// </summary>
	private IEnumerator ShowEmotion(CharacterEmotion emotion, float time=-1) {
		faceSprite.SetSprite(faceSpriteNames[emotion]);
		if (time == -1) {
			_curEmotion = emotion;
		} else {
			yield return new WaitForSeconds(time);
			faceSprite.SetSprite(faceSpriteNames[_curEmotion]);
		}
	}
}
