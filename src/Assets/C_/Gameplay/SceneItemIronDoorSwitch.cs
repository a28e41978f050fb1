/*
 * A pressure switch that controls two doors. When it is dragged into place, OnDragCreate checks
 * the cells to its left and right, including the cells above and below each. If all six exist and
 * are Free, it spawns one door prefab on each side, links both doors back to the switch, registers
 * them in the edit mesh, keeps them in groupOtherTwinItems and stores each door's cell as a meta.
 * If any check fails, the switch removes itself. At runtime, contact with the collider switches
 * the switch on: the first door switches on, the second switches off, the button sinks and a sound
 * plays. Leaving the collider reverses this.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 铁门
/// </summary>
public class SceneItemIronDoorSwitch  : GroupSceneItem
{
    public GameObject mButton;
    public SceneItemCollider sceneItemCollider;
    public float mbuttonOffsetY;
    public float offsetY = 0.15f;

    private AudioClip audioClip = null;
    private Vector3 startPos;

    /// <summary>
    /// This is registered as the trigger-stay callback, so it runs on every stay event. Switch
    /// ignores repeats, so the button moves and the sound plays once per contact.
    /// </summary>
    private void OnTrigger(GameObject obj)
    {
        this.Switch(true);
    }

    private void OnTriggerOver(GameObject obj)
    {
        this.Switch(false);
    }

    protected override void Init()
    {
        // The button's resting local position is captured before base.Init so that later offsets
        // are measured from it. SceneItemInfo must already be set here because the audio path is
        // read from it.
        startPos = mButton.transform.localPosition;
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
        base.Init();
        if (sceneItemCollider != null)
        {
            sceneItemCollider.SetTriggerStayEvent(OnTrigger);
            sceneItemCollider.SetTriggerExitEvent(OnTriggerOver);
        }
    }

    protected override void SwitchON()
    {
        // Index 0 is the door spawned on the left and index 1 the door on the right, following the
        // Add order in OnDragCreate. The list needs both entries before the switch is triggered.
        this.groupOtherTwinItems[0].Switch(true);
        this.groupOtherTwinItems[1].Switch(false);
        // With offsetY 0.15, the button drops 0.15 units below its resting position while pressed.
        mButton.transform.localPosition = startPos + new Vector3(0, -offsetY, 0);

        AudioManager.Instance.PlayAudioClip(audioClip);

    }
    public override void HoldOn()
    {
        base.HoldOn();
    }

    public override void HoldOff()
    {
        base.HoldOff();
    }

    /// <summary>
    /// base.SwitchOFF is not called; isTrigger is still set to false by Switch after this returns.
    /// </summary>
    protected override void SwitchOFF()
    {
        this.groupOtherTwinItems[0].Switch(false);
        this.groupOtherTwinItems[1].Switch(true);
        mButton.transform.localPosition = startPos;
    }

    public override void SetPos(Vector2 pos)
    {
        base.SetPos(pos);
          
    }

    public override void OnDragCreate()
    {
        base.OnDragCreate();
        // For example, with mScenePos (5,3) the checked cells are (4,3), (4,4) and (4,2) on the
        // left and (6,3), (6,4) and (6,2) on the right.
        Vector2 tpos1 = mScenePos + Vector2.left;
        Vector2 tpos1_1 = mScenePos + Vector2.left + Vector2.up;
        Vector2 tpos1_2 = mScenePos + Vector2.left + Vector2.down;

        Vector2 tpos2 = mScenePos + Vector2.right;
        Vector2 tpos2_1 = mScenePos + Vector2.right + Vector2.up;
        Vector2 tpos2_2 = mScenePos + Vector2.right + Vector2.down;

        MeshItem mtem1 = UIEditController.Instance.editMesh.FindMeshItem(tpos1);
        MeshItem mtem2 = UIEditController.Instance.editMesh.FindMeshItem(tpos2);

        MeshItem mtem1_1 = UIEditController.Instance.editMesh.FindMeshItem(tpos1_1);
        MeshItem mtem2_1 = UIEditController.Instance.editMesh.FindMeshItem(tpos2_1);

        MeshItem mtem1_2 = UIEditController.Instance.editMesh.FindMeshItem(tpos1_2);
        MeshItem mtem2_2 = UIEditController.Instance.editMesh.FindMeshItem(tpos2_2);


        // A Unity object converts to false when it is null or destroyed, so a missing cell takes
        // the removal path below.
        if (mtem1 && mtem2 && mtem1_1 && mtem2_1 && mtem1_2 && mtem2_2)
        {
            if (mtem1.status == MeshItemStatus.Free && mtem2.status == MeshItemStatus.Free && mtem1_1.status == MeshItemStatus.Free && mtem2_1.status == MeshItemStatus.Free
                && mtem1_2.status == MeshItemStatus.Free && mtem2_2.status == MeshItemStatus.Free)
            {
                //铁门1
                GameObject ironDoorPrefab = Resources.Load("1207") as GameObject;
                // The door copies number and tipColor from the switch so the pair matches. Its
                // chart is looked up by the door's own ID after it has been positioned.
                TwinItem ironDoor = GameObject.Instantiate(ironDoorPrefab).GetComponent<TwinItem>();
                ironDoor.otherTwinItem = this;
                ironDoor.number = number;
                ironDoor.tipColor = tipColor;
                // The one-argument SetPos marks the level as needing save.
                ironDoor.SetPos(tpos1);
                ironDoor.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(ironDoor.ID);
                UIEditController.Instance.editMesh.PutSceneItem(ironDoor);
                groupOtherTwinItems.Add(ironDoor);
                // The value is the cell as "x-y", for example "4-3" for tpos1 (4,3). Each
                // PutItemMeta call also runs OnReset and UpdateParameter on the switch.
                this.PutItemMeta(ironDoor.metaKey, string.Empty + tpos1.x + "-" + tpos1.y);
                //铁门2
                GameObject subIronDoorPrefab = Resources.Load("1208") as GameObject;
                TwinItem subIronDoor = GameObject.Instantiate(subIronDoorPrefab).GetComponent<TwinItem>();
                subIronDoor.otherTwinItem = this;
                subIronDoor.number = number;
                subIronDoor.tipColor = tipColor;
                subIronDoor.SetPos(tpos2);
                subIronDoor.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(subIronDoor.ID);
                UIEditController.Instance.editMesh.PutSceneItem(subIronDoor);
                this.groupOtherTwinItems.Add(subIronDoor);
                this.PutItemMeta(subIronDoor.metaKey, string.Empty + tpos2.x + "-" + tpos2.y);
            }
            else
            {
                // At least one cell is occupied, so the switch removes itself rather than spawning
                // doors.
                UIEditController.Instance.editMesh.RemoveSceneItem(this);
            }
        }
        else
        {
            UIEditController.Instance.editMesh.RemoveSceneItem(this);

        }
    }

}
