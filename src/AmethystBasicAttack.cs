/*
 * Plays Amethyst's basic chained melee attack. Init reserves one tap star per target, and Play
 * hops the caster forward and runs a loop of timed attacks, each with its own animation, sounds,
 * hit frame and bonus window. OnEnterFrame is hooked to each attack's animation: at the hit frame
 * it deals the damage and opens the tap window. A good tap during that window moves the chain to
 * the next attack, while a missed tap, or an animation that ends with no window, stops it. The
 * caster then hops back to its start, and Reset returns the tap stars to the pool and clears the
 * chain state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AmethystBasicAttack : ActionEffect
{
    public TimedAttack initialAttack;
    public List<TimedAttack> fillerAttacks;
    public TimedAttack finalAttack;
    /// <summary>
    /// Total attacks in a full chain, counting the initial and final ones. With 4, the chain runs
    /// initial, filler, filler, then final.
    /// </summary>
    public int maxAttacks;
    /// <summary>
    /// Chosen by chain position on a good tap. The index is clamped to the last clip, so with 3
    /// clips the fifth attack uses index 2.
    /// </summary>
    public List<AudioClip> bonusStarSounds;

    /// <summary>
    /// Distance of the opening hop toward the caster's facing direction.
    /// </summary>
    public float hopDistance = 10.0f;

    // cached references
    Shaker _cameraShaker;
    ScreenFlasher _screenFlasher;

    /// <summary>
    /// Where the caster stood before the hop. Play jumps back here when the chain ends.
    /// </summary>
    Vector3 _startPosition;
    List<TapStar> tapStars;

    /// <summary>
    /// Counts the attacks started in the current chain. It picks the bonus sound and decides when
    /// the final attack follows.
    /// </summary>
    int curNumAttacks;
    int curFillerAttackIndex;
    TimedAttack curAttack;
    /// <summary>
    /// Set as soon as the final attack is chosen, so it is already true while that attack plays.
    /// This skips the star sound, adds the screen flash and marks dead targets at the hit.
    /// </summary>
    protected bool isFinalAttack;
    AfterEffectAnimation anim;
    /// <summary>
    /// Copied from curAttack at the start of each attack so that OnEnterFrame can read them.
    /// </summary>
    AudioClip animationSound;
    int animationSoundFrame;
    protected int hitFrame;
    protected float bonusTime;

    void Start()
    {
        _cameraShaker = GameCamera.instance.screenShaker;
        _screenFlasher = GameCamera.instance.screenFlasher;
    }

    public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
    {
        base.Init(caster, targets, battleController, action);

        // Keeps the caster from dropping back to its idle clip between chained animations. Play
        // restores it at the very end.
        _caster.animator.returnToDefault = false;
        _startPosition = _caster.transform.position;

        tapStars = new List<TapStar>();
        // One star per target, paired with the target of the same index when shown in Play.
        for (int i = 0; i < targets.Count; i++)
        {
            tapStars.Add(ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap", false));
        }
    }

    public override IEnumerator Play()
    {
        yield return _battleController.StartCoroutine(_caster.movement.JumpToTimed(
            _caster.direction.direction, hopDistance, true));

        curAttack = initialAttack;
        curFillerAttackIndex = 0;
        curNumAttacks = 0;

        // Each pass plays one attack. curAttack becomes null to end the chain.
        while (curAttack != null)
        {
            curNumAttacks++;

            // Setup next animation.
            animationSound = curAttack.animationSound;
            animationSoundFrame = curAttack.animationSoundFrame;
            hitSound = curAttack.hitSound;
            hitFrame = curAttack.hitFrame;
            bonusTime = curAttack.bonusTime;
            _caster.animator.Play(curAttack.animationName, false, true, false);
            anim = _caster.animator.currentClip.anim;

            // Subscribed for each attack and removed at the end of the pass, so only the current
            // animation reports frames.
            anim.OnEnterFrame += OnEnterFrame;

            // Play animation sound immediately.
            if (animationSound != null && animationSoundFrame == 0)
            {
                GFAudioManager.instance.PlayClip(animationSound, 1.0f, false, 0.0f,
                                                 128, GFAudioManager.SFX_GROUP);
            }

            // Play star appearance sound at the right time.
            if (isFinalAttack == false)
            {
                // Hit frame times frame duration plus a global offset. For example, hit frame 12
                // at 1/30 s per frame with zero offset gives 0.4 s.
                float soundTime = anim.frameDuration * hitFrame + GameSettings.instance.starAppearStartOffsetOffense;
                while (anim.currentTime < soundTime)
                {
                    yield return null;
                }
                GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1.0f, false, 0.0f,
                                                 128, GFAudioManager.SFX_GROUP);
            }

            // Wait till animation hits, or lineup dies.
            while (checkForBonusTap == false && anim.isPlaying == true)
            {
                yield return null;
            }

            if (checkForBonusTap == true)
            {
                // Show tap stars and wait for response.
                for (int i = 0; i < _targets.Count; i++)
                {
                    tapStars[i].Show(_targets[i], bonusTime,
                                             this, TapStarType.Offensive);
                }

                // Holds while the tap window is open and no good tap has arrived yet.
                while (checkForBonusTap == true && isBonusTap == false)
                {
                    yield return null;
                }

                if (isBonusTap == true)
                {
                    // Play sounds if needed.
                    if (bonusStarSounds.Count > 0)
                    {
                        GFAudioManager.instance.PlayClip(bonusStarSounds[Mathf.Min(curNumAttacks - 1, bonusStarSounds.Count - 1)], 1.0f,
                                                         false, 0.0f, 128, GFAudioManager.SFX_GROUP);
                    }

                    // Start next attack if within tap window.
                    if (curNumAttacks < maxAttacks - 1)
                    {
                        curAttack = fillerAttacks[curFillerAttackIndex];
                        curFillerAttackIndex++;
                        if (curFillerAttackIndex >= fillerAttacks.Count)
                        {
                            curFillerAttackIndex = 0;
                        }
                    }
                    else
                    {
                        // The final attack, once tapped, ends the chain.
                        curAttack = isFinalAttack ? null : finalAttack;
                        isFinalAttack = true;
                    }
                    while (anim.isPlaying == true)
                    {
                        yield return null;
                    }
                }
                else
                {
                    // Stop moving on if player does not hit the bonus tap.
                    curAttack = null;
                    // Targets left at zero hit points are marked dead. The sweep runs from the
                    // last index and stops once the battle has finished.
                    for (int i = _targets.Count - 1; i >= 0; i--)
                    {
                        if (_battleController.battleFinished == true)
                        {
                            break;
                        }

                        if (_targets[i].stats.hitPoints == 0)
                        {
                            _targets[i].MarkAsDead();
                        }
                    }
                    while (anim.isPlaying == true)
                    {
                        yield return null;
                    }
                }
            }
            else
            {
                // Stop moving on if all foes die.
                curAttack = null;
                // This is the same dead-target sweep as after a missed tap.
                for (int i = _targets.Count - 1; i >= 0; i--)
                {
                    if (_battleController.battleFinished == true)
                    {
                        break;
                    }

                    if (_targets[i].stats.hitPoints == 0)
                    {
                        _targets[i].MarkAsDead();
                    }
                }
            }

            // Unhooked before the next attack's animation replaces this one.
            anim.OnEnterFrame -= OnEnterFrame;
        }

        // Resets.
        yield return _battleController.StartCoroutine(_caster.movement.JumpToTimed(
            _startPosition, false, true));
        // Restored only after the return hop, so the idle clip resumes once the caster is back at
        // _startPosition.
        _caster.animator.returnToDefault = true;
        _caster.animator.PlayDefault(true);
    }

    protected override void EarlyBonusTap()
    {
        base.EarlyBonusTap();

        Vector3 position = new Vector3();

        int count = _targets.Count;
        for (int i = 0; i < count; i++)
        {
            position += _targets[i].center;
        }
        // The message sits at the mean of the target centers. For example, centers at x=0 and x=4
        // give x=2.
        position /= count;

        ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false).Show(BattleMessageType.Negative, "TOO_EARLY", position);
    }

    protected override void BonusTap()
    {
        base.BonusTap();

        Vector3 position = new Vector3();

        int count = _targets.Count;
        for (int i = 0; i < count; i++)
        {
            position += _targets[i].center;
        }
        position /= count;

        // The mean-center placement matches the too-early and too-late messages.
        ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage",
                                                                false).Show(BattleMessageType.Positive,
                                                                             position);
    }

    protected override void LateBonusTap()
    {
        base.LateBonusTap();

        Vector3 position = new Vector3();

        int count = _targets.Count;
        for (int i = 0; i < count; i++)
        {
            position += _targets[i].center;
        }

        position /= count;

        ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage",
                                                                false).Show(BattleMessageType.Negative,
                                                                            "TOO_LATE",
                                                                            position);
    }

    protected virtual void OnEnterFrame(int frame)
    {
        // Plays the attack sound when its configured frame is entered.
        if (frame == animationSoundFrame)
        {
            GFAudioManager.instance.PlayClip(animationSound, 1.0f, false, 0.0f, 128,
                                             GFAudioManager.SFX_GROUP);
        }

        if (frame == hitFrame)
        {
            // Shake length and strength come from the current attack.
            _cameraShaker.Shake(curAttack.shakeTime, curAttack.shakeIntensity, true, 1.0f);
            if (isFinalAttack == true)
            {
                _screenFlasher.FlashScreen(0.05f, new Color(1, 1, 1, 0.75f), false);
            }

            int numTargets = _targets.Count;
            for (int i = 0; i < numTargets; i++)
            {
                // Each target takes the attack's modifier plus the caster's bonus for this
                // ability.
                HitTarget(_caster, _targets[i], curAttack.damageModifier + _caster.GetAbilityDamageBonus(_action));
                // The final attack's targets at zero hit points are marked dead as it lands, since
                // a tap on it ends the chain without the marking below a missed tap.
                if (isFinalAttack == true && _targets[i].stats.hitPoints == 0)
                {
                    _targets[i].MarkAsDead();
                }
            }

            // Opens this attack's tap window. Play waits on it to decide whether the chain
            // continues.
            StartBonusCheck(curAttack.bonusTime, false);
        }
    }

    protected override void Reset()
    {
        // Returns every tap star to the pool. Init builds a new list for the next use.
        int count = tapStars.Count;
        for (int i = 0; i < count; i++)
        {
            ObjectPool.PoolObject2(tapStars[i].gameObject);
        }
        tapStars = null;

        // Clears the chain state so the next Play starts from the initial attack with no
        // final-attack flag.
        curNumAttacks = 0;
        curFillerAttackIndex = 0;
        curAttack = null;
        isFinalAttack = false;
        anim = null;
    }
}
