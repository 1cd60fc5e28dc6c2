/*
 * Builds and runs a radial menu of action buttons around a player character. Init attaches the
 * selector to a character and may create a pooled items button, Show or ShowItemsOnly activates
 * it, and the Populate overloads lay out ability, group or item buttons evenly on a circle. When
 * no group is open, abilities that share a non-empty selectorPath collapse into one group button,
 * and the OpenGroup and CloseGroup coroutines repopulate the ring around it. Item mode pages
 * through consumables, maxButtons - 1 per page, and a HOTween sequence enables the buttons once
 * they are out. Taps are checked against harmony, star cost, use limits and mode rules before
 * ActionSelected fires, and Reset returns every pooled button and stops every tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ActionSelector : MonoBehaviour {
	/// <summary>
	/// Background sprite for each Character. Init and Populate index this directly, so a character
	/// missing here throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<Character, string> abilityButtonSpriteNames = new Dictionary<Character, string>() {
		{ Character.Steven, "gui_action_bg_stevenbasic" },
		{ Character.Amethyst, "gui_action_bg_amethyst" },
		{ Character.Garnet, "gui_action_bg" },
		{ Character.Pearl, "gui_action_bg_pearl" }
	};
	/// <summary>
	/// Icon overrides for group buttons, keyed by selectorPath. A group not listed here uses the
	/// icon of its first ability.
	/// </summary>
	private static Dictionary<string, string> groupIcons = new Dictionary<string, string>() {
		{ "songs", "gui_abilitybutton_steven_cure" }
	};
	
	/// <summary>
	/// Raised at the end of HandleHeld, once the description bubble is shown for an action.
	/// </summary>
	public event Action<IAction> DescriptionDisplayed;
	/// <summary>
	/// Raised through OnActionSelected only when a tap passes every check in HandleTapped and the
	/// button is enabled.
	/// </summary>
	public event Action<IAction> ActionSelected;
	/// <summary>
	/// Raised from OnItemButtonsIn once the item tween sequence finishes and the item buttons are
	/// clickable.
	/// </summary>
	public event System.Action ItemsOpened;
	/// <summary>
	/// Raised at the end of HideItems, after the abilities have been repopulated.
	/// </summary>
	public event System.Action ItemsClosed;
	
	public tk2dSprite harmonyBG;
	public tk2dSprite star;
	public Transform harmonyFill;
	public tk2dSprite harmonyFillLeft;
	public tk2dSprite harmonyFillRight;
	public RadialMask radialMask;
	public tk2dUIItem previousButton;
	public tk2dUIItem nextButton;
	public tk2dTextMesh pageText;
	public tk2dSprite selector;
	
	public RadialPosition edgeParticles;
	
	public GameObject buttonPrefab;
	public GameObject descriptionPrefab;
	/// <summary>
	/// When true, OnDisable returns item paging to the first page. Otherwise the page index is kept
	/// and clamped on the next item Populate.
	/// </summary>
	public bool resetPageOnClose = false;
	/// <summary>
	/// Clip names under Audio/SFX/. ShowItems plays one at random when the list is not empty.
	/// </summary>
	public List<string> openBackpackSounds = new List<string>();

	/// <summary>
	/// Radius of the button circle. Awake also derives the heights of the page arrows and the page
	/// text from it.
	/// </summary>
	[HideInInspector]
	public float buttonPlacementRadius = 50f;
	[HideInInspector]
	public float buttonOutTime = 0.3f;
	/// <summary>
	/// Item pages hold maxButtons - 1 entries because one slot of the circle stays with the items
	/// button. Values below 2 leave no item slots on a page.
	/// </summary>
	[HideInInspector]
	public int maxButtons = 6;
	
	private ActionDescriptionBubble descriptionBubble;
	private PlayerCharacter _playerCharacter;
	
	/// <summary>
	/// Ability or item buttons placed on the current ring. The items button and the group buttons
	/// are tracked separately and never enter this list.
	/// </summary>
	private List<ActionButton> _buttons = new List<ActionButton>();
	private ActionButton itemsButton;
	/// <summary>
	/// Group button that is currently open, or null at the top level. Populate uses it to choose
	/// the spacing and the point the tweens start from.
	/// </summary>
	private ActionButton groupButton;
	/// <summary>
	/// Group buttons keyed by selectorPath. RemoveButtons does not clear them, so they survive
	/// repopulation and keep collecting the actions of their path.
	/// </summary>
	private Dictionary<string, ActionButton> groupButtons = new Dictionary<string, ActionButton>();
	/// <summary>
	/// Angle of the items button, set to 0 in Init. Item buttons are spaced from this angle and
	/// tween out of it and back into it.
	/// </summary>
	private float itemsButtonAngle;
	/// <summary>
	/// Sequence that tweens out the current page of item buttons. It is killed before a new page is
	/// built or when items are hidden.
	/// </summary>
	private Sequence itemSequence;
	/// <summary>
	/// Toggled by HandleViewItems. Reset plays the closing animation only when it is true.
	/// </summary>
	private bool isViewingItems;
	/// <summary>
	/// Set by ShowItemsOnly so that HandleViewItems ignores further presses on the items button.
	/// Cleared in OnDisable.
	/// </summary>
	private bool itemsOnly;
	
	private List<Item> itemList;
	/// <summary>
	/// Zero-based page of item buttons. The navigation handlers wrap it around at both ends.
	/// </summary>
	private int curPageIndex;
	/// <summary>
	/// Always at least 1. Recomputed each time items are populated.
	/// </summary>
	private int numPages = 1;
	
	/// <summary>
	/// Star points given to Show. They are passed to each button's Init and compared with ability
	/// costs when a button is tapped.
	/// </summary>
	private int _starCount;
	/// <summary>
	/// Button whose description bubble is open. Holding it again, or pressing a different button,
	/// closes the bubble.
	/// </summary>
	private ActionButton _selectedButton;
	
	private Sequence _flashSequence;
	
	/// <summary>
	/// selectorPath of the open group. Empty means the top level, where abilities with an empty
	/// path show as their own buttons and all other paths fold into group buttons.
	/// </summary>
	private string _curGroup = string.Empty;
	
	/// <summary>
	/// Shared by all instances. When true, HandleTapped skips the star point check.
	/// </summary>
	private static bool _ignoreStarCost = false;
	public static bool ignoreStarCost {
		get { return _ignoreStarCost; }
		set {
			if(value == _ignoreStarCost) { return; }
			_ignoreStarCost = value;
		}
	}
	
	/// <summary>
	/// Creates the description bubble under this object and hides every optional piece. The arrows
	/// and the page text are placed relative to buttonPlacementRadius: a radius of 50 puts the
	/// arrows at y 58 and the text at y 42.
	/// </summary>
	private void Awake () {
		descriptionBubble = (Instantiate(descriptionPrefab) as GameObject).GetComponent<ActionDescriptionBubble>();
		descriptionBubble.transform.parent = transform;
		descriptionBubble.gameObject.SetActive(false);
		
		previousButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		pageText.gameObject.SetActive(false);
		selector.gameObject.SetActive(false);
		
		// Puts the edge particles on a fixed circle and hides them. Populate shows them again for
		// every character except Steven.
		edgeParticles.SetPosition(new Vector3(0f, -3f, 0f), 46.5f, 0f);
		edgeParticles.gameObject.SetActive(false);
		
		previousButton.transform.localPosition = new Vector3(
			previousButton.transform.localPosition.x - 4f,
			buttonPlacementRadius - 2f + 10f,
			-10f
		);
		
		nextButton.transform.localPosition = new Vector3(
			nextButton.transform.localPosition.x + 4f,
			buttonPlacementRadius - 2f + 10f,
			-10f
		);
		
		pageText.transform.localPosition = new Vector3(
			pageText.transform.localPosition.x,
			buttonPlacementRadius - 18f + 10f,
			0f
		);
	}
	
	/// <summary>
	/// The click handlers are added here and removed in OnDisable, so paging only responds while
	/// the selector is active.
	/// </summary>
	private void OnEnable () {
		previousButton.OnClick += HandleOnPreviousClick;
		nextButton.OnClick += HandleOnNextClick;
	}
	
	/// <summary>
	/// Returns the selector to its ability look whenever it is deactivated. It drops the items
	/// button, restores the harmony background and fill, completes any running flash and hides
	/// paging.
	/// </summary>
	private void OnDisable () {
		itemsOnly = false;
		RemoveItemsButton();
		harmonyBG.SetSprite("gui_action_harmony_bg");
		harmonyFill.gameObject.SetActive(true);
		
		if(_flashSequence != null) {
			_flashSequence.Complete();
			_flashSequence = null;
		}
		
		previousButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		pageText.gameObject.SetActive(false);
		edgeParticles.gameObject.SetActive(false);
		
		previousButton.OnClick -= HandleOnPreviousClick;
		nextButton.OnClick -= HandleOnNextClick;
		
		if(resetPageOnClose) {
			curPageIndex = 0;
		}
	}
	
	/// <summary>
	/// Binds the selector to a character and parents it at the character's offset. Passing the
	/// bound character again does nothing, and switching characters runs Reset first. The radial
	/// mask turns harmony into a fraction of a circle, so 0.25 hit points percent gives 90 degrees.
	/// </summary>
	public void Init (PlayerCharacter newPlayerCharacter) {
		if(newPlayerCharacter == _playerCharacter) { return; }
		
		if(_playerCharacter != null) {
			Reset();
		}
		
		_playerCharacter = newPlayerCharacter;
		transform.parent = _playerCharacter.transform;
		transform.localPosition = new Vector3(_playerCharacter.actionSelectorOffset.x, _playerCharacter.actionSelectorOffset.y, 0f);
		star.GetComponent<LinkToSortableTk2d>().sortable = _playerCharacter.animator.GetComponent<Sortable>();
		radialMask.angle = 360f * _playerCharacter.battleChar.stats.hitPointsPercent;
		
		// The items button stays out of _buttons, so it survives RemoveButtons and keeps angle 0
		// while rings are rebuilt around it. It toggles items through its OnDown.
		if(_playerCharacter.canUseItems) {
			itemsButton = GetActionButton();
			itemsButton.uiItem.OnDown += HandleViewItems;
			itemsButton.tweenItem.enabled = false;
			itemsButton.action = null;
			itemsButton.starCost.gameObject.SetActive(false);
			itemsButton.icon.gameObject.SetActive(true);
			
			itemsButton.icon.SetSprite("gui_abilitybutton_steven_cbbp_closed");
			
			itemsButton.background.SetSprite(abilityButtonSpriteNames[_playerCharacter.character]);
			itemsButton.radialPosition.SetPosition(harmonyBG.transform.position, buttonPlacementRadius, 0f);
			// Sits 5 units further along negative z than the ring buttons, which use -40.
			itemsButton.transform.position += new Vector3(0f, 0f, -45f);
			
			// In battle the items button is disabled once an item has been used or when the
			// encounter disallows items. HandleViewItems shows a label only in the first case.
			if(PlayerActionSelector.mode == PlayerActionSelectorMode.Battle) {
				if(
					BattleController.instance.itemUsed ||
					!BattleController.instance.encounter.itemsEnabled
				) {
					itemsButton.Disable();
				}
			}
			
			itemsButtonAngle = 0f;
		}
	}
	
	/// <summary>
	/// Upcasts the list to IAction so abilities and group actions share one layout routine.
	/// </summary>
	public void Populate (List<Ability> abilities, string closingGroup = "") {
		Populate(abilities.ConvertAll<IAction>(delegate(Ability input) { return input; }), closingGroup);
	}
	
	/// <summary>
	/// Lays out one ring for the current group. The first pass counts slots: at the top level, each
	/// empty-path ability plus one slot per distinct other path; inside a group, only that group's
	/// abilities. The spacing adds one slot for the items button or for the open group button. For
	/// example, 4 slots plus the items button give 72-degree steps, and the first button sits at
	/// 72.
	/// </summary>
	public void Populate (List<IAction> abilities, string closingGroup = "") {
		RemoveButtons();
		
		ActionButton button;
		float angle = 0f;
		
		int numAbilities = abilities.Count;
		int numItemsButtonSlots = _playerCharacter.canUseItems ? 1 : 0;
		int numThings = 0;
		
		// Records the paths already counted, so that each group adds only one slot.
		Dictionary<string, bool> groups = new Dictionary<string,bool>();
		for(int i = 0; i < numAbilities; i++) {
			if(abilities[i].selectorPath.Equals(_curGroup)) {
				numThings++;
			} else if(string.IsNullOrEmpty(_curGroup) && !groups.ContainsKey(abilities[i].selectorPath)) {
				numThings++;
				groups.Add(abilities[i].selectorPath, true);
			}
		}
		
		float angleStep;
		// With a group open, the ring starts one step past the group button's angle, so the group
		// button keeps its own slot.
		if(groupButton != null) {
			angleStep = 360f / ((float) numThings + 1f);
			angle = groupButton.radialPosition.angle + angleStep;
		} else {
			angleStep = 360f / ((float) numThings + (float) numItemsButtonSlots);
			if(_playerCharacter.canUseItems) {
				angle += angleStep;
			}
		}

		// Set when the path being closed is met for the first time. Its surviving group button
		// keeps its spot, and that step takes its slot without moving or re-tweening it.
		bool hasClosingGroup = false;
		int index = 0;
		for(int i = 0; i < numAbilities; i++) {
			bool showButton = true;
			if(abilities[i].selectorPath.Equals(_curGroup)) {
				button = GetActionButton();
				button.playerCharacter = _playerCharacter;
				button.action = abilities[i];
				// Harmony threshold. At the top level it is index / numThings, so slot 2 of 4
				// needs 0.5. Inside a group, every button shares the group button's threshold.
				button.Init(_starCount, (groupButton == null) ? (index * (360f / numThings / 360f)) : groupButton.harmonyRequired);
				_buttons.Add(button);
				
				button.Down += HandleDown;
				button.Tapped += HandleTapped;
				button.Held += HandleHeld;
				button.Release += HandleRelease;
				
				// Escape is disabled when the current encounter forbids escaping.
				if(button.action.actionName.Equals("Escape") && !BattleController.instance.encounter.escapeEnabled) {
					button.Disable();
				}
			} else {
				// An ability outside the current path goes to its path's group button. The first
				// such ability creates the button, and later ones only add their action to it.
				if(!groupButtons.TryGetValue(abilities[i].selectorPath, out button)) {
					button = GetActionButton();
					button.icon.SetSprite(groupIcons.ContainsKey(abilities[i].selectorPath) ? groupIcons[abilities[i].selectorPath] : abilities[i].iconSpriteName);
					button.Init(_starCount, (index * (360f / numThings / 360f)));
					button.holdCancelsTap = false;
					
					button.tweenItem.enabled = false;
					button.Down += HandleToggleGroup;
					
					button.starCost.gameObject.SetActive(false);
					
					groupButtons.Add(abilities[i].selectorPath, button);
				} else {
					// Applies only to group buttons that already exist, which happens when
					// returning from an open group.
					if(!string.IsNullOrEmpty(closingGroup) && !hasClosingGroup) {
						if(abilities[i].selectorPath.Equals(closingGroup)) {
							hasClosingGroup = true;
							angle += angleStep;
							index++;
							continue;
						}
					}
					
					// Repeated paths, and existing group buttons of other paths, keep their
					// current position and take no slot.
					showButton = false;
				}
				
				// Prevents duplicate actions when a surviving group button sees the same list
				// again.
				if(!button.actions.Contains(abilities[i])) {
					button.actions.Add(abilities[i]);
				}
			}
			
			button.background.SetSprite(abilityButtonSpriteNames[_playerCharacter.character]);
			
			if(showButton) {
				button.radialPosition.SetPosition(harmonyBG.transform.position, buttonPlacementRadius, angle);
				button.transform.position += new Vector3(0f, 0f, -40f);
				
				// Inside a group, buttons sweep out from the group button's angle. At the top
				// level they scale up from zero, staggered by 0.05 s per slot, so the third slot
				// starts after 0.1 s.
				if(groupButton != null) {
					HOTween.From(
						button.radialPosition,
						buttonOutTime,
						new TweenParms().Prop("angle", groupButton.radialPosition.angle).Ease(EaseType.EaseInBack)
					);
				} else {
					HOTween.From(
						button.transform,
						0.3f,
						new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseOutBack).Delay(0.05f * index)
					);
				}
				
				angle += angleStep;
				index++;
			}
		}
		
		// For every character except Steven, the harmony mask and the edge particles sweep from 0
		// up to the current harmony angle.
		if(_playerCharacter.character != Character.Steven) {
			edgeParticles.gameObject.SetActive(true);
			edgeParticles.angle = radialMask.angle;
			
			HOTween.From(
				edgeParticles,
				0.5f,
				new TweenParms().Prop("angle", 0f).Ease(EaseType.EaseInBack)
			);
			HOTween.From(
				radialMask,
				0.5f,
				new TweenParms().Prop("angle", 0f).Ease(EaseType.EaseInBack)
			);
		} else {
			edgeParticles.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns the field itself, so callers see any later repopulation of the ring.
	/// </summary>
	public List<ActionButton> GetAllActionButtons() {
		return _buttons;
	}
	
	/// <summary>
	/// Linear search for the first placed button whose action has this name. Group buttons and the
	/// items button are never matched because they are not in _buttons.
	/// </summary>
	public ActionButton GetActionButtonByName (string actionName) {
		if(_buttons == null || _buttons.Count == 0) {
			return null;
		}
		
		ActionButton button = null;
		
		int len = _buttons.Count;
		for(int i = 0; i < len; i++) {
			if(_buttons[i].action != null && _buttons[i].action.actionName.Equals(actionName)) {
				button = _buttons[i];
				break;
			}
		}
		
		return button;
	}
	
	public ActionButton GetItemsButton () {
		return itemsButton;
	}
	
	public void EnableAllButtons (bool enable) {
		int len = _buttons.Count;
		for(int i = 0; i < len; i++) {
			_buttons[i].uiItem.enabled = enable;
		}
	}
	
	/// <summary>
	/// Same as the overload above, but leaves the buttons in ignore untouched.
	/// </summary>
	public void EnableAllButtons (bool enable, List<ActionButton> ignore) {
		int len = _buttons.Count;
		for(int i = 0; i < len; i++) {
			if(ignore.Contains(_buttons[i])) {
				continue;
			}
			_buttons[i].uiItem.enabled = enable;
		}
	}
	
	/// <summary>
	/// Matches by action name, so every button in _buttons must have a non-null action when this is
	/// called.
	/// </summary>
	public void EnableAllButtons (bool enable, List<string> ignore) {
		int len = _buttons.Count;
		for(int i = 0; i < len; i++) {
			if(ignore.Contains(_buttons[i].action.actionName)) {
				continue;
			}
			_buttons[i].uiItem.enabled = enable;
		}
	}
	
	/// <summary>
	/// Changes only the components' enabled flags. RefreshNavigation controls whether the arrows
	/// are visible.
	/// </summary>
	public void EnableNavigation (bool enable) {
		nextButton.enabled = enable;
		previousButton.enabled = enable;
	}
	
	#region Navigation
	
	/// <summary>
	/// Going back from the first page wraps to the last: with 3 pages, index 0 becomes 2.
	/// </summary>
	private void HandleOnPreviousClick () {
		curPageIndex--;
		if(curPageIndex < 0) {
			curPageIndex = numPages - 1;
		}
		
		RefreshNavigation();
		RefreshItemButtons();
	}
	
	private void HandleOnNextClick () {
		curPageIndex++;
		if(curPageIndex >= numPages) {
			curPageIndex = 0;
		}
		
		RefreshNavigation();
		RefreshItemButtons();
	}
	
	/// <summary>
	/// With a single page, the arrows and the counter are hidden. Otherwise the counter shows a
	/// one-based page, so index 1 of 3 reads 2/3.
	/// </summary>
	private void RefreshNavigation () {
		if(numPages == 1) {
			previousButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(false);
			pageText.gameObject.SetActive(false);
			return;
		}
		
		previousButton.gameObject.SetActive(true);
		nextButton.gameObject.SetActive(true);
		pageText.gameObject.SetActive(true);
		
		pageText.text = string.Format("{0}/{1}", curPageIndex + 1, numPages);
	}
	
	/// <summary>
	/// Rebuilds the ring for the current page of itemList. With maxButtons 6 a page holds 5 items,
	/// so page 1 covers indices 5 to 9, clipped to the list length. One slot stays for the items
	/// button, so 3 items give 90-degree steps at 90, 180 and 270. Group buttons are cleared too.
	/// </summary>
	private void RefreshItemButtons () {
		RemoveButtons();
		RemoveGroupButtons();
		
		int startIndex = curPageIndex * (maxButtons - 1);
		int endIndex = Mathf.Min(itemList.Count, startIndex + (maxButtons - 1));
		
		ActionButton button;
		float angleStep = 360f / ((float) (endIndex - startIndex) + 1f);
		
		float angle = itemsButtonAngle + angleStep;
		
		// A previous page's sequence is stopped before a new one replaces it.
		if(itemSequence != null) {
			itemSequence.Kill();
		}
		
		itemSequence = new Sequence(
			new SequenceParms()
				.OnComplete(OnItemButtonsIn)
		);
		for(int i = startIndex; i < endIndex; i++) {
			button = GetActionButton();
			button.Down += HandleDown;
			button.Tapped += HandleTapped;
			button.holdCancelsTap = false;
			button.Release += HandleRelease;
			
			button.transform.parent = transform;
			button.radialPosition.SetPosition(harmonyBG.transform.position, buttonPlacementRadius, angle);
			button.transform.position += new Vector3(0f, 0f, -40f);
			button.action = (itemList[i] as IAction);
			
			// Items are disabled by mode rules here. HandleTapped still runs its own checks and
			// shows a label for disabled buttons.
			if(PlayerActionSelector.mode == PlayerActionSelectorMode.Battle) {
				if(
					!(button.action as Consumable).canUseInBattle ||
					BattleController.instance.itemUsed
				) {
					button.Disable();
				}
			} else if(PlayerActionSelector.mode == PlayerActionSelectorMode.Explore) {
				if(!(button.action as Consumable).canUseInExplore) {
					button.Disable();
				}
			}

			_buttons.Add(button);
			// Buttons stay unclickable until the whole sequence completes and OnItemButtonsIn
			// enables them.
			button.uiItem.enabled = false;
			
			// Every tween is inserted at time 0, so all the buttons sweep out of the items
			// button's angle together.
			itemSequence.Insert(
				0f,
				HOTween.From(button.radialPosition, buttonOutTime, "angle", itemsButtonAngle)
			);
			
			angle += angleStep;
		}
		
		itemSequence.Play();
	}
	
	/// <summary>
	/// At this point _buttons holds only the current page's item buttons, so only those are
	/// enabled.
	/// </summary>
	private void OnItemButtonsIn (TweenEvent evt) {
		int len = _buttons.Count;
		for(int i = 0; i < len; i++) {
			_buttons[i].uiItem.enabled = true;
		}
		
		if(ItemsOpened != null) {
			ItemsOpened();
		}
	}
	#endregion

	/// <summary>
	/// Entry point for item mode. The page count is at least 1 even for an empty list, and 11 items
	/// at 5 per page give 3 pages. The current page is clamped so a smaller inventory never leaves
	/// it past the end.
	/// </summary>
	public void Populate (List<Item> items) {
		itemList = items;
		numPages = Mathf.Max(1, Mathf.CeilToInt( (float) itemList.Count / (float) (maxButtons - 1)));
		curPageIndex = Mathf.Clamp(curPageIndex, 0, numPages - 1);
		
		RefreshItemButtons();
		RefreshNavigation();
	}
	
	/// <summary>
	/// Stores the star count first because Populate and later taps read it. Item mode is entered
	/// only when the character can use items; otherwise the character's abilities are shown.
	/// </summary>
	public void Show (int starCount, bool viewItems = false) {
		_starCount = starCount;
		
		gameObject.SetActive(true);
		if(viewItems && _playerCharacter.canUseItems) {
			HandleViewItems();
		} else {
			Populate(_playerCharacter.battleChar.abilities);
		}
	}

	/// <summary>
	/// itemsOnly is set after HandleViewItems has started ShowItems, because HandleViewItems
	/// returns early once the flag is true. After that, pressing the items button cannot close the
	/// items.
	/// </summary>
	public void ShowItemsOnly() {
		if(_playerCharacter.canUseItems) {
			gameObject.SetActive(true);
			HandleViewItems();
			itemsOnly = true;
		}
	}
	
	/// <summary>
	/// Does nothing when already inactive. Otherwise Reset unbinds the character, so Init must run
	/// again before the next Show.
	/// </summary>
	public void Hide () {
		if(!gameObject.activeSelf) { return; }
		
		Reset();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Flashes both harmony fill halves toward color and back in count * 2 yoyo loops of 0.2 s, so
	/// count 2 gives four legs lasting 0.8 s. A running flash is completed first, and the sequence
	/// clears its own field when it finishes.
	/// </summary>
	public void FlashHarmonyBar (Color color, int count = 2) {
		if(_flashSequence != null) {
			_flashSequence.Complete();
		}
			
		_flashSequence = new Sequence(
			new SequenceParms()
				.Loops(count * 2, LoopType.Yoyo)
				.OnComplete(delegate() {
					_flashSequence = null;
				})
		);
		
		_flashSequence.Insert(
			0f,
			HOTween.To(
				harmonyFillLeft,
				0.2f,
				new TweenParms()
					.Prop("color", color)
					.Ease(EaseType.Linear)
			)
		);
		_flashSequence.Insert(
			0f,
			HOTween.To(
				harmonyFillRight,
				0.2f,
				new TweenParms()
					.Prop("color", color)
					.Ease(EaseType.Linear)
			)
		);
		_flashSequence.Play();
	}
	
	/// <summary>
	/// The only place that raises ActionSelected. HandleTapped calls it after its checks pass.
	/// </summary>
	protected void OnActionSelected (IAction action) {
		if(ActionSelected != null) {
			ActionSelected(action);
		}
	}
	
	/// <summary>
	/// Order matters here. The coroutines are stopped first so none of them repopulates afterwards,
	/// and _playerCharacter is cleared last because the closing animation step still uses it.
	/// </summary>
	private void Reset () {
		StopCoroutine("ShowItems");
		StopCoroutine("HideItems");
		StopCoroutine("OpenGroup");
		StopCoroutine("CloseGroup");

		if(isViewingItems) {
			isViewingItems = false;
			_playerCharacter.animator.Play("cbbp_outro", false, true, false);
			_playerCharacter.animator.returnToDefault = true;
		}
		
		HOTween.Kill((previousButton.GetComponent<tk2dSprite>()));
		HOTween.Kill((nextButton.GetComponent<tk2dSprite>()));
		HOTween.Kill(pageText);
		HOTween.Kill(radialMask);

		if(_flashSequence != null) {
			_flashSequence.Complete();
			_flashSequence = null;
		}

		if(itemSequence != null) {
			itemSequence.Kill();
			itemSequence = null;
		}
		
		RemoveButtons();
		RemoveItemsButton();
		RemoveGroupButtons();
		
		// The 0.7 scales are restored because ShowItems tweens the arrows up from zero, and a
		// killed tween could leave them part-way.
		previousButton.GetComponent<tk2dSprite>().scale = new Vector3(0.7f, 0.7f, 1f);
		previousButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		nextButton.GetComponent<tk2dSprite>().scale = new Vector3(0.7f, 0.7f, 1f);
		pageText.gameObject.SetActive(false);
		harmonyBG.SetSprite("gui_action_harmony_bg");
		harmonyFill.gameObject.SetActive(true);
		
		_playerCharacter = null;
		_curGroup = string.Empty;
	}
	
	/// <summary>
	/// Runs backwards so RemoveAt never shifts entries not yet visited. The description is hidden
	/// and the selection cleared because they refer to buttons being returned.
	/// </summary>
	private void RemoveButtons () {
		for(int i = _buttons.Count - 1; i >= 0; i--) {
			ReturnActionButton(_buttons[i]);
			_buttons.RemoveAt(i);
		}
		
		descriptionBubble.gameObject.SetActive(false);
		_selectedButton = null;
	}
	
	/// <summary>
	/// ReturnActionButton also removes the button's HandleViewItems subscription.
	/// </summary>
	private void RemoveItemsButton() {
		if(itemsButton != null) {
			ReturnActionButton(itemsButton);
			itemsButton = null;
		}
	}
	
	/// <summary>
	/// Each toggle handler is removed before pooling. Clearing groupButton makes the next Populate
	/// use top-level spacing.
	/// </summary>
	private void RemoveGroupButtons () {
		foreach(ActionButton button in groupButtons.Values) {
			button.Down -= HandleToggleGroup;
			ReturnActionButton(button);
		}
		groupButtons.Clear();
		
		groupButton = null;
	}
	
	/// <summary>
	/// Pressing a different button closes the open description and stops the selected button's
	/// pulse. Pressing the same button leaves it for HandleTapped or HandleHeld.
	/// </summary>
	private void HandleDown (ActionButton button) {
		if(_selectedButton != null && _selectedButton != button) {
			HOTween.Kill((_selectedButton.transform));
			_selectedButton.tweenItem.enabled = true;
			descriptionBubble.gameObject.SetActive(false);
			_selectedButton = null;
		}
	}
	
	/// <summary>
	/// An ability tap is refused, in this order, for harmony below the button's threshold, too few
	/// stars unless ignoreStarCost is set, a reached per-battle use limit (-1 means unlimited),
	/// and, for Alexandrite Fusion, an injured or unavailable party member. An item needs one tap
	/// to show its description and a second tap to use it.
	/// </summary>
	private void HandleTapped (ActionButton button) {
		// If it is an ability...
		if(button.action is Ability) {
			// If we don't have enough harmony...
			if(playerCharacter.battleChar.stats.hitPointsPercent < button.harmonyRequired) {
				GUILabelManager.instance.ShowLabel(
					Language.Get("NOT_ENOUGH_HARMONY", "TUTORIALS"),
					TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1f
				);
				GFAudioManager.instance.PlayClip("sfx_gui_needharmony");

				FlashHarmonyBar(Color.red, 2);
				GemGUI gemGUI = GUICamera.instance.battleGUI.GetGemGUI(playerCharacter.character);
				if(gemGUI != null) gemGUI.FlashHealthBar(Color.red, 2);

				// Only GemBC characters carry refusal voice lines, and one is picked at random.
				GemBC gBc = (_playerCharacter.battleChar as GemBC);
				if(gBc != null && gBc.insufficientHarmonySounds.Count > 0) {
					GFAudioManager.instance.PlayClip(gBc.insufficientHarmonySounds[UnityEngine.Random.Range(0, gBc.insufficientHarmonySounds.Count)]);
				}

				return;
				
			// Else if we don't have enough star points...
			} else if(!_ignoreStarCost && _starCount < _playerCharacter.battleChar.GetAbilityStarCost(button.action)) {
				GUILabelManager.instance.ShowLabel(
					Language.Get("NOT_ENOUGH_STAR_POINTS", "TUTORIALS"),
					TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1f
				);
				
				GUICamera.instance.battleGUI.stevenGUI.BounceStarCounter(2);
				return;
				
			// Else if it has been used already...
			} else if(
				BattleController.instance.actionUseCounts.ContainsKey(button.action) &&
				(button.action as Ability).numUsesPerBattle != -1 &&
				BattleController.instance.actionUseCounts[button.action] >= (button.action as Ability).numUsesPerBattle
			) {
				GUILabelManager.instance.ShowLabel(
					Language.Get("ONLY_ONE_FUSION", "TUTORIALS"),
					TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1f
				);
				
				return;
				
			// Else if it is alexandrite fusion...
			} else if(button.action.actionName.Equals("Alexandrite Fusion")) {
				List<GemBC> injured = new List<GemBC>();
				List<GemBC> unavailable = new List<GemBC>();
				// Checks party members from index 1 onward. An injured member is flashed and takes
				// precedence: if any member is below full harmony, the injury label is shown even
				// when others are unavailable.
				for(int i = 1, len = GameController.instance.party.Count; i < len; i++) {
					if(GameController.instance.party[i].battleChar.stats.hitPointsPercent < 1f) {
						if(GameController.instance.party[i] == _playerCharacter) {
							FlashHarmonyBar(Color.red, 2);
						} else {
							GameController.instance.party[i].QuickFlash(Color.red, 2);
						}
						
						GUICamera.instance.battleGUI.GetGemGUI(GameController.instance.party[i].character).FlashHealthBar(Color.red, 2);
						injured.Add(GameController.instance.party[i].battleChar as GemBC);
					} else if(GameController.instance.party[i].battleChar.properties.isParalyzed || GameController.instance.party[i].battleChar.properties.isKnockedOut || !GameController.instance.party[i].battleChar.properties.isTargetable) {
						unavailable.Add(GameController.instance.party[i].battleChar as GemBC);
					}
				}

				if(injured.Count > 0) {
					GUILabelManager.instance.ShowLabel(
						Language.Get("NEED_FULL_HARMONY", "TUTORIALS"),
						TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1f
					);

					GemBC injuredBc = injured[UnityEngine.Random.Range(0, injured.Count)];
					if(injuredBc.alexandriteFailSounds.Count > 0) {
						GFAudioManager.instance.PlayClip(injuredBc.alexandriteFailSounds[UnityEngine.Random.Range(0, injuredBc.alexandriteFailSounds.Count)]);
					}

					return;
				} else if(unavailable.Count > 0) {
					GUILabelManager.instance.ShowLabel(
						Language.Get("CANNOT_USE", "TUTORIALS"),
						TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1.5f
					);
					return;
				}
			}
			
		// Else if it is an item...
		} else if(button.action is Consumable) {
			// The first tap on an item only selects it and shows its description through
			// HandleHeld. A second tap on the same button goes on to the mode checks.
			if(_selectedButton != button) {
				HandleHeld(button);
				return;
			}

			if(PlayerActionSelector.mode == PlayerActionSelectorMode.Explore && !(button.action as Consumable).canUseInExplore) {
				GUILabelManager.instance.ShowLabel(
					Language.Get("ITEM_OUT_OF_BATTLE", "TUTORIALS"),
					TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1.5f
				);
				return;
			} else if(PlayerActionSelector.mode == PlayerActionSelectorMode.Battle && !(button.action as Consumable).canUseInBattle) {
				GUILabelManager.instance.ShowLabel(
					Language.Get("ITEM_IN_OF_BATTLE", "TUTORIALS"),
					TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1.5f
				);
				return;
			}
		}
		
		// Reached by abilities that pass every check, by selected items allowed in this mode, and
		// by any other action type without checks.
		if(button.isEnabled) {
			OnActionSelected(button.action);
		} else {
			GUILabelManager.instance.ShowLabel(
				Language.Get("CANNOT_USE", "TUTORIALS"),
				TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1.5f
			);
		}
	}
	
	/// <summary>
	/// Holding the selected button again closes its description. Otherwise the bubble is anchored
	/// 15 units above the items button, or above the first ring button when there is none. It is
	/// flipped when its height in pixels, using the camera's pixels-per-unit scale, would pass the
	/// top of the screen.
	/// </summary>
	private void HandleHeld (ActionButton button) {
		if(_selectedButton == button) {
			HOTween.Kill((_selectedButton.transform));
			_selectedButton.tweenItem.enabled = true;
			descriptionBubble.gameObject.SetActive(false);
			_selectedButton = null;
			return;
		}
		
		_selectedButton = button;
		_selectedButton.tweenItem.enabled = false;
		
		// Get first action's screen position...
		// That is the location of the description bubble above it...
		Transform bTransform = (itemsButton == null) ? _buttons[0].transform : itemsButton.transform;
		Vector3 screenPos = GameCamera.instance.camera.WorldToScreenPoint(bTransform.position + new Vector3(0f, 15f, 0f));
		
		float scale = GameCamera.instance.camera.pixelWidth / GameCamera.instance.cameraTk2d.ScreenExtents.width;
		if(screenPos.y + (descriptionBubble.background.dimensions.y * scale) > GameCamera.instance.camera.pixelHeight) {
			descriptionBubble.isFlipped = true;
			// The flipped bubble drops a full ring diameter plus 20 below the anchor, which is 120
			// units for a radius of 50.
			screenPos = GameCamera.instance.camera.WorldToScreenPoint(bTransform.position - new Vector3(0f, (buttonPlacementRadius * 2f) + 20f, 0f));
		} else {
			descriptionBubble.isFlipped = false;
		}
		
		// Converts from the game camera's screen space to the GUI camera's world space, so the
		// bubble lines up with the button on screen.
		Vector3 guiPos = GUICamera.instance.camera.ScreenToWorldPoint(screenPos);
		
		descriptionBubble.Init(button.action);
		descriptionBubble.transform.position = guiPos;
		
		descriptionBubble.gameObject.SetActive(true);
		descriptionBubble.animator.Play("DialogueTree_BubbleRight_Intro");
		// Starts the intro animation at 0.25 s instead of at the beginning.
		descriptionBubble.animator["DialogueTree_BubbleRight_Intro"].time = 0.25f;
		
		// Pulses the selected button in an endless yoyo loop. The pulse ends when HandleDown, a
		// second hold or ReturnActionButton kills the tween.
		HOTween.Kill((_selectedButton.transform));
		HOTween.To(
			_selectedButton.transform,
			0.2f,
			new TweenParms()
				.Prop("localScale", new Vector3(1.15f, 1.15f, 1f))
				.Loops(-1, LoopType.Yoyo)
				.Ease(EaseType.EaseInBack)
		);
		
		if(DescriptionDisplayed != null) {
			DescriptionDisplayed(button.action);
		}
	}
	
	private void HandleRelease (ActionButton button) {
	}
	
	/// <summary>
	/// Opens the pressed group when none is open, taking the path from its first collected action.
	/// Otherwise it closes whichever group is open. groupButton is cleared only after CloseGroup
	/// starts, because that coroutine reads it before its first yield.
	/// </summary>
	private void HandleToggleGroup (ActionButton button) {
		if(_selectedButton != null) {
			selector.gameObject.SetActive(false);
			_selectedButton = null;
			descriptionBubble.gameObject.SetActive(false);
		}
		
		if(string.IsNullOrEmpty(_curGroup)) {
			StopCoroutine("CloseGroup");
			groupButton = button;
			_curGroup = groupButton.actions[0].selectorPath;
			StartCoroutine("OpenGroup");
		} else {
			StopCoroutine("OpenGroup");
			StartCoroutine("CloseGroup");
			_curGroup = string.Empty;
			groupButton = null;
		}
	}
	
	/// <summary>
	/// Runs to completion at once: it grows the group button, pushes it out by 10 units, hides the
	/// items button and repopulates the ring with the group's actions.
	/// </summary>
	IEnumerator OpenGroup () {
		HOTween.To(
			groupButton.transform,
			0.2f,
			new TweenParms()
				.Prop("localScale", new Vector3(1.15f, 1.15f, 1f))
				.Ease(EaseType.EaseInBack)
		);
		HOTween.To(
			groupButton.radialPosition,
			0.2f,
			new TweenParms()
				.Prop("radius", buttonPlacementRadius + 10f)
				.Ease(EaseType.EaseInBack)
		);
		
		if(itemsButton != null) {
			itemsButton.gameObject.SetActive(false);
		}
		
		Populate(groupButton.actions);
		
		yield break;
	}
	
	/// <summary>
	/// The path is read before the yield because HandleToggleGroup clears groupButton as soon as
	/// this coroutine suspends.
	/// </summary>
	IEnumerator CloseGroup () {
		string groupName = groupButton.actions[0].selectorPath;
		
		HOTween.To(
			groupButton.transform,
			0.2f,
			new TweenParms()
				.Prop("localScale", new Vector3(1f, 1f, 1f))
				.Ease(EaseType.EaseInBack)
		);
		
		HOTween.To(
			groupButton.radialPosition,
			0.2f,
			new TweenParms()
				.Prop("radius", buttonPlacementRadius)
				.Ease(EaseType.EaseInBack)
		);
		
		int len = _buttons.Count;
		for(int i = 0; i < len; i++) {
			HOTween.To(
				_buttons[i].radialPosition,
				buttonOutTime,
				new TweenParms()
					.Prop("angle", groupButton.radialPosition.angle)
					.Ease(EaseType.EaseInBack)
			);
		}
		
		// Lets the ring buttons finish sweeping into the group button before they are returned and
		// the top level is rebuilt.
		yield return new WaitForSeconds(buttonOutTime);
		
		if(itemsButton != null) {
			itemsButton.gameObject.SetActive(true);
		}
		
		// Passing the closed path lets that group's button keep its slot instead of being placed
		// again.
		Populate(_playerCharacter.battleChar.abilities, groupName);
	}

	/// <summary>
	/// A disabled items button explains itself only in battle after an item has been used;
	/// otherwise the press is ignored silently. The opposite coroutine is stopped before starting
	/// the new one, and returnToDefault is off while items are open.
	/// </summary>
	private void HandleViewItems () {
		if(itemsOnly) {
			return;
		}

		if(!itemsButton.isEnabled) {
			if(PlayerActionSelector.mode == PlayerActionSelectorMode.Battle && BattleController.instance.itemUsed) {
				GUILabelManager.instance.ShowLabel(
					Language.Get("ONLY_ONE_ITEM", "TUTORIALS"),
					TextAnchor.LowerCenter, new Vector3(0f, 10f, 0f), 1.5f
				);
			}
			return;
		}
		
		if(_selectedButton != null) {
			selector.gameObject.SetActive(false);
			_selectedButton = null;
			descriptionBubble.gameObject.SetActive(false);
		}
		
		if(isViewingItems) {
			StopCoroutine("ShowItems");
			StartCoroutine("HideItems");
		} else {
			StopCoroutine("HideItems");
			StartCoroutine("ShowItems");
		}
		
		isViewingItems = !isViewingItems;
		_playerCharacter.animator.returnToDefault = !isViewingItems;
	}
	
	/// <summary>
	/// Enlarges the items button and lifts it by 10 units, pops in the page controls, swaps the
	/// harmony background, hides its fill and then populates consumables.
	/// </summary>
	IEnumerator ShowItems () {
		itemsButton.icon.SetSprite("gui_abilitybutton_steven_cbbp_open");
		
		HOTween.To(
			itemsButton.transform,
			0.2f,
			new TweenParms()
				.Prop("localScale", new Vector3(1.15f, 1.15f, 1f))
				.Prop("localPosition", new Vector3(0f, 10f, 0f), true)
				.Ease(EaseType.EaseInBack)
		);
		
		HOTween.From(
			previousButton.GetComponent<tk2dSprite>(),
			0.2f,
			new TweenParms()
				.Prop("scale", Vector3.zero)
				.Ease(EaseType.EaseOutBack)
		);
		HOTween.From(
			nextButton.GetComponent<tk2dSprite>(),
			0.2f,
			new TweenParms()
				.Prop("scale", Vector3.zero)
				.Ease(EaseType.EaseOutBack)
		);
		HOTween.From(
			pageText,
			0.2f,
			new TweenParms()
				.Prop("scale", new Vector3(0.01f, 0.01f, 1f))
				.Ease(EaseType.EaseOutBack)
		);
		
		harmonyBG.SetSprite("gui_action_harmony_bg_steven");
		harmonyFill.gameObject.SetActive(false);
		
		Populate(PlayerGameState.instance.activeInventory.consumablesSorted);
		
		if(openBackpackSounds.Count > 0) {
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + openBackpackSounds[UnityEngine.Random.Range(0, openBackpackSounds.Count)]);
		}

		_playerCharacter.battleChar.StopCurrentSequence(true);
		
		_playerCharacter.animator.Play("cbbp_intro");
		// Polls the intro animation every frame. If HideItems or Reset stops this coroutine first,
		// the switch to the idle animation never happens.
		AfterEffectAnimation anim = _playerCharacter.animator.currentAnim;
		while(anim.isPlaying) {
			yield return null;
		}
		
		_playerCharacter.animator.Play("cbbp_idle");
	}
	
	/// <summary>
	/// Reverses ShowItems. The -10 relative move undoes the +10 lift, and the item buttons are
	/// disabled before they sweep back to itemsButtonAngle.
	/// </summary>
	IEnumerator HideItems () {
		if(itemSequence != null) {
			itemSequence.Kill();
			itemSequence = null;
		}

		previousButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		pageText.gameObject.SetActive(false);
		
		itemsButton.icon.SetSprite("gui_abilitybutton_steven_cbbp_closed");
		
		HOTween.To(
			itemsButton.transform,
			0.2f,
			new TweenParms()
				.Prop("localScale", Vector3.one)
				.Prop("localPosition", new Vector3(0f, -10f, 0f), true)
				.Ease(EaseType.EaseInBack)
		);
		
		harmonyBG.SetSprite("gui_action_harmony_bg");
		harmonyFill.gameObject.SetActive(true);
		
		_playerCharacter.animator.Play("cbbp_outro");
		
		int len = _buttons.Count;
		for(int i = 0; i < len; i++) {
			_buttons[i].uiItem.enabled = false;
			HOTween.To(
				_buttons[i].radialPosition,
				buttonOutTime,
				"angle",
				itemsButtonAngle
			);
		}
		
		// Waits for the item buttons to finish sweeping in before the abilities replace them.
		yield return new WaitForSeconds(buttonOutTime);
		
		Populate(_playerCharacter.battleChar.abilities);

		if(ItemsClosed != null) {
			ItemsClosed();
		}
	}
	
	/// <summary>
	/// Takes a button from ObjectPool under the ActionButton key and activates it.
	/// ReturnActionButton is the matching release.
	/// </summary>
	private ActionButton GetActionButton () {
		ActionButton button = ObjectPool.instance.GetObjectByComponent<ActionButton>("ActionButton");
		button.gameObject.SetActive(true);
		return button;
	}
	
	/// <summary>
	/// Restores what Init, Populate and the handlers may change: tweens, listeners including the
	/// items toggle, actions, enabled state, transform and angle. A reused button therefore starts
	/// from defaults. A null button is ignored.
	/// </summary>
	private void ReturnActionButton (ActionButton button) {
		if(button == null) {
			return;
		}

		HOTween.Kill(button.transform);
		HOTween.Kill(button.radialPosition);

		button.uiItem.OnDown -= HandleViewItems;
		button.RemoveAllListeners();
		button.holdCancelsTap = true;
		button.uiItem.enabled = true;
		button.action = null;
		button.actions.Clear();
		button.Enable();
		
		button.transform.position = Vector3.zero;
		button.transform.localScale = Vector3.one;
		button.tweenItem.enabled = true;
		
		button.radialPosition.angle = 0f;
		button.gameObject.SetActive(true);
		button.icon.gameObject.SetActive(true);

		ObjectPool.PoolObject2(button.gameObject);
	}
	
	/// <summary>
	/// Read-only access to the bound character. It is null after Reset until Init runs again.
	/// </summary>
	public PlayerCharacter playerCharacter {
		get { return _playerCharacter; }
	}
}
