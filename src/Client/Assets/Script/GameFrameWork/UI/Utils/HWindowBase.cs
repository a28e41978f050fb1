/*
 * A window base that shows and hides a window by enabling its Canvas, and tracks which of its
 * child panels are shown. Awake registers the window with HWindowManager under its GameObject
 * name, then either displays it (Base mode) or turns the canvas off. Display pushes the window on
 * the manager and plays animation 0. Shut pops it and calls Finish, which hides it without
 * touching the stack and plays animation 1 before the canvas goes off. Panels register through
 * AddPanel and join panelStack as they show.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 界面状态
/// </summary>
public enum WindowState
{
    Close,
    Active
}

/// <summary>
/// 界面入栈方式
/// </summary>
public enum DisplayMode
{
    //叠加显示
    Default,
    //叠加显示，关闭时关闭其上的界面
    DefaultTop,
    //关闭其他界面后显示
    Single,
    //关闭其他界面后显示，关闭时关闭其上的界面
    SingleTop,
    //隐藏其他界面后显示，关闭时恢复被隐藏的界面
    SingleBack,
    //底层界面，场景开始时显示，不被其他界面关闭
    Base
}

///<summary>
///界面基类：以物体名注册到HWindowManager，用Canvas的开关来显示隐藏
///<summary>
[RequireComponent(typeof(Canvas))]
public class HWindowBase : MonoBehaviour
{
    public DisplayMode displayType;

    /// <summary>
    /// The default is Close, the first enum value, so a new window counts as closed until Display.
    /// </summary>
    public WindowState windowStatus { get; private set; }

    private Canvas canvas;
    private UIAnimationPlayer animationPlayer = new UIAnimationPlayer();
    //子页面
    private Dictionary<string, UIPanel> panelMap = new Dictionary<string, UIPanel>();
    //显示中的子页面
    private List<UIPanel> panelStack = new List<UIPanel>();

    protected virtual void Awake()
    {
        canvas = GetComponent<Canvas>();
        HWindowManager.Instance.RegistWindow(name, this);
        // Only animations that are not independent and do not sit under a UIPanel are collected
        // for the window's own show and close.
        animationPlayer.InitAnimations((from animation in GetComponentsInChildren<UIAnimation>() where !animation.independence && animation.GetComponentInParent<UIPanel>() == null select animation).ToList());
        // OnCreate runs before any Display, so a subclass can set up its fields before the window
        // first shows.
        OnCreate();
        if (displayType == DisplayMode.Base)
        {
            Display();
        }
        else
        {
            canvas.enabled = false;
        }
    }

    protected virtual void OnCreate()
    {
    }

    public void Display()
    {
        // The push happens before the active check, so displaying a window that is already active
        // still reaches the manager.
        HWindowManager.Instance.PushWindow(this);
        if (windowStatus == WindowState.Active)
        {
            return;
        }
        // The status is set before the hooks run, so a second Display call during the show
        // animation returns early.
        windowStatus = WindowState.Active;
        canvas.enabled = true;
        OnWindowEnable();
        if (animationPlayer.GetCount() > 0)
        {
            // Animation 0 is the show animation; OnWindowShowActionEnd runs when it ends, or at
            // once when there are no animations.
            animationPlayer.PlayUIAnimation(OnWindowShowActionEnd, 0);
        }
        else
        {
            OnWindowShowActionEnd();
        }
    }

    public virtual void Display(object data)
    {
        Display();
    }

    ///<summary>
    ///关闭界面并出栈
    ///<summary>
    public void Shut()
    {
        if (windowStatus != WindowState.Active)
        {
            return;
        }
        // The window is popped only when it was active; Finish alone hides it and leaves it on the
        // manager's stack.
        HWindowManager.Instance.PopWindow(this);
        Finish();
    }

    ///<summary>
    ///隐藏界面，不改变界面栈
    ///<summary>
    public void Finish()
    {
        if (windowStatus != WindowState.Active)
        {
            return;
        }
        windowStatus = WindowState.Close;
        OnWindowDisable();
        if (animationPlayer.GetCount() > 0)
        {
            // The canvas stays enabled while close animation 1 plays, and CloseAction turns it off
            // at the end.
            animationPlayer.PlayUIAnimation(CloseAction, 1);
        }
        else
        {
            CloseAction();
        }
    }

    private void CloseAction()
    {
        canvas.enabled = false;
        OnWindowCloseActionEnd();
    }

    public void SetDepth(int depth)
    {
        // A higher sortingOrder draws this canvas above canvases with lower values.
        canvas.sortingOrder = depth;
    }

    public void DoRefresh()
    {
        OnRefresh();
        // The loop runs over a copy, so the list can change while panels refresh.
        foreach (UIPanel panel in panelStack.ToArray())
        {
            panel.OnRefersh();
        }
    }

    public virtual void OnRefresh()
    {
    }

    protected virtual void OnWindowEnable()
    {
    }

    protected virtual void OnWindowDisable()
    {
    }

    protected virtual void OnWindowShowActionEnd()
    {
    }

    protected virtual void OnWindowCloseActionEnd()
    {
    }

    public void AddPanel(string name, UIPanel panel)
    {
        // Adding a second panel under the same name replaces the first.
        panelMap[name] = panel;
    }

    ///<summary>
    ///页面显示时入栈，普通页面会关闭其他显示中的普通页面
    ///<summary>
    public void PushPanel(UIPanel panel)
    {
        // A panel already in the stack is not added twice.
        if (panelStack.Contains(panel))
        {
            return;
        }
        if (panel.panelType == PanelType.Normal)
        {
            // Showing a Normal panel shuts every other Normal panel, while Fixed panels are left
            // alone. For example, with Normal A and Fixed F showing, pushing Normal B shuts A and
            // leaves F. The loop runs over a copy so the list can change while panels shut.
            foreach (UIPanel p in panelStack.ToArray())
            {
                if (p.panelType == PanelType.Normal)
                {
                    p.Shut();
                }
            }
        }
        panelStack.Add(panel);
    }

    public void PopPanel(UIPanel panel)
    {
        panelStack.Remove(panel);
    }

    public UIPanel GetChildPanel(string name)
    {
        UIPanel panel = null;
        // A missing name logs an error and returns null.
        if (!panelMap.TryGetValue(name, out panel))
        {
            Debug.LogError("don't contain the panel " + name);
        }
        return panel;
    }

    public T GetChildPanelExtension<T>() where T : UIPanelExtension
    {
        // The first panel whose extension is a T wins; dictionary order is not defined, so with
        // several matches which one returns is not fixed.
        foreach (UIPanel panel in panelMap.Values)
        {
            if (panel.GetPanelExtension() is T)
            {
                return (T)panel.GetPanelExtension();
            }
        }
        return null;
    }

    public UIPanel OpenPanel(string name)
    {
        UIPanel panel = GetChildPanel(name);
        panel.Display();
        return panel;
    }

    public void OpenChildPanel(string name)
    {
        OpenPanel(name);
    }
}
