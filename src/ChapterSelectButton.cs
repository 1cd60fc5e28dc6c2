/*
 * Sets up one chapter button on the level map each time it is enabled. Unlocked chapters get a
 * white sprite, active input, their outgoing dotted lines and a completion percentage taken from
 * their LevelSelectPage. Locked chapters are blacked out and made inert. When the page reports new
 * content, a pooled exclamation mark is attached, and OnDisable returns it to the pool.
 */
using UnityEngine;

public class ChapterSelectButton : MonoBehaviour
{
	public LevelChapter					chapter;
	public LevelSelectPage				levelSelectPage;
	public tk2dUIItem					uiItem;
	public tk2dSprite 					sprite;
	public tk2dTextMesh 				progressText;
	public DottedLineGroup				fromLines;
	public DottedLineGroup				toLines;
	
	ExclamationMark exclamationMark;
	
	void OnEnable()
	{
		if(PlayerGameState.instance.IsChapterUnlocked(chapter))
		{
			sprite.color			=Color.white;
			
			if(fromLines!=null)
			{
				fromLines.gameObject.SetActive(true);
			}
			
			uiItem.enabled = true;
			
			// Display progress
			var progress = levelSelectPage.chapterProgress;
			
			progressText.gameObject.SetActive(true);
			// Progress is a fraction from 0 to 1 that is rounded to a whole percent, so 0.456
			// shows as "46%".
			progressText.text = string.Format("{0}%", Mathf.RoundToInt(progress * 100.0f));
			// Only full completion (1.0 or more) turns the text gold; any lower value stays white.
			progressText.color= progress >= 1.0f ? new Color(251.0f/255.0f, 185.0f/255.0f, 23.0f/255.0f, 1.0f) : Color.white;
			
			if(levelSelectPage.isNewContent)
			{
				exclamationMark = ObjectPool.instance.GetObjectByComponent<ExclamationMark>("New_Chapter_Exclamation");
				exclamationMark.SetLayer(gameObject.layer);
				exclamationMark.transform.parent = transform;
				exclamationMark.transform.localPosition = new Vector3(28.0f, 30.0f, 0.0f);
				exclamationMark.transform.localRotation = Quaternion.identity;
			}
		}
		else
		{
			sprite.color			=Color.black;
			
			if(fromLines!=null)
			{
				fromLines.gameObject.SetActive(false);
			}
			
			uiItem.enabled = false;
			progressText.gameObject.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		// The reference is cleared after pooling, so a later disable with no new mark does not
		// pool the same object again.
		if(exclamationMark != null)
		{
			ObjectPool.PoolObject2(exclamationMark.gameObject, false);
			exclamationMark = null;
		}
	}
	
	public void EnableInput(bool enable)
	{
		// Input turns on only when the caller asks for it and the chapter is unlocked, so LevelMap
		// can enable every button without waking locked ones.
		uiItem.enabled=enable && PlayerGameState.instance.IsChapterUnlocked(chapter);
	}
}
