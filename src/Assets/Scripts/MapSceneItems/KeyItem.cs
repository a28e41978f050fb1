/*
 * A carryable key: a player who touches it while carrying nothing becomes its holder, and it then
 * follows that player until a reset. Hold-off records where it was placed, and hold-on puts it
 * back there with its collider enabled again.
 */
using UnityEngine;

public class KeyItem : TwinItem {
	public SceneItemCollider itemCollider;
	public Transform Taget;
	private AudioClip audioClip;
	private Vector2 defaultPos;
	// Use this for initialization
	private void Start () {
		itemCollider.SetTriggerEnterEvent(OnTrigger);
		audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
	}

	// Update is called once per frame
	private void Update () {
		// Rides one unit above the holder each frame; Taget stays null until a pickup.
		if (Taget != null) {
			transform.position = Taget.transform.position + Vector3.up * 1f;
		}
	}

	public override void HoldOff () {
		base.HoldOff();
		defaultPos = mScenePos;
	}

	protected override void SwitchON () {
		base.SwitchON();
		GetComponent<Collider2D>().enabled = false;
	}

	protected override void SwitchOFF () {
		base.SwitchOFF();
		GetComponent<Collider2D>().enabled = true;
	}

	public override void HoldOn () {
		base.HoldOn();
		// Re-enables the collider and shows the object again, since the paired door hides it when
		// the door opens.
		SwitchOFF();
		gameObject.SetActive(true);
		SetPos(defaultPos, false);
		Taget = null;
	}

	private void OnTrigger (GameObject obj) {
		if (obj.CompareTag("Player")) {
			if (Taget == null) {
				if (obj.GetComponent<PlayerHaveItem>().haveItem == null) {
					obj.GetComponent<PlayerHaveItem>().haveItem = this;
					Taget = obj.transform;
					SwitchON();
					AudioManager.Instance.PlayAudioClip(audioClip, mScenePos);
				}
			}
		}
	}

	public override void SetPos (Vector2 pos) {
		base.SetPos(pos);
		defaultPos = pos;
	}
}
