using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the tutorials' and hints' text labels and pointing hands. A label is a pooled
/// "GUILabel" text mesh placed at the anchor of its TextAnchor row plus an offset, and known by
/// its text; a row shows one label at a time. A hand is a pooled "TutorialHand": ShowHand places one on the GUI and ShowGameHand one
/// in the game world, each replacing the last of its kind.
/// </summary>
public class GUILabelManager : MonoBehaviour
{

#region Fields

	/// <summary>
	/// Where labels of the upper, middle and lower TextAnchor rows go. An unset anchor uses this
	/// object.
	/// </summary>
	public Transform upperAnchor;
	public Transform middleAnchor;
	public Transform lowerAnchor;

	public string labelPoolName = "GUILabel";
	public string handPoolName = "TutorialHand";

	/// <summary>
	/// How long a removed hand takes to fade out.
	/// </summary>
	public float handFadeTime = 0.25f;

	private Dictionary<string, tk2dTextMesh> _labels = new Dictionary<string, tk2dTextMesh>();
	private TutorialHand _hand;
	private TutorialHand _gameHand;

	private static GUILabelManager _instance;

#endregion

#region Properties

	public static GUILabelManager instance
	{
		get
		{
			return _instance;
		}
	}

#endregion

#region Custom Methods

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Shows a text label. A duration above 0 removes it after that many seconds (real seconds
	/// with ignoreTimeScale, so it also runs while the game is paused); -1 keeps it until
	/// RemoveLabel. Showing a text already shown moves that label; another text shown on the same
	/// row goes.
	/// </summary>
	public void ShowLabel(string text, TextAnchor anchor, Vector3 offset, float duration = -1f, bool ignoreTimeScale = false, string sortingLayerName = "Default")
	{
		// One label a row: a new text takes the place of the one shown at the same anchor.
		foreach (KeyValuePair<string, tk2dTextMesh> shown in new List<KeyValuePair<string, tk2dTextMesh>>(_labels))
		{
			if (shown.Key != text && shown.Value != null && shown.Value.transform.parent == GetAnchor(anchor))
			{
				RemoveLabel(shown.Key);
			}
		}

		tk2dTextMesh label;
		if (!_labels.TryGetValue(text, out label) || label == null)
		{
			label = ObjectPool.instance.GetObjectByComponent<tk2dTextMesh>(labelPoolName, false);
			_labels[text] = label;
		}

		label.text = text;
		label.transform.parent = GetAnchor(anchor);
		label.transform.localPosition = offset;
		if (label.renderer != null)
		{
			label.renderer.sortingLayerName = sortingLayerName;
		}
		label.gameObject.SetActive(true);

		if (duration > 0f)
		{
			StartCoroutine(RemoveLabelAfter(text, label, duration, ignoreTimeScale));
		}
	}

	/// <summary>
	/// Takes away the label showing that text, if any.
	/// </summary>
	public void RemoveLabel(string text)
	{
		tk2dTextMesh label;
		if (text == null || !_labels.TryGetValue(text, out label))
		{
			return;
		}

		_labels.Remove(text);
		if (label != null)
		{
			ObjectPool.PoolObject2(label.gameObject, false);
		}
	}

	/// <summary>
	/// Shows the GUI hand, at offset from the parent (a GUI object).
	/// </summary>
	public void ShowHand(TutorialHandType type, Vector3 offset, Transform parent, TutorialHandDirection direction, string sortingLayerName = "Default")
	{
		RemoveHand();
		_hand = PlaceHand(type, offset, parent, direction, 1f, sortingLayerName);
	}

	public void RemoveHand()
	{
		FadeOutHand(_hand);
		_hand = null;
	}

	/// <summary>
	/// Shows the game-world hand, at offset from the parent (or at offset in the world with no
	/// parent), at the given scale.
	/// </summary>
	public void ShowGameHand(TutorialHandType type, Vector3 offset, Transform parent, TutorialHandDirection direction, float scale = 1f, string sortingLayerName = "Default")
	{
		RemoveGameHand();
		_gameHand = PlaceHand(type, offset, parent, direction, scale, sortingLayerName);
	}

	public void RemoveGameHand()
	{
		FadeOutHand(_gameHand);
		_gameHand = null;
	}

	private TutorialHand PlaceHand(TutorialHandType type, Vector3 offset, Transform parent, TutorialHandDirection direction, float scale, string sortingLayerName)
	{
		TutorialHand hand = ObjectPool.instance.GetObjectByComponent<TutorialHand>(handPoolName, false);
		hand.transform.parent = parent;
		if (parent != null)
		{
			hand.transform.localPosition = offset;
		}
		else
		{
			hand.transform.position = offset;
		}

		hand.gameObject.SetActive(true);
		hand.type = type;
		hand.direction = direction;
		hand.sortingLayerName = sortingLayerName;

		// The direction sets the hand's own scale (Right mirrors it), so the size multiplies it.
		hand.transform.localScale = Vector3.Scale(hand.transform.localScale, new Vector3(scale, scale, 1f));
		return hand;
	}

	/// <summary>
	/// The hand fades and then goes back to the pool by itself.
	/// </summary>
	private void FadeOutHand(TutorialHand hand)
	{
		if (hand == null)
		{
			return;
		}

		if (hand.gameObject.activeInHierarchy)
		{
			// Off its parent, so that a parent hidden during the fade (a closing selector's button) cannot stop it.
			hand.transform.parent = transform;
			hand.FadeOut(handFadeTime);
		}
		else
		{
			ObjectPool.PoolObject2(hand.gameObject, false);
		}
	}

	private Transform GetAnchor(TextAnchor anchor)
	{
		Transform result = null;
		switch (anchor)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				result = upperAnchor;
				break;
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
			case TextAnchor.MiddleRight:
				result = middleAnchor;
				break;
			default:
				result = lowerAnchor;
				break;
		}
		return result != null ? result : transform;
	}

	private IEnumerator RemoveLabelAfter(string text, tk2dTextMesh label, float duration, bool ignoreTimeScale)
	{
		if (ignoreTimeScale)
		{
			float end = Time.realtimeSinceStartup + duration;
			while (Time.realtimeSinceStartup < end)
			{
				yield return null;
			}
		}
		else
		{
			yield return new WaitForSeconds(duration);
		}

		// Only the label shown by this call goes; a newer showing of the same text stays.
		tk2dTextMesh current;
		if (_labels.TryGetValue(text, out current) && current == label)
		{
			RemoveLabel(text);
		}
	}

#endregion

}
