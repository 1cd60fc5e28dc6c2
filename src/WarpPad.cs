/*
 * Runs the warp pad at both ends of a level. EnterStage beams the party in at fixed offsets around
 * the pad. An exit pad listens for room changes. Entering its room through an allowed waypoint
 * waits for the camera pan, then finishes the active level once, applies unlocks and achievements,
 * saves, and shows the end level panel with the camera zoomed in. ExitStage walks the party onto
 * the pad, beams them out, fades to black and loads the loading screen with the next scene name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Warp pad is used both as a type of exit for normal levels, and the entrance to the next level after cleared.
/// </summary>
public class WarpPad : MonoBehaviour{	
	/// <summary>
	/// Only Exit pads subscribe to room changes; see Start and OnDestroy.
	/// </summary>
	[HideInInspector]
	public WarpPadType type;
	// The next level to unlock in the game state when this warp pad is interacted with
	[HideInInspector]
	public Level nextLevel;
	// The next chapter to unlock in the game state when this warp pad is interacted with
	[HideInInspector]
	public LevelChapter nextChapter;
	/// <summary>
	/// These extra levels are unlocked on arrival alongside nextLevel. Null entries are skipped,
	/// and any gauntlet level in the list also grants an achievement.
	/// </summary>
	[HideInInspector]
	public List<Level> 	unlockLevels 		= new List<Level>();
	
	public WarpPadEndLevel		endLevel;
	public bool forceMap;
	public bool openToChapterSelect;
	/// <summary>
	/// When set, an achievement is granted the first time this pad's room is entered.
	/// </summary>
	public bool isSecret;
	// If valid waypoints configured, then the warp pad will only expand when the enter waypoint is one of this list.
	public List<RoomWaypoint> validWaypoints;
	public Animation idleAnimator;
	public Animation beamInOutAnimator;
	public tk2dBaseSprite 		warpPadSprite;
	public tk2dBaseSprite		lightBeamSprite;
	public tk2dUIItem 			uiItem;
	
	public EaseType fadeOutEase;
	
	/// <summary>
	/// The number of seconds between each party member starting to run to the pad; the default is
	/// 0.5.
	/// </summary>
	public float				runDelay			=1.0f/2.0f;
	/// <summary>
	/// Used for both the camera's move to the pad and its zoom back to 1 in ExitStage.
	/// </summary>
	public float				cameraPanTime		=2.0f;
	/// <summary>
	/// The pause after the beam out before the music and screen fade start; the default is 0.15
	/// seconds.
	/// </summary>
	public float				fadeOutDelay		=3.0f/20.0f;
	/// <summary>
	/// Sets the length of both the music fade and the fade to black.
	/// </summary>
	public float				fadeOutTime			=1.0f;
	
	public AudioClip warpSound;
	
	/// <summary>
	/// Holds four slot offsets from the pad centre, indexed by party position and shared by the
	/// beam in and the exit run targets.
	/// </summary>
	static List<Vector3> 		characterOffsets;
	RoomObject 					roomObject;
	/// <summary>
	/// Makes the level finish work in HandlePanComplete run only once, even if the room is entered
	/// again.
	/// </summary>
	bool 						roomEntered;
	
	//
	// Startup
	//
	
	static WarpPad()
	{
		characterOffsets	=new List<Vector3>();
		characterOffsets.Add(new Vector3(0.0f, -12.0f, 0));
		characterOffsets.Add(new Vector3(-34.0f, 5.0f, 0));
		characterOffsets.Add(new Vector3(34.0f, 6.0f, 0));
		characterOffsets.Add(new Vector3(0.0f, 26.0f, 0));
	}
	
	void Awake()
	{
		roomObject		=GetComponent<RoomObject>();
		// The end level panel starts hidden and is shown when the camera finishes panning into the
		// room.
		endLevel.gameObject.SetActive(false);
	}	
	
	void Start()
	{
		if(type==WarpPadType.Exit)
		{
			// Only exit pads track room changes, and OnDestroy removes this handler.
			GameCamera.instance.roomSwipeController.OnRoomChange+=HandleOnRoomChange;
		}
	}
	
	void OnDestroy()
	{
		// Unsubscribing is skipped when no camera instance exists.
		if(type==WarpPadType.Exit && GameCamera.instance!=null)
		{
			GameCamera.instance.roomSwipeController.OnRoomChange-=HandleOnRoomChange;
		}
	}	
	
	//
	// Event Handlers
	//
	
	void HandleOnRoomChange (Room room, Direction direction, RoomWaypoint exit, RoomWaypoint enter)
	{
		// Entering this room subscribes to PanComplete, so the end sequence waits for the camera
		// to settle.
		if(room==roomObject.room) 
		{
			// A missing or empty validWaypoints list accepts any entry waypoint.
			if(validWaypoints==null || validWaypoints.Count==0 || validWaypoints.Contains(enter))
			{
				// Entering this room.
				GameCamera.instance.PanComplete+=HandlePanComplete;
			}
		}
		else if(exit.room==roomObject.room)
		{
			// Leaving room.
			GameCamera.instance.PanComplete-=HandlePanComplete;
			// Leaving the room hides the panel and restores the idle animation, undoing what
			// HandlePanComplete changed.
			endLevel.gameObject.SetActive(false);
			idleAnimator.gameObject.SetActive(true);
			
			// Zoom eases back to 1 over 0.25 seconds, undoing the 0.7 zoom from HandlePanComplete.
			HOTween.To(GameCamera.instance, 0.25f, new TweenParms().Prop("zoom", 1f).Ease(EaseType.EaseOutSine));
		}
	}	
	
	void HandlePanComplete ()
	{
		// The handler unsubscribes itself, so later pans in the same visit do not run it again.
		GameCamera.instance.PanComplete-=HandlePanComplete;
		
		if(!roomEntered)
		{
			roomEntered=true;
			// Every state call below passes false, and SaveUtility.Save is called once after all
			// of them.
			PlayerGameState.instance.FinishLevel(PlayerGameState.instance.activeLevel, false);
			
			if(nextLevel!=null)
			{
				PlayerGameState.instance.UnlockLevel(nextLevel, false);
			}
			if(nextChapter!=LevelChapter.None)
			{
				PlayerGameState.instance.UnlockChapter(nextChapter, false);
			}
			
			if(unlockLevels.Count > 0)
			{
				for(int i = 0, iLen = unlockLevels.Count; i < iLen; i++)
				{
					if(unlockLevels[i] != null)
					{
						PlayerGameState.instance.UnlockLevel(unlockLevels[i], false);
						
						// Any gauntlet level among the unlocks grants this achievement, and the
						// IsAchievementUnlocked check skips repeat requests.
						var levelIsGauntlet = unlockLevels[i].isGauntlet;
						if(levelIsGauntlet && !SocialSystem.IsAchievementUnlocked("SUATL_thisisgonnabeintense"))
						{
							SocialSystem.UnlockAchievementId("SUATL_thisisgonnabeintense");
						}
					}	
				}
			}
			
			// If in Gauntlet, transfer remaining consumables back to main inventory
			
			if(PlayerGameState.instance.activeLevel != null && PlayerGameState.instance.activeLevel.isGauntlet)
			{
				// Each Consumable in the active inventory is added to PlayerInventory at its full
				// count, while other item types are left where they are.
				SocialSystem.UnlockAchievementId("SUATL_aseriousmission");
				
				var gauntletInventory = PlayerGameState.instance.activeInventory;
				
				for(var i = 0; i < gauntletInventory.ItemList.Count; i++)
				{
					var item = gauntletInventory.ItemList[i];
					
					if(item is Consumable)
					{
						PlayerInventory.instance.AddItem(item, gauntletInventory.GetNumItems(item), true);
						
						Debug.Log(string.Format("Added {0} {1} to the player's main inventory", gauntletInventory.GetNumItems(item), item.itemName));
					}
				}
			}
			
			if(isSecret)
			{
				SocialSystem.UnlockAchievementId("SUATL_letswarp");
			}
			
			// The LevelChapter.BlueSeaSpire achievement also requires GameController.numItemsUsed
			// to be zero.
			if(PlayerGameState.instance.activeLevel != null && PlayerGameState.instance.activeLevel.chapter == LevelChapter.BlueSeaSpire && GameController.instance.numItemsUsed == 0)
			{
				SocialSystem.UnlockAchievementId("SUATL_cookiecatrecall");
			}
			
			SaveUtility.Save();
		}
		
		// These steps run on every room entry that reaches here, not only the first: the idle
		// animation is swapped for the end level panel and the camera zooms in to 0.7.
		idleAnimator.gameObject.SetActive(false);
		
		endLevel.Show(true);
		
		HOTween.To(GameCamera.instance, 0.25f, new TweenParms().Prop("zoom", 0.7f).Ease(EaseType.EaseOutSine));
	}
	
	//
	// Helper functions
	//
	
	public IEnumerator EnterStage()
	{
		// Party members are hidden and placed at their slot offsets before the beam starts, then
		// they reappear 0.3 seconds into the beam animation.
		List<PlayerCharacter> party		=GameController.instance.party;
		int len							=party.Count;
		
		for(int i=0; i<len; i++)
		{
			party[i].gameObject.SetActive(false);
			party[i].transform.position=transform.position+characterOffsets[i];
		}
		
		// While beaming in, the beam draws on the "Effects" sorting layer.
		lightBeamSprite.renderer.sortingLayerName = "Effects";
		beamInOutAnimator.gameObject.SetActive(true);
		beamInOutAnimator.Play("Warppad_BeamInOut");
		

		// Shaking starts at 0.5 vertical intensity and rises to 1.0 once the party appears.
		GameCamera.instance.screenShaker.StartShaking(new Vector3(0.0f, 0.5f, 0.0f));
		GFAudioManager.instance.PlayClip(warpSound, 1.0f, group:GFAudioManager.SFX_GROUP);
		
		// Polls the animation state's time each frame until it reaches 0.3 seconds.
		while(beamInOutAnimator["Warppad_BeamInOut"].time<0.3f)
		{
			yield return null;
		}
		
		GameCamera.instance.screenShaker.positionIntensity = new Vector3(0.0f, 1.0f, 0.0f);
		
		idleAnimator.gameObject.SetActive(false);
		
		for(int i=0; i<len; i++)
		{
			party[i].gameObject.SetActive(true);
		}
		while(beamInOutAnimator.isPlaying)
		{
			yield return null;
		}
		
		// A 0.9 decay lets the shake die down after the beam, and the pad sprite is then greyed to
		// 0.7.
		GameCamera.instance.screenShaker.intensityDecay = 0.9f;
		beamInOutAnimator.gameObject.SetActive(false);
		warpPadSprite.color	=new Color(0.7f, 0.7f, 0.7f, 1.0f);
	}
	
	/// <summary>
	/// This string parameter hides the Level field of the same name. It is passed to
	/// LoadingScreenController.levelToLoad, and null sends the loading screen to "TitleScreen".
	/// </summary>
	public IEnumerator ExitStage(string nextLevel=null)
	{
		// Pan the camera to the exit
		HOTween.To(GameCamera.instance, cameraPanTime, new TweenParms().Prop("position", new Vector3(transform.position.x, GameCamera.instance.position.y, 0)).Ease(EaseType.EaseInOutSine));
		
		// The position and zoom tweens both run over cameraPanTime, and the pan moves only the
		// camera's x to the pad while keeping its height.
		HOTween.To(GameCamera.instance, cameraPanTime, new TweenParms().Prop("zoom", 1.0f).Ease(EaseType.EaseInOutSine));
		
		// Fade out the Pause Button on the GUI Camera
		GUICamera.instance.pauseButton.uiItem.enabled = false;
		// The pause button is disabled first and then faded to transparent over 0.5 seconds.
		HOTween.To(GUICamera.instance.pauseButton.buttonSprite, 0.5f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.EaseOutSine));
		
		// A random clip from stageCompleteSounds is loaded from Resources under "Audio/SFX/"; with
		// an empty list, no clip plays.
		if(GameController.instance.stageCompleteSounds.Count > 0) {
			// Play the stage complete clip
			GFAudioManager.instance.PlayClipFromResources("Audio/SFX/" + GameController.instance.stageCompleteSounds[UnityEngine.Random.Range(0, GameController.instance.stageCompleteSounds.Count)], GFAudioManager.SFX_GROUP, string.Empty);
		}
		
		// Player input is disabled with this pad passed in, and the leader's pending run is
		// cancelled so it can be sent to the pad.
		GameController.instance.DisableInput(this);
		
		GameController.instance.leader.battleChar.movement.CancelRunTo();
		
		List<PlayerCharacter> party		=GameController.instance.party;
		int len							=party.Count;
		
		// Index 0 is skipped, and every other member has its Follow turned off so it runs to its
		// own slot.
		for(int i=1; i<len; i++)
		{
			party[i].GetComponent<Follow>().enabled=false;
		}
		
		
		CoroutineJoin join			=new CoroutineJoin();
		
		for(int i=0; i<len; i++)
		{
			// Runs start runDelay apart and are collected in the join. With four members and 0.5
			// seconds, the last run starts 1.5 seconds after the first, and the join wait below
			// lasts until every run ends.
			join.Add(party[i].battleChar.movement.RunTo(transform.position+characterOffsets[i]), true, this);
			yield return new WaitForSeconds(runDelay);
		}
		
		yield return StartCoroutine(join.Wait());
		
		yield return new WaitForSeconds(0.5f);
		
		for(int i=0; i<len; i++)
		{
			var animator = party[i].battleChar.animator as AEAnimationControllerTk2dNew;
			// Each character's tint is reset to transparent white and tweened to opaque white over
			// 0.3 seconds.
			animator.tintColor = new Color(1f, 1f, 1f, 0f);
			
			HOTween.To(animator, 0.3f, new TweenParms().Prop("tintColor", Color.white).Ease(EaseType.EaseOutSine));
		}
		
		// The beam first sorts just above the pad sprite on the pad's layer, and it moves to
		// "Effects" when the party vanishes 0.3 seconds in.
		lightBeamSprite.renderer.sortingLayerName = warpPadSprite.renderer.sortingLayerName;
		lightBeamSprite.SortingOrder = warpPadSprite.SortingOrder + 1;
		beamInOutAnimator.gameObject.SetActive(true);
		beamInOutAnimator.Play("Warppad_BeamInOut");
		
		GameCamera.instance.screenShaker.StartShaking(new Vector3(0.0f, 0.5f, 0.0f));
		GFAudioManager.instance.PlayClip(warpSound, 1.0f, group:GFAudioManager.SFX_GROUP);
		
		while(beamInOutAnimator["Warppad_BeamInOut"].time<0.3f)
		{
			yield return null;
		}
		
		GameCamera.instance.screenShaker.positionIntensity = new Vector3(0.0f, 1.0f, 0.0f);
		lightBeamSprite.renderer.sortingLayerName = "Effects";
		
		for(int i=0; i<len; i++)
		{
			party[i].gameObject.SetActive(false);
		}
		while(beamInOutAnimator.isPlaying)
		{
			yield return null;
		}
		
		GameCamera.instance.screenShaker.intensityDecay = 0.9f;
		beamInOutAnimator.gameObject.SetActive(false);
		
		// Waits fadeOutDelay after the beam ends before the music and the screen start to fade.
		yield return new WaitForSeconds(fadeOutDelay);
		
		
		GFAudioManager.instance.FadeOut("exploreMusic", fadeOutTime);
		
		// Fade to black
		GameCamera.instance.screenFlasher.sprite.color=Color.clear;
		GameCamera.instance.screenFlasher.sprite.gameObject.SetActive(true);
		Tweener tween		=HOTween.To(GameCamera.instance.screenFlasher.sprite, fadeOutTime, new TweenParms().Prop("color", Color.black).Ease(fadeOutEase));
		yield return StartCoroutine(tween.WaitForCompletion());
		
		
		// Now go to loading screen
		LoadingScreenController.levelToLoad=(nextLevel==null) ? "TitleScreen" : nextLevel;
		Application.LoadLevel("LoadingScreen");
	}
}
