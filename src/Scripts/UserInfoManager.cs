/*
 * Static holder for the current user's info, avatar names, store goods, owned items and the cached
 * rank list. Challenge data is kept in a per-user file under persistentDataPath, read and written
 * whole with MessageData.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 当前用户的数据与缓存
/// </summary>
public static class UserInfoManager
{
    public static UserInfo userinfo = new UserInfo();

    /// <summary>
    /// 头像下标 -> 图片名
    /// </summary>
    public static string[] avatars = new string[] { "ui_avatar1", "ui_avatar2", "ui_avatar3", "ui_avatar4", "ui_avatar5", "ui_avatar6" };

    /// <summary>
    /// 商店商品
    /// </summary>
    public static List<StoreGoods> mDataList = new List<StoreGoods>();

    /// <summary>
    /// 已拥有的物品
    /// </summary>
    public static List<int> userHasItem = new List<int>();

    public static RankList currentCacheRankList;

    static string ChallengePath
    {
        // The file name includes userinfo.id. That id must be set before loading or saving, or the
        // data goes to another user's file.
        get { return Path.Combine(Application.persistentDataPath, "challenge_" + userinfo.id + ".bytes"); }
    }

    /// <summary>
    /// 读取本地保存的挑战关卡，没有时返回 null
    /// </summary>
    public static ChallengeData LoadChallengeData()
    {
        if (!File.Exists(ChallengePath))
        {
            return null;
        }
        ChallengeData data = new ChallengeData();
        MessageData.CreateMessage(File.ReadAllBytes(ChallengePath)).Pakcet2Object(data);
        return data;
    }

    public static void SaveChallengeData(ChallengeData data)
    {
        MessageData msg = new MessageData();
        msg.AddObject(data);
        File.WriteAllBytes(ChallengePath, msg.ToDataBytes());
    }

    /// <summary>
    /// 记录挑战关卡已通过
    /// </summary>
    public static void ModifyChallengeStatus(int levelId)
    {
        ChallengeData data = LoadChallengeData();
        if (data == null)
        {
            return;
        }
        // Every entry with this levelId is marked as first-passed, then the whole file is
        // rewritten. With no saved file, nothing happens.
        data.challengeLevels.FindAll(level => level.levelId == levelId).ForEach(level => level.isfirstpass = 1);
        SaveChallengeData(data);
    }
}
