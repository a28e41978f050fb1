/*
 * A spring that launches whatever collides with it. A Player already held is ignored; otherwise
 * the player gets jumpCount 1 and is held. Over sprintT seconds the spring squashes toward
 * offsetScale while both spring and object sink along the spring's down direction. The object is
 * then released with a velocity along the spring's up direction, and the spring recovers over
 * another sprintT. Its collider stays non-casting until that recovery ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 弹簧  改为弹出球,动画表现：弹出球在到起跳点时候同时起跳
/// </summary>
public class SpringItem : SceneItemBase
{
    public SceneItemCollider mCollider;
    public Sprite[] sprites;
    AudioClip clip = null;

    /// <summary>
    /// Launch speed is Mathf.Sqrt(gravityScale * 2 * speed * 10.5f); with gravityScale 1 and speed
    /// 2 that is sqrt(42), about 6.48. The slider_height meta can replace this value.
    /// </summary>
    float speed = 2f;
    /// <summary>
    /// 挤压后弹起持续时间
    /// </summary>
    float sprintT = 0.3f;
    /// <summary>
    /// 挤压变形的Y轴缩放值
    /// </summary>
    float offsetScale = 0.35f;

    // Use this for initialization
    void Start () {
        mCollider.SetCollisonEnterEvent(onTriggerItem);
        clip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
    }

    // Update is called once per frame
    void Update () {
		
	}

    public override void HoldOn()
    {
        base.HoldOn();
        // Stopping the coroutines cancels any squash or recovery in progress and turns casting
        // back on, since the recovery's end callback will no longer run.
        StopAllCoroutines();
        mCollider.isCast = true;
    }

    public override void HoldOff()
    {
        base.HoldOff();
        StopAllCoroutines();
        mCollider.isCast = true;
    }

    protected override void UpdateParameter(List<MetaValue> values)
    {
        base.UpdateParameter(values);
        Debug.Log("你好");
        var t = values.Find(meta => { return meta.tag == "slider_height"; });
        if (t != null)
        {
            // The meta text is parsed as a float and replaces the default of 2.
            speed = float.Parse(t.value);
            Debug.Log(speed);
        }
    }

    /// <summary>
    /// 推动某物体跳起
    /// </summary>
    /// <param name="obj"></param>
    private void onTriggerItem(GameObject obj)
    {
        Rigidbody2D rigid = obj.GetComponent<Rigidbody2D>();
        //暂停
       
        if (obj.CompareTag("Player"))
        {
            if (obj.GetComponent<HCharacterController>().isHold)
            {
                return;
            }
                obj.GetComponent<HCharacterController>().jumpCount = 1;
            obj.GetComponent<HCharacterController>().HoldON();

        }
        // Casting stays off from here until the end callback of the recovery tween sets it back.
        mCollider.isCast = false;
        // The original scale and positions are captured once, and both tweens interpolate from
        // them.
        float defaultScaleY = transform.localScale.y;
        Vector3 defaultScale = transform.localScale;
        Vector3 defaultPos = this.transform.position;
        Vector3 defaultObjPos = obj.transform.position;
        StartCoroutine(HTimer.InTimingPa(sprintT, (t) =>
        {
            //如果过度挤压，不弹起弹簧，person也配合弹簧向下弹，产生挤压感
            defaultScale.y = Mathf.Lerp(defaultScaleY, offsetScale, t * (1 / sprintT));
            transform.localScale = defaultScale;
            transform.position = Vector3.zero;
            transform.position =  defaultPos + -transform.up.normalized* (((defaultScaleY - defaultScale.y)/ defaultScaleY) *0.5f);
            obj.transform.position = Vector3.zero;
            obj.transform.position =  defaultObjPos + -transform.up.normalized*(((defaultScaleY  - defaultScale.y) / defaultScaleY) * 0.8f);
           
        }, () =>
        {
            //挤压完成后弹起物体
            if (rigid!=null)
            {
                if (obj.CompareTag("Player"))
                {
                    obj.GetComponent<HCharacterController>().HoldOff();
                    obj.GetComponent<HCharacterController>().animator.SetTrigger("jump");
                }
                AudioManager.Instance.PlayAudioClip(clip, mScenePos);
                // The velocity is replaced, not added to, so the object's earlier motion does not
                // change the launch.
                rigid.velocity = new Vector2(transform.up.normalized.x, transform.up.normalized.y) * Mathf.Sqrt(rigid.gravityScale * 2 * speed * 10.5f);
            }
            StartCoroutine(HTimer.InTimingPa(sprintT, (t) =>
            {
                defaultScale.y = Mathf.Lerp(offsetScale, defaultScaleY, t * (1 / sprintT));
                transform.localScale = defaultScale;
                transform.position = Vector3.zero;
               transform.position = defaultPos + -transform.up.normalized * (((defaultScaleY - defaultScale.y) / defaultScaleY) * 0.5f);
            }, () =>
            {
                // Casting returns only after the full squash-and-recover sequence.
                mCollider.isCast = true;
            }));
        }));

    }
}
