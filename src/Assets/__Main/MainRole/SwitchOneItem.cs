/*
 * A lever-like TwinItem that flips its state when something enters its collider, turns the gan
 * transform 90 degrees per change and pushes the same state to its paired item, which it treats as
 * a DodgeGate to play audio.
 */
using UnityEngine;

public class SwitchOneItem : TwinItem
{
    public Transform gan;
    public SceneItemCollider mCollider;
    public Animator animator_flower;
    private bool isSwitch;
    private bool isPlay = true;
    void Start ()
    {
        mCollider.SetTriggerEnterEvent(OnTriggerOtherEnter);
    }
    void OnTriggerOtherEnter(GameObject other)
    {
        // isPlay debounces touches: it is cleared here and set back by the callback passed to
        // HTimer.Timing with 0.6.
        if (isPlay)
        {
            isPlay = false;
            Switch(!isTrigger);
            StartCoroutine(HTimer.Timing(0.6f, () => { isPlay = true; }));
        }
    }
    void OnTriggerOtherExit(GameObject other)
    {
    }
    void Update ()
    {
		
	}

    public override void HoldOff()
    {
        base.HoldOff();
        isSwitch = false;
        isPlay = true;
    }

    public override void HoldOn()
    {
        base.HoldOn();
        Switch(false);
        isPlay = true;
    }

    protected override void SwitchOFF()
    {
        base.SwitchOFF();
        // OFF and ON rotate by 90 degrees in opposite world directions, so a pair of calls cancels
        // out.
        gan.transform.Rotate(Vector3.forward, 90, Space.World);
    }

    protected override void SwitchON()
    {
        base.SwitchON();
        gan.transform.Rotate(Vector3.back, 90, Space.World);
    }

    public override void Switch(bool b)
    {
        base.Switch(b);
        if (otherTwinItem)
        {
            otherTwinItem.Switch(b);
            (otherTwinItem as DodgeGate).PlayAudio();
        }
    }
   
}
