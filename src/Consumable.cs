using UnityEngine;

/// <summary>
/// An item that is used up, from the backpack in battle or while exploring. It is an action
/// like an ability, with the item's name, sprite and effect.
/// </summary>
[System.Serializable]
public class Consumable : Item, IAction
{

#region Fields

	/// <summary>
	/// A consumable used on pick-up plays its effect at once and never reaches the inventory.
	/// </summary>
	public bool useOnPickUp;

	[SerializeField]
	protected int _starCost;

	[SerializeField]
	protected string _useDescription = string.Empty;
	[SerializeField]
	protected string _useDescriptionKey = string.Empty;

	[SerializeField]
	protected string _selectorPath = string.Empty;

	[SerializeField]
	protected bool _canUseInBattle = true;

	[SerializeField]
	protected bool _canUseInExplore;

	[SerializeField]
	protected TargetCount _targetCount;
	[SerializeField]
	protected TargetType _targetType;

#endregion

#region Properties

	public int starCost
	{
		get
		{
			return _starCost;
		}
	}

	public string iconSpriteName
	{
		get
		{
			return spriteName;
		}
	}

	public string actionName
	{
		get
		{
			return itemName;
		}
	}

	public string actionNameKey
	{
		get
		{
			return itemNameKey;
		}
	}

	public string useDescription
	{
		get
		{
			return _useDescription;
		}
	}

	public string useDescriptionKey
	{
		get
		{
			return _useDescriptionKey;
		}
	}

	public string selectorPath
	{
		get
		{
			return _selectorPath;
		}
	}

	public bool canUseInBattle
	{
		get
		{
			return _canUseInBattle;
		}
	}

	public bool canUseInExplore
	{
		get
		{
			return _canUseInExplore;
		}
	}

	public TargetCount targetCount
	{
		get
		{
			return _targetCount;
		}
	}

	public TargetType targetType
	{
		get
		{
			return _targetType;
		}
	}

#endregion

}
