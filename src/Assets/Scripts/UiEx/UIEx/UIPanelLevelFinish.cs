/*
 * Victory panel. It ends the game, reports the result, and shows the top three times and the coin
 * reward. Edit status also records the edited level as passed, and both test and edit return
 * before any network call. For story and gaming, it marks the last game as won, and gaming also
 * updates the local challenge record. The reply then fills the ranking rows, the reward text and
 * the time. Both buttons load Main.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelLevelFinish : UIPanelExtension
{
    public Button btn_replay;
    public Button btn_main;
    public Text text_time;
    /// <summary>
    /// 点赞消耗
    /// </summary>
    public Text text_upvote;
    /// <summary>
    /// 奖励金币
    /// </summary>
    public Text text_rewardgold;
    /// <summary>
    /// 点踩消耗
    /// </summary>
    public Text text_downvote;
    public List<RankatTime> ranklist;
    public override void OnPanelCreate()
    {
        base.OnPanelCreate();
        btn_replay.onClick.AddListener(() =>
        {
            GameCenter.Instance.LoadSceneAsync("Main");
        });

        btn_main.onClick.AddListener(() =>
        {
            GameCenter.Instance.LoadSceneAsync("Main");
        });
    }
    public override void OnPanelDisplay()
    {
        base.OnPanelDisplay();

        // GameOver runs for every status, before any of the status checks.
        InitGame.Instance.GameOver();

        if (GameCenter.Instance.GameStatus == GameStatus.Edit)
        {
            EditMesh.Instance.CurrentEditLevelPass();
        }
        if (GameCenter.Instance.GameStatus == GameStatus.Test || GameCenter.Instance.GameStatus == GameStatus.Edit)
        {
            return;
        }

        UITipsWindow.Instance.ShowDialogLoading("正在计算结果中");
        if (GameCenter.Instance.GameStatus == GameStatus.Story || GameCenter.Instance.GameStatus == GameStatus.Gaming)
        {
            GameCenter.Instance.lastIsVectory = true;
            if (GameCenter.Instance.GameStatus == GameStatus.Gaming)
            {//增加闯关记录

                // The local record is updated before the request is sent, so it changes whatever
                // the post's outcome.
                UserInfoManager.ModifyChallengeStatus(GameCenter.Instance.userLevelVo.levelId);
            }
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("pass_advance_challenge_level"), (byte[] b) =>
               {
                   UITipsWindow.Instance.CloseDialogLoading();
                   List<GameUserVo> ranking = new List<GameUserVo>();
                   MessageData message = MessageData.CreateMessage(b);
                   message.Pakcet2Object(ranking);
                   for (int i = 0; i < ranking.Count; i++)
                   {
                       ranklist[i].image.gameObject.SetActive(true);
                       ranklist[i].image.sprite = AssetManager.Instance.LoadSprite(UserInfoManager.avatars[int.Parse(ranking[i].heard)], "Texture/2019/UI/" + UserInfoManager.avatars[int.Parse(ranking[i].heard)]);
                       ranklist[i].text_name.text = ranking[i].name;
                       ranklist[i].text_time.text = GameUtils.IntToTiemrStr(ranking[i].num);
                   }

                   // Rows after the returned entries, up to index 2, are hidden and blanked.
                   for (int i = ranking.Count; i < 3; i++)
                   {
                       ranklist[i].image.gameObject.SetActive(false);
                       ranklist[i].text_name.text = string.Empty;
                       ranklist[i].text_time.text = string.Empty;
                   }

                   if (GameCenter.Instance.GameStatus == GameStatus.Story)
                   {
                       // Story rewards come from the level chart: FirstRewardCoinNum when
                       // isfirstpass is 0, and NormalRewardCoinNum otherwise.
                       if (GameCenter.Instance.userLevelVo.isfirstpass == 0)
                       {//首通奖励
                           text_rewardgold.text = 
                               ChartManager.Instance.GetLevelData().Find(level => level.LevelID == GameCenter.Instance.userLevelVo.levelId).FirstRewardCoinNum + string.Empty;
                       }
                       else
                       {//后续奖励
                           text_rewardgold.text =
                               ChartManager.Instance.GetLevelData().Find(level => level.LevelID == GameCenter.Instance.userLevelVo.levelId).NormalRewardCoinNum + string.Empty;
                       }
                   }
                   else
                   {
                       // For gaming, the reward is read from the same message right after the
                       // ranking list.
                       int rewardGold = message.GetInt();
                       GameUserVo target = ranking.Find(user => user.id == UserInfoManager.userinfo.id);
                       // The percentage is only a label on the reward. A player outside the
                       // returned ranking shows 15%, first place 30%, second 25% and any later
                       // place 20%. For example, index 1 with a reward of 40 shows "40(25%)".
                       if (target == null)
                       {
                           text_rewardgold.text = rewardGold + "(15%)";
                       }
                       else
                       {
                           int index = ranking.IndexOf(target);
                           float per = index == 0 ? 0.3f : index == 1 ? 0.25F : 0.2F;
                           text_rewardgold.text = rewardGold + "(" + (int)(per * 100) + "%)";
                       }
                   }
                   // The time shown is the local gameTime truncated to int, not a value from the
                   // reply.
                   text_time.text = GameUtils.IntToTiemrStr((int)InitGame.Instance.gameTime);


               }, (string e) =>
               {
                   UITipsWindow.Instance.ShowDialog(e, true);
               }, () =>
               {
                   MessageData message = new MessageData();
                   message.AddInt(UserInfoManager.userinfo.id);
                   message.AddInt(GameCenter.Instance.userLevelVo.levelId);
                   message.AddInt(GameCenter.Instance.GameStatus == GameStatus.Story ? 0 : 1);
                   message.AddInt((int)InitGame.Instance.gameTime);
                   // 0 marks a finished level; the failed panel sends 1 in this slot.
                   message.AddInt(0);
                   return message;

               });
        }
    }
    public override void OnPanelShut()
    {
        base.OnPanelShut();
    }

}
