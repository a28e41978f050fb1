/*
 * Story-mode level list. ShowAdventureList fills the list view with one chapter's levels. Clicking
 * a level asks the server for the player's record on it and fills the prepare pane. The start
 * button checks the cost with the server, then downloads the level and loads EditScene in Story
 * status. The click reply stores currentLevelData and userLevelVo, which CheckGoldIsEnough and
 * LoadLevel then read, so starting depends on a level having been picked first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 挑战列表
/// </summary>
public class UIPanelAdventure : UIPanelExtension {

    /// <summary>
    /// Filled from a level click's server reply. LoadLevel downloads from its levelurl and passes
    /// it on to GameCenter.
    /// </summary>
    private UserLevelVo userLevelVo;
    private LevelData currentLevelData;

    public Button btnBack;

    public UIListView listView;

    public GameObject ChoicePanel;

    public GameObject preparePane;

    public GameObject mapback;

    public Button btnStart;

    public Text textReward;

    public Text textLeveName;

    public Text textDemand;

    public Image imgDemand;

    public Image imgReward;

    /// <summary>
    /// -1 means no chapter has been shown yet. While it holds -1, OnPanelRefersh only syncs user
    /// info and does not redraw the list.
    /// </summary>
    int currentChapter = -1;
    /// <summary>
    /// A level whose NeedCoinNum is 0 loads directly. Otherwise the user id and level id are
    /// posted; a reply of 0 loads the level, and any other value shows the
    /// not-enough-gold-or-diamonds message.
    /// </summary>
    private void CheckGoldIsEnough() {

        if (currentLevelData.NeedCoinNum == 0) {
            LoadLevel();
        } else {
            UITipsWindow.Instance.ShowDialogLoading("loading...");
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("before_advance_account_level"), (b) => {
                int result = MessageData.CreateMessage(b).GetInt();
                if (result == 0) {
                    UITipsWindow.Instance.CloseDialogLoading();
                    LoadLevel();
                }
                else {
                    UITipsWindow.Instance.ShowDialog("没有足够的金币或钻石", true);
                }

            }, (e) => {
                UITipsWindow.Instance.ShowDialog(e, true);
            }, () => {
                MessageData data = new MessageData();
                data.AddInt(UserInfoManager.userinfo.id);
                data.AddInt(currentLevelData.LevelID);
                return data;
            });
        }

    }

    private void LoadLevel() {
        UITipsWindow.Instance.ShowDialogLoading("loading...");
        // The downloaded bytes and the level record are handed to GameCenter before the status is
        // set to Story and EditScene loads.
        BerryNetObj.Instance.HttpGetBytes(userLevelVo.levelurl, (b) => {
            UITipsWindow.Instance.CloseDialogLoading();
            GameCenter.Instance.PutSceneInfo(b);
            GameCenter.Instance.PutPalyerLevel(userLevelVo);
            GameCenter.Instance.GameStatus = GameStatus.Story;
            GameCenter.Instance.LoadSceneAsync("EditScene");
        }, (e) => {
            UITipsWindow.Instance.ShowDialog(e,true);
        });
    }

    public override void OnPanelCreate() {
        base.OnPanelCreate();

        listView.Init();

        btnBack.onClick.AddListener(() => {
            // Back first closes an open level list and returns to the map. Only when the level
            // list is not shown does it shut the whole panel.
            if (ChoicePanel.activeSelf) {
                ChoicePanel.SetActive(false);
                mapback.SetActive(true);
            } else {
                BasePanel.Shut();
            }
        });

        btnStart.onClick.AddListener(() => {

            CheckGoldIsEnough();

        });
    }

    void Update() {

        
    }

    public override void OnPanelDisplay() {
        base.OnPanelDisplay();
        // Each display starts on the map view with the level list hidden.
        ChoicePanel.SetActive(false);
    }

    public override void OnPanelRefersh() {
        // The request body is just the user id. The reply is unpacked into
        // UserInfoManager.userinfo before the chapter is redrawn, so lock states use fresh values.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("syn_user_info"), (b) => {
            MessageBundle messageBundle = MessageBundle.CreateMessageBundle(b);
            messageBundle.Pakcet2Object(UserInfoManager.userinfo);

            if (currentChapter != -1) {

                Debug.LogError("刷新" + currentChapter);
                // The prepare pane stays open only when the last game was not won, according to
                // lastIsVectory.
                preparePane.SetActive(!GameCenter.Instance.lastIsVectory);
                listView.MoveTo(UserInfoManager.userinfo.officialNum);
                ShowAdventureList(currentChapter);
            }
            

        }, (e) => {

        }, () => {
            return UserInfoManager.userinfo.id;
        });


    }

    public override void OnPanelShut() {
        base.OnPanelShut();
        listView.ClearItems();
    }

    /// <summary>
    /// 显示对应章节
    /// </summary>
    /// <param name="chapter"></param>
    public void ShowAdventureList(int chapter) {




        currentChapter = chapter;
        ChoicePanel.SetActive(true);
        mapback.SetActive(false);

        listView.ClearItems();
        // A chapter's levels are those whose LevelSections equals the chapter value. chapter /
        // 1000 picks the texture, so chapter 2000 loads "ui_adventure_chapter2".
        var currentMapData = ChartManager.Instance.GetLevelData().FindAll(level => level.LevelSections == chapter);
        for (int i = 0; i < currentMapData.Count; i++) {
            var item = listView.AddItem<UIAdventureItem>();
            item.SetLevelName(currentMapData[i].LevelName);
            item.SetLevelTexture(AssetManager.Instance.LoadSprite($"ui_adventure_chapter{chapter / 1000}", $"Texture/2019/UI/ui_adventure_chapter{chapter / 1000}"));
            Debug.Log(UserInfoManager.userinfo.officialNum);
            // An item gets status true when officialNum is below the level's index in the full
            // level table. For example, officialNum 3 and index 4 give true, and index 3 gives
            // false.
            item.SetStatus(UserInfoManager.userinfo.officialNum < ChartManager.Instance.GetLevelData().IndexOf(currentMapData[i]));
            SetUIAdventureItemClick(item.GetComponent<Button>(), currentMapData[i]);
        }
        // The scroll target subtracts 6 levels for each earlier chapter. For chapter 3000 with
        // officialNum 14: 14 - 12 = 2, so GetPageIndex returns 0.365.
        int chap = chapter / 1000;
        if (chap == 1) {
            listView.MoveTo(GetPageIndex(UserInfoManager.userinfo.officialNum));
        } else {
            listView.MoveTo(GetPageIndex(UserInfoManager.userinfo.officialNum - 6 * (chap - 1)));
        }
    }

    /// <summary>
    /// Maps a position 0 to 5 within a chapter to a normalized scroll value. Any other index,
    /// including negative values or values above 5, falls through and returns 0.
    /// </summary>
    public float GetPageIndex(int index) {
        float page = 0;
        switch (index) {
            case 0:
                page = 0;
                break;
            case 1:
                page = 0.095f;
                break;
            case 2:
                page = 0.365f;
                break;
            case 3:
                page = 0.635f;
                break;
            case 4:
                page = 0.91f;
                break;
            case 5:
                page = 1;
                break;
        }

        return page;
    }

    public void SetUIAdventureItemClick(Button btn, LevelData levelData) {

        // Clearing first means each call leaves exactly one click handler on the button.
        btn.onClick.RemoveAllListeners();

        btn.onClick.AddListener(() => {


            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("get_advance_level"), (b) => {

                // The selection is stored only when the reply succeeds, so a failed request keeps
                // the previous level and record.
                currentLevelData = levelData;
                preparePane.SetActive(true);
                textLeveName.text = levelData.LevelName;
                userLevelVo = new UserLevelVo();
                MessageData.CreateMessage(b).Pakcet2Object(userLevelVo);
                // A cost type of 0 shows the gold icon; any other value shows the diamond icon. A
                // cost of 0 shows the free label instead of a number.
                imgDemand.sprite = levelData.NeedCoinType == 0 ? AssetManager.Instance.LoadSprite(string.Empty, "Texture/2019/UI/ui_icon_gold") : AssetManager.Instance.LoadSprite(string.Empty, "Texture/2019/UI/ui_main_diamend");
                textDemand.text = levelData.NeedCoinNum == 0 ? "免费" : string.Empty + levelData.NeedCoinNum;
                // When isfirstpass is 0 the first-clear reward is shown; any other value shows the
                // normal reward.
                if (userLevelVo.isfirstpass == 0) {
                    imgReward.sprite = levelData.FirstRewardCoinType == 0 ? AssetManager.Instance.LoadSprite(string.Empty, "Texture/2019/UI/ui_icon_gold") : AssetManager.Instance.LoadSprite(string.Empty, "Texture/2019/UI/ui_main_diamend");
                    textReward.text = levelData.FirstRewardCoinNum + string.Empty;
                } else {
                    imgReward.sprite = levelData.NormalRewardCoinType == 0 ? AssetManager.Instance.LoadSprite(string.Empty, "Texture/2019/UI/ui_icon_gold") : AssetManager.Instance.LoadSprite(string.Empty, "Texture/2019/UI/ui_main_diamend");
                    textReward.text = levelData.NormalRewardCoinNum + string.Empty;
                }

            }, (e) => {
                UITipsWindow.Instance.ShowDialog(e, true);
            }, () => {
                MessageData data = new MessageData();
                data.AddInt(UserInfoManager.userinfo.id);
                data.AddInt(levelData.LevelID);
                return data;
            });


            


        });
    }

    /// <summary>
    /// Only shows a fixed notice dialog.
    /// </summary>
    public void Dialog() {
        
        UITipsWindow.Instance.ShowDialog("正式版-敬请期待",true);
    }

}
