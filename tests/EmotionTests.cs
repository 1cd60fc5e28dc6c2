using Xunit;

/// <summary>Job: the hero's emotions show on Steven's battle panel as the gems deal and take damage.</summary>
public class EmotionTests
{
	[Fact]
	public void StevensFaceGoesCrazyWhenAGemHitsAndSadWhenAGemIsHurtThenBackToDefault()
	{
		GameHost host = BattleStart.Start();
		host.Go("north");
		StevenGUI gui = GUICamera.instance.battleGUI.stevenGUI;
		Assert.Equal("gui_charbox_steven1", gui.faceSprite.CurrentSprite.name);

		host.Run("tap GarnetTap");
		host.TapAction("Short Punch");
		host.Run("tap IndigoScorpionTap");
		Assert.True(host.TapStar());
		Assert.Equal("gui_charbox_steven3", gui.faceSprite.CurrentSprite.name);
		host.TapStar();
		host.Run("wait 3");
		Assert.Equal("gui_charbox_steven1", gui.faceSprite.CurrentSprite.name);

		// The scorpion's sting hurts a gem (Steven, whose own hurt does not count, is kept out of its reach): Steven
		// looks sad for a second.
		GameController.instance.party[0].battleChar.properties.isTargetable = false;
		host.Run("tap EndTurn");
		host.TapStar();
		host.Run("wait 0.3");
		Assert.Equal("gui_charbox_steven4", gui.faceSprite.CurrentSprite.name);
		host.Run("wait 2");
		Assert.Equal("gui_charbox_steven1", gui.faceSprite.CurrentSprite.name);
	}
}
