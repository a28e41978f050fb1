/*
 * Keeps one number label for each paired item, cloned from the codeText template under the
 * template's own parent, plus a line of tips. AddCodeText and ChangeCodeText call each other:
 * changing an item that has no label adds one first, and adding ends by filling the label in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑主界面（Canvas_EditMain）：配对物体的编号文字与提示文字，子页面Canvas_SceneItemBar为物体栏
/// </summary>
public class UIEditMainWindow : HWindowBase
{
    public Text text_tips;
    /// <summary>
    /// 编号文字模板
    /// </summary>
    public Text codeText;

    Dictionary<TwinItem, Text> codeTexts = new Dictionary<TwinItem, Text>();

    /// <summary>
    /// 为配对物体添加编号文字
    /// </summary>
    public void AddCodeText(TwinItem item)
    {
        if (item == null || codeTexts.ContainsKey(item))
        {
            return;
        }
        codeTexts.Add(item, Instantiate(codeText, codeText.transform.parent));
        ChangeCodeText(item);
    }

    /// <summary>
    /// 更新配对物体的编号、颜色与位置
    /// </summary>
    public void ChangeCodeText(TwinItem item)
    {
        if (!codeTexts.ContainsKey(item))
        {
            AddCodeText(item);
            return;
        }
        Text text = codeTexts[item];
        // Concatenating with an empty string turns the number into its text.
        text.text = item.number + string.Empty;
        text.color = item.tipColor;
        text.transform.position = item.transform.position;
    }

    public void SetText(string msg)
    {
        text_tips.text = msg;
    }
}
