/*
 * An iron door that starts off rather than on. Its Init sets isTrigger to false without calling
 * the base Init. HoldOn and HoldOff force isTrigger to false and then call Switch(true), so
 * SwitchON always runs and plays the open animation.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 铁门  与铁门不同的是， switch ON 状态相反.关卡开始时候机关关闭
/// </summary>
public class SceneItemSubIronDoor : SceneItemIronDoor
{
    protected override void Init()
    {
        isTrigger = false;
    }

    public override void HoldOff()
    {
        isTrigger = false;
        base.Switch(true);
    }
    public override void HoldOn()
    {
        isTrigger = false;
        base.Switch(true);
    }
}
