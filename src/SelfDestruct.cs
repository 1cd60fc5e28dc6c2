using UnityEngine;

/// <summary>
/// Puts its object back in the pool (or destroys it when not pooled) after a time.
/// </summary>
public class SelfDestruct : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Seconds left; below zero when no time is set.
	/// </summary>
	public float time = -1f;

#endregion

#region Custom Methods

	/// <summary>
	/// Removes the object that many seconds from now.
	/// </summary>
	public void SetTime(float seconds)
	{
		time = seconds;
	}

	private void Update()
	{
		if (time < 0f)
		{
			return;
		}

		time -= Time.deltaTime;
		if (time < 0f)
		{
			ObjectPool.PoolObject2(gameObject, true);
		}
	}

#endregion

}
