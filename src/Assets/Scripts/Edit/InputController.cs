using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 输入控制：点击是否被UI挡住（UIParry），以及操作按钮的按键状态（-1 松开，0 按住，1 刚按下）
/// </summary>
public class InputController : MonoBehaviour
{
    public static InputController Instance;

    /// <summary>
    /// 本次点击落在UI上的数量，0 表示点击到场景
    /// </summary>
    public int clickCount;

    /// <summary>
    /// 挡住点击的UI画布
    /// </summary>
    public List<UIParry> parrys = new List<UIParry>();

    public int keyMoveLeft = -1;
    public int keyMoveRight = -1;
    public int keyJump = -1;
    public int keySkill0 = -1;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 点击可以落到场景上：没有被UI挡住，也不是多指操作
    /// </summary>
    public bool IsClick
    {
        get { return clickCount == 0 && Input.touchCount <= 1; }
    }

    /// <summary>
    /// 按下时检查点击位置上的UI
    /// </summary>
    public void CheckParry()
    {
        clickCount = 0;
        for (int i = 0; i < parrys.Count; i++)
        {
            parrys[i].CheckGuiRaycastObjects();
        }
    }
}
