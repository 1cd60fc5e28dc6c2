/*
 * Watches game events and unlocks achievements through SocialSystem. Awake stores the single
 * instance and keeps it across scene loads. Init must be called separately to subscribe, and the
 * handlers act only after that. Each handler first checks that the achievement is still locked
 * before testing its condition.
 */
using UnityEngine;

public class SocialWatcher : MonoBehaviour
{
	public static SocialWatcher instance
	{
		get
		{
			return _instance;
		}
	}

	private static SocialWatcher _instance;

	private static int lionsBadgeUID = 68;

	void Awake()
	{
		// A later instance's Awake replaces the stored one.
		_instance = this;

		DontDestroyOnLoad(gameObject);
	}

	public void Init()
	{
		SocialSystem.UserAuthenticated += HandleUserAuthenticated;
		SocialSystem.OnUnlockAchievement += HandleOnUnlockAchievement;

		PlayerInventory.instance.ItemAdded += HandleItemAdded;
		PlayerGameState.instance.Updated += HandlePlayerGameStateUpdated;
		PlayerGameState.instance.LevelFinished += HandleLevelFinished;
	}

	/// <summary>
	/// After a successful sign-in, every unlocked achievement is reported again.
	/// </summary>
	private void HandleUserAuthenticated(bool success)
	{
		if (success)
		{
			SocialSystem.ReportAllUnlockedAchievements();
		}
	}

	private void HandleOnUnlockAchievement(string achievementId)
	{
		AchievementBanner.ShowAchievement(SocialSystem.AchievementDataForId(achievementId));
	}

	/// <summary>
	/// Checks two achievements on every added item: one for the item whose uid equals
	/// lionsBadgeUID, and one for owning at least as many badges as the database counts as active.
	/// </summary>
	private void HandleItemAdded(Item item, int count)
	{
		// "Lion's Loot"
		if (!SocialSystem.IsAchievementUnlocked("SUATL_lionloot") && item.uid == lionsBadgeUID)
		{
			SocialSystem.UnlockAchievementId("SUATL_lionloot");
		}

		if (!SocialSystem.IsAchievementUnlocked("SUATL_magictreasurejunk") && item is Badge && PlayerInventory.instance.badges.Count >= ItemDatabase.instance.totalBadgesActive)
		{
			SocialSystem.UnlockAchievementId("SUATL_magictreasurejunk");
		}
	}

	/// <summary>
	/// Runs on every game state update and unlocks once HasAllLight returns true.
	/// </summary>
	private void HandlePlayerGameStateUpdated()
	{
		if (!SocialSystem.IsAchievementUnlocked("SUATL_wellalwayssavetheday") && PlayerGameState.instance.HasAllLight())
		{
			SocialSystem.UnlockAchievementId("SUATL_wellalwayssavetheday");
		}
	}

	/// <summary>
	/// Unlocks when every active level has progress of at least 1; inactive levels are ignored, and
	/// the loop stops at the first shortfall.
	/// </summary>
	private void HandleLevelFinished(Level level)
	{
		if (!SocialSystem.IsAchievementUnlocked("SUATL_perfectporkchop"))
		{ 
			LevelDatabase levels = LevelDatabase.instance;

			// by default set this to true
			bool allLevelsPerfected = true;

			int levelCount = levels.levels.Count;
			for (int j = 0; j < levelCount; j++)
			{
				if(!levels.levels[j].isActive)
				{
					continue;
				}

				// any active level short of full progress means not all are perfected
				if (PlayerGameState.instance.GetPlayerLevelProgress(levels.levels[j]) < 1)
				{
					allLevelsPerfected = false;
					break;
				}
			}

			if(allLevelsPerfected)
			{
				SocialSystem.UnlockAchievementId("SUATL_perfectporkchop");
			}
		}
	}
}
