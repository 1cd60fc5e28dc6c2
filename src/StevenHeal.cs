/*
 * Plays the caster's heal animation and, on frame healFrame, heals the first target by healAmount
 * plus the caster's duration bonus for this action, plays its healed animation and a heal sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StevenHeal : ActionEffect
{
	private static string lastClipName = string.Empty;
	
	private BattleCharacter _target;
	
	public int healAmount = 10;
	public int healFrame = 30;
	public List<AudioClip> healClips = new List<AudioClip>();
	
	public override void Init(BattleCharacter caster, List<BattleCharacter> targets, BattleController battleController, IAction action)
	{
		base.Init(caster, targets, battleController, action);
	}
	
	public override IEnumerator Play()
	{
		_target = _targets[0];
		
		_caster.animator.Play("heal");
		
		AfterEffectAnimation anim = _caster.animator.currentAnim;
		
		// The frame handler is attached only while the animation plays and removed once it stops.
		anim.OnEnterFrame += OnEnterFrame;
		
		while(anim.isPlaying)
			yield return null;
		
		anim.OnEnterFrame -= OnEnterFrame;
	}
	
	private void OnEnterFrame(int frame)
	{
		if(frame == healFrame)
		{
			_target.Heal(healAmount + _caster.GetAbilityDurationBonus(_action));
			
			_target.animator.Play("healed");
			
			List<AudioClip> healClips = new List<AudioClip>();
			
			healClips.AddRange(this.healClips);
			healClips.AddRange(_target.sounds.healedSounds);
			
			if(healClips.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, healClips.Count);
				// lastClipName is static, so repeats are avoided across every heal; a repeat steps
				// to the next clip, wrapping index 2 of 3 to 0, though a single clip still
				// repeats.
				if(healClips[index].name.Equals(lastClipName))
				{
					index++;
					if(index >= healClips.Count)
					{
						index = 0;
					}
				}
				GFAudioManager.instance.PlayClip(healClips[index], 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
				lastClipName = healClips[index].name;
			}	
		}
	}
}
