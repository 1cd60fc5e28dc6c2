using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Per-fighter state flags, serialized so they can be set in the inspector.
/// </summary>
[Serializable]
public class BattleCharacterProperties
{
	public bool isFlying = false;
	public bool isUnderground = false;
	public bool isInvincible = false;
	public bool isStealthed = false;
	public bool isParalyzed = false;
	public bool isTargetable = true;
	public bool isKnockedOut = false;
	public bool isFallen = false;
	public bool isElite = false;
	public bool showHealth = true;
	public bool canBlock = true;
}

/// <summary>
/// One list per event. A sound may be picked from each.
/// </summary>
[Serializable]
public class BattleCharacterSounds
{
	public List<AudioClip> activateSounds = new List<AudioClip>();
	public List<AudioClip> deactivateSounds = new List<AudioClip>();
	public List<AudioClip> blockSounds = new List<AudioClip>();
	public List<AudioClip> hurtSounds = new List<AudioClip>();
	public List<AudioClip> lowHealthSounds = new List<AudioClip>();
	public List<AudioClip> healedSounds = new List<AudioClip>();
	public List<AudioClip> deathSounds = new List<AudioClip>();
}

[Serializable]
public class BattleCharacterEffects
{
	public GameObject hitParticlePrefab;
	public GameObject deathParticlePrefab;
}

[Serializable]
public class BattleCharacterAnimations
{
	public string idle = "idle";
	public string idleBattle = "idle_battle";
	/// <summary>
	/// The paralyzed variants default to the same clip names as the normal ones.
	/// </summary>
	public string idleBattleParalyzed = "idle_battle";
	public string idleHurt = "idle_hurt";
	public string hit = "hit";
	public string hitParalyzed = "hit";
	public string activate = "activate";
	public string deactivate = "deactivate";
	public string death = "death";
}

/// <summary>
/// Tint color pair and duration, 0.75 seconds by default. tween starts null; the constructor sets
/// only the colors and time.
/// </summary>
public class TintTween
{
	public Color from;
	public Color to;
	public float time = 0.75f;
	
	public Tweener tween;
	
	public TintTween(Color newFrom, Color newTo, float newTime = 0.75f)
	{
		from = newFrom;
		to = newTo;
		time = newTime;
	} //end init
} //end TintTween
