/*
 * A platform that starts moving back and forth along one axis after HoldOff. It travels from
 * startPos toward endPos, and the two positions swap along with the direction when it gets farther
 * than moveRange from startPos, or when its core trigger meets a non-platform object ahead of it.
 * Objects that collide with it are parented to it so they ride along, and HoldOn returns it to its
 * placed position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformItem : SceneItemBase {
	private Vector2 direction = Vector2.up;
	private Vector2 startPos;
	private Vector2 endPos;
	private float moveRange = 2f;
	private Vector2 defaultDirection;
	public bool isMove = false;
	public SceneItemCollider Scenecollider;
	public SceneItemCollider coreCollider;
	private Rigidbody2D rd2d;
	private float speed = 0.2f;
	// Use this for initialization
	private void Start () {
		Scenecollider.SetCollisonEnterEvent(OnPlayerEnter);
		Scenecollider.SetCollisonExitEvent(OnPlayerExit);
		coreCollider.SetTriggerEnterEvent(OnTriggerOtherEnter);
		coreCollider.SetTriggerExitEvent(OnTriggerOtherExit);
		startPos = mScenePos;

	}

	private void OnTriggerOtherEnter (GameObject other) {
		if (!other.CompareTag("PlatformItem")) {
			if (isMove) {

					Vector2 origriPos = transform.position;
				Vector2 dir = VectorNormalize(origriPos, other.transform.position);
				// Reverses only for an object on the side it is heading toward, so an object it is
				// moving away from does not turn it.
				if (dir == direction) {
					direction = -direction;
					Vector2 temp = endPos;
					endPos = startPos;
					startPos = temp;
				}

			}
		}
	}

	private void OnTriggerOtherExit (GameObject other) {
		if (!other.CompareTag("PlatformItem")) {
			if (isMove) {

			}
		}
	}

	// Update is called once per frame
	private void Update () {
		if (isMove) {
			transform.Translate(direction * speed * Time.deltaTime,Space.World);
			// Example: with moveRange 2, moving up from (0,0) with endPos (0,2), it swaps once
			// past 2 units, so startPos becomes (0,2) and it heads down until it is more than 2
			// below that point.
			if (Vector2.Distance(startPos, transform.position) > moveRange) {
				Vector2 temp = endPos;
				endPos = startPos;
				startPos = temp;
				direction = -direction;
			}
		}
	}

	private void OnPlayerEnter (GameObject player) {
		player.transform.SetParent(transform);
	}

	private void OnPlayerExit (GameObject player) {
		player.transform.SetParent(null);
	}

	public override void HoldOff () {
		base.HoldOff();
		isMove = true;
		startPos = mScenePos;
		direction = defaultDirection;
		endPos = direction * moveRange + mScenePos;
	}

	public override void HoldOn () {
		base.HoldOn();
		isMove = false;
		startPos = mScenePos;
		transform.position = mScenePos;
	}

	protected override void UpdateParameter (List<MetaValue> values) {
		base.UpdateParameter(values);
		MetaValue toggleDirection = values.Find(meta => meta.tag == ("toggle_direction"));
		if (toggleDirection != null) {
			direction = GetDirection(float.Parse(toggleDirection.value));
			defaultDirection = direction;
		}

		MetaValue toggleSpeed = values.Find(meta => meta.tag == ("toggle_speed"));
		if (toggleSpeed != null) {
			speed = float.Parse(toggleSpeed.value);
		}
		MetaValue slider_move = values.Find(meta => meta.tag == ("slider_move"));
		if (slider_move != null) {
			moveRange = float.Parse(slider_move.value);
			// Uses defaultDirection, so toggle_direction has to be handled first, as it is above.
			endPos = defaultDirection * moveRange + mScenePos;
		}
	}

	private Vector2 GetDirection (float fl) {
		Vector2 dir = Vector2.left;
		// Truncates the value: 0 is up, 1 is down, 2 is left, 3 is right, and anything else is
		// left.
		switch ((int)fl) {
			case 0:
				dir = Vector2.up;
				break;
			case 1:
				dir = Vector2.down;
				break;
			case 2:
				dir = Vector2.left;
				break;
			case 3:
				dir = Vector2.right;
				break;
		}
		return dir;
	}

	/// <summary>
	/// 计算出相对轴向量
	/// </summary>
	private Vector3 VectorNormalize (Vector3 start, Vector3 end) {
		Vector3 offset = end - start;
		Vector3 dir = Vector3.zero;
		// Reduces the offset to a unit vector on the current axis, keeping only its sign; a zero
		// offset gives down or left.
		if (direction.x == 0) {
			dir = offset.y > 0 ? Vector3.up : Vector3.down;
		}
		else {
			dir = offset.x > 0 ? Vector3.right : Vector3.left;
		}
		return dir;
	}
}
