/*
 * Links two scene items in the editor as a pair. After all items load, OnCreateEndAll reads the
 * meta under metaKey, finds the partner through editMesh.GetSceneItemOne and sets both
 * otherTwinItem references. Moving an item rewrites that meta on the partner, and destroying one
 * also removes the other. Creation refreshes number from the editor's count for this ID.
 */
using UnityEngine;
using System.Collections.Generic;
//孪生物体
public class TwinItem : SceneItemBase
{
    public TwinItem otherTwinItem;
    public Color tipColor;
    public string metaKey = "Rkey";
    
    /// <summary>
    /// 配对物体组特殊判断，会对物体进行过滤
    /// </summary>
    public string[] groupMetaKeys;
    public List<TwinItem> groupOtherTwinItems;

    public override void OnCreate()
    {
        base.OnCreate();
        UpdateCount();
    }
    /// <summary>
    /// 拖拽的生成
    /// </summary>
    public override void OnDragCreate()
    {
        base.OnDragCreate();
        Statistics();
    }

    /// <summary>
    /// 销毁自身 并销毁配对物体
    /// </summary>
    public override void DestroyItem()
    {
        base.DestroyItem();

        if (otherTwinItem != null)
        {
            UIEditController.Instance.editMesh.RemoveSceneItem(otherTwinItem);
        }
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="pos"></param>
    public override void SetPos(Vector2 pos)
    {

        base.SetPos(pos);
        //随着位置的修改 更新配对物体坐标
        if (otherTwinItem != null)
        {
            // The value has the form "x-y", so (3, 2) gives "3-2"; when both items share a
            // metaKey, this is the key the partner's OnCreateEndAll passes to GetSceneItemOne.
            otherTwinItem.PutItemMeta(metaKey, string.Empty + pos.x + "-" + pos.y);
        } 
    }

    /// <summary>
    /// 生成后统计物体的数量
    /// </summary>
    protected void Statistics()
    {
        number = UIEditController.Instance.editMesh.GetItemCount(ID);
    }


    /// <summary>
    /// 生成配对物体
    /// </summary>
    public override void OnCreateEndAll()
    {
        base.OnCreateEndAll();
        MetaValue metaValue = sceneItemInfos.metas.Find((meta) => { return meta.tag == metaKey; });
        if (metaValue != null)
        {
            Debug.Log(metaValue.value);
            // Precondition: the lookup must yield a TwinItem, because the as-cast gives null
            // otherwise and the next line dereferences it.
            SceneItemBase otherBase = UIEditController.Instance.editMesh.GetSceneItemOne(metaValue.value + string.Empty);
            otherTwinItem = otherBase as TwinItem;
            otherTwinItem.otherTwinItem = this;
            // The partner is passed to its own OnOtherCreate.
            otherTwinItem.OnOtherCreate(otherTwinItem);
            // A tip color other than Color.clear is copied to the partner, and the partner's code
            // text is refreshed in the edit window.
            if (tipColor != Color.clear)
            {
                otherTwinItem.tipColor = tipColor;
                (HWindowManager.Instance.GetWindow("Canvas_EditMain") as UIEditMainWindow).ChangeCodeText(otherTwinItem);
            }
        }
    }

    /// <summary>
    /// 当配对物体生成后在自身执行的方法
    /// </summary>
    /// <param name="twinItem"></param>
    public virtual void OnOtherCreate(TwinItem twinItem)
    {
    }



    public virtual int UpdateCount()
    {
        int count = UIEditController.Instance.editMesh.GetItemCount(ID);
        number = count;
        return count;
    }
}
