using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// A meteor falling on a battle character. Once enabled with its character set it appears startOffset away from the character
/// (mirrored to the character's far side), at a random scale between minScale and maxScale, and flies to the
/// character's centre at speed units a second. On impact it leaves an explosion, raises Hit with the character
/// and goes back to the pool. Hit's listeners are dropped after each impact.
/// </summary>
public class OrangeBossMeteor : MonoBehaviour
{
	#region Fields

	public BattleCharacter character;
	public float minScale = 1f;
	public float maxScale = 1f;
	public float speed = 400f;
	public Vector3 startOffset = new Vector3(-200f, 400f, 0f);
	/// <summary>
	/// Pool name of the explosion left on impact; none when empty.
	/// </summary>
	public string explosionPoolName = string.Empty;
	public AudioClip fallSound;
	public AudioClip impactSound;

	private Tweener _fallTween;

	/// <summary>
	/// Raised with the character when the meteor lands.
	/// </summary>
	public event System.Action<BattleCharacter> Hit;

	#endregion

	#region Custom Methods

	void Update()
	{
		if(character != null && _fallTween == null)
		{
			StartCoroutine(Fall());
		}
	}

	void OnDisable()
	{
		if(_fallTween != null)
		{
			_fallTween.Kill();
			_fallTween = null;
		}
	}

	private IEnumerator Fall()
	{
		Vector3 target = character.center;
		Vector3 offset = startOffset;
		offset.x *= -character.direction.directionVector.x;

		float scale = Random.Range(minScale, maxScale);
		transform.localScale = new Vector3(scale, scale, 1f);
		transform.position = target + offset;

		GFAudioManager.instance.PlayClip(fallSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

		_fallTween = HOTween.To(transform, speed, new TweenParms().Prop("position", target).Ease(EaseType.EaseInSine).SpeedBased());
		yield return StartCoroutine(_fallTween.WaitForCompletion());
		_fallTween = null;

		GFAudioManager.instance.PlayClip(impactSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);

		GameObject explosion = string.IsNullOrEmpty(explosionPoolName) ? null : ObjectPool.instance.GetObjectForType(explosionPoolName, false, target, true);
		if(explosion != null)
		{
			explosion.transform.localScale = new Vector3(scale, scale, 1f);
			tk2dSpriteAnimator explosionAnimator = explosion.GetComponent<tk2dSpriteAnimator>();
			if(explosionAnimator != null)
			{
				explosionAnimator.PlayFromFrame(0);
			}
		}

		BattleCharacter hitCharacter = character;
		System.Action<BattleCharacter> hit = Hit;
		Hit = null;
		character = null;

		if(hit != null)
		{
			hit(hitCharacter);
		}

		ObjectPool.PoolObject2(gameObject, false);
	}

	#endregion
}
