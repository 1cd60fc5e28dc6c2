/*
 * Moves a character toward a leader when it falls too far behind, with hysteresis so it does not
 * start and stop at a single distance. While following, it re-aims and picks a run animation at a
 * fixed interval. It returns to the default clip when it stops following or is disabled.
 */
using UnityEngine;

public class Follow : MonoBehaviour {
	private static Vector3 OFFSET = new Vector3(0, 1.5f, 0);

	public Transform leader;

	public float minDistance = 40;
	public float maxDistance = 60;

	public float directionDelay = 0.5f;

	private BattleCharacter battleCharacter;
	private bool following;

	private float directionDelayCount;

	private Vector3 direction;

	void Awake() {
		battleCharacter = GetComponent<BattleCharacter>();
		directionDelayCount = 0;
	}

	void Update() {
		if(leader == null) {
			return;
		}

		bool previousFollowing = following;
		
		// Following starts beyond maxDistance and continues until the character is within
		// minDistance; with the defaults, a character 50 units away keeps whatever state it
		// already had.
		if(following) {
			following = Vector3.Distance(transform.position, leader.position) > minDistance;
		}
		else {
			following = Vector3.Distance(transform.position, leader.position) > maxDistance;
		}

		if(following) {
			directionDelayCount -= Time.deltaTime;
			
			// The counter starts at zero, so the first following frame aims at once; after that,
			// direction is refreshed every directionDelay seconds and kept between refreshes.
			if(directionDelayCount < 0) {
				directionDelayCount += directionDelay;
				direction = (leader.position - transform.position + OFFSET).normalized;
				battleCharacter.direction.FacePosition(transform.position + direction);

				if(battleCharacter.direction.direction == Direction.North && battleCharacter.animator.ContainsClip("run_north")) {
					battleCharacter.animator.Play("run_north");
				}
				else if(battleCharacter.direction.direction == Direction.South  && battleCharacter.animator.ContainsClip("run_south")) {
					battleCharacter.animator.Play("run_south");
				}
				else {
					battleCharacter.animator.Play("run_side");
				}
			}
			
			battleCharacter.StopCurrentSequence(true);
			transform.position += direction * battleCharacter.movement.runSpeed * Time.deltaTime;
		}
		else if(previousFollowing) {
			// Reset so the next chase aims on its first frame.
			directionDelayCount = 0;
			battleCharacter.animator.Play(battleCharacter.animator.defaultClip.name);
		}
	}

	void OnDisable() {
		battleCharacter.animator.Play(battleCharacter.animator.defaultClip.name);
		directionDelayCount = 0;
		following = false;
	}
}
