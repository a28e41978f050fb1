/*
 * Manages a set of HUIToggle children as radio buttons, check boxes or a multi-select list. Start
 * collects the toggles, configures them by toggleType and routes each click to OnToggleClickEvent.
 * That method tracks the last selected index, reports it through a single Action<int> callback and
 * keeps the number of selected toggles between minSelect and maxSelect. OnEnable can re-collect
 * the toggles, but group membership and click handlers are set up only once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 类用途：    页签组件
/// </summary>
[RequireComponent(typeof(ToggleGroup))]
public class UIToggleRoot : MonoBehaviour
{
    /// <summary>
    /// 页签组件列表
    /// </summary>
    public List<HUIToggle> m_Toggles;

    /// <summary>
    /// 事件触发方法
    /// </summary>
    private Action<int> onToggleSelect;
   
    /// <summary>
    /// 页签合集
    /// </summary>
    private ToggleGroup group;

    /// <summary>
    ///  是否进行页签刷新
    /// </summary>
    public bool enableRefresh = true;

    /// <summary>
    /// 页签类型
    /// </summary>
    public ToggleType toggleType;

    /// <summary>
    /// 最小选择项
    /// </summary>
    public int minSelect = 0;
    
    /// <summary>
    /// 最大选择项
    /// </summary>
    public int maxSelect = 0;

    //最后一次触发点击的索引
    private int lastSelectIndex = -1;

    void Start()
    {
        Init();
        InitToggleGroup();
    }

    void OnEnable()
    {
        if (enableRefresh)
        { 
            // On the first enable this runs before Start, so Init runs twice at startup. It only
            // rebuilds the list and resets lastSelectIndex, leaving group membership and click
            // handlers as they were.
            Init();
        }   
    }

    public void Init()
    {
        m_Toggles = GetComponentsInChildren<HUIToggle>().ToList();
        lastSelectIndex = -1;
    }

    /// <summary>
    /// 初始化合集
    /// </summary>
    private void InitToggleGroup()
    {
        group = GetComponent<ToggleGroup>();
        switch (toggleType)
        {
            case ToggleType.Multiterm:
                // Turns on the first minSelect toggles, so minSelect must not exceed the number of
                // toggles or the indexing throws.
                for (int i = 0; i < minSelect; i++)
                {
                    m_Toggles[i].isOn = true;
                }
                break;
            case ToggleType.CheckBox:
                    
                 break;
            case ToggleType.Radio:
                for (int i = 0; i < m_Toggles.Count; i++)
                {
                    m_Toggles[i].group = group;
                }

                // Radio mode guarantees one selection: if no toggle is on, the first one is turned
                // on.
                if (m_Toggles.Count > 0 && GetSelectCount() <= 0)
                {
                    m_Toggles[0].isOn = true;
                }
                break;
        }
     
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            m_Toggles[i].SetClickEvent(OnToggleClickEvent);
            m_Toggles[i].SetSelectEvent(OnToggleSelectEvent);
        }
    }

    void Update()
    { 
      
    }



    /// <summary>
    /// 添加页签
    /// </summary>
    public void AddToggleItem(HUIToggle toggle)
    {
        m_Toggles.Add(toggle);
        // group is assigned in InitToggleGroup, so a toggle added before Start gets a null group.
        // The new toggle is turned on as soon as it is added.
        toggle.group = this.group;
        //初始化rect
        InitToggleRect(toggle);
        toggle.isOn = true;
    }

    private void InitToggleRect(HUIToggle toggle)
    {
        RectTransform rect = toggle.GetComponent<RectTransform>();
        rect.SetParent(transform);
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;
        // Only the click handler is registered here, not the select handler that InitToggleGroup
        // also adds.
        toggle.SetClickEvent(OnToggleClickEvent);

    }


    /// <summary>
    /// 获取选择页签的索引
    /// </summary>
    public int GetSelectIndex()
    {
        // Returns the highest index whose toggle is on. With none on it returns 0, the same result
        // as when only the first is on. Example: with toggles 1 and 3 on, the result is 3.
        int _index = 0;
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].isOn)
            {
                _index = i;
            }
        }
        return _index;
    }

    /// <summary>
    /// 获取已经选择的个数
    /// </summary>
    public int GetSelectCount()
    {
        int _count = 0;
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].isOn)
            {
                _count++;
            }
        }
        return _count;
    }

    /// <summary>
    /// 返回选择的多个索引
    /// </summary>
    /// <returns></returns>
    public int[] GetSelectIndexs()
    {
        List<int> temp = new List<int>();
        //找出选中的选项
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].isOn)
            {
                temp.Add(i);
            }
        }
        return temp.ToArray();
    }
    /// <summary>
    /// 选中页签
    /// </summary>
    /// <param name="index"></param>
    public void SelectToggle(int index)
    {
        if (index >= 0 && index < m_Toggles.Count)
        {
            m_Toggles[index].isOn = true;
            lastSelectIndex = index;
            //如果事件触发没为空  则触发选择事件
            if (onToggleSelect != null)
            {
                onToggleSelect(index);
            }
        }
    }

    /// <summary>
    /// 选中页签
    /// </summary>
    /// <param name="index"></param>
    public void SetToggleIndex(int index)
    {
        if (index >= 0 && index < m_Toggles.Count)
        {
            // Same as SelectToggle, but without calling onToggleSelect.
            m_Toggles[index].isOn = true;
            lastSelectIndex = index;

        }
    }

    /// <summary>
    ///  页面切换触发选择方法
    /// </summary>
    /// <param name="index"></param>
    public void OnToggleClickEvent(HUIToggle toggle)
    {
            //如果改变切换页签，则激活事件，否则不激活事件（多选时每次点击都改变了选择）
            if (lastSelectIndex != GetSelectIndex())
            {
                // Radio example: lastSelectIndex is 0 and the user clicks toggle 2, so
                // GetSelectIndex gives 2, which is stored and reported. Clicking the radio that is
                // already selected leaves the index unchanged and returns early, which skips the
                // callback and the min/max checks. Other types fall through and report on every
                // click.
                lastSelectIndex = GetSelectIndex();
            }
            else if (toggleType == ToggleType.Radio)
            {
                return;
            }

        //如果事件触发没为空  则触发选择事件
        if (onToggleSelect != null)
        {
            // The callback runs before the min/max corrections below, so it sees the selection as
            // the click left it.
            onToggleSelect(lastSelectIndex);
        }

        //如果少于最小选择个数，重选
        if (GetSelectCount() < minSelect)
        {
            toggle.isOn = true;
        }

        //如果超出最大选择个数，取消选择
        if (GetSelectCount() > maxSelect)
        {
            // Example: maxSelect is 2 and two toggles are on. Clicking a third gives a count of 3,
            // so the clicked toggle is turned back off.
            toggle.isOn = false;
        }
    }

    public void OnToggleSelectEvent(HUIToggle toggle)
    {
       
    }


    /// <summary>
    /// 设置页签事件
    /// </summary>
    /// <param name="onSelect"></param>
    public void SetToggleSelect(Action<int> onSelect)
    {
        onToggleSelect = onSelect;
    }

    /// <summary>
    /// 选择没有被选中的页签
    /// </summary>
    /// <returns></returns>
    public int GetFreeToggleIndex()
    {
        // Returns the highest index of an interactable toggle, or -1 if none is interactable; isOn
        // is not checked.
        int _index = -1;
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if(m_Toggles[i].interactable)
            {
                _index = i;
            }
        }
        return _index;
    }


    /// <summary>
    /// 选择多个页签
    /// </summary>
    /// <param name="indexs"></param>
    public void SelectToggles(int[] indexs)
    {

        // Does nothing unless toggleType is Multiterm.
        if (toggleType == ToggleType.Multiterm)//如果是多选
        {
            for (int i = 0; i < indexs.Length; i++)
            {
                // Only the upper bound is checked here. SelectToggle also drops negative indices,
                // and each accepted index fires onToggleSelect.
                if (indexs[i] < m_Toggles.Count)
                    SelectToggle(indexs[i]);
            }
        }

    }


}
