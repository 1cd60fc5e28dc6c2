using UnityEngine;

/// <summary>
/// A status on a battle character (attack up, paralyzed, ...), added as a component by
/// BattleCharacter.AddStatusEffect. Apply changes the character when it starts and Remove undoes
/// it when it ends: after its number of rounds (counted at each round's end; -1 lasts the whole
/// battle), when cured, or when the character is reset. Its icon shows over the character.
/// </summary>
public class StatusEffect : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The pooled object type of the status icons.
	/// </summary>
	public const string ICON_TYPE = "StatusIcon";

	/// <summary>
	/// Raised when the icon changes.
	/// </summary>
	public event System.Action<StatusEffect> IconUpdated;

	/// <summary>
	/// Raised with the rounds left when the status is given again.
	/// </summary>
	public event System.Action<int> RoundsUpdated;

	protected BattleCharacter _target;
	protected int _numRounds = -1;
	protected string _iconSpriteName = string.Empty;
	protected StatusIconSprite _icon;
	protected BattleController _battleController;
	protected bool _isActive;

	private CharacterStatsType _statType;
	private float _statChange;

#endregion

#region Properties

	/// <summary>
	/// A buff helps its character; a debuff harms it (and cures remove it).
	/// </summary>
	public virtual StatusEffectType type
	{
		get
		{
			return StatusEffectType.Buff;
		}
	}

	/// <summary>
	/// The icon used when none is given.
	/// </summary>
	protected virtual string defaultIconSpriteName
	{
		get
		{
			return string.Empty;
		}
	}

	public string iconSpriteName
	{
		get
		{
			return _iconSpriteName;
		}
	}

	/// <summary>
	/// True on a party member (a character with a PlayerCharacter).
	/// </summary>
	protected bool isPlayer
	{
		get
		{
			return _target != null && _target.GetComponent<PlayerCharacter>() != null;
		}
	}

	public bool isActive
	{
		get
		{
			return _isActive;
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Starts the status on the character for the rounds, with the icon (the default when empty).
	/// </summary>
	public virtual void Init(BattleCharacter target, int numRounds, string iconSprite)
	{
		_target = target;
		_numRounds = numRounds;
		_iconSpriteName = string.IsNullOrEmpty(iconSprite) ? defaultIconSpriteName : iconSprite;
		_isActive = true;

		_battleController = BattleController.instance;
		if (_battleController != null)
		{
			_battleController.RoundEnded += HandleRoundEnded;
		}

		Apply();
		ShowIcon();
		Debug.Log(_target.name + " gets " + GetType().Name + (numRounds > 0 ? " for " + numRounds + " rounds" : string.Empty));
	}

	/// <summary>
	/// The status is given again: it lasts the longer of what is left and the new rounds.
	/// </summary>
	public virtual void AddRounds(int numRounds)
	{
		if (_numRounds < 0 || numRounds < 0)
		{
			_numRounds = -1;
		}
		else
		{
			_numRounds = Mathf.Max(_numRounds, numRounds);
		}
		if (RoundsUpdated != null)
		{
			RoundsUpdated(_numRounds);
		}
	}

	/// <summary>
	/// Ends the status: undoes it, takes its icon away and removes the component.
	/// </summary>
	public virtual void End()
	{
		if (!_isActive)
		{
			return;
		}
		_isActive = false;

		if (_battleController != null)
		{
			_battleController.RoundEnded -= HandleRoundEnded;
			_battleController = null;
		}

		Remove();
		HideIcon();
		if (_target != null)
		{
			_target.OnStatusEffectEnded(this);
			Debug.Log(_target.name + " loses " + GetType().Name);
		}
		Destroy(this);
	}

	/// <summary>
	/// Changes the character as the status starts.
	/// </summary>
	protected virtual void Apply()
	{
	}

	/// <summary>
	/// Undoes Apply as the status ends.
	/// </summary>
	protected virtual void Remove()
	{
	}

	/// <summary>
	/// Adds to one of the character's stat modifiers (0.25 is +25%), undone by RestoreStat.
	/// </summary>
	protected void ChangeStat(CharacterStatsType statType, float value)
	{
		_statType = statType;
		_statChange += value;
		_target.stats.AddToStatModifier(statType, value);
	}

	/// <summary>
	/// Takes back what ChangeStat added.
	/// </summary>
	protected void RestoreStat()
	{
		if (_statChange != 0f && _target != null)
		{
			_target.stats.AddToStatModifier(_statType, -_statChange);
		}
		_statChange = 0f;
	}

	/// <summary>
	/// Counts a round down; the status ends when none are left.
	/// </summary>
	protected virtual void HandleRoundEnded()
	{
		if (_numRounds < 0)
		{
			return;
		}
		_numRounds--;
		if (_numRounds <= 0)
		{
			End();
		}
	}

	/// <summary>
	/// Changes the icon.
	/// </summary>
	protected void SetIcon(string spriteName)
	{
		_iconSpriteName = spriteName;
		if (IconUpdated != null)
		{
			IconUpdated(this);
		}
	}

	private void ShowIcon()
	{
		if (_target.statusIcons == null || string.IsNullOrEmpty(_iconSpriteName) || ObjectPool.instance == null)
		{
			return;
		}
		_icon = ObjectPool.instance.GetObjectByComponent<StatusIconSprite>(ICON_TYPE, true);
		if (_icon == null)
		{
			return;
		}
		_icon.transform.parent = _target.statusIcons;
		_icon.Init(this);
		_target.ArrangeStatusIcons();
	}

	private void HideIcon()
	{
		if (_icon == null)
		{
			return;
		}
		_icon.Init();
		ObjectPool.PoolObject2(_icon.gameObject, false);
		_icon = null;
		if (_target != null)
		{
			_target.ArrangeStatusIcons();
		}
	}

	void OnDestroy()
	{
		if (_battleController != null)
		{
			_battleController.RoundEnded -= HandleRoundEnded;
		}
	}

#endregion

}
