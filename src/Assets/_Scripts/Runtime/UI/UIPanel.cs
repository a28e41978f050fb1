/*
 * A panel that lives under an HWindowBase. On Start it registers with that window, links an
 * optional UIPanelExtension as its listener, applies its default display state and gathers its
 * child animations. Display pushes it onto the window's panel stack and shows it, while Shut
 * closes it; either can run through the animation player, whose completion callback sets the final
 * status. While an animation is running, isPlayAnimation makes further Display and Shut calls
 * return early.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class UIPanel : HUIWidget
{
    public PanelType panelType;
    /// <summary>
    /// 页面默认状态
    /// </summary>
    public PanelDisplayType displayType;

    /// <summary>
    /// 传递到页面的数据
    /// </summary>
    public object data;

    /// <summary>
    /// 页面显示事件
    /// </summary>
    public OnPanelDisplayEvent onPanelDisplay;

    /// <summary>
    /// 页面关闭事件
    /// </summary>
    public OnPanelShutEvent onPanelShut;

    /// <summary>
    /// 页面事件接口
    /// </summary>
    private IUIPanelListener uipanelListener;

    /// <summary>
    /// 页面事件扩展类
    /// </summary>
    private UIPanelExtension panelExtension;

    private UIAnimationPlayer animationPlayer=new UIAnimationPlayer();
    //窗口动效中，标识动效状态
    private bool isPlayAnimation;

    public override void Start()
    {
        base.Start();
         //结构树创建
        HWindowBase parent=GetComponentInParent<HWindowBase>();
        // The panel must sit under an HWindowBase, because windowParent is used by Display,
        // CloseAction and StartPanel.
        windowParent = parent;

        panelExtension = GetComponent<UIPanelExtension>();
        if (panelExtension != null)
        {
            panelExtension.BasePanel = this;
            uipanelListener = panelExtension;
        }
        OnCreate();
        parent.AddPanel(this.name, this);
        // The default show or close runs here, before InitAnimation hands the child animations to
        // the player.
        InitDisplay();

        InitAnimation();
    }

    /// <summary>
    /// 初始化动画
    /// </summary>
    /// <returns></returns>
    public UIAnimationPlayer InitAnimation()
    {
        // Only UIAnimation components whose independence flag is false are given to the panel's
        // player.
        animationPlayer.InitAnimations((from animation in GetComponentsInChildren<UIAnimation>() where !animation.independence select animation).ToList());
        return animationPlayer;
    }

    protected virtual void OnCreate()
    {
        //触发事件
        if (uipanelListener != null)
        {
            uipanelListener.OnPanelCreate();
        }
    }

    public void SetPanelListener(IUIPanelListener listener)
    {
        uipanelListener = listener;
    }

    public UIPanelExtension GetPanelExtension()
    {
        return panelExtension;
    }
    /// <summary>
    /// 带参数显示页面
    /// </summary>
    /// <param name="data"></param>
    public virtual void Display(object data)
    {
        this.data = data;
        // The listener receives OnPanelDisplay() inside Display and then OnPanelDisplay(data)
        // here. The data call is made even when Display returned early because the panel was
        // already shown.
        Display();
        if (uipanelListener != null)
        {
            uipanelListener.OnPanelDisplay(data);
        }
    }

    private void InitDisplay()
    {
        //如果这个页面默认是开启
        switch (displayType)
        {
            case PanelDisplayType.DefaultDisplay:
                Display();
                break;
            case PanelDisplayType.DefaultShut:
                CloseAction();
                break;
        }
    }


    /// <summary>
    /// This is the final step of closing. It runs either at once or as the close animation's
    /// callback, and it clears isPlayAnimation so the panel accepts Display again.
    /// </summary>
    private void CloseAction()
    {
        windowParent.PopPanel(this);
        HideWidget();
        isPlayAnimation = false;
       panelStatus=PanelStatus.Close;
       HideBlocksRaycasts();
        Debug.Log("已关闭："+this.name);
    }

    private void ShowAction()
    {
        isPlayAnimation = false;
        panelStatus = PanelStatus.Show;
        ShowBlocksRaycasts();
    }


    public virtual void OnRefersh()
    {
        if (uipanelListener != null)
        {
            uipanelListener.OnPanelRefersh();
        }
    }  

    protected virtual void OnDisplay()
    {
        //如果页面扩展不为空  则触发页面显示
        if (uipanelListener != null)
        {
            uipanelListener.OnPanelDisplay();
        }
        //执行页面显示事件
        onPanelDisplay.Invoke();

        OnRefersh();
    }

    /// <summary>
    /// The push and ShowWidget run on every call, before the guard. Only OnDisplay and the status
    /// change are skipped when the panel is animating or already shown.
    /// </summary>
    public  void Display()
    {
        //加入窗口栈管理
        windowParent.PushPanel(this);
        //显示页面
        ShowWidget();

        //如果正在动画中或者已经显示，直接退出
        if (isPlayAnimation||panelStatus==PanelStatus.Show)
        {
            return;
        }
        //初始化页面显示状态
        OnDisplay();
        // With animations, the status becomes Show only when ShowAction runs as the animation's
        // callback; without them, it is set immediately.
        if(animationPlayer.GetCount() > 0)
        {
            isPlayAnimation = true;
            animationPlayer.PlayUIAnimation(ShowAction,0);   
        }
        else
        {
            ShowAction();
        }
    }

    /// <summary>
    /// 页面关闭时候触发
    /// </summary>
    public virtual void OnShut()
    {
        //如果页面扩展不为空  则触发页面关闭
        if (uipanelListener != null)
        {
            uipanelListener.OnPanelShut();
        }
        //执行页面关闭
        onPanelShut.Invoke();
    }

    /// <summary>
    /// 页面关闭
    /// </summary>
    public  void Shut()
    {
        if (isPlayAnimation || panelStatus == PanelStatus.Close)
        {
            return;
        }
        Debug.Log("关闭+" + this.name + isPlayAnimation + panelStatus + animationPlayer.GetCount());
        if (animationPlayer.GetCount() > 0)
        {
            isPlayAnimation = true;
            animationPlayer.PlayUIAnimation(CloseAction,1);
        }
        else
        {
            CloseAction();
        }
        // OnShut runs right away, so listeners hear of the close before an animated close reaches
        // CloseAction.
        OnShut();
    }

    /// <summary>
    /// 射线返回方法
    /// </summary>
    public virtual void Escape()
    {
          // The default back action only shuts the panel; subclasses can override it.
          Shut();
    }

    /// <summary>
    /// 开启子页面
    /// </summary>
    /// <param name="panelName"></param>
    public void StartPanel(string panelName)
    {
        windowParent.OpenChildPanel(panelName);
    }

    [System.Serializable]
    public class OnPanelDisplayEvent : UnityEvent
    {
    }
    [System.Serializable]
    public class OnPanelShutEvent : UnityEvent
    {
    }
}
