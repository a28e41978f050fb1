/*
 * Mail window holding a list view, a content panel and private fields for the current email and
 * all emails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;

public class UIMainEmailWindow : HWindowBase
{
    /// <summary>
    /// 列表
    /// </summary>
    public UIListView list_email;
    /// <summary>
    /// 右边显示内容
    /// </summary>
    public UIEmailContentPanel uimainemailwindow;

    private Email currentEmail;

    private List<Email> emails = new List<Email>();
}
