/*
 * Paired portals that move a player to the twin while keeping the player from bouncing straight
 * back. On entry, if the twin does not list the player, this portal adds the player's UID to its
 * own list, calls HoldON on the player's controller, and moves the player to the twin after half a
 * second. Arriving at the twin then finds the UID on this side, so the twin only plays its effect
 * and releases control. Leaving a portal removes the UID from its twin's list. Effects come from a
 * pool whose objects are shown on get and hidden on recycle.
 */
using System.Collections.Generic;
using UnityEngine;

internal class PortalEffectPool {
	private HObjectPool<GameObject> pools;
	public PortalEffectPool () {
		pools = BerryObjectPool.CreateObjectPool<GameObject>("portals");
		pools.SetOnGetEvent(OnGetEffect);
		pools.SetOnRecycleEvent(OnRecyleEffect);
	}

	private void OnGetEffect (GameObject obj) {
		obj.SetActive(true);
	}

	private void OnRecyleEffect (GameObject obj) {
		obj.SetActive(false);
	}

	public HObjectPool<GameObject> GetPool () {
		return pools;
	}
}

public class PortalItem : TwinItem {
	public ItemCollider itemCollider;
	private List<string> playerIDs = new List<string>();
	private AudioClip portalClip;
	private PortalEffectPool pool = new PortalEffectPool();
	private GameObject effect;
	// Use this for initialization
	private void Start () {
		itemCollider.onItemTriggerEnter += OnPlayerIn;
		itemCollider.onItemTriggerExit += OnPlayerOut;
		portalClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
	}

	public override void HoldOn () {
		base.HoldOn();
		playerIDs.Clear();
	}

	private void OnPlayerIn (GameObject obj) {
		CharacterBase player = obj.GetComponent<CharacterBase>();
		AudioManager.Instance.PlayAudioClip(portalClip, mScenePos);
		if ((otherTwinItem as PortalItem).HasPlayerId(player.UID)) {
			PlayEffect();
			StartCoroutine(HTimer.Timing(0.5f,() => {
				player.mHContoller.HoldOff();
				if (CharacterManager.Instance.currentPlayer != player) {
					// A player other than the one currently controlled gets isHold set again.
					player.mHContoller.isHold = true;
				}
			}));
		}
		else {
			AddPlayerID(player.UID);
			player.mHContoller.HoldON();
			player.transform.position = transform.position + Vector3.up * 0.3f;
			PlayEffect();
			StartCoroutine(HTimer.Timing(0.5f, () => {
				player.transform.position = otherTwinItem.transform.position + Vector3.up * 0.3f;
			}));
		}
	}

	public void PlayEffect () {
		if (pool.GetPool().HasNext()) {
			effect = pool.GetPool().GetObject();
		}
		else {
			// A new instance is made when the pool has none ready.
			effect = Object.Instantiate(Resources.Load<GameObject>("Effect/CFXM2_PickupDiamond2"));
		}
		effect.transform.position = transform.position + Vector3.up * 0.3f;
		// Copied to a local so that a later call replacing effect does not change which object
		// this timer recycles.
		GameObject played = effect;
		StartCoroutine(HTimer.Timing(1f, () => {
			pool.GetPool().RecycleObject(played);
		}));
	}

	private void OnPlayerOut (GameObject obj) {
		CharacterBase player = obj.GetComponent<CharacterBase>();

		((PortalItem)otherTwinItem).RemovePlayerID(player.UID);
		Debug.Log("清空其他ID");
	}

	public bool HasPlayerId (string id) {
		return playerIDs.Contains(id);
	}

	// Update is called once per frame
	private void Update () {
	}

	public void AddPlayerID (string id) {
		if (!playerIDs.Contains(id)) {
			playerIDs.Add(id);
		}
	}

	public void RemovePlayerID (string id) {
		if (playerIDs.Contains(id)) {
			playerIDs.Remove(id);
		}
	}

	public override void OnDragCreate () {
		base.OnDragCreate();

		Vector2 vec2_o = mScenePos + Vector2.left;

		MeshItem meshItem = UIEditController.Instance.editMesh.FindMeshItem(vec2_o);
		if (meshItem != null) {
			if (meshItem.status == MeshItemStatus.Free) {
				List<SceneItemBase> items = UIEditController.Instance.editMesh.GetAllSceneItem();
				List<SceneItemBase> list = items.FindAll(sceneItem => sceneItem.ID == ID);
				// Pairs are numbered from the count of same-ID items: 4 found gives 4 / 2 + 1 = 3,
				// and none gives 1.
				int numb = list == null || list.Count == 0 ? 1 : (list.Count / 2 + 1);
				GameObject obj = GameObject.Instantiate(Resources.Load(ID) as GameObject);
				SceneItemBase sceneItemBase = obj.GetComponent<SceneItemBase>();
				TwinItem otherPortal = sceneItemBase as TwinItem;
				otherPortal.number = numb;
				number = numb;
				otherTwinItem = otherPortal;
				otherPortal.otherTwinItem = this;
				
				sceneItemBase.SetPos(vec2_o);
				UIEditController.Instance.editMesh.PutSceneItem(sceneItemBase);
				
				PutItemMeta(metaKey, "" + vec2_o.x + "-" + vec2_o.y);
			}
			else {
				// Without a free cell to the left for the twin, the portal removes itself.
				UIEditController.Instance.editMesh.RemoveSceneItem(this);
			}
		}
		else {
			UIEditController.Instance.editMesh.RemoveSceneItem(this);
		}
	}

	public override int UpdateCount () {
		int count = base.UpdateCount();
		// Integer division maps counts 1 and 2 to pair 1, and counts 3 and 4 to pair 2.
		int numb = (count - 1) / 2 + 1;
		number = numb;
		return numb;
	}
}
