using UnityEngine;
using System.Collections;

/// <summary>
/// Put on an ally by the angler fish's defend bubble. The next hit on the ally does no damage (the attack
/// checks for this component) and pops the bubble through Use, which removes it. The bubble also goes when its
/// holder is disabled.
/// </summary>
public class BlueAnglerFishBubble : MonoBehaviour
{
	#region Fields

	private BlueAnglerFishBubbleDisplay _display;
	private bool _isUsed;

	#endregion

	#region Custom Methods

	/// <summary>
	/// Takes over the shown bubble. A bubble already on the holder pops, so only the new one is left.
	/// </summary>
	public void Init(BlueAnglerFishBubbleDisplay display)
	{
		BlueAnglerFishBubble[] bubbles = GetComponents<BlueAnglerFishBubble>();
		for(int i = 0; i < bubbles.Length; i++)
		{
			if(bubbles[i] != this)
			{
				bubbles[i].Remove();
			}
		}

		_display = display;
		_isUsed = false;
	}

	/// <summary>
	/// Pops the bubble after it took a hit: the component goes at once, so the next hit lands, and the bubble
	/// plays its pop clip and returns to the pool.
	/// </summary>
	public IEnumerator Use()
	{
		if(_isUsed)
		{
			yield break;
		}

		_isUsed = true;
		BlueAnglerFishBubbleDisplay display = _display;
		_display = null;
		Destroy(this);

		if(display == null)
		{
			yield break;
		}

		GFAudioManager.instance.PlayClip(display.popSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

		if(display.animator != null && display.animator.ContainsClip(display.popClip))
		{
			display.animator.returnToDefault = false;
			display.animator.Play(display.popClip, true, true, false);
			AEAnimationTk2d anim = display.animator.currentAnim;
			while(anim != null && anim.isPlaying)
			{
				yield return null;
			}

			display.animator.returnToDefault = true;
		}

		ObjectPool.PoolObject2(display.gameObject, false);
	}

	/// <summary>
	/// Takes the bubble away without a hit.
	/// </summary>
	private void Remove()
	{
		_isUsed = true;

		if(_display != null)
		{
			ObjectPool.PoolObject2(_display.gameObject, false);
			_display = null;
		}

		Destroy(this);
	}

	void OnDisable()
	{
		if(!_isUsed)
		{
			Remove();
		}
	}

	#endregion
}
