/*
 * Fills one reward slot with an item's sprite, name and count.
 */
using UnityEngine;

public class TreasureChestItem : MonoBehaviour {
	public tk2dTextMesh itemNameText;
	public tk2dTextMesh itemCountText;
	public tk2dSprite itemSprite;

	private Vector3 itemNamePosition;

	/// <summary>
	/// Stores the original name position so later calls can put it back.
	/// </summary>
	private void Awake () {
		itemNamePosition = itemNameText.transform.localPosition;
	}

	public void SetItem(Item item, int count, bool showName = true) {
		// The raw name is set first and replaced by the upper-cased localized name when the item
		// has a key.
		itemNameText.text = item.itemName;
		
		if( string.IsNullOrEmpty(item.itemNameKey) == false ) {
			itemNameText.text = Language.Get(item.itemNameKey, "ITEMS,ABILITIES,ACHIEVEMENTS").ToUpper();
		}

		itemSprite.SetSprite(item.spriteName);
		itemNameText.gameObject.SetActive(showName);

		// A count of 3 shows "x3" with the name in its original place. A count of 0 or 1 hides the
		// count and moves the name to the count's position, 5 units higher.
		if (count > 1) {
			itemCountText.text = "x" + count.ToString();
			itemCountText.gameObject.SetActive(true);
			itemNameText.transform.localPosition = itemNamePosition;
		}
		else {
			itemCountText.gameObject.SetActive(false);
			itemNameText.transform.localPosition = itemCountText.transform.localPosition + new Vector3(0, 5, 0); ;
		}
	}
}
