/*
 * Groups the dotted mark sprites that link a source chapter button to a destination chapter
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class DottedLineGroup : MonoBehaviour
{
	public ChapterSelectButton				from;
	public ChapterSelectButton				to;
	public List<tk2dSprite>					marks;
	
	public void Reveal()
	{
	}
}
