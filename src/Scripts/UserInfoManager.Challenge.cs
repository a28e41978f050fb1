using System.IO;
using UnityEngine;

/// <summary>
/// 挑战关卡的本地存档（ChallengeData 在 UIPanelChallenge.cs）
/// </summary>
public static partial class UserInfoManager
{
    static string ChallengePath
    {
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
        data.challengeLevels.FindAll(v1 => v1.levelId == levelId).ForEach(v1 => v1.isfirstpass = 1);
        SaveChallengeData(data);
    }
}
