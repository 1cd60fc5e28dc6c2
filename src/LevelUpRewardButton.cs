/*
 * Drives one reward slot of the level-up popup. Setting reward stores a LevelUpReward and calls
 * Refresh, which lays out sprites and localized text for that reward type. Touch events from the
 * tk2dUIItem drive the press animation: down freezes animName on its first frame, up returns to
 * the loop, and click plays it forward, raises OnSelect with the reward and, for stat rewards,
 * later shows the updated stat in green. A release after a click disables the item. OnDisable
 * unhooks the events and restores the text colour and selection flag, so the slot starts
 * unselected the next time it is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUpRewardButton : MonoBehaviour {
	
	/// <summary>
	/// Lookups are read with the dictionary indexer, so a character or stat type without an entry
	/// throws KeyNotFoundException.
	/// </summary>
	static Dictionary<Character, string> backingSprites = new Dictionary<Character, string>() {
		{Character.Amethyst, "gui_levelup_button_amethyst"},
		{Character.Garnet, "gui_levelup_button_garnet"},
		{Character.Pearl, "gui_levelup_button_pearl"},
		{Character.Steven, "gui_levelup_button_steven"},
	};
	
	static Dictionary<CharacterStatsType, string> statIconSprites = new Dictionary<CharacterStatsType, string>() {
		{CharacterStatsType.HitPoints, "gui_levelup_icon_harmony"},
		{CharacterStatsType.Attack, "gui_levelup_icon_attack"},
		{CharacterStatsType.Defense, "gui_levelup_icon_defense"},
		{CharacterStatsType.Luck, "gui_levelup_icon_luck"}
	};
	
	static Dictionary<CharacterStatsType, string> statNames = new Dictionary<CharacterStatsType, string>() {
		{CharacterStatsType.HitPoints, "HARMONY"},
		{CharacterStatsType.Attack, "ATTACK"},
		{CharacterStatsType.Defense, "DEFENSE"},
		{CharacterStatsType.Luck, "LUCK"}
	};
	
	/// <summary>
	/// Refresh and WaitForTime read the character and its base stats through this, so it must be
	/// assigned before reward is set.
	/// </summary>
	public LevelUpPopup popup;
	public tk2dUIItem uiItem;
	
	public tk2dSprite backingSprite;
	public tk2dSprite iconSprite;
	public tk2dSprite itemSprite;
	
	public tk2dTextMesh statNameTextMesh;
	public tk2dTextMesh statValueTextMesh;
	public tk2dTextMesh unlockTextMesh;
	public tk2dTextMesh abilityNameTextMesh;
	public tk2dTextMesh curStatNameTextMesh;
	public tk2dTextMesh curStatValueTextMesh;
	
	public Animation animator;

	/// <summary>
	/// Clip played on press; HandleOnDown and WaitForTime index animator[animName], so it must name
	/// a clip on animator.
	/// </summary>
	public string animName = string.Empty;

	private LevelUpReward _reward;
	public event System.Action<LevelUpReward> OnSelect;
	
	/// <summary>
	/// Captured in Awake, before any highlight, and restored in OnDisable after WaitForTime turns
	/// the texts green.
	/// </summary>
	private Color originalTextColor;
	
	/// <summary>
	/// Set on click so that only the release that follows a selection disables the item.
	/// </summary>
	private bool isSelected;
	
	
	private void Awake() {
		
		// Falls back to a tk2dUIItem on the same object when none is assigned in the inspector.
		if(uiItem == null) {
			
			uiItem = this.GetComponent<tk2dUIItem>();
		}
		
		originalTextColor = curStatNameTextMesh.color;
	}
	
	private void OnEnable() {
		
		uiItem.OnDown += HandleOnDown;
		uiItem.OnUp += HandleOnUp;
		uiItem.OnClick += HandleOnClick;
		uiItem.OnRelease += HandleOnRelease;
	}
	
	private void OnDisable() {
		
		uiItem.OnDown -= HandleOnDown;
		uiItem.OnUp -= HandleOnUp;
		uiItem.OnClick -= HandleOnClick;
		uiItem.OnRelease -= HandleOnRelease;
		
		curStatNameTextMesh.color = originalTextColor;
		curStatValueTextMesh.color = originalTextColor;
		isSelected = false;
	}
	
	private void HandleOnDown() {
		// Time 0 with speed 0 holds the clip on its first frame as a pressed pose until click or
		// up.
		animator[animName].time = 0;
		animator[animName].speed = 0;
		animator.Play(animName);
	}
	
	private void HandleOnUp() {
		animator.Play("LevelUpMenu_Loop");
	}
	
	private void HandleOnClick() {
		// Restoring speed 1 plays the press clip forward from the held frame.
		animator[animName].speed = 1;
		animator.Play(animName);
		isSelected = true;
		
		// With no subscriber the reward is not applied, but the animation and the stat highlight
		// still run.
		if(OnSelect != null) {
			OnSelect(_reward);
		}
		
		// Only Stat and StatBonus rewards have a current-stat value to refresh.
		if(_reward.type == LevelUpRewardType.Stat || _reward.type == LevelUpRewardType.StatBonus) {
			
			StartCoroutine(WaitForTime());
		}
	}
	
	private void HandleOnRelease() {
		
		if(isSelected) {
			uiItem.enabled = false;
		}
	}
	
	/// <summary>
	/// Waits until the press clip's time reaches (15 - 5) * (1/30) ≈ 0.333 seconds, i.e. ten frames
	/// at 30 fps. It then colours the current-stat texts green and rewrites them with the base
	/// value, read again after the selection handlers have run.
	/// </summary>
	private IEnumerator WaitForTime() {
		
		int start = 5;
		int end = 15;

		float time = (end - start) * (1 / 30f);

		while(animator[animName].time < time)
			yield return null;
		
		curStatNameTextMesh.color = Color.green;
		curStatValueTextMesh.color = Color.green;
		
		
		
		float statValue = popup.playerCharacter.battleChar.stats.GetBaseValueByType(_reward.statType);
		// For LanguageCode.AR the label drops the colon; other languages get "NAME: value".
		if (Language.CurrentLanguage() == LanguageCode.AR) {
			curStatNameTextMesh.text = string.Format("{0} ", Language.Get(statNames[_reward.statType], "MENUS,GUI")) + statValue.ToString ();
		} else {
			curStatNameTextMesh.text = string.Format("{0}: ", Language.Get(statNames[_reward.statType], "MENUS,GUI")) + statValue.ToString();
		}
		curStatValueTextMesh.text = statValue.ToString();
	}
	
	/// <summary>
	/// Returns on a null reward and leaves the previous layout in place. Each case sets the backing
	/// for the character and switches the child meshes on or off for that reward type, since a slot
	/// may have shown a different type before; reward types without a case only change the backing.
	/// </summary>
	private void Refresh() {
		
		if(_reward == null) {
			return;
		}
		
		backingSprite.SetSprite(backingSprites[popup.playerCharacter.character]);
		
		switch(_reward.type) {

			case LevelUpRewardType.Stat:
			case LevelUpRewardType.StatBonus:
				iconSprite.SetSprite(statIconSprites[_reward.statType]);
				// The icon's visibility follows whether the mapped sprite name is non-empty.
				iconSprite.gameObject.SetActive(!string.IsNullOrEmpty(statIconSprites[_reward.statType]));
				// The stat label is squeezed to at most 82 units wide.
				FitText(statNameTextMesh, Language.Get(statNames[_reward.statType], "MENUS,GUI"), 82);
				statValueTextMesh.text = "+" + _reward.statValueInt;
				
				float statValue = popup.playerCharacter.battleChar.stats.GetBaseValueByType(_reward.statType);
				// Resets the scale to 0.6 by 0.6, since other cases set 0.5 on x and FitText may
				// have shrunk it.
				curStatNameTextMesh.scale = new Vector3(0.6f, 0.6f, 1f);
				if (Language.CurrentLanguage() == LanguageCode.AR) {
					curStatNameTextMesh.text = string.Format("{0} ", Language.Get(statNames[_reward.statType], "MENUS,GUI")) + statValue.ToString ();
				} else {
					curStatNameTextMesh.text = string.Format("{0}: ", Language.Get(statNames[_reward.statType], "MENUS,GUI")) + statValue.ToString();
				}
				curStatValueTextMesh.text = statValue.ToString();
				
				
				itemSprite.gameObject.SetActive(false);
				unlockTextMesh.gameObject.SetActive(false);
				abilityNameTextMesh.gameObject.SetActive(false);
				statNameTextMesh.gameObject.SetActive(true);
				statValueTextMesh.gameObject.SetActive(true);
				curStatNameTextMesh.gameObject.SetActive(true);
				// The value is already part of curStatNameTextMesh's text, so the separate value
				// mesh stays hidden.
				curStatValueTextMesh.gameObject.SetActive(false);
				break;
			
			case LevelUpRewardType.Ability:
				
				iconSprite.SetSprite(_reward.ability.levelUpSpriteName);
				iconSprite.gameObject.SetActive(true);
				
				string nameUnlockText = string.Empty;
				
				// Arabic puts the ability name before UNLOCK; other languages put UNLOCK first, on
				// separate lines.
				if (Language.CurrentLanguage() == LanguageCode.AR) {
					nameUnlockText = Language.Get(_reward.ability.nameKey, "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get("UNLOCK", "ITEMS,ABILITIES,ACHIEVEMENTS");
				} else {
					nameUnlockText = Language.Get("UNLOCK", "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get(_reward.ability.nameKey, "ITEMS,ABILITIES,ACHIEVEMENTS");
				}
				
				FitText(abilityNameTextMesh, nameUnlockText, 100);
				
				curStatNameTextMesh.gameObject.SetActive(true);
				curStatNameTextMesh.scale = new Vector3(0.5f, 0.6f, 1f);
				FitText(curStatNameTextMesh, Language.Get(_reward.ability.descriptionKey, "ITEMS,ABILITIES,ACHIEVEMENTS"), 103);
				
				
				itemSprite.gameObject.SetActive(false);
				statNameTextMesh.gameObject.SetActive(false);
				statValueTextMesh.gameObject.SetActive(false);
				curStatValueTextMesh.gameObject.SetActive(false);
				unlockTextMesh.gameObject.SetActive(false);
				abilityNameTextMesh.gameObject.SetActive(true);
				break;
			
			case LevelUpRewardType.AbilityUpgrade:
				
				// The icon is shown only when SetSprite returns true for the ability's sprite
				// name.
				iconSprite.gameObject.SetActive(iconSprite.SetSprite(_reward.ability.levelUpSpriteName));
				
				string nameUpgradeText = string.Empty;
				
				if (Language.CurrentLanguage() == LanguageCode.AR) {
					nameUpgradeText = Language.Get(_reward.abilityUpgrade.nameKey, "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get("UPGRADE_HEADER", "ITEMS,ABILITIES,ACHIEVEMENTS"); 
				} else {
					nameUpgradeText = Language.Get("UPGRADE_HEADER", "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get(_reward.abilityUpgrade.nameKey, "ITEMS,ABILITIES,ACHIEVEMENTS");
				}
				
				FitText(abilityNameTextMesh, nameUpgradeText, 100);
				
				// Moves the description to x 0; no other case sets this position, so later rewards
				// in this slot keep it.
				curStatNameTextMesh.transform.localPosition = new Vector3(0f, curStatNameTextMesh.transform.localPosition.y, curStatNameTextMesh.transform.localPosition.z);
				curStatNameTextMesh.scale = new Vector3(0.5f, 0.6f, 1f);
				FitText(curStatNameTextMesh, Language.Get(_reward.abilityUpgrade.descriptionKey, "ITEMS,ABILITIES,ACHIEVEMENTS"), 100);
				
				
				itemSprite.gameObject.SetActive(false);
				statNameTextMesh.gameObject.SetActive(false);
				statValueTextMesh.gameObject.SetActive(false);
				curStatNameTextMesh.gameObject.SetActive(true);
				curStatValueTextMesh.gameObject.SetActive(false);
				unlockTextMesh.gameObject.SetActive(false);
				abilityNameTextMesh.gameObject.SetActive(true);
				break;
			
			case LevelUpRewardType.Item:
				
				itemSprite.SetSprite(_reward.item.spriteName);
				itemSprite.gameObject.SetActive(true);
				abilityNameTextMesh.text = Language.Get(_reward.item.itemNameKey, "ITEMS,ABILITIES,ACHIEVEMENTS");
				abilityNameTextMesh.gameObject.SetActive(true);
				
				iconSprite.gameObject.SetActive(false);
				statNameTextMesh.gameObject.SetActive(false);
				statValueTextMesh.gameObject.SetActive(false);
				curStatNameTextMesh.gameObject.SetActive(false);
				curStatValueTextMesh.gameObject.SetActive(false);
				unlockTextMesh.gameObject.SetActive(false);
				
				// Only these two item description keys get a description line; other items show
				// just icon and name.
				if(_reward.item.descriptionKey == "ROSE_TEAR_BADGE_DESC" || _reward.item.descriptionKey == "LEVEL_UP_CHARM_DESC") {
					curStatNameTextMesh.gameObject.SetActive(true);
					curStatNameTextMesh.scale = new Vector3(0.5f, 0.6f, 1f);
					FitText(curStatNameTextMesh, Language.Get(_reward.item.descriptionKey, "ITEMS,ABILITIES,ACHIEVEMENTS"), 103);
				}
				
				break;
			
			case LevelUpRewardType.LightBits:
				
				itemSprite.SetSprite("item_lightbits");
				itemSprite.gameObject.SetActive(true);
				abilityNameTextMesh.text = "Light Stones";
				abilityNameTextMesh.gameObject.SetActive(true);
				
				iconSprite.gameObject.SetActive(false);
				statNameTextMesh.gameObject.SetActive(false);
				statValueTextMesh.gameObject.SetActive(false);
				curStatNameTextMesh.gameObject.SetActive(false);
				curStatValueTextMesh.gameObject.SetActive(false);
				unlockTextMesh.gameObject.SetActive(false);
				break;
			
			// Same ordering rule as the ability case: UNLOCK then the slot label, reversed for
			// Arabic.
			case LevelUpRewardType.BadgeSlot:
				
				iconSprite.SetSprite("gui_levelup_icon_badgeslot");
				iconSprite.gameObject.SetActive(true);
				
				
				if (Language.CurrentLanguage() == LanguageCode.AR) {
					abilityNameTextMesh.text = Language.Get("BADGE_SLOT", "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get("UNLOCK", "ITEMS,ABILITIES,ACHIEVEMENTS");
				} else {
					abilityNameTextMesh.text = Language.Get("UNLOCK", "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get("BADGE_SLOT", "ITEMS,ABILITIES,ACHIEVEMENTS");
				}
				
				
				abilityNameTextMesh.gameObject.SetActive(true);
				unlockTextMesh.text = Language.Get("UNLOCK", "ITEMS,ABILITIES,ACHIEVEMENTS");
				
				unlockTextMesh.gameObject.SetActive(false);
				itemSprite.gameObject.SetActive(false);
				statNameTextMesh.gameObject.SetActive(false);
				statValueTextMesh.gameObject.SetActive(false);
				curStatNameTextMesh.gameObject.SetActive(false);
				curStatValueTextMesh.gameObject.SetActive(false);
				break;
			
			case LevelUpRewardType.WalletUpgrade:
				iconSprite.SetSprite("gui_levelup_icon_steven_lightbitwallet");
				iconSprite.gameObject.SetActive(true);
				
				if (Language.CurrentLanguage() == LanguageCode.AR) {
					abilityNameTextMesh.text = Language.Get("WALLET_HEADER", "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get("UNLOCK", "ITEMS,ABILITIES,ACHIEVEMENTS");
				} else {
					abilityNameTextMesh.text = Language.Get("UNLOCK", "ITEMS,ABILITIES,ACHIEVEMENTS") + "\n" + Language.Get("WALLET_HEADER", "ITEMS,ABILITIES,ACHIEVEMENTS");
				}
				
				abilityNameTextMesh.gameObject.SetActive(true);
				unlockTextMesh.gameObject.SetActive(false);
				curStatNameTextMesh.gameObject.SetActive(true);
				curStatNameTextMesh.scale = new Vector3(0.5f, 0.6f, 1f);
				FitText(curStatNameTextMesh, Language.Get("WALLET_DESC", "ITEMS,ABILITIES,ACHIEVEMENTS"), 103);
				
				itemSprite.gameObject.SetActive(false);
				statNameTextMesh.gameObject.SetActive(false);
				statValueTextMesh.gameObject.SetActive(false);
				curStatValueTextMesh.gameObject.SetActive(false);
				break;
		}
	}
	
	/// <summary>
	/// Shrinks only the x scale, in proportion, when the estimated width exceeds maxWidth; e.g. an
	/// estimate of 150 with maxWidth 100 multiplies x scale by 2/3. The scale is never enlarged
	/// here, and the reduced scale stays on the mesh for later calls.
	/// </summary>
	private void FitText(tk2dTextMesh textMesh, string text, float maxWidth) {
		
		Bounds bounds = textMesh.GetEstimatedMeshBoundsForString(text);
		
		if(bounds.size.x > maxWidth) {
		
			Vector3 tempScale = textMesh.scale;
			
			tempScale.x *= (maxWidth / bounds.size.x);
			textMesh.scale = tempScale;
		}
		
		textMesh.text = text;
	}
	
	/// <summary>
	/// Assigning the same reference again skips Refresh; assigning null stores it, but Refresh
	/// returns early, so the old layout stays visible.
	/// </summary>
	public LevelUpReward reward { get { return _reward; } 
		set 
		{ 
			if(value == _reward) {
				return;
			}
			
			_reward = value;
			Refresh();
		}
	}
}
