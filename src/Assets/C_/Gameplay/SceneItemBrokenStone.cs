/*
 * A breakable stone: switching on hides its GameObject and switching off shows it. HoldOn and
 * HoldOff both ask for off, so a stone that was switched on becomes visible again.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
public class SceneItemBrokenStone :SceneItemBase
{
    override protected void Init()
    {
        base.Init();
    }

    public override void HoldOff()
    {
        base.HoldOff();
        base.Switch(false);

    }
    public override void HoldOn()
    {
        base.HoldOn();
        base.Switch(false);
    }

    protected override void SwitchOFF()
    {
        base.SwitchOFF();
        this.gameObject.SetActive(true);
    }


    protected override void SwitchON()
    {
        base.SwitchON();
        this.gameObject.SetActive(false);
    }
}
