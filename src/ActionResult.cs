/*
 * Holds no data; its only constructor takes no arguments.
 */
using UnityEngine;

public class ActionResult
{
	public ActionResult()
	{
	}
}
