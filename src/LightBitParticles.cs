using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Light bits dropped by a defeated enemy: they burst out, then fly one after another to a target (the
/// currency counter), speeding up as they go. Each bit that arrives adds one to the active inventory's
/// currency; when all have arrived the object goes back to the pool.
/// </summary>
public class LightBitParticles : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Seconds between one bit setting off and the next.
	/// </summary>
	public float interval = 0.03f;

	public AudioClip collectSound;

	private int _inFlight;

#endregion

#region Custom Methods

	/// <summary>
	/// Sends count bits to the target after delay; they start at speed units a second, multiplied by
	/// acceleration every frame.
	/// </summary>
	public void Send(int count, GameObject target, float delay, int speed, float acceleration)
	{
		if (particleSystem != null)
		{
			particleSystem.Play();
		}
		_inFlight += count;
		StartCoroutine(Fly(count, target, delay, speed, acceleration));
	}

	private IEnumerator Fly(int count, GameObject target, float delay, float speed, float acceleration)
	{
		yield return new WaitForSeconds(delay);

		// Each bit: the distance covered and its current speed; bit i sets off i * interval later.
		List<float> covered = new List<float>();
		List<float> speeds = new List<float>();
		float elapsed = 0f;
		int arrived = 0;

		while (arrived < count)
		{
			elapsed += Time.deltaTime;
			while (covered.Count < count && covered.Count * interval <= elapsed)
			{
				covered.Add(0f);
				speeds.Add(speed);
			}

			float distance = target != null ? Vector3.Distance(transform.position, target.transform.position) : 0f;
			for (int i = 0; i < covered.Count; ++i)
			{
				if (covered[i] < 0f)
				{
					continue;
				}
				covered[i] += speeds[i] * Time.deltaTime;
				speeds[i] *= acceleration;
				if (covered[i] >= distance)
				{
					covered[i] = -1f;
					arrived++;
					_inFlight--;
					PlayerGameState.instance.activeInventory.AddCurrency(1, arrived == count);
					if (collectSound != null)
					{
						GFAudioManager.instance.PlayClip(collectSound, 1f, false, 0f, 128, GFAudioManager.SFX_GROUP);
					}
				}
			}
			yield return null;
		}

		if (particleSystem != null)
		{
			particleSystem.Stop();
		}
		if (_inFlight <= 0)
		{
			_inFlight = 0;
			ObjectPool.PoolObject2(gameObject, false);
		}
	}

#endregion

}
