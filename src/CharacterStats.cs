using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character's stats in and out of battle. The base values (data) are saved and grow with
/// level-up rewards; modifiers are multipliers (1 is normal) changed by status effects and
/// badges; colour bonuses are added per colour of the opponent. hitPoints is the current harmony,
/// between 0 and calculatedHitPoints.
/// </summary>
public class CharacterStats : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Raised after any stat changes.
	/// </summary>
	public event System.Action Changed;

	[SerializeField]
	private CharacterStatsData _data = new CharacterStatsData();

	/// <summary>
	/// Multiplier of attack; status effects and badges add to it.
	/// </summary>
	public float attackModifier = 1f;
	public float defenseModifier = 1f;
	public float luckModifier = 1f;

	/// <summary>
	/// Multiplier of the max hit points.
	/// </summary>
	public float hitPointsModifier = 1f;

	[SerializeField]
	private int _hitPoints = -1;

	private Dictionary<CharacterColor, float> _colorAttackBonuses = new Dictionary<CharacterColor, float>();
	private Dictionary<CharacterColor, float> _colorDefenseBonuses = new Dictionary<CharacterColor, float>();
	private Dictionary<CharacterColor, float> _colorLuckBonuses = new Dictionary<CharacterColor, float>();

#endregion

#region Properties

	public CharacterStatsData data
	{
		get
		{
			return _data;
		}
	}

	/// <summary>
	/// The current harmony, kept between 0 and calculatedHitPoints. It starts full.
	/// </summary>
	public int hitPoints
	{
		get
		{
			if (_hitPoints < 0)
			{
				_hitPoints = calculatedHitPoints;
			}
			return _hitPoints;
		}
		set
		{
			_hitPoints = Mathf.Clamp(value, 0, calculatedHitPoints);
			OnChanged();
		}
	}

	/// <summary>
	/// The max hit points: the base value times its modifier, at least 1.
	/// </summary>
	public int calculatedHitPoints
	{
		get
		{
			return Mathf.Max(1, Mathf.RoundToInt(_data.hitPoints * hitPointsModifier));
		}
	}

	public float hitPointsPercent
	{
		get
		{
			return (float)hitPoints / calculatedHitPoints;
		}
	}

	public bool isDead
	{
		get
		{
			return hitPoints <= 0;
		}
	}

	public int calculatedAttack
	{
		get
		{
			return Mathf.Max(0, Mathf.RoundToInt(_data.attack * attackModifier));
		}
	}

	public int calculatedDefense
	{
		get
		{
			return Mathf.Max(0, Mathf.RoundToInt(_data.defense * defenseModifier));
		}
	}

	public int calculatedLuck
	{
		get
		{
			return Mathf.Max(0, Mathf.RoundToInt(_data.luck * luckModifier));
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Takes saved base stats (a null is ignored). The current harmony is kept within the new max.
	/// </summary>
	public void SetData(CharacterStatsData data)
	{
		if (data == null)
		{
			return;
		}

		_data = data;
		if (_hitPoints > calculatedHitPoints)
		{
			_hitPoints = calculatedHitPoints;
		}
		OnChanged();
	}

	/// <summary>
	/// The base value of a stat, as level-up rewards raise it.
	/// </summary>
	public float GetBaseValueByType(CharacterStatsType type)
	{
		switch (type)
		{
			case CharacterStatsType.HitPoints:
				return _data.hitPoints;
			case CharacterStatsType.Attack:
				return _data.attack;
			case CharacterStatsType.Defense:
				return _data.defense;
			case CharacterStatsType.Luck:
				return _data.luck;
		}
		return 0f;
	}

	/// <summary>
	/// Adds to a base value. Raising the harmony also heals by the same amount.
	/// </summary>
	public void AddToBaseValue(CharacterStatsType type, int amount)
	{
		switch (type)
		{
			case CharacterStatsType.HitPoints:
				int current = hitPoints;
				_data.hitPoints += amount;
				_hitPoints = Mathf.Clamp(current + amount, 0, calculatedHitPoints);
				break;
			case CharacterStatsType.Attack:
				_data.attack += amount;
				break;
			case CharacterStatsType.Defense:
				_data.defense += amount;
				break;
			case CharacterStatsType.Luck:
				_data.luck += amount;
				break;
		}
		OnChanged();
	}

	/// <summary>
	/// Adds to a stat's modifier (0.1 is +10%; a negative value takes it away again).
	/// </summary>
	public void AddToStatModifier(CharacterStatsType type, float value)
	{
		switch (type)
		{
			case CharacterStatsType.HitPoints:
				hitPointsModifier += value;
				if (_hitPoints > calculatedHitPoints)
				{
					_hitPoints = calculatedHitPoints;
				}
				break;
			case CharacterStatsType.Attack:
				attackModifier += value;
				break;
			case CharacterStatsType.Defense:
				defenseModifier += value;
				break;
			case CharacterStatsType.Luck:
				luckModifier += value;
				break;
		}
		OnChanged();
	}

	public void AddToColorAttackBonus(CharacterColor color, float value)
	{
		AddToBonus(_colorAttackBonuses, color, value);
	}

	public void AddToColorDefenseBonus(CharacterColor color, float value)
	{
		AddToBonus(_colorDefenseBonuses, color, value);
	}

	public void AddToColorLuckBonus(CharacterColor color, float value)
	{
		AddToBonus(_colorLuckBonuses, color, value);
	}

	/// <summary>
	/// The extra attack against an opponent of that colour (0.15 is +15%).
	/// </summary>
	public float GetColorAttackBonus(CharacterColor color)
	{
		return GetBonus(_colorAttackBonuses, color);
	}

	public float GetColorDefenseBonus(CharacterColor color)
	{
		return GetBonus(_colorDefenseBonuses, color);
	}

	public float GetColorLuckBonus(CharacterColor color)
	{
		return GetBonus(_colorLuckBonuses, color);
	}

	/// <summary>
	/// Back to full harmony with normal modifiers; the base values and colour bonuses (which
	/// badges hold) stay.
	/// </summary>
	public void Reset()
	{
		attackModifier = 1f;
		defenseModifier = 1f;
		luckModifier = 1f;
		hitPointsModifier = 1f;
		_hitPoints = calculatedHitPoints;
		OnChanged();
	}

	private void AddToBonus(Dictionary<CharacterColor, float> bonuses, CharacterColor color, float value)
	{
		bonuses[color] = GetBonus(bonuses, color) + value;
		OnChanged();
	}

	private float GetBonus(Dictionary<CharacterColor, float> bonuses, CharacterColor color)
	{
		float value;
		return bonuses.TryGetValue(color, out value) ? value : 0f;
	}

	private void OnChanged()
	{
		if (Changed != null)
		{
			Changed();
		}
	}

#endregion

}
