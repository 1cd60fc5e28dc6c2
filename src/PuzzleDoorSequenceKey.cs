/*
 * Shows the tap order of a puzzle door as a row of up to six symbol sprites joined by connector
 * pieces. Refresh reads the active tap platforms of puzzleDoor into symbolOrder and switches
 * symbols and connectors on or off for the platform count. It then calls RefreshSymbolSprites,
 * which hands symbolOrder entries to the active symbols in slot order symbol1 to symbol6. Start
 * only reapplies sprites from the symbolOrder already stored on the component, so Refresh must
 * have run beforehand for the symbols to match the door.
 */
using UnityEngine;
using System.Collections.Generic;
public class PuzzleDoorSequenceKey : MonoBehaviour
{
	//----------------------------------------
	// Attributes
	//----------------------------------------
	// static
	private static Vector2 smallBackingSize = new Vector2(73.0f,83.0f);
	private static Vector2 largeBackingSize = new Vector2(100.0f,83.0f);
	// serialized
	public tk2dSlicedSprite	backing;	
	/// <summary>
	/// Source of tapPlatforms and numTapPlatforms; Refresh reads both.
	/// </summary>
	public PuzzleDoor1			puzzleDoor;
	/// <summary>
	/// Six symbol slots that are not filled strictly left to right: three or four platforms use
	/// slots 5 and 6 instead of 3 and 4, so which symbol shows an entry depends on which slots are
	/// active.
	/// </summary>
	public tk2dSprite			symbol1;
	public tk2dSprite			symbol2;
	public tk2dSprite			symbol3;
	public tk2dSprite			symbol4;
	public tk2dSprite			symbol5;
	public tk2dSprite			symbol6;
	/// <summary>
	/// Connector pieces between symbols. Which ones show depends on the platform count, and
	/// connectionVertical is also shifted sideways to line up with symbol2 or symbol3.
	/// </summary>
	public Transform			connectionTopLeft;
	public Transform			connectionBottomLeft;
	public Transform			connectionVertical;
	public Transform			connectionTopRight;
	public Transform			connectionBottomRight;
	/// <summary>
	/// Shown only when more than four platforms are used.
	/// </summary>
	public GameObject			extraRock;
	// hidden
	[HideInInspector]
	public List<PuzzleDoorTapPlatformType> symbolOrder = new List<PuzzleDoorTapPlatformType>();	
	//----------------------------------------
	// MonoBehaviour Methods
	//----------------------------------------
	private void Start()
	{
		// Uses the symbolOrder saved with the component, since Unity serializes public fields even
		// when they are hidden from the inspector; nothing is rebuilt from the door here.
		RefreshSymbolSprites();
	}
	//----------------------------------------
	// Getters / Setters
	//----------------------------------------
	//----------------------------------------
	// Public Methods
	//----------------------------------------
	public void Refresh()
	{
		// Refreshes Symbol Order
		symbolOrder.Clear();
		// Only platforms whose own GameObject is active count, and their list order becomes the
		// key's symbol order; inactive ones are skipped without leaving a gap.
		foreach(PuzzleDoorTapPlatform tapPlatform in puzzleDoor.tapPlatforms) {
			if (tapPlatform.gameObject.activeSelf) {
				symbolOrder.Add(tapPlatform.type);
			}
		}
		
		// Each case sets every symbol and connector it needs explicitly, so the result does not
		// depend on the previous layout. Counts map to slots as 1 → symbol1, 2 → 1,2, 3 → 1,2,5, 4
		// → 1,2,5,6, 5 → 1 to 5, 6 → all. A count outside 1 to 6 matches no case and leaves every
		// piece as it was.
		switch(puzzleDoor.numTapPlatforms)
		{
			case 1:
				symbol2.gameObject.SetActive(false);
				symbol3.gameObject.SetActive(false);
				symbol4.gameObject.SetActive(false);
				symbol5.gameObject.SetActive(false);
				symbol6.gameObject.SetActive(false);
				connectionTopLeft.gameObject.SetActive(false);
				connectionBottomLeft.gameObject.SetActive(false);
				connectionVertical.gameObject.SetActive(false);
				connectionTopRight.gameObject.SetActive(false);
				connectionBottomRight.gameObject.SetActive(false);
				symbol1.gameObject.SetActive(true);
				break;
			case 2:
				symbol3.gameObject.SetActive(false);
				symbol4.gameObject.SetActive(false);
				symbol5.gameObject.SetActive(false);
				symbol6.gameObject.SetActive(false);
				connectionBottomLeft.gameObject.SetActive(false);
				connectionVertical.gameObject.SetActive(false);
				connectionTopRight.gameObject.SetActive(false);
				connectionBottomRight.gameObject.SetActive(false);
				symbol1.gameObject.SetActive(true);
				symbol2.gameObject.SetActive(true);
				connectionTopLeft.gameObject.SetActive(true);
				break;
			case 3:
				symbol3.gameObject.SetActive(false);
				symbol4.gameObject.SetActive(false);
				symbol6.gameObject.SetActive(false);
				connectionBottomLeft.gameObject.SetActive(false);
				connectionTopRight.gameObject.SetActive(false);
				connectionBottomRight.gameObject.SetActive(false);
				symbol1.gameObject.SetActive(true);
				symbol2.gameObject.SetActive(true);
				symbol5.gameObject.SetActive(true);
				connectionTopLeft.gameObject.SetActive(true);
				connectionVertical.gameObject.SetActive(true);
				// The vertical connector keeps its y and z and takes symbol2's x, lining it up
				// with the second symbol in the three- and four-symbol layouts.
				Vector3 cVPos = connectionVertical.localPosition;
				cVPos.x = symbol2.transform.localPosition.x;
				connectionVertical.localPosition = cVPos;
				break;
			case 4:
				symbol3.gameObject.SetActive(false);
				symbol4.gameObject.SetActive(false);
				connectionTopRight.gameObject.SetActive(false);
				connectionBottomRight.gameObject.SetActive(false);
				symbol1.gameObject.SetActive(true);
				symbol2.gameObject.SetActive(true);
				symbol5.gameObject.SetActive(true);
				symbol6.gameObject.SetActive(true);
				connectionTopLeft.gameObject.SetActive(true);
				connectionBottomLeft.gameObject.SetActive(true);
				connectionVertical.gameObject.SetActive(true);
				cVPos = connectionVertical.localPosition;
				cVPos.x = symbol2.transform.localPosition.x;
				connectionVertical.localPosition = cVPos;
				break;
			case 5:
				symbol6.gameObject.SetActive(false);
				connectionBottomLeft.gameObject.SetActive(false);
				symbol1.gameObject.SetActive(true);
				symbol2.gameObject.SetActive(true);
				symbol3.gameObject.SetActive(true);
				symbol4.gameObject.SetActive(true);
				symbol5.gameObject.SetActive(true);
				connectionTopLeft.gameObject.SetActive(true);
				connectionVertical.gameObject.SetActive(true);
				connectionTopRight.gameObject.SetActive(true);
				connectionBottomRight.gameObject.SetActive(true);
				cVPos = connectionVertical.localPosition;
				// With five or six symbols the vertical connector is lined up with symbol3's x
				// instead.
				cVPos.x = symbol3.transform.localPosition.x;
				connectionVertical.localPosition = cVPos;
				break;
			case 6:
				symbol1.gameObject.SetActive(true);
				symbol2.gameObject.SetActive(true);
				symbol3.gameObject.SetActive(true);
				symbol4.gameObject.SetActive(true);
				symbol5.gameObject.SetActive(true);
				symbol6.gameObject.SetActive(true);
				connectionTopLeft.gameObject.SetActive(true);
				connectionBottomLeft.gameObject.SetActive(true);
				connectionVertical.gameObject.SetActive(true);
				connectionTopRight.gameObject.SetActive(true);
				connectionBottomRight.gameObject.SetActive(true);
				cVPos = connectionVertical.localPosition;
				cVPos.x = symbol3.transform.localPosition.x;
				connectionVertical.localPosition = cVPos;
				break;
		}
		
		// Runs after the switch because it assigns sprites only to the symbols that are now
		// active.
		RefreshSymbolSprites();
		
		// Example: numTapPlatforms 5 gives the 100×83 backing and shows extraRock; 4 gives 73×83
		// and hides it.
		backing.dimensions = (puzzleDoor.numTapPlatforms > 4) ? largeBackingSize : smallBackingSize;
		extraRock.SetActive((puzzleDoor.numTapPlatforms > 4));
	}
	/// <summary>
	/// Walks the slots in fixed order symbol1 to symbol6 and gives each active one the next entry
	/// of symbolOrder; index advances only for active slots. Example with layout 1,2,5: symbol1
	/// gets symbolOrder[0], symbol2 gets [1], symbol5 gets [2]. symbolOrder must hold at least as
	/// many entries as there are active slots, because index is not checked against its count.
	/// </summary>
	public void RefreshSymbolSprites()
	{
		int index = 0;
		
		if (symbol1.gameObject.activeSelf) {
			// Sprite name is the fixed prefix plus the platform type's enum name in lower case.
			symbol1.SetSprite("puzzlewall_key_symbol_"+symbolOrder[index].ToString().ToLower());
			// A sprite with a negative sorting order is rebuilt with the sign flipped to positive,
			// and the negative value is put back afterwards. Sprites with zero or positive order
			// are not force-built here.
			if (symbol1.SortingOrder < 0) {
				symbol1.SortingOrder = -symbol1.SortingOrder;
				symbol1.ForceBuild();
				symbol1.SortingOrder = -symbol1.SortingOrder;
			}
			index++;
		}
		
		if (symbol2.gameObject.activeSelf) {
			symbol2.SetSprite("puzzlewall_key_symbol_"+symbolOrder[index].ToString().ToLower());
			if (symbol2.SortingOrder < 0) {
				symbol2.SortingOrder = -symbol2.SortingOrder;
				symbol2.ForceBuild();
				symbol2.SortingOrder = -symbol2.SortingOrder;
			}
			index++;
		}
		
		if (symbol3.gameObject.activeSelf) {
			symbol3.SetSprite("puzzlewall_key_symbol_"+symbolOrder[index].ToString().ToLower());
			if (symbol3.SortingOrder < 0) {
				symbol3.SortingOrder = -symbol3.SortingOrder;
				symbol3.ForceBuild();
				symbol3.SortingOrder = -symbol3.SortingOrder;
			}
			index++;
		}
		
		if (symbol4.gameObject.activeSelf) {
			symbol4.SetSprite("puzzlewall_key_symbol_"+symbolOrder[index].ToString().ToLower());
			if (symbol4.SortingOrder < 0) {
				symbol4.SortingOrder = -symbol4.SortingOrder;
				symbol4.ForceBuild();
				symbol4.SortingOrder = -symbol4.SortingOrder;
			}
			index++;
		}
		
		if (symbol5.gameObject.activeSelf) {
			symbol5.SetSprite("puzzlewall_key_symbol_"+symbolOrder[index].ToString().ToLower());
			if (symbol5.SortingOrder < 0) {
				symbol5.SortingOrder = -symbol5.SortingOrder;
				symbol5.ForceBuild();
				symbol5.SortingOrder = -symbol5.SortingOrder;
			}
			index++;
		}
		
		if (symbol6.gameObject.activeSelf) {
			symbol6.SetSprite("puzzlewall_key_symbol_"+symbolOrder[index].ToString().ToLower());
			if (symbol6.SortingOrder < 0) {
				symbol6.SortingOrder = -symbol6.SortingOrder;
				symbol6.ForceBuild();
				symbol6.SortingOrder = -symbol6.SortingOrder;
			}
			index++;
		}
	}
}
