using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Where the party members stand around the leader. Member i (from 1) takes offsets[i-1].
/// </summary>
public class PartyFormation : MonoBehaviour
{

#region Fields

	/// <summary>
	/// A diamond below the leader, the leader at its north tip: left, right, bottom.
	/// </summary>
	public static readonly List<Vector3> diamondNorth = new List<Vector3>
	{
		new Vector3(-35f, -20f, 0f),
		new Vector3(35f, -20f, 0f),
		new Vector3(0f, -40f, 0f)
	};

	/// <summary>
	/// Each follower's place relative to the leader, for a party facing east.
	/// </summary>
	public List<Vector3> offsets = new List<Vector3>
	{
		new Vector3(-50f, 25f, 0f),
		new Vector3(-50f, -25f, 0f),
		new Vector3(-100f, 0f, 0f)
	};

#endregion

#region Custom Methods

	/// <summary>
	/// Runs the followers to their places around the leader (party[0]), mirrored when the leader faces
	/// west, and turns them the leader's way; ends when all have arrived.
	/// </summary>
	public IEnumerator MoveIntoFormation(List<BattleCharacter> party)
	{
		if (party == null || party.Count == 0)
		{
			yield break;
		}

		BattleCharacter leader = party[0];
		Direction facing = leader.direction.direction;
		float mirror = facing == Direction.West ? -1f : 1f;

		CoroutineJoin join = new CoroutineJoin();
		int len = Mathf.Min(party.Count, offsets.Count + 1);
		for (int i = 1; i < len; ++i)
		{
			Vector3 offset = offsets[i - 1];
			offset.x *= mirror;
			join.Add(party[i].movement.RunTo(leader.transform.position + offset, facing));
		}

		yield return StartCoroutine(join.Start(this));
	}

#endregion

}
