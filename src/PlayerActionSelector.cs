using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the radial ActionSelector over the hero the player taps and passes on what is picked. In
/// Explore mode only the leader listens and only the backpack opens; in Battle mode every hero of
/// the battle's party listens. It lives across scenes, so its listeners must remove themselves.
/// </summary>
public static class PlayerActionSelector
{
#region Fields

	/// <summary>
	/// Raised when an action or item on the open selector is tapped. The selector stays open.
	/// </summary>
	public static event Action<PlayerCharacter, IAction> ActionSelected;

	/// <summary>
	/// Raised after the selector opened over a tapped hero.
	/// </summary>
	public static event Action<PlayerCharacter> CharacterSelected;

	/// <summary>
	/// Raised when an action's description bubble is shown.
	/// </summary>
	public static event Action<PlayerCharacter, IAction> DescriptionDisplayed;

	/// <summary>
	/// Raised once the backpack's item buttons are in place.
	/// </summary>
	public static event System.Action ItemsOpened;

	/// <summary>
	/// Raised when the player leaves the selector: by tapping elsewhere or the same hero again, or by
	/// picking an action (Deselect).
	/// </summary>
	public static event System.Action Deselected;

	/// <summary>
	/// While false, only ForceClose closes the selector.
	/// </summary>
	public static bool canDeselect = true;

	private static bool _isEnabled;
	private static PlayerActionSelectorMode _mode = PlayerActionSelectorMode.Explore;
	private static ActionSelector _selector;
	private static PlayerCharacter _selectedCharacter;
	private static List<BattleCharacter> _listening = new List<BattleCharacter>();

#endregion

#region Properties

	/// <summary>
	/// While enabled, tapping a hero opens the selector. Disabling closes it.
	/// </summary>
	public static bool isEnabled
	{
		get { return _isEnabled; }
		set
		{
			if (value == _isEnabled)
			{
				return;
			}
			_isEnabled = value;

			if (_isEnabled)
			{
				Listen();
			}
			else
			{
				StopListening();
				ForceClose();
			}
		}
	}

	public static PlayerActionSelectorMode mode { get { return _mode; } }

	/// <summary>
	/// The hero whose selector is open, or null.
	/// </summary>
	public static PlayerCharacter selectedCharacter { get { return _selectedCharacter; } }

	private static ActionSelector selector
	{
		get
		{
			if (_selector == null)
			{
				_selector = ObjectPool.instance.GetObjectByComponent<ActionSelector>("ActionSelector", false);
				if (_selector != null)
				{
					_selector.ActionSelected += HandleActionSelected;
					_selector.DescriptionDisplayed += HandleDescriptionDisplayed;
					_selector.ItemsOpened += HandleItemsOpened;
				}
			}
			return _selector;
		}
	}

#endregion

#region Custom Methods

	/// <summary>
	/// Switches between exploring and battle. The enabled state carries over to the new heroes.
	/// </summary>
	public static void SetMode(PlayerActionSelectorMode newMode)
	{
		if (newMode == _mode)
		{
			return;
		}

		bool wasEnabled = _isEnabled;
		isEnabled = false;
		_mode = newMode;
		isEnabled = wasEnabled;
	}

	/// <summary>
	/// Closes the selector whatever canDeselect says.
	/// </summary>
	public static void ForceClose()
	{
		GameCamera camera = GameCamera.instance;
		if (camera != null && camera.screenTouch != null)
		{
			camera.screenTouch.OnDown -= HandleScreenDown;
		}

		if (_selector != null && _selectedCharacter != null)
		{
			_selector.Hide();
		}
		_selectedCharacter = null;
	}

	/// <summary>
	/// Forgets the scene's heroes and selector, for when the scene goes away.
	/// </summary>
	public static void Reset()
	{
		ForceClose();
		StopListening();
		_isEnabled = false;
		_mode = PlayerActionSelectorMode.Explore;
		canDeselect = true;
		if (_selector != null)
		{
			_selector.ActionSelected -= HandleActionSelected;
			_selector.DescriptionDisplayed -= HandleDescriptionDisplayed;
			_selector.ItemsOpened -= HandleItemsOpened;
		}
		_selector = null;
	}

	public static ActionButton GetActionButtonByName(string actionName)
	{
		return (_selector != null) ? _selector.GetActionButtonByName(actionName) : null;
	}

	public static ActionButton GetItemsButton()
	{
		return (_selector != null) ? _selector.GetItemsButton() : null;
	}

	/// <summary>
	/// Turns every shown button's input on or off, except the ones in ignore.
	/// </summary>
	public static void EnableAllButtons(bool enable, List<ActionButton> ignore)
	{
		if (_selector != null)
		{
			_selector.EnableAllButtons(enable, ignore);
		}
	}

	/// <summary>
	/// Turns every shown button's input on or off, except the actions named in ignore.
	/// </summary>
	public static void EnableAllButtons(bool enable, List<string> ignore)
	{
		if (_selector != null)
		{
			_selector.EnableAllButtons(enable, ignore);
		}
	}

	/// <summary>
	/// Turns the backpack's page arrows on or off.
	/// </summary>
	public static void EnableNavigation(bool enable)
	{
		if (_selector != null)
		{
			_selector.EnableNavigation(enable);
		}
	}

	private static void Listen()
	{
		List<PlayerCharacter> heroes = new List<PlayerCharacter>();
		if (_mode == PlayerActionSelectorMode.Battle)
		{
			if (BattleController.instance != null)
			{
				heroes.AddRange(BattleController.instance.party);
			}
		}
		else if (GameController.instance != null && GameController.instance.party != null && GameController.instance.party.Count > 0)
		{
			heroes.Add(GameController.instance.party[0]);
		}

		for (int i = 0; i < heroes.Count; i++)
		{
			BattleCharacter bc = heroes[i].battleChar;
			bc.uiItem.OnDownUIItem += HandleCharacterDown;
			_listening.Add(bc);

			// In battle the current step decides who may be tapped.
			if (_mode == PlayerActionSelectorMode.Explore)
			{
				bc.uiItemEnabled = true;
			}
		}
	}

	private static void StopListening()
	{
		for (int i = 0; i < _listening.Count; i++)
		{
			BattleCharacter bc = _listening[i];
			if (bc == null || bc.uiItem == null)
			{
				continue;
			}
			bc.uiItem.OnDownUIItem -= HandleCharacterDown;
			if (_mode == PlayerActionSelectorMode.Explore)
			{
				bc.uiItemEnabled = false;
			}
		}
		_listening.Clear();
	}

	private static void Open(PlayerCharacter playerCharacter)
	{
		if (_mode == PlayerActionSelectorMode.Explore && !playerCharacter.canUseItems)
		{
			return;
		}

		ActionSelector actionSelector = selector;
		if (actionSelector == null)
		{
			return;
		}

		ForceClose();
		_selectedCharacter = playerCharacter;
		actionSelector.Init(playerCharacter);

		if (_mode == PlayerActionSelectorMode.Battle)
		{
			actionSelector.Show(BattleController.instance.starCount);
		}
		else
		{
			actionSelector.ShowItemsOnly();
		}

		GameCamera.instance.screenTouch.OnDown += HandleScreenDown;

		if (CharacterSelected != null)
		{
			CharacterSelected(playerCharacter);
		}
	}

	/// <summary>
	/// Closes the selector and raises Deselected.
	/// </summary>
	public static void Deselect()
	{
		ForceClose();
		if (Deselected != null)
		{
			Deselected();
		}
	}

	private static void HandleCharacterDown(tk2dUIItem item)
	{
		if (!_isEnabled)
		{
			return;
		}

		PlayerCharacter playerCharacter = item.GetComponentInParent<PlayerCharacter>();
		if (playerCharacter == null)
		{
			return;
		}

		// Tapping the open hero again closes the selector.
		if (playerCharacter == _selectedCharacter)
		{
			if (canDeselect)
			{
				Deselect();
			}
			return;
		}

		if (_selectedCharacter != null && !canDeselect)
		{
			return;
		}

		Open(playerCharacter);
	}

	private static void HandleScreenDown()
	{
		if (canDeselect && _selectedCharacter != null)
		{
			Deselect();
		}
	}

	private static void HandleActionSelected(IAction action)
	{
		if (_selectedCharacter != null && ActionSelected != null)
		{
			ActionSelected(_selectedCharacter, action);
		}
	}

	private static void HandleDescriptionDisplayed(IAction action)
	{
		if (_selectedCharacter != null && DescriptionDisplayed != null)
		{
			DescriptionDisplayed(_selectedCharacter, action);
		}
	}

	private static void HandleItemsOpened()
	{
		if (ItemsOpened != null)
		{
			ItemsOpened();
		}
	}

#endregion
}
