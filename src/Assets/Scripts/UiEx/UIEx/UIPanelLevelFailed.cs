/*
 * Defeat panel. RankatTime groups the image and two labels of one ranking row, and
 * UIPanelLevelFailed fills three such rows from the server. On display in story or gaming status,
 * it marks the last game as lost, posts the result, and writes the returned entries into the rows.
 * Test and edit status skip all of this. Both buttons load the Main scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RankatTime
{
    /// <summary>
    /// 排名图片
    /// </summary>
    public Image image;
    public Text text_name;
    public Text text_time;

}
public class UIPanelLevelFailed : UIPanelExtension
{
    public Button btn_replay;
    public Button btn_backMain;
    public Button btn_payPass;
    public Text text_time;
    public Image img_gold;
    public Text text_gold;
    /// <summary>
    /// Rows 0 to 2 are written by the display code, with rows past the returned entries cleared.
    /// </summary>
    public List<RankatTime> ranklist;
    public override void OnPanelCreate()
    {
        base.OnPanelCreate();
        btn_backMain.onClick.AddListener(() =>
        {
            GameCenter.Instance.LoadSceneAsync("Main");
        });

        btn_replay.onClick.AddListener(() =>
        {
            GameCenter.Instance.LoadSceneAsync("Main");
        });

    }
    public override void OnPanelDisplay()
    {
        base.OnPanelDisplay();
        if (GameCenter.Instance.GameStatus == GameStatus.Test || GameCenter.Instance.GameStatus == GameStatus.Edit)
        {
            return;
        }

        // The loading dialog is closed in the success callback; the error callback shows the error
        // text in a dialog.
        UITipsWindow.Instance.ShowDialogLoading("正在计算结果中");
        if (GameCenter.Instance.GameStatus == GameStatus.Story || GameCenter.Instance.GameStatus == GameStatus.Gaming)
        {
            GameCenter.Instance.lastIsVectory = false;
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("pass_advance_challenge_level"), (byte[] b) =>
             {
                 UITipsWindow.Instance.CloseDialogLoading();
                 List<GameUserVo> ranking = new List<GameUserVo>();
                 MessageData message = MessageData.CreateMessage(b);
                 message.Pakcet2Object(ranking);
                 for (int i = 0; i < ranking.Count; i++)
                 {
                     ranklist[i].image.gameObject.SetActive(true);
                     // The avatar index comes from parsing the heard string as an int. The avatar
                     // name found there is used both as the sprite key and as the file name under
                     // the texture folder.
                     ranklist[i].image.sprite = AssetManager.Instance.LoadSprite(UserInfoManager.avatars[int.Parse(ranking[i].heard)], "Texture/2019/UI/" + UserInfoManager.avatars[int.Parse(ranking[i].heard)]);
                     ranklist[i].text_name.text = ranking[i].name;
                     ranklist[i].text_time.text = GameUtils.IntToTiemrStr(ranking[i].num);
                 }

                 // Rows after the returned entries, up to row 2, are hidden and blanked. With one
                 // entry, rows 1 and 2 are cleared.
                 for (int i = ranking.Count; i < 3; i++)
                 {
                     ranklist[i].image.gameObject.SetActive(false);
                     ranklist[i].text_name.text = string.Empty;
                     ranklist[i].text_time.text = string.Empty;
                 }



             }, (string e) =>
             {
                 UITipsWindow.Instance.ShowDialog(e, true);
             }, () =>
             {
                 MessageData message = new MessageData();
                 message.AddInt(UserInfoManager.userinfo.id);
                 message.AddInt(GameCenter.Instance.userLevelVo.levelId);
                 // Request fields in order: user id, level id, 0 for story or 1 for gaming,
                 // gameTime truncated to int, and 1 for this failed result (the finish panel sends
                 // 0 here).
                 message.AddInt(GameCenter.Instance.GameStatus == GameStatus.Story ? 0 : 1);
                 message.AddInt((int)InitGame.Instance.gameTime);
                 message.AddInt(1);
                 return message;
             });

        }
    }
}
