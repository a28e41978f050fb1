/*
 * Spins the object about axis at speed degrees per second while IsTrun is set, so 30 gives one
 * full turn in 12 seconds; clearing IsTrun snaps the object back to its rest rotation.
 */
using UnityEngine;

/// <summary>
/// 绕轴旋转的部件（齿轮）
/// </summary>
public class HRotateItem : MonoBehaviour
{
    public Vector3 axis = Vector3.back;
    public float speed = 30;
    private bool isTrun;

    public bool IsTrun
    {
        get { return isTrun; }
        set
        {
            isTrun = value;
            if (!value)
            {
                transform.localRotation = Quaternion.identity;
            }
        }
    }

    void Update()
    {
        if (isTrun)
        {
            transform.Rotate(axis, speed * Time.deltaTime);
        }
    }
}
