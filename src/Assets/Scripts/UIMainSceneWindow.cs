/*
 * Main window. On creation it makes hideBtn display the Canvas_MineUpLoad window, requests the
 * money list and unpacks it into UserInfoManager.mDataList, and then calls OnRefresh. OnRefresh
 * fills the nickname and avatar from UserInfoManager.userinfo. OnLoadLevel downloads a level,
 * stores it in GameCenter in Gaming status and loads EditScene.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 主UI
/// </summary>
public class UIMainSceneWindow : HWindowBase {

    public Text text_nickname;//昵称
    public Button btn_Levels;//排行榜 已经作废，拿来测试
    public Image user_head;//用户头像
    public Button hideBtn;


    protected override void OnCreate() {
        base.OnCreate();

        hideBtn.onClick.AddListener(() => {
            HWindowManager.Instance.GetWindow("Canvas_MineUpLoad").Display();
        });

        // The request is asynchronous. OnRefresh below runs before the reply arrives, so it can
        // only use user info that is already stored. On failure the error text is shown in a
        // dialog.
        BerryNetObj.Instance.HttpGetBytes(HttpUrls.GetMoneyList, (b)=> {
            MessageData messageData=MessageData.CreateMessage(b);
            messageData.Pakcet2Object(UserInfoManager.mDataList);
            Debug.Log("-0-----");
        },(e)=> {
            UITipsWindow.Instance.ShowDialog(e, true);
        });


        OnRefresh();
    }

    public override void OnRefresh() {
        base.OnRefresh();
        text_nickname.text = UserInfoManager.userinfo.username;
        // The avatar sprite name is built from the user's heard value, so "3" gives
        // "ui_rank_items_3".
        user_head.sprite = AssetManager.Instance.LoadMultiplySprite("ui_rank_items_" + UserInfoManager.userinfo.heard, string.Empty);

    }

    private void Start() {

    }

    public void OnLoadLevel(string url, UserLevel glevel) {
        Debug.Log(url);
        BerryNetObj.Instance.HttpGetBytes(url, (b)=> {
            // The status and mEditSceneInfo are set before the scene load starts, so EditScene
            // finds them already filled.
            GameCenter.Instance.GameStatus = GameStatus.Gaming;
            HttpUtils.PacketBytes2Object(b, GameCenter.Instance.mEditSceneInfo);
            GameCenter.Instance.LoadSceneAsync("EditScene");

        },(e)=> {
            UITipsWindow.Instance.ShowDialog(e, true);
        });
    }

    
    protected override void OnWindowEnable() {
        base.OnWindowEnable();
    }
}
