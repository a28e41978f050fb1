/*
 * A selectable item button in the editor's item bar. SetItemInfo fills its name and sprite from
 * the item chart. A click either raises onPointDownEvent to select the item or, once it is
 * selected, asks SceneEditController to cancel the selection. Dragging suspends selection, so a
 * drag does not select the item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using XLua;
using UnityEngine.EventSystems;


public class UISceneItem : UIButtonItem
{
    public Image itemImage;//画道具图片
    public Text itemText;//道具的名字

    [SerializeField]
    public SceneItemChart sceneItemInfo;//道具具备的属性
    public Button button;//道具的按钮

    public bool isClick = false;
    public delegate void OnPointDown(UISceneItem item);
    public event OnPointDown onPointDownEvent;
    public bool isSelectItem = true;
    void Start()
    {
        button.onClick.AddListener(() => {
            // isClick becomes true only when the event was actually raised. During a drag, or with
            // no subscriber, a first click changes nothing.
            if (isClick)
            {
                SceneEditController.Instance.CancleSelectItem();
            }
            else if (isSelectItem && onPointDownEvent != null)
            {
                onPointDownEvent(this);
                isClick = true;
            }
            Debug.Log(isClick);
        });
    }

    void Update()
    {
    }

    protected override void PointerBeginDrag()
    {
        base.PointerBeginDrag();
        isSelectItem = false;
    }

    protected override void PointerEndDrag()
    {
        base.PointerEndDrag();
        isSelectItem = true;
    }

    public void SetItemInfo(SceneItemChart info)
    {
        sceneItemInfo = info;
        SetText(info.sceneItemName);
        Debug.Log(info.id + ChartManager.Instance.GetItemInfoByID(info.id).texture);
        // The chart's texture name is passed both as the asset name and under the Texture/2019/
        // path. If no sprite loads, the previous image stays.
        Sprite spr = AssetManager.Instance.LoadSprite(ChartManager.Instance.GetItemInfoByID(info.id).texture, "Texture/2019/" + ChartManager.Instance.GetItemInfoByID(info.id).texture);
        if (spr != null)
        {
            SetImage(spr);
        }

    }

    public void SetImage(Sprite spr)
    {
        itemImage.sprite = spr;
    }

    public void SetText(string text)
    {
        itemText.text = text;
    }
    protected override void PointerDown()
    {
        base.PointerDown();
    }

    protected override void PointerUp()
    {
        base.PointerUp();
    }
}
