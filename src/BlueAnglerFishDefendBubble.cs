/*
 * The caster summons a bubble shield, flies it onto the first target and leaves it attached there.
 * Init looks up the target's characterName in shieldedAllies to take the matching bubble from the
 * pool. Play then shows the bubble at the caster and waits for frame 30 of its intro. It then
 * tweens the bubble onto the target, waits for the intro to end and adds a BlueAnglerFishBubble
 * component to the target, initialised with the bubble. Init must run before Play, because Play
 * relies on target and bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class BlueAnglerFishDefendBubble : ActionEffect
{
	/// <summary>
	/// Maps a target's characterName to the pool key of its bubble display; a name missing from
	/// this table makes the indexer in Init throw KeyNotFoundException.
	/// </summary>
	public static Dictionary<string,string> shieldedAllies = new Dictionary<string, string> 
	{
		{"Blue Angler Fish", "BlueAnglerFishBubbleDisplay"},
		{"Blue Jelly Fish", "BlueJellyFishBubbleDisplay"},
		{"Blue Puffer Fish", "BluePufferFishBubbleDisplay"},
		{"Blue Star Fish", "BlueStarFishBubbleDisplay"},
	};
	
	private BattleCharacter target;
	private BlueAnglerFishBubbleDisplay bubble;

	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
		
		// Only the first target is shielded; any further targets are ignored.
		target = _targets[0];
		bubble = ObjectPool.instance.GetObjectByComponent<BlueAnglerFishBubbleDisplay>(shieldedAllies[target.characterName]);
	}
	
	public override IEnumerator Play()
	{
		StartCoroutine(base.Play());

		_caster.animator.Play("defendBubble");
		
		bubble.caster = _caster;
		bubble.transform.position = _caster.transform.position;
		// The bubble copies the caster's facing so its intro plays the same way round.
		bubble.direction.direction = _caster.direction.direction;
		bubble.gameObject.SetActive(true);
		bubble.animator.Play("intro", true);
		
		_caster.sortable.AddLinkedSortable(bubble.sortable);
		
		AEAnimationTk2d anim = bubble.animator.currentAnim;
		
		// Frame 30 of the intro is where the bubble starts to travel; until then it stays at the
		// caster's position.
		while (anim.currentFrame < 30) {
			yield return null;
		}

		// Takes the target's sorting order before the move so the bubble draws on the target's
		// layer when it arrives.
		bubble.animator.sortingOrder = target.animator.sortingOrder;
		// The flight lasts 19 intro frames (about 0.63 s at 1/30 s per frame); bubble.offset.x is
		// mirrored by the target's facing, so the offset points to the same side of the target
		// either way.
		Tweener tween = HOTween.To(bubble.transform, 19 * anim.frameDuration, new TweenParms()
		                           .Prop("position", target.transform.position + new Vector3(bubble.offset.x * target.direction.directionVector.x, bubble.offset.y, 0))
		                           .Ease(EaseType.EaseInOutSine));
		
		yield return StartCoroutine(tween.WaitForCompletion());
		
		while (anim.isPlaying) {
			yield return null;
		}

		// The bubble object is passed to the new component; this effect keeps no further hold on
		// it.
		BlueAnglerFishBubble fishBubble = target.gameObject.AddComponent<BlueAnglerFishBubble>();

		fishBubble.Init(bubble);
	}


	protected override void Reset()
	{
		base.Reset();
	}
}
