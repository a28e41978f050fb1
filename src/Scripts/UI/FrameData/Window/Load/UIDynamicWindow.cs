/*
 * Builds an editor panel for a scene item. On Start it loads the SceneItemMeta table.
 * ShowDynamicWindow picks the rows whose item_id matches the item, creates one input control per
 * row under root, and appends an OK button. It then sizes root and pre-fills the controls from the
 * item's stored metas. On OK, every control's tag and selected value is written back to the item
 * through PutItemMeta. ClearWindow tears the controls down whenever the window is reopened or
 * disabled, so uidynamicBases only ever holds the current item's controls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Xml.Serialization;

//动态加载物品或者障碍物出来的窗口
public class UIDynamicWindow : HWindowBase
{
    /// <summary>
    /// Loaded once in Start; ShowDynamicWindow filters it by item_id on every call.
    /// </summary>
    private List<SceneItemMeta> itemMetas;
    private List<UIDynamicBase> uidynamicBases = new List<UIDynamicBase>();
    private SceneItemBase currentItem;
    public Transform root;
    // Use this for initialization
    void Start()
    {
        itemMetas = TableFileReader.Instance.LoadToBean<SceneItemMeta>(typeof(SceneItemMeta));
    }
    override
    protected void OnWindowEnable()
    {
        base.OnWindowEnable();
    }
    override
    protected void OnWindowDisable()
    {
        base.OnWindowDisable();
        ClearWindow();
    }
    //关闭这个面板的时候清理当前面板的状态
    private void ClearWindow()
    {
        // Destroys the parent object of the first Button found under root, then every control
        // tracked in uidynamicBases.
        Button removeBtn = root.GetComponentInChildren<Button>();
        if (removeBtn != null)
        {
            //先销毁删除这个对象
            GameObject.Destroy(root.GetComponentInChildren<Button>().transform.parent.gameObject);
        }
        for (int i = 0; i < uidynamicBases.Count; i++)
        {
            GameObject.Destroy(uidynamicBases[i].gameObject);
        }
        uidynamicBases.Clear();
    }
    public void ShowDynamicWindow(SceneItemBase item)
    {
        this.Display();
        //显示窗口之前先清理掉以前的面板
        ClearWindow();
        string item_id = item.ID;
        // Rows with no matching item_id produce a panel holding only the OK button.
        List<SceneItemMeta> items = itemMetas.FindAll(meta => meta.item_id == item_id);
        for (int i = 0; i < items.Count; i++)
        {
            DynamicCreate(items[i]);
        }
        AddEndButton();
        //设置root的面板大小
        GridLayoutGroup gridLayout = root.GetComponent<GridLayoutGroup>();

        // One grid cell per control plus one for the OK button. For example, 3 controls with
        // cellSize.y 60 give a height of 60 * 4 = 240.
        Single height = gridLayout.cellSize.y;
        int count = uidynamicBases.Count + 1;
        RectTransform rect = root.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height * count);

        currentItem = item;
        if (currentItem == null)
        {
            return;
        }
        // Stored values are matched to controls by tag (the meta_key). Tags with no matching
        // control are skipped.
        List<MetaValue> mvalues = currentItem.sceneItemInfos.metas;
        for (int i = 0; mvalues != null && i < mvalues.Count; i++)
        {
            UIDynamicBase ibase = uidynamicBases.Find(dynamicBase => dynamicBase.GetTag() == mvalues[i].tag);
            if (ibase != null)
                ibase.SetValue(mvalues[i].value);
        }
    }

    private void AddEndButton()
    {
        GameObject removeObj = GameObject.Instantiate(Resources.Load("UI/Button/Button_OK") as GameObject);
        RectTransform rect = removeObj.GetComponent<RectTransform>();
        rect.transform.SetParent(root);
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;
        // The button's only action is OnButtonClick, which validates the inputs and commits the
        // values.
        removeObj.GetComponentInChildren<Button>().onClick.AddListener(OnButtonClick);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// The control type is chosen by substring of meta_key, checked in order: "toggle", then
    /// "slider", then "input". A key containing none of these creates nothing. For toggles,
    /// meta_value is converted to a list of tag/value pairs, each value parsed as a float. For
    /// sliders, meta_value is converted to a float list. In every case meta_value2 becomes the
    /// visible title and meta_key becomes itemTag.
    /// </summary>
    private void DynamicCreate(SceneItemMeta meta)
    {
        //DynamicToggle,DynamicInput,DynamicSlider 根据meta_key的名称创建
        if (meta.meta_key.Contains("toggle"))
        {
            UIDynamicToggle toggle = GameObject.Instantiate(Resources.Load("UI/UIDynamicToggle") as GameObject).GetComponent<UIDynamicToggle>();
            toggle.transform.SetParent(root);
            RectTransform rect = toggle.GetComponent<RectTransform>();
            rect.localPosition = Vector3.zero;
            rect.localScale = Vector3.one;
            ITableAnalystd analytsd = TableFileReader.Instance.GetCurrentAnalystd();
            List<MetaValue> values = analytsd.Convert2List(typeof(List<MetaValue>), meta.meta_value) as List<MetaValue>;
            for (int i = 0; i < values.Count; i++)
            {
                toggle.AddToggle(values[i].tag, Single.Parse(values[i].value));
            }
            toggle.SetTag(meta.meta_value2);
            toggle.itemTag = meta.meta_key;
            uidynamicBases.Add(toggle);
        }
        else if (meta.meta_key.Contains("slider"))
        {
            UIDynamicSlider slider = GameObject.Instantiate(Resources.Load("UI/DynamicSlider") as GameObject).GetComponent<UIDynamicSlider>();
            slider.transform.SetParent(root);
            RectTransform rect = slider.GetComponent<RectTransform>();
            rect.localPosition = Vector3.zero;
            rect.localScale = Vector3.one;
            ITableAnalystd analytsd = TableFileReader.Instance.GetCurrentAnalystd();
            List<Single> values = analytsd.Convert2List(typeof(List<Single>), meta.meta_value) as List<Single>;
            for (int i = 0; i < values.Count; i++)
            {
                slider.AddItem(values[i]);
            }
            slider.SetTag(meta.meta_value2);
            slider.itemTag = meta.meta_key;
            uidynamicBases.Add(slider);

        }
        else if (meta.meta_key.Contains("input"))
        {
            UIDynamicInput input = GameObject.Instantiate(Resources.Load("UI/DynamicInput") as GameObject).GetComponent<UIDynamicInput>();
            input.transform.SetParent(root);
            RectTransform rect = input.GetComponent<RectTransform>();
            rect.localPosition = Vector3.zero;
            rect.localScale = Vector3.one;
            input.text_title.text = meta.meta_value2;
            input.itemTag = meta.meta_key;
             uidynamicBases.Add(input);
        }
    }
    /// <summary>
    /// Any input field failing GameUtils.StrCheck shows a tip and aborts before any value is
    /// written, so the item is never partly updated.
    /// </summary>
    private void OnButtonClick()
    {
        foreach (var i in uidynamicBases)
        {
            if (i is UIDynamicInput && !GameUtils.StrCheck((i as UIDynamicInput).input.text))
            {
                UITipsWindow.Instance.ShowDialog("输入内容不合法",true);
                return;
            }
        }
        for (int i = 0; i < uidynamicBases.Count; i++)
        {
            // Every control is written, not just changed ones, and the window then shuts.
            currentItem.PutItemMeta(uidynamicBases[i].GetTag(), string.Empty + uidynamicBases[i].GetSelectValue());
            
        }
        this.Shut();
    }
}
