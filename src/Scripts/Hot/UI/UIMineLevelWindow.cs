/*
 * Lists the locally stored levels and shows a daily progress bar with reward buttons filled from a
 * server reply. Start sets up both lists and hooks the tab toggles. Each enable selects the first
 * tab and rebuilds the lists, and OnRefresh rebuilds them again. InitLevelList fills the local
 * list at once from ChartManager, then posts a progress request whose reply sets the slider and
 * the state of each reward button. OnCreateClick leaves this window for a new edit session.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using XLua;

public class UIMineLevelWindow : HWindowBase
{
    /// <summary>
    /// 创建按钮
    /// </summary>
    public Button btnCreate;
    public GameObject panel_nodata;
    public GameObject panel_hasdata;

    public UIToggleRoot toogleRoot;

    public UIListView unLoadList;
    public UIListView m_uploadlist;
    public GameObject progressPanel;
    /// <summary>
    /// Last count read from the reply field "n"; it stays zero until the first reply arrives.
    /// </summary>
    int progress = 0;
    public Slider rewardProgress;
    public Button[] rewardButtons;
    protected override void OnCreate()
    {
        base.OnCreate();
      
    }

    /// <summary>
    /// Tabs 0 and 1 move progressPanel under the panel they open, so the bar appears inside
    /// whichever of them is shown. Tab 2 opens its panel and leaves the bar where it was.
    /// </summary>
    public void OnToggleSelect(int index)
    {
        switch (index)
        {
            case 0: //热门
                Debug.Log(index);
                progressPanel.transform.parent = OpenPanel("Panel_Hot").transform;
                break;
            case 1: //挑战
                Debug.Log(index);
                progressPanel.transform.parent = OpenPanel("Panel_challenge").transform;
                break;
            case 2: //我下载的 
                Debug.Log(index);
                OpenPanel("Panel_hasdata");
                break;
        }
    }

    private void Start()
    {
        unLoadList.Init();
        m_uploadlist.Init();
        toogleRoot.SetToggleSelect(OnToggleSelect);
    }

    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        toogleRoot.SelectToggle(0);
        InitLevelList();
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        InitLevelList();
    }
    
    //初始化本地文件的关数
    public void InitLevelList()
    {
        // Both lists are cleared first, so repeated enables and refreshes do not stack duplicate
        // entries. One UIUnLoadItem is added for each map entry returned.
        unLoadList.ClearItems();
        List<SceneMapList> map = ChartManager.Instance.ReadMapList();
        for (int i = 0; i < map.Count; i++)
        {
            unLoadList.AddItem<UIUnLoadItem>().SetInfo(map[i]);
        }

        m_uploadlist.ClearItems();

        // The first callback runs when the reply arrives, after this method has returned. The
        // string callback is empty, and the last argument supplies the current user id.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("progress"), (byte[] b) =>
        {
            MessageStruct ms = MessageBundle.CreateMessageBundle(b).PacketMessageStruct("Daytask2");
            progress = ms.GetInt("n");
            // Progress is clamped to 0–20 and scaled to the slider: 7 gives 0.35 and 25 gives 1.
            rewardProgress.value = Mathf.Clamp(progress, 0, 20) / 20f;

            // Entry i of "list" drives rewardButtons[i], so the reply order must match the button
            // array and may not be longer than it. Key 5 unlocks at progress 5, key 10 at 10, and
            // any other key at 20. A value of 0 shows the button, clickable only once the
            // threshold is reached; any other value hides it. For example, progress 12 with key 10
            // and value 0 gives a visible, clickable button.
            MessageArray array = ms.GetMessageArray("list");
            for (int i = 0; i < array.Count; i++)
            {
                if (array.GetMessageStruct(i).GetInt("key") == 5)
                {
                    if (array.GetMessageStruct(i).GetInt("value") == 0)
                    {
                        rewardButtons[i].gameObject.SetActive(true);
                        rewardButtons[i].interactable = false;
                        if (progress >= 5)
                        {
                            rewardButtons[i].interactable = true;
                        }
                    }
                    else
                    {
                        rewardButtons[i].gameObject.SetActive(false);
                    }
                }
                else if (array.GetMessageStruct(i).GetInt("key") == 10)
                {
                    if (array.GetMessageStruct(i).GetInt("value") == 0)
                    {
                        rewardButtons[i].gameObject.SetActive(true);
                        rewardButtons[i].interactable = false;
                        if (progress >= 10)
                        {
                            rewardButtons[i].interactable = true;
                        }
                    }
                    else
                    {
                        rewardButtons[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (array.GetMessageStruct(i).GetInt("value") == 0)
                    {
                        rewardButtons[i].gameObject.SetActive(true);
                        rewardButtons[i].interactable = false;
                        if (progress >= 20)
                        {
                            rewardButtons[i].interactable = true;
                        }
                    }
                    else
                    {
                        rewardButtons[i].gameObject.SetActive(false);
                    }
                }
            }
        }, (string s) =>
        {
        }, () => { return UserInfoManager.userinfo.id; });
     
    }


    public void RemoveUnLoadItem(GameObject item)
    {
        unLoadList.RemoveItem(item);
    }

  

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();

    }

    private void Update()
    {

    }

    public void OnCreateClick()
    {     
        // The selected map is reset before the status switch and the asynchronous load of
        // EditScene.
        ChartManager.selectEditMap = string.Empty;
        GameCenter.Instance.GameStatus = GameStatus.Edit;
        GameCenter.Instance.LoadSceneAsync("EditScene");
    }



}
