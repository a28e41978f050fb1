/*
 * Lists the placeable scene items of one type at a time, taken from the scene item chart, and
 * tracks which row is highlighted. AddAndShow rebuilds the list when a different type is asked
 * for. A pointer-down on any row goes to OnButtonClick, which hands the row to the registered
 * listener and recolors the rows so the clicked one shows selectColor and the others show
 * disableColor. ClearSelectStatus returns every row to disableColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEditBar : UIPanel
{
    public GameObject item;
    public Transform content;
    public RectTransform contentRect;
    public UIListView list;
    public Color selectColor;
    public Color disableColor;
    List<SceneItemChart> charts = new List<SceneItemChart>();
    IEditButtonListener editButtonListener;
    Vector2 defaultSize;
    /// <summary>
    /// Type currently shown. -1 means none yet, so the first AddAndShow call with any type other
    /// than -1 rebuilds the list.
    /// </summary>
    int current = -1;
    protected override void OnCreate()
    {
        base.OnCreate();
        InitData();
    }

    void Update()
    {

    }

    public void SetEditButtonListener(IEditButtonListener listener)
    {
        editButtonListener = listener;
    }
    void InitData()
    {
        charts = ChartManager.Instance.GetSceneItemChart();
        defaultSize = contentRect.sizeDelta;
        list.Init();
    }
    //添加不同类型的可放置物体
    public void AddAndShow(int intType)
    {
        SceneEditController.status = EditStatus.SelectWindow;
        // The status is set to SelectWindow even on a repeat call. Asking again for the type
        // already shown returns here and leaves the list and the selection untouched. Switching
        // types cancels the selected scene item before the rebuild.
        if (intType != current)
        {
            current = intType;
            SceneEditController.Instance.CancleSelectItem();
        }
        else
        {
            return;
        }
        list.ClearItems();
        Display();
        List<SceneItemChart> typeCharts = charts.FindAll(chart => chart.type == intType);
        for (int i = 0; i < typeCharts.Count; i++)
        {
            AddItem(typeCharts[i]);
        }
        
    }
    void AddItem(SceneItemChart info)
    {
        // Charts of type 0 never get a row, so AddAndShow(0) ends with an empty list.
        if (info.type == 0)
        {
            return;
        }

        UISceneItem sceneitem =  list.AddItem().GetComponent<UISceneItem>();
        sceneitem.SetItemInfo(info);
        sceneitem.onPointDownEvent += OnButtonClick;
        sceneitem.GetComponent<Image>().color = disableColor;
    }

    public void OnButtonClick(UISceneItem sceneItem)
    {
        // Without a listener, a click changes nothing, not even the colors.
        if (editButtonListener != null)
        {
            editButtonListener.OnUISceneItemClick(sceneItem);
            sceneItem.GetComponent<Image>().color = selectColor;
            List<GameObject> tolist = list.Tolist();
            foreach (var itemObj in tolist)
            {
                UISceneItem uiItem = itemObj.GetComponent<UISceneItem>();
                // The clicked row keeps its isClick value; only the other rows are reset.
                if(sceneItem != uiItem)
                {
                    uiItem.GetComponent<Image>().color = disableColor;
                    uiItem.isClick = false;
                }
            }
        }
    }
    public void ClearSelectStatus()
    {
        
        List<GameObject> tolist = list.Tolist();
        foreach (var itemObj in tolist)
        {
            UISceneItem uiItem = itemObj.GetComponent<UISceneItem>();

            uiItem.GetComponent<Image>().color = disableColor;
            uiItem.isClick = false;
           
        }
    }
}
