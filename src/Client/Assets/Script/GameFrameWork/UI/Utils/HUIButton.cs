/*
 * Splits a press into a down callback and an up callback, so a held on-screen key can start and
 * stop an action. Each Add call appends its listener with +=, and nothing here removes one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

///<summary>
///按下与抬起分别触发的按钮（用于方向、跳跃等需要按住的按键）
///<summary>
public class HUIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image targetSprite;

    private Action onClick;
    private Action onUp;

    ///<summary>
    ///按下事件
    ///<summary>
    public void AddOnClickListener(Action action)
    {
        onClick += action;
    }

    ///<summary>
    ///抬起事件
    ///<summary>
    public void AddOnUpListener(Action action)
    {
        onUp += action;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick();
        }
    }

    /// <summary>
    /// Unity delivers the up event to the object that got the down event, even after the pointer
    /// has left it.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp();
        }
    }
}
