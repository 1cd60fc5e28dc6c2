/*
 * Drives the title's settings menu with taps and checks each change in the audio manager, the
 * language and the save. It then restarts the host on the same data path to see what was kept. The
 * reset test stores progress and cancels the confirmation, checking that nothing changed. It then
 * confirms the reset and checks both the live state and the state after a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job: each control of the settings menu changes its setting and keeps it.</summary>
public class SettingsMenuTests
{
	[Fact]
	public void SoundMusicAndLanguageChangeAndAreKept()
	{
		string data = TestHost.NewDataPath();
		GameHost host = TestHost.Start(data, 2);
		host.Run("tap SettingsButton", "wait 0.1");
		Assert.Contains("text LanguageText: \"ENGLISH\"", host.Execute("look"));

		host.Run("tap SfxToggle", "tap MusicToggle");
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP));
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.MUSIC_GROUP));
		// Muting the music group sets the title music's source volume to 0.
		Assert.Equal(0f, Object.FindObjectsOfType<AudioSource>().Single(s => s.clip.name == "title_music").volume);

		// The arrows wrap around the list EN, FR, ES.
		host.Run("tap PrevLanguageButton");
		// Going back from the first entry, English, wraps to the last, Spanish; two steps forward
		// then pass English and reach French.
		Assert.Contains("text LanguageText: \"SPANISH\"", host.Execute("look"));
		host.Run("tap NextLanguageButton", "tap NextLanguageButton");
		Assert.Contains("text LanguageText: \"FRENCH\"", host.Execute("look"));
		Assert.Equal(LanguageCode.FR, Language.CurrentLanguage());

		// The game's texts are in French now: the reset popup asks in French.
		host.Run("tap ResetDataButton");
		string look = host.Execute("look");
		Assert.Contains("text Message: \"" + TestHost.Text("RESET_CONFIRMATION", "MENUS") + "\"", look);
		Assert.Contains("text Label: \"" + TestHost.Text("YES_LABEL", "MENUS") + "\"", look);
		Assert.DoesNotContain("Reset all progress?", look);
		host.Run("tap NoButton", "wait 0.3");

		// Each language that the menu lists has its sheet, with every key of the English one.
		SettingsMenu shown = Object.FindObjectOfType<SettingsMenu>();
		// Each sheet line is cut to its first two tab-separated columns, so a line "A\tB\ttext"
		// becomes "A\tB". Empty lines are dropped and the rest sorted, so two sheets match only
		// when they hold the same keys, whatever their order and translations.
		System.Func<LanguageCode, string[]> keys = code => Resources.Load<TextAsset>("Languages/" + code).text.Split('\n')
			.Where(l => l.Length > 0).Select(l => string.Join("\t", l.Split('\t').Take(2))).OrderBy(k => k).ToArray();
		Assert.All(shown.languages, code => Assert.Equal(keys(LanguageCode.EN), keys(code)));

		host.Run("tap CloseButton", "wait 0.3");
		Assert.DoesNotContain("SfxToggle", host.Execute("look"));

		// Restarting on the same data path shows that the mute settings and French were kept.
		host = TestHost.Start(data, 2);
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP));
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.MUSIC_GROUP));
		host.Run("tap SettingsButton", "wait 0.1");
		Assert.Contains("text LanguageText: \"FRENCH\"", host.Execute("look"));
		SettingsMenu menu = Object.FindObjectOfType<SettingsMenu>();
		// A muted group shows its toggle as off.
		Assert.False(menu.sfxToggle.IsOn);
		Assert.False(menu.musicToggle.IsOn);
		host.Run("tap SfxToggle");
		Assert.False(GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP));
	}

	[Fact]
	public void ResetOfProgressAsksFirstAndCancellingChangesNothing()
	{
		string data = TestHost.NewDataPath();
		GameHost host = TestHost.Start(data, 2);
		Badge badge = (Badge)GameData.items["Lion Badge"];
		// These are not written to disk, yet they stay in the live state after the cancel.
		PlayerInventory.instance.AddItem(badge, 1, false);
		badge.isEquipped = true;
		PlayerInventory.instance.AddCurrency(40, false);
		PlayerGameState.instance.UnlockLevel("Level2", true);
		// AcceptedTerms is set in PlayerPrefs and is still 1 after the reset below.
		PlayerPrefs.SetInt("AcceptedTerms", 1);

		host.Run("tap SettingsButton", "wait 0.1", "tap ResetDataButton");
		Assert.Contains("text Message: \"Reset all progress?\"", host.Execute("look"));
		host.Run("tap NoButton", "wait 0.3");
		Assert.DoesNotContain("YesButton", host.Execute("look"));
		Assert.Contains("currency: 40/100\ninventory: Lion Badge x1", host.Execute("look"));
		Assert.True(PlayerGameState.instance.IsLevelUnlocked(GameData.levels["Level2"]));
		Assert.True(badge.isEquipped);
		// The achievement is unlocked at this point, and cancelling leaves it so.
		Assert.True(SocialSystem.IsAchievementUnlocked("SUATL_lionloot"));

		host.Run("tap ResetDataButton", "tap YesButton", "wait 0.3");
		Assert.Contains("All data has been reset", TestHost.Log());
		Assert.EndsWith("currency: 0/100\ninventory:", host.Execute("look"));
		Assert.False(PlayerGameState.instance.IsLevelUnlocked(GameData.levels["Level2"]));
		Assert.False(badge.isEquipped);
		Assert.False(SocialSystem.IsAchievementUnlocked("SUATL_lionloot"));
		Assert.Equal(1, PlayerPrefs.GetInt("AcceptedTerms"));

		// The reset is also written to disk: a restart on the same path shows the cleared state.
		host = TestHost.Start(data, 2);
		Assert.EndsWith("currency: 0/100\ninventory:", host.Execute("look"));
		Assert.False(PlayerGameState.instance.IsLevelUnlocked(GameData.levels["Level2"]));
	}
}
