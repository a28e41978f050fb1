/*
 * Ranking panel with tabs. Selecting a tab clears the list, posts a request for that tab's ranking
 * and fills rows from the reply. Each display selects tab 0, and shutting the panel clears the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelRanking : UIPanelExtension
{
    public UIListView uIListView;
    public UIToggleRoot toggleRoot;
    int selectIndex = 0;
    public override void OnPanelCreate()
    {
        base.OnPanelCreate();
        uIListView.Init();
        toggleRoot.SetToggleSelect(OnToggleSelect);

    }
    public override void OnPanelDisplay()
    {
        base.OnPanelDisplay();
        toggleRoot.SelectToggle(0);
    }
    private void OnToggleSelect(int index)
    {
        selectIndex = index;
        LoadRankingData(selectIndex);

    }
    public override void OnPanelRefersh()
    {
        base.OnPanelRefersh();
    }
    public void LoadRankingData(int type)
    {
        uIListView.ClearItems();
        Debug.Log("加载排行榜信息" + type);

        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("advance_design_challenge_levelrank"), (byte[] b) =>
        {
            // A reply for a tab that is no longer selected is dropped, so a slow response cannot
            // add rows under a newer tab. For example, after switching from tab 0 to tab 1, a late
            // reply for tab 0 is ignored.
            if (type != selectIndex)
            {
                return;
            }
            List<GameUserVo> ranking = new List<GameUserVo>();
            MessageData message = MessageData.CreateMessage(b);
            message.Pakcet2Object(ranking);
            for (int i = 0; i < ranking.Count; i++)
            {
                uIListView.AddItem<UIRankingItem>().SetInfo(i, selectIndex, ranking[i]);
            }


        }, (string e) =>
        {
            UITipsWindow.Instance.ShowDialog(e, true);
        }, () =>
           {
               // The request content is just the tab index.
               return type;
           });
    }
    public override void OnPanelShut()
    {
        base.OnPanelShut();
        uIListView.ClearItems();
    }
}
