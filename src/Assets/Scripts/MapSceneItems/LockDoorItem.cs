/*
 * A locked door paired with a key. Placing it in the editor spawns a key one cell to its left that
 * shares its number. In play, a player who collides with it while holding the key with the same
 * number opens it. Opening hides the key and plays a sound, and HoldOn snaps the door shut.
 */
using UnityEngine;

public class LockDoorItem : TwinItem {
	public SceneItemCollider itemCollider;
	public SpriteRenderer spriterenderer;
	public GameObject[] sprites;
	public Animator anim_lockDoor;
	public GameObject door;
	private AudioClip audioClip;
	// Use this for initialization
	private void Start () {
		itemCollider.SetCollisonEnterEvent(OnTrigger);
		audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
	}

	// Update is called once per frame
	private void Update () {
	}

	protected override void SwitchOFF () {
		base.SwitchOFF();
	}

	protected override void SwitchON () {
		base.SwitchON();
		anim_lockDoor.SetTrigger("open");
		otherTwinItem.gameObject.SetActive(false);
		AudioManager.Instance.PlayAudioClip(audioClip, mScenePos);
	}

	public override void HoldOff () {
		base.HoldOff();
	}

	public override void HoldOn () {
		base.HoldOn();
		anim_lockDoor.Play("KeyDoorClose");
		// Update(0) applies the closed state at once rather than on the next frame.
		anim_lockDoor.Update(0);
	}

	#region Edit
	public override void OnDragCreate () {
		base.OnDragCreate();
		Vector2 vec2_o = mScenePos + Vector2.left;

		MeshItem meshItem = UIEditController.Instance.editMesh.FindMeshItem(vec2_o);
		// If the cell to the left is missing or taken, the door removes itself, so this path never
		// leaves a door without its key.
		if (meshItem != null) {
			if(meshItem.status == MeshItemStatus.Free){
				GameObject obj = GameObject.Instantiate(Resources.Load("1017") as GameObject);
				TwinItem key = obj.GetComponent<TwinItem>();
				key.number = this.number;
				otherTwinItem = key;
				key.otherTwinItem = this;
				key.SetPos(vec2_o);
				key.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(key.ID);
				key.tipColor = tipColor;
				UIEditController.Instance.editMesh.PutSceneItem(key);
				// Stores the key position as "x-y"; for example, (3, 5) gives "3-5".
				PutItemMeta(metaKey, "" + vec2_o.x + "-" + vec2_o.y);
			}
			else{
				UIEditController.Instance.editMesh.RemoveSceneItem(this);
			}	
		}
		else {
			UIEditController.Instance.editMesh.RemoveSceneItem(this);
		}
	}


	#endregion
	private void OnTrigger (GameObject obj) {
		if (obj.CompareTag("Player")) {
			PlayerHaveItem haveItem = obj.GetComponent<PlayerHaveItem>();
			if (haveItem.haveItem != null && haveItem.haveItem.number == number) {
				SwitchON();
				// The key is used up, so the player can pick up another.
				obj.GetComponent<PlayerHaveItem>().haveItem = null;
			}
		}
	}

	public override void OnCreateEndAll()
	{
		base.OnCreateEndAll();
	}
}
