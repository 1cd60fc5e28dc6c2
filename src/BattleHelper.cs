using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle's sums and drops. Damage is the attack (with its bonus against the target's colour)
/// times the action's modifier, less the target's defense (with its bonus against the attacker's
/// colour), at least 1 when the modifier is above 0. A lucky (critical) hit, rolled on the
/// attacker's luck, deals half as much again.
/// </summary>
public static class BattleHelper
{

#region Fields

	/// <summary>
	/// Damage numbers are shown over the characters while set.
	/// </summary>
	public static bool showDamagePoints = true;

	/// <summary>
	/// Heal numbers are shown over the characters while set.
	/// </summary>
	public static bool showHealPoints = true;

	/// <summary>
	/// Lucky hits can happen while set (the tutorials clear it).
	/// </summary>
	public static bool useCriticalDamage = true;

	/// <summary>
	/// A lucky hit deals this much times the damage.
	/// </summary>
	public const float CRITICAL_MULTIPLIER = 1.5f;

	/// <summary>
	/// The chance in percent of a lucky hit with no luck; each point of luck adds one.
	/// </summary>
	public const float BASE_CRITICAL_CHANCE = 5f;

#endregion

#region Custom Methods

	/// <summary>
	/// The damage one attacker deals to the target with the action's modifier.
	/// </summary>
	public static DamageResult CalculateDamage(BattleCharacter caster, BattleCharacter target, float damageModifier)
	{
		return CalculateDamage(new List<BattleCharacter> { caster }, target, damageModifier);
	}

	/// <summary>
	/// The damage of a team attack: the attackers' attacks are added up, and the luckiest one
	/// rolls for a lucky hit.
	/// </summary>
	public static DamageResult CalculateDamage(List<BattleCharacter> casters, BattleCharacter target, float damageModifier)
	{
		if (damageModifier <= 0f || target == null)
		{
			return new DamageResult(0);
		}

		float attack = 0f;
		float critChance = 0f;
		CharacterColor targetColor = target.color;
		for (int i = 0; i < casters.Count; i++)
		{
			BattleCharacter caster = casters[i];
			if (caster == null)
			{
				continue;
			}
			attack += caster.stats.calculatedAttack * (1f + caster.stats.GetColorAttackBonus(targetColor));
			critChance = Mathf.Max(critChance, GetCriticalChance(caster, targetColor));
		}

		float defense = 0f;
		for (int i = 0; i < casters.Count; i++)
		{
			if (casters[i] != null)
			{
				defense = Mathf.Max(defense, target.stats.calculatedDefense * (1f + target.stats.GetColorDefenseBonus(casters[i].color)));
			}
		}
		if (casters.Count == 0)
		{
			defense = target.stats.calculatedDefense;
		}

		int amount = Mathf.Max(1, Mathf.RoundToInt(attack * damageModifier - defense));
		bool isCritical = useCriticalDamage && Random.Range(0f, 100f) < critChance;
		if (isCritical)
		{
			amount = Mathf.CeilToInt(amount * CRITICAL_MULTIPLIER);
		}
		return new DamageResult(amount, isCritical);
	}

	/// <summary>
	/// The attacker's chance in percent of a lucky hit on a target of that colour.
	/// </summary>
	public static float GetCriticalChance(BattleCharacter caster, CharacterColor targetColor)
	{
		CharacterStats stats = caster.stats;
		return (BASE_CRITICAL_CHANCE + stats.data.luck) * stats.luckModifier * (1f + stats.GetColorLuckBonus(targetColor));
	}

	/// <summary>
	/// The middle of the characters' centres.
	/// </summary>
	public static Vector3 GetAveragePosition(List<BattleCharacter> characters)
	{
		Vector3 position = Vector3.zero;
		int count = characters.Count;
		if (count == 0)
		{
			return position;
		}
		for (int i = 0; i < count; i++)
		{
			position += characters[i].center;
		}
		return position / count;
	}

	/// <summary>
	/// Drops the item of that id from the character (see the Item overload).
	/// </summary>
	public static void DropItem(int uid, int quantity, BattleCharacter from)
	{
		Item item = ItemDatabase.instance != null ? ItemDatabase.instance.GetItemById(uid) : null;
		if (item == null)
		{
			Debug.LogWarning("BattleHelper.DropItem: no item " + uid);
			return;
		}
		DropItem(item, quantity, from);
	}

	/// <summary>
	/// Throws quantity pooled drops of the item out of the character, to either side at random;
	/// the player collects them by tapping, or they are collected when the battle ends. With no
	/// character they drop from the leader.
	/// </summary>
	public static void DropItem(Item item, int quantity, BattleCharacter from)
	{
		if (from == null && GameController.instance != null && GameController.instance.leader != null)
		{
			from = GameController.instance.leader.battleChar;
		}

		for (int i = 0; i < quantity; i++)
		{
			LootDrop drop = ObjectPool.instance.GetObjectByComponent<LootDrop>("ItemDrop");
			if (drop == null)
			{
				Debug.LogWarning("BattleHelper.DropItem: no ItemDrop in the pool");
				return;
			}

			Vector3 dropCenter = from != null ? new Vector3(from.center.x, from.transform.position.y, 0f) : Vector3.zero;

			// From 72 to 180 degrees, or (every other drop) from 180 to 288.
			float angle = Random.Range(Mathf.PI * 0.4f, Mathf.PI);
			if (i % 2 == 1)
			{
				angle += 108f * Mathf.Deg2Rad;
			}
			float speed = Random.Range(10f, 60f);

			if (from != null && from.animator != null && drop.sortable != null)
			{
				drop.sortable.SetSortingOrder(from.animator.sortingOrder);
			}
			drop.item = item;
			drop.Drop(dropCenter, angle, speed);
			Debug.Log("Dropped " + item.itemName);
		}
	}

#endregion

}
