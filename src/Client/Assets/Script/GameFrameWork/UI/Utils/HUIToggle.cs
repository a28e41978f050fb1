/*
 * A toggle whose group serves only as a container. Turning one on searches the group object's
 * children, inactive ones too, and turns off every other toggle that points at the same group. The
 * setter then raises onValueChanged, and also onSelect when the value is on. OnPointerUp sets the
 * value and then always raises onClick.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

///<summary>
///页签：有合集时点击选中并取消合集内其他页签，没有合集时点击切换选中状态
///<summary>
public class HUIToggle : Selectable, IPointerUpHandler
{
    [Serializable]
    public class ToggleEvent : UnityEvent<bool>
    {
    }

    public ToggleEvent onValueChanged = new ToggleEvent();

    /// <summary>
    /// 页签合集
    /// </summary>
    public ToggleGroup group { get; set; }

    [SerializeField]
    private bool m_IsOn;

    private Action<HUIToggle> onClick;
    private Action<HUIToggle> onSelect;

    public bool isOn
    {
        get { return m_IsOn; }
        set
        {
            // Returning on an unchanged value stops the clearing loop from recursing, and stops
            // repeated sets from raising events again.
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (value && group != null)
            {
                foreach (HUIToggle toggle in group.GetComponentsInChildren<HUIToggle>(true))
                {
                    if (toggle != this && toggle.group == group)
                    {
                        toggle.isOn = false;
                    }
                }
            }
            onValueChanged.Invoke(value);
            if (value && onSelect != null)
            {
                onSelect(this);
            }
        }
    }

    ///<summary>
    ///点击事件
    ///<summary>
    public void SetClickEvent(Action<HUIToggle> action)
    {
        onClick = action;
    }

    ///<summary>
    ///选中事件
    ///<summary>
    public void SetSelectEvent(Action<HUIToggle> action)
    {
        onSelect = action;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!interactable)
        {
            return;
        }
        // With a group the value is forced on, so clicking a toggle that is already selected
        // changes nothing but still raises onClick; without a group the value flips.
        isOn = group != null || !isOn;
        if (onClick != null)
        {
            onClick(this);
        }
    }
}
