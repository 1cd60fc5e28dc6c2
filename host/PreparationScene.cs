// The GamePreparation scene (scene 0), built in code: GamePreparation with its item and level databases, the game
// settings, the English text of the menus, and the objects kept across scenes (save data, sound, the object pool with the popups' prefabs and items' effects, the
// achievements' watcher).
using UnityEngine;

public static class PreparationScene
{
	/// <summary>Builds the scene.</summary>
	public static void Build()
	{
		GameData.Create();
		Resources.Register("Languages/EN", new TextAsset { text = "MENUS\tRESET_CONFIRMATION\tReset all progress?\nMENUS\tYES_LABEL\tYes\nMENUS\tNO_LABEL\tNo\nTUTORIALS\tNOT_ENOUGH_LIGHT_STONES\tNot enough light stones" });
		global::Build.Component<SaveUtility>("SaveUtility");
		global::Build.Component<GFAudioManager>("GFAudioManager");
		global::Build.Component<ObjectPool>("ObjectPool");
		global::Build.Component<SocialWatcher>("SocialWatcher");
		Pool("RequiredPrefabs", null, ConfirmationPopup(), AchievementBanner(), GameData.healPotionEffect, LevelItems.gemEffect);

		GamePreparation preparation = global::Build.Component<GamePreparation>("GamePreparation");
		preparation.itemDatabase = GameData.itemDatabase;
		preparation.levelDatabase = GameData.levelDatabase;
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
