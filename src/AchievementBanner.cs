using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The banner that shows an unlocked achievement for a few seconds. Achievements unlocked while
/// one is showing wait their turn.
/// </summary>
public class AchievementBanner : MonoBehaviour
{

#region Fields

	public tk2dTextMesh titleText;
	public tk2dTextMesh descriptionText;
	public Animator animator;

	/// <summary>
	/// How long each achievement stays, in real seconds (the banner also shows while paused).
	/// </summary>
	public float showTime = 3f;
	public float outroTime = 0.25f;

	private static Queue<AchievementData> _queue = new Queue<AchievementData>();
	private static AchievementBanner _showing;

#endregion

#region Custom Methods

	/// <summary>
	/// Shows the achievement, or queues it behind the one showing. Null is ignored.
	/// </summary>
	public static void ShowAchievement(AchievementData achievement)
	{
		if (achievement == null)
		{
			return;
		}

		_queue.Enqueue(achievement);
		if (_showing == null)
		{
			ShowNext();
		}
	}

	private static void ShowNext()
	{
		if (_queue.Count == 0)
		{
			_showing = null;
			return;
		}

		_showing = ObjectPool.instance.GetObjectByComponent<AchievementBanner>("AchievementBanner", true);
		if (_showing == null)
		{
			_queue.Clear();
			return;
		}
		_showing.StartCoroutine(_showing.Play(_queue.Dequeue()));
	}

	private IEnumerator Play(AchievementData achievement)
	{
		titleText.text = achievement.title;
		descriptionText.text = achievement.description;
		if (animator != null)
		{
			animator.Play("Intro");
		}

		float end = Time.realtimeSinceStartup + showTime;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}

		if (animator != null)
		{
			animator.Play("Outro");
		}
		end = Time.realtimeSinceStartup + outroTime;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}

		ObjectPool.PoolObject2(gameObject, false);
		_showing = null;
		ShowNext();
	}

#endregion

}
