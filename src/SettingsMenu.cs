/*
 * Settings panel. Its toggles mute or unmute the sound effect and music audio groups, the reset
 * button asks for confirmation and then wipes saved progress, and the language arrows cycle
 * through the languages list. Start syncs the toggles with the audio manager and selects the
 * current language. Each language step switches the language, relabels the text and raises the
 * static LanguageChange event. Close plays the outro and deactivates the panel after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingsMenu : MonoBehaviour {
	/// <summary>
	/// Raised after a confirmed reset has cleared and re-saved all data.
	/// </summary>
	public event System.Action DataReset;
	/// <summary>
	/// Static, so listeners need no reference to the panel; it fires on every language step,
	/// including the one Start makes.
	/// </summary>
	public static event System.Action LanguageChange;

	public tk2dUIItem closeButton;
	public tk2dUIItem cloudDownloadButton;
	public tk2dUIItem cloudUploadButton;
	public tk2dUIItem resetDataButton;

	public tk2dTextMesh languageText;
	public tk2dUIItem nextLanguageButton;
	public tk2dUIItem prevLanguageButton;

	public tk2dUIToggleButton sfxToggle;
	public tk2dUIToggleButton musicToggle;

	public Animator animator;
	
	/// <summary>
	/// Position in languages of the selected language, kept within 0 to Count-1 by the arrow
	/// methods.
	/// </summary>
	private int currentIndex;
	/// <summary>
	/// Must hold at least one entry, since UpdateCurrentLanguage indexes it directly.
	/// </summary>
	public List<LanguageCode> languages = new List<LanguageCode>();
	
	private void Start () {
		sfxToggle.IsOn = !GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP);
		musicToggle.IsOn = !GFAudioManager.instance.IsGroupMuted(GFAudioManager.MUSIC_GROUP);
		
		currentIndex = GetIndexForLanguage( Language.CurrentLanguage() );
		UpdateCurrentLanguage();
	}

	private void OnEnable () {
		closeButton.OnClick += HandleClose;
		resetDataButton.OnClick += HandleResetData;
		
		sfxToggle.OnToggle += HandleSfxToggle;
		musicToggle.OnToggle += HandleMusicToggle;
	}

	private void OnDisable () {
		closeButton.OnClick -= HandleClose;
		resetDataButton.OnClick -= HandleResetData;
		sfxToggle.OnToggle -= HandleSfxToggle;
		musicToggle.OnToggle -= HandleMusicToggle;
	}

	private void HandleClose () {
		StartCoroutine( PlayClose() );
	}

	private void HandleSfxToggle(tk2dUIToggleButton obj) {
		GFAudioManager.instance.MuteGroup(GFAudioManager.SFX_GROUP, !obj.IsOn);
	}

	private void HandleMusicToggle(tk2dUIToggleButton obj) {
		GFAudioManager.instance.MuteGroup(GFAudioManager.MUSIC_GROUP, !obj.IsOn);
	}

	private void HandleResetData() {
		// Nothing is reset until the popup's Confirmed event fires; declining leaves all data
		// alone.
		ConfirmationPopup.Show(Language.Get("RESET_CONFIRMATION", "MENUS,GUI"), Language.Get("YES_LABEL", "MENUS,GUI"), Language.Get("NO_LABEL", "MENUS,GUI")).Confirmed += () => {
			//HACK: reset the accepted terms key or this breaks the terms of use!
			int accepted = PlayerPrefs.GetInt("AcceptedTerms", 0);
									
			SaveUtility.DeleteAll();

			PlayerInventory.instance.ResetData();
			PlayerGameState.instance.ResetData();
			
			// Every badge in the item database is marked unequipped.
			List<Item> equipped = ItemDatabase.instance.GetAllItemsByType<Badge>();
			for (int i = 0, icount = equipped.Count; i < icount; i++) {
				((Badge)equipped[i]).isEquipped = false;
			}

			//HACK: Put back the setting
			PlayerPrefs.SetInt("AcceptedTerms", accepted);
			PlayerPrefs.Save();

			SocialSystem.ResetAchievements();
			// Saves the freshly reset state so the cleared values persist.
			SaveUtility.Save();

			Debug.Log("All data has been reset");
			OnDataReset();
		};
	}

	private IEnumerator PlayClose() { 
		animator.Play("Outro");
		yield return new WaitForSeconds(0.2f);
		gameObject.SetActive(false);
	}

	protected void OnDataReset() {
		if (DataReset != null) {
			DataReset();
		}
	}
	
	/// <summary>
	/// Returns 0 when the code is not in the list, so an unlisted current language falls back to
	/// the first entry.
	/// </summary>
	private int GetIndexForLanguage(LanguageCode langCode) {
		for (int i = 0; i < languages.Count; i++) {
			if (languages[i] == langCode) {
				return i;
			}
		}
		
		return 0;
	}
	
	public void LanguageButtonLeft() {
		// Wraps around: with five languages, stepping left from index 0 lands on 4.
		currentIndex--;
		if (currentIndex < 0) {
			currentIndex = languages.Count - 1;
		}
		UpdateCurrentLanguage();
	}
	
	public void LanguageButtonRight() {
		// Wraps around: with five languages, stepping right from index 4 returns to 0.
		currentIndex++;
		if (currentIndex > languages.Count - 1) {
			currentIndex = 0;
		}
		UpdateCurrentLanguage();
	}

	private void UpdateCurrentLanguage() {
		LanguageCode lang = languages[currentIndex];
		Language.SwitchLanguage(lang);
		// A language without a case here keeps the previous label.
		switch (lang) {
			case LanguageCode.EN:
				languageText.text = "ENGLISH";
				break;
			case LanguageCode.FR:
				languageText.text = "FRENCH";
				break;
			case LanguageCode.IT:
				languageText.text = "ITALIAN";
				break;
			case LanguageCode.RU:
				languageText.text = "RUSSIAN";
				break;
			case LanguageCode.TR:
				languageText.text = "TURKISH";
				break;
			case LanguageCode.AR:
				languageText.text = "ARABIC";
				break;
			case LanguageCode.ES:
				languageText.text = "SPANISH";
				break;
			case LanguageCode.PT:
				languageText.text = "PORTUGUESE";
				break;
			case LanguageCode.ZH:
				languageText.text = "CHINESE";
				break;
			case LanguageCode.KO:
				languageText.text = "KOREAN";
				break;
			case LanguageCode.JA:
				languageText.text = "JAPANESE";
				break;
		}
		OnLanguageChange();
	}

	private void OnLanguageChange() {
		if (LanguageChange != null) {
			LanguageChange();
		}
	}
}
