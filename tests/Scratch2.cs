using System.Linq;
using UnityEngine;
using Xunit;
public class Scratch2
{
	[Theory]
	[InlineData("GreenTeaseRoom")]
	[InlineData("GreenBossRoom")]
	[InlineData("IndigoBossRoom")]
	[InlineData("RedBossRoom")]
	[InlineData("VioletCreatureRoom")]
	[InlineData("YellowCreatureRoom")]
	[InlineData("YellowCreatureRoom2")]
	[InlineData("OrangeBossRoom")]
	public void S(string room)
	{
		GameHost host = (GameHost)typeof(BossFightTests).GetMethod("Reach", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { room });
		try {
		for (int i = 0; i < 60 * 30; i++)
		{
			if (i % 10 == 0 && Object.FindObjectsOfType<DialogueTree>().Any(t => t.gameObject.activeInHierarchy)) host.Run("touch 300 100");
			else Engine.Step();
			if (i % 30 == 0) Debug.Log("ST " + BattleController.instance.stateType + " " + GameController.instance.curRoom.name);
			if (BattleController.instance.stateType == BattleState.SelectingAction) break;
		}
		Debug.Log(host.Execute("look"));
		} finally {
		System.IO.File.WriteAllText("/tmp/bs/" + room + ".log", TestHost.Log());
		}
	}
}
