/*
 * Door variant that replaces DodgeGate's drag-create: it does not call the base, but runs
 * Statistics and spawns its partner from the "1020" prefab to its left. It links and registers the
 * partner as DodgeGate does, or removes itself when that cell is not free.
 */
using UnityEngine;

//传送门
public class DodgeGateDoorOne : DodgeGate
{
    public override void OnDragCreate()
    {
        Statistics();
        Vector2 offsetPos = mScenePos + Vector2.left;

        MeshItem  meshItem= UIEditController.Instance.editMesh.FindMeshItem(offsetPos);
        if (meshItem != null&&meshItem.status==MeshItemStatus.Free)
        {
            // Resources.Load only finds prefabs placed in a Resources folder, unlike the
            // AssetManager lookup in DodgeGate.
            TwinItem twinItem1020 = GameObject.Instantiate(Resources.Load("1020") as GameObject).GetComponent<TwinItem>();
            twinItem1020.number = number;
            otherTwinItem = twinItem1020;

            twinItem1020.otherTwinItem = this;

            twinItem1020.SetPos(offsetPos);
            twinItem1020.tipColor = tipColor;
            twinItem1020.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(twinItem1020.ID);
           

            UIEditController.Instance.editMesh.PutSceneItem(twinItem1020);

            PutItemMeta(metaKey, string.Empty + offsetPos.x + "-" + offsetPos.y);
        }
        else
        {
            UIEditController.Instance.editMesh.RemoveSceneItem(this);
        }  
    }
 
}
