using UnityEngine;

/// <summary>
/// The hit point bar over an enemy: it follows the enemy's stats, sits over its top, and its
/// backing shows the type (normal, yellow for strong enemies, boss for elites).
/// </summary>
public class EnemyHealthBar : MonoBehaviour
{

#region Fields

	public BattleCharacter battleCharacter;
	public HealthBar healthBar;
	public tk2dSprite backing;
	public Vector3 offset = new Vector3(0f, 6f, 0f);

	public string normalSpriteName = "gui_enemyhealth_normal";
	public string yellowSpriteName = "gui_enemyhealth_yellow";
	public string bossSpriteName = "gui_enemyhealth_boss";

	private CharacterStats _stats;

#endregion

#region Custom Methods

	void Awake()
	{
		if (battleCharacter == null)
		{
			battleCharacter = GetComponentInParent<BattleCharacter>();
		}
		if (healthBar == null)
		{
			healthBar = GetComponentInChildren<HealthBar>();
		}
	}

	void OnEnable()
	{
		if (battleCharacter != null && battleCharacter.stats != null)
		{
			_stats = battleCharacter.stats;
			_stats.Changed += Refresh;
		}
		Refresh();
	}

	void OnDisable()
	{
		if (_stats != null)
		{
			_stats.Changed -= Refresh;
			_stats = null;
		}
	}

	/// <summary>
	/// Shows the type's backing.
	/// </summary>
	public void SetType(EnemyHealthBarType newType)
	{
		if (backing != null)
		{
			backing.SetSprite(newType == EnemyHealthBarType.Boss ? bossSpriteName : newType == EnemyHealthBarType.Yellow ? yellowSpriteName : normalSpriteName);
		}
	}

	/// <summary>
	/// Places the bar over the enemy's top.
	/// </summary>
	public void RefreshPosition()
	{
		if (battleCharacter != null)
		{
			transform.position = battleCharacter.top + offset;
		}
	}

	/// <summary>
	/// Shows the enemy's share of hit points (hidden when the enemy hides its health).
	/// </summary>
	public void Refresh()
	{
		if (battleCharacter == null || healthBar == null || battleCharacter.stats == null)
		{
			return;
		}
		healthBar.percent = battleCharacter.stats.hitPointsPercent;
		if (!battleCharacter.properties.showHealth && healthBar.isEnabled)
		{
			healthBar.isEnabled = false;
		}
	}

#endregion

}
