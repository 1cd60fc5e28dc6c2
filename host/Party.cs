// The four heroes of the party as prefabs (Steven, Garnet, Amethyst, Pearl), built in code with blank art: each a
// PlayerCharacter with its fighter, stats, level, badges, facing, movement and tap parts, and an animator of blank clips.
using System.Collections.Generic;
using UnityEngine;

public static class Party
{
	/// <summary>The clips every hero has; those named idle* or run* loop.</summary>
	public static readonly string[] heroClips =
	{
		"idle", "idle_battle", "idle_hurt", "run_side", "run_north", "run_south", "jump", "land", "tapped", "hit", "death",
		"activate", "deactivate", "revive", "heal", "healed", "shrug", "cbbp_itemSelect", "cbbp_idle", "cbbp_outro", "itemCollect_intro",
		"itemCollect_hold", "itemCollect_outro", "searchChest"
	};

	/// <summary>The party's prefabs, Steven (the leader) first.</summary>
	public static List<GameObject> Prefabs()
	{
		return new List<GameObject>
		{
			Hero(Character.Steven, 12, 2, 1, 1),
			Hero(Character.Garnet, 20, 4, 2, 0),
			Hero(Character.Amethyst, 16, 3, 1, 2),
			Hero(Character.Pearl, 14, 3, 1, 1)
		};
	}

	/// <summary>A hero's prefab with the base stats given.</summary>
	public static GameObject Hero(Character character, int hitPoints, int attack, int defense, int luck)
	{
		bool steven = character == Character.Steven;
		GameObject go = Engine.Prefab(character.ToString(), typeof(PlayerCharacter), steven ? typeof(StevenBC) : typeof(GemBC),
			typeof(CharacterStats), typeof(CharacterLevel), typeof(CharacterBadges), typeof(CharacterDirection), typeof(MovementControls));
		PlayerCharacter pc = go.GetComponent<PlayerCharacter>();
		pc.character = character;
		pc.canUseItems = steven;
		BattleCharacter bc = go.GetComponent<BattleCharacter>();
		bc.characterName = character.ToString();
		if (steven) ((StevenBC)bc).confusedSounds = new List<string>();
		else ((GemBC)bc).character = character;
		go.GetComponent<CharacterStats>().SetData(new CharacterStatsData { hitPoints = hitPoints, attack = attack, defense = defense, luck = luck });
		go.GetComponent<CharacterLevel>().levelTable = LevelTable(character.ToString() + "Levels");
		go.GetComponent<CharacterBadges>().slotCount = 2;

		AEAnimationControllerTk2dNew animator = Animator("Animator", go.transform, heroClips);
		animator.gameObject.AddComponent<SortableAEAnimationControllerTk2d>().includeInSortManager = true;
		Build.Button(character + "Tap", animator.transform, new Vector3(0, 20, 0), 30, 40);
		if (!steven)
		{
			go.AddComponent<IdleTap>().uiItem = animator.GetComponentInChildren<tk2dUIItem>();
			go.AddComponent<GemHealthTap>();
		}
		return go;
	}

	/// <summary>An animator of blank clips (see Clips) on a new object under the parent, the first clip its default.</summary>
	public static AEAnimationControllerTk2dNew Animator(string name, Transform parent, params string[] clips)
	{
		AEAnimationControllerTk2dNew controller = Build.Component<AEAnimationControllerTk2dNew>(name, parent);
		Clips(controller, clips);
		return controller;
	}

	/// <summary>
	/// Gives the controller blank clips, the first its default. Clips named idle* or run* loop over one frame; the
	/// others play twenty frames (2/3 s) and end.
	/// </summary>
	public static void Clips(AEAnimationController controller, params string[] clips)
	{
		foreach (string clip in clips)
		{
			AEAnimationTk2dNew anim = Build.Component<AEAnimationTk2dNew>(clip, controller.transform);
			anim.loop = clip.StartsWith("idle") || clip.StartsWith("run");
			anim.animationData.composition.totalFrames = anim.loop ? 1 : 20;
			controller.clips.Add(new AEClipTemplate { name = clip, anim = anim });
		}
		controller.defaultClip = controller.clips[0];
	}

	/// <summary>A level table of five levels, 100 XP apart.</summary>
	public static CharacterLevelTable LevelTable(string name)
	{
		CharacterLevelTable table = Build.Asset<CharacterLevelTable>(name);
		for (int i = 0; i < 5; i++) table.levels.Add(new LevelData { xpRequired = i * 100 });
		return table;
	}
}
