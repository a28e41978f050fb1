/*
 * Base for panels. Show and hide switch the GameObject's active state, and raycast blocking goes
 * through the CanvasGroup that Start caches.
 */
using UnityEngine;

///<summary>
///界面中的控件基类（页面UIPanel的基类）：显示隐藏与射线阻挡
///<summary>
public class HUIWidget : MonoBehaviour
{
    /// <summary>
    /// 所属窗口
    /// </summary>
    public HWindowBase windowParent { get; set; }

    /// <summary>
    /// 页面状态
    /// </summary>
    public PanelStatus panelStatus;

    private CanvasGroup canvasGroup;

    /// <summary>
    /// Overrides must call base.Start. The raycast methods need Start to have run first, or the
    /// cached CanvasGroup is unset.
    /// </summary>
    public virtual void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void ShowWidget()
    {
        gameObject.SetActive(true);
    }

    public void HideWidget()
    {
        gameObject.SetActive(false);
    }

    public void ShowBlocksRaycasts()
    {
        canvasGroup.blocksRaycasts = true;
    }

    public void HideBlocksRaycasts()
    {
        canvasGroup.blocksRaycasts = false;
    }
}
