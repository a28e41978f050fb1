/*
 * Plain data classes for server messages: user and level records, an upload request, ranking
 * lists, achievement progress, mail rewards and store goods. Every string field starts as empty
 * text or "0", and every list starts empty, so a new object has no null fields before it is
 * filled. EmailReward is the only class with a constructor, and that constructor takes its two
 * values.
 */
using System.Collections.Generic;

// 服务器收发的数据（MessageData 按公有字段的声明顺序读写，顺序与服务器一致）

/// <summary>
/// 用户信息
/// </summary>
public class UserInfo
{
    public int id;
    public string username = string.Empty;
    /// <summary>
    /// 头像下标
    /// </summary>
    public string heard = "0";
    public int gold;
    public int diamond;
    /// <summary>
    /// 已通过的冒险关卡数
    /// </summary>
    public int officialNum;
}

/// <summary>
/// 关卡信息
/// </summary>
public class UserLevelVo
{
    public string levelName = string.Empty;
    /// <summary>
    /// 作者
    /// </summary>
    public string name = string.Empty;
    /// <summary>
    /// avatar uses the same "0" default as the heard fields.
    /// </summary>
    public string avatar = "0";
    public string levelurl = string.Empty;
    /// <summary>
    /// 0 未通过(等待结算)  1 已通过(可领取)  2 已领取
    /// </summary>
    public int isfirstpass;
    public int jackpot;
    public int levelId;
}

public class UserLevel
{
    public string levelName = string.Empty;
    public string levelUser = string.Empty;
    public string levelURL = string.Empty;
}

/// <summary>
/// 上传关卡
/// </summary>
public class UpLoadLevle
{
    public List<byte> mapbytes = new List<byte>();
    public string LName = string.Empty;
    public string LUUID = string.Empty;
    public int uid;
    public string UserName = string.Empty;
    public int jackpot;
}

/// <summary>
/// 关卡排行的玩家 num为用时
/// </summary>
public class GameUserVo
{
    public int id;
    public string name = string.Empty;
    public string heard = "0";
    public int num;
}

/// <summary>
/// 排行榜玩家
/// </summary>
public class UserPriseVO
{
    public string userNikename = string.Empty;
    public string gamePraise = string.Empty;
    public int levelNum;
    public string gameName = string.Empty;
    public string gameTread = string.Empty;
    public int userId;
}

/// <summary>
/// 排行榜玩家的关卡
/// </summary>
public class RankUserLevel
{
    public string gameName = string.Empty;
    public int praiseNum;
    public int treatNum;
    public string url = string.Empty;
}

public class RankList
{
    /// <summary>
    /// The four ranking lists are separate, and each one starts empty.
    /// </summary>
    public List<UserPriseVO> listweek = new List<UserPriseVO>();
    public List<UserPriseVO> listconstructor = new List<UserPriseVO>();
    public List<UserPriseVO> listhistory = new List<UserPriseVO>();
    public List<UserPriseVO> listrist = new List<UserPriseVO>();
}

/// <summary>
/// 成就进度 state 0未领取 1已领取
/// </summary>
public class NetAchevement
{
    public int achId;
    public int plan;
    public int state;
}

public class EmailReward
{
    public int iconId;
    public int num;

    /// <summary>
    /// Because this is its only constructor, EmailReward has no parameterless constructor and must
    /// be built with both values.
    /// </summary>
    public EmailReward(int iconId, int num)
    {
        this.iconId = iconId;
        this.num = num;
    }
}

public class Email
{
}

/// <summary>
/// 商品
/// </summary>
public class StoreGoods
{
    public int classId;
    public string overtime = "0";
    public int zhekou;
    public int rexiao;
    public List<KeyValueVo> song = new List<KeyValueVo>();
    public List<KeyValueVo> listgoods = new List<KeyValueVo>();
    public List<KeyValueVo> listprice = new List<KeyValueVo>();
}

public class KeyValueVo
{
    /// <summary>
    /// StoreGoods uses lists of these pairs for song, listgoods and listprice.
    /// </summary>
    public int key;
    public int value;
}
