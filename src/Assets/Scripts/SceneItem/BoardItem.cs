/*
 * A board built from two rigidbodies. Their local positions are recorded on Awake and after each
 * SetPos; HoldOn freezes all bodies as Static and restores those positions with no rotation, and
 * HoldOff makes them Dynamic. allRigidbody must hold exactly two bodies, because Awake reads
 * indices 0 and 1 and HoldOn indexes the saved list for every body.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 长条木板
/// </summary>
public class BoardItem : SceneItemBase {
    public Rigidbody2D[] allRigidbody;
    List<Vector3> borad_point_pos = new List<Vector3>();

    void Awake()
    {
        borad_point_pos.Clear();
        borad_point_pos.Add(allRigidbody[0].transform.localPosition);
        borad_point_pos.Add(allRigidbody[1].transform.localPosition);
    }

    protected override void Init()
    {
        base.Init();
    }

    public override void SetPos(Vector2 pos)
    {
        base.SetPos(pos);
        // Re-reading after placement makes HoldOn restore the board to where it was last put.
        borad_point_pos[0] = allRigidbody[0].transform.localPosition;
        borad_point_pos[1] = allRigidbody[1].transform.localPosition;
    }

    public override void HoldOn()
    {
  
        for (int i = 0; i < allRigidbody.Length; i++)
        {
            allRigidbody[i].bodyType = RigidbodyType2D.Static;
            allRigidbody[i].transform.localPosition = borad_point_pos[i];
            allRigidbody[i].transform.localRotation = Quaternion.identity;
        }
    }

    public override void HoldOff()
    {
        for (int i = 0; i < allRigidbody.Length; i++)
        {
            allRigidbody[i].bodyType = RigidbodyType2D.Dynamic;
            allRigidbody[i].isKinematic = false;
        }

    }
}
