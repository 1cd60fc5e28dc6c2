/*
 * Runs a timed swipe minigame. After a hop forward, Play shows a shrinking timer bar and a hint
 * hand, then loops once per frame while Update turns mouse presses into swipes. Update records a
 * press point and, once the pointer is swipeDistance world units away from it, sets swipeOccurred
 * and starts a cooldown shown by delaySprite. Play then consumes that flag, casts a ray along the
 * swipe against the HitTargets layer and hits each living enemy once per swipe. The timer starts
 * draining only after the first swipe, and the loop ends when it runs out or when kills reach the
 * target count; Reset restores and returns the two bar sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class AmethystSuperWhip : ActionEffect
{
    /// <summary>
    /// Distance of the forward hop in the caster's facing direction before the minigame.
    /// </summary>
    public float hopDistance = 50.0f;
    /// <summary>
    /// World-space distance the pointer must move from the press point for the movement to count as
    /// a swipe; it triggers while the button is still held.
    /// </summary>
    public float swipeDistance = 50.0f;
    /// <summary>
    /// Seconds available for swiping, counted from the first swipe.
    /// </summary>
    public float swipeTime = 3.0f;
    /// <summary>
    /// Cooldown after each swipe during which Update reads no new press.
    /// </summary>
    public float swipeDelay = 0.25f;
    /// <summary>
    /// The ray starts 50 units behind the press point and runs swipeLength + 50, so with the
    /// default of 100 it covers from 50 units before the press point to 100 units past it, whatever
    /// the length of the drag.
    /// </summary>
    public float swipeLength = 100.0f;
    /// <summary>
    /// After a swipe, the hint hand reappears this long after the cooldown has ended and a new
    /// swipe is awaited.
    /// </summary>
    public float handDelay = 0.25f;
    public Vector3 handOffset = new Vector3(60.0f, 20.0f, 0.0f);
    public float damageModifier = 0.75f;
    public Color delaySpriteColor = Color.white;

    public List<AudioClip> whipSounds;
    public List<AudioClip> voSounds;

    /// <summary>
    /// Cached in Start from the game camera and used for the brief white flash on each swipe.
    /// </summary>
    ScreenFlasher _screenFlasher;
    Vector3 startPosition;

    /// <summary>
    /// Stored by name and looked up again after the hop back to restore the caster's idle.
    /// </summary>
    string startDefaultClip;

    /// <summary>
    /// True while a new press may start a swipe; a swipe clears it and a mouse release sets it
    /// again.
    /// </summary>
    bool waitingForSwipe;
    /// <summary>
    /// Gates all input handling in Update; Play clears it when the loop ends.
    /// </summary>
    bool checkForSwipes;
    bool isPressedDown;
    /// <summary>
    /// Counts down from swipeTime once numSwipes is above zero; reaching zero ends Play's loop.
    /// </summary>
    float swipeTimer;
    float swipeDelayTimer;
    /// <summary>
    /// Update sets this flag and Play processes the swipe and clears it on its next loop pass.
    /// </summary>
    bool swipeOccurred;
    /// <summary>
    /// Used only to hold the timer until the first swipe.
    /// </summary>
    int numSwipes;
    Vector3 swipeStartPosition;
    Vector3 swipeStartWorldPosition;
    Vector3 swipeEndPosition;
    Vector3 swipeEndWorldPosition;
    tk2dSprite timerSprite;
    tk2dSprite delaySprite;

    float handDelayTimer;

    /// <summary>
    /// When this reaches the number of targets, the timer is forced to zero and input stops.
    /// </summary>
    int numEnemiesKilled;

    #region Start
    void Start()
    {
        _screenFlasher = GameCamera.instance.screenFlasher;
    }
    #endregion

    #region Init
    public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
    {
        base.Init(caster, targets, battleController, action);

        startPosition = _caster.transform.position;
        startDefaultClip = _caster.animator.defaultClip.name;

        waitingForSwipe = false;
        checkForSwipes = false;
        isPressedDown = false;
        // The timer is restored to its full value for each use.
        swipeTimer = swipeTime;
        swipeDelayTimer = 0.0f;
        swipeOccurred = false;
        numSwipes = 0;
        numEnemiesKilled = 0;

        // Both bars are pooled white sprites. The timer bar is 100 by 4 and sits 125 units below
        // the camera; the delay bar is 100 by 1 and sits 14 units above it.
        timerSprite = ObjectPool.instance.GetObjectForType("GUISprite", false, Vector3.zero, false).GetComponent<tk2dSprite>();
        timerSprite.SetSprite("color_white_100");
        timerSprite.scale = new Vector3(100, 4, 1);
        timerSprite.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 125.0f, 0.0f);
        delaySprite = ObjectPool.instance.GetObjectForType("GUISprite", false, Vector3.zero, false).GetComponent<tk2dSprite>();
        delaySprite.SetSprite("color_white_100");
        delaySprite.scale = new Vector3(100, 1, 1);
        delaySprite.color = delaySpriteColor;
        delaySprite.transform.position = timerSprite.transform.position + new Vector3(0.0f, 14.0f, 0.0f);

        handDelayTimer = 0.0f;
    }
    #endregion

    #region Play
    public override IEnumerator Play()
    {
        StartCoroutine(base.Play());

        // Picks one voice clip uniformly when any are configured.
        if (voSounds.Count > 0)
            GFAudioManager.instance.PlayClip(voSounds[Random.Range(0, voSounds.Count)], 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);

        // hop!
        yield return StartCoroutine(_caster.movement.JumpToTimed(_caster.direction.direction, hopDistance, true));

        // switch to her parrying attack2_idle anim
        _caster.animator.defaultClip = _caster.animator.GetClipByName("attack2_idle");
        // The caster holds attack2_idle as its default for the duration of the minigame.
        _caster.animator.PlayDefault(true);

        // display timer
        timerSprite.gameObject.SetActive(true);

        // display swipe gui hand
        GUILabelManager.instance.ShowGameHand(TutorialHandType.Slice, BattleHelper.GetAveragePosition(_targets) + handOffset, null, TutorialHandDirection.Left, 2.0f, "Tutorial");

        // begin checking for swipes
        checkForSwipes = true;
        waitingForSwipe = true;
        // Runs until swipeTimer reaches zero, then falls through to the cleanup below.
        while (true)
        {
            // Until the first swipe the timer does not drain, so the player can wait indefinitely.
            if (numSwipes > 0)
            {
                swipeTimer -= Time.deltaTime;
                // Bar width tracks the remaining time; 1.5 of 3 seconds gives a width of 50.
                timerSprite.scale = new Vector3(100 * (swipeTimer / swipeTime), 4, 1);
            }

            if (swipeTimer <= 0.0f)
            {
                // disable timer
                timerSprite.gameObject.SetActive(false);

                // remove swipe hand
                GUILabelManager.instance.RemoveGameHand();

                break;
            }
            else if (swipeOccurred)
            {
                GUILabelManager.instance.RemoveGameHand();

                // Arms the delay that Update uses to bring the hint hand back.
                handDelayTimer = handDelay;

                // calculate swipe hits
                swipeStartWorldPosition.z = 0.0f;
                // With z zeroed on both ends, the direction is computed in the XY plane used by
                // Physics2D.
                swipeEndWorldPosition.z = 0.0f;
                Vector3 direction = (swipeEndWorldPosition - swipeStartWorldPosition).normalized;
                Vector2 direction2D = new Vector2(direction.x, direction.y);
                // Backing the origin up 50 units includes colliders that lie right at the press
                // point.
                Vector2 origin2D = new Vector2(swipeStartWorldPosition.x, swipeStartWorldPosition.y) - (direction2D * 50.0f);
                // The mask restricts the ray to colliders on the HitTargets layer.
                RaycastHit2D[] hits2D = Physics2D.RaycastAll(origin2D, direction2D, swipeLength + 50.0f, 1 << LayerMask.NameToLayer("HitTargets"));

                HitTarget hitTarget = null;

                // Prevents one character from being hit twice when the ray crosses several of its
                // colliders.
                List<BattleCharacter> enemiesHit = new List<BattleCharacter>();
                foreach (RaycastHit2D hit2D in hits2D)
                {
                    hitTarget = hit2D.collider.GetComponent<HitTarget>();
                    // A hit counts only if the collider has a HitTarget component whose character
                    // is alive, tagged "Enemy" and not already hit by this swipe.
                    if (hitTarget != null && !hitTarget.battleCharacter.stats.isDead && hitTarget.battleCharacter.tag.Equals("Enemy") && !enemiesHit.Contains(hitTarget.battleCharacter))
                    {
                        enemiesHit.Add(hitTarget.battleCharacter);

                        HitTarget(_caster, hitTarget.battleCharacter, damageModifier);

                        // mark target as dead
                        if (hitTarget.battleCharacter.stats.isDead)
                        {
                            hitTarget.battleCharacter.MarkAsDead();

                            numEnemiesKilled++;

                            // All targets dead: zeroing the timer ends the loop on its next pass,
                            // and input and the delay bar are shut off.
                            if (numEnemiesKilled >= _targets.Count)
                            {
                                swipeTimer = 0.0f;
                                checkForSwipes = false;
                                isPressedDown = false;
                                delaySprite.gameObject.SetActive(false);
                            }
                        }
                    }
                }

                // play whip sound if the last hit has a hit target
                if (hitTarget != null)
                {
                    // Picks one whip clip uniformly, then replays the whip animation from frame
                    // 19.
                    GFAudioManager.instance.PlayClip(whipSounds[Random.Range(0, whipSounds.Count)], 1.0f, false, 0.0f, 128, GFAudioManager.SFX_GROUP);

                    _caster.animator.PlayFromFrame("attack1_p1", 19, true);
                }

                // add a screen flash
                _screenFlasher.FlashScreen(0.05f, new Color(1.0f, 1.0f, 1.0f, 0.75f), false);

                // add a decoration slash at this position
                float angle = Mathf.Atan2(swipeStartWorldPosition.y - swipeEndWorldPosition.y, swipeStartWorldPosition.x - swipeEndWorldPosition.x) * Mathf.Rad2Deg + 180.0f;
                // Atan2 of start minus end plus 180 degrees gives the direction from start to end;
                // a swipe to the left gives 0 + 180 = 180. The slash is centred half of
                // swipeLength along the swipe and runs on the battle controller, so it can finish
                // independently of this component.
                _battleController.StartCoroutine(AddSlash(swipeStartWorldPosition + (direction * (swipeLength * 0.5f)), angle));

                // Clearing the flag lets Update report the next swipe.
                swipeOccurred = false;
            }

            yield return null;
        }

        // Stops Update from reading input after the loop.
        checkForSwipes = false;

        delaySprite.gameObject.SetActive(false);

        // Waits for the whip animation to end before hopping back.
        while (_caster.animator.GetClipByName("attack1_p1").anim.isPlaying)
        {
            yield return null;
        }

        // hop back!
        yield return StartCoroutine(_caster.movement.JumpToTimed(startPosition, false, true, 1.0f));

        _caster.animator.defaultClip = _caster.animator.GetClipByName(startDefaultClip);
        _caster.animator.PlayDefault(true);
    }
    #endregion

    #region AddSlash
    /// <summary>
    /// Grows the slash from zero to full length in 0.1 seconds, then fades it while scaling it to 3
    /// in another 0.1 seconds. Scale, colour and rotation are reset before pooling, so the next
    /// user of the sprite gets its defaults.
    /// </summary>
    IEnumerator AddSlash(Vector3 position, float angle)
    {
        tk2dSprite slashSprite = ObjectPool.instance.GetObjectForType("GUISprite", false, Vector3.zero, false).GetComponent<tk2dSprite>();
        slashSprite.SetSprite("amethyst_attack02_slash_effect");
        slashSprite.transform.position = position;
        slashSprite.scale = new Vector3(0.0f, 0.1f, 1.0f);
        slashSprite.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
        slashSprite.gameObject.SetActive(true);

        Tweener tween = HOTween.To(slashSprite, 0.1f, new TweenParms()
            .Prop("scale", new Vector3(1.0f, 0.1f, 1.0f)));
        while (!tween.isComplete)
        {
            yield return null;
        }
        tween = HOTween.To(slashSprite, 0.1f, new TweenParms()
            .Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f))
            .Prop("scale", new Vector3(3.0f, 3.0f, 1.0f))
            .Ease(EaseType.Linear));
        while (!tween.isComplete)
        {
            yield return null;
        }

        slashSprite.scale = Vector3.one;
        slashSprite.color = Color.white;
        slashSprite.transform.rotation = Quaternion.identity;
        ObjectPool.PoolObject2(slashSprite.gameObject, false);
    }
    #endregion

    #region Update
    /// <summary>
    /// Runs every frame, but acts only while checkForSwipes is set. It drains the cooldown, brings
    /// the hint hand back, and tracks presses until one becomes a swipe.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!checkForSwipes)
            return;

        // update delay sprite
        if (swipeDelayTimer > 0.0f)
        {
            swipeDelayTimer -= Time.deltaTime;

            if (swipeDelayTimer <= 0.0f)
                delaySprite.gameObject.SetActive(false);
            else
            {
                Vector3 theScale = delaySprite.scale;
                // The delay bar shrinks with the cooldown; 0.125 of 0.25 seconds left gives a
                // width of 50.
                theScale.x = 100 * (swipeDelayTimer / swipeDelay);
                delaySprite.scale = theScale;
            }
        }

        // A press is read only while a swipe is awaited and the cooldown has ended; otherwise only
        // a release is watched for.
        if (waitingForSwipe && swipeDelayTimer <= 0.0f)
        {
            // update hand timer
            if (handDelayTimer > 0.0f)
            {
                handDelayTimer -= Time.deltaTime;
                // The strict check means the hand reappears on the first frame the timer drops
                // below zero.
                if (handDelayTimer < 0.0f)
                {
                    handDelayTimer = 0.0f;

                    // display swipe gui hand
                    GUILabelManager.instance.ShowGameHand(TutorialHandType.Slice, BattleHelper.GetAveragePosition(_targets) + handOffset, null, TutorialHandDirection.Left, 2.0f, "Tutorial");
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                isPressedDown = true;

                swipeStartPosition = Input.mousePosition;
                // The press point is converted to world space so it can be compared with the
                // pointer's later world positions.
                swipeStartWorldPosition = Camera.main.ScreenToWorldPoint(swipeStartPosition);
            }
            else if (isPressedDown)
            {
                Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                float distance = Vector3.Distance(swipeStartWorldPosition, mousePosition);
                // The swipe completes as soon as the threshold is crossed; the end point is the
                // pointer's world position on that frame.
                if (distance >= swipeDistance)
                {
                    swipeOccurred = true;
                    numSwipes += 1;
                    // No further swipe is read until the button is released, so one drag yields
                    // only one swipe.
                    waitingForSwipe = false;

                    swipeEndWorldPosition = mousePosition;
                    swipeDelayTimer = swipeDelay;

                    delaySprite.gameObject.SetActive(true);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // Released short of a swipe: the press ends.
                    isPressedDown = false;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isPressedDown = false;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // wait for the player to mouse up again
            isPressedDown = false;
            // Releasing the button during cooldown, or after a swipe, makes the next press
            // eligible again.
            waitingForSwipe = true;
        }
    }
    #endregion

    #region Reset
    /// <summary>
    /// Scale and colour are restored before the bars return to the pool, and the references are
    /// cleared so Init must fetch fresh ones.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        timerSprite.scale = Vector3.one;
        ObjectPool.PoolObject2(timerSprite.gameObject, false);

        delaySprite.scale = Vector3.one;
        delaySprite.color = Color.white;
        ObjectPool.PoolObject2(delaySprite.gameObject, false);

        timerSprite = null;
        delaySprite = null;
    }
    #endregion
}
