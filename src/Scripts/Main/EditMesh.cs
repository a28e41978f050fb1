/*
 * Builds and edits a tile-grid level as a Unity component. The grid is made of chunks of x by y
 * MeshItem cells, each grown from enlarge buttons on its open sides, with wall pieces fencing the
 * outside of the grid. Placed SceneItemBase objects are kept in a dictionary keyed by their anchor
 * cell as "x-y", and each cell they cover is marked occupied and tagged with that key so a cell
 * leads back to its item. Start runs Init, which creates the origin chunk and then, by GameCenter
 * status, starts a new map, reads a saved one through ChartManager, or loads the map GameCenter
 * holds for play with the grid hidden. ReadMap rebuilds chunks from saved chunk origins before
 * placing items, and SaveMap gathers chunk origins, item data and level settings into an
 * EditSceneInfo for local storage or network upload.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System;
using System.Linq;
using GameDataEditor;
using System.Collections.Generic;

/// <summary>
/// Scene singleton exposed through Instance. The chunk width x and height y are used as integer
/// divisors throughout, so both must be nonzero before any chunk is built or any cell is looked up.
/// </summary>
public class EditMesh : MonoBehaviour
{
    /// <summary>
    /// Small holder that collects SpriteButtons in its Deleted list through AddDeletedButton.
    /// CreateProcess returns a new, empty instance.
    /// </summary>
    private class Process
    {
        public List<SpriteButton> Deleted = new List<SpriteButton>();

        public void AddDeletedButton(SpriteButton sb)
        {
            Deleted.Add(sb);
        }

        public static Process CreateProcess()
        {
            return new Process();
        }
    }

    /// <summary>
    /// Prefab instantiated once per grid cell in addMesh; it must carry a MeshItem component,
    /// because GetComponent&lt;MeshItem&gt;() is used on each copy without a null check.
    /// </summary>
    public GameObject meshBase;

    /// <summary>
    /// Parent of every chunk container and every enlarge button. It is deactivated in the play
    /// statuses, which hides the whole grid at once.
    /// </summary>
    public GameObject meshRoot;

    /// <summary>
    /// Restrict limits growth to a band of screenSclae chunks per axis; Free allows growth in any
    /// direction until screenSclae squared chunks exist, after which every enlarge button is
    /// hidden.
    /// </summary>
    public EditEnlargeType enlargeType;

    /// <summary>
    /// Assigned in Awake, so other components can use it from their Start onward.
    /// </summary>
    public static EditMesh Instance = null;

    /// <summary>
    /// Identifier of the locally edited level. It comes from ChartManager.selectEditMap, or from a
    /// fresh GUID when that is empty, and it is the save key passed to ChartManager.SaveScene.
    /// </summary>
    private string mapUUID = string.Empty;

    /// <summary>
    /// Chunk width in cells. Chunk origins are multiples of it, and horizontal chunk indices are
    /// origin.x / x.
    /// </summary>
    public int x;

    /// <summary>
    /// Chunk height in cells. It plays the same role as x for the vertical axis.
    /// </summary>
    public int y;

    /// <summary>
    /// Largest number of chunks per axis in Restrict mode; the span of chunk indices may reach
    /// screenSclae - 1. With 3, chunk indices 0, 1 and 2 fill the band. In Free mode the cap is
    /// screenSclae * screenSclae chunks in total.
    /// </summary>
    public int screenSclae = 3;

    public Position2 currentSize;

    /// <summary>
    /// Told when an item is destroyed through RemoveSceneItem(SceneItemBase), and when ReadMap
    /// creates an item in an edit status. It may be null.
    /// </summary>
    private IEditMeshItemListener eidtMeshItemListener;

    private List<SceneItemBase> currentSceneItems = new List<SceneItemBase>();

    /// <summary>
    /// Placed items keyed by their anchor cell, as mScenePos.x + "-" + mScenePos.y. There is one
    /// entry per anchor cell; child cells are tracked only through MeshItem.sceneItemKey.
    /// </summary>
    private Dictionary<string, SceneItemBase> currentSceneInfo = new Dictionary<string, SceneItemBase>();

    /// <summary>
    /// Set true only when Init reads an existing local map in edit status.
    /// </summary>
    public bool isInitSet = false;

    /// <summary>
    /// Dirty flag read through IsNeedTOSave. Writes go through ChangeNeedSaveStatus, which also
    /// clears isPassLevel.
    /// </summary>
    private bool isNeedTOSave = false;

    /// <summary>
    /// Passed to ChartManager.SaveScene on a local save. Set by CurrentEditLevelPass and cleared by
    /// every ChangeNeedSaveStatus call.
    /// </summary>
    private bool isPassLevel = false;

    /// <summary>
    /// Receivers of cell mouse events, called in registration order. The same listener added twice
    /// receives every event twice.
    /// </summary>
    private List<IMeshItemListener> meshListener = new List<IMeshItemListener>();

    /// <summary>
    /// Grid cells per chunk. The key is the chunk origin's x and y joined with no separator, so
    /// origin (10, 0) becomes "100". Each value is indexed [column][row], that is [cellX -
    /// originX][cellY - originY].
    /// </summary>
    private Dictionary<string, List<List<MeshItem>>> currentMeshs = new Dictionary<string, List<List<MeshItem>>>();

    /// <summary>
    /// Chunk origins in the order they were added. They are saved as the map's meshInfo and scanned
    /// for the index ranges that limit growth.
    /// </summary>
    private List<Position2> meshTags = new List<Position2>();

    /// <summary>
    /// Level settings as tagged MetaValues (roles, theme, level name, and one more numeric tag).
    /// SaveMap writes defaults when this is null.
    /// </summary>
    public List<MetaValue> m_setInfo;

    /// <summary>
    /// The map last loaded by ReadMap.
    /// </summary>
    public EditSceneInfo m_editSceneInfo;

    Queue<Process> buttonProcess = new Queue<Process>();

    /// <summary>
    /// Enlarge buttons per chunk key and side. A side appears at most once, because Dictionary.Add
    /// throws on a duplicate direction.
    /// </summary>
    Dictionary<string, Dictionary<DirectionType, SpriteButton>> buttonDirections = new Dictionary<string, Dictionary<DirectionType, SpriteButton>>();

    /// <summary>
    /// Looked up by EnlargeMesh when no button is passed, using the chunk origin's x and y joined
    /// with no separator as the key.
    /// </summary>
    public Dictionary<string, SpriteButton> allSpriteButtons = new Dictionary<string, SpriteButton>();


    FileIO fIO;

    /// <summary>
    /// Largest wall coordinates seen so far. Because it starts at zero and only grows, the bounds
    /// always include the origin and never shrink when chunks are removed.
    /// </summary>
    public Vector2 borderMax = Vector2.zero;

    /// <summary>
    /// Smallest wall coordinates seen so far. It is the counterpart of borderMax, starts at zero
    /// and only decreases.
    /// </summary>
    public Vector2 borederMin = Vector2.zero;

    /// <summary>
    /// Level name used in default settings. Awake builds it from the player's username.
    /// </summary>
    public string defaultName = string.Empty;

    /// <summary>
    /// Wall pieces currently standing around the grid. InitBorderWall destroys pieces that end up
    /// on a grid cell and removes them from this list.
    /// </summary>
    public List<SceneItemBase> borderWallMap = new List<SceneItemBase>();

    /// <summary>
    /// Runs before Start, so Instance and defaultName are ready when Init builds default settings.
    /// </summary>
    void Awake()
    {
        Instance = this;
        // An empty username gives a fixed placeholder name; otherwise the name is the username
        // with a suffix appended.
        defaultName = UserInfoManager.userinfo.username == string.Empty ? "未命名" : UserInfoManager.userinfo.username + "的关卡";
    }

    /// <summary>
    /// Creates the origin chunk at (0, 0) with its walls. ReadMap relies on this chunk being the
    /// first entry of meshTags, so that a saved map starting at (0, 0) does not build it twice.
    /// </summary>
    public void InitMesh()
    {
        // Only the chunk table is cleared here; meshTags, buttonDirections and the walls keep
        // whatever they already hold.
        currentMeshs.Clear();

        addMesh(new Position2(0, 0));
        InitBorderWall(new Position2(0, 0));
        InitStartPoint();
    }

    public void SetEditMeshItemListener(IEditMeshItemListener listener)
    {
        eidtMeshItemListener = listener;
    }

    void InitStartPoint()
    {
    }

    /// <summary>
    /// Registers a chunk's button for one side and stamps that side on the button, which
    /// EnlargeMesh later reads to work out the opposite side.
    /// </summary>
    void AddButtonDirection(string mesh, DirectionType direction, SpriteButton sbutton)
    {
        if (!buttonDirections.ContainsKey(mesh))
        {
            buttonDirections.Add(mesh, new Dictionary<DirectionType, SpriteButton>());
        }
        sbutton.direction = direction;
        // Throws if the chunk already has a button on this side.
        buttonDirections[mesh].Add(direction, sbutton);
    }

    /// <summary>
    /// After a chunk is added, hides the button on each existing neighbour that faces the new
    /// chunk. For a new chunk at (x, 0), the neighbour at (2x, 0) hides its Left button and the one
    /// at (0, 0) hides its Right button. The indexers expect every such neighbour to have a
    /// registered button on that side.
    /// </summary>
    void CheckMeshNearSpriteButtonActive(Position2 mesh)
    {
        // The neighbour one chunk to the right; its Left side faces the new chunk.
        if (currentMeshs.ContainsKey((mesh.x + x) + string.Empty + mesh.y))
        {
            buttonDirections[(mesh.x + x) + string.Empty + mesh.y][DirectionType.Left].Hide();
        }
        if (currentMeshs.ContainsKey((mesh.x - x) + string.Empty + mesh.y))
        {
            buttonDirections[(mesh.x - x) + string.Empty + mesh.y][DirectionType.Right].Hide();
        }
        if (currentMeshs.ContainsKey(mesh.x + string.Empty + (mesh.y + y)))
        {
            buttonDirections[mesh.x + string.Empty + (mesh.y + y)][DirectionType.Down].Hide();
        }
        if (currentMeshs.ContainsKey(mesh.x + string.Empty + (mesh.y - y)))
        {
            buttonDirections[mesh.x + string.Empty + (mesh.y - y)][DirectionType.Up].Hide();
        }
    }

    /// <summary>
    /// Called by EnlargeMesh with the new chunk's origin and the side opposite the one it grew
    /// toward. In Restrict mode, once the band on that axis is full, it hides the buttons on the
    /// far edge that would grow past the band. In Free mode it hides every button once the chunk
    /// cap is reached.
    /// </summary>
    void HideButtonDirection(Position2 pos, DirectionType direction)
    {
        switch (enlargeType)
        {
            // Example: screenSclae 3 and y 10, growing up to a chunk at y = 20 with direction
            // Down. The vertical index span is 2 - 0 = 2, which is at least 2, so chunks at y = 20
            // - 10 * 2 = 0 hide their Down buttons.
            case EditEnlargeType.Restrict:
                switch (direction)
                {
                    case DirectionType.Up:
                        var verticalRange = GetMeshVerticalRange();
                        int verticalScale = verticalRange.y - verticalRange.x;
                        if (verticalScale >= screenSclae - 1)
                        {
                            // Chunks at exactly screenSclae - 1 chunks above the new one form the
                            // far edge for downward growth. Chunks without a button on this side
                            // are skipped by the ContainsKey check.
                            var upEdgeMeshes = meshTags.FindAll(position => position.y == pos.y + y * (screenSclae - 1));
                            for (int i = 0; i < upEdgeMeshes.Count; i++)
                            {
                                var pool = buttonDirections[upEdgeMeshes[i].x + string.Empty + upEdgeMeshes[i].y];
                                if (pool.ContainsKey(direction))
                                {
                                    pool[direction].Hide();
                                }
                            }
                        }
                        break;
                    case DirectionType.Down:
                        var verticalRangeDown = GetMeshVerticalRange();
                        int verticalScaleDown = verticalRangeDown.y - verticalRangeDown.x;
                        if (verticalScaleDown >= screenSclae - 1)
                        {
                            // Mirror of the Up case: the far edge lies screenSclae - 1 chunks
                            // below the new chunk.
                            var downEdgeMeshes = meshTags.FindAll(position => position.y == pos.y - y * (screenSclae - 1));
                            for (int i = 0; i < downEdgeMeshes.Count; i++)
                            {
                                var pool = buttonDirections[downEdgeMeshes[i].x + string.Empty + downEdgeMeshes[i].y];
                                if (pool.ContainsKey(direction))
                                {
                                    pool[direction].Hide();
                                }
                            }
                        }
                        break;
                    case DirectionType.Left:
                        var levelRange = GetMeshHorizonRange();
                        int levelScale = levelRange.y - levelRange.x;
                        if (levelScale >= screenSclae - 1)
                        {
                            // The far edge lies screenSclae - 1 chunks to the left of the new
                            // chunk. The Right case below mirrors this.
                            var leftEdgeMeshes = meshTags.FindAll(position => position.x == pos.x - x * (screenSclae - 1));
                            for (int i = 0; i < leftEdgeMeshes.Count; i++)
                            {
                                var pool = buttonDirections[leftEdgeMeshes[i].x + string.Empty + leftEdgeMeshes[i].y];
                                if (pool.ContainsKey(direction))
                                {
                                    pool[direction].Hide();
                                }
                            }
                        }
                        break;
                    case DirectionType.Right:
                        var levelRangeRight = GetMeshHorizonRange();
                        int levelScaleRight = levelRangeRight.y - levelRangeRight.x;
                        if (levelScaleRight >= screenSclae - 1)
                        {
                            var rightEdgeMeshes = meshTags.FindAll(position => position.x == pos.x + x * (screenSclae - 1));
                            for (int i = 0; i < rightEdgeMeshes.Count; i++)
                            {
                                var pool = buttonDirections[rightEdgeMeshes[i].x + string.Empty + rightEdgeMeshes[i].y];
                                if (pool.ContainsKey(direction))
                                {
                                    pool[direction].Hide();
                                }
                            }
                        }
                        break;
                }
                break;
            case EditEnlargeType.Free:
                // Counts chunks, not index span. With screenSclae 3, adding the ninth chunk hides
                // every registered button in every chunk.
                if (this.meshTags.Count >= screenSclae * screenSclae)
                {
                    foreach (var pos_key in buttonDirections.Keys)
                    {
                        foreach (var di_key in buttonDirections[pos_key].Keys)
                        {
                            buttonDirections[pos_key][di_key].Hide();
                        }
                    }
                }
                break;
        }

    }

    public void AddSceneItem(SceneItemBase sceneItem)
    {
        this.currentSceneItems.Add(sceneItem);
    }

    /// <summary>
    /// Scans all placed items for a matching ID, so the cost grows with the number of items.
    /// </summary>
    public bool HasItemByID(string id)
    {
        var isHas = true;
        var item = this.currentSceneInfo.Values.ToList().Find(sceneItem => sceneItem.ID == id);
        if (item == null)
        {
            isHas = false;
        }
        return isHas;
    }

	public bool HasItemByType(SceneItemType type)
	{
		var isHas = true;
		var item = this.currentSceneInfo.Values.ToList().Find(sceneItem => sceneItem.itemtype == type);
		if (item == null)
		{
			isHas = false;
		}
		return isHas;
	}

    /// <summary>
    /// Reports whether the item limit for an ID is already reached. A maxCount of 0 means no limit
    /// and always gives false. With maxCount 2 and two items of that ID placed, it returns true.
    /// </summary>
    public bool HasItemMuitlByID(string id,int maxCount)
    {
        var isHas = false;
        var items = this.currentSceneInfo.Values.ToList().FindAll(sceneItem => sceneItem.ID == id);
        if (maxCount != 0 && items != null && items.Count >= maxCount)
        {
            isHas = true;
        }
        return isHas;
    }

    /// <summary>
    /// Stores the item under its anchor cell, then tags every covered cell with that key and marks
    /// those cells occupied. An item already stored at the same anchor is dropped from the table
    /// without being destroyed.
    /// </summary>
    public void PutSceneItem(SceneItemBase sceneItem)
    {
        var key = string.Empty + sceneItem.mScenePos.x + "-" + sceneItem.mScenePos.y;
        if (this.currentSceneInfo.ContainsKey(key))
        {
            this.currentSceneInfo.Remove(key);
        }
        this.currentSceneInfo.Add(key, sceneItem);

        // Tagging must cover child cells too, so that a click on any covered cell resolves to this
        // item's key.
        SetMeshItemKey(sceneItem);
        this.ResetMeshItem(sceneItem, MeshItemStatus.Occupy);
    }

    /// <summary>
    /// Removes by anchor key: frees the cells and destroys the object. The cells keep their
    /// sceneItemKey and the edit listener is not told; compare the overload that takes the item.
    /// </summary>
    public void RemoveSceneItem(string key)
    {
        if (this.currentSceneInfo.ContainsKey(key))
        {
            var sceneItem = this.currentSceneInfo[key];
            this.ResetMeshItem(sceneItem, MeshItemStatus.Free);

            Destroy(sceneItem.gameObject);
            this.currentSceneInfo.Remove(key);
        }
    }

    /// <summary>
    /// Frees the item's cells, drops it from the table and tells the edit listener before
    /// destroying the object, so the listener still sees a live item.
    /// </summary>
    public void RemoveSceneItem(SceneItemBase item)
    {
        this.ResetMeshItem(item, MeshItemStatus.Free);
        this.currentSceneInfo.Remove(string.Empty + item.mScenePos.x + "-" + item.mScenePos.y);
        if (eidtMeshItemListener != null)
        {
            eidtMeshItemListener.OnItemDestroy(item);
        }
        Destroy(item.gameObject);
        item = null;
    }


    /// <summary>
    /// Removes a whole chunk. Its cells share one container, the parent of cell [0][0], so
    /// destroying that container destroys all of them. The chunk's buttons are parented to
    /// meshRoot, so here only their registry entry is dropped.
    /// </summary>
    public void RemoveMesh(string key)
    {
        if (currentMeshs.ContainsKey(key))
        {
            Destroy(currentMeshs[key][0][0].transform.parent.gameObject);
            currentMeshs.Remove(key);
            // meshTags holds Position2 values, so they are matched by rebuilding the same joined
            // key.
            meshTags.RemoveAll(position => position.x + string.Empty + position.y == key);
            buttonDirections.Remove(key);
        }
    }

    /// <summary>
    /// Picks an item up off the grid without destroying it: removes it from the table, frees and
    /// untags its cells, and returns it. Returns null when nothing is anchored at key. The caller
    /// must put the item back with PutSceneItem or destroy it.
    /// </summary>
    public SceneItemBase GetSceneItem(string key,bool isSelectItem = false)
    {
        SceneItemBase sceneItem = null;
        if (currentSceneInfo.ContainsKey(key))
        {
            sceneItem = currentSceneInfo[key];
            currentSceneInfo.Remove(key);
            // When the item is being selected, the cell colours are left alone so selection
            // highlighting stays visible.
            ResetMeshItem(sceneItem, MeshItemStatus.Free, !isSelectItem);
            
            SetMeshItemKey(sceneItem, true);
        }
        return sceneItem;
    }

    public SceneItemBase GetSceneItemOne(string key)
    {
        SceneItemBase sceneItem = null;
        if (currentSceneInfo.ContainsKey(key))
        {
            sceneItem = currentSceneInfo[key];
        }
        return sceneItem;
    }

    /// <summary>
    /// Builds the key from the float components the same way PutSceneItem does from mScenePos, so
    /// the same whole-number position yields the same key, for example (3, 4) gives "3-4".
    /// </summary>
    public SceneItemBase GetSceneItemOne(Vector2 index)
    {
        SceneItemBase sceneItem = null;
        var key = string.Empty + index.x + "-" + index.y;
        if (currentSceneInfo.ContainsKey(key))
        {
            sceneItem = currentSceneInfo[key];
        }
        return sceneItem;
    }

    public List<SceneItemBase> GetAllSceneItem()
    {
        return this.currentSceneInfo.Values.ToList();
    }

    public bool IsNeedTOSave
    {
        get
        {
            return isNeedTOSave;
        }
    }

    public string MapUUID
    {
        get
        {
            return mapUUID;
        }
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Runs once from Start. It needs GameCenter.Instance and ChartManager.selectEditMap to be set
    /// by the scene that loaded this one.
    /// </summary>
    public void Init()
    {
        fIO = new FileIO(Application.streamingAssetsPath);
        InitMesh();
        mapUUID = ChartManager.selectEditMap;
        // Network editing loads the level data GameCenter already holds instead of reading a local
        // save.
        if (GameCenter.Instance.GameStatus == GameStatus.EditNet)
        {
            ReadMap(string.Empty, GameCenter.Instance.mEditSceneInfo);
        }
        else if (GameCenter.Instance.GameStatus == GameStatus.Edit)
        {
            //如果没有选择关卡
            if (mapUUID == string.Empty)
            {
                // A new level gets a fresh GUID, stored back in ChartManager.selectEditMap so
                // later saves reuse it, plus default settings.
                mapUUID = System.Guid.NewGuid().ToString();
                ChartManager.selectEditMap = mapUUID;
                InitMapSet();
            }
            else
            {
                // An existing local level is read from ChartManager by its identifier.
                isInitSet = true;
                ReadMap(mapUUID);
            }
        }
        else if (GameCenter.Instance.GameStatus == GameStatus.Gaming || GameCenter.Instance.GameStatus == GameStatus.Story || GameCenter.Instance.GameStatus == GameStatus.Challenge)
        {
            // Play statuses load the held map, start the game UI, hide the grid and buttons, and
            // force InitGame into Gaming.
            ReadMap(string.Empty, GameCenter.Instance.mEditSceneInfo);
            InitGame.Instance.InitUI();
            // Deactivating meshRoot hides every chunk and enlarge button but leaves the placed
            // items active.
            meshRoot.SetActive(false);
            InitGame.status = GameStatus.Gaming;
        }
        else if (GameCenter.Instance.GameStatus == GameStatus.Test)
        {
            ReadMap(string.Empty, GameCenter.Instance.mEditSceneInfo);
            InitGame.Instance.InitUI();
            meshRoot.SetActive(false);
            InitGame.status = GameStatus.Gaming;
            Debug.Log("++++++++++++++++++++++++++++++++");
        }
    }
    void Update()
    {

    }

    /// <summary>
    /// 启动场景物理
    /// </summary>
    public void StartUpPhysics()
    {
        // Calls HoldOff on every placed item. Items loaded by ReadMap were put into HoldOn first.
        foreach (var key in this.currentSceneInfo.Keys)
        {
            this.currentSceneInfo[key].HoldOff();
        }
    }

    /// <summary>
    /// Calls HoldOn on every placed item, the inverse of StartUpPhysics.
    /// </summary>
    public void ShutDownPhysics()
    {
        foreach (var key in this.currentSceneInfo.Keys)
        {
            this.currentSceneInfo[key].HoldOn();
        }
    }

    /// <summary>
    /// Listeners accumulate; none is ever removed in this class.
    /// </summary>
    public void SetMeshItemListener(IMeshItemListener listener)
    {
        meshListener.Add(listener);
    }

    /// <summary>
    /// Subscribed to each cell in addMesh. The event reaches the listeners only while
    /// InputController reports a click; otherwise it is dropped. The three handlers below follow
    /// the same rule.
    /// </summary>
    void MouseEnterItem(MeshItem item)
    {
        if (!InputController.Instance.IsClick)
            return;
        if (meshListener != null)
        {
            for (int i = 0; i < meshListener.Count; i++)
            {
                meshListener[i].OnMouseEnter(item);
            }
        }
    }

    void MouseExitItem(MeshItem item)
    {
        if (!InputController.Instance.IsClick)
            return;
        if (meshListener != null)
        {
            for (int i = 0; i < meshListener.Count; i++)
            {
                meshListener[i].OnMouseExit(item);
            }
        }
    }

    void MousePressItem(MeshItem item)
    {
        if (!InputController.Instance.IsClick)
            return;
        if (meshListener != null)
        {
            for (int i = 0; i < meshListener.Count; i++)
            {
                meshListener[i].OnMouseDown(item);
            }
        }
    }

    void MousePressUpItem(MeshItem item)
    {
        if (!InputController.Instance.IsClick)
            return;
        if (meshListener != null)
        {
            for (int i = 0; i < meshListener.Count; i++)
            {
                meshListener[i].OnMouseUp(item);
            }
        }
    }

    /// <summary>
    /// Returns null for a position outside every chunk.
    /// </summary>
    public MeshItem GetMeshItemInPos(Vector2 pos)
    {
        return FindMeshItem(pos);
    }


    public void SetSetInfo(List<MetaValue> setInfo)
    {
        m_setInfo = setInfo;
    }

    public void SaveMap()
    {

        // Builds the save snapshot from the chunk origins in meshTags, every placed item's
        // GetSceneItemInfo, and the settings, which fall back to the same four defaults that
        // InitMapSet writes.
        var map = new EditSceneInfo();

        //保存场景数据

        map.meshInfo = meshTags;

        // Enumeration follows the dictionary, so item order in the save is not placement order.
        List<SceneItemInfo> si = new List<SceneItemInfo>();
        foreach (var key in this.currentSceneInfo.Keys)
        {
            var s_item = this.currentSceneInfo[key].GetSceneItemInfo();
            si.Add(s_item);
        }
        map.SceneInfo = si;

        // 地图基础信息
       if( m_setInfo == null)
        {
            map.setInfo = new List<MetaValue>();
            //角色
            var seta_r = new MetaValue();
            seta_r.tag = "set_Roles";
            seta_r.value = "[0,1,2]";
            map.setInfo.Add(seta_r);

            //缸数
            var seta_j = new MetaValue();
            seta_j.tag = "set_jiangchi";
            seta_j.value = "0";
            map.setInfo.Add(seta_j);

            //主体
            var seta_z = new MetaValue();
            seta_z.tag = "set_zhuti";
            seta_z.value = "0";
            map.setInfo.Add(seta_z);

            //关卡名称
            var seta_lName = new MetaValue();
            seta_lName.tag = "set_LevelName";
            seta_lName.value = defaultName;
            map.setInfo.Add(seta_lName);
        }
        else
        {
            map.setInfo = m_setInfo;
        }

        // Only EditNet and Edit save. Any other status builds the snapshot and discards it.
        if (GameCenter.Instance.GameStatus == GameStatus.EditNet)
        {
            /*保存至网络*/
            Debug.Log("保存中");
            // 保存网络关卡-首先截图
            UIEditController.Instance.CaptureCurrentScene((textureInfo) =>
            {
                map.PutMetaValue("capture", textureInfo);
                UITipsWindow.Instance.ShowDialog("保存会替换您之前的网络存档，您确定要保存吗？", () =>
                {
                    UITipsWindow.Instance.ShowDialog("正在保存中请稍后。。。", () =>
                    {
                    });
                    // The last callback returns the UpLoadLevle object built from the serialized
                    // snapshot.
                    BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("edit_level"), (bytes) =>
                    {
                        ChangeNeedSaveStatus(false);
                        UITipsWindow.Instance.ShowDialog("保存成功！", true);
                    }, (error) =>
                    {
                        UITipsWindow.Instance.ShowDialog(error, () =>
                        {
                            UITipsWindow.Instance.Shut();
                        });
                    }, () =>
                    {
                        UpLoadLevle ul = new UpLoadLevle();
                        MessageData md = new MessageData();
                        md.AddObject(map);
                        // The snapshot is serialized through MessageData into a byte list.
                        ul.mapbytes = md.ToDataBytes().ToList<byte>();
                        Debug.Log(ul.mapbytes.Count);
                        ul.LName = string.Empty;
                        // The level identifier for the upload is taken from the avatar field of
                        // the current network level item.
                        ul.LUUID = GameCenter.Instance.currentNetlevelItem.avatar;
                        ul.uid = UserInfoManager.userinfo.id;
                        ul.UserName = string.Empty;
                        ul.jackpot = 0;
                        return ul;
                    });
                }, () =>
                {
                    UITipsWindow.Instance.Shut();
                });
            });
        }
        else if (GameCenter.Instance.GameStatus == GameStatus.Edit)
        {
            Debug.Log("保存关卡至本地");
            //保存关卡至本地
            UIEditController.Instance.CaptureCurrentScene((textureInfo) =>
            {
                map.PutMetaValue("capture", textureInfo);
                StartCoroutine(HTimer.FrameNext(() =>
                {
                    // isPassLevel is read here, before ChangeNeedSaveStatus clears it on the next
                    // line.
                    ChartManager.Instance.SaveScene(mapUUID, map, isPassLevel);
                    ChangeNeedSaveStatus(false);
                }));
            });
        }
    }

    /// <summary>
    /// Replaces m_setInfo with the four default settings, taking the level name from defaultName.
    /// </summary>
    public void InitMapSet()
    {
        m_setInfo = new List<MetaValue>();
        var setC = new MetaValue();
        setC.tag = "set_Roles";
        setC.value = "[0,1,2]";
        m_setInfo.Add(setC);

        var setJ = new MetaValue();
        setJ.tag = "set_jiangchi";
        setJ.value = "0";
        m_setInfo.Add(setJ);


        var setZT = new MetaValue();
        setZT.tag = "set_zhuti";
        setZT.value = "0";
        m_setInfo.Add(setZT);


        var setLN = new MetaValue();
        setLN.tag = "set_LevelName";
        setLN.value = defaultName;
        m_setInfo.Add(setLN);
    }

    /// <summary>
    /// Does nothing while settings are null. Otherwise a "set_LevelName" entry must exist, because
    /// Find returns null and the assignment would throw.
    /// </summary>
    public void ChangeLevelName(string levelName)
    {
        if (m_setInfo != null)
        {
            m_setInfo.Find(meta => meta.tag == "set_LevelName").value = levelName;
        }
    }

    /// <summary>
    /// Loads a map from mapInfo, or from the local save named saveName when mapInfo is null. It
    /// clears current items, applies the theme, grows the grid to the saved chunks, places and
    /// initialises items, then numbers related items.
    /// </summary>
    public void ReadMap(string saveName,EditSceneInfo mapInfo = null)
    {
        EditSceneInfo map = null;

        // A passed map takes precedence; saveName is ignored then, which is why callers pass an
        // empty string.
        if (mapInfo != null)
        {
            map = mapInfo;
        }
        else
        {
            map = ChartManager.Instance.ReadScene(saveName);
        }


        m_editSceneInfo = map;
        m_setInfo = map.setInfo;

        // Items are cleared but chunks are not; the chunk loop below only adds.
        ClearScene();

        Debug.Log(" ++  " + map.setInfo);

        //初始化场景基础数据

        MetaValue zhutiInte = m_setInfo.Find(meta => meta.tag == "set_zhuti");
        // A missing theme entry means theme 0. A present entry must parse as an integer, or
        // int.Parse throws.
        var zt = zhutiInte == null ? 0 : int.Parse(m_setInfo.Find(meta => meta.tag == "set_zhuti").value);

        //设置关卡主题，关卡背景和场景上的地图贴片是绑定的
        BackGroundEffect.instance.ChangeBackground(zt);

        List<Position2> meshs = map.meshInfo;
        // Each saved origin is compared with the existing origin at the same index. A save whose
        // list starts with (0, 0) skips the chunk InitMesh already built.
        for (int i = 0; i < meshs.Count; i++)
        {
            if (this.meshTags.Count > i && this.meshTags[i].Equles(meshs[i]))
            {
                continue;
            }
            else
            {
                // No button is passed, so EnlargeMesh takes it from allSpriteButtons and needs an
                // entry for this origin's key.
                this.EnlargeMesh(meshs[i]);
            }
        }
        
        for (int i = 0; i < map.SceneInfo.Count; i++)
        {
            var id = map.SceneInfo[i].id;
            // Entries with these IDs, or with an empty ID, are not instantiated.
            if (id == "endpoint" || id == "Point" || id == string.Empty)
            {
                continue;
            }
            else
            {
                // The asset loaded under the item ID is a template; only the instantiated copy is
                // placed.
                var go = AssetManager.Instance.LoadGameObject(id);
                go = Instantiate(go);
                SceneItemBase sib = go.GetComponent<SceneItemBase>();
                // Each item is put into HoldOn before it is configured and placed.
                sib.HoldOn();
                sib.InitSceneItemInfo(map.SceneInfo[i]);
                sib.SceneItemInfo = ChartManager.Instance.FindSceneItemChart(id);
                this.PutSceneItem(sib);
                sib.OnCreate();
                if (eidtMeshItemListener != null)
                {
                    // The create notification is sent only in edit statuses, not when loading for
                    // play.
                    if (GameCenter.Instance.GameStatus == GameStatus.Edit || GameCenter.Instance.GameStatus == GameStatus.EditNet)
                    {
                        eidtMeshItemListener.OnItemCreate(sib);
                    }
                }
            }
        }
        // OnCreateEndAll runs only after every item is placed, so each item can see the complete
        // set of others.
        foreach (var key in currentSceneInfo.Keys)
        {
            currentSceneInfo[key].OnCreateEndAll();
        }

        //特殊模版关联
        InitRelationItem();
    }

    /// <summary>
    /// Numbers every item with ID "1015" from 1 in the enumeration order of the item table; three
    /// such items get 1, 2 and 3. The addedList check keeps an object from being numbered twice.
    /// </summary>
    void InitRelationItem()
    {
        var sibs = currentSceneInfo.Values.ToList().FindAll(sceneItem => sceneItem.ID == "1015");
        List<SceneItemBase> addedList = new List<SceneItemBase>();
        int index = 0;
        for (int i = 0; sibs != null && i < sibs.Count; i++)
        {
            if (!addedList.Contains(sibs[i]))
            {
                sibs[i].number = ++index;
                addedList.Add(sibs[i]);
            }
        }
    }

    /// <summary>
    /// Sets the status of the anchor cell and each child cell (child offset plus mScenePos) and,
    /// unless told otherwise, resets their colours. The anchor must lie on the grid, because its
    /// lookup is not null-checked.
    /// </summary>
    public void ResetMeshItem(SceneItemBase sib, MeshItemStatus status, bool isResetColor = true)
    {

        if (sib.mChildBlockPos.Length > 0)
        {

        }

        var mi = FindMeshItem(sib.mScenePos);
        mi.Status = status;

        if (isResetColor)
            mi.InitColor();
        for (int i = 0; i < sib.mChildBlockPos.Length; i++)
        {
            Vector2 pos = sib.mChildBlockPos[i] + sib.mScenePos;

            var mi_child = FindMeshItem(pos);

            if (mi_child != null)
            {
                mi_child.Status = status;
            }
            else
            {
                // The first child cell that lies off the grid ends the method, so any later child
                // cells keep their old status and colour.
                return;
            }

            if (isResetColor)
                FindMeshItem(pos).InitColor();
        }
    }

	/// <summary>
	/// Type 0 paints the item's cells with the select colour; any other value paints them with the
	/// disabled colour. Every cell must lie on the grid, since no lookup is null-checked.
	/// </summary>
	public void ResetMeshItemColor(SceneItemBase sib,int type)
	{
		if (type == 0) 
		{
			FindMeshItem (sib.mScenePos).SetSelectColor ();
		}
		else 
		{
			FindMeshItem (sib.mScenePos).SetDisabledColor ();
		}

		for (int i = 0; i < sib.mChildBlockPos.Length; i++)
		{
			Vector2 pos = sib.mChildBlockPos[i] + sib.mScenePos;
			if (type == 0) {
				FindMeshItem (pos).SetSelectColor ();
			}
			else 
			{
				FindMeshItem (pos).SetDisabledColor ();
			}
		}
	}

    /// <summary>
    /// Marks the cells of every placed item occupied again and resets their colours.
    /// </summary>
    public void ResetMesh()
    {
        foreach (var key in currentSceneInfo.Keys)
        {
            ResetMeshItem(currentSceneInfo[key], MeshItemStatus.Occupy);
        }
    }

    /// <summary>
    /// Destroys every placed item after freeing and untagging its cells, without notifying the edit
    /// listener.
    /// </summary>
    public void ClearScene()
    {
        // The keys are copied first because removing entries while enumerating the dictionary
        // would throw.
        List<string> keys = new List<string>();
        foreach (var key in currentSceneInfo.Keys)
        {
            keys.Add(key);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            ResetMeshItem(currentSceneInfo[keys[i]], MeshItemStatus.Free);
            this.SetMeshItemKey(currentSceneInfo[keys[i]], true);
            Destroy(currentSceneInfo[keys[i]].gameObject);
            currentSceneInfo.Remove(keys[i]);
        }
    }

    /// <summary>
    /// Surrounds the chunk at point with wall pieces: a row above, a column on each side, and three
    /// rows below, then destroys every wall in the list that now sits on a grid cell, and widens
    /// the border bounds. With x = y = 10 it creates 12 + 12 + 12 + 36 = 72 pieces before removal.
    /// </summary>
    public void InitBorderWall(Position2 point)
    {
        //生成临时的场景动态墙

        var sceneWall_temp = Resources.Load<Sprite>("Texture/block4_default");
        var sceneWall_temp_2 = Resources.Load<Sprite>("Texture/block4_default");
        var sceneWall_temp_3 = Resources.Load<Sprite>("Texture/block4_default");

        // The "wall" resource must carry both SceneItemBase and SpriteRenderer components.
        GameObject wallPrefab = Resources.Load("wall") as GameObject;
        // The row above the chunk runs from one cell left of it to one cell right of it, so it
        // also covers the corners.
        for (int i = -1; i < x + 1; i++)
        {
            GameObject go = GameObject.Instantiate(wallPrefab);
            var sib = go.GetComponent<SceneItemBase>();
            sib.SetPos(new Vector2(point.x + i, point.y + y), false);
            sib.GetComponent<SpriteRenderer>().sprite = sceneWall_temp_3;
            borderWallMap.Add(sib);
        }


        // The left column sits at point.x - 1, rotated 270, and spans one cell below to one cell
        // above the chunk.
        for (int i = -1; i < y + 1; i++)
        {
            GameObject go = GameObject.Instantiate(wallPrefab);
            var sib = go.GetComponent<SceneItemBase>();
            sib.SetRotate(270);
            sib.SetPos(new Vector2(point.x - 1, point.y + i), false);
            sib.GetComponent<SpriteRenderer>().sprite = sceneWall_temp;
            borderWallMap.Add(sib);
        }

        // The right column at point.x + x mirrors the left one, rotated 90.
        for (int i = -1; i < y + 1; i++)
        {
            GameObject go = GameObject.Instantiate(wallPrefab);
            var sib = go.GetComponent<SceneItemBase>();
            sib.SetPos(new Vector2(point.x + x, point.y + i), false);
            sib.SetRotate(90);
            sib.GetComponent<SpriteRenderer>().sprite = sceneWall_temp;
            borderWallMap.Add(sib);
        }


        // Three rows under the chunk, each as wide as the top row.
        for (int i = -1; i < x + 1; i++)
        {
            for (int j = 1; j < 4; j++)
            {
                GameObject go = GameObject.Instantiate(wallPrefab);
                var sib = go.GetComponent<SceneItemBase>();
                sib.SetPos(new Vector2(point.x + i, point.y - j), false);
                sib.GetComponent<SpriteRenderer>().sprite = sceneWall_temp;
                borderWallMap.Add(sib);
            }
        }


        //remove
        List<SceneItemBase> removed = new List<SceneItemBase>();
        // The check covers all walls, so walls from earlier calls that the new chunk now covers
        // are destroyed too. This is what opens the wall between adjacent chunks.
        for (int i = 0; i < borderWallMap.Count; i++)
        {
            if (FindMeshItem(borderWallMap[i].mScenePos) != null)
            {
                removed.Add(borderWallMap[i]);
            }
        }
        for (int i = 0; i < removed.Count; i++)
        {
            borderWallMap.Remove(removed[i]);
            Destroy(removed[i].gameObject);
        }


        // The bounds are only widened from the remaining walls; they are never reset.
        for (int i = 0; i < borderWallMap.Count; i++)
        {
            if (borderMax.x < borderWallMap[i].mScenePos.x)
            {
                borderMax.x = borderWallMap[i].mScenePos.x;
            }
            if (borderMax.y < borderWallMap[i].mScenePos.y)
            {
                borderMax.y = borderWallMap[i].mScenePos.y;
            }

            if (borederMin.x > borderWallMap[i].mScenePos.x)
            {
                borederMin.x = borderWallMap[i].mScenePos.x;
            }
            if (borederMin.y > borderWallMap[i].mScenePos.y)
            {
                borederMin.y = borderWallMap[i].mScenePos.y;
            }
        }
    }

    /// <summary>
    /// Adds the chunk whose origin is direction. The name refers to a chunk origin, not a side. The
    /// button's own side decides which far-edge buttons HideButtonDirection checks.
    /// </summary>
    public void EnlargeMesh(Position2 direction, SpriteButton sbutton = null)
    {

        if (sbutton == null)
        {
            // Throws KeyNotFoundException when no button is registered under the joined origin
            // key.
            sbutton = allSpriteButtons[string.Empty + direction.x + direction.y];
        }
        sbutton.Hide();

        // Down is the fallback when the button's side is none of the four handled below.
        DirectionType opDirection = DirectionType.Down;

        switch (sbutton.direction)
        {
            case DirectionType.Down:
                opDirection = DirectionType.Up;
                break;
            case DirectionType.Up:
                opDirection = DirectionType.Down;
                break;
            case DirectionType.Left:
                opDirection = DirectionType.Right;
                break;
            case DirectionType.Right:
                opDirection = DirectionType.Left;
                break;
        }

        // The chunk must be added first so that meshTags includes it when HideButtonDirection
        // measures the band.
        addMesh(direction);

        HideButtonDirection(direction, opDirection);

        // Walls come last so the removal pass in InitBorderWall sees the new chunk's cells.
        InitBorderWall(direction);
    }

    /// <summary>
    /// Records the origin, builds x by y cells in their own container under meshRoot, wires their
    /// mouse events, creates the chunk's enlarge buttons, and registers the cells under the joined
    /// origin key.
    /// </summary>
    private void addMesh(Position2 startPos)
    {
        //添加网格
        meshTags.Add(startPos);
        // Outer list is columns (cell x), inner list is rows (cell y), matching the [x][y]
        // indexing in FindMeshItem.
        List<List<MeshItem>> MeshItemList = new List<List<MeshItem>>();

        // A fresh empty GameObject is cloned and the template destroyed, leaving one empty
        // container for this chunk.
        var meshGoTemplate = new GameObject();
        var meshGo = Instantiate(meshGoTemplate);
        Destroy(meshGoTemplate);

        var meshGoTrans = meshGo.transform;

        meshGoTrans.SetParent(meshRoot.transform);

        // Cells sit at whole-number world coordinates equal to their grid index, at z = -1.
        for (int i = startPos.x; i < x + startPos.x; i++)
        {
            List<MeshItem> MeshItemListY = new List<MeshItem>();
            for (int j = startPos.y; j < y + startPos.y; j++)
            {
                var mi = Instantiate(meshBase).GetComponent<MeshItem>();
                mi.transform.position = new Vector3(i, j, -1);
                mi.transform.SetParent(meshGoTrans);

                mi.index = new Vector2(i, j);
                // Every cell forwards its mouse events through the handlers above.
                mi.onMouseEnterItem += MouseEnterItem;
                mi.onMouseExitItem += MouseExitItem;
                mi.onMouseDownItem += MousePressItem;
                mi.onMouseUpItem += MousePressUpItem;
                MeshItemListY.Add(mi);
            }
            MeshItemList.Add(MeshItemListY);

        }

        //创建网格切换按钮
        AddEnlargeButtonNew(startPos);

        // Registration happens after the buttons are built. The origin was already added to
        // meshTags, so the range checks inside AddEnlargeButtonNew count this chunk.
        currentMeshs.Add(startPos.x + string.Empty + startPos.y, MeshItemList);
    }

    /// <summary>
    /// Creates a button on each side of the chunk that has no neighbour, as long as growth that way
    /// stays within limits. Free mode always allows it. In Restrict mode it is allowed while the
    /// index span on that axis is below screenSclae - 1, and after that only if this chunk is not
    /// on the full band's edge on that side. Finally it hides the neighbours' buttons that face
    /// this chunk.
    /// </summary>
    public void AddEnlargeButtonNew(Position2 startPos)
    {
        // The chunk's index along each axis through integer division; origin (20, -10) with x = y
        // = 10 gives (2, -1).
        Vector3 scale = new Vector3(startPos.x / x, startPos.y / y);
        Debug.Log("-----" + scale);
        // Left side. With screenSclae 3, x = 10 and chunks at 0, 10 and 20, the span is 2, so only
        // a chunk whose index is above the minimum 0 gets a Left button.
        if (!currentMeshs.ContainsKey((startPos.x - x) + string.Empty + startPos.y))
        {
            var horiozonRange = GetMeshHorizonRange();
            // The button sits one cell left of the chunk at mid-height, rotated 180. Its next
            // position is one chunk width to the left.
            if (horiozonRange.y - horiozonRange.x < (screenSclae - 1) || enlargeType == EditEnlargeType.Free)
            {
                var nextPos = startPos + (new Position2(-1, 0) * new Position2(x, y));
                GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                var go = GameObject.Instantiate(buttonPrefab);
                var button = go.GetComponent<SpriteButton>();
                button.SetNextPos(nextPos);
                go.transform.position = new Vector3(startPos.x - 1, startPos.y + (y / 2), -1);
                go.transform.Rotate(Vector3.back, 180);
                go.transform.SetParent(meshRoot.transform);
                AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Left, button);
            }
            else
            {
                if (scale.x > horiozonRange.x)
                {
                    var nextPos = startPos + (new Position2(-1, 0) * new Position2(x, y));
                    GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                    var go = GameObject.Instantiate(buttonPrefab);
                    var button = go.GetComponent<SpriteButton>();
                    button.SetNextPos(nextPos);
                    go.transform.position = new Vector3(startPos.x - 1, startPos.y + (y / 2), -1);
                    go.transform.Rotate(Vector3.back, 180);
                    go.transform.SetParent(meshRoot.transform);
                    AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Left, button);
                }
            }
        }

        // Right side: the button sits just past the chunk's last column, unrotated.
        if (!currentMeshs.ContainsKey((startPos.x + x) + string.Empty + startPos.y))
        {
            var horiozonRange = GetMeshHorizonRange();
            if (horiozonRange.y - horiozonRange.x < (screenSclae - 1) || enlargeType == EditEnlargeType.Free)
            {
                var nextPos = startPos + (new Position2(1, 0) * new Position2(x, y));
                GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                var go = GameObject.Instantiate(buttonPrefab);
                var button = go.GetComponent<SpriteButton>();
                button.SetNextPos(nextPos);
                go.transform.position = new Vector3(startPos.x + x, startPos.y + (y / 2), -1);
                go.transform.SetParent(meshRoot.transform);
                AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Right, button);
            }
            else
            {
                // With the band full, only a chunk whose index is below the maximum may grow
                // right. In the example with chunks at 0, 10 and 20, the chunk at 20 gets no Right
                // button.
                if (scale.x < horiozonRange.y)
                {
                    var nextPos = startPos + (new Position2(1, 0) * new Position2(x, y));
                    GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                    var go = GameObject.Instantiate(buttonPrefab);
                    var button = go.GetComponent<SpriteButton>();
                    button.SetNextPos(nextPos);
                    go.transform.position = new Vector3(startPos.x + x, startPos.y + (y / 2), -1);
                    go.transform.SetParent(meshRoot.transform);
                    AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Right, button);
                }
            }
        }

        // Up side: the button sits above the chunk at mid-width, rotated 270.
        if (!currentMeshs.ContainsKey(startPos.x + string.Empty + (startPos.y + y)))
        {
            var verticalRange = GetMeshVerticalRange();
            if (verticalRange.y - verticalRange.x < (screenSclae - 1) || enlargeType == EditEnlargeType.Free)
            {
                var nextPos = startPos + (new Position2(0, 1) * new Position2(x, y));
                GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                var go = GameObject.Instantiate(buttonPrefab);
                var button = go.GetComponent<SpriteButton>();
                button.SetNextPos(nextPos);
                go.transform.position = new Vector3(startPos.x + (x / 2), startPos.y + y, -1);
                go.transform.Rotate(Vector3.back, 270);
                go.transform.SetParent(meshRoot.transform);
                AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Up, button);
            }
            else
            {
                // With the band full, only a chunk below the top index may grow up.
                if (scale.y < verticalRange.y)
                {
                    var nextPos = startPos + (new Position2(0, 1) * new Position2(x, y));
                    GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                    var go = GameObject.Instantiate(buttonPrefab);
                    var button = go.GetComponent<SpriteButton>();
                    button.SetNextPos(nextPos);
                    go.transform.position = new Vector3(startPos.x + (x / 2), startPos.y + y, -1);
                    go.transform.Rotate(Vector3.back, 270);
                    go.transform.SetParent(meshRoot.transform);
                    AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Up, button);
                }
            }
        }



        // Down side: the button sits one cell below the chunk at mid-width, rotated 90.
        if (!currentMeshs.ContainsKey(startPos.x + string.Empty + (startPos.y - y)))
        {
            var verticalRange = GetMeshVerticalRange();
            if (verticalRange.y - verticalRange.x < (screenSclae - 1) || enlargeType == EditEnlargeType.Free)
            {
                var nextPos = startPos + (new Position2(0, -1) * new Position2(x, y));
                GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                var go = GameObject.Instantiate(buttonPrefab);
                var button = go.GetComponent<SpriteButton>();
                button.SetNextPos(nextPos);
                go.transform.position = new Vector3(startPos.x + (x / 2), startPos.y - 1, -1);
                go.transform.Rotate(Vector3.back, 90);
                go.transform.SetParent(meshRoot.transform);
                AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Down, button);
            }
            else
            {
                // With the band full, only a chunk above the bottom index may grow down.
                if (scale.y > verticalRange.x)
                {

                    var nextPos = startPos + (new Position2(0, -1) * new Position2(x, y));
                    GameObject buttonPrefab = Resources.Load("EnlargeButton") as GameObject;
                    var go = GameObject.Instantiate(buttonPrefab);
                    var button = go.GetComponent<SpriteButton>();
                    button.SetNextPos(nextPos);
                    go.transform.position = new Vector3(startPos.x + (x / 2), startPos.y - 1, -1);
                    go.transform.Rotate(Vector3.back, 90);
                    go.transform.SetParent(meshRoot.transform);
                    AddButtonDirection(startPos.x + string.Empty + startPos.y, DirectionType.Down, button);
                }
            }

        }
        // Runs after this chunk's buttons exist and checks the four neighbours through
        // currentMeshs.
        CheckMeshNearSpriteButtonActive(startPos);
    }



    /// <summary>
    /// Returns the smallest (in .x) and largest (in .y) horizontal chunk index, compared against a
    /// fresh Position2 as the start. Origins -10, 0 and 10 with x = 10 give (-1, 1).
    /// </summary>
    Position2 GetMeshHorizonRange()
    {
        Position2 range = new Position2();
        for (int i = 0; i < meshTags.Count; i++)
        {
            if (meshTags[i].x < range.x)
            {
                range.x = meshTags[i].x;
            }
            if (meshTags[i].x > range.y)
            {
                range.y = meshTags[i].x;
            }
        }

        // Origins are multiples of x, so this division is exact.
        range.x = range.x / x;

        range.y = range.y / x;

        return range;
    }

    /// <summary>
    /// Vertical counterpart of GetMeshHorizonRange, using origin y and dividing by y.
    /// </summary>
    Position2 GetMeshVerticalRange()
    {
        Position2 range = new Position2();
        for (int i = 0; i < meshTags.Count; i++)
        {
            if (meshTags[i].y < range.x)
            {
                range.x = meshTags[i].y;
            }
            if (meshTags[i].y > range.y)
            {
                range.y = meshTags[i].y;
            }
        }
        range.x = range.x / y;

        range.y = range.y / y;

        return range;
    }

    /// <summary>
    /// Writes the item's anchor key into its anchor cell and all child cells, or an empty string
    /// when clearing. Cells that lie off the grid are skipped.
    /// </summary>
    public void SetMeshItemKey(SceneItemBase sItem, bool isClear = false)
    {
        var key = isClear == true ? string.Empty : (string.Empty + sItem.mScenePos.x + "-" + sItem.mScenePos.y);
        var mi = this.FindMeshItem(sItem.mScenePos);

        if (mi != null)
        {
            mi.sceneItemKey = key;
        }

        for (int i = 0; i < sItem.mChildBlockPos.Length; i++)
        {
            var mi_child = this.FindMeshItem(sItem.mChildBlockPos[i] + sItem.mScenePos);
            if (mi_child != null)
            {
                mi_child.sceneItemKey = key;
            }
        }
    }


    /// <summary>
    /// Applies the selection status to the item's anchor and child cells, skipping any cell off the
    /// grid.
    /// </summary>
    public void SetMeshItemSelectStatus(SceneItemBase sItem, SelectStatus status)
    {
        var mi = FindMeshItem(sItem.mScenePos);
        if (mi != null)
        {
            mi.SelectStatus = status;
        }

        for (int i = 0; i < sItem.mChildBlockPos.Length; i++)
        {
            var mi_child = this.FindMeshItem(sItem.mChildBlockPos[i] + sItem.mScenePos);
            if (mi_child != null)
            {
                mi_child.SelectStatus = status;
            }
        }
    }


    /// <summary>
    /// Finds the chunk origin for pos, then indexes its cells by the offset from that origin.
    /// Returns null when no chunk is registered there. With x = y = 10, pos (13, -4) resolves to
    /// origin (10, -10) and cell [3][6].
    /// </summary>
    public MeshItem FindMeshItem(Vector2 pos)
    {
        var key = FindMeshKey(pos);
        MeshItem meshItem = null;
        if (currentMeshs.ContainsKey(key.x + string.Empty + key.y))
        {

            var item = currentMeshs[key.x + string.Empty + key.y];

            // The offsets fall in 0..x-1 and 0..y-1 because FindMeshKey floors to a multiple of
            // the chunk size.
            meshItem = item[(int)pos.x - key.x][(int)pos.y - key.y];
        }
        return meshItem;
    }

    /// <summary>
    /// Floors a cell position to the origin of the chunk containing it. Integer division truncates
    /// toward zero, so negative coordinates are shifted down by x - 1 first.
    /// </summary>
    public Position2 FindMeshKey(Vector2 pos)
    {
        Position2 index = new Position2();
        // Non-negative case: pos.x 13 with x 10 gives 13 / 10 = 1, then 1 * 10 = 10.
        if (pos.x >= 0)
        {
            index.x = (int)pos.x / x;
            index.x = index.x * x;
        }
        else
        {
            // Negative case: -3 becomes (-3 - 10 + 1) / 10 = -12 / 10 = -1, giving -10. -11
            // becomes -20 / 10 = -2, giving -20.
            index.x = (int)(pos.x - x + 1) / x;
            index.x = index.x * x;
        }

        if (pos.y >= 0)
        {
            index.y = (int)pos.y / y;
            index.y = index.y * y;
        }
        else
        {
            index.y = (int)(pos.y - y + 1) / y;
            index.y = index.y * y;
        }

        return index;
    }

    //获取 某ID 在地图中的数量
    public int GetItemCount(string id)
    {
        // Counts placed items with the given ID by scanning the whole item table.
        int count = 0;
        var items = this.currentSceneInfo.Values.ToList();
        var list = items.FindAll(sceneItem => sceneItem.ID == id);
        if (list != null )
        {
            count = list.Count;
        }
        return count;
    }

    /// <summary>
    /// Returns a new list of all placed items with the given ID; it is empty when none match.
    /// </summary>
    public List<SceneItemBase> FindAsSameItem2ID(string id)
    {
        return this.currentSceneInfo.Values.ToList().FindAll(sceneItem => sceneItem.ID == id);
    }


    //标记更改了地图状态，提示保存
    public void ChangeNeedSaveStatus(bool isNeedSave)
    {
        // Any change to the dirty flag, including the clear after a save, also drops the pass
        // mark, so CurrentEditLevelPass must be called again after the last edit for a save to
        // record the level as passed.
        isNeedTOSave = isNeedSave;
        isPassLevel = false;
    }

    //编辑的当前地图设置为通过标记
    public void CurrentEditLevelPass()
    {
        // Takes effect only on the next local save, and only if no ChangeNeedSaveStatus call comes
        // in between.
        isPassLevel = true;
    }
}
