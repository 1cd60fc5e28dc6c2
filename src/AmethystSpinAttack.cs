/*
 * Runs a transform-and-dash ability. Init stores the start position, the first target, a pooled
 * spin GUI with a tap-animation Animator, and the upgrade level. Play turns the caster into a
 * ball, shows the GUI and subscribes HandleTapped to its Tapped event while DoIt runs, so each tap
 * replays a tapped clip, flashes the caster and switches the tap animation between two states. The
 * caster then tweens to a point between the target's front and centre and on past it. The GUI's
 * rating sets the bonus damage or a knockout chance, and a ReflectDamage component on the target
 * turns the ending into a hit reaction. Reset returns both pooled objects.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class AmethystSpinAttack : ActionEffect
{
    /// <summary>
    /// Damage is damageModifier plus a rating bonus: Great gives 1.0 + 0.75 = 1.75, Good gives 1.5,
    /// and any other rating gives 1.25.
    /// </summary>
    public float damageModifier = 1.0f;
    public float normalDamageModifier = 0.25f;
    public float goodDamageModifier = 0.5f;
    public float greatDamageModifier = 0.75f;
    /// <summary>
    /// The knockout roll succeeds when the result of Roll.QuickRoll(5, 20, 0) is &lt;= this value;
    /// from upgrade level 1 upward, chanceToKOUpgraded is used instead.
    /// </summary>
    public int chanceToKO = 35;
    public int chanceToKOUpgraded = 50;

    public AudioClip attackSound;
    /// <summary>
    /// Passed as the start delay to PlayClip when the attack animation begins.
    /// </summary>
    public float attackSoundDelay;

    Ability _ability;
    int _upgradeLevel;

    Vector3 startPosition;
    BattleCharacter target;
    AEClipTemplate prevDefaultClip;
    AmethystSpinAttackGUI spinAttackGUI;
    Animator tapTapGUI;
    /// <summary>
    /// Holds the last tap animation state; Init resets it to "Idle1", so the first tap plays
    /// "Idle2".
    /// </summary>
    string tapAnim;

    /// <summary>
    /// Set only on the regular-attack path, when the target carries ReflectDamage.
    /// </summary>
    bool isInterrupted;

    public override void Init(BattleCharacter caster, System.Collections.Generic.List<BattleCharacter> targets, BattleController battleController, IAction action)
    {
        base.Init(caster, targets, battleController, action);

        startPosition = _caster.transform.position;
        // Only the first target is used; targets must contain at least one entry.
        target = _targets[0];

        spinAttackGUI = ObjectPool.instance.GetObjectByComponent<AmethystSpinAttackGUI>("AmethystSpinAttackGUI", false);
        tapTapGUI = ObjectPool.instance.GetObjectByComponent<Animator>("Butterfly_TapTap", false);
        tapAnim = "Idle1";

        _ability = action as Ability;
        _upgradeLevel = _caster.GetAbilityUpgradeLevel(_ability);

        isInterrupted = false;
    }

    public override IEnumerator Play()
    {
        // base.Play is started, not awaited, and runs alongside this sequence.
        StartCoroutine(base.Play());

        // become sonic ball
        prevDefaultClip = _caster.animator.defaultClip;
        // The ball idle becomes the default clip until the caster reaches the midpoint of the
        // dash.
        _caster.animator.defaultClip = _caster.animator.GetClipByName("sonicBall_idle");
        _caster.animator.Play("sonicBall_transform", false, true, false);
        var anim = _caster.animator.currentAnim;
        while (anim.isPlaying)
        {
            yield return null;
        }

        // display spin gui
        spinAttackGUI.transform.parent = GUICamera.instance.anchorLowerCenter;
        spinAttackGUI.transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
        // Subscribing before Show and unsubscribing right after DoIt limits tap reactions to the
        // minigame.
        spinAttackGUI.Tapped += HandleTapped;
        spinAttackGUI.Show();

        yield return new WaitForSeconds(0.25f);

        // The tap animation is placed on the caster and shown after the 0.25 second pause.
        tapTapGUI.transform.position = _caster.transform.position;
        tapTapGUI.gameObject.SetActive(true);

        // do it
        yield return StartCoroutine(spinAttackGUI.DoIt());

        spinAttackGUI.Tapped -= HandleTapped;
        spinAttackGUI.Hide();

        tapTapGUI.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // begin sonic attack anim
        _caster.animator.Play("sonicBall_attack", false, true, false);
        anim = _caster.animator.currentAnim;

        GFAudioManager.instance.PlayClip(attackSound, 1.0f, false, attackSoundDelay, 128, GFAudioManager.SFX_GROUP);

        // sonic move to target
        Vector3 targetPos = (target.frontPosition + target.transform.position) / 2.0f;
        // targetPos is the midpoint between the target's front position and its centre, reached in
        // 5 frame durations. A second linear tween then carries the caster 30 units beyond that
        // point along the target's facing over 16 frames; that tween is not awaited.
        Tweener tween = HOTween.To(_caster.transform, anim.frameDuration * 5, new TweenParms()
            .Prop("position", targetPos)
            .Ease(EaseType.Linear));
        yield return StartCoroutine(tween.WaitForCompletion());

        // restore the previous default clip
        _caster.animator.defaultClip = prevDefaultClip;

        // continue sonic move to passed target
        tween = HOTween.To(_caster.transform, 16 * anim.frameDuration, new TweenParms()
            .Prop("position", targetPos + new Vector3(target.direction.directionVector.x * 30.0f, 0.0f, 0.0f))
            .Ease(EaseType.Linear));

        // shake screen
        GameCamera.instance.screenShaker.Shake(1.0f, new Vector3(8.0f, 8.0f, 0.0f), true, 0.95f);

        // Only a Great rating can attempt a knockout. Non-elite targets get KnockoutKill with a
        // duration of -1 and no HitTarget call; elites show IMMUNE and take normal damage, which
        // here is always the Great value of 1.75.
        if (spinAttackGUI.rating == AmethystSpinAttackRating.Great && Roll.QuickRoll(5, 20, 0) <= (_upgradeLevel >= 1 ? chanceToKOUpgraded : chanceToKO))
        {
            if (target.properties.isElite)
            {
                // immune
                ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false).Show(BattleMessageType.Other, "IMMUNE", target.center);
                // just do a regular attack
                HitTarget(_caster, target, damageModifier + (spinAttackGUI.rating == AmethystSpinAttackRating.Great ? greatDamageModifier : spinAttackGUI.rating == AmethystSpinAttackRating.Good ? goodDamageModifier : normalDamageModifier));
            }
            else
                // ko attack
                target.AddStatusEffect(typeof(KnockoutKill), -1, string.Empty);
        }
        else
        {
            // regular attack
            HitTarget(_caster, target, damageModifier + (spinAttackGUI.rating == AmethystSpinAttackRating.Great ? greatDamageModifier : spinAttackGUI.rating == AmethystSpinAttackRating.Good ? goodDamageModifier : normalDamageModifier));

            // Reflection is checked only on the regular-attack path, so the knockout branch never
            // interrupts.
            if (target.GetComponent<ReflectDamage>() != null)
            {
                // interrupt them
                isInterrupted = true;
            }

            // mark target as dead
            if (target.stats.isDead)
                target.MarkAsDead();
        }

        // When interrupted, the caster plays a hit reaction and waits for its current sequence
        // instead of waiting for the attack animation to finish.
        if (isInterrupted)
        {
            // still need to wait to be out of the parrying anim
            _caster.PlayHit();
            yield return StartCoroutine(_caster.WaitForCurrentSequence());
        }
        else
        {
            // finish sonic move
            while (anim.isPlaying)
            {
                yield return null;
            }
        }

        // return to start
        yield return StartCoroutine(_caster.movement.JumpToTimed(startPosition, false, true, 0.75f));
    }

    /// <summary>
    /// Called on each tap: it replays the tapped clip, flashes the caster for 0.05 seconds and
    /// switches the tap animation state.
    /// </summary>
    void HandleTapped()
    {
        _caster.animator.Play("sonicBall_tapped", true, true, false);
        _caster.FlashHit(0.05f);

        // Switches between the two states, so consecutive taps play Idle2, Idle1, Idle2 and so on.
        tapAnim = tapAnim.Equals("Idle1") ? "Idle2" : "Idle1";
        tapTapGUI.Play(tapAnim);
    }

    #region Reset
    /// <summary>
    /// Both pooled objects are returned and their references cleared; Init must run again before
    /// the next Play.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        ObjectPool.PoolObject2(spinAttackGUI.gameObject, false);
        spinAttackGUI = null;

        ObjectPool.PoolObject2(tapTapGUI.gameObject, false);
        tapTapGUI = null;
    }
    #endregion
}
