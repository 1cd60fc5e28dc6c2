using UnityEngine;
using System.Collections;

/// <summary>
/// A lunge the defender can block by tapping the star during the last DEFENSE_TIME before contact.
/// </summary>
public class BlueAnglerFishAttack : ActionEffect
{
    public float damageModifier = 1.0f;

    public AudioClip attackSound;
    public float attackSoundDelay;

    BattleCharacter target;
    Vector3 startPosition;

    TapStar tapStar;
    ProjectileTarget projectileTarget;

    #region Init
    public override void Init(BattleCharacter caster, System.Collections.Generic.List<BattleCharacter> targets, BattleController battleController, IAction action)
    {
        base.Init(caster, targets, battleController, action);

        target = _targets[0];
        startPosition = _caster.transform.position;

        tapStar = ObjectPool.instance.GetObjectByComponent<TapStar>("Gui_Star_Tap", false);
        tapStar.gameObject.SetActive(false);

        projectileTarget = ObjectPool.instance.GetObjectByComponent<ProjectileTarget>("Projectile_Target", false);
    }
    #endregion

    #region Play
    public override IEnumerator Play()
    {
        // calculate the delay for the star appear sound to line up with her attack sound
        float timeToHit = 36.0f * _caster.animator.GetClipByName("attack").anim.frameDuration; // where she stops animating toward the target
        timeToHit += _caster.animator.GetClipByName("attack").anim.frameDuration * 9.0f; // amount of time it takes for her attack to connect

        GFAudioManager.instance.PlayClip(GameSettings.instance.starAppearSound, 1.0f, false, timeToHit + GameSettings.instance.starAppearStartOffset, 128, GFAudioManager.SFX_GROUP);

        projectileTarget.transform.position = target.transform.position;
        projectileTarget.Show();

        // play attack anim - but don't play till frame 36
        _caster.animator.Play("attack", false, true, false);

        var anim = _caster.animator.currentAnim;
        // Frame 36 must match where the attack clip stops the wind-up, since the lunge is timed
        // from it.
        while (anim.currentFrame < 36)
        {
            yield return null;
        }

        GFAudioManager.instance.PlayClip(attackSound, 1.0f, false, attackSoundDelay, 128, GFAudioManager.SFX_GROUP);

        // move toward target - over the next 9 frames we are doing our attack
        var tween = Holoville.HOTween.HOTween.To(_caster.transform, anim.frameDuration * 9.0f, new Holoville.HOTween.TweenParms()
            .Prop("position", target.transform.position + new Vector3(0.0f, -2.0f, 0.0f))
            .Ease(Holoville.HOTween.EaseType.EaseInSine));

        // calculate last time
        float blockStartTime = tween.duration - DEFENSE_TIME;

        // wait until she gets near target
        while (tween.position < blockStartTime)
        {
            yield return null;
        }

        // calculate the amount of overflow the time we're at compared to when it should have triggered
        float overflow = tween.position - blockStartTime;

        // start check for bonus
        StartBonusCheck(DEFENSE_TIME - overflow, true);

        // The star shows only if StartBonusCheck actually began a check.
        if (checkForBonusTap)
            tapStar.Show(target, DEFENSE_TIME - overflow, this, TapStarType.Defensive);

        // wait till she gets to her target
        yield return StartCoroutine(tween.WaitForCompletion());

        // hit target
        HitTarget(_caster, target, damageModifier, true, true);

        projectileTarget.Hide();

        // then pull back - during the rest of the frames up to frame 73
        tween = Holoville.HOTween.HOTween.To(_caster.transform, anim.frameDuration * (73 - anim.currentFrame), new Holoville.HOTween.TweenParms()
            .Prop("position", startPosition)
            .Ease(Holoville.HOTween.EaseType.Linear));

        // wait for anim to finish
        while (anim.isPlaying)
        {
            yield return null;
        }
    }
    #endregion

    #region BonusTap
    protected override void EarlyBonusTap()
    {
        base.EarlyBonusTap();

        // Timing messages are shown only for targets that can block.
        if (target.properties.canBlock)
            ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false).Show(BattleMessageType.Negative, "TOO_EARLY", target.center);
    }

    protected override void LateBonusTap()
    {
        base.LateBonusTap();

        if (target.properties.canBlock)
            ObjectPool.instance.GetObjectByComponent<BattleMessage>("BattleMessage", false).Show(BattleMessageType.Negative, "TOO_LATE", target.center);
    }
    #endregion

    #region Reset
    protected override void Reset()
    {
        base.Reset();

        // Returns the pooled tap star. Reset relies on Init having fetched it.
        ObjectPool.PoolObject2(tapStar.gameObject, false);
        tapStar = null;
    }
    #endregion
}
