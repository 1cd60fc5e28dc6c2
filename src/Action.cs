/*
 * Battle action data: star cost, icon, targeting rules and the ActionEffect that plays it, taken
 * from the same GameObject when not assigned.
 */
using UnityEngine;

public class Action : MonoBehaviour
{
	public int starCost;
	
	public string iconSpriteName;
	
	public TargetCount targetCount;
	
	public ActionEffect actionEffect;
	
	public TargetType targetType = TargetType.Enemy;
	public TargetPosition targetPosition = TargetPosition.Both;

	private void Awake()
	{
		if(actionEffect == null)
		{
			actionEffect = GetComponent<ActionEffect>();
		}
	}
}
