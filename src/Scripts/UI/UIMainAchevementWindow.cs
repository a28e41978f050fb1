/*
 * Achievements window. On enable it posts the user ID, unpacks the player's achievement progress
 * into nList and fills the list. Entries are ordered with claimable ones first (plan at or above
 * the condition, state 0), then unfinished ones with state 0, then those with state 1.
 * ChangeStatus edits nList locally, and the public Sort rebuilds the list from it and scrolls back
 * to the top.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 成就界面
/// </summary>
public class UIMainAchevementWindow : HWindowBase
{
    /// <summary>
    /// Last list received from the server. ChangeStatus and Sort() both work on it.
    /// </summary>
    List<NetAchevement> nList = new List<NetAchevement>();
    public UIListView listView;
    public GameObject descPanel;
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        listView.Init();
        UITipsWindow.Instance.ShowDialogLoading("正在获取数据");
        List<AchievementInfo> achList = ChartManager.Instance.GetAchievementInfo();
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.AchevementUrl, (b) => {
            List<NetAchevement> netList = new List<NetAchevement>();
            MessageData info = MessageData.CreateMessage(b);
            info.Pakcet2Object(netList);
            UITipsWindow.Instance.CloseDialogLoading();
            nList = netList;
            Sort(netList);
        }, (e) =>
        {
            UITipsWindow.Instance.ShowDialog(e, true);
        }, () =>
        {
            return UserInfoManager.userinfo.id;
        });
    }

    public void ChangeStatus(int schID)
    {
        NetAchevement na = nList.Find(achievement =>
        {
            return achievement.achId == schID;
        });
        if(na != null)
        {
            // Only the local copy changes and no request is sent. The list shows it after the next
            // Sort.
            na.state = 1;
        }
    }

    public void Sort()
    {
        Sort(nList);
        listView.MoveTop();
    }

    void Sort(List<NetAchevement> netList)
    {
        listView.ClearItems();
        foreach (NetAchevement na in netList)
        {
            AchievementInfo ai = ChartManager.Instance.GetAchievementById(na.achId + "");
            // Each of the three passes looks up the achievement's condition. For example, with
            // condition 10, plan 12 and state 0 goes first, plan 5 and state 0 goes second, and
            // any state 1 goes third. Entries with any other state value appear in no pass.
            if (na.plan >= ai.condition && na.state == 0)
            {
                Add(ai, na);
            }
        }

        foreach (NetAchevement na in netList)
        {
            AchievementInfo ai = ChartManager.Instance.GetAchievementById(na.achId + "");
            if (na.plan >= ai.condition && na.state == 0)
            {
                continue;
            }
            else if (na.state == 0)
            {
                Add(ai, na);
            }
        }
        
        foreach (NetAchevement na in netList)
        {
            AchievementInfo ai = ChartManager.Instance.GetAchievementById(na.achId + "");
            if (na.plan >= ai.condition && na.state == 0)
            {
                continue;
            }
            else if (na.state == 1)
            {
                Add(ai, na);
            }
        }
        
    }

    void Add(AchievementInfo ai , NetAchevement na)
    {
        GameObject item = listView.AddItem(1);
        UIMainAchevementItem uiItem = item.GetComponent<UIMainAchevementItem>();
        uiItem.SetInfo(ai , descPanel);
        uiItem.SetStatus(na.plan, na.state);
    }

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
