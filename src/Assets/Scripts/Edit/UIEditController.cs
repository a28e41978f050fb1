/*
 * Holds the edit scene's UI hooks. Awake publishes the component as Instance, and screenshots go
 * through GameUtils. The item edit bar is looked up by name in HWindowManager on every call and
 * told to show or close for one item.
 */
using System;
using UnityEngine;

/// <summary>
/// 编辑场景的界面控制：选中物体的编辑栏、场景截图
/// </summary>
public class UIEditController : MonoBehaviour
{
    public static UIEditController Instance;

    public EditMesh editMesh;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 截取当前场景，回调base64的png
    /// </summary>
    public void CaptureCurrentScene(Action<string> onCapture)
    {
        GameUtils.CaptureScreenShot(this, onCapture);
    }

    public void DisplayEditItemWindow(SceneItemBase item)
    {
        (HWindowManager.Instance.GetWindow("Canvas_SelectItemBar") as UISelectItemWindow).DisplayWindow(item);
    }

    public void CloseEditItemWindow(SceneItemBase item)
    {
        (HWindowManager.Instance.GetWindow("Canvas_SelectItemBar") as UISelectItemWindow).CloseWindow(item);
    }
}
