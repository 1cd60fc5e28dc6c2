using System.Linq;
using UnityEngine;
using Xunit;
public class Scratch
{
	[Fact]
	public void S()
	{
		GameHost host = BattleStart.Start();
		host.Go("south", 0.5f);
		for (int i = 0; i < 10; i++) { host.Run("wait 0.5"); Debug.Log("ST " + BattleController.instance.stateType + " " + string.Join(",", GameController.instance.party.Select(p => p.transform.position + " " + p.battleChar.movement.isRunning))); }
		Debug.Log(host.Execute("look"));
		System.IO.File.WriteAllText("/tmp/scratch.log", TestHost.Log());
	}
}
