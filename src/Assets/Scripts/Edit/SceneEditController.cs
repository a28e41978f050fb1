/*
 * Drives the scene editor: it places, moves, selects and rotates scene items on the EditMesh grid.
 * Cells report pointer events and the edit bar reports item picks through the listener interfaces
 * registered in Start. The shared static status decides what each callback does. Picking from the
 * bar holds a new item in Edit; entering cells moves it; a press places it and clones a fresh copy
 * to keep placing. A press on a placed item selects it (Change); moving switches to Drag; release
 * drops it back onto the grid and returns to Default.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景编辑控制器
/// </summary>
public class SceneEditController : MonoBehaviour, IMeshItemListener, IEditButtonListener, IEditMeshItemListener
{

    public SceneItemBase currentSceneItem;
    public EditMesh editMesh;
    public UIEditBar uiEditBar;
    /// <summary>
    /// Shared edit mode: Default with nothing held, Edit while a new item follows the pointer,
    /// Change once a placed item is selected, Drag while that item is being moved. Being static, it
    /// is shared across instances; currentStatus copies it every frame.
    /// </summary>
    public static EditStatus status = EditStatus.Default;
    //current focus mesh item
    private MeshItem currentMeshItem;
    private Vector2 currentItemPos;
    private int index = 0;
    private Vector2 selectLastPos;
    public List<GameObject> allSceneItems;
    public EditStatus currentStatus;

    public static SceneEditController Instance;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        editMesh.SetMeshItemListener(this);
        uiEditBar.SetEditButtonListener(this);
        editMesh.SetEditMeshItemListener(this);
    }

    Vector3 mCameraPos = Vector3.zero;
    bool isClearHighlight = true;
    // Update is called once per frame
    void Update()
    {
        currentStatus = status;
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (currentSceneItem != null)
            {
                Destroy(currentSceneItem.gameObject);
            }
            index++;
            // The index is incremented before use, so the first Tab picks element 1; with three
            // prefabs, presses give 1, 2, 0, 1. allSceneItems must not be empty because of the
            // modulo.
            currentSceneItem = Instantiate(allSceneItems[index % allSceneItems.Count]).GetComponent<SceneItemBase>();
            currentSceneItem.HoldOn();


        }
    }

    void ClearHighlight()
    {
        // Alternates per call: with no click, the flag set and a focused cell, it resets that cell
        // and the held item's child cells around it and clears the flag; any other call just sets
        // the flag again.
        if (!InputController.Instance.IsClick && isClearHighlight && currentMeshItem != null)
        {
            isClearHighlight = false;
            currentMeshItem.InitColor();
            for (int i = 0; currentSceneItem != null && i < currentSceneItem.mChildBlockPos.Length; i++)
            {
                MeshItem m = editMesh.GetMeshItemInPos(currentSceneItem.mChildBlockPos[i] + currentMeshItem.index);
                if (m != null)
                {
                    m.InitColor();
                }

            }
        }
        else
        {
            isClearHighlight = true;
        }
    }
    void MousePassMesh()
    {
    }
    /// <summary>
    /// (-10000, 0) marks "no grab point"; EditSceneItem sets it to the clicked cell when a placed
    /// item is picked up.
    /// </summary>
    Vector2 lastItemPos = Vector2.left * 10000;

    public void OnMouseEnter(MeshItem item)
    {
        currentMeshItem = item;
        // A held item never follows the pointer onto an occupied cell.
        if (currentSceneItem != null && (item.status == MeshItemStatus.Occupy)) return;
        if (currentSceneItem != null)
        {
            // The item's anchor keeps its offset from the grab cell. Example: anchor (3,2) grabbed
            // at (4,2), pointer enters (5,3), so the target is (5,3)+((3,2)-(4,2)) = (4,3). A
            // multi-block item needs that target cell to exist, and no item may land on an
            // occupied one.
            MeshItem curMeshItem = editMesh.GetMeshItemInPos(item.index + (currentSceneItem.mScenePos - lastItemPos));
            if ((currentSceneItem.mChildBlockPos.Length > 0 && curMeshItem == null) || (curMeshItem != null && curMeshItem.status == MeshItemStatus.Occupy))
            {
                Debug.Log((currentSceneItem == null) + "current");
                return;
            }

            // Every child block at the new position must land on an existing, free cell, or the
            // move is skipped entirely.
            for (int i = 0; i < currentSceneItem.mChildBlockPos.Length; i++)
            {
                MeshItem cMeshItem = editMesh.GetMeshItemInPos(item.index + currentSceneItem.mChildBlockPos[i] + (currentSceneItem.mScenePos - lastItemPos));
                if (cMeshItem == null || (cMeshItem != null && cMeshItem.status == MeshItemStatus.Occupy))
                {
                    return;
                }

            }
        }



        if (currentSceneItem == null)
        {
            return;
        }
        // A selected item becomes a drag only once the pointer reaches a cell other than its
        // current anchor.
        if (status == EditStatus.Change && currentSceneItem != null && currentSceneItem.mScenePos != item.index)
        {
            status = EditStatus.Drag;
        }
        // Copies the entered cell's status onto the target anchor cell, repainting it through the
        // Status setter.
        MeshItem m = currentSceneItem.mChildBlockPos.Length > 0 ? editMesh.GetMeshItemInPos(item.index + (currentSceneItem.mScenePos - lastItemPos)):item;
        m.Status = item.Status;
        if (currentSceneItem.mChildBlockPos.Length > 0)
        {

            for (int i = 0; currentSceneItem != null && i < currentSceneItem.mChildBlockPos.Length; i++)
            {
                MeshItem cMeshItem = editMesh.GetMeshItemInPos(currentSceneItem.mChildBlockPos[i] + item.index + (currentSceneItem.mScenePos - lastItemPos));
                if (cMeshItem != null)
                {
                    // Assigning Status to itself reruns the setter so the cell repaints for its
                    // current occupancy.
                    cMeshItem.Status = cMeshItem.Status;
                }
            }

        }

        currentSceneItem.SetPos(item.index + (currentSceneItem.mScenePos - lastItemPos));
        // Updating the grab point after SetPos keeps the offset: next time mScenePos minus
        // lastItemPos is again the anchor-to-pointer offset.
        lastItemPos = item.index;
        // Entering a free cell while holding a new item lets HoldMouse place copies continuously
        // while the button stays down.
        if (status == EditStatus.Edit && item.status == MeshItemStatus.Free)
        {
            HoldMouse(item);
        }
    }

    public void OnMouseExit(MeshItem item)
    {
        UpdateMeshStatus(item);

    }

    /// <summary>
    /// In Change or Drag the exited cell, the held item's anchor cell and its child cells lose
    /// their selection and go back to defaultColor; in other modes only the colors of selected
    /// cells are reset.
    /// </summary>
    private void UpdateMeshStatus(MeshItem item)
    {
        if (status == EditStatus.Change || status == EditStatus.Drag)
        {
            item.SelectStatus = SelectStatus.Cancel;
        }
        item.InitColor();
        if (currentSceneItem != null && currentSceneItem.mChildBlockPos.Length > 0)
        {

            MeshItem m = editMesh.GetMeshItemInPos(currentSceneItem.mScenePos);
            if (m != null)
            {
                if (status == EditStatus.Change || status == EditStatus.Drag)
                {
                    m.SelectStatus = SelectStatus.Cancel;
                    m.InitColor();
                }
            }
            for (int i = 0; i < currentSceneItem.mChildBlockPos.Length; i++)
            {
                MeshItem cMeshItem = editMesh.GetMeshItemInPos(currentSceneItem.mChildBlockPos[i] + currentSceneItem.mScenePos);
                if (cMeshItem != null)
                {
                    if (status == EditStatus.Change || status == EditStatus.Drag)
                    {
                        cMeshItem.SelectStatus = SelectStatus.Cancel;
                    }
                    cMeshItem.InitColor();
                }

            }
        }
    }

    public void OnMouseDown(MeshItem item)
    {

        Debug.Log(currentSceneItem + "---");

        // A press on a cell that holds a placed item selects that item instead of placing; while
        // an item is selected, presses place nothing.
        if (EditSceneItem(item) || status == EditStatus.Change) return;
        // Refuses to place past the item's maxCreateNum. Text "300309" is filled by two StrReplace
        // calls in order, first with the item's name and then with the limit.
        if (currentSceneItem!= null && EditMesh.Instance.HasItemMuitlByID(currentSceneItem.ID, currentSceneItem.SceneItemInfo.maxCreateNum))
        {
            string content = ChartManager.Instance.GetTextInfoByID("300309").content;
            GameUtils.StrReplace(ref content, currentSceneItem.SceneItemInfo.sceneItemName);
            GameUtils.StrReplace(ref content, currentSceneItem.SceneItemInfo.maxCreateNum + string.Empty);
            UITipsWindow.Instance.ShowDialog(content, true);
            return;
        }
        this.currentMeshItem = item;

        mCameraPos = Input.mousePosition;
        // Placement needs a held item and a free cell under the press.
        if ((currentSceneItem == null) || editMesh.GetMeshItemInPos(item.index).Status == MeshItemStatus.Occupy) return;
        // demandSpace, when present, replaces the child block offsets as the set of cells that
        // must exist and be free; one missing or occupied cell cancels the placement.
        if (currentSceneItem.demandSpace.Length > 0)
        {

            for (int i = 0; i < currentSceneItem.demandSpace.Length; i++)
            {
                MeshItem childItem = editMesh.GetMeshItemInPos(currentSceneItem.demandSpace[i] + item.index);
                if ((childItem == null) || childItem.Status == MeshItemStatus.Occupy)
                {
                    return;
                }
            }
        }
        else
        {
            for (int i = 0; i < currentSceneItem.mChildBlockPos.Length; i++)
            {
                MeshItem childItem = editMesh.GetMeshItemInPos(currentSceneItem.mChildBlockPos[i] + item.index);
                if ((childItem == null) || childItem.Status == MeshItemStatus.Occupy)
                {
                    return;
                }
            }
        }



        currentSceneItem.name = currentSceneItem.GetComponent<SceneItemBase>().ID + "";
        // Only the pressed cell is marked Occupy here; PutSceneItem and SetMeshItemKey then
        // register the item with the grid.
        item.Status = MeshItemStatus.Occupy;
        currentSceneItem.SetPos(item.index);
        editMesh.PutSceneItem(currentSceneItem);
        editMesh.SetMeshItemKey(currentSceneItem);
        currentSceneItem.OnDragCreate();
        // A positive number is treated as a twin item: its code text, its partner's and, for a
        // group, each other twin's are added to the main edit window.
        if ((currentSceneItem).number > 0)
        {
            (HWindowManager.Instance.GetWindow("Canvas_EditMain") as UIEditMainWindow).AddCodeText( currentSceneItem as TwinItem);
            (HWindowManager.Instance.GetWindow("Canvas_EditMain") as UIEditMainWindow).AddCodeText((currentSceneItem as TwinItem).otherTwinItem);
            if (currentSceneItem is GroupSceneItem)
            {
                List<TwinItem> items = (currentSceneItem as GroupSceneItem).groupOtherTwinItems;
                for (int i = 0; i < items.Count; i++)
                {
                    (HWindowManager.Instance.GetWindow("Canvas_EditMain") as UIEditMainWindow).AddCodeText(items[i]);
                }
            }
        }
        // The placed instance stays on the grid and a clone becomes the held item, so repeated
        // presses keep placing the same kind.
        currentSceneItem = Instantiate(currentSceneItem.gameObject).GetComponent<SceneItemBase>();
Debug.Log(currentSceneItem + "current");
    }
    void HoldMouse(MeshItem item)
    {
        // Repeat placement by holding the button happens only for items whose batch value is 1.
        if (Input.GetMouseButton(0) && currentSceneItem.SceneItemInfo.batch == 1)
        {
            OnMouseDown(item);
        }
    }

    public void OnMouseUp(MeshItem item)
    {
        // Releasing after a drag is treated like releasing a selected item.
        if (status == EditStatus.Drag)
        {
            status = EditStatus.Change;
        }
        if (status == EditStatus.Change && currentSceneItem != null)//最终落下
        {
            // The dropped item is re-registered at its new position and only the reference is
            // cleared; the object itself is kept.
            editMesh.PutSceneItem(currentSceneItem);
            editMesh.SetMeshItemKey(currentSceneItem);
            currentSceneItem = null;
            status = EditStatus.Default;
            return;
        }
        // With nothing selected, the mode simply follows whether an item is still held.
        if (currentSceneItem != null)
        {
            status = EditStatus.Edit;
        }
        else
        {
            status = EditStatus.Default;
        }
    }
    private void ClearMeshItemKey(SceneItemBase sItem)
    {
        // Empties the key of the cell at sItem.mScenePos and of the cells found at each
        // mChildBlockPos value.
        string sceneItemKey = string.Empty;
        MeshItem m1 = editMesh.FindMeshItem(sItem.mScenePos);
        if (m1 != null)
        {
            m1.sceneItemKey = sceneItemKey;
        }
        for (int i = 0; i < sItem.mChildBlockPos.Length; i++)
        {
            MeshItem m = editMesh.FindMeshItem(sItem.mChildBlockPos[i]);
            if (m != null)
            {
                m.sceneItemKey = sceneItemKey;
            }
        }
    }

    public void OnUISceneItemClick(UISceneItem item)
    {
            // The held item is destroyed before the limit check, so a refused pick leaves nothing
            // held.
            if (currentSceneItem != null)
            {
                Destroy(currentSceneItem.gameObject);
            }
            if (EditMesh.Instance.HasItemMuitlByID(item.sceneItemInfo.id, item.sceneItemInfo.maxCreateNum))
            {
                string content = ChartManager.Instance.GetTextInfoByID("300309").content;
                GameUtils.StrReplace(ref content, item.sceneItemInfo.sceneItemName);
                GameUtils.StrReplace(ref content, item.sceneItemInfo.maxCreateNum + string.Empty);
                UITipsWindow.Instance.ShowDialog(content, true);
                return;
            }
            // The prefab is loaded from Resources using the item info's id as the path.
            currentSceneItem = Instantiate(Resources.Load(item.sceneItemInfo.id) as GameObject).GetComponent<SceneItemBase>();
            currentSceneItem.SceneItemInfo = item.sceneItemInfo;
            currentSceneItem.HoldOn();
            status = EditStatus.Edit;
    }

    //编辑sceneitem
    private bool EditSceneItem(MeshItem item)
    {

        // Placed items are found by the key stored on the clicked cell.
        SceneItemBase sceneItem = editMesh.GetSceneItem(item.sceneItemKey);
        if (sceneItem != null)
        {
            // Items whose type is not Base also clear the current hold and open the item edit
            // window.
            if (sceneItem.type != SceneItemTriggerType.Base)
            {
                CancleSelectItem();
                UIEditController.Instance.DisplayEditItemWindow(sceneItem);
            }
            currentSceneItem = sceneItem;
            item.SetSelectColor();
            // The clicked cell becomes the grab point used by OnMouseEnter's offset.
            lastItemPos = item.index;
            status = EditStatus.Change;
            return true;
        }
        else
        {
            // Resetting the grab point to the sentinel means no placed item is being moved.
            lastItemPos = Vector2.left * 10000;

            UIEditController.Instance.CloseEditItemWindow(sceneItem);
            return false;
        }
    }

    //清除当前选中的sceneitem
    public void CancleSelectItem()
    {
        (HWindowManager.Instance.GetWindow("Canvas_EditMain").GetChildPanel("Canvas_SceneItemBar") as UIEditBar).ClearSelectStatus();
        if (currentSceneItem != null)
        {
            // Destroys whatever item is held and returns to Default.
            Destroy(currentSceneItem.gameObject);
        }
        currentSceneItem = null;
        status = EditStatus.Default;
    }

    //和编辑设置
    public void HideEditWindow()
    {
        editMesh.meshRoot.gameObject.SetActive(false);
    }
    //和编辑设置
    public void ShowEditWindow()
    {
        Debug.Log(EditMesh.Instance.meshRoot);
        // Restores the grid and stops physics first, then removes players, switches the game
        // status to Edit and ends the running game.
        EditMesh.Instance.meshRoot.SetActive(true);
        EditMesh.Instance.ShutDownPhysics();
        CharacterManager.Instance.DestroyPlayers();
        InitGame.status = GameStatus.Edit;
        InitGame.Instance.GameOver();
    }

    public void OnItemCreate(SceneItemBase item)
    {
        if (item is TwinItem)
        {
            (HWindowManager.Instance.GetWindow("Canvas_EditMain") as UIEditMainWindow).AddCodeText(item as TwinItem);
        }

        // Saved rotation is rebuilt from quarter turns of grid data only (isRotate false): rotate
        // 90 gives (360-90)/90 = 3 iterations.
        if (item.sceneItemInfos.rotate != 0f)
        {
            for (int k = 0; k < (360 - item.sceneItemInfos.rotate) / 90; k++)
            {
                RotateSceneItem(item, false);
            }
        }
    }

    public void OnItemDestroy(SceneItemBase item)
    {

        if (item is TwinItem)
        {
            // Renumbers every twin with this ID in list order. For "1015", i/2+1 makes consecutive
            // pairs share a number (i=0,1 give 1; 2,3 give 2); others get i+1.
            string id = item.ID;
            List<SceneItemBase> list = editMesh.FindAsSameItem2ID(id);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    TwinItem twinItem = list[i] as TwinItem;
                    if (twinItem.ID == "1015")
                    {
                        twinItem.number = i / 2+1;
                    }
                    else
                    {
                        twinItem.number = i+1;
                    }

                }
            }

        }
    }

    public void RotateSceneItem(SceneItemBase item, bool isRotate=true)
    {
        List<Vector2> list = new List<Vector2>();
        foreach (Vector2 childPos in item.mChildBlockPos)
        {
            // (x,y) becomes (y,-x), a quarter turn clockwise: offset (1,0) becomes (0,-1).
            Vector2 pos = new Vector2(childPos.y, -childPos.x);
            MeshItem mItem = EditMesh.Instance.FindMeshItem(pos + item.mScenePos);
            // A target cell must exist and be either unclaimed or already keyed to this item's
            // anchor; any other cell aborts the whole rotation with no changes.
            if ((mItem != null && mItem.sceneItemKey == string.Empty) || mItem != null && mItem.sceneItemKey != string.Empty && mItem.sceneItemKey == (string.Empty + item.mScenePos.x + "-" + item.mScenePos.y))
            {
                Debug.Log(mItem.sceneItemKey);
                list.Add(pos);
            }
            else
            {
                list.Clear();
                return;
            }
        }

        //clear last child block meshitem data
        foreach (Vector2 childPos in item.mChildBlockPos)
        {
            // Old child cells are freed only when no scene item is anchored on them.
            MeshItem mItem = EditMesh.Instance.FindMeshItem(childPos + item.mScenePos);
            SceneItemBase sceneItem = EditMesh.Instance.GetSceneItemOne(childPos + item.mScenePos);
            if (mItem != null && sceneItem == null)
            {
                mItem.sceneItemKey = string.Empty;
                mItem.status = MeshItemStatus.Free;
            }
        }
        //set new child block meshitem data
        foreach (Vector2 pos in list)
        {
            // New child cells get the anchor key and Occupy; writing the status field directly
            // leaves their color unchanged.
            MeshItem mItem = EditMesh.Instance.FindMeshItem(pos + item.mScenePos);
            if (mItem != null)
            {
                mItem.sceneItemKey = (string.Empty + item.mScenePos.x + "-" + item.mScenePos.y);
                mItem.status = MeshItemStatus.Occupy;
            }
        }
        // The visual quarter turn and OnRotate happen only when isRotate is true; the grid offsets
        // are always replaced.
        if (isRotate)
        {
            item.gameObject.transform.Rotate(Vector3.back, 90);
            item.OnRotate();
        }
        item.mChildBlockPos = list.ToArray();
    }
}
