/*
 * A checkpoint: the first player to touch it activates it, which swaps its flags and registers it
 * as the player life-cycle listener. When asked to rebirth a character, it restores control, sets
 * the idle clip and moves the character to the checkpoint. HoldOn deactivates it and clears the
 * listener.
 */
using UnityEngine;

public class ReBirthItem : SceneItemBase, IPlayerLifeCycleListener {
	public GameObject[] flags;
	public SceneItemCollider itemcollider;
	private bool isAcitve = false;
	private AudioClip audioClip;

	public bool IsAcitve {
		get => isAcitve;
		set {
			if (value == true) {
				CharacterManager.Instance.SetPlayerLifeCycleListner(this);
				flags[1].SetActive(true);
				flags[0].SetActive(false);
				AudioManager.Instance.PlayAudioClip(audioClip);
			}
			else {
				CharacterManager.Instance.SetPlayerLifeCycleListner(null);
				flags[1].SetActive(false);
				flags[0].SetActive(true);
			}
			isAcitve = value;
		}
	}

	protected override void Init () {
		base.Init();
		itemcollider.SetTriggerEnterEvent((g) => {
			if (g.CompareTag("Player")) {
				// Checked so that a second touch does not replay the sound or register again.
				if(!isAcitve)
					IsAcitve = true;
			}
		});

		audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
	}
	
	public override void Switch (bool b) {
		base.Switch(b);
	}

	public override void HoldOff () {
		base.HoldOff();
	}

	public override void HoldOn () {
		base.HoldOn();
		IsAcitve = false;
	}

	public void OnPlayerDead () {

	}

	public bool OnCheckPlayerRebirth (CharacterBase character) {
		character.mHContoller.ControlON();
		character.mHContoller.ChangeAnimatorClip("idle");
		character.transform.position = transform.position;
		return true;
	}
}
