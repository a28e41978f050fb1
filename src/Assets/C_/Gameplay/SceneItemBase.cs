/*
 * A base Unity component for placeable scene items. It keeps an item's grid position, rotation and
 * a SceneItemInfo record that holds tag/value metas. InitSceneItemInfo loads a saved record into
 * the item, and GetSceneItemInfo writes the current id, position and rotation back into that
 * record. Switch moves between on and off and calls the SwitchON/SwitchOFF hooks only when the
 * state actually changes. Edits made through PutItemMeta, DestroyItem, OnDragCreate, OnRotate and
 * resetting SetPos calls all reach OnReset, which tells EditMesh that the level needs saving.
 * OnDestroy raises onItemDestroy so listeners can drop the item.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneItemBase : MonoBehaviour
{
    public delegate void OnItemDestroy(SceneItemBase item);

    public event OnItemDestroy onItemDestroy;

    public string ID;
    public Vector2 mScenePos;
    public Vector2[] mChildBlockPos;
    public Vector2[] demandSpace;
    public Vector2 center;
    [SerializeField]
    private SceneItemChart sceneItemChart;
    public SceneItemTriggerType type;
    public SceneItemType itemtype;
    public int maxCreateCount;
    public int number = 0;

    public bool isTrigger;

    [SerializeField]
    public SceneItemInfo sceneItemInfos = new SceneItemInfo();

    public SceneItemChart SceneItemInfo
    {
        get { return sceneItemChart; }
        set { this.sceneItemChart = value; }
    }

    void Start()
    {
        // Init runs before the id copy, so subclass setup sees the ID field as it stands at Start,
        // and sceneItemInfos.id then follows it.
        this.Init();
        sceneItemInfos.id = ID;
    }

    public void InitSceneItemInfo(SceneItemInfo infos)
    {
        this.sceneItemInfos = infos;
        // A loaded record may carry no meta list; an empty list lets PutItemMeta and the
        // UpdateParameter overrides call Find and Add on it.
        if (sceneItemInfos.metas == null)
        {
            sceneItemInfos.metas = new List<MetaValue>();
        }
        this.ID = infos.id;
        this.UpdateParameter(infos.metas);
        // isreset is false here, so loading a record does not mark the mesh as needing save.
        SetPos(new Vector2(infos.pos.x, infos.pos.y), false);
        this.SetRotate(infos.rotate);
    }

    protected virtual void Init(){ }
    /// <summary>
    /// A call with only a position binds to the one-argument overload below, which always calls
    /// OnReset; this overload resets only when isreset is true.
    /// </summary>
    public virtual void SetPos(Vector2 pos, bool isreset = false)
    {
        this.transform.position = pos;
        this.mScenePos = pos;
        if (isreset)
        {
            this.OnReset();
        }
    }
    public virtual void SetPos(Vector2 pos)
    {
        this.transform.position = pos;
        this.mScenePos = pos;
        this.OnReset();
    }
    public virtual void SetRotate(float angle)
    {
        // Rotation is cleared to identity first, so angle is absolute: SetRotate(90) twice leaves
        // the item at 90 degrees, not 180.
        transform.rotation = Quaternion.identity;
        transform.Rotate(Vector3.forward, angle);
    }

    public virtual void OnRotate()
    {
        OnReset();
    }

    /// <summary>
    /// The hooks run only on a real change. With isTrigger true, Switch(true) does nothing and
    /// Switch(false) runs SwitchOFF before isTrigger becomes false. Subclasses set isTrigger before
    /// calling Switch to force a hook to run.
    /// </summary>
    public virtual void Switch(bool b)
    {
        if (b)
        {
            if (b != isTrigger)
            {
                SwitchON();
                isTrigger = b;
            }
        }
        else
        {
            if (b != isTrigger)
            {
                SwitchOFF();
                isTrigger = b;
            }
        }
    }

    protected virtual void SwitchON() { }
    protected virtual void SwitchOFF()
    {
        isTrigger = false;
    }

    public virtual void HoldOn()
    {
        gameObject.SetActive(true);
    }
    public virtual void HoldOff()
    {
    }
    
    public void PutItemMeta(string meta, string value)
    {
        Debug.Log(meta + "++" + value);
        if (sceneItemInfos.metas == null)
        {
            sceneItemInfos.metas = new List<MetaValue>();
        }
        // The first meta with a matching tag is updated in place; if none matches, a new entry is
        // appended, so a tag is never added twice here.
        var metaValue = sceneItemInfos.metas.Find(entry => { return entry.tag == meta; });
        if (metaValue != null)
        {
            metaValue.value = value;
        }
        else
        {
            Debug.Log(meta + "--" + value);

            sceneItemInfos.metas.Add(new MetaValue(meta, value));
        }
        // Marks the level dirty, then passes the whole list to UpdateParameter so that overrides
        // reread every value, not only the one that changed.
        OnReset();
        UpdateParameter(sceneItemInfos.metas);
    }

    protected virtual void UpdateParameter(List<MetaValue> values)
    {
        // The base version only returns early on an empty list; overrides parse the tags they care
        // about.
        if (values == null || values.Count <= 0)
        {
            return;
        }
    }

    public SceneItemInfo GetSceneItemInfo()
    {
        var t = this.sceneItemInfos;
        t.id = this.ID;
        // Coordinates are truncated toward zero by the int cast. For example, (3.7, -0.5) is
        // stored as (3, 0).
        t.pos = new Position2((int)mScenePos.x, (int)mScenePos.y);
        // Unity reports the z euler angle in the range 0 to 360, so an item set to -90 is saved as
        // 270.
        t.rotate = transform.rotation.eulerAngles.z;
        return t;
    }

    public virtual void DestroyItem()
    {
        OnReset();
        // Removal from the mesh goes through the EditMesh singleton after the save flag has been
        // set.
        EditMesh.Instance.RemoveSceneItem(this);
    }

    public virtual void OnDragCreate()
    {
        OnReset(); 
    }

    public virtual void OnCreate()
    {
    }

    public virtual void OnCreateEndAll() { }

    protected virtual void OnReset()
    {
        EditMesh.Instance.ChangeNeedSaveStatus(true);
    }

    /// <summary>
    /// Unity calls this when the GameObject is destroyed; subscribers receive the item itself.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (onItemDestroy != null)
        {
            onItemDestroy(this);
        }
    }
}
