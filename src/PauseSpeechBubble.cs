/*
 * Shows a badge's localized name, its description and which of three characters can equip it. It
 * starts hidden and plays its intro each time it is activated.
 */
using UnityEngine;

public class PauseSpeechBubble : MonoBehaviour {
	public tk2dTextMesh titleText;
	public tk2dTextMesh descriptionText;

	public tk2dSprite garnetHead;
	public tk2dSprite pearlHead;
	public tk2dSprite amethystHead;

	public Animator animator;

	private void Awake () {
		gameObject.SetActive(false);
	}

	private void OnEnable () {
		animator.Play("Intro");
	}

	public void DisplayBadgeInfo (Badge badge) {
		// A null badge hides the bubble instead of showing empty text.
		if (badge == null) {
			gameObject.SetActive(false);
			return;
		}

		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		// A localization key wins; without one the raw name is upper-cased, while the raw
		// description below is used as it is.
		if (!string.IsNullOrEmpty(badge.itemNameKey)) {
			titleText.text = Language.Get(badge.itemNameKey, "ITEMS,ABILITIES,ACHIEVEMENTS");
		}
		else {
			titleText.text = badge.itemName.ToUpper();
		}

		if (!string.IsNullOrEmpty(badge.descriptionKey)) {
			descriptionText.text = Language.Get(badge.descriptionKey, "ITEMS,ABILITIES,ACHIEVEMENTS");
		}
		else {
			descriptionText.text = badge.description;
		}

		// Each head is white when that character is in the badge's equip list, black otherwise.
		garnetHead.color = badge.canBeEquippedBy.Contains(Character.Garnet) ? Color.white : Color.black;
		pearlHead.color = badge.canBeEquippedBy.Contains(Character.Pearl) ? Color.white : Color.black;
		amethystHead.color = badge.canBeEquippedBy.Contains(Character.Amethyst) ? Color.white : Color.black;
	}
}
