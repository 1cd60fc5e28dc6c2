// The game's scenes, built in code with the objects, components and field values that each scene would hold, and the
// state that the look command shows.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>Registers every scene of the game by index and name.</summary>
	public static void Register()
	{
		Engine.RegisterScene(0, "GamePreparation", PreparationScene.Build);
		Engine.RegisterScene(1, "TitleScreen", TitleScene.Build);
		Engine.RegisterScene(2, "LoadingScreen", LoadingScene.Build);
		LevelScene.Register(3);
	}

	/// <summary>The state that the jobs change, for the look command.</summary>
	public static IEnumerable<string> State()
	{
		if (PlayerGameState.instance != null && PlayerGameState.instance.activeLevel != null)
			yield return "level: " + PlayerGameState.instance.activeLevel.name;
		GameController game = GameController.instance;
		if (game != null && game.curRoom != null)
			yield return "room: " + game.curRoom.name;
		if (game != null && game.party != null)
			foreach (PlayerCharacter pc in game.party)
				if (pc != null)
					yield return "hero " + pc.character + ": hp " + pc.battleChar.stats.hitPoints + "/" + pc.battleChar.stats.calculatedHitPoints
						+ ", level " + pc.level.level + ", xp " + pc.level.xp;
		BattleController battle = BattleController.instance;
		if (battle != null && battle.gameObject.activeInHierarchy && battle.enemies != null && battle.enemies.Count > 0)
		{
			yield return "battle: " + battle.stateType + ", stars " + battle.starCount;
			foreach (BattleCharacter enemy in battle.enemies)
				if (enemy != null) yield return "enemy " + enemy.name + ": hp " + enemy.stats.hitPoints + "/" + enemy.stats.calculatedHitPoints;
		}
		PlayerInventory inventory = PlayerInventory.instance;
		yield return "currency: " + inventory.currency + "/" + inventory.maxCurrency;
		yield return "inventory: " + string.Join(", ", inventory.ItemList.Select(i => i.itemName + " x" + inventory.GetNumItems(i)));
	}
}
