/*
 * Holds the star background sprite and cost text for display.
 */
using UnityEngine;

public class StarCost : MonoBehaviour
{
	public tk2dSprite starBG;
	public tk2dTextMesh costText;
}
