/*
 * Runs the level-up screen for one player character. Show skins the popup for that character and
 * pulls a pooled character animation onto the star pillar. It then builds up to three reward
 * choices for the next reward level and binds them to the three LevelUpRewardButton slots, waits
 * out the intro, enables input and polls isComplete every frame. A button's OnSelect reaches
 * HandleOnSelect, which applies the reward through the character's level and starts BeginOutro.
 * BeginOutro saves, plays the outro animations and sets isComplete, which lets Show hand the
 * character animation back to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUpPopup : MonoBehaviour {
	
	/// <summary>
	/// Per-character lookups keyed by Character; Show indexes these with the dictionary indexer, so
	/// a character with no entry throws KeyNotFoundException.
	/// </summary>
	static Dictionary<Character, string> headSprites = new Dictionary<Character, string>() {
		{Character.Amethyst, "gui_levelup_backing_amethyst"},
		{Character.Garnet, "gui_levelup_backing_garnet"},
		{Character.Pearl, "gui_levelup_backing_pearl"},
		{Character.Steven, "gui_levelup_backing_steven"},
	};
	
	static Dictionary<Character, string> nameSprites = new Dictionary<Character, string>() {
		{Character.Amethyst, "gui_levelup_text_amethyst"},
		{Character.Garnet, "gui_levelup_text_garnet"},
		{Character.Pearl, "gui_levelup_text_pearl"},
		{Character.Steven, "gui_levelup_text_steven"},
	};
	
	/// <summary>
	/// Names passed to ObjectPool to fetch the animated character shown on the star pillar.
	/// </summary>
	static Dictionary<Character, string> characterPrefabs = new Dictionary<Character, string>() {
		{Character.Amethyst, "LevelUp_Character_Amethyst"},
		{Character.Garnet, "LevelUp_Character_Garnet"},
		{Character.Pearl, "LevelUp_Character_Pearl"},
		{Character.Steven, "LevelUp_Character_Steven"},
	};
	
	public Animation animator;
	public Animation arrowsAnimator;
	public tk2dSprite nameSprite;
	public tk2dTextMesh levelTextMesh;
	public tk2dTextMesh levelValueTextMesh;
	public List<tk2dSprite> backingHeads;
	
	public Transform starPillar;
	
	public LevelUpRewardButton button1;
	public LevelUpRewardButton button2;
	public LevelUpRewardButton button3;
	
	public Transform arrow1;
	public Transform arrow2;
	public Transform arrow3;
	
	public AudioClip popupSound;
	
	#pragma warning disable
	private PlayerCharacter _playerCharacter;
	#pragma warning restore
	
	/// <summary>
	/// Built once in Awake from the three inspector fields, so index i of rewardButtons and index i
	/// of arrows always belong to the same slot; Show relies on this pairing when it shows or hides
	/// a slot.
	/// </summary>
	private List<LevelUpRewardButton> rewardButtons;
	private List<Transform> arrows;
	
	private AEAnimationControllerTk2dNew characterAnimator;
	
	/// <summary>
	/// Set to true only at the end of BeginOutro; Show polls it every frame and cleans up only once
	/// it turns true.
	/// </summary>
	private bool isComplete;
	
	public AudioClip music;

    #pragma warning disable
    public PlayerCharacter playerCharacter { get { return _playerCharacter; } }
    #pragma warning restore

	/// <summary>
	/// Awake runs before OnEnable, so both lists exist by the time OnEnable loops over
	/// rewardButtons.
	/// </summary>
	private void Awake() {
		rewardButtons = new List<LevelUpRewardButton>() {
			button1,
			button2,
			button3
		};
		
		arrows = new List<Transform>() {
			arrow1,
			arrow2,
			arrow3
		};
	}
	
	private void OnEnable() {
		
		// Hooks every slot before Show assigns rewards and disables their input so nothing can be
		// picked during the intro; Show re-enables input after the intro clip ends.
		for(int i = 0, count = rewardButtons.Count; i < count; i++) {
			rewardButtons[i].OnSelect += HandleOnSelect;
			rewardButtons[i].uiItem.enabled = false;
		}
		
		isComplete = false;
	}
	
	private void OnDisable() {
		
		// Mirrors the subscription in OnEnable so a popup enabled again later does not call
		// HandleOnSelect twice per tap.
		for(int i = 0, count = rewardButtons.Count; i < count; i++) {
			rewardButtons[i].OnSelect -= HandleOnSelect;
		}
		
		isComplete = false;
	}
	
	/// <summary>
	/// Must run as a coroutine; activating the object here fires OnEnable when it was inactive,
	/// which hooks the buttons before any reward is assigned.
	/// </summary>
	public IEnumerator Show(PlayerCharacter playerCharacter) {
		
		if(!this.gameObject.activeSelf) {
			
			this.gameObject.SetActive(true);
		}
		
		_playerCharacter = playerCharacter;
		
		nameSprite.SetSprite(nameSprites[_playerCharacter.character]);
		
		// Shows the level being rewarded, lastRewardLevel + 1, shifted by the table's levelOffset;
		// e.g. lastRewardLevel 4 with levelOffset 1 displays 6.
		levelValueTextMesh.text = (_playerCharacter.level.data.lastRewardLevel + 1 + _playerCharacter.level.levelTable.levelOffset).ToString();
		
		for(int i = 0, count = backingHeads.Count; i < count; i++) {
			backingHeads[i].SetSprite(headSprites[_playerCharacter.character]);
		}
		
		// The pooled character is parented under starPillar at a fixed local offset and is
		// returned to the pool at the end of Show.
		characterAnimator = ObjectPool.instance.GetObjectByComponent<AEAnimationControllerTk2dNew>(characterPrefabs[_playerCharacter.character]);
		characterAnimator.transform.parent = starPillar;
		characterAnimator.transform.localPosition = new Vector3(25, 323, 0);
		characterAnimator.gameObject.SetActive(true);
		characterAnimator.PlayDefault(true);
		
		// Rewards come from the same next level (lastRewardLevel + 1) that the label shows.
		LevelData levelData = _playerCharacter.level.levelTable.GetDataForLevel(_playerCharacter.level.data.lastRewardLevel + 1);
		
		List <LevelUpReward> rewards = new List<LevelUpReward>();
		
		int len = levelData.rewards.Count;
		for(int i = 0; i < len; i++) {
			if(levelData.rewards[i].isForced) {
				rewards.Add(levelData.rewards[i]);
			}
		}
		
		// When any reward is forced, only the first forced reward is offered, in the middle slot.
		// Slots 0 and 2 and their arrows are hidden, and the middle slot moves to x 0 (arrow x 26)
		// to sit centred.
		if(rewards.Count > 0) {
			
			rewardButtons[0].gameObject.SetActive(false);
			rewardButtons[2].gameObject.SetActive(false);
			arrows[0].gameObject.SetActive(false);
			arrows[2].gameObject.SetActive(false);
			
			rewardButtons[1].gameObject.SetActive(true);
			rewardButtons[1].reward = rewards[0];
			arrows[1].gameObject.SetActive(true);
			
			rewardButtons[1].gameObject.transform.localPosition = new Vector3(0, -38, -10);
			arrows[1].gameObject.transform.localPosition = new Vector3(26, 181.13f, 0);
		}
		
		else {
			
			// The else branch puts the middle slot back at x 37 (arrow x 62). Candidates are then
			// gathered in order: unique rewards, queued rewards, then random stat bonuses.
			rewardButtons[1].gameObject.transform.localPosition = new Vector3(37, -38, -10);
			arrows[1].gameObject.transform.localPosition = new Vector3(62, 181.13f, 0);
			
			for(int i = 0; i < len; i++) {
				if(levelData.rewards[i].isUnique) {
					rewards.Add(levelData.rewards[i]);
				}
			}
			
			len = _playerCharacter.level.data.queuedRewards.Count;
			for(int i = 0; i < len; i++) {
				
				// Checked before the lookup, so queued rewards past the third candidate are never
				// looked up; unique rewards added earlier are not capped here.
				if(rewards.Count == 3) {
					break;
				}
				
				LevelUpReward tempReward = _playerCharacter.level.levelTable.GetRewardById(_playerCharacter.level.data.queuedRewards[i]);
				
				// An ability upgrade is skipped unless the character already has the ability and
				// its current upgrade level is at least upgradeLevel - 1; e.g. an upgradeLevel of
				// 3 needs the current level to be 2 or more.
				if(tempReward.type == LevelUpRewardType.AbilityUpgrade) {
					
					if(_playerCharacter.battleChar.GetAbilityByName(tempReward.ability.name) == null) {
						
						continue;
					}
					
					if(_playerCharacter.battleChar.GetAbilityUpgradeLevel(tempReward.ability) < tempReward.abilityUpgrade.upgradeLevel - 1) {
						
						continue;
					}
				}
				
				rewards.Add(tempReward);
			}
			
			// Open slots are filled by drawing stat types from the four-entry pool without
			// replacement. Each draw adds that stat's bonus for the character's current tier, or
			// nothing when the tier is past the end of its list. The loop therefore ends after at
			// most four draws, even if fewer than three rewards result.
			if(levelData.fillWithStats && rewards.Count < 3) {
				
				List<int> typePool = new List<int>() {(int)CharacterStatsType.HitPoints, (int)CharacterStatsType.Attack, (int)CharacterStatsType.Defense, (int)CharacterStatsType.Luck};
				
				while(rewards.Count < 3 && typePool.Count > 0) {
					
					int statIndex = Random.Range(0, typePool.Count);
					CharacterStatsType statType = (CharacterStatsType)typePool[statIndex];
					typePool.RemoveAt(statIndex);
					
					switch(statType) {
						case CharacterStatsType.HitPoints:
							if(_playerCharacter.level.data.harmonyBonusTier < _playerCharacter.level.levelTable.harmonyBonusRewards.Count) {
								rewards.Add(_playerCharacter.level.levelTable.harmonyBonusRewards[_playerCharacter.level.data.harmonyBonusTier]);
							}
							break;
	
						case CharacterStatsType.Attack:
							if(_playerCharacter.level.data.attackBonusTier < _playerCharacter.level.levelTable.attackBonusRewards.Count) {
								rewards.Add(_playerCharacter.level.levelTable.attackBonusRewards[_playerCharacter.level.data.attackBonusTier]);
							}
							break;
	
						case CharacterStatsType.Defense:
							if(_playerCharacter.level.data.defenseBonusTier < _playerCharacter.level.levelTable.defenseBonusRewards.Count) {
								rewards.Add(_playerCharacter.level.levelTable.defenseBonusRewards[_playerCharacter.level.data.defenseBonusTier]);
							}
							break;
	
						case CharacterStatsType.Luck:
							if(_playerCharacter.level.data.luckBonusTier < _playerCharacter.level.levelTable.luckBonusRewards.Count) {
								rewards.Add(_playerCharacter.level.levelTable.luckBonusRewards[_playerCharacter.level.data.luckBonusTier]);
							}
							break;
					}
				}
			}
			
			// Slot i shows rewards[i] and its arrow; slots beyond the reward count are hidden.
			// E.g. two rewards show slots 0 and 1 and hide slot 2.
			len = rewardButtons.Count;
			for(int i = 0; i < len; i++) {
				if(i < rewards.Count) {
					rewardButtons[i].gameObject.SetActive(true);
					rewardButtons[i].reward = rewards[i];
					arrows[i].gameObject.SetActive(true);
				}
				else {
					rewardButtons[i].gameObject.SetActive(false);
					arrows[i].gameObject.SetActive(false);
				}
			}
		}
		
		animator.Play("LevelUpMenu_Intro");
		arrowsAnimator.Play("LevelUpMenu_Arrows_Intro");
		
		// Picks one level-up sound at random from the character's list and loads it by path under
		// Audio/SFX/.
		GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + _playerCharacter.levelUpSounds[Random.Range(0, _playerCharacter.levelUpSounds.Count)], GFAudioManager.SFX_GROUP, string.Empty);
		
		while(animator.isPlaying) {
			yield return null;
		}
		
		animator.Play("LevelUpMenu_Loop");
		arrowsAnimator.Play("LevelUpMenu_Arrows_Loop");
		
		// Enables input on all three items, including hidden slots whose objects stay inactive.
		len = rewardButtons.Count;
		for(int i = 0; i < len; i++) {
			rewardButtons[i].uiItem.enabled = true;
		}
		
		// With nothing to choose, this level is counted as claimed here and the outro starts at
		// once, so the wait below still ends.
		if (rewards.Count == 0) {
			_playerCharacter.level.data.lastRewardLevel++;
			StartCoroutine(BeginOutro());
		}

		while(!isComplete) {
			yield return null;
		}
		
		// Reached only after BeginOutro sets isComplete; the character animation is flagged to
		// return to its default and handed back to the pool.
		characterAnimator.returnToDefault = true;
		ObjectPool.PoolObject2(characterAnimator.gameObject, false);
	}
	
	/// <summary>
	/// Disables every slot first so a second tap cannot pick another reward while the outro plays,
	/// then applies the chosen reward through the character's level.
	/// </summary>
	private void HandleOnSelect(LevelUpReward reward) {
		
		for(int i = 0, count = rewardButtons.Count; i < count; i++) {
			rewardButtons[i].uiItem.enabled = false;
		}
		
		_playerCharacter.level.SelectReward(reward);
		
		GFAudioManager.instance.PlayClip(popupSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + _playerCharacter.upgradeSounds[Random.Range(0, _playerCharacter.upgradeSounds.Count)], GFAudioManager.SFX_GROUP, string.Empty);
		
		StartCoroutine(BeginOutro());
	}
	
	/// <summary>
	/// Saves the character before any animation, so the chosen reward or the skipped level is
	/// stored even if the outro is interrupted. It then plays the character's healed clip and the
	/// arrows' outro.
	/// </summary>
	private IEnumerator BeginOutro() {
		
        SaveUtility.SaveCharacter(_playerCharacter, true);
		characterAnimator.returnToDefault = false;
		characterAnimator.Play("healed", false, true);
		arrowsAnimator.Play("LevelUpMenu_Arrows_Outro");
		
		// A character with no healed clip gets a fixed one-second pause instead.
		if(!characterAnimator.ContainsClip("healed")) {
			yield return new WaitForSeconds(1f);
		}
		
		// Reads as arrows playing OR (healed is current AND still playing), because && binds
		// tighter than ||, so either animation keeps the wait going.
		while(arrowsAnimator.isPlaying || characterAnimator.currentClip.name.Equals("healed") && characterAnimator.currentAnim.isPlaying) {
			yield return null;
		}
		
		// The panel outro starts only after both the arrows and the character are done; isComplete
		// follows when it ends.
		animator.Play("LevelUpMenu_Outro1");
		
		while(animator.isPlaying) {
			yield return null;
		}
		
		isComplete = true;
	}
}
