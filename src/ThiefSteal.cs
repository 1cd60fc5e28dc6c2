using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The thief's steal: it takes one of the party's consumables, picked at random, to drop when it is
/// beaten, and fades out. With nothing to take it still fades out. It comes back on its next turn.
/// </summary>
public class ThiefSteal : ActionEffect
{
	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		ThiefBC thief = _caster as ThiefBC;
		PlayerInventory inventory = PlayerGameState.instance.activeInventory;
		List<Item> items = inventory.consumablesSorted;
		if (items.Count > 0)
		{
			Item item = items[Random.Range(0, items.Count)];
			inventory.RemoveItem(item);
			thief.AddItem(item);
		}

		thief.PlayStealthActivate();
		yield return StartCoroutine(thief.WaitForCurrentSequence());
	}
}
