using UnityEngine;

/// <summary>
/// Speech bubble over the action selector with the held action's name, description and cost.
/// Flipped, it hangs below its point instead of above it.
/// </summary>
public class ActionDescriptionBubble : MonoBehaviour
{
#region Fields

	public Animation animator;
	public tk2dSlicedSprite background;
	public tk2dTextMesh nameText;
	public tk2dTextMesh descriptionText;

	/// <summary>
	/// Gap between the bubble's point and its text.
	/// </summary>
	public float textOffset = 10f;

	private bool _isFlipped;

#endregion

#region Properties

	public bool isFlipped
	{
		get { return _isFlipped; }
		set
		{
			_isFlipped = value;
			background.FlipY = _isFlipped;

			// The text sits on the bubble's side of the point: above it, or below when flipped.
			float y = (background.dimensions.y * 0.5f + textOffset) * (_isFlipped ? -1f : 1f);
			Vector3 position = nameText.transform.localPosition;
			float gap = position.y - descriptionText.transform.localPosition.y;
			position.y = y + gap * 0.5f;
			nameText.transform.localPosition = position;

			position = descriptionText.transform.localPosition;
			position.y = y - gap * 0.5f;
			descriptionText.transform.localPosition = position;
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Fills in the action's name and description, in the current language.
	/// </summary>
	public void Init(IAction action)
	{
		Ability ability = action as Ability;
		Consumable item = action as Consumable;
		if (ability != null)
		{
			nameText.text = Localize(ability.actionNameKey, ability.actionName).ToUpper();
			descriptionText.text = Localize(ability.useDescriptionKey, ability.useDescription);
		}
		else if (item != null)
		{
			nameText.text = Localize(item.actionNameKey, item.actionName).ToUpper();
			descriptionText.text = Localize(item.useDescriptionKey, item.useDescription);
		}
		else
		{
			nameText.text = action.actionName.ToUpper();
			descriptionText.text = string.Empty;
		}
	}

	private static string Localize(string key, string fallback)
	{
		if (string.IsNullOrEmpty(key))
		{
			return fallback ?? string.Empty;
		}

		string text = Language.Get(key, "ITEMS,ABILITIES,ACHIEVEMENTS");
		return string.IsNullOrEmpty(text) ? (fallback ?? string.Empty) : text;
	}

#endregion
}
