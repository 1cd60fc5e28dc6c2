using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// A short pooled text shown over the battle ("TOO EARLY", "LUCKY", "IMMUNE", ...): it rises from
/// where it is shown, fades out and goes back to the pool.
/// </summary>
public class BattleMessage : MonoBehaviour
{

#region Fields

	public tk2dTextMesh textMesh;
	public float riseDistance = 20f;
	public float duration = 1f;

	public Color positiveColor = new Color(1f, 0.85f, 0.25f, 1f);
	public Color negativeColor = new Color(1f, 0.35f, 0.35f, 1f);
	public Color luckyColor = new Color(0.4f, 1f, 0.4f, 1f);
	public Color otherColor = Color.white;

	private Tweener _tween;

#endregion

#region Custom Methods

	void Awake()
	{
		if (textMesh == null)
		{
			textMesh = GetComponentInChildren<tk2dTextMesh>();
		}
	}

	/// <summary>
	/// Shows the type's own text at the position.
	/// </summary>
	public void Show(BattleMessageType type, Vector3 position)
	{
		Show(type, DefaultKey(type), position);
	}

	/// <summary>
	/// Shows the text of the key (from the battle sheets) at the position.
	/// </summary>
	public void Show(BattleMessageType type, string key, Vector3 position)
	{
		string text = Language.Get(key, "UI,MENUS,GUI").Replace('_', ' ');
		Debug.Log("Battle message: " + text);

		transform.position = position;
		gameObject.SetActive(true);

		if (textMesh != null)
		{
			textMesh.text = text;
			textMesh.color = GetColor(type);
		}

		if (_tween != null)
		{
			_tween.Kill();
		}
		StopAllCoroutines();
		StartCoroutine(ShowSequence(position));
	}

	private IEnumerator ShowSequence(Vector3 position)
	{
		_tween = HOTween.To(transform, duration, new TweenParms().Prop("position", position + new Vector3(0f, riseDistance, 0f)).Ease(EaseType.EaseOutSine));
		yield return StartCoroutine(_tween.WaitForCompletion());
		_tween = null;

		if (textMesh != null)
		{
			textMesh.text = string.Empty;
		}
		ObjectPool.PoolObject2(gameObject, false);
	}

	private Color GetColor(BattleMessageType type)
	{
		switch (type)
		{
			case BattleMessageType.Positive:
				return positiveColor;
			case BattleMessageType.Negative:
				return negativeColor;
			case BattleMessageType.Lucky:
				return luckyColor;
		}
		return otherColor;
	}

	private static string DefaultKey(BattleMessageType type)
	{
		switch (type)
		{
			case BattleMessageType.Positive:
				return "NICE";
			case BattleMessageType.Negative:
				return "MISS";
			case BattleMessageType.Lucky:
				return "LUCKY";
			case BattleMessageType.Escape:
				return "ESCAPE";
		}
		return string.Empty;
	}

#endregion

}
