/*
 * An iron door paired with another item through TwinItem. Switching on plays the ironDoorOpen
 * animation and switching off plays ironDoorClose. HoldOn and HoldOff set isTrigger to true before
 * Switch(false), so SwitchOFF always runs and the door closes. DestroyItem also destroys the
 * linked twin.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 铁门
/// </summary>
public class SceneItemIronDoor: TwinItem
{
    public Animator gameObjectDoor;

    public Vector3 startPos;
    public Vector3 endPos;

    protected override void Init()
    {
        base.Init();
        // The door starts in the on state, so the first Switch(false) plays the close animation.
        isTrigger = true;
    }

    public override void HoldOff()
    {
        base.HoldOff();
        isTrigger = true;
        base.Switch(false);
    }
    public override void HoldOn()
    {
        base.HoldOn();
        isTrigger = true;
        base.Switch(false);
    }

    protected override void SwitchOFF()
    {
        base.SwitchOFF();
        gameObjectDoor.Play("ironDoorClose");
        Debug.Log(metaKey + "------");
    }
    protected override void SwitchON()
    {
        base.SwitchON();
        Debug.Log(metaKey + "++++++");
  
        gameObjectDoor.Play("ironDoorOpen");
    }


    public override void DestroyItem()
    {
        OnReset();
        EditMesh.Instance.RemoveSceneItem(this);
        //删除另一个机关
        if (otherTwinItem != null)
        {
            otherTwinItem.DestroyItem();
        }
    }
}
