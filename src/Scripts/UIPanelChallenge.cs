/*
 * Challenge panel for a set of player-made levels kept in challengeLevels and cached through
 * UserInfoManager as ChallengeData. OnPanelRefersh reuses the cache unless it is missing or six or
 * more levels have isfirstpass 1; in those cases it requests a new set with type 0. The refresh
 * button asks for a set with type 1. LoadUILevels binds each level to the item at the same index,
 * downloads its map for a preview and wires its click. A click records currentIndex and shows the
 * jackpot; start then checks entry with the server and loads that level in Gaming status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
/// <summary>
///  挑战关卡界面
/// </summary>
public class UIPanelChallenge : UIPanelExtension {

    public Text textLevelName;

    public Text textLevelJiangchi;

    public Text textAuthor;

    public Text textDemand;

    public Image imgAvatar;

    public Button buttonStart;

    /// <summary>
    /// Indexed by a level's avatar string parsed as an int, so only "0" to "5" select a sprite.
    /// </summary>
    string[] avatars = new string[] { "ui_avatar1", "ui_avatar2", "ui_avatar3", "ui_avatar4", "ui_avatar5", "ui_avatar6" };

    public List<UserLevelVo> challengeLevels = new List<UserLevelVo>();

    public List<EditSceneInfo> listEditSceneInfo = new List<EditSceneInfo>();

    /// <summary>
    /// Set by an item click. CheckGoldIsEnough and LoadLevel read challengeLevels at this index,
    /// and it defaults to 0.
    /// </summary>
    private int currentIndex;

    public Button btnRefresh;

    public GameObject paneLevelDescription;

    /// <summary>
    /// Must have at least as many items as challengeLevels, because LoadUILevels indexes it
    /// directly.
    /// </summary>
    public List<UIChallengeItem> listChallengeItems;

    public override void OnPanelCreate() {
        base.OnPanelCreate();
        btnRefresh.onClick.AddListener(() => {

            UITipsWindow.Instance.ShowDialog("是否花费100金币刷新关卡？\n(全部打通6关可自动刷新)", () => {
                // The type 1 request is sent only when local gold is at least 100; otherwise a
                // not-enough-gold dialog is shown.
                if (UserInfoManager.userinfo.gold >= 100) {
                    RefershChallengeLevels(1);
                }
                else {
                    Debug.Log("刷新关卡");

                    UITipsWindow.Instance.ShowDialog("金币不足", () => { });
                }
            }, () => { }, TipWindowType.Dialog, "提示");
        });

        buttonStart.onClick.AddListener(() => {
            CheckGoldIsEnough();
        });
    }

    public override void OnPanelDisplay() {
        base.OnPanelDisplay();
    }

    public override void OnPanelRefersh() {
        base.OnPanelRefersh();

        paneLevelDescription.SetActive(false);

        ChallengeData challengeData = UserInfoManager.LoadChallengeData();
        if (challengeData == null) {
            Debug.Log("1");
            RefershChallengeLevels(0);
            return;
        }


        //判断挑战关数

        if (challengeData.challengeLevels.FindAll(level => level.isfirstpass == 1).Count >= 6) {
            Debug.Log("2");
            RefershChallengeLevels(0);
            return;
        }

        challengeLevels = challengeData.challengeLevels;
        LoadUILevels();

        
    }

    public override void OnPanelShut() {
        base.OnPanelShut();
    }

    public void RefershChallengeLevels(int type) {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("get_challenge_level"), (b) => {
            // The sibling UIPanelBaseBar panel is refreshed first after a successful reply.
            BasePanel.windowParent.GetChildPanel("UIPanelBaseBar").OnRefersh();
            // Both lists are cleared before unpacking, so the reply replaces the old set instead
            // of appending to it. The new set is then saved as the cache.
            listEditSceneInfo.Clear();
            challengeLevels.Clear();
            MessageData.CreateMessage(b).Pakcet2Object(challengeLevels);

            UserInfoManager.SaveChallengeData(new ChallengeData(challengeLevels));

            LoadUILevels();
            UITipsWindow.Instance.Shut();
        }, (e) => {
            UITipsWindow.Instance.ShowDialog(e, true);
        }, () => {
            MessageData data = new MessageData();
            data.AddInt(UserInfoManager.userinfo.id);
            data.AddInt(type);
            return data;
        });
    }
    /// <summary>
    /// 加载挑战界面UI item信息
    /// </summary>
    public void LoadUILevels() {
        // Only the first challengeLevels.Count items are updated; any further items keep their old
        // content.
        for (int i = 0; i < challengeLevels.Count; i++) {
            listChallengeItems[i].SetItemInfo(challengeLevels[i].isfirstpass, challengeLevels[i].levelName, challengeLevels[i].name, challengeLevels[i].avatar);
            LoadLevelsData(challengeLevels[i].levelurl, i);
            OnLevelItemClick(listChallengeItems[i].GetComponent<Button>(), i);
        }
    }

    /// <summary>
    /// 加载每个挑战关卡在map文件夹下的json
    /// </summary>
    /// <param name="url">net地址</param>
    /// <param name="index">对应挑战关卡的索引</param>
    public void LoadLevelsData(string url, int index) {
        BerryNetObj.Instance.HttpGetBytes(url, (b) => {
            EditSceneInfo editSceneInfo = new EditSceneInfo();

            MessageData.CreateMessage(b).Pakcet2Object(editSceneInfo);
            // Entries are appended as downloads finish, so listEditSceneInfo order may not match
            // challengeLevels order.
            listEditSceneInfo.Add(editSceneInfo);

            // The "capture" meta value is base64 image data. LoadImage resizes the texture to the
            // decoded image, so 300x200 is only the initial size.
            byte[] bytes = Convert.FromBase64String(editSceneInfo.GetMetaValue("capture"));

            Texture2D texture = new Texture2D(300, 200, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);

            listChallengeItems[index].SetTexture(texture);

        }, (e) => {


        });
    }
    /// <summary>
    /// 挑战界面点击item事件
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="index"></param>
    public void OnLevelItemClick(Button btn, int index) {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => {
            currentIndex = index;
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("check_challengeJackpot_level"), (b) => {
                int result = MessageData.CreateMessage(b).GetInt();
                textLevelName.text = challengeLevels[index].levelName + string.Empty;
                textAuthor.text = challengeLevels[index].name + string.Empty;
                // The demand shown is 10% of the jackpot, truncated. For example, 255 gives 25.
                textDemand.text = ((int)(result * 0.1)) + string.Empty;
                textLevelJiangchi.text = result + string.Empty;
                // The avatar string is parsed once more for both the sprite name and its path
                // under Texture/2019/UI.
                imgAvatar.sprite = AssetManager.Instance.LoadSprite(avatars[int.Parse(challengeLevels[index].avatar)], $"Texture/2019/UI/{avatars[int.Parse(challengeLevels[index].avatar)]}");
                paneLevelDescription.SetActive(true);
                UITipsWindow.Instance.Shut();
            }, (e) => {
                UITipsWindow.Instance.ShowDialog(e, true);
            }, () => {
                MessageData data = new MessageData();
                data.AddInt(UserInfoManager.userinfo.id);
                data.AddInt(challengeLevels[index].levelId);
                return data;
            });
        });
    }
    /// <summary>
    /// 挑战界面入口数据验证
    /// </summary>
    private void CheckGoldIsEnough() {

        // Posts the user id and the level id at currentIndex. A reply of 0 lets the level load;
        // any other value shows the not-enough-gold dialog.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("before_challengeAccounts_level"), (b) => {
            int result = MessageData.CreateMessage(b).GetInt();
            if (result == 0) {
                UITipsWindow.Instance.CloseDialogLoading();
                LoadLevel();
            } else {
                UITipsWindow.Instance.ShowDialog("没有足够的金币", true);
            }
        }, (e) => {
            UITipsWindow.Instance.ShowDialog(e, true);
        }, () => {
            MessageData data = new MessageData();
            data.AddInt(UserInfoManager.userinfo.id);
            data.AddInt(challengeLevels[currentIndex].levelId);
            return data;
        });
    }

    /// <summary>
    /// 加载地图文件
    /// </summary>
    private void LoadLevel() {

        // Downloads the map, then hands the bytes and level record to GameCenter in Gaming status
        // before loading EditScene.
        BerryNetObj.Instance.HttpGetBytes(challengeLevels[currentIndex].levelurl, (b) => {
            UITipsWindow.Instance.CloseDialogLoading();
            GameCenter.Instance.PutSceneInfo(b);
            GameCenter.Instance.PutPalyerLevel(challengeLevels[currentIndex]);
            GameCenter.Instance.GameStatus = GameStatus.Gaming;
            GameCenter.Instance.LoadSceneAsync("EditScene");
        }, (e) => {
            UITipsWindow.Instance.ShowDialog(e, true);
        });
    }
}


/// <summary>
/// Cached form of the challenge set, written by UserInfoManager.SaveChallengeData and read by
/// LoadChallengeData.
/// </summary>
public class ChallengeData {


    public List<UserLevelVo> challengeLevels = new List<UserLevelVo>();

    public ChallengeData(List<UserLevelVo> challengeLevels) {
        // Keeps the list passed in, not a copy.
        this.challengeLevels = challengeLevels;
    }



    /// <summary>
    /// Leaves challengeLevels as the empty list set by its field initializer.
    /// </summary>
    public ChallengeData() {
        
    }

}
