/*
 * A twin item whose content object is shown when switched on and hidden when switched off. HoldOn
 * asks for on and HoldOff asks for off. DestroyItem also destroys the linked twin.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 转换开关
/// </summary>
public class SceneItemSwitchBlueStone : TwinItem
{
    public GameObject content;
   
    void Start ()
    {
        // Starting at true means Switch(true) does not rerun SwitchON until something has switched
        // the stone off.
        isTrigger = true;
    }
    public override void HoldOff()
    {
        base.HoldOff();

        base.Switch(false);
    }
    public override void HoldOn()
    {
        base.HoldOn();

        base.Switch(true);
    }

    protected override void SwitchOFF()
    {
        base.SwitchOFF();

        content.SetActive(false);
    }


    protected override void SwitchON()
    {
        base.SwitchON();
        content.SetActive(true);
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
