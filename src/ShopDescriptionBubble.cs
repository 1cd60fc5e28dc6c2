using UnityEngine;

using System.Collections;

public class ShopDescriptionBubble : MonoBehaviour
{
	public float maxWidth = 150f;
	public float maxDescWidth = 180f;
	
	public Animation animator;
	
	public tk2dUIItem buyButton;
	public tk2dTextMesh costText;

	// item info crap
	public tk2dSprite itemSprite;
	public tk2dTextMesh itemNameTextMesh;
	public tk2dTextMesh itemDescTextMesh;

	
	private ShopItemDisplay _shopItemDisplay;

	private bool _isShowing;

	public void Show(ShopItemDisplay shopItemDisplay)
	{
		_shopItemDisplay = shopItemDisplay;

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		// A pending hide or show is dropped, so it can neither hide this item nor fill in its own.
		StopAllCoroutines();
		StartCoroutine(ShowEnumerator());
	}

	/// <summary>
	/// If the bubble is already up, the outro plays and finishes before the new item is filled in.
	/// </summary>
	private IEnumerator ShowEnumerator()
	{
		if (_isShowing)
		{
			animator.Play("storeidol_description_outro");
			while (animator.isPlaying)
			{
				yield return null;
			}
			_isShowing = false;
		}


		// item name
		itemNameTextMesh.scale = Vector3.one;
		 
		itemNameTextMesh.text = Language.Get(shopItemDisplay.shopItem.item.itemNameKey, "ITEMS,ABILITIES,ACHIEVEMENTS").ToUpper();
		Bounds bounds = itemNameTextMesh.GetEstimatedMeshBoundsForString(itemNameTextMesh.text);

		// A name wider than maxWidth is squeezed on x only; e.g. 200 wide with a max of 150 gives
		// x scale 0.75, and the width is then treated as 150 for centering.
		if (bounds.size.x > maxWidth)
		{
			Vector3 newScale = itemNameTextMesh.scale;
			newScale.x *= maxWidth / bounds.size.x;
			itemNameTextMesh.scale = newScale;

			Vector3 newSize = bounds.size;
			newSize.x = maxWidth;
			bounds.size = newSize;
		}

		Vector3 newPosition = itemNameTextMesh.transform.localPosition;
		// Places the name's left edge half its width left of the centre.
		newPosition.x = (bounds.size.x * -0.5f) + 7; // 0 set to 7 to compensate for larger right padding in continue sprite
		itemNameTextMesh.transform.localPosition = newPosition;

		// item sprite
		itemSprite.SetSprite(shopItemDisplay.shopItem.item.spriteName);
		newPosition = itemSprite.transform.localPosition;
		// The icon sits 12 units left of where the name starts.
		newPosition.x = itemNameTextMesh.transform.localPosition.x - 12f;
		itemSprite.transform.localPosition = newPosition;

		// item description
		itemDescTextMesh.scale = new Vector3(0.8f, 0.8f, 1.0f);
		Debug.Log("shopDescriptionKey "+shopItemDisplay.shopItem.item.shopDescriptionKey);
		itemDescTextMesh.text = Language.Get(shopItemDisplay.shopItem.item.shopDescriptionKey, "ITEMS,ABILITIES,ACHIEVEMENTS").ToUpper();
		bounds = itemDescTextMesh.GetEstimatedMeshBoundsForString(itemDescTextMesh.text);

		// The description is squeezed but not re-centred.
		if (bounds.size.x > maxDescWidth)
		{
			Vector3 newScale = itemDescTextMesh.scale;
			newScale.x *= maxDescWidth / bounds.size.x;
			itemDescTextMesh.scale = newScale;
		}

		costText.text = shopItemDisplay.shopItem.cost.ToString();

		
		gameObject.SetActive(true);
		animator.Play("storeidol_description_intro");
		_isShowing = true;
		buyButton.enabled = true;
	}

	public void Hide()
	{
		// Does nothing when not showing; otherwise the buy button is disabled, the display is
		// cleared at once, before the outro finishes, and a show still waiting is dropped.
		if (_isShowing)
		{
			buyButton.enabled = false;
			_shopItemDisplay = null;
			StopAllCoroutines();
			StartCoroutine(HideEnumerator());
		}
	}

	private IEnumerator HideEnumerator()
	{
		animator.Play("storeidol_description_outro");
		while(animator.isPlaying)
		{
			yield return null;
		}
		gameObject.SetActive(false);
		_isShowing = false;
	}

	public ShopItemDisplay shopItemDisplay
	{
		get
		{
			return _shopItemDisplay;
		}
	}
}
