using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 转换开关
/// </summary>
public class SceneItemSwitchSocket : GroupSceneItem
{
    public Sprite[] socketSprites;
    public SceneItemCollider itemCollider;
    private AudioClip audioClip = null;

    public override void HoldOff()
    {
        base.HoldOff();
        itemCollider.SetTriggerEnterEvent((g)=> {

          
            if (g.CompareTag("ball"))
            {
                groupOtherTwinItems[0].Switch(true);
                groupOtherTwinItems[1].Switch(true);
                groupOtherTwinItems[2].Switch(false);
                GetComponentInChildren<SpriteRenderer>().sprite = socketSprites[1];
                AudioManager.Instance.PlayAudioClip(audioClip);
            }

        });
        itemCollider.SetTriggerExitEvent((g)=>
        {
            if (g.CompareTag("ball"))
            {
                groupOtherTwinItems[0].Switch(false);
                groupOtherTwinItems[1].Switch(false);
                groupOtherTwinItems[2].Switch(true);
                GetComponentInChildren<SpriteRenderer>().sprite = socketSprites[0];
            }
        });
    }
    public override void HoldOn()
    {
        base.HoldOn();
        itemCollider.SetTriggerEnterEvent(null);
        itemCollider.SetTriggerExitEvent(null);
        GetComponentInChildren<SpriteRenderer>().sprite = socketSprites[0];
    }

    protected override void Init()
    {
        base.Init();
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
    }

    public override void OnDragCreate()
    {
        base.OnDragCreate();
        Vector2 tpos1 = mScenePos + Vector2.up;
        Vector2 tpos2 = mScenePos + Vector2.left;
        Vector2 tpos2_2 = mScenePos + Vector2.left * 2;
        Vector2 tpos2_3 = mScenePos + Vector2.left * 3;
        Vector2 tpos3 = mScenePos + Vector2.right;
        Vector2 tpos3_3 = mScenePos + Vector2.right * 2;
        
        MeshItem mtem1 = UIEditController.Instance.editMesh.FindMeshItem(tpos1);
        MeshItem mtem2 = UIEditController.Instance.editMesh.FindMeshItem(tpos2);
        MeshItem mtem2_2 = UIEditController.Instance.editMesh.FindMeshItem(tpos2_2);
        MeshItem mtem2_3 = UIEditController.Instance.editMesh.FindMeshItem(tpos2_3);
        MeshItem mtem3 = UIEditController.Instance.editMesh.FindMeshItem(tpos3);
        MeshItem mtem3_3 = UIEditController.Instance.editMesh.FindMeshItem(tpos3_3);
        
        if (mtem2 && mtem1 && mtem2_2 && mtem2_3 && mtem3 && mtem3_3 )
        {
            if (mtem1.status == MeshItemStatus.Free && mtem2_2.status == MeshItemStatus.Free && mtem2_3.status == MeshItemStatus.Free && mtem3.status == MeshItemStatus.Free && mtem3_3.status == MeshItemStatus.Free )
            {
                //按钮1
                GameObject gobar = Resources.Load("1204") as GameObject;
                TwinItem tItem = GameObject.Instantiate(gobar).GetComponent<TwinItem>();
                tItem.otherTwinItem = this;
                tItem.number = number;
                tItem.tipColor = tipColor;
                tItem.SetPos(tpos1);
                tItem.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(tItem.ID);
                UIEditController.Instance.editMesh.PutSceneItem(tItem);
                groupOtherTwinItems.Add(tItem);
                this.PutItemMeta(tItem.metaKey, string.Empty + tpos1.x + "-" + tpos1.y);

                //按钮2
                GameObject gobar2 = Resources.Load("1205") as GameObject;
                TwinItem tItem2 = GameObject.Instantiate(gobar2).GetComponent<TwinItem>();
                tItem2.otherTwinItem = this;
                tItem2.number = number;
                tItem2.tipColor = tipColor;
                tItem2. SetPos(tpos2_2);
                tItem2.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(tItem2.ID);
                this.groupOtherTwinItems.Add(tItem2);
                UIEditController.Instance.editMesh.PutSceneItem(tItem2);
                this.PutItemMeta(tItem2.metaKey, string.Empty + tpos2_2.x + "-" + tpos2_2.y);

                //按钮3
                GameObject gobar3 = Resources.Load("1206") as GameObject;
                TwinItem tItem3 = GameObject.Instantiate(gobar3).GetComponent<TwinItem>();
                tItem3.otherTwinItem = this;
                tItem3.number = number;
                tItem3.tipColor = tipColor;
                tItem3. SetPos(tpos3_3);
                tItem3.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(tItem3.ID);
                UIEditController.Instance.editMesh.PutSceneItem(tItem3);
                this.groupOtherTwinItems.Add(tItem3);
                this.PutItemMeta(tItem3.metaKey, string.Empty + tpos3_3.x + "-" + tpos3_3.y);

            }
            else
            {
                UnityEngine.Debug.LogError("-------");

                UIEditController.Instance.editMesh.RemoveSceneItem(this);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("++++++++");
            UIEditController.Instance.editMesh.RemoveSceneItem(this);
        }
    }

}
