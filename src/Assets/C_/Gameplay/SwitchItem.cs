/*
 * A pressure button linked to one twin item. A collider stay event switches it on, and an exit
 * switches it off. The Switch override forwards the same value to the twin, and SwitchON/SwitchOFF
 * also switch the twin and move the button down by offsetY or back. On exit, the twin is treated
 * as a DodgeGate and plays its audio once; isTriggerStay guards this and is cleared on the next
 * stay event.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 触发机关
/// </summary>
public class SwitchItem : TwinItem
{
    public GameObject mButton;
    public SceneItemCollider sceneItemCollider;
    public float mbuttonOffsetY;
    //防止多次触发的引起的音乐声
    private bool isTriggerStay = false;
    private Vector3 startPos;
    public float offsetY = 0.15f;

    private bool isMoveOn = true;
    private bool isMoveOff = true;

    private void Update()
    {
    }

    private void OnTrigger(GameObject obj)
    {
       this.Switch(true);
        // Clearing the flag on every stay event lets the next exit play the gate sound again, but
        // only once.
        isTriggerStay = false;
    }

    private void OnTriggerOver(GameObject obj)
    {
       this.Switch(false);
       if (!isTriggerStay)
        {
            isTriggerStay = true;
            (otherTwinItem as DodgeGate).PlayAudio();
        }

    }

    public override void Switch(bool b)
    {
        base.Switch(b);
        // isMoveOn is never changed here, so every Switch call is forwarded whenever a twin
        // exists.
        if (otherTwinItem != null && isMoveOn)
        {
            otherTwinItem.Switch(b);
        }
    }

    protected override void Init()
    {
        // The resting local position is captured before base.Init so that SwitchON and SwitchOFF
        // move the button relative to it.
        startPos = mButton.transform.localPosition;
        base.Init();
        if (sceneItemCollider != null)
        {
            sceneItemCollider.SetTriggerStayEvent(OnTrigger);
            sceneItemCollider.SetTriggerExitEvent(OnTriggerOver);
        }
    }

    protected override void SwitchON()
    {
        otherTwinItem.Switch(true);
        // With offsetY 0.15, the button sits 0.15 units below its resting position while pressed.
        mButton.transform.localPosition = startPos + new Vector3(0, -offsetY, 0);
    }
    public override void HoldOn()
    {
        base.HoldOn();
    }

    protected override void SwitchOFF()
    {
        otherTwinItem.Switch(false);
        mButton.transform.localPosition = startPos;
    }

    public override void SetPos(Vector2 pos)
    {
        base.SetPos(pos);
    }

}
