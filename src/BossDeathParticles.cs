using UnityEngine;
using System.Collections;

/// <summary>
/// The burst of light when a boss or prism creature dies: particles stream from here into a target (the
/// prism) for a time, then the object goes back to the pool, which callers wait for.
/// </summary>
public class BossDeathParticles : MonoBehaviour
{

#region Fields

	public AudioClip sound;

#endregion

#region Custom Methods

	/// <summary>
	/// Streams particles into the target for duration seconds (the emitter moving a step toward it every
	/// interval), waits for the last particles, then deactivates the object (back to the pool).
	/// </summary>
	public IEnumerator Play(GameObject target, float interval, float duration)
	{
		Vector3 start = transform.position;
		if (particleSystem != null)
		{
			particleSystem.Play();
		}
		if (sound != null)
		{
			GFAudioManager.instance.PlayClip(sound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
		}

		float elapsed = 0f;
		float nextBurst = 0f;
		while (elapsed < duration)
		{
			if (elapsed >= nextBurst && target != null)
			{
				transform.position = Vector3.Lerp(start, target.transform.position, elapsed / duration);
				nextBurst += Mathf.Max(interval, 0.001f);
			}
			yield return null;
			elapsed += Time.deltaTime;
		}

		if (particleSystem != null)
		{
			particleSystem.enableEmission = false;
			while (particleSystem.particleCount > 0)
			{
				yield return null;
			}
			particleSystem.enableEmission = true;
			particleSystem.Stop();
		}

		ObjectPool.PoolObject2(gameObject, false);
	}

#endregion

}
