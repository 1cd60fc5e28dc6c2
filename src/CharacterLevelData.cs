/*
 * Serializable progression record for one character: XP, level, last rewarded level, four bonus
 * tiers, and integer lists of queued and granted rewards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterLevelData
{
	public int xp = 0;
	public int level = 1;
	public int lastRewardLevel = 1;
	
	public int harmonyBonusTier = 0;
	
	public int attackBonusTier = 0;
	public int defenseBonusTier = 0;
	public int luckBonusTier = 0;
	
	public List<int> queuedRewards = new List<int>();
	public List<int> rewards = new List<int>();
}
