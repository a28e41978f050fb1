/*
 * A twin item whose content object is shown when switched on and hidden when switched off. Both
 * HoldOn and HoldOff ask for on, and DestroyItem also destroys the linked twin.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 转换开关
/// </summary>
public class SceneItemSwitchRedStone : TwinItem
{
    public GameObject content;
   
    void Start ()
    {
        // Because isTrigger starts true, Switch(true) reruns SwitchON only after the socket's ball
        // exit, or another caller, has switched this stone off.
        isTrigger = true;
    }
    public override void HoldOff()
    {
        base.HoldOff();
        base.Switch(true);

       
    }
    public override void HoldOn()
    {
        base.HoldOn();
        base.Switch(true);
    }

    public override void OnCreateEndAll()
    {
        base.OnCreateEndAll();

    }



    protected override void SwitchOFF()
    {
        base.SwitchOFF();
        content.SetActive(false);
        Debug.Log("++++++");
    }


    protected override void SwitchON()
    {
        base.SwitchON();
        content.SetActive(true);
        Debug.Log("-----");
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
