// Starts Level 2 (unlocked first) for the battle tests, and drives the battle's own taps: a hero, an action button
// by its action's name, a target, and timed taps on the screen.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class BattleStart
{
	/// <summary>Starts the host, unlocks Level 2, goes into it through the title and the level map, and runs it a while.</summary>
	public static GameHost Start(string dataPath = null, float seconds = 6)
	{
		GameHost host = TestHost.Start(dataPath, 0);
		host.Run("wait 2");
		PlayerGameState.instance.UnlockLevel("Level2", false);
		host.Run("tap TapToStart", "wait 2", "tap ChapterA", "wait 1", "tap Level2", "wait 1");
		host.Wait(seconds);
		return host;
	}

	/// <summary>Swipes to the room the given way (north, south, east, west) and runs the given seconds.</summary>
	public static void Go(this GameHost host, string way, float seconds = 4)
	{
		string drag = way == "north" ? "drag 512 600 512 150" : way == "south" ? "drag 512 150 512 600"
			: way == "east" ? "drag 800 400 200 400" : "drag 200 400 800 400";
		host.Run(drag, "wait " + seconds);
	}

	/// <summary>Taps the action button of the open action selector that shows the named action.</summary>
	public static void TapAction(this GameHost host, string actionName)
	{
		ActionButton button = Object.FindObjectsOfType<ActionButton>().First(b => b.gameObject.activeInHierarchy && b.action != null && b.action.actionName == actionName);
		button.uiItem.SimulateClick();
		Engine.Step();
	}

	/// <summary>Garnet's short punch on the enemy of that tap item, both taps in time.</summary>
	public static void Punch(this GameHost host, string enemy)
	{
		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap " + enemy);
		host.TapStar();
		host.TapStar();
		host.Run("wait 3");
	}

	static readonly FieldInfo _checkForBonusTap = typeof(ActionEffect).GetField("checkForBonusTap", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>
	/// Runs frames until an action's window for a timed tap opens (at most the given seconds), then taps the screen;
	/// false if none opened.
	/// </summary>
	public static bool TapStar(this GameHost host, float seconds = 4)
	{
		for (int i = 0; i < seconds * 30; i++)
		{
			if (ActionEffect.activeActions.Any(a => (bool)_checkForBonusTap.GetValue(a)))
			{
				host.Run("touch 512 384");
				return true;
			}
			Engine.Step();
		}
		return false;
	}
}
