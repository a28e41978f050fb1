/*
 * A single grid cell of the battle-field editor. It tints its SpriteRenderer by occupancy and
 * selection, and forwards Unity mouse callbacks to whoever subscribes to its events. The renderer
 * lookup in Awake must happen before any Status or SelectStatus assignment, because both setters
 * write its color. Enter, down and up are forwarded only while at most one touch is active and
 * InputController reports a click count of zero; exit is always forwarded.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// mesh item,combine together to compose battle field
/// </summary>
public class MeshItem : MonoBehaviour
{
    public delegate void OnMouseEnterItem(MeshItem item);

    public delegate void OnMouseExitItem(MeshItem item);

    public delegate void OnMouseDownItem(MeshItem item);

    public delegate void OnMouseUpItem(MeshItem item);

    public event OnMouseEnterItem onMouseEnterItem;
    public event OnMouseExitItem onMouseExitItem;
    public event OnMouseDownItem onMouseDownItem;
    public event OnMouseUpItem onMouseUpItem;

    public Color inColor;
    public Color outColor;
    public Color defaultColor;
    /// <summary>
    /// Grid coordinate of this cell; the editor adds scene-item offsets to it and looks cells up by
    /// the result.
    /// </summary>
    public Vector2 index;
    private SpriteRenderer mSpriteRenderer;
    /// <summary>
    /// Writing this field directly, as rotation in the edit controller does, changes occupancy
    /// without repainting; the Status property repaints.
    /// </summary>
    public MeshItemStatus status;
    /// <summary>
    /// Empty when no scene item claims the cell; rotation writes an "x-y" key built from the owning
    /// item's anchor, e.g. "3-2" for anchor (3,2).
    /// </summary>
    public string sceneItemKey;
    public SelectStatus selectStatus = SelectStatus.Cancel;


    /// <summary>
    /// Color changes only while the cell's selection is not Cancel: Free paints inColor, Occupy
    /// paints outColor. An unselected cell keeps its color but still stores the new status.
    /// Assigning the current value again just repaints.
    /// </summary>
    public MeshItemStatus Status
    {
        set
        {
            switch (value)
            {
                case MeshItemStatus.Free:
                    if (selectStatus != SelectStatus.Cancel)
                    {
                        mSpriteRenderer.color = inColor;
                    }
                    break;
                case MeshItemStatus.Occupy:
                    if (selectStatus != SelectStatus.Cancel)
                    {
                        mSpriteRenderer.color = outColor;
                    }

                    break;
            }
            status = value;
        }
        get
        {
            return status;
        }
    }

    /// <summary>
    /// Unlike Status, this setter always repaints: Select gives inColor and Cancel restores
    /// defaultColor.
    /// </summary>
    public SelectStatus SelectStatus
    {
        set
        {
            switch (value)
            {
                case SelectStatus.Select:
                    mSpriteRenderer.color = inColor;
                    break;
                case SelectStatus.Cancel:
                    mSpriteRenderer.color = defaultColor;
                    break;
            }
            selectStatus = value;
        }
        get
        {
            return selectStatus;
        }
    }
    void Awake()
    {
        mSpriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        mSpriteRenderer.color = defaultColor;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns false only on a frame where a press begins and the pointer with the first touch's
    /// finger id is over a UI object; every other frame returns true.
    /// </summary>
    bool CheckGuiRaycastObjects()
    {
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            int touchId = Input.GetTouch(0).fingerId;
            bool isOverUI = EventSystem.current.IsPointerOverGameObject(touchId);
            if (isOverUI)
            {
                return false;
            }
            return true;
        }
        else
        {

            return true;
        }
    }

    void OnMouseEnter()
    {

        if (onMouseEnterItem != null)
        {
            if (Input.touchCount <= 1)
            {
                if (InputController.Instance.clickCount == 0)
                {
                    onMouseEnterItem(this);
                }
            }
        }



    }

    void OnMouseExit()
    {
        if (onMouseExitItem != null)
        {
            onMouseExitItem(this);
        }
    }

    void OnMouseDown()
    {
        // CheckParry runs on every press, before and regardless of the subscriber and touch checks
        // below.
        InputController.Instance.CheckParry();
        if (onMouseDownItem != null)
        {
            if (Input.touchCount <= 1)
            {
                if (InputController.Instance.clickCount == 0)
                {
                    onMouseDownItem(this);
                }
            }

        }
    }

    void OnMouseUp()
    {
        if (onMouseUpItem != null)
        {
            if (Input.touchCount <= 1)
            {
                if (InputController.Instance.clickCount == 0)
                {
                    onMouseUpItem(this);
                }
            }

        }

    }

    /// <summary>
    /// Resets a cell to defaultColor only when its selection is not Cancel; selectStatus itself is
    /// left unchanged.
    /// </summary>
    public void InitColor()
    {
        if (SelectStatus != SelectStatus.Cancel)
        {
            mSpriteRenderer.color = defaultColor;
        }
    }

    public void SetSelectColor()
    {
        if (selectStatus != SelectStatus.Cancel)
        {
            mSpriteRenderer.color = inColor;
        }
    }
    /// <summary>
    /// Paints defaultColor, like InitColor, and likewise only for a selected cell.
    /// </summary>
    public void SetDisabledColor()
    {
        if (selectStatus != SelectStatus.Cancel)
        {
            mSpriteRenderer.color = defaultColor;
        }
    }


}
