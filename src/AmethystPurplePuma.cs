/*
 * Runs a transform-and-pounce ability as a coroutine. Init stores the first target, the start
 * position, a pooled bell GUI and the ability's upgrade level. Play fades a tint around a
 * transform animation, swaps the caster's idle clip, then waits on the bell GUI's DoIt; the number
 * of bells hit (1 to 3) picks an attack animation and its list of hit frames, and any other count
 * skips the attack. While the attack plays, HandleOnEnterFrame deals damage on each listed frame
 * and can set isInterrupted, which decides whether Play ends in a hit reaction or a reverse
 * transform. Reset returns the GUI to the pool and clears the frame list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class AmethystPurplePuma : ActionEffect
{
    /// <summary>
    /// Frame at which the screen shake starts; Play polls the current frame each update until it
    /// reaches this value.
    /// </summary>
    public int startRoarFrame;
    /// <summary>
    /// The span between startJumpFrame and endJumpFrame sets the leap's duration; with the defaults
    /// 25 and 38, that is 13 frames times the animation's frame duration.
    /// </summary>
    public int startJumpFrame = 25;
    public int endJumpFrame = 38;
    /// <summary>
    /// The last entry of the chosen list is treated as the final hit and the first entry triggers
    /// the first shield-break check. The list for the bell count reached must not be empty, because
    /// Play reads its last element.
    /// </summary>
    public List<int> attack1HitFrames;
    public List<int> attack2HitFrames;
    public List<int> attack3HitFrames;
    /// <summary>
    /// Each hit passes this value plus the caster's ability damage bonus to HitTarget.
    /// </summary>
    public float damageMultiplier = 1.0f;
    /// <summary>
    /// Compared with Random.value using &lt;=, so the default 1.0 always applies AttackDown on the
    /// last hit.
    /// </summary>
    public float attackDownChance = 1.0f;
    public float jumpBackTimeScale = 0.75f;

    public List<AudioClip> transformSounds;
    public AudioClip attackSound;
    public AudioClip detransformSound;

    Shaker screenShaker;

    int _upgradeLevel;

    BattleCharacter target;
    Vector3 startPosition;

    AmethystPurplePumaGUI purplePumaGUI;

    /// <summary>
    /// Saved before switching to the puma idle clip; it is restored only on the uninterrupted path.
    /// </summary>
    AEClipTemplate prevDefaultClip;

    List<int> curHitFrames;
    int lastHitFrame;

    /// <summary>
    /// Set by HandleOnEnterFrame when the target has a ReflectDamage component; it ends the wait on
    /// the attack animation early and selects the hit-reaction ending.
    /// </summary>
    bool isInterrupted = false;

    public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
    {
        base.Init(caster, targets, battleController, action);

        screenShaker = GameCamera.instance.screenShaker;

        // Only the first target is used, so the targets list must contain at least one entry.
        target = _targets[0];
        startPosition = _caster.transform.position;

        purplePumaGUI = ObjectPool.instance.GetObjectByComponent<AmethystPurplePumaGUI>("AmethystPurplePumaGUI", false);

        _upgradeLevel = _caster.GetAbilityUpgradeLevel(_action);

        isInterrupted = false;
    }

    public override IEnumerator Play()
    {
        // base.Play runs as its own coroutine and is not awaited, so this sequence runs alongside
        // it.
        StartCoroutine(base.Play());

        // become purple puma
        (_caster.animator as AEAnimationControllerTk2dNew).tintColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        // Tint alpha is set to 0 and tweened to 1 over 0.2 seconds before the clip swap; after the
        // transform animation it is tweened back to 0.
        Tweener tween = HOTween.To(_caster.animator, 0.2f, new TweenParms()
            .Prop("tintColor", Color.white));
        yield return StartCoroutine(tween.WaitForCompletion());

        prevDefaultClip = _caster.animator.defaultClip;
        // The default clip changes before the transform plays, so whatever the animator falls back
        // to during the ability is the puma idle clip.
        _caster.animator.defaultClip = _caster.animator.GetClipByName("purplePuma_idle");

        _caster.animator.Play("purplePuma_transform", false, true, false);

        // play a transform sound
        if (transformSounds.Count > 0)
            GFAudioManager.instance.PlayClip(transformSounds[Random.Range(0, transformSounds.Count)], 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);

        // Polls the current animation once per frame until the transform animation stops.
        var anim = _caster.animator.currentAnim;
        while (anim.isPlaying)
        {
            yield return null;
        }

        tween = HOTween.To(_caster.animator, 0.2f, new TweenParms()
            .Prop("tintColor", new Color(1.0f, 1.0f, 1.0f, 0.0f)));
        yield return StartCoroutine(tween.WaitForCompletion());

        // display bell gui
        purplePumaGUI.transform.parent = GUICamera.instance.anchorLowerCenter;
        // Places the GUI 100 units above the lower-centre anchor of the GUI camera.
        purplePumaGUI.transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
        purplePumaGUI.Show();

        yield return new WaitForSeconds(0.25f);

        // do it
        yield return StartCoroutine(purplePumaGUI.DoIt());

        // determine attack anim
        string attackAnim = null;
        // For example, two bells select attack2 and attack2HitFrames; zero or more than three
        // leave attackAnim null, so the attack is skipped and the caster goes straight to the
        // ending.
        switch (purplePumaGUI.numBellsHit)
        {
            case 1:
                attackAnim = "purplePuma_attack1";
                curHitFrames = attack1HitFrames;
                break;
            case 2:
                attackAnim = "purplePuma_attack2";
                curHitFrames = attack2HitFrames;
                break;
            case 3:
                attackAnim = "purplePuma_attack3";
                curHitFrames = attack3HitFrames;
                break;
            default:
                break;
        }

        if (attackAnim != null)
        {
            // do tk2d attack
            lastHitFrame = curHitFrames[curHitFrames.Count - 1];

            // lastHitFrame is cached from the chosen list before the animation starts, so
            // HandleOnEnterFrame can recognise the final hit.
            _caster.animator.Play(attackAnim, false, true, false);

            anim = _caster.animator.currentAnim;
            // The handler is attached to this animation object and detached after the wait below.
            anim.OnEnterFrame += HandleOnEnterFrame;

            GFAudioManager.instance.PlayClip(attackSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);

            while (anim.currentFrame < startRoarFrame)
            {
                yield return null;
            }

            // start camera shake
            screenShaker.StartShaking(new Vector3(3.0f, 3.0f, 0.0f), false);

            while (anim.currentFrame < startJumpFrame)
            {
                yield return null;
            }

            // stop camera shake
            screenShaker.StopShake();

            // Linear tween to the target's front, timed to land on endJumpFrame; with the defaults
            // it lasts 13 frame durations.
            tween = HOTween.To(_caster.transform, (endJumpFrame - startJumpFrame) * anim.frameDuration, new TweenParms()
             .Prop("position", target.frontPosition)
             .Ease(EaseType.Linear)
             );

            yield return StartCoroutine(tween.WaitForCompletion());

            anim = _caster.animator.currentAnim;
            // Exits either when the attack animation ends or as soon as a reflect hit sets
            // isInterrupted.
            while (anim.isPlaying && !isInterrupted)
            {
                yield return null;
            }

            // reset
            anim.OnEnterFrame -= HandleOnEnterFrame;

            // mark target as dead
            if (target.stats.isDead)
                target.MarkAsDead();
        }

        // The interrupted path plays a hit reaction and waits out the caster's current sequence;
        // it skips the tint fade, the restoring of the previous default clip and the reverse
        // transform.
        if (isInterrupted)
        {
            // still need to wait to be out of the parrying anim
            _caster.PlayHit();
            yield return StartCoroutine(_caster.WaitForCurrentSequence());
        }
        else
        {
            // revert from purple puma
            (_caster.animator as AEAnimationControllerTk2dNew).tintColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            // Same tint fade-in as at the start, wrapped around the reverse transform.
            tween = HOTween.To(_caster.animator, 0.2f, new TweenParms()
                .Prop("tintColor", Color.white));
            yield return StartCoroutine(tween.WaitForCompletion());

            _caster.animator.defaultClip = prevDefaultClip;

            var transformClip = _caster.animator.GetClipByName("purplePuma_transform");
            // PlayBackwards is set on the clip template's animation and playback starts from its
            // last frame, so the transform plays in reverse.
            transformClip.anim.PlayBackwards = true;
            _caster.animator.PlayFromFrame(transformClip.name, transformClip.anim.lastFrame, true);

            GFAudioManager.instance.PlayClip(detransformSound, 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);

            anim = _caster.animator.currentAnim;
            while (anim.isPlaying)
            {
                yield return null;
            }

            tween = HOTween.To(_caster.animator, 0.2f, new TweenParms()
                .Prop("tintColor", new Color(1.0f, 1.0f, 1.0f, 0.0f)));
            yield return StartCoroutine(tween.WaitForCompletion());

            // Clearing the flag again keeps later forward plays of the transform clip running
            // forwards.
            transformClip.anim.PlayBackwards = false;
        }

        // back to start
        yield return StartCoroutine(_caster.movement.JumpToTimed(startPosition, false, false, jumpBackTimeScale));
    }

    /// <summary>
    /// Runs on every frame the attack animation enters and acts only on frames listed in
    /// curHitFrames. With hit frames {10, 14, 20} and upgrade level 1: frame 10 hits, checks for a
    /// shield break and gives a light shake; frame 14 hits with a light shake; frame 20 hits, gives
    /// a heavy shake, may add AttackDown for 3 and checks the shield again.
    /// </summary>
    void HandleOnEnterFrame(int frame)
    {
        if (curHitFrames.Contains(frame))
        {
            // hit target
            HitTarget(_caster, target, damageMultiplier + _caster.GetAbilityDamageBonus(_action));

            // check if target was reflect
            if (target.GetComponent<ReflectDamage>() != null)
            {
                // interrupt them
                isInterrupted = true;
                // Returning here skips the shakes, the shield break and AttackDown for this frame.
                return;
            }

            // check for shield break
            if (frame == curHitFrames[0] && _upgradeLevel >= 1 && target is ShieldedBC && (target as ShieldedBC).isShielded)
                (target as ShieldedBC).PlayShieldBreak();

            // On the final hit the shake is stronger (6 rather than 2) and AttackDown and a second
            // shield-break check may follow.
            if (frame == lastHitFrame)
            {
                // shake screen if last attack
                screenShaker.Shake(0.5f, new Vector3(6.0f, 6.0f, 0.0f), true);

                // attack down on last hit
                if (Random.value <= attackDownChance)
                    target.AddStatusEffect(typeof(AttackDown), 3, string.Empty);

                // check for shield break
                if (_upgradeLevel >= 1 && target is ShieldedBC && (target as ShieldedBC).isShielded)
                    (target as ShieldedBC).PlayShieldBreak();
            }
            else
            {
                // Lighter shake for every listed hit frame except the last.
                screenShaker.Shake(0.5f, new Vector3(2.0f, 2.0f, 0.0f), true);
            }
        }
    }

    #region Reset
    /// <summary>
    /// The GUI goes back to the pool and the reference is cleared, so Init must fetch a new one
    /// before the next Play.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        ObjectPool.PoolObject2(purplePumaGUI.gameObject, false);
        purplePumaGUI = null;

        curHitFrames = null;
    }
    #endregion
}
