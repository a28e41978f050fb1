/*
 * A socket that, when dragged into place, spawns a ball one cell above, a red stone two cells left
 * and a blue stone two cells right. It requires six surrounding cells to exist and five of them to
 * be Free. During HoldOff, a ball-tagged object entering the collider switches the ball and red
 * stone on and the blue stone off, swaps the sprite and plays a sound. The ball leaving reverses
 * this. HoldOn clears both callbacks and restores the first sprite.
 */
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

    /// <summary>
    /// Ball detection is registered here and cleared in HoldOn, so the socket reacts only between a
    /// HoldOff and the next HoldOn.
    /// </summary>
    public override void HoldOff()
    {
        base.HoldOff();
        itemCollider.SetTriggerEnterEvent((g)=> {

          
            if (g.CompareTag("ball"))
            {
                // The indices follow the Add order in OnDragCreate: 0 is the ball, 1 the red stone
                // and 2 the blue stone.
                groupOtherTwinItems[0].Switch(true);
                groupOtherTwinItems[1].Switch(true);
                groupOtherTwinItems[2].Switch(false);
                // Sprite index 1 is used while a ball is inside and index 0 otherwise.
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
        // The audio path comes from the chart in SceneItemInfo, so that chart must be set before
        // Init runs.
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
    }

    public override void OnDragCreate()
    {
        base.OnDragCreate();
        // For example, with mScenePos (5,3): the ball goes at (5,4), the left cells are (4,3),
        // (3,3) and (2,3), and the right cells are (6,3) and (7,3).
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
        
        // All six cells must exist, but the cell directly to the left (mtem2) is not checked for
        // Free.
        if (mtem2 && mtem1 && mtem2_2 && mtem2_3 && mtem3 && mtem3_3 )
        {
            if (mtem1.status == MeshItemStatus.Free && mtem2_2.status == MeshItemStatus.Free && mtem2_3.status == MeshItemStatus.Free && mtem3.status == MeshItemStatus.Free && mtem3_3.status == MeshItemStatus.Free )
            {
                //按钮1
                GameObject ballPrefab = Resources.Load("1204") as GameObject;
                TwinItem ball = GameObject.Instantiate(ballPrefab).GetComponent<TwinItem>();
                ball.otherTwinItem = this;
                ball.number = number;
                ball.tipColor = tipColor;
                // Only tpos1, tpos2_2 and tpos3_3 receive items; tpos2, tpos2_3 and tpos3 are only
                // checked.
                ball.SetPos(tpos1);
                ball.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(ball.ID);
                UIEditController.Instance.editMesh.PutSceneItem(ball);
                groupOtherTwinItems.Add(ball);
                // Each spawned item's cell is stored under its metaKey as "x-y", for example "5-4"
                // for the ball.
                this.PutItemMeta(ball.metaKey, string.Empty + tpos1.x + "-" + tpos1.y);

                //按钮2
                GameObject redStonePrefab = Resources.Load("1205") as GameObject;
                TwinItem redStone = GameObject.Instantiate(redStonePrefab).GetComponent<TwinItem>();
                redStone.otherTwinItem = this;
                redStone.number = number;
                redStone.tipColor = tipColor;
                redStone. SetPos(tpos2_2);
                redStone.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(redStone.ID);
                this.groupOtherTwinItems.Add(redStone);
                UIEditController.Instance.editMesh.PutSceneItem(redStone);
                this.PutItemMeta(redStone.metaKey, string.Empty + tpos2_2.x + "-" + tpos2_2.y);

                //按钮3
                GameObject blueStonePrefab = Resources.Load("1206") as GameObject;
                TwinItem blueStone = GameObject.Instantiate(blueStonePrefab).GetComponent<TwinItem>();
                blueStone.otherTwinItem = this;
                blueStone.number = number;
                blueStone.tipColor = tipColor;
                blueStone. SetPos(tpos3_3);
                blueStone.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(blueStone.ID);
                UIEditController.Instance.editMesh.PutSceneItem(blueStone);
                this.groupOtherTwinItems.Add(blueStone);
                this.PutItemMeta(blueStone.metaKey, string.Empty + tpos3_3.x + "-" + tpos3_3.y);

            }
            else
            {
                // Error logs with different markers tell apart the occupied-cell case and the
                // missing-cell case before the socket removes itself.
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
