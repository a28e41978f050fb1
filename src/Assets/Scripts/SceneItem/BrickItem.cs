/*
 * Grid brick whose type, chosen by a parameter, makes it a plain solid block, a Hide block or a
 * Hide2 block. A Hide block greys out together with every connected same-ID Hide brick while the
 * player is on it. A Hide2 block is drawn half-transparent and turns solid only when entered
 * moving upward. Entering a Hide brick flood-fills through the four grid neighbours, gives every
 * brick it reaches one group number and records their cells in the static BrickHideGroup registry.
 * Leaving for a cell without the same ID restores every recorded brick and drops the group.
 * SetPos, DestroyItem and OnLeavelMesh pick the top or default sprite by whether a same-ID brick
 * sits directly above.
 */
using System.Collections.Generic;
using UnityEngine;
//砖块类
public class BrickItem : SceneItemBase
{
    public Sprite textrueDefault;
    public Sprite textrueTop;
    public SpriteRenderer m_spriteRender;
    /// <summary>
    /// Backing field for BrickItemType; assigning through the property also applies the matching
    /// layer, colour and hide state.
    /// </summary>
    private BrickItemType brickItemType;
    public BoxCollider2D boxCollider;
    public bool isHideState = false;
    /// <summary>
    /// Group number shared by all bricks reached in one flood fill; -1 until this brick is first
    /// entered, after which SearchNearHidenBrick keeps reusing it because it only requests a new ID
    /// while the value is -1.
    /// </summary>
    private int hideTag = -1;
    private ColliderEvent colliderEvent;

    private string spriteType = "0";
    private string spriteTypeTag = "spriteType";

    /// <summary>
    /// Holds this brick's own cell (the recursion always adds mScenePos of the entered brick),
    /// which CheckNearHideLegal uses to skip this brick when it shows up as a neighbour.
    /// </summary>
    private List<Vector2> cacheHidePos = new List<Vector2>();//当前隐藏物体 缓存过的坐标列表
    public BrickItemType BrickItemType
    {
        get
        {
            return brickItemType;
        }

        set
        {
            brickItemType = value;
            switch (value)
            {
                case BrickItemType.Basis:
                    // Basis bricks go on the "laser" layer, full white and not hidden.
                    gameObject.layer = LayerMask.NameToLayer("laser");
                    m_spriteRender.color = Color.white;
                    isHideState = false;
                    break;

                case BrickItemType.Hide:
                    gameObject.layer = LayerMask.NameToLayer("Default");
                    // brickItemType is already assigned above, so HideBrick's Hide check passes
                    // and the brick is greyed at once.
                    HideBrick();
                    break;
                case BrickItemType.Hide2://误导按钮
                    m_spriteRender.color = Color.white;
                    gameObject.layer = LayerMask.NameToLayer("Default");
                    // The white assignment above is overwritten; Hide2 ends at alpha 0.5.
                    m_spriteRender.color = new Color(1f, 1f, 1f, 0.5f);
                    break;
            }
        }
    }


    // Use this for initialization
    void Start()
    {
        colliderEvent = GetComponent<ColliderEvent>();
        colliderEvent.onTriggerEnterEvent = PlayerEnter;
        colliderEvent.onTriggerExitEvent = PlayerExit;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Edit-mode look: Hide bricks are shown grey (HideBrick ignores other types), and Hide2 bricks
    /// are visible, half-transparent triggers.
    /// </summary>
    public override void HoldOn()
    {
        base.HoldOn();
        m_spriteRender.color = Color.white;
        HideBrick();
        if (BrickItemType == BrickItemType.Hide2)
        {
            boxCollider.isTrigger = true;
            m_spriteRender.enabled = true;
            m_spriteRender.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }

    /// <summary>
    /// Play-mode setup: ActiveBrick resets a Hide brick to white; Hide and Hide2 become triggers,
    /// Hide2 is also made invisible and moved to the Default layer, and any other type gets a solid
    /// collider.
    /// </summary>
    public override void HoldOff()
    {
        base.HoldOff();
        ActiveBrick();
        if (BrickItemType == BrickItemType.Hide)
        {
            boxCollider.isTrigger = true;
        }
        else if (BrickItemType == BrickItemType.Hide2)
        {
            boxCollider.isTrigger = true;
            m_spriteRender.enabled = false;
            m_spriteRender.color = Color.white;
            gameObject.layer = LayerMask.NameToLayer("Default");
        }
        else
        {
            boxCollider.isTrigger = false;
        }
    }

    /// <summary>
    /// 玩家走到物块身上
    /// </summary>
    /// <param name="player"></param>
    private void PlayerEnter(GameObject player)
    {

        if (BrickItemType == BrickItemType.Hide)
        {
            // Flood fill runs before this brick is greyed, so during the recursion isHideState is
            // still false and the search keeps spreading.
            SearchNearHidenBrick(mScenePos);
            HideBrick();
        }

        if (BrickItemType == BrickItemType.Hide2)//误导按钮
        {
            // Velocity of the currently active player's controller decides whether a Hide2 brick
            // blocks.
            Vector2 velocity = CharacterManager.Instance.currentPlayer.mHContoller.Velocity;

            // Signed comparison: (1, 3) makes the brick solid, visible and on the laser layer, and
            // so does (-5, 1); (3, 1) or any downward motion leaves it a trigger to pass through.
            if (velocity.y>0 && velocity.y>velocity.x)
            {
                boxCollider.isTrigger = false;
                m_spriteRender.enabled = true;
                gameObject.layer = LayerMask.NameToLayer("laser");
            }
            else
            {
                boxCollider.isTrigger = true;
            }
        } 
    }

    /// <summary>
    /// 玩家离开
    /// </summary>
    /// <param name="gameObject"></param>
    private void PlayerExit(GameObject gameObject)
    {
        if (BrickItemType == BrickItemType.Hide)
        {
            // Rounds the character's position to a grid cell, e.g. (2.6, 0.4) becomes (3, 0), to
            // find the item it is now over.
            var vector2 = (Vector2)CameraController.Instacne.character.transform.position;
            SceneItemBase item = EditMesh.Instance.GetSceneItemOne( new Vector2(Mathf.Round(vector2.x), Mathf.Round(vector2.y)));

            // Stepping onto another brick with the same ID keeps the whole group grey; only
            // leaving for an empty cell or a different item restores it.
            if (item==null||item.ID!=ID)
            {
                // GetGroup hands back the stored list itself, so it must be read before
                // RemoveGroup discards the entry.
                List<Vector2> list = BrickHideGroup.GetGroup(hideTag);
                Debug.Log("进入" + item + " " + list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    (EditMesh.Instance.GetSceneItemOne(list[i]) as BrickItem).ActiveBrick();
                }
                BrickHideGroup.RemoveGroup(hideTag);
            }
        }
        if (brickItemType == BrickItemType.Hide2)
        {
            boxCollider.isTrigger = true;
        }
    }

    /// <summary>
    /// 搜索相连的隐藏物体
    /// </summary>
    /// <param name="position"></param>
    private void SearchNearHidenBrick(Vector2 position)
    {
        // Example: three same-ID Hide bricks at (0,0), (1,0), (2,0); entering (0,0) takes a new
        // ID, records (0,0), greys (1,0) and recurses there, which greys (2,0) and recurses again;
        // (1,0) is then already hidden, so the fill stops with three cells in the group.
        if (hideTag == -1)
            hideTag = BrickHideGroup.GetGroupID();

        BrickHideGroup.PutGroup(hideTag, position);
        //缓存坐标列表
        List<SceneItemBase> cacheNear = new List<SceneItemBase>();

        cacheHidePos.Add(mScenePos);
        // An already hidden entered brick only adds its cell to the group without spreading
        // further.
        if (isHideState)
        {
     
        }else
        {
            //此时还没有被隐藏
            //搜索相邻格子
            SceneItemBase cache1 = EditMesh.Instance.GetSceneItemOne(position + Vector2.up);
            SceneItemBase cache2 = EditMesh.Instance.GetSceneItemOne(position + Vector2.right);
            SceneItemBase cache3 = EditMesh.Instance.GetSceneItemOne(position + Vector2.down);
            SceneItemBase cache4 = EditMesh.Instance.GetSceneItemOne(position + Vector2.left);

            cacheNear.Add(cache1);
            cacheNear.Add(cache2);
            cacheNear.Add(cache3);
            cacheNear.Add(cache4);

            // Each returned neighbour was greyed inside CheckNearHideLegal, so it can never be
            // returned again and the recursion ends.
            var cachledNear = CheckNearHideLegal(cacheNear);
            for (int i = 0; i < cachledNear.Count; i++)
            {
                SearchNearHidenBrick(cachledNear[i].mScenePos);         
            }
        }     
    }

    /// <summary>
    /// Keeps neighbours that are non-null, not this brick's own cell and of the same ID; each such
    /// brick receives this hideTag, but only visible Hide bricks are greyed and returned.
    /// </summary>
    private List<SceneItemBase> CheckNearHideLegal(List<SceneItemBase> cacheNear)
    {

        List<SceneItemBase> cache = new List<SceneItemBase>();
        for (int i = 0; i < cacheNear.Count; i++)
        {
            if (cacheNear[i] != null && (!cacheHidePos.Contains(cacheNear[i].mScenePos)) && cacheNear[i].ID == ID)
            {
                BrickItem brickItem = cacheNear[i] as BrickItem;
                brickItem.hideTag = hideTag;
                if (brickItem.BrickItemType == BrickItemType.Hide && !brickItem.isHideState)
                {
                    brickItem.HideBrick();
                    cache.Add(brickItem);           
                }
            }
        }
        return cache;
    }


    /// <summary>
    /// Only Hide bricks change; other types ignore the call.
    /// </summary>
    private void HideBrick()
    {
        if (BrickItemType == BrickItemType.Hide)
        {
            Debug.Log("======");
            // Dark grey tint (104 of 255 per channel) marks a hidden brick.
            m_spriteRender.color = new Color(104f / 255, 104f / 255, 104f / 255);
            isHideState = true;
        }
    }

    /// <summary>
    /// Only Hide bricks are restored to white; other types ignore the call.
    /// </summary>
    private void ActiveBrick()
    {
        if (BrickItemType == BrickItemType.Hide)
        {        
            m_spriteRender.color = Color.white;
            isHideState = false;
        }
    } 

    protected  override void UpdateParameter(List<MetaValue> values)
    {
        base.UpdateParameter(values);
        MetaValue metaValue = values.Find(meta => meta.tag == "toggle_bricktype");
        if (metaValue != null)
        {
            // toggle_bricktype "1" gives Basis, "2" gives Hide, and any other value gives Hide2.
            BrickItemType = metaValue.value == "1" ? BrickItemType.Basis : metaValue.value == "2" ? BrickItemType.Hide : BrickItemType.Hide2;
        }
    }

    /// <summary>
    /// OnLeavelMesh resets the brick under the old cell before the move; afterwards this brick is a
    /// default sprite when a same-ID brick is above, else a top sprite, and a same-ID brick below
    /// becomes default because it is now covered.
    /// </summary>
    public override void SetPos(Vector2 pos,bool isreset = false)
    {
        OnLeavelMesh(mScenePos);
        base.SetPos(pos ,isreset);

        SceneItemBase upItem = EditMesh.Instance.GetSceneItemOne(pos + Vector2.up);
        SceneItemBase downItem = EditMesh.Instance.GetSceneItemOne(pos + Vector2.down);
        if (upItem != null && upItem.ID == ID)
        {
            m_spriteRender.sprite = textrueDefault;
        }
        else
        {
            m_spriteRender.sprite = textrueTop;
        }
        if (downItem != null && downItem.ID == ID)
        {
            (downItem as BrickItem).m_spriteRender.sprite = textrueDefault;
        }
    }

    /// <summary>
    /// Same sprite bookkeeping as the overload with isreset.
    /// </summary>
    public override void SetPos(Vector2 pos)
    {
        OnLeavelMesh(mScenePos);
        base.SetPos(pos);

        SceneItemBase upItem = EditMesh.Instance.GetSceneItemOne(pos + Vector2.up);
        SceneItemBase downItem = EditMesh.Instance.GetSceneItemOne(pos + Vector2.down);
        if (upItem != null && upItem.ID == ID)
        {
            m_spriteRender.sprite = textrueDefault;
        }
        else
        {
            m_spriteRender.sprite = textrueTop;
        }
        if (downItem != null && downItem.ID == ID)
        {
            (downItem as BrickItem).m_spriteRender.sprite = textrueDefault;
        }
    }

    private Sprite GetSpriteById(string spriteType)
    {
        // "1" selects the default sprite and anything else the top sprite; callers pass "0" to
        // show a brick as uncovered.
        return spriteType == "1" ? textrueDefault : textrueTop;
    }
    private void SetSpriteById(string Type)
    {
        m_spriteRender.sprite = GetSpriteById(Type);
    }

    public override void DestroyItem()
    {
        base.DestroyItem();
        // After removal the same-ID brick below is no longer covered, so it gets the top sprite.
        SceneItemBase downItem = EditMesh.Instance.GetSceneItemOne(mScenePos + Vector2.down);
        if (downItem != null && downItem.ID == ID)
        {
            (downItem as BrickItem).SetSpriteById("0");
        }
    } 

    private void OnLeavelMesh(Vector2 lastPos)
    {
        SceneItemBase downItem = EditMesh.Instance.GetSceneItemOne(lastPos + Vector2.down);
        // The reset of the brick below the old cell is skipped while SceneEditController.status is
        // Edit.
        if(downItem != null && SceneEditController.status != EditStatus.Edit)
        {
            if(downItem.ID == ID)
            {
                (downItem as BrickItem).SetSpriteById("0");
            }
        }
    }
}

/// <summary>
/// Static registry mapping group IDs to distinct cell positions, shared by every brick in the
/// scene.
/// </summary>
public class BrickHideGroup
{
    public static int GetGroupID()
    {
        // Prefix increment, so the first ID is 1 and never collides with the -1 "no group" value.
        return ++groupID;
    }
    private static int groupID = 0;

    private static Dictionary<int, List<Vector2>> groups = new Dictionary<int, List<Vector2>>();
    private static List<int> groupTag = new List<int>();


    /// <summary>
    /// Creates the list on first use; a position already in the group is not added twice.
    /// </summary>
    public static void PutGroup(int id,Vector2 vector)
    {
        if (!groups.ContainsKey(id))
        {
            groups.Add(id, new List<Vector2>());
        }
        if (!groups[id].Contains(vector))
        {
            groups[id].Add(vector);
        }
    }

    /// <summary>
    /// An unknown ID yields a new empty list, so callers can loop without a null check.
    /// </summary>
    public static List<Vector2> GetGroup(int id)
    {
        List<Vector2> cache = new List<Vector2>();
        if (groups.ContainsKey(id))
        {
            cache = groups[id];
        }
        return cache;
    }

    public static void RemoveGroup(int id)
    {
        // Removing an absent ID does nothing.
        if (groups.ContainsKey(id))
        {
            groups.Remove(id);
        }
    }
  
}
