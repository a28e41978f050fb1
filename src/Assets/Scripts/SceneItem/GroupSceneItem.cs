/*
 * TwinItem linked to several partners. After all items exist, it looks up each groupMetaKeys entry
 * in its saved metas, finds the item at that stored cell, links it both ways and records it in
 * groupOtherTwinItems. A non-clear tipColor is passed to that partner and its code text is
 * refreshed. Destroying it removes itself and every partner still alive.
 */
using UnityEngine;

public class GroupSceneItem : TwinItem
{
    public override void OnCreateEndAll()
    {
        for (int i = 0; i < groupMetaKeys.Length; i++)
        {
            MetaValue metaValue = sceneItemInfos.metas.Find(meta=>meta.tag== groupMetaKeys[i]);
            if (metaValue!=null)
            {
                SceneItemBase other = UIEditController.Instance.editMesh.GetSceneItemOne(metaValue.value+string.Empty);           
                otherTwinItem = other as TwinItem;
                otherTwinItem.otherTwinItem = this;
                OnOtherCreate(otherTwinItem);
                if (this.tipColor!=Color.clear)
                {
                    otherTwinItem.tipColor = tipColor;
                    (HWindowManager.Instance.GetWindow("Canvas_EditMain") as UIEditMainWindow).ChangeCodeText(otherTwinItem);
                }
            }
        }
    }

    public override void OnOtherCreate(TwinItem twinItem)
    {
        base.OnOtherCreate(twinItem);
        Debug.Log(twinItem.name);
        groupOtherTwinItems.Add(twinItem);
    }

    public override void DestroyItem()
    {
        EditMesh.Instance.RemoveSceneItem(this);
        for (int i = 0; i < groupOtherTwinItems.Count; i++)
        {
            // Unity's object truth test skips partners that have already been destroyed.
            if (groupOtherTwinItems[i])
            {
                UIEditController.Instance.editMesh.RemoveSceneItem(groupOtherTwinItems[i]);
            }
        }
    }

    public override void OnDragCreate()
    {
        base.OnDragCreate();
        // A freshly dragged item starts with no recorded partners.
        groupOtherTwinItems.Clear();
    }

}
