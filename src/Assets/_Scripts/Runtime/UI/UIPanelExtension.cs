/*
 * IUIPanelListener lists the callbacks that UIPanel sends during its lifecycle. UIPanelExtension
 * implements each one as an empty virtual, so a subclass on the same object overrides only the
 * ones it needs.
 */
using UnityEngine;

/// <summary>
/// UI页面接口
/// </summary>
public interface IUIPanelListener
{
    void OnPanelCreate();

    /// <summary>
    /// 显示页面
    /// </summary>
    void OnPanelDisplay();

    /// <summary>
    /// 带参数显示页面
    /// </summary>
    void OnPanelDisplay(object data);

    /// <summary>
    /// 更新页面
    /// </summary>
    void OnPanelRefersh();
    /// <summary>
    /// 冻结页面
    /// </summary>
    void OnPanelShut();
}

/// <summary>
/// UI页面扩展
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIPanelExtension : MonoBehaviour, IUIPanelListener
{
    private UIPanel basePanel;

    public virtual void OnPanelCreate()
    {
    }

    public UIPanel BasePanel
    {
        get
        {
            return basePanel;
        }
        set
        {
            // Only the first non-null assignment sticks; later sets are ignored while a panel is
            // stored.
            if(basePanel == null)
            {
                basePanel = value;
            }
        }
    }

    public virtual void OnPanelDisplay()
    {
    }

    public virtual void OnPanelDisplay(object data)
    {
    }


    public virtual void OnPanelRefersh()
    {
    }

    public virtual void OnPanelShut()
    {
    }
}
