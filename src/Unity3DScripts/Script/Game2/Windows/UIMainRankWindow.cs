/*
 * Leaderboard window with a week tab and a history tab, each split into designer and level
 * sub-toggles. Rankings come from UserInfoManager.currentCacheRankList, which is fetched on the
 * first enable and reused afterwards. Each sub-toggle draws one of four lists (listweek,
 * listconstructor, listhistory, listrist) into listView. The search button posts a code for the
 * current sub-tab along with the typed text, and draws the returned users in that sub-tab's
 * layout. Clicking a row loads that user's levels into playlevelListView, and each level's play
 * button downloads the level and opens EditScene in Test mode.
 */
using Assets.Script.Common;
using Assets.Script.Configs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game2
{
    public class UIMainRankWindow : HWindowBase
    {
        /// <summary>
        /// Their active state is switched only in OnWeekToggleSelect; OnWindowEnable tests the
        /// sub-toggles' parent objects for activity.
        /// </summary>
        public GameObject weekRoot;
        public GameObject historyRoot;
        public HUIToggle toggle_week;
        public HUIToggle toggle_history;
        public UIListView listView;
        public Toggle toggle_week_designer;
        public Toggle toggle_week_level;
        public Toggle toggle_history_designer;
        public Toggle toggle_history_level;
        /// <summary>
        /// Second list, showing the levels of the rank row clicked last.
        /// </summary>
        public UIListView playlevelListView;
        public GameObject text_item;
        public GameObject gold_item;
        public InputField inputfieldSearch;
        public Button btn_search;


        protected override void OnCreate()
        {
            base.OnCreate();
            // The history toggle handler only draws; root visibility follows the week toggle's off
            // event, handled in OnWeekToggleSelect.
            toggle_history.onValueChanged.AddListener(OnHistoryToggleSelect);
            toggle_week.onValueChanged.AddListener(OnWeekToggleSelect);

            toggle_week_designer.onValueChanged.AddListener(OnWeekDesignerSelect);
            toggle_week_level.onValueChanged.AddListener(OnWeekLevelSelect);

            toggle_history_designer.onValueChanged.AddListener(OnHistoryDesignerSelect);
            toggle_history_level.onValueChanged.AddListener(OnHistoryLevelSelect);

            // Both list views are initialized here, before any refresh adds items.
            listView.Init();
            playlevelListView.Init();

            btn_search.onClick.AddListener(delegate ()
            {
                // The query is read when the button is pressed and captured by the request builder
                // below.
                string str = inputfieldSearch.text;
                UITipsWindow.Instance.ShowDialogLoading("正在搜索中...");
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.SearchUserURL, delegate (byte[] b)
                {
                    UITipsWindow.Instance.CloseDialogLoading();
                    List<UserPriseVO> userlist = new List<UserPriseVO>(); 
                    MessageData mes = MessageData.CreateMessage(b);
                    mes.Pakcet2Object(userlist);
                    
                    // Results go to whichever sub-toggle is on; when none of the first three is
                    // on, the history level layout is used.
                    if (toggle_week_designer.isOn)
                    {                        
                        RefirshWeekDesigner(true, userlist);
                    }
                    else if (toggle_week_level.isOn)
                    {      
                        RefirshWeekLevel(true, userlist);
                    }
                    else if (toggle_history_designer.isOn)
                    {
                        RefirshHistoryDesigner(true, userlist);
                    }
                    else
                    {
                        RefirshHistoryLevel(true, userlist);
                    }

                }, delegate (string e)
                {
                    UITipsWindow.Instance.ShowDialog("搜索异常", true);
                }, delegate ()
                {
                    // Body: the sub-tab code from GetSelectIndex, then the search string.
                    MessageData mes = new MessageData();
                    mes.AddInt(GetSelectIndex());
                    mes.AddString(str);
                    return mes;
                });
            });
        }

        /// <summary>
        /// Maps the active sub-toggle to the code sent with a search: week designer 1, week level
        /// 2, history designer 4, and 3 otherwise, including when none is on. The checks run in
        /// that order, so the first toggle that is on wins.
        /// </summary>
        private int GetSelectIndex()
        {
            int selectIndex = 0;
            if (toggle_week_designer.isOn)
            {
                selectIndex = 1;
            }
            else if (toggle_week_level.isOn)
            {
                selectIndex = 2;
            }
            else if (toggle_history_designer.isOn)
            {
                selectIndex = 4;
            }
            else
            {
                selectIndex = 3;
            }
            return selectIndex;
        }

        protected override void OnWindowEnable()
        {
            base.OnWindowEnable();
            listView.ClearItems();
            // On the first enable the cache is null. A new RankList is assigned before the
            // request, and the response fills that object in place. On failure the cache is reset
            // to null, so the next enable tries again.
            if (UserInfoManager.currentCacheRankList == null)
            {
                UITipsWindow.Instance.ShowDialogLoading("...");
                UserInfoManager.currentCacheRankList = new RankList();
                BerryNetObj.Instance.HttpGetBytes(HttpUrls.GetRankListURL, delegate (byte[] b)
                {
                    UITipsWindow.Instance.CloseDialogLoading();
                    MessageData mes = MessageData.CreateMessage(b);
                    mes.Pakcet2Object(UserInfoManager.currentCacheRankList);
                    // After a successful load the week tab is shown with its designer list.
                    OnWeekToggleSelect(true);
                }, delegate (string e)
                {
                    UserInfoManager.currentCacheRankList = null;
                    UITipsWindow.Instance.ShowDialog(e, true);
                });
                // Returning here keeps the cached path below from running before the response
                // arrives.
                return;
            }

            // Later enables reuse the cache and redraw the sub-toggle that is both visible and on,
            // falling back to the history level list.
            if (toggle_week_designer.transform.parent.gameObject.activeSelf && toggle_week_designer.isOn)
            {
                RefirshWeekDesigner(true, UserInfoManager.currentCacheRankList.listweek);
            }
            else if (toggle_week_level.transform.parent.gameObject.activeSelf && toggle_week_level.isOn)
            {
                RefirshWeekLevel(true, UserInfoManager.currentCacheRankList.listconstructor);
            }
            else if (toggle_history_designer.transform.parent.gameObject.activeSelf && toggle_history_designer.isOn)
            {
                RefirshHistoryDesigner(true, UserInfoManager.currentCacheRankList.listhistory);

            }
            else
            {
                RefirshHistoryLevel(true, UserInfoManager.currentCacheRankList.listrist);
            }
        }
        #region 每周排行切换
        /// <summary>
        /// true shows weekRoot and hides historyRoot, and false does the reverse; the designer list
        /// is drawn only for true, because RefirshWeekDesigner ignores false.
        /// </summary>
        private void OnWeekToggleSelect(bool toggle)
        {
            if (toggle)
            {
                weekRoot.SetActive(true);
                historyRoot.SetActive(false);
            }
            else
            {
                weekRoot.SetActive(false);
                historyRoot.SetActive(true);
            }
            RefirshWeekDesigner(toggle, UserInfoManager.currentCacheRankList.listweek);
            // Setting isOn raises the sub-toggle's onValueChanged only when the value actually
            // changes, which then calls OnWeekDesignerSelect.
            toggle_week_designer.isOn = true;
        }

        private void OnHistoryToggleSelect(bool toggle)
        {
            RefirshHistoryDesigner(toggle, UserInfoManager.currentCacheRankList.listhistory);
            // Same for the history designer sub-toggle.
            toggle_history_designer.isOn = true;
        }

        private void OnWeekDesignerSelect(bool toggle)
        {
            RefirshWeekDesigner(toggle, UserInfoManager.currentCacheRankList.listweek);
        }

        /// <summary>
        /// Every Refirsh method returns on false, so a toggle's off event does nothing and only the
        /// toggle turning on redraws.
        /// </summary>
        private void RefirshWeekDesigner(bool toggle, List<UserPriseVO> ranks)
        {
            if (!toggle)
            {
                return;
            }
            // Rebuilds the list: each rank becomes a row, in list order, with a name, a click
            // handler, a place marker and one info line.
            listView.ClearItems();
            for (int i = 0; i < ranks.Count; i++)
            {
                GameObject obj = listView.AddItem(-1, false);
                UIMainRankItem objInfo = obj.GetComponent<UIMainRankItem>();
                objInfo.Clear();
                objInfo.playerName.text = ranks[i].userNikename;
                OnRankItemClick(objInfo.GetComponent<Button>(), ranks[i]);
                // Indexes 0 to 2 get the sprites "Trophy1" to "Trophy3" with the rank text
                // blanked; from index 3 the text shows i+1, so the fourth row reads "4".
                if (i < 3)
                {
                    objInfo.rankImage.gameObject.SetActive(true);
                    objInfo.rankImage.sprite = AssetManager.Instance.LoadSprite("Trophy" + (i + 1), string.Empty);
                    objInfo.rankText.text = string.Empty;
                }
                else
                {
                    objInfo.rankImage.gameObject.SetActive(false);
                    objInfo.rankText.text = (i + 1) + string.Empty;
                }
                // Each info line is a new instance of the Resources prefab UI/Rank_TextItem:
                // texts[0] holds a label looked up by ID in ChartManager, texts[1] holds the
                // value, and AddRankInfoItem attaches the line to the row.
                UIMainRankTextItem gold = GameObject.Instantiate(Resources.Load<GameObject>("UI/Rank_TextItem")).GetComponent<UIMainRankTextItem>();
                gold.texts[0].text = ChartManager.Instance.GetTextInfoByID("500102").content;
                gold.texts[1].text = ranks[i].gamePraise;
                objInfo.AddRankInfoItem(gold.transform);
                // Sibling index i keeps the on-screen order equal to the list order.
                objInfo.transform.SetSiblingIndex(i);
            }
        }
        #endregion
        #region 每周排行设计者切换
        private void OnWeekLevelSelect(bool toggle)
        {
            RefirshWeekLevel(toggle, UserInfoManager.currentCacheRankList.listconstructor);


        }

        /// <summary>
        /// Same layout as the designer view, but the single info line carries levelNum.
        /// </summary>
        private void RefirshWeekLevel(bool toggle, List<UserPriseVO> ranks)
        {
            if (toggle == false)
                return;

            listView.ClearItems();
            for (int i = 0; i < ranks.Count; i++)
            {
                GameObject obj = listView.AddItem(-1, false);
                UIMainRankItem objInfo = obj.GetComponent<UIMainRankItem>();
                objInfo.Clear();
                objInfo.playerName.text = ranks[i].userNikename;

                OnRankItemClick(objInfo.GetComponent<Button>(), ranks[i]);

                UIMainRankTextItem num = GameObject.Instantiate(Resources.Load<GameObject>("UI/Rank_TextItem")).GetComponent<UIMainRankTextItem>();
                num.texts[0].text = ChartManager.Instance.GetTextInfoByID("500006").content;
                num.texts[1].text = ranks[i].levelNum + string.Empty;

                if (i < 3)
                {
                    objInfo.rankImage.gameObject.SetActive(true);
                    objInfo.rankImage.sprite = AssetManager.Instance.LoadSprite("Trophy" + (i + 1), string.Empty);
                    objInfo.rankText.text = string.Empty;
                }
                else
                {
                    objInfo.rankImage.gameObject.SetActive(false);
                    objInfo.rankText.text = (i + 1) + string.Empty;
                }
                objInfo.AddRankInfoItem(num.transform);

                objInfo.transform.SetSiblingIndex(i);
            }
        }
        #endregion
        #region 历史排行切换
        private void OnHistoryDesignerSelect(bool toggle)
        {
            RefirshHistoryDesigner(toggle, UserInfoManager.currentCacheRankList.listhistory);
        }

        /// <summary>
        /// Same layout as the weekly designer view, fed from listhistory or from search results.
        /// </summary>
        private void RefirshHistoryDesigner(bool toggle, List<UserPriseVO> ranks)
        {
            if (!toggle)
            {
                return;
            }
            listView.ClearItems();
            for (int i = 0; i < ranks.Count; i++)
            {
                GameObject obj = listView.AddItem(-1, false);
                UIMainRankItem objInfo = obj.GetComponent<UIMainRankItem>();
                objInfo.Clear();
                objInfo.playerName.text = ranks[i].userNikename;
                OnRankItemClick(objInfo.GetComponent<Button>(), ranks[i]);
                if (i < 3)
                {
                    objInfo.rankImage.gameObject.SetActive(true);
                    objInfo.rankImage.sprite = AssetManager.Instance.LoadSprite("Trophy" + (i + 1), string.Empty);
                    objInfo.rankText.text = string.Empty;
                }
                else
                {
                    objInfo.rankText.text = (i + 1) + string.Empty;
                    objInfo.rankImage.gameObject.SetActive(false);
                }
                UIMainRankTextItem gold = GameObject.Instantiate(Resources.Load<GameObject>("UI/Rank_TextItem")).GetComponent<UIMainRankTextItem>();
                gold.texts[0].text = ChartManager.Instance.GetTextInfoByID("500102").content;
                gold.texts[1].text = ranks[i].gamePraise;
                objInfo.AddRankInfoItem(gold.transform);

                objInfo.transform.SetSiblingIndex(i);
            }
        }
        #endregion
        #region 历史排行设计者切换
        private void OnHistoryLevelSelect(bool toggle)
        {
            RefirshHistoryLevel(toggle, UserInfoManager.currentCacheRankList.listrist);
        }

        /// <summary>
        /// History level rows carry three info lines, in this order: gameName, gamePraise and
        /// gameTread.
        /// </summary>
        private void RefirshHistoryLevel(bool toggle, List<UserPriseVO> ranks)
        {
            if (!toggle)
            {
                return;
            }
            listView.ClearItems();
            for (int i = 0; i < ranks.Count; i++)
            {
                GameObject obj = listView.AddItem(-1, false);
                UIMainRankItem objInfo = obj.GetComponent<UIMainRankItem>();
                OnRankItemClick(objInfo.GetComponent<Button>(), ranks[i]);
                objInfo.Clear();
                objInfo.playerName.text = ranks[i].userNikename;
                if (i < 3)
                {
                    objInfo.rankImage.gameObject.SetActive(true);
                    objInfo.rankImage.sprite = AssetManager.Instance.LoadSprite("Trophy" + (i + 1), string.Empty);
                    objInfo.rankText.text = string.Empty;
                }
                else
                {
                    objInfo.rankText.text = (i + 1) + string.Empty;
                    objInfo.rankImage.gameObject.SetActive(false);
                }
                UIMainRankTextItem level = GameObject.Instantiate(Resources.Load<GameObject>("UI/Rank_TextItem")).GetComponent<UIMainRankTextItem>();
                level.texts[0].text = ChartManager.Instance.GetTextInfoByID("500007").content;
                level.texts[1].text = ranks[i].gameName;
                objInfo.AddRankInfoItem(level.transform);

                UIMainRankTextItem like = GameObject.Instantiate(Resources.Load<GameObject>("UI/Rank_TextItem")).GetComponent<UIMainRankTextItem>();
                like.texts[0].text = ChartManager.Instance.GetTextInfoByID("500008").content;
                like.texts[1].text = ranks[i].gamePraise;
                objInfo.AddRankInfoItem(like.transform);

                UIMainRankTextItem dislike = GameObject.Instantiate(Resources.Load<GameObject>("UI/Rank_TextItem")).GetComponent<UIMainRankTextItem>();
                dislike.texts[0].text = ChartManager.Instance.GetTextInfoByID("500009").content;
                dislike.texts[1].text = ranks[i].gameTread;
                objInfo.AddRankInfoItem(dislike.transform);

                objInfo.transform.SetSiblingIndex(i);
            }
        }
        #endregion

        #region
        /// <summary>
        /// Rebinds the row's button to a request for that user's levels; listeners are removed
        /// first, so a redraw leaves one handler.
        /// </summary>
        private void OnRankItemClick(Button btn, UserPriseVO level)
        {
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate ()
            {
                // The previous user's levels are cleared as soon as the row is clicked, before the
                // request returns.
                playlevelListView.ClearItems();
                UITipsWindow.Instance.ShowDialogLoading(ChartManager.Instance.GetTextInfoByID("100508").content);
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetUserLevelsURL, delegate (byte[] b)
                {
                    // On success the panel opens, and each returned level becomes a row filled
                    // through the children Text, Text_up and Text_down, with its play button
                    // bound; the list then scrolls to the top.
                    OpenPanel("Panel_playerLevels");
                    UITipsWindow.Instance.CloseDialogLoading();
                    List<RankUserLevel> list = new List<RankUserLevel>();
                    MessageData message = MessageData.CreateMessage(b);
                    message.Pakcet2Object(list);
                    Debug.Log(list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        GameObject obj = playlevelListView.AddItem(-1, false);
                        obj.transform.Find("Text").GetComponent<Text>().text = list[i].gameName;
                        obj.transform.Find("Text_up").GetComponent<Text>().text = list[i].praiseNum + string.Empty;
                        obj.transform.Find("Text_down").GetComponent<Text>().text = list[i].treatNum + string.Empty;
                        LoadGame(obj.transform.Find("Button_Play").GetComponent<Button>(), list[i], level);
                    }
                    playlevelListView.MoveTop();
                }, delegate (string e)
                {
                    UITipsWindow.Instance.CloseDialogLoading();
                    UITipsWindow.Instance.ShowDialog(e, true);
                }, delegate ()
                {
                    // The request body is the clicked user's userId, returned directly.
                    return level.userId;
                });
            });
        }

        /// <summary>
        /// Binds a play button so that it downloads the level from level.url and opens it in the
        /// editor scene.
        /// </summary>
        private void LoadGame(Button btn, RankUserLevel level, UserPriseVO up)
        {
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate ()
            {
                UITipsWindow.Instance.ShowDialogLoading(ChartManager.Instance.GetTextInfoByID("100508").content);
                BerryNetObj.Instance.HttpGetBytes(level.url, delegate (byte[] b)
                {
                    UITipsWindow.Instance.CloseDialogLoading();
                    GameCenter.Instance.GameStatus = GameStatus.Test;
                    UserLevel ul = new UserLevel();
                    ul.levelName = level.gameName;
                    ul.levelUser = up.userNikename;
                    // The rank entry and the decoded scene data are stored on GameCenter before
                    // LoadSceneAsync, so EditScene starts in Test mode with them.
                    GameCenter.Instance.testGameRank = level;
                    HttpUtils.PacketBytes2Object(b, GameCenter.Instance.mEditSceneInfo);
                    GameCenter.Instance.LoadSceneAsync("EditScene");
                }, delegate (string e)
                {
                    UITipsWindow.Instance.CloseDialogLoading();
                    UITipsWindow.Instance.ShowDialog(e, true);
                });
            });
        }
        #endregion
    }
}
