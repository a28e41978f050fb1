/*
 * Fan whose wind zone, a BoxCollider2D driving an AreaEffector2D, extends along the sprite's right
 * direction. While running (from HoldOff until HoldOn) it raycasts every frame from each start
 * point and shortens the zone to stop before the nearest hit object without a Rigidbody2D.
 * Parameters set the maximum distance and the effector's force.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//电扇
public class FanItem : SceneItemBase
{
    public Transform[] raystartPoints;
    public SpriteRenderer sr;
    public GameObject[] windRays;
    public BoxCollider2D windZoneCollider;
    public AreaEffector2D windZoneEffector;

    private float windDistance = 2f;
    private float windSize = 1f;

    private bool isTrun = false;
    void Update()
    {
        if (isTrun)
        {
            DetectionRay();
        }
    }

    public override void SetRotate(float angle)
    {
        base.SetRotate(angle);
        Debug.Log(angle);       
    }

    public override void OnRotate()
    {
        base.OnRotate();
        Debug.Log(transform.rotation);
        // A rotation quaternion with z of exactly ±1 is a 180° turn about z, so the sprite is
        // flipped vertically to stay upright.
        if (transform.rotation.z == -1||transform.rotation.z == 1)
        {
            sr.flipY = true;
        }
        else
        {
            sr.flipY = false;
        }
    }

    public void DetectionRay()
    {
        float size = windDistance;
        for (int i = 0; i < raystartPoints.Length; i++)
        {
            RaycastHit2D raycast2D = Physics2D.Raycast(raystartPoints[i].position, GetComponentInChildren<SpriteRenderer>().transform.right, windDistance);
            // Objects with a Rigidbody2D are ignored, so bodies the wind pushes never cut the zone
            // short.
            if (raycast2D.transform!=null&&raycast2D.transform.GetComponent<Rigidbody2D>() == null)
            {
                float dis = Vector3.Distance(raycast2D.transform.position, transform.position);
               
                // Distance is between transform centres: a hit 2.3 away with windDistance 2 gives
                // min(2, 1.8) = 1.8.
                size = Mathf.Min(size, dis - 0.5f);
            }
        }
        SetWindZone(size);
    }

    public override void HoldOff()
    {
        base.HoldOff();
        isTrun = true;
        // Shows at most three ray visuals: distance 2 turns on two, 2.5 turns on three.
        for (int i = 0; i < Mathf.Clamp(windDistance,0,3f); i++)
        {
            windRays[i].SetActive(true);
        }
    }

    public override void HoldOn()
    {
        base.HoldOn();
        isTrun = false;
        for (int i = 0; i < windRays.Length; i++)
        {
            windRays[i].SetActive(false);
        }
    }

    protected override void UpdateParameter(List<MetaValue> values)
    {
        base.UpdateParameter(values);
        MetaValue metaValue = values.Find(meta => meta.tag == "slider_distance");
        if (metaValue != null)
        {
            windDistance = float.Parse(metaValue.value);
            SetWindZone(windDistance);
        }

        MetaValue metaValue2 = values.Find(meta => meta.tag == "toggle_windsize");
        if (metaValue2 != null)
        {
            windSize = float.Parse(metaValue2.value);
            windZoneEffector.forceMagnitude = windSize;
        }
    }

    public void SetWindZone(float size)
    {
        windZoneCollider.size = new Vector2(size, 1f);
        // Offset keeps the box's near edge fixed: size 3 gives offset 1, spanning -0.5 to 2.5;
        // sizes of 1 or less get offset 0.
        windZoneCollider.offset = new Vector2(Mathf.Clamp(size-1, 0f, 100f)*0.5f, 0f);
    }
}
