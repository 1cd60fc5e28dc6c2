using System.Linq;
using UnityEngine;
using Xunit;

public class ExploringTests
{
	[Fact]
	public void PartyStartsInTheStartRoomAndSwipesEastToTheNextRoom()
	{
		GameHost host = LevelStart.Start();
		GameController game = GameController.instance;
		Assert.Equal("StartRoom", game.curRoom.name);
		Assert.Equal(4, game.party.Count);
		Assert.True(game.party.All(p => p.gameObject.activeSelf));
		Assert.True(game.isEnabled);

		host.Run("drag 800 400 200 400", "wait 3");
		Assert.Equal("SoundRoom", game.curRoom.name);
		Assert.Contains("Sound: sfx_room_sound", TestHost.Log());
		Assert.Equal(game.curRoom.transform.position.x, GameCamera.instance.position.x, 1);
		Assert.Equal(game.curRoomWaypoint.transform.position, game.leader.transform.position);
		for (int i = 1; i < 4; i++)
			Assert.True(Vector3.Distance(game.party[i].transform.position, game.party[i - 1].transform.position) < 70);
		Assert.False(game.prevRoom.gameObject.activeSelf);
	}
}
