// The TitleScreen scene (scene 1), built in code: the title with its tap to start and settings button, the level map
// (chapter buttons, a stage page per chapter with its level buttons) and the settings menu.
using System.Collections.Generic;
using UnityEngine;

public static class TitleScene
{
	/// <summary>Builds the scene.</summary>
	public static void Build()
	{
		Transform root = global::Build.Object("TitleScreen").transform;
		PreparationScene.Pool("RequiredPrefabs", root, Mark("New_Stage_Exclamation"), Mark("New_Chapter_Exclamation"), StevenHead());

		TitleScreenController controller = root.gameObject.AddComponent<TitleScreenController>();
		controller.title = global::Build.Object("Title", root);
		global::Build.Text("TitleText", controller.title.transform, "Tap to start");
		controller.tapToStart = global::Build.Button("TapToStart", controller.title.transform, Vector3.zero, 1024, 768);
		controller.redLight = global::Build.Sprite("RedLight", controller.title.transform, "title_redlight").gameObject;
		controller.titleMusic = Resources.Load<AudioClip>("Audio/Music/title_music");
		controller.levelMap = Map(global::Build.Object("LevelMap", root));

		// Scene wiring: the settings button opens the menu.
		SettingsMenu settings = Settings(root);
		global::Build.Button("SettingsButton", controller.title.transform, new Vector3(450, 330, 0)).OnClick += () => settings.gameObject.SetActive(true);
	}

	/// <summary>The level map as the pool's prefab "LevelMapNew", which the end of a level opens.</summary>
	public static GameObject MapPrefab()
	{
		return Map(Engine.Prefab("LevelMapNew")).gameObject;
	}

	/// <summary>The level map on the object, hidden: chapter A with both levels and a second chapter, locked until unlocked.</summary>
	static LevelMap Map(GameObject go)
	{
		LevelMap map = go.AddComponent<LevelMap>();
		map.gameObject.AddComponent<Animation>();
		map.homeButton = global::Build.Button("HomeButton", map.transform, new Vector3(-450, 330, 0));
		map.stevenSketch = global::Build.Sprite("StevenSketch", map.transform, "levelmap_steven", new Vector3(-300, -200, 0));
		map.stevenSketchTint = map.stevenSketch.gameObject.AddComponent<tk2dTintAdapter>();
		map.stevenUIItem = map.stevenSketch.gameObject.AddComponent<tk2dUIItem>();
		map.chapterSelectSheet = global::Build.Object("ChapterSelect", map.transform).transform;
		map.chapterSelectBackButton = global::Build.Button("ChapterBackButton", map.chapterSelectSheet, new Vector3(-450, -330, 0));
		map.stageSelectSheet = global::Build.Object("StageSelect", map.transform).transform;
		map.stageSelectBackButton = global::Build.Button("StageBackButton", map.stageSelectSheet, new Vector3(-450, -330, 0));
		map.chapterButtons = new List<ChapterSelectButton>
		{
			Chapter("ChapterA", LevelChapter.A, map, "Level1", "Level2"),
			Chapter("ChapterB", LevelChapter.BlueSeaSpire, map)
		};
		map.stageSelectSheet.gameObject.SetActive(false);
		map.gameObject.SetActive(false);
		return map;
	}

	/// <summary>A chapter button with its progress text, and its stage page (hidden) with a button per level.</summary>
	static ChapterSelectButton Chapter(string name, LevelChapter chapter, LevelMap map, params string[] levels)
	{
		tk2dUIItem item = global::Build.Button(name, map.chapterSelectSheet, new Vector3(200 * map.chapterSelectSheet.childCount - 300, 0, 0));
		ChapterSelectButton button = item.gameObject.AddComponent<ChapterSelectButton>();
		button.chapter = chapter;
		button.uiItem = item;
		button.sprite = item.gameObject.AddComponent<tk2dSprite>();
		button.progressText = global::Build.Text("Progress", item.transform);
		button.levelSelectPage = global::Build.Component<LevelSelectPage>("Page" + name, map.stageSelectSheet);
		for (int i = 0; i < levels.Length; i++)
		{
			tk2dUIItem levelItem = global::Build.Button(levels[i], button.levelSelectPage.transform, new Vector3(150 * i - 75, 0, 0));
			LevelSelectButton levelButton = levelItem.gameObject.AddComponent<LevelSelectButton>();
			levelButton.uiItem = levelItem;
			levelButton.level = GameData.levels[levels[i]];
			levelButton.backSprite = global::Build.Sprite("Back", levelItem.transform, "levelselect_levelbutton");
			levelButton.frontSprite = global::Build.Sprite("Front", levelItem.transform, "levelselect_levelbutton_" + (i + 1));
			levelButton.iconSprite = global::Build.Sprite("CompleteIcon", levelItem.transform, "levelselect_complete");
			button.levelSelectPage.levelButtons.Add(levelButton);
		}
		button.levelSelectPage.gameObject.SetActive(false);
		return button;
	}

	/// <summary>The settings menu, hidden: sound and music toggles, language arrows, reset of progress and close.</summary>
	static SettingsMenu Settings(Transform parent)
	{
		SettingsMenu menu = global::Build.Component<SettingsMenu>("SettingsMenu", parent);
		menu.animator = menu.gameObject.AddComponent<Animator>();
		menu.closeButton = global::Build.Button("CloseButton", menu.transform, new Vector3(200, 150, 0));
		menu.resetDataButton = global::Build.Button("ResetDataButton", menu.transform, new Vector3(0, -150, 0), 200, 40);
		menu.sfxToggle = Toggle("SfxToggle", menu.transform, new Vector3(-100, 80, 0));
		menu.musicToggle = Toggle("MusicToggle", menu.transform, new Vector3(100, 80, 0));
		menu.languageText = global::Build.Text("LanguageText", menu.transform);
		menu.prevLanguageButton = global::Build.Button("PrevLanguageButton", menu.transform, new Vector3(-150, 0, 0));
		menu.nextLanguageButton = global::Build.Button("NextLanguageButton", menu.transform, new Vector3(150, 0, 0));
		menu.languages = new List<LanguageCode> { LanguageCode.EN, LanguageCode.FR, LanguageCode.ES };

		// Scene wiring: the arrows call the menu's language methods.
		menu.prevLanguageButton.OnClick += menu.LanguageButtonLeft;
		menu.nextLanguageButton.OnClick += menu.LanguageButtonRight;
		menu.gameObject.SetActive(false);
		return menu;
	}

	static tk2dUIToggleButton Toggle(string name, Transform parent, Vector3 position)
	{
		tk2dUIToggleButton toggle = global::Build.Button(name, parent, position).gameObject.AddComponent<tk2dUIToggleButton>();
		toggle.uiItem = toggle.GetComponent<tk2dUIItem>();
		return toggle;
	}

	/// <summary>The pooled mark of new content: mark and shadow sprites.</summary>
	static GameObject Mark(string name)
	{
		GameObject go = Engine.Prefab(name, typeof(ExclamationMark));
		ExclamationMark mark = go.GetComponent<ExclamationMark>();
		mark.markSprite = global::Build.Sprite("Mark", go.transform, "exclamation_mark");
		mark.shadowSprite = global::Build.Sprite("Shadow", go.transform, "exclamation_shadow");
		return go;
	}

	/// <summary>The pooled head that marks the level being played.</summary>
	static GameObject StevenHead()
	{
		GameObject go = Engine.Prefab("LevelMap_StevenHead", typeof(LevelMapStevenHead), typeof(tk2dSprite));
		go.GetComponent<LevelMapStevenHead>().sprite = go.GetComponent<tk2dSprite>();
		go.GetComponent<tk2dSprite>().SetSprite("levelmap_stevenhead");
		return go;
	}
}
