/*
 * Shows one level's button on a chapter page and switches between locked and unlocked art each
 * time it is enabled. An unlocked button restores its original sprites, shows a completion icon at
 * full progress, and borrows pooled markers. It gets an exclamation mark when the level is not yet
 * complete and a head when it is the active level. OnDisable returns both markers to the pool.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour
{
	public tk2dUIItem				uiItem;
	public tk2dSprite 				backSprite;
	public tk2dSprite				frontSprite;
	public tk2dSprite				iconSprite;
	
	[SerializeField]
	bool							_isLocked;
	
	[HideInInspector]
	public Level					level;
	
	string							backSpriteName;
	string							frontSpriteName;
	
	PlayerGameStateLevel			_playerLevelData;
	ExclamationMark					exclamationMark;
	LevelMapStevenHead				stevenHead;
	
	void Awake()
	{
		if(uiItem==null)
		{
			uiItem			=GetComponent<tk2dUIItem>();
		}
		
		// The assigned sprite names are saved at Awake so OnEnable can restore them after the
		// locked art has replaced them.
		backSpriteName		=backSprite.CurrentSprite.name;
		frontSpriteName		=frontSprite.CurrentSprite.name;
		
		if(iconSprite!=null)
		{
			iconSprite.gameObject.SetActive(false);
		}
		
		// The player data is fetched once, so it reflects whatever level holds when Awake runs.
		_playerLevelData =	PlayerGameState.instance.GetPlayerLevelData(level);

	}
	
	void OnEnable()
	{
		// The serialized _isLocked flag forces the locked look even for a level that the game
		// state has unlocked.
		if(_isLocked || !PlayerGameState.instance.IsLevelUnlocked(level))
		{
            backSprite.SetSprite("levelselect_locked_levelbutton");
			// Keeps the suffix after the last underscore of the front sprite name, so
			// "levelselect_button_3" gives "levelselect_locked_levelbutton_3". A name with no
			// underscore is kept whole, because LastIndexOf returns -1 and Substring then starts
			// at 0.
			frontSprite.SetSprite("levelselect_locked_levelbutton_" + frontSpriteName.Substring(frontSpriteName.LastIndexOf("_") + 1));
			uiItem.enabled		=false;
			iconSprite.gameObject.SetActive(false);
		}
		else
		{
			backSprite.SetSprite(backSpriteName);
			frontSprite.SetSprite(frontSpriteName);
			uiItem.enabled		=true;
			
			// The icon is shown only at full progress, a value of 1.0 or more.
			iconSprite.gameObject.SetActive(PlayerGameState.instance.GetPlayerLevelProgress(level) >= 1.0f);
			
			// The mark is added only when player data exists and the level is not complete.
			if(_playerLevelData != null && !_playerLevelData.isComplete)
			{
				exclamationMark = ObjectPool.instance.GetObjectByComponent<ExclamationMark>("New_Stage_Exclamation");
				exclamationMark.SetLayer(gameObject.layer);
				exclamationMark.transform.parent = transform;
				exclamationMark.transform.localPosition = new Vector3(18.0f, 15.0f, 0.0f);
				exclamationMark.transform.localRotation = Quaternion.identity;
				// The marker scale follows the back sprite's x scale, so a back scale of 2.0 gives
				// a 1.2 by 1.2 mark.
				exclamationMark.transform.localScale = (new Vector3(0.6f, 0.6f, 1.0f) * backSprite.scale.x);
			}
			
			// The head marks the level currently being played; returned to the pool in OnDisable.
			if(PlayerGameState.instance.activeLevel != null && PlayerGameState.instance.activeLevel == level)
			{
				stevenHead = ObjectPool.instance.GetObjectByComponent<LevelMapStevenHead>("LevelMap_StevenHead");
				stevenHead.SetLayer(gameObject.layer);
				stevenHead.transform.parent = transform;
				stevenHead.transform.localPosition = new Vector3(-25.0f, 20.0f, 0.0f);
				stevenHead.transform.localRotation = Quaternion.identity;
				stevenHead.transform.localScale = new Vector3(0.85f * backSprite.scale.x, 0.85f * backSprite.scale.x, 1.0f);
			}
		}
	}	
	
	void OnDisable()
	{
		if(exclamationMark != null)
		{
			ObjectPool.PoolObject2(exclamationMark.gameObject, false);
			exclamationMark = null;
		}
		if(stevenHead != null)
		{
			ObjectPool.PoolObject2(stevenHead.gameObject, false);
			stevenHead = null;
		}
	}
	
	/// <summary>
	/// Toggles the input based on game state
	/// </summary>
	public void EnableInput(bool enable)
	{
		// Applies the same rule as OnEnable: input needs the request, a game state unlock and no
		// forced lock.
		uiItem.enabled		=enable && PlayerGameState.instance.IsLevelUnlocked(level) && !_isLocked;
	}
	
	public bool isLocked
	{
		get { return _isLocked; }
	}
}
