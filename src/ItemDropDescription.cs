using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// The name of a dropped item, floating up over the character for a moment; it deactivates itself (back to
/// the pool) when done, which the character waits for before showing the next one.
/// </summary>
public class ItemDropDescription : MonoBehaviour
{

#region Fields

	public tk2dTextMesh nameText;

	/// <summary>
	/// How long the name shows.
	/// </summary>
	public float showTime = 1.5f;

	/// <summary>
	/// How far the name rises meanwhile.
	/// </summary>
	public float rise = 20f;

#endregion

#region Custom Methods

	private void OnEnable()
	{
		StartCoroutine(ShowSequence());
	}

	private IEnumerator ShowSequence()
	{
		// One frame so the caller can place the label first.
		yield return null;

		nameText.color = Color.white;
		HOTween.To(transform, showTime, new TweenParms().Prop("localPosition", new Vector3(0f, rise, 0f), true).Ease(EaseType.EaseOutSine));
		Tweener fade = HOTween.To(nameText, showTime * 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Delay(showTime * 0.5f).Ease(EaseType.Linear));
		yield return StartCoroutine(fade.WaitForCompletion());

		ObjectPool.PoolObject2(gameObject, false);
	}

#endregion

}
