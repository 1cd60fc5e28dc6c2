/*
 * Runs a branching dialogue scene on screen. The static Play entry point takes a pooled
 * DialogueTree, runs PlayConversation, and returns the object to the pool, refusing a second
 * conversation while one is active. PlayConversation walks the conversation's items through
 * ProcessConversationItem, which hands dialogue lines to ProcessDialogue and choice lists to
 * ProcessChoiceList; each handler sets the shared nextItem and curIndex fields that decide what
 * plays next. Dialogue lines bring in the speaking character on the left or right, show a pooled
 * speech bubble and wait for a mouse click, pushing older bubbles up and retiring them past
 * maxBubbles. Choice lists show one to three pooled star buttons, wait for a click handled by
 * HandleOnClickUIItem, award XP and harmony for a rewarding choice, and branch by the chosen next
 * id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// A rather bespoke dialogue engine built for the Dialogue Tree minigame. Doesn't support multiple things being said by the same character in a row,
/// nor does it support more than two characters on screen. Make sure you hit the play button on the tween animation for the
/// outro of the dialogue bubble or it won't work.
/// </summary>
public class DialogueTree : MonoBehaviour
{
	/// <summary>
	/// Local positions for the choice buttons, keyed by how many buttons are visible; entry i is
	/// the slot for button i. With three buttons the middle one sits higher, at y -80, the same
	/// spot a selected choice moves to. A count with no key, such as zero or four visible choices,
	/// makes the lookup in ProcessChoiceList throw KeyNotFoundException.
	/// </summary>
	private static Dictionary<int, List<Vector3>> choiceButtonOffsets = new Dictionary<int, List<Vector3>>()
	{
		{1, new List<Vector3>() {
			new Vector3(0,-110,0)
		}},
		{2, new List<Vector3>() {
			new Vector3(-60,-110,0),
			new Vector3(60,-110,0)
		}},
		{3, new List<Vector3>() {
			new Vector3(-88,-115,0),
			new Vector3(0,-80,0),
			new Vector3(88,-115,0)
		}}
	};
	/// <summary>
	/// Where the picked choice button glides to after selection, tweened over 0.35 s in
	/// ProcessChoiceList.
	/// </summary>
	private static Vector3 selectedChoicePosition = new Vector3(0, -80, 0);

	public Transform holder;
	public Animation tintAnimator;
	public Animation choiceSelectionBGAnimator;
	public DialogueCharacter leftCharacter;
	public DialogueCharacter rightCharacter;
	public DialogueRewardDisplay rewardDisplay;

	/// <summary>
	/// Bubble slot at which an older bubble is retired instead of shifted; with the default of 2,
	/// at most one earlier bubble stays beside the newest one after each shift.
	/// </summary>
	public int maxBubbles = 2;
	public GameObject bubblePrefab;
	public GameObject choiceButtonPrefab;
	/// <summary>
	/// Local start position of a new bubble, chosen by which side the speaker is on.
	/// </summary>
	public Vector3 leftBubbleStart = Vector3.zero;
	public Vector3 rightBubbleStart = Vector3.zero;

	public AudioClip bubbleAppearSound;
	public AudioClip nextButtonSound;
	public AudioClip starsAppearSound;
	public AudioClip starPickSound;
	public AudioClip correctChoiceSound;
	public AudioClip wrongChoiceSound;

	private List<DialogueBubble> _bubblePool;
	private List<DialogueChoiceButton> _choiceButtonPool;
	private Conversation _conversation;
	/// <summary>
	/// Items of the current conversation keyed by id, used to jump to a choice's nextId.
	/// </summary>
	private Dictionary<string, ConversationItem> _conversationItemCollection;
	/// <summary>
	/// Index in the conversation's item list of the item being processed; advanced by one for
	/// linear flow and resynced with IndexOf after a branch.
	/// </summary>
	private int curIndex;
	/// <summary>
	/// Item the main loop in PlayConversation processes next; a handler setting it to null ends the
	/// conversation.
	/// </summary>
	private ConversationItem nextItem;

	/// <summary>
	/// Bubbles already printed and still on screen, newest at index 0 because ProcessDialogue
	/// inserts at the front.
	/// </summary>
	private List<DialogueBubble> activeBubbles;
	/// <summary>
	/// Buttons shown for the current choice list, in the order of their non-empty choices.
	/// </summary>
	private List<DialogueChoiceButton> buttonList;
	/// <summary>
	/// Button the player clicked; stays null until HandleOnClickUIItem sets it, which is what
	/// ProcessChoiceList polls for.
	/// </summary>
	private DialogueChoiceButton curChoice;
	private List<ConversationItem> conversationHistory;

	/// <summary>
	/// Conversation set by the latest PlayConversation call; it is not cleared when the
	/// conversation ends.
	/// </summary>
	public Conversation conversation { get { return _conversation; } }

	private void Awake()
	{
		// Pool prefab objects
		_bubblePool = new List<DialogueBubble>();
		_choiceButtonPool = new List<DialogueChoiceButton>();
		// Preloads three bubbles and three choice buttons, all inactive under holder; the Get
		// methods create more when a pool runs dry.
		for (int i = 0; i < 3; i++)
		{
			_bubblePool.Add((Instantiate(bubblePrefab) as GameObject).GetComponent<DialogueBubble>());
			_bubblePool[i].gameObject.SetActive(false);			
			_bubblePool[i].transform.parent = holder;

			_choiceButtonPool.Add((Instantiate(choiceButtonPrefab) as GameObject).GetComponent<DialogueChoiceButton>());
			_choiceButtonPool[i].gameObject.SetActive(false);
			_choiceButtonPool[i].transform.parent = holder;
		}

		// Hide some stuff
		tintAnimator.gameObject.SetActive(false);
		// Everything stays hidden until a conversation turns it on; the character objects' active
		// state is later read to decide whether to play an intro or an outro.
		choiceSelectionBGAnimator.gameObject.SetActive(false);
		leftCharacter.gameObject.SetActive(false);
		rightCharacter.gameObject.SetActive(false);
		rewardDisplay.gameObject.SetActive(false);

		activeBubbles = new List<DialogueBubble>();
		conversationHistory = new List<ConversationItem>();
	}

	/// <summary>
	/// Plays through a conversation
	/// </summary>
	/// <param name="conversation"></param>
	/// <returns></returns>
	public IEnumerator PlayConversation(Conversation conversation)
	{
		_conversation = conversation;

		// Pool dialogue items for next item lookup
		_conversationItemCollection = new Dictionary<string, ConversationItem>();
		int len = _conversation.items.Count;
		for (int i = 0; i < len; i++)
		{
			// Dictionary.Add throws ArgumentException if two items share an id, so ids must be
			// unique within a conversation.
			_conversationItemCollection.Add(_conversation.items[i].id, _conversation.items[i]);
		}

		// tint screen if applicable
		if (conversation.tintScreen)
		{
			tintAnimator.gameObject.SetActive(true);
			tintAnimator.Play("DialogueTree_Tint_Intro");
			// Waits frame by frame until the tint intro finishes before the first item appears.
			while (tintAnimator.isPlaying) { yield return null; }
		}

		// play the dialogue
		curIndex = 0;
		// An empty item list gives null here, so the loop below is skipped and the scene closes at
		// once.
		nextItem = _conversation.items.Count > 0 ? _conversation.items[curIndex] : null;

		// Each handler sets nextItem, and usually curIndex, before returning, which is what moves
		// this loop forward.
		while (nextItem != null)
		{
			// process character item
			yield return StartCoroutine(ProcessConversationItem(nextItem));			
		}

		// clear any remaining bubbles
		while (activeBubbles.Count > 0)
		{
			// The outro coroutines are not awaited; each bubble is dropped from the list at once
			// and fades out while the tint outro plays.
			StartCoroutine(RemoveBubble(activeBubbles[activeBubbles.Count - 1]));
			activeBubbles.RemoveAt(activeBubbles.Count - 1);
		}

		// remove screen tint
		if (conversation.tintScreen)
		{
			tintAnimator.Play("DialogueTree_Tint_Outro");
			while (tintAnimator.isPlaying) { yield return null; }
			tintAnimator.gameObject.SetActive(false);
		}

		// play character end animations
		float waitLength = 0;
		// Only characters that appeared during the conversation get an outro. If both are shown,
		// waitLength ends up as the right clip's length, since it is assigned last.
		if (leftCharacter.gameObject.activeSelf)
		{
			leftCharacter.animator.Play(DialogueCharacterAnim.DialogueTree_CharacterLeft_Outro.ToString());
			waitLength = leftCharacter.animator.GetClip(DialogueCharacterAnim.DialogueTree_CharacterLeft_Outro.ToString()).length;
		}
		if (rightCharacter.gameObject.activeSelf)
		{
			rightCharacter.animator.Play(DialogueCharacterAnim.DialogueTree_CharacterRight_Outro.ToString());
			waitLength = rightCharacter.animator.GetClip(DialogueCharacterAnim.DialogueTree_CharacterRight_Outro.ToString()).length;
		}
		if (waitLength > 0)
		{
			yield return new WaitForSeconds(waitLength);
		}
		leftCharacter.gameObject.SetActive(false);
		rightCharacter.gameObject.SetActive(false);

		// clean up
		curChoice = null;
		// State is reset so the pooled object can run another conversation; the bubble and button
		// pools themselves are kept.
		activeBubbles.Clear();
		conversationHistory.Clear();
	}

	/// <summary>
	/// Processes the conversation items.
	/// </summary>
	/// <param name="item"></param>
	private IEnumerator ProcessConversationItem(ConversationItem item)
	{
		// Only Dialogue and ChoiceList items are routed; the chosen handler decides the next item.
		switch (item.type)
		{
			case ConversationItemType.Dialogue:
				yield return StartCoroutine(ProcessDialogue(item));
				break;
			case ConversationItemType.ChoiceList:
				yield return StartCoroutine(ProcessChoiceList(item));
				break;			
		}
	}

	/// <summary>
	/// Processes dialogue by character
	/// </summary>
	/// <param name="dialogue"></param>
	/// <returns></returns>
	private IEnumerator ProcessDialogue(ConversationItem dialogue)
	{
		DialogueCharacter dialogueCharacter;
		string characterIntroAnim;
		Vector3 bubbleStartPosition;
		bool isFlipped;

		// get character, sprites, and anim names
		if (dialogue.position == DialoguePosition.Left)
		{
			dialogueCharacter = leftCharacter;
			characterIntroAnim = DialogueCharacterAnim.DialogueTree_CharacterLeft_Intro.ToString();
			bubbleStartPosition = leftBubbleStart;
			isFlipped = true;
			if( !string.IsNullOrEmpty(dialogue.otherFaceSpriteName) ) rightCharacter.face.SetSprite(dialogue.otherFaceSpriteName);
		}
		else
		{
			dialogueCharacter = rightCharacter;
			characterIntroAnim = DialogueCharacterAnim.DialogueTree_CharacterRight_Intro.ToString();
			bubbleStartPosition = rightBubbleStart;
			isFlipped = false;
			if( !string.IsNullOrEmpty(dialogue.otherFaceSpriteName) ) leftCharacter.face.SetSprite(dialogue.otherFaceSpriteName);
		}
		bool isSwitching = false;
		// A different character on the same side triggers the outro and intro swap in
		// SwitchCharacters rather than a sprite change in place.
		if (dialogueCharacter.character != dialogue.character)
		{
			isSwitching = true;
		}
		dialogueCharacter.character = dialogue.character;

		// bubble
		DialogueBubble bubble = null;
		// With an empty message the line only updates the character: no bubble is made, nothing is
		// shown and no click is waited for.
		if (!string.IsNullOrEmpty(dialogue.message))
		{	
			bubble = GetDialogueBubble();
			bubble.transform.localPosition = bubbleStartPosition;
			bubble.isPrismCreature = dialogue.isPrismCreature;
			bubble.useAlienLanguage = dialogue.useAlienLanguage;
			bubble.character = dialogue.character;
			
			// Only load the string from Langauge if it has a key - otherwise use message.
			if( !string.IsNullOrEmpty(dialogue.key) ) dialogue.message = Language.Get(dialogue.key, "DIALOGUE TEXT");
			
			// When the item has a key, the localized text replaces the item's own message, so the
			// item keeps the translation for any later use.
			bubble.SetText(dialogue.message);
								
			Vector2 dim = bubble.background.dimensions;
			// Older bubbles move up by the new bubble's height plus a 5-unit gap before it
			// appears; e.g. a bubble 60 units tall shifts them by 65. The new bubble is not yet in
			// activeBubbles, so it is not moved.
			ShiftActiveBubbles(dim.y + 5);
		}

		// show character and play intro...
		if (!dialogueCharacter.gameObject.activeSelf)
		{
			dialogueCharacter.body.SetSprite(dialogue.bodySpriteName);
			// The face is shown only when a sprite name is given and SetSprite reports success;
			// the arm follows the same rule for poseSpriteName.
			dialogueCharacter.face.gameObject.SetActive(!string.IsNullOrEmpty(dialogue.faceSpriteName) && dialogueCharacter.face.SetSprite(dialogue.faceSpriteName));
			dialogueCharacter.arm.gameObject.SetActive(!string.IsNullOrEmpty(dialogue.poseSpriteName) && dialogueCharacter.arm.SetSprite(dialogue.poseSpriteName));
			// Mathf.Sign keeps the body's current horizontal mirroring while setting the size:
			// e.g. a body scale x of -1 gives (-2, 2, 1) for a prism creature, otherwise (-1, 1,
			// 1). Body, arm and face share the result.
			Vector3 characterScale = dialogue.isPrismCreature ? new Vector3(Mathf.Sign(dialogueCharacter.body.scale.x) * 2, 2, 1) : new Vector3(Mathf.Sign(dialogueCharacter.body.scale.x) * 1, 1, 1);
			dialogueCharacter.body.scale = dialogueCharacter.arm.scale = dialogueCharacter.face.scale = characterScale;
			dialogueCharacter.gameObject.SetActive(true);
			dialogueCharacter.animator.Play(characterIntroAnim);
			// The intro plays only the first time a side is used, and the bubble waits until it
			// ends.
			while (dialogueCharacter.animator.isPlaying) { yield return null; }
		}
		else if( isSwitching )
		{
			yield return StartCoroutine(SwitchCharacters(dialogueCharacter, dialogue));
		}else{
			// Same character again on an already shown side: sprites and scale are updated in
			// place with no animation.
			dialogueCharacter.body.SetSprite(dialogue.bodySpriteName);
			dialogueCharacter.face.gameObject.SetActive(!string.IsNullOrEmpty(dialogue.faceSpriteName) && dialogueCharacter.face.SetSprite(dialogue.faceSpriteName));
			dialogueCharacter.arm.gameObject.SetActive(!string.IsNullOrEmpty(dialogue.poseSpriteName) && dialogueCharacter.arm.SetSprite(dialogue.poseSpriteName));
			Vector3 characterScale = dialogue.isPrismCreature ? new Vector3(Mathf.Sign(dialogueCharacter.body.scale.x) * 2, 2, 1) : new Vector3(Mathf.Sign(dialogueCharacter.body.scale.x) * 1, 1, 1);
			dialogueCharacter.body.scale = dialogueCharacter.arm.scale = dialogueCharacter.face.scale = characterScale;		
		}

		// if there's text slide in the speech bubble, print text, and wait for a click
		if (!string.IsNullOrEmpty(dialogue.message))
		{
			bubble.gameObject.SetActive(true);
			bubble.isFlipped = isFlipped;
			bubble.animator.Play(DialogueBubbleAnim.DialogueTree_BubbleRight_Intro.ToString());
			GFAudioManager.instance.PlayClip(bubbleAppearSound, 1, false, 0.3f, 128, GFAudioManager.SFX_GROUP);
			while (bubble.animator.isPlaying) { yield return null; }

			// The line's voice clip, if any, starts once the bubble intro has finished and runs
			// alongside the text printing.
			if( dialogue.clip != null ) GFAudioManager.instance.PlayClip(dialogue.clip, 1, false, 0, 128, GFAudioManager.SFX_GROUP);

			// Waits for the bubble to finish printing its text before switching it to the idle
			// clip.
			yield return StartCoroutine(bubble.Print());
			bubble.animator.Play(DialogueBubbleAnim.DialogueTree_BubbleRight_Idle.ToString());
			// Only a fully printed bubble joins activeBubbles, at the front, so the next shift
			// treats it as the newest.
			activeBubbles.Insert(0, bubble);

			while (true)
			{
				// GetMouseButtonDown is true only in the frame the button goes down, so this polls
				// once per frame until a fresh left click.
				if (Input.GetMouseButtonDown(0))
				{
					break;
				}
				yield return null;
			}

			GFAudioManager.instance.PlayClip(nextButtonSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);	
		}

		// figure out next item
		if (dialogue.isEnd)
		{
			// An isEnd line ends the conversation even if more items follow; otherwise flow is
			// linear, and stepping past the last item also yields null.
			nextItem = null;
		}
		else
		{
			curIndex++;
			nextItem = curIndex < _conversation.items.Count ? _conversation.items[curIndex] : null;
		}
	}

	/// <summary>
	/// Processes a collection of choices
	/// </summary>
	/// <param name="choiceList"></param>
	/// <returns></returns>
	private IEnumerator ProcessChoiceList(ConversationItem choiceList)
	{
		// nudge dialogues on screen up by ~30 pixels, and wait a moment
		ShiftActiveBubbles(36);
		
		// The pause matches the 0.4 s shift tweens, so the bubbles settle before the backing
		// animates in.
		yield return new WaitForSeconds(0.4f);

		// animate in background for star selection screen
		choiceSelectionBGAnimator.gameObject.SetActive(true);
		choiceSelectionBGAnimator.Play("DialogueTree_StarSelectionBacking_Intro");
		if( choiceList.clip != null ) GFAudioManager.instance.PlayClip(choiceList.clip, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		while (choiceSelectionBGAnimator.isPlaying) { yield return null; }


		// set up buttons and show buttons with animations
		buttonList = new List<DialogueChoiceButton>();
		DialogueChoiceButton button;
		int len = choiceList.choices.Count;
		for (int i = 0; i < len; i++)
		{
			// Choices with empty text get no button, so the layout is picked by the count of
			// visible choices, not of all choices.
			if (string.IsNullOrEmpty(choiceList.choices[i].text))
			{
				continue;
			}
			button = GetDialogueChoiceButton();
			button.SetChoice(choiceList.choices[i]);
			buttonList.Add(button);
		}
		curChoice = null;
		GFAudioManager.instance.PlayClip(starsAppearSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		List<Vector3> buttonOffsets = choiceButtonOffsets[buttonList.Count];
		len = buttonList.Count;
		for (int i = 0; i < len; i++)
		{
			button = buttonList[i];
			button.transform.localPosition = buttonOffsets[i];
			// Every button reports clicks to HandleOnClickUIItem but stays disabled until all
			// intros have played.
			button.button.OnClickUIItem += HandleOnClickUIItem;
			button.button.enabled = false;
			button.gameObject.SetActive(true);
			// Three buttons get narrower wrapping and 90% text so labels fit the tighter layout;
			// e.g. a text scale of (1, 1, 1) becomes (0.9, 0.9, 1).
			if (len >= 3)
			{
				button.textMesh.wordWrapWidth = 100;
				button.textMesh.scale = new Vector3(button.textMesh.scale.x * 0.9f, button.textMesh.scale.y * 0.9f, button.textMesh.scale.z);
			}
			button.animator.Play(DialogueChoiceButtonAnim.DialogueTree_StarSelection_Intro.ToString());
			// PlayQueued starts the idle loop once the intro ends; the 0.1 s wait staggers each
			// button's entrance.
			button.animator.PlayQueued(DialogueChoiceButtonAnim.DialogueTree_StarSelection_Idle.ToString());
			yield return new WaitForSeconds(0.1f);
		}

		// wait a moment
		yield return new WaitForSeconds(0.5f);

		// enable buttons
		for (int i = 0; i < len; i++)
		{			
			// Enabling only now keeps clicks from landing during the intro animations.
			buttonList[i].button.enabled = true;
		}

		// wait for a choice selection
		while (curChoice == null)
		{
			yield return null;
		}

		// lock in choice
		_lastChoice = curChoice.choice.nextId;
		GFAudioManager.instance.PlayClip(starPickSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);

		// remove all active bubbles
		while (activeBubbles.Count > 0)
		{
			// All bubbles leave at once; their outros run in the background.
			StartCoroutine(RemoveBubble(activeBubbles[activeBubbles.Count - 1]));
			activeBubbles.RemoveAt(activeBubbles.Count - 1);
		}

		// choice moves to new position and changes sprite (animator)
		curChoice.animator.Play(DialogueChoiceButtonAnim.DialogueTree_StarSelection_ButtonDownState.ToString());
		// The move to selectedChoicePosition runs while the button-down clip plays; the wait below
		// follows the clip, not the tween.
		HOTween.To(curChoice.transform, 0.35f, new TweenParms().Prop("localPosition", selectedChoicePosition).Ease(EaseType.EaseOutSine));
		while (curChoice.animator.isPlaying) { yield return null; }

		// change mood of characters if applicable
		if (!string.IsNullOrEmpty(curChoice.choice.leftFaceSprite))
		{
			leftCharacter.face.SetSprite(curChoice.choice.leftFaceSprite);
		}
		if (!string.IsNullOrEmpty(curChoice.choice.rightFaceSprite))
		{
			rightCharacter.face.SetSprite(curChoice.choice.rightFaceSprite);
		}

		// if right answer, then set sprites (animator)
		bool isCorrect = false;
		// A choice counts as correct when it gives any XP or any harmony; a choice with both at
		// zero takes the wrong path.
		if (curChoice.choice.xpReward > 0 || curChoice.choice.harmonyReward > 0)
		{
			isCorrect = true;
			curChoice.animator.Play(DialogueChoiceButtonAnim.DialogueTree_StarSelection_Correct.ToString());

			// show particles
			ObjectPool.instance.GetObjectForType("DialogueTreeStarParticles", false, curChoice.transform.position + new Vector3(0, 28f, 0), true);
			GFAudioManager.instance.PlayClip(correctChoiceSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);

			// apply bonus to character
			if (GameController.instance.playerCharacterDict.ContainsKey(curChoice.choice.benefits))
			{
				PlayerCharacter pc = GameController.instance.playerCharacterDict[curChoice.choice.benefits];
				// The shown XP uses the same rounding as ApplyChoiceBonus so the two agree: e.g.
				// xpReward 10 with xpBonus 1.15 gives 11.5, shown as +12xp.
				int xpAmount = Mathf.CeilToInt(curChoice.choice.xpReward * pc.level.xpBonus);
				rewardDisplay.xpText.text = "+" + xpAmount + "xp";
				rewardDisplay.harmonyText.text = "+" + curChoice.choice.harmonyReward;
				rewardDisplay.gameObject.SetActive(true);
				rewardDisplay.animator.Play();
				// Not awaited: the gem GUI runs its own delayed sequence while this method goes on
				// with the outros.
				StartCoroutine(ApplyChoiceBonus(curChoice.choice));
			}
		}
		else
		{
			curChoice.animator.Play(DialogueChoiceButtonAnim.DialogueTree_StarSelection_Wrong.ToString());
			GFAudioManager.instance.PlayClip(wrongChoiceSound, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		}

		if( curChoice.choice.clip != null ) GFAudioManager.instance.PlayClip(curChoice.choice.clip, 1, false, 0, 128, GFAudioManager.SFX_GROUP);
		// Waits for the correct or wrong clip to finish before any outro.
		while (curChoice.animator.isPlaying) { yield return null; }

		// remove chosen and ones not chosen
		if (isCorrect)
		{
			StartCoroutine(RemoveChoiceButton(curChoice, DialogueChoiceButtonAnim.DialogueTree_StarSelection_Outro.ToString()));
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(RemoveChoiceButton(curChoice, DialogueChoiceButtonAnim.DialogueTree_StarSelection_Wrong_Outro.ToString()));
		}

		// remove background intro
		choiceSelectionBGAnimator.Play("DialogueTree_StarSelectionBacking_Outro");
		while (choiceSelectionBGAnimator.isPlaying) { yield return null; }
		choiceSelectionBGAnimator.gameObject.SetActive(false);

		// Determine next step based on choice info.
		if (choiceList.isEnd || curChoice.choice.isEnd)
		{
			nextItem = null;
		}
		else if (_conversationItemCollection.ContainsKey(curChoice.choice.nextId))
		{
			nextItem = _conversationItemCollection[curChoice.choice.nextId];
			curIndex = _conversation.items.IndexOf(nextItem);
		} else {
			curIndex++;
			nextItem = curIndex < _conversation.items.Count ? _conversation.items[curIndex] : null;
		}
	}

	/// <summary>
	/// Applies bonus to character
	/// </summary>
	private IEnumerator ApplyChoiceBonus(Choice choice)
	{
		// Show gem bonus GUI
		yield return new WaitForSeconds(0.45f);
		// The dictionary is indexed directly; the only caller starts this after checking the key.
		PlayerCharacter playerCharacter = GameController.instance.playerCharacterDict[choice.benefits];
		// A pooled GemGUI is anchored at the top centre, and HOTween.From slides it from y 30 down
		// to y -20 in 0.25 s.
		GemGUI gemGUI = ObjectPool.instance.GetObjectForType("GemGUI", false, default(Vector3), false).GetComponent<GemGUI>();
		gemGUI.playerCharacter = playerCharacter;
		gemGUI.transform.parent = GUICamera.instance.anchorUpperCenter;
		gemGUI.transform.localPosition = new Vector3(0, -20f, 0);
		gemGUI.gameObject.SetActive(true);
		Tweener tween = HOTween.From(gemGUI.transform, 0.25f, new TweenParms().Prop("localPosition", new Vector3(0, 30f, 0)).Ease(EaseType.EaseOutBack));
		yield return StartCoroutine(tween.WaitForCompletion());

		// Apply bonus to character
		if (choice.xpReward > 0)
		{
			// The width is read before the reward is applied, so HOTween.From starts the fill at
			// its old width and animates it to whatever width it holds when the tween is created.
			float oldWidth = gemGUI.xpBar.fill.Width;			
			// Same rounding as the value shown in rewardDisplay.
			playerCharacter.level.AddXP(Mathf.CeilToInt(choice.xpReward * playerCharacter.level.xpBonus));
			HOTween.From(gemGUI.xpBar.fill, 0.75f, new TweenParms().Prop("Width", oldWidth).Ease(EaseType.EaseOutSine).Delay(0.1f));
		}
		if (choice.harmonyReward > 0)
		{
			float oldWidth = gemGUI.harmonyBar.fill.Width;
			// Harmony is added straight to the battle character's hit points.
			playerCharacter.battleChar.stats.hitPoints += choice.harmonyReward;			
			HOTween.From(gemGUI.harmonyBar.fill, 0.75f, new TweenParms().Prop("Width", oldWidth).Ease(EaseType.EaseOutSine));
		}

		// wait for a moment and tween bar out
		yield return new WaitForSeconds(1.2f);
		tween = HOTween.To(gemGUI.transform, 0.25f, new TweenParms().Prop("localPosition", new Vector3(0, 30, 0)).Ease(EaseType.EaseInBack));
		yield return StartCoroutine(tween.WaitForCompletion());
		
		// Save character and recycle display
		gemGUI.playerCharacter = null;
		ObjectPool.PoolObject2(gemGUI.gameObject, false);
		SaveUtility.SaveCharacter(playerCharacter, true);
	}

	/// <summary>
	/// Choice updates to selected state and stores the choice as well, and removes all other options without attempting to have
	/// the selected one outro
	/// </summary>
	/// <param name="obj"></param>
	private void HandleOnClickUIItem(tk2dUIItem obj)
	{
		// Every button is unsubscribed on the first click, so later clicks on the same list are
		// ignored. The clicked button becomes curChoice; the others play their outro and go back
		// to the pool, while the chosen one is left for ProcessChoiceList to animate.
		int count = buttonList.Count;
		for (int i = 0; i < count; i++)
		{
			buttonList[i].button.OnClickUIItem -= HandleOnClickUIItem;
			if (buttonList[i].button == obj)
			{
				curChoice = buttonList[i];
			}
			else
			{
				StartCoroutine(RemoveChoiceButton(buttonList[i], DialogueChoiceButtonAnim.DialogueTree_StarSelection_Outro.ToString()));
			}
		}
	}

	#region DIALOGUE BUBBLES
	/// <summary>
	/// Shifts the old bubbles up
	/// </summary>
	/// <param name="shiftAmount"></param>
	private void ShiftActiveBubbles(float shiftAmount)
	{
		int count = activeBubbles.Count;
		// Walks from oldest to newest, index 0 being the newest; walking backward means RemoveAt
		// never moves a bubble still to be visited. The bubble at index maxBubbles - 1 is outroed
		// and removed, any other moves up by shiftAmount and shrinks to 0.92 over 0.4 s. E.g. with
		// maxBubbles 2 and two bubbles, index 1 is removed and index 0 is shifted.
		for (int i = count - 1; i >= 0; i--)
		{
			// if it's going off screen, just remove it, else shift it
			if (i == maxBubbles - 1)
			{
				StartCoroutine(RemoveBubble(activeBubbles[i]));
				activeBubbles.RemoveAt(i);
			}
			else
			{
				Vector3 pos = activeBubbles[i].transform.localPosition;
				pos.y += shiftAmount;
				if (i == 0)
				{
					// Only the newest bubble switches to the button-down clip and is pushed
					// further out on its side.
					activeBubbles[i].animator.Play(DialogueBubbleAnim.DialogueTree_BubbleRight_ButtonDownState.ToString());
					// An x below zero moves further left, otherwise further right: e.g. x -100
					// becomes -110, x 100 becomes 110.
					pos.x += pos.x < 0 ? -10 : 10;
				}

				HOTween.To(activeBubbles[i].transform, 0.4f, new TweenParms().Prop("localPosition", pos).Prop("localScale", new Vector3(0.92f, 0.92f, 1)).Ease(EaseType.EaseInOutBack));
			}
		}
	}

	/// <summary>
	/// Swaps the character on one side: the side's outro plays, sprites and scale are replaced
	/// while off screen, then the intro plays; the caller waits for all of it.
	/// </summary>
	private IEnumerator SwitchCharacters(DialogueCharacter dialogueCharacter, ConversationItem newCharacter)
	{
		string anim = dialogueCharacter == leftCharacter ? DialogueCharacterAnim.DialogueTree_CharacterLeft_Outro.ToString() : DialogueCharacterAnim.DialogueTree_CharacterRight_Outro.ToString();
		dialogueCharacter.animator.Play(anim);
		while (dialogueCharacter.animator.isPlaying) { yield return null; }

		Debug.Log(string.Format("Face Sprite Name: {0}", newCharacter.faceSpriteName));

		dialogueCharacter.body.SetSprite(newCharacter.bodySpriteName);
		dialogueCharacter.face.gameObject.SetActive(!string.IsNullOrEmpty(newCharacter.faceSpriteName) && dialogueCharacter.face.SetSprite(newCharacter.faceSpriteName));
		dialogueCharacter.arm.gameObject.SetActive(!string.IsNullOrEmpty(newCharacter.poseSpriteName) && dialogueCharacter.arm.SetSprite(newCharacter.poseSpriteName));
		Vector3 characterScale = newCharacter.isPrismCreature ? new Vector3(Mathf.Sign(dialogueCharacter.body.scale.x) * 2, 2, 1) : new Vector3(Mathf.Sign(dialogueCharacter.body.scale.x) * 1, 1, 1);
		dialogueCharacter.body.scale = dialogueCharacter.arm.scale = dialogueCharacter.face.scale = characterScale;

		anim = dialogueCharacter == leftCharacter ? DialogueCharacterAnim.DialogueTree_CharacterLeft_Intro.ToString() : DialogueCharacterAnim.DialogueTree_CharacterRight_Intro.ToString();
		dialogueCharacter.animator.Play(anim);
		while (dialogueCharacter.animator.isPlaying) { yield return null; }
	}

	/// <summary>
	/// Removes the bubble
	/// </summary>
	/// <param name="bubble"></param>
	/// <returns></returns>
	private IEnumerator RemoveBubble(DialogueBubble bubble)
	{
		// Plays the outro to its end, then deactivates the bubble and puts it back in the pool;
		// callers remove it from activeBubbles themselves.
		bubble.animator.Play(DialogueBubbleAnim.DialogueTree_BubbleRight_Outro.ToString());
		while (bubble.animator.isPlaying) { yield return null; }
		ReturnDialogueBubble(bubble);
	}
	#endregion

	#region POOLING

	/// <summary>
	/// Returns the dialogue bubble back into the pool
	/// </summary>
	/// <param name="bubble"></param>
	private void ReturnDialogueBubble(DialogueBubble bubble)
	{
		bubble.gameObject.SetActive(false);
		// Pools act as stacks: returned objects go on the end and the Get methods take from the
		// end.
		_bubblePool.Add(bubble);
	}

	/// <summary>
	/// Gets the dialogue bubble
	/// </summary>
	/// <returns></returns>
	private DialogueBubble GetDialogueBubble()
	{
		DialogueBubble dialogueBubble;
		if (_bubblePool.Count > 0)
		{
			dialogueBubble = _bubblePool[_bubblePool.Count - 1];
			_bubblePool.RemoveAt(_bubblePool.Count - 1);
		}
		else  // if for some reason we go past the max, just instantiate another bubble
		{
			// A fresh bubble is parented under holder like the pooled ones.
			dialogueBubble = (Instantiate(bubblePrefab) as GameObject).GetComponent<DialogueBubble>();
			dialogueBubble.transform.parent = holder;
		}
		return dialogueBubble;
	}

	/// <summary>
	/// Outro and return choice button
	/// </summary>
	/// <param name="button"></param>
	/// <param name="outroAnimation"></param>
	/// <returns></returns>
	private IEnumerator RemoveChoiceButton(DialogueChoiceButton button, string outroAnimation)
	{
		button.animator.Play(outroAnimation);
		while (button.animator.isPlaying) {
			yield return null;
		}
		ReturnDialogueChoiceButton(button);
	}

	/// <summary>
	/// Returns the dialogue choice button back into the pool
	/// </summary>
	/// <param name="button"></param>
	private void ReturnDialogueChoiceButton(DialogueChoiceButton button)
	{
		button.gameObject.SetActive(false);
		_choiceButtonPool.Add(button);
	}

	/// <summary>
	/// Gets the dialogue button
	/// </summary>
	/// <returns></returns>
	private DialogueChoiceButton GetDialogueChoiceButton()
	{
		DialogueChoiceButton dialogueChoiceButton;
		if (_choiceButtonPool.Count > 0)
		{
			dialogueChoiceButton = _choiceButtonPool[_choiceButtonPool.Count - 1];
			_choiceButtonPool.RemoveAt(_choiceButtonPool.Count - 1);
		}
		else  // if for some reason we go past the max, just instantiate another button
		{
			dialogueChoiceButton = (Instantiate(choiceButtonPrefab) as GameObject).GetComponent<DialogueChoiceButton>();
			dialogueChoiceButton.transform.parent = holder;
		}
		return dialogueChoiceButton;
	}
	#endregion

	#region STATIC METHODS
	/// <summary>
	/// The one DialogueTree currently playing; a non-null value blocks a second Play call.
	/// </summary>
	private static DialogueTree _treeInstance;
	/// <summary>
	/// Next id of the most recently picked choice; it starts empty and survives between
	/// conversations.
	/// </summary>
	private static string _lastChoice = string.Empty;
	public static string lastChoice { get { return _lastChoice; } }

	/// <summary>
	/// Plays the conversation
	/// </summary>
	/// <param name="conversation"></param>
	/// <returns></returns>
	public static IEnumerator Play(Conversation conversation)
	{
		// A second Play while one runs logs an exception and returns without playing.
		if (_treeInstance != null)
		{
			Debug.LogException(new System.Exception("There is already a conversation taking place."));
			yield break;
		}

		// The tree comes from ObjectPool, hangs under the lower-centre GUI anchor and is placed at
		// z -100.
		_treeInstance = ObjectPool.instance.GetObjectForType("DialogueTree", false, default(Vector3), false).GetComponent<DialogueTree>();
		_treeInstance.transform.parent = GUICamera.instance.anchorLowerCenter;
		_treeInstance.transform.localPosition = new Vector3(0, 0, -100);
		_treeInstance.gameObject.SetActive(true);

		// The static coroutine waits for the whole conversation, so a caller yielding on Play
		// resumes only after the characters have left.
		yield return _treeInstance.StartCoroutine(_treeInstance.PlayConversation(conversation));

		// The object goes back to the pool and the slot is cleared, which lets the next Play
		// start.
		ObjectPool.PoolObject2(_treeInstance.gameObject, false);
		_treeInstance = null;
	}
	#endregion
}
