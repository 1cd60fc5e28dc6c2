/*
 * Drives the level map's chapter select sheet and stage select sheet, and reports the player's
 * choice through LevelSelected and Closed. Show stores the options and activates the object.
 * OnEnable then hooks up the button callbacks and starts the intro coroutine, which either opens
 * the requested chapter's LevelSelectPage or enables chapter input. Clicking a chapter shows its
 * page, and the page's LevelSelected is forwarded outward. OnDisable unhooks everything, resets
 * the options and hides the current page, so each Show starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class LevelMap : MonoBehaviour {
	public Animation animator;
	public tk2dUIItem 							homeButton;
	public LevelSelectPrism 					prism;
	public tk2dSprite stevenSketch;
	public tk2dTintAdapter stevenSketchTint;
	public tk2dUIItem stevenUIItem;
	public Transform chapterSelectSheet;
	public Transform stageSelectSheet;
	public tk2dUIItem chapterSelectBackButton;
	public tk2dUIItem stageSelectBackButton;
	public List<ChapterSelectButton> chapterButtons;
	public List<DottedLineGroup> dottedLines;
	
	public event System.Action<Level> LevelSelected;
	
	public event System.Action Closed;
	
	LevelSelectPage 						_curPage;
	bool 								_showHomeButton;
	/// <summary>
	/// This chapter's page opens automatically after the intro; None leaves the map on chapter
	/// select.
	/// </summary>
	LevelChapter 						_openToChapter;
	
	/// <summary>
	/// The intro coroutine is kept so OnDisable can stop it if the map is hidden before the intro
	/// finishes.
	/// </summary>
	System.Collections.IEnumerator 				showSequence;
	
	void Awake()
	{
		// Falls back to the Animation component on the same object when none is assigned.
		if(animator == null)
			animator = animation;
	}

	void OnEnable()
	{
		// Register callbacks
		homeButton.OnClick += HandleHomeButton;
		chapterSelectBackButton.OnClick += HandleChapterSelectBackButton;
		stageSelectBackButton.OnClick += HandleStageSelectBackButton;
		
		homeButton.gameObject.SetActive(_showHomeButton);
		
		foreach(ChapterSelectButton button in chapterButtons)
		{
			button.uiItem.OnClickUIItem += HandleChapterSelectButton;
		}

		if(stevenUIItem != null)
		{
			stevenUIItem.OnDown += HandleStevenSketchPress;
		}
		
		// The sketch is tinted orange when that achievement is unlocked.
		if(SocialSystem.IsAchievementUnlocked("SUATL_perfectporkchop"))
		{
			stevenSketchTint.tintColor = new Color(1.0f, 0.6f, 0.0f, 0.8f);
		}
		
		showSequence	=ShowAnim();
		StartCoroutine(showSequence);
	}	
	
	void OnDisable()
	{
		if(showSequence!=null)
		{
			StopCoroutine(showSequence);
			showSequence=null;
		}
		
		// Unregister callbacks
		homeButton.OnClick -= HandleHomeButton;
		chapterSelectBackButton.OnClick -= HandleChapterSelectBackButton;
		stageSelectBackButton.OnClick -= HandleStageSelectBackButton;
		
		foreach(ChapterSelectButton button in chapterButtons)
		{
			button.uiItem.OnClickUIItem -= HandleChapterSelectButton;
		}

		if(stevenUIItem != null)
		{
			stevenUIItem.OnDown -= HandleStevenSketchPress;
		}
		
		// These are reset to the Show defaults, so an activation that does not go through Show
		// gets the home button and plain chapter select.
		_showHomeButton=true;
		_openToChapter=LevelChapter.None;
		
		if(_curPage!=null)
		{
			_curPage.EnableInput(false);
			_curPage.LevelSelected-=HandleLevelSelected;
			_curPage.gameObject.SetActive(false);
			_curPage				=null;
		}
		
		stageSelectSheet.gameObject.SetActive(false);
		EnableInput(false);
	}
	
	public void Show(bool showHomeButton=true, LevelChapter openToChapter=LevelChapter.None)
	{
		// Calls made while the map is already active are ignored, so they neither change the
		// options nor replay the intro.
		if(gameObject.activeSelf) { return; }
		
		_showHomeButton		=showHomeButton;
		_openToChapter=openToChapter;
		gameObject.SetActive(true);
	}
	
	public void Hide(bool instant=false)
	{
		// The instant path deactivates the map and raises Closed at once; otherwise HideAnim plays
		// the outro first and does both at its end.
		if(instant)
		{
			gameObject.SetActive(false);
			OnClosed();
		}
		else
		{
			StartCoroutine(HideAnim());
		}
	}
	
	public void EnableInput(bool enable)
	{
		// Only the chapter select controls are toggled here. Each chapter button also applies its
		// own unlock check, and the stage select back button is switched by ShowLevelSelectPage
		// and HandleStageSelectBackButton.
		foreach(ChapterSelectButton button in chapterButtons)
		{
			button.EnableInput(enable);
		}

		chapterSelectBackButton.enabled	=enable;
		homeButton.enabled				=enable;
		stevenUIItem.enabled				=enable;
	}
	
	protected void OnLevelSelected(Level level)
	{
		if(LevelSelected!=null) { LevelSelected(level); }
	}
	
	protected void ShowLevelSelectPage(LevelSelectPage page)
	{
		if(page==null) { return; }

		// Chapter input stays off while a page is shown; HandleStageSelectBackButton turns it back
		// on.
		EnableInput(false);
		
		// A different previous page is hidden; showing the same page again reuses it without
		// deactivating it.
		if(_curPage!=null && _curPage!=page)
			_curPage.gameObject.SetActive(false);
		
		_curPage				=page;
		// HandleStageSelectBackButton and OnDisable remove this subscription.
		_curPage.LevelSelected+=HandleLevelSelected;
		_curPage.gameObject.SetActive(true);
		_curPage.EnableInput(true);
		
		stageSelectBackButton.enabled=true;
		stageSelectSheet.gameObject.SetActive(true);
		animator.Play("LevelMap_StageSelectIntro");
	}
	
	void HandleLevelSelected (Level level)
	{
		OnLevelSelected(level);
	}
	
	protected void OnClosed()
	{
		if(Closed!=null) { Closed(); } 
	}
	
	System.Collections.IEnumerator ShowAnim()
	{
		animator.Play("LevelMap_Intro");
		
		
			// The coroutine waits for the intro animation to finish before it opens a page or
			// enables input.
			while(animator.isPlaying)
			{
				yield return null;
			}

		
		if(_openToChapter != LevelChapter.None)
		{
			ChapterSelectButton button=null;
			var len				=chapterButtons.Count;
			for(int i=0; i<len; i++)
			{
				if(chapterButtons[i].chapter==_openToChapter)
				{
					button=chapterButtons[i];
					break;
				}
			}
			
			// If no button's chapter matches, no page opens and EnableInput(true) is not called.
			if(button!=null)
			{
				ShowLevelSelectPage(button.levelSelectPage);
			}
		}
		else
		{
			EnableInput(true);
		}
	}
	
	System.Collections.IEnumerator HideAnim()
	{
		// Input is cut before the outro so nothing can be clicked while the map closes.
		EnableInput(false);
		
		if(_curPage!=null)
			_curPage.EnableInput(false);
		
		animator.Play("LevelMap_Outro");

		
		
			while(animator.isPlaying)
			{
				yield return null;
			}

		
		// Deactivating the map runs OnDisable, which unhooks callbacks and resets the options
		// before Closed is raised.
		gameObject.SetActive(false);
		
		OnClosed();
	}
	
	void HandleChapterSelectBackButton()
	{
		Hide();
	}
	
	void HandleStageSelectBackButton()
	{
		// Plays the stage select outro and hands input back to the chapter buttons. The page
		// object stays active until another page replaces it or the map is disabled.
		animator.Play("LevelMap_StageSelectOutro");
		_curPage.EnableInput(false);
		_curPage.LevelSelected-=HandleLevelSelected;
		stageSelectBackButton.enabled=false;
		
		EnableInput(true);
	}
	
	void HandleHomeButton ()
	{
		Hide();
		// A null level is raised through LevelSelected after the map starts hiding, which sets a
		// home press apart from choosing a real level.
		OnLevelSelected(null);
	}
	
	void HandleChapterSelectButton (tk2dUIItem obj)
	{
		// The callback passes only the tk2dUIItem, so the ChapterSelectButton is read from the
		// same object.
		ChapterSelectButton button	=obj.GetComponent<ChapterSelectButton>();
		ShowLevelSelectPage(button.levelSelectPage);
	}

	void HandleStevenSketchPress()
	{
		GFAudioManager.instance.PlayClip("sfx_wes_boing", group:string.Empty);
	}
}
