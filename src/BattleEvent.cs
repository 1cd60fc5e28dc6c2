using UnityEngine;
using System.Collections;

/// <summary>
/// A scripted scene that the battle controller plays at a point of a battle (a boss's end, say).
/// Subclasses override Play; the battle goes on when it ends.
/// </summary>
public class BattleEvent : MonoBehaviour
{

#region Custom Methods

	/// <summary>
	/// Plays the event in the given battle.
	/// </summary>
	public virtual IEnumerator Play(BattleController controller)
	{
		yield break;
	}

#endregion

}
