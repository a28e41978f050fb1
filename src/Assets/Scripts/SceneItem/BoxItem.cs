/*
 * A box whose single Rigidbody2D is dynamic after HoldOff. HoldOn makes it static, turns its 2D
 * colliders solid, detaches it from any parent and snaps it back to its grid position with zero
 * rotation.
 */
using UnityEngine;

/// <summary>
/// 箱子
/// </summary>
public class BoxItem : SceneItemBase {
    public Rigidbody2D rigidbidy;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public override void HoldOff()
    {
        base.HoldOff();
        rigidbidy.bodyType = RigidbodyType2D.Dynamic;
    }

    public override void HoldOn()
    {
        base.HoldOn();
        rigidbidy.bodyType = RigidbodyType2D.Static;
        Collider2D[] cols=GetComponents<Collider2D>();
        for (int i = 0; cols!=null && i < cols.Length; i++)
        {
            cols[i].isTrigger = false;
        }
        transform.parent = null;
        SetPos(mScenePos);
        SetRotate(0);

    }
}
