/*
 * Polls the arrow keys and space bar every frame into flags, then in the physics step turns them
 * into a rigidbody velocity and plays an idle, walk or run clip for the facing direction. Update
 * only writes the flags and FixedUpdate only reads them.
 */
using UnityEngine;
using Holoville.HOTween;

public class PlayerController : MonoBehaviour {
	
	public bool isRunning;
	public tk2dSpriteAnimator animator;

	private Direction direction;
	
	public float walkSpeed = 46;
	public float runSpeed = 92;
	private float speed;
	
	private bool _downPressed;
	private bool _upPressed;
	private bool _leftPressed;
	private bool _rightPressed;
	private bool _spacePressed;
	
	// Use this for initialization
	void Start () {
		direction = Direction.South;
		speed = walkSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		_downPressed = Input.GetKey (KeyCode.DownArrow);
		_upPressed = Input.GetKey (KeyCode.UpArrow);
		_leftPressed = Input.GetKey (KeyCode.LeftArrow);
		_rightPressed = Input.GetKey (KeyCode.RightArrow);
		
		_spacePressed = Input.GetKey (KeyCode.Space);
		isRunning = _spacePressed;
	}
	
	void FixedUpdate() {
		speed = isRunning ? runSpeed : walkSpeed;
		
		Vector2 velocity = new Vector2();
		// Opposite keys cancel, so holding up and down gives y = 0, while diagonals get full speed
		// on both axes (46 by 46 when walking).
		if (_upPressed) velocity.y += speed;
		if (_downPressed) velocity.y -= speed;
		if (_rightPressed) velocity.x += speed;
		if (_leftPressed) velocity.x -= speed;
		
		rigidbody.velocity = velocity;
		
		if (velocity.x == 0 && velocity.y == 0) {
			if (!animator.IsPlaying("idle" + direction.ToString())) {
				// PlayFrom with the current clip time carries the playback position over instead
				// of restarting the clip at frame zero.
				animator.PlayFrom("idle" + direction.ToString(), animator.ClipTimeSeconds);
			}
		} else {
			// Horizontal motion decides facing, so up plus right faces East; with no keys held,
			// direction keeps its last value and picks the idle clip.
			if (velocity.x > 0) {
				direction = Direction.East;
			} else if (velocity.x < 0) {
				direction = Direction.West;
			} else if (velocity.y > 0) {
				direction = Direction.North;
			} else {
				direction = Direction.South;
			}
			
			string animName = (isRunning ? "run" : "walk") + direction.ToString();
			if (!animator.IsPlaying(animName)) {
				animator.PlayFrom(animName, animator.ClipTimeSeconds);
			}
		}
	}
	
	public void MoveToPosition(Vector3 position) {
	}
	
	void OnEnable() {
	}
	
	void OnDisable() {
		// Zeroing velocity stops the body from drifting while input is no longer read.
		rigidbody.velocity = new Vector2();
	}
}
