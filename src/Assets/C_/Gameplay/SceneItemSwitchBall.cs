/*
 * A heavy/light stone ball twin item. HoldOff freezes its rigidbody. HoldOn makes it dynamic,
 * detaches it from its parent, moves it back to its grid position and switches it off. On uses the
 * second sprite with gravityScale 15 and mass 7; off uses the first sprite with gravityScale 1.3
 * and mass 1. DestroyItem also destroys the linked twin.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 转换开关  石头球
/// </summary>
public class SceneItemSwitchBall : TwinItem
{
    public Sprite[] ballSprires;
    public Rigidbody2D rigidbodyball;

    void Start () {
        isTrigger = false;
    }

    public override void HoldOff()
    {
        base.HoldOff();

        rigidbodyball.bodyType = RigidbodyType2D.Static;
    }
    public override void HoldOn()
    {
        base.HoldOn();

        rigidbodyball.bodyType = RigidbodyType2D.Dynamic;
        // Detaching first means the ball moves in world space rather than with a parent.
        transform.parent = null;

         // The one-argument SetPos also marks the level as needing save.
         SetPos(mScenePos);
        // SwitchOFF runs only if the ball was on, so a ball already off keeps its current sprite
        // and physics values.
        base.Switch(false);
    }

    protected override void SwitchOFF()
    {
        base.SwitchOFF();
        GetComponentInChildren<SpriteRenderer>().sprite = ballSprires[0];
        rigidbodyball.gravityScale = 1.3f;
        rigidbodyball.mass = 1f;
    }
    protected override void SwitchON()
    {
        base.SwitchON();
        GetComponentInChildren<SpriteRenderer>().sprite = ballSprires[1];
        rigidbodyball.gravityScale = 15f;
        rigidbodyball.mass = 7f;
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
