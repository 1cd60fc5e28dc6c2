using UnityEngine;

/// <summary>
/// Put on a tappable object in a room: while a finger is down on it, the game's input (room swiping,
/// action selection) is off, so pressing the object does not also swipe. Disabling it gives input back.
/// </summary>
public class InputDisabler : MonoBehaviour
{

#region Fields

	public tk2dUIItem uiItem;

	private bool _holding;

#endregion

#region Custom Methods

	private void Awake()
	{
		if (uiItem == null)
		{
			uiItem = GetComponent<tk2dUIItem>();
		}
	}

	private void OnEnable()
	{
		uiItem.OnDown += HandleDown;
		uiItem.OnRelease += HandleRelease;
	}

	private void OnDisable()
	{
		uiItem.OnDown -= HandleDown;
		uiItem.OnRelease -= HandleRelease;
		HandleRelease();
	}

	private void HandleDown()
	{
		if (!_holding && GameController.instance != null)
		{
			_holding = true;
			GameController.instance.DisableInput(this);
		}
	}

	private void HandleRelease()
	{
		if (_holding)
		{
			_holding = false;
			if (GameController.instance != null)
			{
				GameController.instance.EnableInput(this);
			}
		}
	}

#endregion

}
