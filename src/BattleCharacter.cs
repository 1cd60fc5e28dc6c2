using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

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

/// <summary>
/// A fighter: a party member or an enemy. It holds the stats, state flags, sounds and animations,
/// takes damage and healing, carries status effects and abilities, and plays its sequences (hit,
/// heal, death, activate, ...) one at a time: starting one stops the one before, whose finish
/// step then runs. Sequences run on the battle controller so that they outlive a hidden object.
/// </summary>
public class BattleCharacter : MonoBehaviour
{

#region Fields

	/// <summary>
	/// The step that tidies up after a sequence, run when it is stopped with finish set.
	/// </summary>
	public delegate void FinishSequence();

	/// <summary>
	/// Share of hit points at or below which the character idles hurt.
	/// </summary>
	public const float LOW_HEALTH_PERCENT = 0.25f;

	public CharacterStats stats;
	public Sortable sortable;
	public BattleCharacterProperties properties = new BattleCharacterProperties();
	public BattleCharacterSounds sounds = new BattleCharacterSounds();
	public BattleCharacterEffects effects = new BattleCharacterEffects();
	public BattleCharacterAnimations animations = new BattleCharacterAnimations();
	public AEAnimationControllerTk2d animator;
	public CharacterDirection direction;
	public MovementControls movement;
	public CharacterLevel level;
	public CharacterBadges badges;
	public EnemyHealthBar healthBar;
	public LootDropper lootDropper;
	public ThreatMeter threatMeter;
	public tk2dUIItem uiItem;

	/// <summary>
	/// Where attackers stand to hit it; 30 units in front of it when not set.
	/// </summary>
	public Transform frontPositionTransform;

	/// <summary>
	/// The parent of the status effect icons.
	/// </summary>
	public Transform statusIcons;

	public List<Ability> abilities = new List<Ability>();

	/// <summary>
	/// The XP the party shares when it beats this enemy.
	/// </summary>
	public int xpReward;

	public CharacterColor color;

	/// <summary>
	/// Its name in the battle's look-ups; the object's name when empty.
	/// </summary>
	public string characterName = string.Empty;

	/// <summary>
	/// The share of this attacker's damage that a block takes away.
	/// </summary>
	public float blockDamageReduction = 0.5f;

	/// <summary>
	/// While set, the Play* calls start no sequence (a scripted scene is driving it).
	/// </summary>
	public bool ignoreSequences;

	/// <summary>
	/// Set while the character fights (between activate and deactivate); it then idles in its
	/// battle pose.
	/// </summary>
	public bool inBattle;

	/// <summary>
	/// The top of the character, as an offset from its position.
	/// </summary>
	protected Vector3 _top;

	protected IEnumerator curSequence;
	protected FinishSequence finishSequence;
	protected IEnumerator flashHitEnumerator;

	protected bool _isMarkedDead;
	private List<StatusEffect> _statusEffects = new List<StatusEffect>();
	private Dictionary<StatusEffectType, int> _typeResistances = new Dictionary<StatusEffectType, int>();
	private Dictionary<System.Type, int> _effectResistances = new Dictionary<System.Type, int>();
	private Dictionary<string, int> _abilityUpgradeLevels = new Dictionary<string, int>();

	/// <summary>
	/// Raised with the damage taken and whether it was blocked.
	/// </summary>
	public event System.Action<int, bool> DamageDealt;

	/// <summary>
	/// Raised with the damage taken, whether it was blocked, the attackers and their action.
	/// </summary>
	public event System.Action<int, bool, List<BattleCharacter>, IAction> DamageDealtFrom;

	/// <summary>
	/// Raised on an attacker with the damage it dealt and whether it was a lucky hit.
	/// </summary>
	public event System.Action<int, bool> DealDamage;

	/// <summary>
	/// Raised on an attacker with the damage it dealt, whether it was lucky, and the one hit.
	/// </summary>
	public event System.Action<int, bool, BattleCharacter> DealDamageTo;

	/// <summary>
	/// Raised when the character is marked dead, before its death plays.
	/// </summary>
	public event System.Action<BattleCharacter> Death;

	/// <summary>
	/// Raised when the death sequence has ended.
	/// </summary>
	public event System.Action<BattleCharacter> DeathComplete;

	public event System.Action<Ability> AbilityAdded;

	private List<Ability> _ownAbilities;
	private string _ownIdle;
	private string _ownIdleHurt;
	private string _ownHit;

#endregion

#region Properties

	/// <summary>
	/// The middle of the character's bounds.
	/// </summary>
	public virtual Vector3 center
	{
		get
		{
			return bounds.center;
		}
	}

	/// <summary>
	/// The character's box in the world: its animator's 2D collider, or a 30 by 40 box standing on
	/// its position.
	/// </summary>
	public virtual Bounds bounds
	{
		get
		{
			Collider2D box = animator != null ? animator.collider2D : null;
			if (box == null)
			{
				box = collider2D;
			}
			if (box != null)
			{
				return box.bounds;
			}
			return new Bounds(transform.position + new Vector3(0f, 20f, 0f), new Vector3(30f, 40f, 0f));
		}
	}

	/// <summary>
	/// The top of the character (where cursors and health bars go).
	/// </summary>
	public Vector3 top
	{
		get
		{
			return transform.position + _top;
		}
	}

	/// <summary>
	/// Where an attacker stands to hit it.
	/// </summary>
	public Vector3 frontPosition
	{
		get
		{
			if (frontPositionTransform != null)
			{
				return frontPositionTransform.position;
			}
			Vector3 facing = direction != null ? direction.directionVector : Vector3.right;
			return transform.position + new Vector3(facing.x * 30f, 0f, 0f);
		}
	}

	/// <summary>
	/// Whether it can be tapped (as a target).
	/// </summary>
	public bool uiItemEnabled
	{
		get
		{
			return uiItem != null && uiItem.enabled;
		}
		set
		{
			if (uiItem != null)
			{
				uiItem.enabled = value;
			}
		}
	}

	/// <summary>
	/// The status effects it carries.
	/// </summary>
	public List<StatusEffect> statusEffects
	{
		get
		{
			return _statusEffects;
		}
	}

#endregion

#region Custom Methods

	protected virtual void Awake()
	{
		if (stats == null)
		{
			stats = GetComponent<CharacterStats>();
		}
		if (animator == null)
		{
			animator = GetComponentInChildren<AEAnimationControllerTk2d>();
		}
		if (sortable == null && animator != null)
		{
			sortable = animator.GetComponent<Sortable>();
		}
		if (direction == null)
		{
			direction = GetComponent<CharacterDirection>();
		}
		if (movement == null)
		{
			movement = GetComponent<MovementControls>();
		}
		if (level == null)
		{
			level = GetComponent<CharacterLevel>();
		}
		if (badges == null)
		{
			badges = GetComponent<CharacterBadges>();
		}
		if (lootDropper == null)
		{
			lootDropper = GetComponent<LootDropper>();
		}
		if (healthBar == null)
		{
			healthBar = GetComponentInChildren<EnemyHealthBar>();
		}
		if (uiItem == null)
		{
			uiItem = GetComponentInChildren<tk2dUIItem>();
		}
		if (string.IsNullOrEmpty(characterName))
		{
			characterName = name.Replace("(Clone)", string.Empty);
		}
		Bounds b = bounds;
		_top = new Vector3(b.center.x - transform.position.x, b.max.y - transform.position.y, 0f);
	}

	// Damage and healing -------------------------------------------------------------

	/// <summary>
	/// Takes damage from no one (a scripted hit).
	/// </summary>
	public void DoDamage(DamageResult damageResult, bool blocked)
	{
		DoDamage(damageResult, new List<BattleCharacter>(), null, blocked);
	}

	/// <summary>
	/// Takes the damage dealt by the attackers with their action: none while invincible, part sent
	/// back while reflecting. The attackers hear of it (DealDamage, DealDamageTo) and so does this
	/// character (DamageDealt, DamageDealtFrom). It does not die here: the action marks it dead.
	/// </summary>
	public virtual void DoDamage(DamageResult damageResult, List<BattleCharacter> from, IAction action, bool blocked)
	{
		int amount = properties.isInvincible ? 0 : Mathf.Max(0, damageResult.amount);
		if (from == null)
		{
			from = new List<BattleCharacter>();
		}

		ReflectDamage reflect = GetComponent<ReflectDamage>();
		if (reflect != null && reflect.isActive && amount > 0)
		{
			amount = reflect.Reflect(amount, from);
		}

		stats.hitPoints -= amount;

		if (BattleHelper.showDamagePoints)
		{
			Debug.Log(characterName + " takes " + amount + (damageResult.isCritical ? " (lucky)" : string.Empty) + (blocked ? " (blocked)" : string.Empty) + " damage, harmony " + stats.hitPoints + "/" + stats.calculatedHitPoints);
		}

		if (amount > 0 && !stats.isDead && stats.hitPointsPercent <= LOW_HEALTH_PERCENT)
		{
			PlayRandomSound(sounds.lowHealthSounds);
		}
		else if (amount > 0 && !blocked)
		{
			PlayRandomSound(sounds.hurtSounds);
		}

		if (DamageDealt != null)
		{
			DamageDealt(amount, blocked);
		}
		if (DamageDealtFrom != null && from.Count > 0)
		{
			DamageDealtFrom(amount, blocked, from, action);
		}
		for (int i = 0; i < from.Count; i++)
		{
			if (from[i] != null)
			{
				from[i].OnDealtDamage(amount, damageResult.isCritical, this);
			}
		}

		if (curSequence == null && !stats.isDead)
		{
			UpdateIdleState();
		}
	}

	/// <summary>
	/// Heals the amount of hit points (-1 heals fully); a fallen character stays down.
	/// </summary>
	public virtual void Heal(int amount)
	{
		if (properties.isFallen)
		{
			return;
		}
		int before = stats.hitPoints;
		stats.hitPoints = amount < 0 ? stats.calculatedHitPoints : before + amount;
		if (BattleHelper.showHealPoints)
		{
			Debug.Log(characterName + " heals " + (stats.hitPoints - before) + ", harmony " + stats.hitPoints + "/" + stats.calculatedHitPoints);
		}
		if (curSequence == null)
		{
			UpdateIdleState();
		}
	}

	/// <summary>
	/// Marks a beaten character dead (once): it can no longer be targeted, loses its status
	/// effects, raises Death and plays its death.
	/// </summary>
	public virtual void MarkAsDead()
	{
		if (_isMarkedDead)
		{
			return;
		}
		_isMarkedDead = true;
		properties.isTargetable = false;
		uiItemEnabled = false;
		RemoveAllStatusEffects();
		Debug.Log(characterName + " is defeated");
		if (Death != null)
		{
			Death(this);
		}
		PlayDeath();
	}

	private void OnDealtDamage(int amount, bool critical, BattleCharacter to)
	{
		if (DealDamage != null)
		{
			DealDamage(amount, critical);
		}
		if (DealDamageTo != null)
		{
			DealDamageTo(amount, critical, to);
		}
	}

	// Sequences ------------------------------------------------------------------------

	/// <summary>
	/// Stops the sequence playing, running its finish step when finish is set.
	/// </summary>
	public void StopCurrentSequence(bool finish)
	{
		IEnumerator sequence = curSequence;
		FinishSequence finishStep = finishSequence;
		curSequence = null;
		finishSequence = null;

		if (sequence != null)
		{
			if (BattleController.instance != null)
			{
				BattleController.instance.StopCoroutine(sequence);
			}
			StopCoroutine(sequence);
		}
		if (finish && finishStep != null)
		{
			finishStep();
		}
	}

	/// <summary>
	/// Waits until no sequence plays.
	/// </summary>
	public IEnumerator WaitForCurrentSequence()
	{
		while (curSequence != null)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Plays the hit reaction.
	/// </summary>
	public void PlayHit()
	{
		StartSequence(PlayHitSequence, FinishHit);
	}

	/// <summary>
	/// Plays the healed reaction.
	/// </summary>
	public void PlayHeal()
	{
		StartSequence(PlayHealSequence, FinishHeal);
	}

	/// <summary>
	/// Plays the death, even while sequences are ignored.
	/// </summary>
	public void PlayDeath()
	{
		StopCurrentSequence(true);
		curSequence = PlayDeathSequence();
		finishSequence = FinishDeath;
		RunSequence(curSequence);
	}

	/// <summary>
	/// Goes back to idling; forcePlay restarts the idle clip.
	/// </summary>
	public void PlayIdle(bool forcePlay = false)
	{
		if (ignoreSequences)
		{
			return;
		}
		StopCurrentSequence(true);
		curSequence = PlayIdleSequence(forcePlay);
		finishSequence = null;
		RunSequence(curSequence);
	}

	/// <summary>
	/// Gets ready to fight (draws its weapon) and idles in its battle pose.
	/// </summary>
	public void PlayActivate()
	{
		inBattle = true;
		StartSequence(PlayActivateSequence, FinishActivate);
	}

	/// <summary>
	/// Puts its weapon away after a battle and idles normally.
	/// </summary>
	public void PlayDeactivate()
	{
		inBattle = false;
		StartSequence(PlayDeactivateSequence, FinishDeactivate);
	}

	/// <summary>
	/// Flashes the character white for the duration.
	/// </summary>
	public void FlashHit(float duration)
	{
		if (flashHitEnumerator != null)
		{
			StopRoutine(flashHitEnumerator);
		}
		flashHitEnumerator = FlashHitSequence(duration);
		RunSequence(flashHitEnumerator);
	}

	/// <summary>
	/// Picks the idle clip again, for a change of state (paralyzed, ...).
	/// </summary>
	public void RefreshIdleState()
	{
		if (curSequence == null)
		{
			UpdateIdleState();
		}
	}

	protected virtual IEnumerator PlayHitSequence()
	{
		animator.returnToDefault = true;
		PlayClip(properties.isParalyzed ? animations.hitParalyzed : animations.hit, true);
		FlashHit(0.1f);
		yield return null;
		yield return StartCoroutine(WaitForAnimation());
		StopCurrentSequence(true);
	}

	protected virtual void FinishHit()
	{
		UpdateIdleState();
	}

	protected virtual IEnumerator PlayHealSequence()
	{
		animator.returnToDefault = true;
		PlayClip("healed", true);
		PlayRandomSound(sounds.healedSounds);
		yield return null;
		yield return StartCoroutine(WaitForAnimation());
		StopCurrentSequence(true);
	}

	protected virtual void FinishHeal()
	{
		UpdateIdleState();
	}

	protected virtual IEnumerator PlayDeathSequence()
	{
		animator.returnToDefault = false;
		PlayClip(animations.death, true);
		PlayRandomSound(sounds.deathSounds);
		if (effects.deathParticlePrefab != null && ObjectPool.instance != null)
		{
			ObjectPool.instance.GetObjectForType(effects.deathParticlePrefab.name, false, center, true);
		}
		yield return null;
		yield return StartCoroutine(WaitForAnimation());
		StopCurrentSequence(true);
	}

	/// <summary>
	/// Raises DeathComplete; an enemy then leaves the battle (it is hidden), unless the battle has an end event to
	/// play (a boss's, which plays out its end).
	/// </summary>
	protected virtual void FinishDeath()
	{
		if (DeathComplete != null)
		{
			DeathComplete(this);
		}
		BattleController battle = BattleController.instance;
		if (GetComponent<PlayerCharacter>() == null && (battle == null || battle.encounter == null || battle.encounter.endEvent == null))
		{
			gameObject.SetActive(false);
		}
	}

	protected virtual IEnumerator PlayIdleSequence(bool forcePlay = true)
	{
		animator.returnToDefault = true;
		UpdateIdleState();
		animator.PlayDefault(forcePlay);
		StopCurrentSequence(false);
		yield break;
	}

	protected virtual IEnumerator PlayActivateSequence()
	{
		animator.returnToDefault = true;
		PlayRandomSound(sounds.activateSounds);
		if (PlayClip(animations.activate, true))
		{
			yield return null;
			yield return StartCoroutine(WaitForAnimation());
		}
		StopCurrentSequence(true);
	}

	protected virtual void FinishActivate()
	{
		UpdateIdleState();
	}

	protected virtual IEnumerator PlayDeactivateSequence()
	{
		animator.returnToDefault = true;
		PlayRandomSound(sounds.deactivateSounds);
		if (PlayClip(animations.deactivate, true))
		{
			yield return null;
			yield return StartCoroutine(WaitForAnimation());
		}
		StopCurrentSequence(true);
	}

	protected virtual void FinishDeactivate()
	{
		UpdateIdleState();
	}

	protected virtual IEnumerator FlashHitSequence(float duration)
	{
		Color previous = animator.tintColor;
		animator.tintColor = Color.white;
		yield return new WaitForSeconds(duration);
		animator.tintColor = new Color(previous.r, previous.g, previous.b, 0f);
		flashHitEnumerator = null;
	}

	/// <summary>
	/// Enters a special stance (puffed up, charging, mouth open): its idle clip, and its hit clip when one is given,
	/// replace the own ones, and its abilities (the own ones when it has none) replace the own, which are kept aside.
	/// </summary>
	protected void EnterStance(string idle, string hit, List<Ability> stanceAbilities)
	{
		_ownIdle = animations.idleBattle;
		_ownIdleHurt = animations.idleHurt;
		_ownHit = hit != null ? animations.hit : null;
		_ownAbilities = new List<Ability>(abilities);
		abilities.Clear();
		animations.idleBattle = animations.idleBattleParalyzed = animations.idleHurt = idle;
		if (hit != null)
		{
			animations.hit = animations.hitParalyzed = hit;
		}
		abilities.AddRange(stanceAbilities.Count > 0 ? stanceAbilities : _ownAbilities);
	}

	/// <summary>
	/// Leaves the stance that EnterStance began: the own clips and abilities come back.
	/// </summary>
	protected void LeaveStance()
	{
		animations.idleBattle = animations.idleBattleParalyzed = _ownIdle;
		animations.idleHurt = _ownIdleHurt;
		if (_ownHit != null)
		{
			animations.hit = animations.hitParalyzed = _ownHit;
		}
		abilities.Clear();
		abilities.AddRange(_ownAbilities);
	}

	/// <summary>
	/// Makes the idle clip of its state the animator's default (normal, battle, paralyzed or hurt),
	/// playing it when the character was idling.
	/// </summary>
	protected virtual void UpdateIdleState()
	{
		if (animator == null)
		{
			return;
		}
		string clipName = animations.idle;
		if (inBattle)
		{
			if (properties.isParalyzed)
			{
				clipName = animations.idleBattleParalyzed;
			}
			else if (stats != null && stats.hitPointsPercent <= LOW_HEALTH_PERCENT && animator.ContainsClip(animations.idleHurt))
			{
				clipName = animations.idleHurt;
			}
			else
			{
				clipName = animations.idleBattle;
			}
		}
		AEClipTemplate clip = animator.GetClipByName(clipName);
		if (clip == null)
		{
			return;
		}
		bool wasIdle = animator.currentClip == null || animator.currentClip == animator.defaultClip;
		animator.defaultClip = clip;
		if (wasIdle && !_isMarkedDead)
		{
			animator.PlayDefault();
		}
	}

	/// <summary>
	/// Back to its start for another battle: full hit points, normal modifiers, no status
	/// effects, standing and idle.
	/// </summary>
	public virtual void Reset()
	{
		if (!Application.isPlaying)
		{
			return;
		}
		StopCurrentSequence(false);
		RemoveAllStatusEffects();
		if (stats != null)
		{
			stats.Reset();
		}
		_isMarkedDead = false;
		inBattle = false;
		properties.isFallen = false;
		properties.isKnockedOut = false;
		properties.isParalyzed = false;
		properties.isTargetable = true;
		if (animator != null)
		{
			animator.color = Color.white;
			animator.UseOriginalMaterial();
			animator.returnToDefault = true;
		}
		UpdateIdleState();
	}

	private void StartSequence(System.Func<IEnumerator> sequence, FinishSequence finish)
	{
		if (ignoreSequences)
		{
			return;
		}
		StopCurrentSequence(true);
		curSequence = sequence();
		finishSequence = finish;
		RunSequence(curSequence);
	}

	private void RunSequence(IEnumerator sequence)
	{
		if (BattleController.instance != null && BattleController.instance.gameObject.activeInHierarchy)
		{
			BattleController.instance.StartCoroutine(sequence);
		}
		else if (gameObject.activeInHierarchy)
		{
			StartCoroutine(sequence);
		}
	}

	private void StopRoutine(IEnumerator routine)
	{
		if (BattleController.instance != null)
		{
			BattleController.instance.StopCoroutine(routine);
		}
		StopCoroutine(routine);
	}

	/// <summary>
	/// Plays the clip when the animator has it.
	/// </summary>
	private bool PlayClip(string clipName, bool restart)
	{
		if (animator == null || string.IsNullOrEmpty(clipName) || !animator.ContainsClip(clipName))
		{
			return false;
		}
		animator.Play(clipName, restart);
		return true;
	}

	private IEnumerator WaitForAnimation()
	{
		AfterEffectAnimation anim = animator != null && animator.currentClip != null ? animator.currentClip.anim : null;
		while (anim != null && anim.isPlaying && animator.currentClip != null && animator.currentClip.anim == anim && animator.currentClip != animator.defaultClip)
		{
			yield return null;
		}
	}

	private void PlayRandomSound(List<AudioClip> clips)
	{
		if (clips != null && clips.Count > 0 && GFAudioManager.instance != null)
		{
			GFAudioManager.instance.PlayClip(clips[UnityEngine.Random.Range(0, clips.Count)], 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}
	}

	// Status effects -------------------------------------------------------------------

	/// <summary>
	/// Gives the status effect (a StatusEffect class) for the rounds (-1 for the battle), unless
	/// the character resists it; given again, it lasts the longer time.
	/// </summary>
	public virtual void AddStatusEffect(System.Type type, int numRounds = -1, string iconSprite = "")
	{
		if (type == null || !typeof(StatusEffect).IsAssignableFrom(type) || stats.isDead)
		{
			return;
		}

		StatusEffect existing = GetComponent(type) as StatusEffect;
		if (existing != null && existing.isActive)
		{
			existing.AddRounds(numRounds);
			return;
		}

		StatusEffect effect = gameObject.AddComponent(type) as StatusEffect;
		int resistance = GetResistance(type, effect.type);
		if (resistance > 0 && UnityEngine.Random.Range(0, 100) < resistance)
		{
			Debug.Log(characterName + " resists " + type.Name);
			DestroyImmediate(effect);
			return;
		}
		_statusEffects.Add(effect);
		effect.Init(this, numRounds, iconSprite);
	}

	/// <summary>
	/// Ends every status effect of the type (Debuff for a cure).
	/// </summary>
	public void RemoveStatusEffectsByType(StatusEffectType type)
	{
		List<StatusEffect> list = new List<StatusEffect>(_statusEffects);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].type == type)
			{
				list[i].End();
			}
		}
	}

	/// <summary>
	/// Ends every status effect.
	/// </summary>
	public void RemoveAllStatusEffects()
	{
		List<StatusEffect> list = new List<StatusEffect>(_statusEffects);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
			{
				list[i].End();
			}
		}
		_statusEffects.Clear();
	}

	/// <summary>
	/// Adds to the chance in percent of resisting every status effect of the type.
	/// </summary>
	public void AddStatusEffectTypeResistance(StatusEffectType type, int amount)
	{
		int value;
		_typeResistances.TryGetValue(type, out value);
		_typeResistances[type] = value + amount;
	}

	/// <summary>
	/// Adds to the chance in percent of resisting the status effect class.
	/// </summary>
	public void AddStatusEffectResistance(System.Type type, int amount)
	{
		if (type == null)
		{
			return;
		}
		int value;
		_effectResistances.TryGetValue(type, out value);
		_effectResistances[type] = value + amount;
	}

	/// <summary>
	/// Called by a status effect as it ends.
	/// </summary>
	public void OnStatusEffectEnded(StatusEffect effect)
	{
		_statusEffects.Remove(effect);
	}

	/// <summary>
	/// Lines the status icons up over the character.
	/// </summary>
	public void ArrangeStatusIcons()
	{
		if (statusIcons == null)
		{
			return;
		}
		int index = 0;
		foreach (Transform icon in statusIcons)
		{
			if (icon.gameObject.activeSelf)
			{
				icon.localPosition = new Vector3(index * 10f, 0f, 0f);
				index++;
			}
		}
	}

	private int GetResistance(System.Type type, StatusEffectType effectType)
	{
		int typeValue;
		int effectValue;
		_typeResistances.TryGetValue(effectType, out typeValue);
		_effectResistances.TryGetValue(type, out effectValue);
		return typeValue + effectValue;
	}

	// Abilities ------------------------------------------------------------------------

	/// <summary>
	/// Learns the ability (once) and raises AbilityAdded.
	/// </summary>
	public void AddAbility(Ability ability)
	{
		if (ability == null || abilities.Contains(ability))
		{
			return;
		}
		abilities.Add(ability);
		if (AbilityAdded != null)
		{
			AbilityAdded(ability);
		}
	}

	/// <summary>
	/// The known ability of that name, or null.
	/// </summary>
	public Ability GetAbilityByName(string abilityName)
	{
		return abilities.Find(a => a != null && a.name == abilityName);
	}

	/// <summary>
	/// How many upgrades of the ability it has taken (0 for none, and for an item).
	/// </summary>
	public int GetAbilityUpgradeLevel(IAction action)
	{
		Ability ability = action as Ability;
		int value;
		return ability != null && _abilityUpgradeLevels.TryGetValue(ability.name, out value) ? value : 0;
	}

	public void SetAbilityUpgradeLevel(Ability ability, int upgradeLevel)
	{
		if (ability != null)
		{
			_abilityUpgradeLevels[ability.name] = upgradeLevel;
		}
	}

	/// <summary>
	/// The extra damage modifier of the ability's upgrades taken.
	/// </summary>
	public float GetAbilityDamageBonus(IAction action)
	{
		float bonus = 0f;
		ForEachUpgrade(action, u => bonus += u.damageBonus);
		return bonus;
	}

	/// <summary>
	/// The extra rounds (or amount) of the ability's upgrades taken.
	/// </summary>
	public int GetAbilityDurationBonus(IAction action)
	{
		int bonus = 0;
		ForEachUpgrade(action, u => bonus += u.durationBonus);
		return bonus;
	}

	/// <summary>
	/// What the action costs this character in star points: its cost (which carries the battle's
	/// next-action discount) less its upgrades' discounts, at least 0.
	/// </summary>
	public int GetAbilityStarCost(IAction action)
	{
		if (action == null)
		{
			return 0;
		}
		int discount = 0;
		ForEachUpgrade(action, u => discount += u.starCostDiscount);
		return Mathf.Max(0, action.starCost - discount);
	}

	private void ForEachUpgrade(IAction action, System.Action<AbilityUpgrade> step)
	{
		Ability ability = action as Ability;
		if (ability == null)
		{
			return;
		}
		int upgradeLevel = GetAbilityUpgradeLevel(ability);
		for (int i = 0; i < ability.abilityUpgrades.Count; i++)
		{
			if (ability.abilityUpgrades[i].upgradeLevel <= upgradeLevel)
			{
				step(ability.abilityUpgrades[i]);
			}
		}
	}

#endregion

}
