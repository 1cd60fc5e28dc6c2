/*
 * Shows one shop offer in a slot with its sprite, bundle count and cost. Refresh computes the
 * cost, writes it into the ShopItem, and hides the whole slot when there is no item.
 */
using UnityEngine;


public class ShopItemDisplay : MonoBehaviour
{
	public tk2dSprite itemSprite;
	public tk2dTextMesh countTextMesh;
	public Transform costHolder;
	public tk2dTextMesh costTextMesh;
	public tk2dSprite lightBitSprite;
	public InputDisabler inputDisabler;
	public tk2dUIItem uiItem;

	[SerializeField, HideInInspector]
	private ShopItem _shopItem;

	private void Awake()
	{
		countTextMesh.gameObject.SetActive(false);
		costHolder.gameObject.SetActive(false);
		Refresh();
	}

	public void Refresh()
	{
		// An empty offer deactivates this GameObject, which is how empty slots disappear.
		if(_shopItem == null || _shopItem.item == null)
		{
			gameObject.SetActive(false);	
		}
		else
		{
		// cal n round up
			_shopItem.cost = Mathf.CeilToInt(_shopItem.item.price * _shopItem.count * ((100-_shopItem.bundleDiscount)/100.0f));
			// Cost rounds up after the percent discount: price 10, count 3, discount 15 gives 30 ×
			// 0.85 = 25.5, stored as 26.
			gameObject.SetActive(true);
			
			
			
			itemSprite.SetSprite(_shopItem.item.spriteName);

			// "x3" style text appears only for bundles of more than one.
			if(_shopItem.count > 1)
			{
				countTextMesh.gameObject.SetActive(true);
				countTextMesh.text = "x" + _shopItem.count;
			}
			else
			{
				countTextMesh.gameObject.SetActive(false);
			}
			costTextMesh.text = _shopItem.cost.ToString();
		}
	}

	public ShopItem shopItem
	{
		get
		{
			return _shopItem;
		}
		set
		{
			// Assigning the same offer again skips Refresh.
			if (value == _shopItem)
			{
				return;
			}

			_shopItem = value;
			Refresh();
		}
	}
}
