/*
 * Scene item that adds nothing beyond SceneItemBase's drag-create behaviour.
 */
using UnityEngine;

//传送门
public class DodgeGateDoorFour : SceneItemBase
{
 
    public override void OnDragCreate()
    {
        base.OnDragCreate();     
    }
}
