/*
 * Drives one button of the battle action menu: it shows either an ability with its star cost or an
 * inventory item with its count, and turns the tk2d UI item's down, click and release callbacks
 * into Down, Tapped, Held and Release events. A press starts a coroutine that adds up frame time,
 * and if the total reaches timeForHold before release, Held fires and a later click can be
 * swallowed. Setting playerCharacter or action runs Refresh, which resets the visuals and then
 * configures them for the kind of action. Item buttons subscribe to the inventory's count changes,
 * and the action setter and OnDestroy detach that handler again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionButton : MonoBehaviour
{
	public StarCost starCost;
	public tk2dSprite background;
	public tk2dSprite icon;
	public tk2dSprite itemIcon;
	public tk2dUIItem uiItem;
	public tk2dUITweenItem tweenItem;
	public RadialPosition radialPosition;
	public float harmonyRequired;
	
	public bool holdCancelsTap = true;
	/// <summary>
	/// Seconds of continuous press before Held fires, compared against the deltaTime total built up
	/// in HoldCounter.
	/// </summary>
	public float timeForHold = 0.5f;
	
	/// <summary>
	/// A non-empty list makes the button a folder (see isFolder); the getter hands out this same
	/// list and nothing here fills it.
	/// </summary>
	private List<IAction> _actions = new List<IAction>();
	/// <summary>
	/// Handle to the running hold coroutine so release can stop it; null when no hold is being
	/// timed or after Held has fired.
	/// </summary>
	private IEnumerator _holdCounter;
	private bool _isEnabled = true;
	/// <summary>
	/// Seconds held during the current press, reset on every down and read by the click handler.
	/// </summary>
	private float _holdCount;
	private PlayerInventory _activeInventory;
	private PlayerCharacter _playerCharacter;
	private IAction _action;
	
	/// <summary>
	/// Grey at roughly 180 of 255 on each channel, used to dim the sprites of a disabled button.
	/// </summary>
	private static Color INACTIVE = new Color(0.7058824f, 0.7058824f, 0.7058824f);
	private static string ABILITY_BG = "gui_action_bg";
	private static string ITEM_BG = "gui_action_bg_steven";
	
	public event Action<ActionButton> Down;
	public event Action<ActionButton> Tapped;
	public event Action<ActionButton> Held;
	public event Action<ActionButton> Release;
	
	#region Monobehaviour Methods
	private void Awake ()
	{
		if (tweenItem == null)
		{
			tweenItem = GetComponent<tk2dUITweenItem>();
		}
	}
	
	private void Start ()
	{
		_activeInventory = PlayerGameState.instance.activeInventory;
	}
	
	private void OnEnable ()
	{
		// Paired with OnDisable, so a button that is deactivated and reactivated never ends up
		// with duplicate handlers.
		uiItem.OnDown += HandleOnDown;
		uiItem.OnClick += HandleOnClick;
		uiItem.OnRelease += HandleOnRelease;
	}
	
	private void OnDisable ()
	{
		uiItem.OnDown -= HandleOnDown;
		uiItem.OnClick -= HandleOnClick;
		uiItem.OnRelease -= HandleOnRelease;
	}
	
	private void OnDestroy ()
	{
		// Detaches the count handler Refresh may have attached, so inventory updates stop calling
		// into a destroyed button.
		if (_activeInventory != null)
		{
			_activeInventory.ItemCountUpdated -= HandleOnItemCountUpdated;
			_activeInventory = null;
		}
	}
	#endregion
	
	#region Public Methods
	/// <summary>
	/// Tints the cost text red when starCount is below the current ability's star cost for the
	/// player character, and white otherwise; for example, a cost of 3 with starCount 2 turns it
	/// red, and starCount 3 keeps it white.
	/// </summary>
	public void Init (int starCount, float harmonyPercent = 0.0f)
	{
		harmonyRequired = harmonyPercent;
		
		if (_action != null && 
		    starCount < _playerCharacter.battleChar.GetAbilityStarCost(_action))
		{
			starCost.costText.color = new Color(1f, 0.47058824f, 0.47058824f);
		}
		else
		{
			starCost.costText.color = Color.white;
		}
	}
	
	public void Enable ()
	{
		// Early returns in Enable and Disable make repeated calls cost nothing and keep _isEnabled
		// consistent with the sprite colours.
		if (_isEnabled)
		{
			return;
		}
		
		background.color = Color.white;
		icon.color = Color.white;
		itemIcon.color = Color.white;
		uiItem.enabled = true;
		
		_isEnabled = true;
	}
	
	public void Disable ()
	{
		if (!_isEnabled)
		{
			return;
		}
		
		background.color = INACTIVE;
		icon.color = INACTIVE;
		itemIcon.color = INACTIVE;
		
		_isEnabled = false;
	}
	
	public void RemoveAllListeners ()
	{
		// Setting the events to null inside the class drops every subscriber, including ones added
		// by other objects.
		Down = null;
		Tapped = null;
		Held = null;
		Release = null;
	}
	#endregion
	
	#region Event Handlers
	private void HandleOnDown ()
	{
		// Zeroing the count before starting a new counter keeps a fresh press from inheriting time
		// from an earlier hold.
		_holdCount = 0;
		
		_holdCounter = HoldCounter();
		StartCoroutine(_holdCounter);
		
		OnDown();
	}
	
	private void HandleOnRelease ()
	{
		// HoldCounter clears this field itself once Held fires, so a release after a completed
		// hold has nothing to stop.
		if (_holdCounter != null)
		{
			StopCoroutine(_holdCounter);
			_holdCounter = null;
		}
		
		OnRelease();
	}
	
	private void HandleOnClick ()
	{
		// if we've been holding long enough,
		// only do cancel behaviour if it's set
		if (_holdCount >= timeForHold && holdCancelsTap)
		{
			// With timeForHold 0.5, a 0.6 s press has already fired Held and returns here, while a
			// 0.3 s press falls through to Tapped.
			return;
		}
		
		// do single tap
		OnTapped();
	}
	
	private IEnumerator HoldCounter ()
	{
		while (_holdCount < timeForHold)
		{
			// The coroutine yields before adding deltaTime, so the press's first frame adds
			// nothing; the loop ends on the first frame the total reaches timeForHold.
			yield return null;
			_holdCount += Time.deltaTime;
		}
		
		_holdCounter = null;
		
		OnHeld();
	}
	
	private void Refresh ()
	{
		Reset();
		
		if (_action == null)
		{
			return;
		}
		
		// Item buttons reuse the star cost widget to show the item count with the star background
		// hidden, draw on itemIcon and sort at 8 instead of 9.
		if (_action is Item)
		{
			background.SetSprite(ITEM_BG);
			background.SortingOrder = 8;
			
			starCost.gameObject.SetActive(true);
			starCost.starBG.gameObject.SetActive(false);
			
			icon.gameObject.SetActive(false);
			starCost.costText.text = PlayerGameState.instance.activeInventory.GetNumItems(_action as Item).ToString();
			// The icon is shown only when SetSprite reports the name was found.
			itemIcon.gameObject.SetActive(itemIcon.SetSprite(_action.iconSpriteName));
			
			// Only item buttons follow inventory counts; the action setter detaches before
			// switching, and a second Refresh (a new player character) must not attach twice.
			PlayerGameState.instance.activeInventory.ItemCountUpdated -= HandleOnItemCountUpdated;
			PlayerGameState.instance.activeInventory.ItemCountUpdated += HandleOnItemCountUpdated;
			return;
		}
		
		background.SortingOrder = 9;
		
		// A zero-cost ability hides the cost badge entirely.
		if (_playerCharacter.battleChar.GetAbilityStarCost(_action) == 0)
		{
			starCost.gameObject.SetActive(false);
		}
		else
		{
			starCost.gameObject.SetActive(true);
			starCost.starBG.gameObject.SetActive(true);
			starCost.costText.text = _playerCharacter.battleChar.GetAbilityStarCost(_action).ToString();
		}
		
		itemIcon.gameObject.SetActive(false);
		// A null or empty sprite name skips SetSprite and hides the icon.
		icon.gameObject.SetActive(string.IsNullOrEmpty(_action.iconSpriteName) ? false : icon.SetSprite(_action.iconSpriteName));
	}

	/// <summary>
	/// Restores the default enabled ability look, so nothing set for a previous item or ability
	/// carries over when Refresh configures the new one.
	/// </summary>
	private void Reset ()
	{
		background.SetSprite(ABILITY_BG);
		background.SortingOrder = 9;
		
		starCost.gameObject.SetActive(false);
		starCost.starBG.gameObject.SetActive(true);
		starCost.costText.color = Color.white;
		
		icon.gameObject.SetActive(false);
		itemIcon.gameObject.SetActive(false);
		
		background.color = Color.white;
		icon.color = Color.white;
		itemIcon.color = Color.white;
		uiItem.enabled = true;
		
		_isEnabled = true;
	}
	
	private void HandleOnItemCountUpdated (Item item, int count)
	{
		// update text only
		if (item == _action)
		{
			starCost.costText.text = count.ToString();
		}
	}
	#endregion
	
	#region Call Events
	protected void OnDown ()
	{
		if (Down != null)
		{
			Down(this);
		}
	}
	
	protected void OnTapped ()
	{
		if (Tapped != null)
		{
			Tapped(this);
		}
	}
	
	protected void OnHeld ()
	{
		if (Held != null)
		{
			Held(this);
		}
	}
	
	protected void OnRelease ()
	{
		if (Release != null)
		{
			Release(this);
		}
	}
	#endregion
	
	#region Properties
	public PlayerCharacter playerCharacter
	{
		get 
		{
			return _playerCharacter;
		}
		set 
		{
			// Reassigning the same character is ignored, so Refresh does not run.
			if (value == _playerCharacter)
			{
				return;
			}
			
			_playerCharacter = value;
			Refresh();
		}
	}
	
	public IAction action
	{
		get 
		{
			return _action;
		}
		set 
		{
			if (value == _action)
			{
				return;
			}
			
			// keep count of items accurate
			PlayerGameState.instance.activeInventory.ItemCountUpdated -= HandleOnItemCountUpdated;
			
			// Runs after the inventory handler is detached, so Refresh reattaches it only when the
			// new action is an item.
			_action = value;
			
			Refresh();
		}
	}
	
	public List<IAction> actions
	{
		get 
		{
			return _actions;
		}
	}
	
	public bool isEnabled
	{
		get 
		{
			return _isEnabled;
		}
	}
	
	public bool isFolder
	{
		get 
		{
			// A button counts as a folder when it holds nested actions.
			return _actions.Count > 0;
		}
	}
	#endregion
}
