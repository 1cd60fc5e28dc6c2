/*
 * Defines ability data assets. An Ability is a ScriptableObject whose serialized fields are
 * exposed read-only through properties that satisfy IAction, plus a list of AbilityUpgrade records
 * that hold per-level bonuses and localized text. The only computed value is the star cost, which
 * applies a discount shared by every ability.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain serializable data for one upgrade level, edited inside an Ability's abilityUpgrades list.
/// </summary>
[System.Serializable]
public class AbilityUpgrade {
	public int starCostDiscount;
	public float damageBonus;
	public int durationBonus;

	public int upgradeLevel = 1;

	public string name = string.Empty;
	public string nameKey = string.Empty;
	public string description = string.Empty;
	public string descriptionKey = string.Empty;
}

[System.Serializable]
public class Ability : ScriptableObject, IAction {
	/// <summary>
	/// Static, so one value affects every ability at once; it is added to the base cost, so a
	/// negative value lowers costs.
	/// </summary>
	public static int starCostDiscount = 0;

	/// <summary>
	/// Hides UnityEngine.Object.name; actionName returns this serialized field, not the asset's
	/// object name.
	/// </summary>
	public new string name;
	public string description;

	public string nameKey = string.Empty;
	public string descriptionKey = string.Empty;

	public string spriteName;
	public string levelUpSpriteName;

	[SerializeField]
	protected int _starCost;

	public List<AbilityUpgrade> abilityUpgrades = new List<AbilityUpgrade>();

	[SerializeField]
	protected string _useDescription;
	[SerializeField]
	protected string _useDescriptionKey;

	[SerializeField]
	protected string _selectorPath = string.Empty;

	[SerializeField]
	protected bool _canUseInBattle;

	[SerializeField]
	protected bool _canUseInExplore;

	[SerializeField]
	protected int _numUsesPerBattle = -1;

	[SerializeField]
	protected TargetCount _targetCount;
	[SerializeField]
	protected TargetType _targetType;
	/// <summary>
	/// Serialized but hidden in the inspector; the property below is the only member here that can
	/// change it at runtime.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private TargetPositionNew _targetPositionNew = TargetPositionNew.Surface;
	[SerializeField]
	protected TargetDistance _targetDistance;

	[SerializeField]
	protected ActionEffect _effect;

	public int starCost {
		get {
			// Clamped so a large discount cannot push the cost below zero: a base of 3 with a
			// discount of -5 gives 0, while a discount of -1 gives 2.
			return Mathf.Max(0, _starCost + starCostDiscount);
		}
	}

	public string iconSpriteName {
		get {
			return spriteName;
		}
	}

	public string actionName {
		get {
			return name;
		}
	}

	public string actionNameKey {
		get {
			return nameKey;
		}
	}

	public string useDescription {
		get {
			return _useDescription;
		}
	}

	public string useDescriptionKey {
		get {
			return _useDescriptionKey;
		}
	}

	public string selectorPath {
		get {
			return _selectorPath;
		}
	}

	public bool canUseInBattle {
		get {
			return _canUseInBattle;
		}
	}

	public bool canUseInExplore {
		get {
			return _canUseInExplore;
		}
	}

	public int numUsesPerBattle {
		get {
			return _numUsesPerBattle;
		}
	}

	public TargetCount targetCount {
		get {
			return _targetCount;
		}
	}

	public TargetType targetType {
		get {
			return _targetType;
		}
	}

	public TargetPositionNew targetPositionNew {
		get {
			return _targetPositionNew;
		}
		set {
			_targetPositionNew = value;
		}
	}

	public TargetDistance targetDistance {
		get {
			return _targetDistance;
		}
	}

	public ActionEffect effect {
		get {
			return _effect;
		}
	}
}
