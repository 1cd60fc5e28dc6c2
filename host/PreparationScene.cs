// The GamePreparation scene (scene 0), built in code: GamePreparation with its item and level databases, the game
// settings, the language sheets, and the objects kept across scenes (save data, sound, the object pool with the popups'
// prefabs, the achievements' watcher).
using System;
using System.IO;
using UnityEngine;

public static class PreparationScene
{
	/// <summary>Builds the scene.</summary>
	public static void Build()
	{
		GameData.Create();
		RegisterResources();
		global::Build.Component<SaveUtility>("SaveUtility");
		global::Build.Component<GFAudioManager>("GFAudioManager");
		global::Build.Component<ObjectPool>("ObjectPool");
		global::Build.Component<SocialWatcher>("SocialWatcher");
		Pool("RequiredPrefabs", null, ConfirmationPopup(), AchievementBanner(), GameData.healPotionEffect);

		GamePreparation preparation = global::Build.Component<GamePreparation>("GamePreparation");
		preparation.itemDatabase = GameData.itemDatabase;
		preparation.levelDatabase = GameData.levelDatabase;
	}

	/// <summary>
	/// Registers the text files that ship with the game's code (src/Resources, copied beside the program) as the
	/// resources of their paths without the extension, such as the language sheets Languages/EN, FR and ES.
	/// </summary>
	static void RegisterResources()
	{
		string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		foreach (string file in Directory.GetFiles(root, "*.txt", SearchOption.AllDirectories))
		{
			string path = Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/');
			Resources.Register(path, new TextAsset { text = File.ReadAllText(file) });
		}
	}

	/// <summary>A RequiredPrefabs object that puts one copy of each prefab in the pool when it wakes.</summary>
	public static RequiredPrefabs Pool(string name, Transform parent, params GameObject[] prefabs)
	{
		RequiredPrefabs required = global::Build.Component<RequiredPrefabs>(name, parent);
		foreach (GameObject prefab in prefabs)
		{
			required.prefabs.Add(prefab);
			required.counts.Add(1);
		}
		return required;
	}

	/// <summary>The yes/no popup: its message and two buttons with their labels.</summary>
	static GameObject ConfirmationPopup()
	{
		GameObject go = Engine.Prefab("ConfirmationPopup", typeof(ConfirmationPopup), typeof(Animator));
		ConfirmationPopup popup = go.GetComponent<ConfirmationPopup>();
		popup.animator = go.GetComponent<Animator>();
		popup.messageText = global::Build.Text("Message", go.transform);
		popup.yesButton = global::Build.Button("YesButton", go.transform, new Vector3(-60, -40, 0), 100, 40);
		popup.yesText = global::Build.Text("Label", popup.yesButton.transform);
		popup.noButton = global::Build.Button("NoButton", go.transform, new Vector3(60, -40, 0), 100, 40);
		popup.noText = global::Build.Text("Label", popup.noButton.transform);
		return go;
	}

	/// <summary>The achievement banner: title and description.</summary>
	static GameObject AchievementBanner()
	{
		GameObject go = Engine.Prefab("AchievementBanner", typeof(AchievementBanner), typeof(Animator));
		AchievementBanner banner = go.GetComponent<AchievementBanner>();
		banner.animator = go.GetComponent<Animator>();
		banner.titleText = global::Build.Text("AchievementTitle", go.transform);
		banner.descriptionText = global::Build.Text("AchievementDescription", go.transform);
		return go;
	}
}
