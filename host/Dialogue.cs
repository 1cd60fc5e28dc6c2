// The conversations' and tutorials' GUI parts of a level, built in code with blank art: the pooled DialogueTree (its
// speech bubbles, choice stars, the two speakers and the reward display), the star particles of a right answer, the
// tutorials' pointing hand, and the tutorial highlighter under the GUI camera (active, so that it wakes as the
// tutorials' instance; its tint is clear until shown).
using System.Collections.Generic;
using UnityEngine;

public static class Dialogue
{
	/// <summary>How long each of the dialogue's animations plays: the speakers', the tint's and the reward's.</summary>
	public const float clipLength = 0.3f;

	/// <summary>
	/// How long a bubble's or a choice star's animations play: shorter than the speakers', so that the bubbles' outros,
	/// which the tree does not wait for, end while the speakers leave, before the tree goes back to the pool.
	/// </summary>
	public const float bubbleClipLength = 0.2f;

	/// <summary>
	/// Adds the parts to the level being built: the pooled prefabs (through a RequiredPrefabs object), and the tutorial
	/// highlighter on the GUI camera's middle anchor.
	/// </summary>
	public static void Add()
	{
		PreparationScene.Pool("DialoguePrefabs", null, Tree(), Engine.Prefab("DialogueTreeStarParticles", typeof(ParticleSystem)), Hand());
		GUICamera gui = Object.FindObjectOfType<GUICamera>();
		TutorialHighlighter highlighter = Build.Component<TutorialHighlighter>("TutorialHighlighter", gui.anchorMiddleCenter, new Vector3(0, 0, -150));
		highlighter.tintSprite = Build.Sprite("Tint", highlighter.transform, "blank");
		highlighter.tintSprite.color = new Color(0, 0, 0, 0);
		highlighter.mask = Build.Component<tk2dUIMask>("Mask", highlighter.transform);
	}

	/// <summary>
	/// The DialogueTree prefab: its holder, tint and star backing, the speakers left and right, the reward display,
	/// and the bubble and choice star it copies.
	/// </summary>
	static GameObject Tree()
	{
		GameObject go = Engine.Prefab("DialogueTree", typeof(DialogueTree));
		DialogueTree tree = go.GetComponent<DialogueTree>();
		tree.holder = Build.Object("Holder", go.transform).transform;
		tree.tintAnimator = Animation("Tint", go.transform, "DialogueTree_Tint_Intro", "DialogueTree_Tint_Outro");
		tree.choiceSelectionBGAnimator = Animation("StarBacking", go.transform, "DialogueTree_StarSelectionBacking_Intro", "DialogueTree_StarSelectionBacking_Outro");
		tree.leftCharacter = Character("LeftCharacter", go.transform, new Vector3(-200, 60, 0));
		tree.rightCharacter = Character("RightCharacter", go.transform, new Vector3(200, 60, 0));
		tree.rightCharacter.body.FlipX = true;
		tree.rewardDisplay = Build.Component<DialogueRewardDisplay>("RewardDisplay", go.transform, new Vector3(0, -40, 0));
		tree.rewardDisplay.xpText = Build.Text("RewardXP", tree.rewardDisplay.transform);
		tree.rewardDisplay.harmonyText = Build.Text("RewardHarmony", tree.rewardDisplay.transform, "", new Vector3(0, -12, 0));
		tree.rewardDisplay.animator = Animation("RewardAnimation", tree.rewardDisplay.transform, "DialogueTree_Reward");
		tree.rewardDisplay.animator.clip = tree.rewardDisplay.animator.GetClip("DialogueTree_Reward");
		tree.bubblePrefab = Bubble();
		tree.choiceButtonPrefab = ChoiceButton();
		tree.leftBubbleStart = new Vector3(-80, 60, 0);
		tree.rightBubbleStart = new Vector3(80, 60, 0);
		tree.bubbleAppearSound = new AudioClip { name = "sfx_bubble_appear" };
		tree.nextButtonSound = new AudioClip { name = "sfx_bubble_next" };
		tree.starsAppearSound = new AudioClip { name = "sfx_stars_appear" };
		tree.starPickSound = new AudioClip { name = "sfx_star_pick" };
		tree.correctChoiceSound = new AudioClip { name = "sfx_choice_correct" };
		tree.wrongChoiceSound = new AudioClip { name = "sfx_choice_wrong" };
		return go;
	}

	/// <summary>A speaker's side: body, face and arm sprites and its intro and outro animations.</summary>
	static DialogueCharacter Character(string name, Transform parent, Vector3 position)
	{
		DialogueCharacter character = Build.Component<DialogueCharacter>(name, parent, position);
		character.body = Build.Sprite("Body", character.transform);
		character.face = Build.Sprite("Face", character.transform);
		character.arm = Build.Sprite("Arm", character.transform);
		var clips = new List<string>();
		foreach (DialogueCharacterAnim anim in System.Enum.GetValues(typeof(DialogueCharacterAnim))) clips.Add(anim.ToString());
		character.animator = Clips(character.gameObject.AddComponent<Animation>(), clipLength, clips.ToArray());
		return character;
	}

	/// <summary>The speech bubble prefab: backing, text, speaker's name and its animations.</summary>
	static GameObject Bubble()
	{
		GameObject go = Engine.Prefab("DialogueBubble", typeof(DialogueBubble), typeof(Animation));
		DialogueBubble bubble = go.GetComponent<DialogueBubble>();
		bubble.background = Build.Component<tk2dSlicedSprite>("Backing", go.transform);
		bubble.textMesh = Build.Text("BubbleText", go.transform);
		bubble.nameText = Build.Text("Speaker", go.transform, "", new Vector3(0, 30, 0));
		var clips = new List<string>();
		foreach (DialogueBubbleAnim anim in System.Enum.GetValues(typeof(DialogueBubbleAnim))) clips.Add(anim.ToString());
		bubble.animator = Clips(go.GetComponent<Animation>(), bubbleClipLength, clips.ToArray());
		return go;
	}

	/// <summary>The choice star prefab: its tap item ChoiceStar, its text and its animations (the idle loops).</summary>
	static GameObject ChoiceButton()
	{
		GameObject go = Engine.Prefab("DialogueChoiceButton", typeof(DialogueChoiceButton), typeof(Animation));
		DialogueChoiceButton button = go.GetComponent<DialogueChoiceButton>();
		button.button = Build.Button("ChoiceStar", go.transform, default(Vector3), 80, 80);
		button.textMesh = Build.Text("ChoiceText", go.transform);
		var clips = new List<string>();
		foreach (DialogueChoiceButtonAnim anim in System.Enum.GetValues(typeof(DialogueChoiceButtonAnim))) clips.Add(anim.ToString());
		button.animator = Clips(go.GetComponent<Animation>(), bubbleClipLength, clips.ToArray());
		button.animator.GetClip(DialogueChoiceButtonAnim.DialogueTree_StarSelection_Idle.ToString()).wrapMode = WrapMode.Loop;
		return go;
	}

	/// <summary>The tutorials' pointing hand: its animator, trail and the three sprites it fades.</summary>
	static GameObject Hand()
	{
		GameObject go = Engine.Prefab("TutorialHand", typeof(TutorialHand), typeof(Animator));
		TutorialHand hand = go.GetComponent<TutorialHand>();
		hand.animator = go.GetComponent<Animator>();
		hand.trailRenderer = Build.Component<TrailRenderer>("Trail", go.transform);
		hand.trailRendererSorter = hand.trailRenderer.gameObject.AddComponent<TrailRendererSorter>();
		hand.trailRendererSorter.trailRenderer = hand.trailRenderer;
		hand.palmSprite = Build.Sprite("Palm", go.transform, "tutorial_hand_palm");
		hand.indexSprite = Build.Sprite("Index", go.transform, "tutorial_hand_index");
		hand.thumbSprite = Build.Sprite("Thumb", go.transform, "tutorial_hand_thumb");
		return go;
	}

	/// <summary>An Animation on a new object with the named clips.</summary>
	static Animation Animation(string name, Transform parent, params string[] clips)
	{
		return Clips(Build.Component<Animation>(name, parent), clipLength, clips);
	}

	/// <summary>Gives the Animation the named clips, each of the length given.</summary>
	static Animation Clips(Animation animation, float length, params string[] clips)
	{
		foreach (string clip in clips) animation.AddClip(new AnimationClip { name = clip, length = length }, clip);
		return animation;
	}
}
